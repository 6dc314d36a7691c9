/*
 * Writes the 512-byte implementation use volume descriptor. The body holds the value 1, the entity
 * and charset fields, the volume identifier in 128 bytes, 108 zero bytes and the implementation
 * ID, followed by the tag.
 */
using TelleRia;
using System.Runtime.CompilerServices;

namespace ObmeLio.Udf
{
    class ImplementationUseVolumeDescriptor
    {
        internal static uint Length
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                const uint miniumLogicalBlockSize = 512;
                return miniumLogicalBlockSize;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void Write(VirtualArrangement va, uint logicalBlockNumber)
        {
            ILittleWriter writer = va.GetWriter(logicalBlockNumber, 16);
            writer.WriteUInt32(0x00000001);
            new udf_entity_id(Properties.Resources.UdfEntityIdentifier).Write(writer, va.AllLongAllocationDescriptors);
            charspec cs;
            cs = new charspec();
            cs.Write(writer);
            writer.WriteBytes(Utilities.Encode(va.VolumeIdentifier, 128));
            byte[] zeros = new byte[36];
            writer.WriteBytes(zeros);
            writer.WriteBytes(zeros);
            writer.WriteBytes(zeros);
            new imp_entity_id(Properties.Resources.ThisIsTheVirtualFileSystem).Write(writer);
            writer.Flush();
            // Here the tag location is logicalBlockNumber unchanged; nothing is subtracted from
            // it.
            DescriptorTag.Write(va, logicalBlockNumber, TagIdentifier.ImplementationUseVolumeDescriptor, logicalBlockNumber, Length, 0);
        }
    }
}
