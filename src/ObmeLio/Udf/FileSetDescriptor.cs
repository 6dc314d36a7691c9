/*
 * Reads and writes the 512-byte file set descriptor, which is used here to locate the root
 * directory. ReadBlock steps through the fixed fields and returns the logical block number of the
 * root directory ICB. Write stores positionInBlock as that location.
 */
using TelleRia;
using System.Runtime.CompilerServices;

namespace ObmeLio.Udf
{
    class FileSetDescriptor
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
        internal static uint ReadBlock(IByteStream device, ulong offsetToData)
        {
            // Skips the 16-byte tag and buffers the other 496 bytes.
            LittleReader reader = new LittleReader(device, offsetToData + 16);
            reader.Fill(Length - 16);
            new Timestamp(reader); // RecordingDateAndTime
            reader.ReadUInt16(); // InterchangeLevel
            reader.ReadUInt16(); // MaximumInterchangeLevel
            reader.ReadUInt32(); // CharacterSetList
            reader.ReadUInt32(); // MaximumCharacterSetList
            reader.ReadUInt32(); // FileSetNumber
            reader.ReadUInt32(); // FileSetDescriptorNumber
            new charspec(reader);
            // The skipped runs of 128, 32, 32 and 32 bytes match Write's 128-byte and 32-byte
            // encoded identifiers plus 64 zero bytes.
            reader.Discard(128);
            new charspec(reader);
            reader.Discard(32);
            reader.Discard(32);
            reader.Discard(32);
            long_ad rootDirectoryICB = new long_ad(reader);
            new domain_entity_id(reader);
            new long_ad(reader);
            new long_ad(reader);
            return rootDirectoryICB.Location.LogicalBlockNumber;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void Write(VirtualArrangement va, uint logicalBlockNumber, uint positionInBlock)
        {
            ILittleWriter writer = va.GetWriter(logicalBlockNumber, 16);
            new Timestamp(va.Now).Write(writer); // RecordingDateAndTime
            writer.WriteUInt16(3); // InterchangeLevel
            writer.WriteUInt16(3); // MaximumInterchangeLevel
            writer.WriteUInt32(1); // CharacterSetList
            writer.WriteUInt32(1); // MaximumCharacterSetList
            writer.WriteUInt32(0); // FileSetNumber
            writer.WriteUInt32(0); // FileSetDescriptorNumber
            charspec cs;
            cs = new charspec();
            cs.Write(writer);
            // The volume identifier is encoded twice, to 128 bytes and to 32 bytes, to fill both
            // name fields.
            writer.WriteBytes(Utilities.Encode(va.VolumeIdentifier, 128));
            cs = new charspec();
            cs.Write(writer);
            writer.WriteBytes(Utilities.Encode(va.VolumeIdentifier, 32));
            writer.WriteBytes(new byte[64]);
            // One 2048-byte extent at block positionInBlock, in partition 1.
            new long_ad(2048u, positionInBlock, 1).Write(writer); // RootDirectoryICB
            new domain_entity_id(Properties.Resources.OSTALogicalVolumeIntegrityDomainIsAppliedInTheSession).Write(writer, va.AllLongAllocationDescriptors);
            writer.Flush();
            // The tag location is relative to va.JustReservedBlocks, and the tag covers the full
            // 512 bytes.
            uint logicalBlockContentPosition1 = logicalBlockNumber - va.JustReservedBlocks;
            DescriptorTag.Write(va, logicalBlockNumber, TagIdentifier.FileSetDescriptor, logicalBlockContentPosition1, Length, 0);
        }
    }
}
