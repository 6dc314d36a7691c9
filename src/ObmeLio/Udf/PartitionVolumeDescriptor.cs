/*
 * Reads and writes the body of a 512-byte partition volume descriptor. GetNextMetadataBlock skips
 * the tag, reads the fields in order, and returns three things: whether the partition contents
 * identifier equals BlsImplementationLongId, the starting block and the block count. Write stores
 * BlsImplementationLongId in that identifier only when the arrangement is BLS-compatible, and
 * CdrPartitionLongId otherwise. The start and length come from the arrangement's partition start
 * and end.
 */
using TelleRia;

namespace ObmeLio.Udf
{
    internal class PartitionVolumeDescriptor
    {
        internal static uint DescriptorSize
        {
            get { return 512; }
        }

        public struct Result
        {
            public bool IsBlsPartition;
            public uint StartingLocation;
            public uint Length;
        }

        internal static Result GetNextMetadataBlock(IByteStream stream, ulong offset)
        {
            Result r;

            var reader = new LittleReader(stream, offset + DescriptorTag.DescriptorSize);

            reader.Fill(PartitionVolumeDescriptor.DescriptorSize - DescriptorTag.DescriptorSize);

            reader.ReadUInt32(); // sequence number

            reader.ReadUInt16(); // partition flags

            reader.ReadUInt16(); // partition number

            // The 32-byte contents identifier is read as udf_entity_id, while Write emits it as
            // imp_entity_id; both layouts span 32 bytes, so the following offsets agree.
            var ee = new udf_entity_id(reader);

            r.IsBlsPartition = ee.Identifier == Constants.BlsImplementationLongId;

            // Partition contents use, 128 bytes.
            reader.Discard(128);

            reader.ReadUInt32(); // access type

            r.StartingLocation = reader.ReadUInt32(); // start block

            r.Length = reader.ReadUInt32(); // block count

            new imp_entity_id(reader);

            return r;
        }

        internal static void Write(VirtualArrangement arrangement, uint position)
        {
            ILittleWriter lwriter = arrangement.GetWriter(position, DescriptorTag.DescriptorSize);

            // Descriptor sequence number 2, partition flags 1, partition number 0 and access type
            // 1 are fixed for every volume this writes.
            var seqNum = 2u;
            var accessType = 1u;

            lwriter.WriteUInt32(seqNum); // seq num
            lwriter.WriteUInt16(1); // partition flags
            lwriter.WriteUInt16(0); // partition number

            var is0 = new imp_entity_id(
                arrangement.IsBlsCompatible()
                    ? Constants.BlsImplementationLongId
                    : Constants.CdrPartitionLongId);
            is0.Write(lwriter);

            lwriter.WriteBytes(new byte[128]); // PartitionContentsUse

            lwriter.WriteUInt32((uint)accessType); // access type

            lwriter.WriteUInt32((uint)arrangement.GetPartitionStart()); // start block
            // Block count is end minus start, for example 5000 - 257 = 4743.
            lwriter.WriteUInt32((uint)(arrangement.GetPartitionEnd() - arrangement.GetPartitionStart())); // block count

            var impUse = new imp_entity_id(Constants.BlsImplementationLongId);
            impUse.Write(lwriter);

            lwriter.Flush();

            DescriptorTag.Write(arrangement, position, TagIdentifier.PartitionVolumeDescriptor, position, DescriptorSize,
                0);
        }
    }
}
