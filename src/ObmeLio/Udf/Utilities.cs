/*
 * Defines identifier constants and small fixed-width records used inside the descriptors. Each
 * record has a reader constructor that consumes exactly its on-disk width and a Write that emits
 * the same width. This is what lets the descriptor readers and writers chain them field by field
 * without tracking offsets.
 */
using TelleRia;

namespace ObmeLio.Udf
{
    internal class Constants
    {
        internal const string DomainIdUdfCompliant = "*OSTA UDF Compliant";
        internal const string BlsImplementationLongId = "+NSR03";
        internal const string CdrPartitionLongId = "+NSR02";
    }
    

    /// <summary>
    /// A 64-byte character set field. Reading discards all 64 bytes; writing emits type byte 0
    /// followed by the set name in 63 bytes.
    /// </summary>
    struct charspec
    {
        const byte CS0 = 0x0;

        public charspec(ILittleReader reader)
        {
            reader.Discard(64);
        }

        public void Write(ILittleWriter writer)
        {
            writer.WriteByte(CS0);
            Utilities.WriteVolumeString("OSTA Compressed Unicode", writer, 63);
        }
    }

    /// <summary>
    /// A 6-byte block address: a 4-byte block number followed by a 2-byte partition reference.
    /// </summary>
    struct lb_addr
    {
        public uint LogicalBlockNumber;
        public ushort PartitionReferenceNumber;

        public lb_addr(uint logicalBlockNumber, ushort partitionReferenceNumber)
        {
            LogicalBlockNumber = logicalBlockNumber;
            PartitionReferenceNumber = partitionReferenceNumber;
        }

        public lb_addr(ILittleReader reader)
        {
            LogicalBlockNumber = reader.ReadUInt32();
            PartitionReferenceNumber = reader.ReadUInt16();
        }

        public void Write(ILittleWriter writer)
        {
            writer.WriteUInt32(LogicalBlockNumber);
            writer.WriteUInt16(PartitionReferenceNumber);
        }
    }

    /// <summary>
    /// An 8-byte extent: length first, then location.
    /// </summary>
    struct extent_ad
    {
        public uint Length;
        public uint Location;
        public extent_ad(ILittleReader reader)
        {
            Length = reader.ReadUInt32();
            Location = reader.ReadUInt32();
        }

        public extent_ad(uint length, uint location)
        {
            this.Length = length;
            this.Location = location;
        }

        public void Write(ILittleWriter writer)
        {
            writer.WriteUInt32(Length);
            writer.WriteUInt32(Location);
        }
    }

    /// <summary>
    /// An 8-byte extent with the same layout as extent_ad.
    /// </summary>
    struct short_ad
    {
        public uint Length;
        public uint Position;

        public short_ad(uint length, uint position)
        {
            Length = length;
            Position = position;
        }

        public short_ad(ILittleReader reader)
        {
            Length = reader.ReadUInt32();
            Position = reader.ReadUInt32();
        }
        public void Write(ILittleWriter writer)
        {
            writer.WriteUInt32(Length);
            writer.WriteUInt32(Position);
        }
    }

    /// <summary>
    /// A 16-byte address: 4-byte length, 6-byte lb_addr, then 6 implementation-use bytes that are
    /// skipped on read and written as zero.
    /// </summary>
    struct long_ad
    {
        public uint Length;
        public lb_addr Location;

        public long_ad(uint length, uint logicalBlockNumber, ushort partitionReferenceNumber)
        {
            Length = length;
            Location = new lb_addr(logicalBlockNumber, partitionReferenceNumber);
        }

        public long_ad(ILittleReader reader)
        {
            Length = reader.ReadUInt32();
            Location = new lb_addr(reader);
            for (int i = 0; i < 6; ++i)
            {
                reader.ReadByte();
            }
        }

        public void Write(ILittleWriter writer)
        {
            writer.WriteUInt32(Length);
            Location.Write(writer);
            for (int i = 0; i < 6; ++i)
                writer.WriteByte(0);
        }
    }

