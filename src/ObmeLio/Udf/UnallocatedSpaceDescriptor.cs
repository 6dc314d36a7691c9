/*
 * Writes an unallocated space descriptor body holding sequence number 4 and zero allocation
 * descriptors. It then stamps the tag with a CRC length of 24.
 */
using TelleRia;

namespace ObmeLio.Udf
{
    internal class UnallocatedSpaceDescriptor
    {
        internal static void Write(VirtualArrangement arrangement, uint position)
        {
            var lwriter = arrangement.GetWriter(position, 16);
            lwriter.WriteUInt32(0x4);
            lwriter.WriteUInt32(0);
            lwriter.Flush();
            DescriptorTag.Write(arrangement, position, TagIdentifier.UnallocatedSpaceDescriptor, position, 24, 0);
        }
    }
}
