/*
 * Reads and writes the body of a 512-byte primary volume descriptor. Read skips the tag and walks
 * every field in on-disk order, but returns only the volume identifier and the volume set
 * identifier, decoded from their 32- and 128-byte dstrings. Write fills the same layout from the
 * arrangement's volume name, volume set name, application ID and recording time. It then stamps
 * the tag with the full descriptor size as the CRC length.
 */
using TelleRia;

namespace ObmeLio.Udf
{
    internal class PrimaryVolumeDescriptor
    {
        internal static uint DescriptorSize
        {
            get { return 512; }
        }

        public struct Result
        {
            public string VolumeIdentifier;
            public string VolumeSetIdentifier;
        }

        internal static Result Read(IByteStream stream, ulong offset)
        {
            Result r;

            var reader = new LittleReader(stream, offset + DescriptorTag.DescriptorSize);

            reader.Fill(PrimaryVolumeDescriptor.DescriptorSize - DescriptorTag.DescriptorSize);

            // Sequence number, then descriptor number.
            reader.ReadUInt32();
            reader.ReadUInt32();

            r.VolumeIdentifier = Utilities.ConvertOSTACompressedDStringToString(reader.ReadBytes(32));

            // Volume sequence number, maximum volume sequence number, interchange level, maximum
            // interchange level, then the two character set list words.
            reader.ReadUInt16();
            reader.ReadUInt16();
            reader.ReadUInt16();
            reader.ReadUInt16();
            reader.ReadUInt32();
            reader.ReadUInt32();

            r.VolumeSetIdentifier = Utilities.ConvertOSTACompressedDStringToString(reader.ReadBytes(128));

            // Descriptor and explanatory character sets, then the two 8-byte extents; each is
            // consumed only to keep later offsets aligned.
            new charspec(reader);
            new charspec(reader);

            new extent_ad(reader);
            new extent_ad(reader);

            // Application identifier, recording time, then implementation identifier.
            new imp_entity_id(reader);
            new Timestamp(reader);

            new imp_entity_id(reader);

            // Implementation use, 64 bytes.
            reader.Discard(64);

            // Predecessor location, then flags.
            reader.ReadUInt32();
            reader.ReadUInt16();

            return r;
        }

        internal static void Write(VirtualArrangement arrangement, uint position)
        {
            ILittleWriter lwriter = arrangement.GetWriter(position, DescriptorTag.DescriptorSize);

            {
                // 4 - sequence
                // 4 - type
                // 32 - primary volume id
                // 2 - volume set seq num
                // 2 - max volume set
                // 2 - interchange level (2)
                // 2 - max interchange level (2)
                // 4 - character set list
                // 4 - max character set list
                // 128 - volume set id (string)
                // 64 - complex character set
                // 64 - escape
                // 16 - extent 0
                // 16 - extent 1
                // 32 - identifier
                // 12 - timestamp
                // 32 - implementation id

                lwriter.WriteUInt32(0u); // seq num

                // mandatory
                var vde = 0u; // Primary Volume Descriptor code
                lwriter.WriteUInt32(vde);

                // The volume name is encoded into a fixed 32-byte field, and the set name below
                // into 128 bytes.
                lwriter.WriteBytes(Utilities.WriteVolumeStringToBufferStringId(arrangement.GetVolumeName(), 32));

                // Volume 1 of 1, interchange level 2 with maximum 2.
                lwriter.WriteUInt16(1);
                lwriter.WriteUInt16(1);
                lwriter.WriteUInt16(2);
                lwriter.WriteUInt16(2);
                lwriter.WriteUInt32(1); // character set list
                lwriter.WriteUInt32(1); // max character set list

                lwriter.WriteBytes(Utilities.WriteVolumeStringToBufferStringId(arrangement.GetVolumeSetName(), 128)); // volume set id

                new charspec().Write(lwriter); // complex character set
                new charspec().Write(lwriter); // complex character escape

                new extent_ad().Write(lwriter); // extent 0
                new extent_ad().Write(lwriter); // extent 1

                new imp_entity_id(arrangement.GetApplicationId()).Write(lwriter);
                new Timestamp(arrangement.GetRecordingTime()).Write(lwriter);
                new imp_entity_id(Constants.BlsImplementationLongId).Write(lwriter);

                lwriter.Flush();

                // The full 512-byte size is passed as the CRC length.
                var crc_length = DescriptorSize;

                DescriptorTag.Write(arrangement, position, TagIdentifier.PrimaryVolumeDescriptor, position, crc_length, 0);
            }
        }
    }
}