    /// <summary>
    /// A 16-byte record: length, lb_addr, a 2-byte field that is dropped on read and written as 0,
    /// then the 4-byte unique ID.
    /// </summary>
    struct fila_desc
    {
        public uint ExtentLength;
        public lb_addr Location;
        public uint UniqueId;

        public fila_desc(ILittleReader reader)
        {
            ExtentLength = reader.ReadUInt32();
            Location = new lb_addr(reader);
            reader.ReadUInt16();
            UniqueId = reader.ReadUInt32();
        }

        public void Write(ILittleWriter writer)
        {
            writer.WriteUInt32(ExtentLength);
            Location.Write(writer);
            writer.WriteUInt16(0);
            writer.WriteUInt32(UniqueId);
        }
    }

    /// <summary>
    /// A 32-byte identifier: a zero flag byte, a 23-byte name and a 2-byte revision. Write then
    /// adds byte 3 and five zero bytes, while the reader skips those six bytes.
    /// </summary>
    struct domain_entity_id
    {
        string Identifier;

        public domain_entity_id(string id)
        {
            Identifier = id;
        }

        public domain_entity_id(ILittleReader reader)
        {
            reader.ReadByte();

            Identifier = Utilities.ReadVolumeString(reader, 23);

            reader.ReadUInt16();
            reader.ReadByte();

            for (int i = 0; i < 5; ++i)
            {
                reader.ReadByte();
            }
        }

        public void Write(ILittleWriter writer, bool bls_compat)
        {
            writer.WriteByte(0);
            Utilities.WriteVolumeString(Identifier, writer, 23);
            writer.WriteUInt16((ushort)Utilities.GetAppropriateUdfRevisionFromIsUdf25(bls_compat));
            writer.WriteByte(3);
            for (int i = 0; i < 5; ++i)
                    writer.WriteByte(0);
        }
    }

    /// <summary>
    /// Same 32-byte width as domain_entity_id; after the revision, the two bytes and four bytes are
    /// all written as zero.
    /// </summary>
    struct udf_entity_id
    {
        public string Identifier;

        public udf_entity_id(string id)
        {
            Identifier = id;
        }

        public udf_entity_id(ILittleReader reader)
        {
            reader.ReadByte();

            Identifier = Utilities.ReadVolumeString(reader, 23);

            reader.ReadUInt16();
            reader.ReadByte();
            reader.ReadByte();

            for (int i = 0; i < 4; i++)
            {
                reader.ReadByte();
            }
        }



        public void Write(ILittleWriter writer, bool bls_compat)
        {
            writer.WriteByte(0);
            Utilities.WriteVolumeString(Identifier, writer, 23);
            writer.WriteUInt16((ushort)Utilities.GetAppropriateUdfRevisionFromIsUdf25(bls_compat));
            writer.WriteByte(0);
            writer.WriteByte(0);
            for (int i = 0; i < 4; ++i)
                writer.WriteByte(0);
        }
    }

    /// <summary>
    /// A 32-byte identifier with no revision field: a flag byte, a 23-byte name, two bytes, then
    /// six bytes, all of them zero apart from the name.
    /// </summary>
    struct imp_entity_id
    {
        string Identifier;

        public imp_entity_id(string id)
        {
            Identifier = id;
        }

        public imp_entity_id(ILittleReader reader)
        {
            reader.ReadByte();

            Identifier = Utilities.ReadVolumeString(reader, 23);

            reader.ReadByte();
            reader.ReadByte();

            for (int i = 0; i < 6; i++)
            {
                reader.ReadByte();
            }
        }

        public void Write(ILittleWriter writer)
        {
            writer.WriteByte(0);
            Utilities.WriteVolumeString(Identifier, writer, 23);
            writer.WriteByte(0);
            writer.WriteByte(0);
            for (int i = 0; i < 6; ++i)
                writer.WriteByte(0);
        }
    }

}
