/*
 * Reads and writes the body of a 440-byte UDF logical volume descriptor. GetNextMetadataBlock
 * starts just past the descriptor tag and consumes the fields in their on-disk order, keeping only
 * the block number of the contents-use long_ad. Write emits the same fields, then the partition
 * maps: one type 1 map, plus a metadata map when the arrangement is BLS-compatible. Only after the
 * body is flushed does DescriptorTag.Write stamp the tag, with a CRC length that grows by 64 when
 * the metadata map is present.
 */
using TelleRia;

namespace ObmeLio.Udf
{
    internal class LogicalVolumeDescriptor
    {
        internal static uint DescriptorSize
        {
            get { return 440; }
        }

        /// <summary>
        /// Each field reader consumes exactly its width, so removing a call that looks unused would
        /// shift every later field; the order must stay in step with Write.
        /// </summary>
        internal static uint GetNextMetadataBlock(IByteStream stream, ulong offset)
        {
            var reader = new LittleReader(stream, offset + DescriptorTag.DescriptorSize);

            reader.Fill(LogicalVolumeDescriptor.DescriptorSize - DescriptorTag.DescriptorSize);
            reader.ReadUInt32();

            new charspec(reader);

            Utilities.ConvertOSTACompressedDStringToString(reader.ReadBytes(128));
            
            reader.ReadUInt32();

            new domain_entity_id(reader);

            // This is the 16-byte address that Write fills with length 4096, block 0, partition
            // reference 1, so a volume written by Write yields block 0 here.
            var contentsUse = new long_ad(reader);

            reader.ReadUInt32();

            reader.ReadUInt32();

            new imp_entity_id(reader);
            reader.Discard(128);
            new extent_ad(reader);

            return contentsUse.Location.LogicalBlockNumber;
        }

        internal static void Write(VirtualArrangement arrangement, uint position)
        {
            ILittleWriter lwriter = arrangement.GetWriter(position, DescriptorTag.DescriptorSize);

            // Descriptor sequence number, fixed at 3.
            lwriter.WriteUInt32(0x3);

            {
                var charspec = new charspec();
                charspec.Write(lwriter);

                lwriter.WriteBytes(Utilities.WriteVolumeStringToBufferStringId(arrangement.GetVolumeName(), 128));

                // Logical block size in bytes.
                lwriter.WriteUInt32(2048);

                var domain_entity_id = new domain_entity_id(Constants.DomainIdUdfCompliant);
                domain_entity_id.Write(lwriter, arrangement.IsBlsCompatible());


                var long_ad = new long_ad(4096, 0, 1);

                long_ad.Write(lwriter);

                // Map table length: 6 bytes for the type 1 map, plus 64 when the metadata map follows.
                lwriter.WriteUInt32(arrangement.IsBlsCompatible() ? 70u : 6u);

                if (arrangement.IsBlsCompatible())
                {
                    // num partition maps
                    lwriter.WriteUInt32(2);
                }
                else
                {
                    // num partition maps
                    lwriter.WriteUInt32(1);
                }

                var imp_entity_id = new imp_entity_id(Constants.BlsImplementationLongId);
                imp_entity_id.Write(lwriter);

                lwriter.WriteBytes(new byte[128]);

                // Integrity sequence extent: length 4096 at location 64.
                new extent_ad(4096, 64).Write(lwriter);

                // partition maps
                {
                    {
                        var pm1 = new Type1PartitionMap();
                        pm1.Write(lwriter);
                    }

                    if (arrangement.IsBlsCompatible())
                    {
                        var PartitionNumber = (ushort)Utilities.GetMetadataPartitionNumber(arrangement.IsBlsCompatible());

                        // The metadata file position is stored relative to the partition start,
                        // for example 1000 - 257 = 743.
                        var MetadataFileLocation = arrangement.GetMetadataFilePosition() - arrangement.GetPartitionStart();

                        var pm2 = new Type2MetadataPartitionMap(0u,
                            MetadataFileLocation, PartitionNumber, PartitionNumber);

                        pm2.Write(lwriter, arrangement.IsBlsCompatible());
                    }
                }

                lwriter.Flush();

                // CRC length is the 440-byte body plus the 6-byte type 1 map, giving 446, or 510
                // once the 64-byte metadata map is added, matching the map table length written
                // above.
                var crc_length = LogicalVolumeDescriptor.DescriptorSize + 6;

                if (arrangement.IsBlsCompatible())
                {
                    crc_length += 64;
                }

                // The tag is written last so that its CRC covers a body that has already been
                // flushed.
                DescriptorTag.Write(arrangement, position, TagIdentifier.LogicalVolumeDescriptor, position, crc_length, 0);
            }
        }
    }
}
