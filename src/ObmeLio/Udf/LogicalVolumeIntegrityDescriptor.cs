/*
 * Writes a logical volume integrity descriptor after its tag: recording time, integrity type, an
 * empty next extent, the next unique ID, then tables sized for two partitions and an
 * implementation-use block carrying the file and directory counts. Finally it stamps the tag with
 * the fixed 142-byte CRC length.
 */
using TelleRia;

namespace ObmeLio.Udf
{
    internal class LogicalVolumeIntegrityDescriptor
    {
        public const int DescriptorSize = 142;

        internal static void Write(VirtualArrangement arrangement, uint position)
        {
            var seqNum = 0u;
            var max_num_part = 2u;

            {
                ILittleWriter lwriter = arrangement.GetWriter(position, DescriptorTag.DescriptorSize);

                new Timestamp(arrangement.GetRecordingTime()).Write(lwriter);


                // integrity type
                lwriter.WriteUInt32(0x1);

                var ie = new extent_ad(); // zero
                ie.Write(lwriter);

                // next unique id
                lwriter.WriteUInt64(arrangement.GetNextUniqueId());

                // reserved
                lwriter.WriteBytes(new byte[24]);

                // num of part in vol
                lwriter.WriteUInt32(max_num_part);

                // len of impl use
                var liuLength = 0x2eu;
                // 0x2e is 46 bytes of implementation use, which lvid_use.Write fills.
                lwriter.WriteUInt32(liuLength);
                // Free space table: two entries, both written as zero.
                lwriter.WriteUInt32(seqNum);
                lwriter.WriteUInt32(0u);
                // Size table: the partition length in blocks, for example end 5000 - start 257 =
                // 4743, followed by the metadata partition size.
                lwriter.WriteUInt32(arrangement.GetPartitionEnd() - arrangement.GetPartitionStart());
                lwriter.WriteUInt32(arrangement.GetMetadataPartitionSize());
                var implementationUse = new lvid_use(arrangement.GetFileCount(), arrangement.GetDirectoryCount());
                implementationUse.Write(lwriter, arrangement.IsBlsCompatible());

                lwriter.Flush();

                DescriptorTag.Write(arrangement, position, TagIdentifier.LogicalVolumeIntegrityDescriptor, position,
                    DescriptorSize, 0);
            }
        }
    }
}
