/*
 * Produces the bytes of AACS-related files for a virtual volume on demand: each promiser subclass
 * builds its content into a new InMemoryStream when GetByteStream or OpenStream is called, and
 * hands back a sub-stream for the requested offset and length. The unit key promiser assembles its
 * file from the nested Aacs record structs, whose write methods emit fixed binary layouts field by
 * field. The managed-copy promiser instead serializes an XML profile, built once at creation from
 * the owner's FocusVideoSourceSha1 and VideoSourceDescriptionText. The certificate and media key
 * block promisers write no bytes at all. ToName and GetAacsParentGroup map the three groups to
 * directory names and look them up under the volume root, and a Bdcmf helper formats elapsed times
 * as timed metadata.
 */
namespace BriveVel {
    using System;
    using System.Runtime.CompilerServices;
    using System.Text;
    using System.Xml.Linq;

    using TelleRia;
    using global::ObmeLio;

    internal partial class Model {
        /// <summary>
        /// Base for the AACS file sources here: it keeps the name, offset, length and total length,
        /// and routes OpenStream to the subclass's GetByteStream. Each shown subclass builds a
        /// fresh stream on every call.
        /// </summary>
        private abstract class AacsPromiser : ISourcePromiser {
            /// <summary>
            /// Selects one of three directories under the volume root; ToName gives each one its
            /// directory name.
            /// </summary>
            internal enum Group { Start0, Start1, End }
            /// <summary>
            /// A value outside the three members, such as a cast integer, falls through to default
            /// and throws ArgumentException.
            /// </summary>
            internal static string ToName(AacsPromiser.Group G) {
                switch (G) {
                default:
                    throw new ArgumentException("Unknown group");
                case Model.AacsPromiser.Group.Start0:
                    return "aacs_00";
                case Model.AacsPromiser.Group.Start1:
                    return "aacs_01";
                case Model.AacsPromiser.Group.End:
                    return "mp_root";
                }
            }
            internal static VirtualGroup GetAacsParentGroup(
                AacsPromiser.Group Group,
                VirtualVolume Parent) {
                // The groups stand directly under the root group, so the path is "/" and the group
                // name, e.g. "/aacs_00". A missing group throws here rather than returning null.
                VirtualGroup Result = Parent.GetGroupByPath("/" + Model.AacsPromiser.ToName(Group));
                if (Result == null) {
                    throw new ArgumentException("Unable to find group");
                }
                return Result;
            }
            private string mFileName;
            private uint mOffset;
            private uint mLength;
            private ulong mTotalLength;
            internal string FileName {
                get {
                    return this.mFileName;
                }
                private set {
                    this.mFileName = value;
                }
            }
            protected internal uint Offset {
                get {
                    return this.mOffset;
                }
                protected set {
                    this.mOffset = value;
                }
            }
            protected internal uint Length {
                get {
                    return this.mLength;
                }
                protected set {
                    this.mLength = value;
                }
            }
            public ulong TotalLength {
                get {
                    return this.mTotalLength;
                }
                protected set {
                    this.mTotalLength = value;
                }
            }
            public abstract IByteStream GetByteStream(ulong localOffset = 0, ulong? maxLength = new ulong?());
            /// <summary>
            /// Size reports Length; TotalLength is a separate value that subclasses set on their
            /// own.
            /// </summary>
            public ulong Size { get { return this.Length; } }
            /// <summary>
            /// Offset and length pass straight to GetByteStream, so callers of the source interface
            /// get exactly the subclass's stream.
            /// </summary>
            public IByteStream OpenStream(ulong offset = 0, ulong? length = null) { return GetByteStream(offset, length); }
            /// <summary>
            /// Every subclass here passes null and 0, so FileName starts null and Length starts 0
            /// until a subclass constructor sets it; Offset is reset to 0.
            /// </summary>
            protected AacsPromiser(string FileName, uint Length) {
                this.mFileName = FileName;
                this.mLength = Length;
                this.Offset = 0u;
            }
        }
        private partial class AacsCpsUnitKey : AacsPromiser {
            /// <summary>
            /// One unit key, for the disc's one CPS unit (CPSUnit00001.cci); the file is as long
            /// as the header, the padded key list and the 22-byte key block that GetByteStream
            /// writes.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private AacsCpsUnitKey(Model model) : base(null, 0) {
                // keyIndex serves as the key count both in the length formula below and in
                // GetByteStream, so the declared length and the written bytes agree only while
                // both read this same field.
                this.keyIndex = 1u;
                // With one key, 26 + 4 = 30 rounds up to 32, and adding 22 gives a 54-byte file.
                this.Length = (26u + this.keyIndex * 4u + 15u) / 16u * 16u + 22u;
                // TotalLength mirrors Length, so Size and the length given to the in-memory stream
                // agree.
                this.TotalLength = this.Length;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public override IByteStream GetByteStream(
                ulong LocalOffset = 0,
                ulong? MaxLength = null) {
                // The stream gets TotalLength as its length; for one key the writes below fill 26
                // + 4 + 2 + 22 = 54 bytes, matching it.
                InMemoryStream memStream = new InMemoryStream(null, 0, new ulong?(this.TotalLength), true);
                BigWriter writer = new BigWriter((IByteStream)memStream, 0);
                // 26 is what unit_key_header.write emits, plus 4 bytes per key; paddedSize rounds
                // up to a multiple of 16, e.g. (30 + 15) / 16 * 16 = 32.
                uint size = (uint)(26 + this.keyIndex * 4);
                uint paddedSize = (uint)(((int)size + 15 ) / 16 * 16);
                Aacs.unit_key_header cpsBlock = default(Aacs.unit_key_header);
                // The header records the padded size (header, key list and padding together), e.g.
                // 32 for one key, not the raw 30.
                cpsBlock.primary_key_content_cps_size = paddedSize;
                cpsBlock.xx0_version = (byte)1;
                cpsBlock.xx1_version = (byte)1;
                cpsBlock.hash_type = (byte)0;
                // Each flag becomes a count of 0 or 1 in the header.
                cpsBlock.next_unit_key_byte_size = this.primaryFlag ? (ushort)1 : (ushort)0;
                cpsBlock.secondary_key_count = this.secondaryFlag ? (ushort)1 : (ushort)0;
                cpsBlock.unit_key_count = (ushort)this.keyIndex;
                cpsBlock.write(writer);
                // The byte 1 is widened, so each key entry is written as the 32-bit value 1.
                for (int i = 0; i < this.keyIndex; i++)
                {
                    writer.WriteUInt32((byte)1);
                }
                // Zero fill up to paddedSize: 2 bytes for one key, and none when size is already a
                // multiple of 16.
                for (int i = 0; i < paddedSize - size; i++)
                {
                    writer.WriteByte((byte)0);
                }
                // default() leaves every field at 0, and only the block count is then set to 1;
                // these are the same values the unit_key_block(byte) constructor gives.
                Aacs.unit_key_block keyBlock = default(Aacs.unit_key_block);
                keyBlock.wss_number_of_unit_key_block = 1;
                keyBlock.write(writer);
                writer.Flush();
                // LocalOffset and MaxLength are applied only here, to the finished content, so the
                // whole file is built even for a partial read.
                return memStream.CreateSubStream(LocalOffset, MaxLength, false);
            }
        }
        private partial class AacsDHPairingServerCertificate : AacsPromiser {
            [MethodImpl(MethodImplOptions.NoInlining)]
            private AacsDHPairingServerCertificate() : base(null, 0) {
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static AacsDHPairingServerCertificate Get() {
                return new AacsDHPairingServerCertificate();
            }

            /// <summary>
            /// Nothing is written before the sub-stream is taken; the constructor leaves
            /// TotalLength at its default.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public override IByteStream GetByteStream(
                ulong LocalOffset = 0,
                ulong? MaxLength = null) {
                InMemoryStream memStream = new InMemoryStream(null, 0, new ulong?(this.TotalLength), true);
                return memStream.CreateSubStream(LocalOffset, MaxLength, false);
            }
        }
        /// <summary>
        /// Holds a UTF-8 XML document built once in Get; GetByteStream copies it into a new stream
        /// on each call.
        /// </summary>
        private class AacsManagedCopy : AacsPromiser {
            private byte[] mData;

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static AacsManagedCopy Get(Model owner) {
                // Defaults used when the id text is short: fewer than 17 characters keeps both
                // defaults, and 17 to 25 replaces only the first.
                string volumeId0 = "0123456789ABCDEF";
                string volumeId1 = "01234567";
                // Hyphens are removed before the length tests, so "AB-CD" counts as 4 characters.
                string volumeId = owner.FocusVideoSourceSha1.Replace("-", "");
                if (volumeId.Length >= 17)
                {
                    // Characters 0 through 15 are taken; character 16 is never copied.
                    volumeId0 = volumeId.Substring(0, 16);
                }
                // A version id (26 characters) replaces the second default with its 8 version
                // characters at index 17 through 24; index 16 holds the root check character and
                // index 25 the version check character, neither of which is part of the volume id.
                if (volumeId.Length >= 26)
                {
                    volumeId1 = volumeId.Substring(17, 8);
                }
                // Prefix and id parts become one string that is set as the version attribute's
                // value, so its angle bracket and quote are escaped when serialized. With both
                // defaults the id part is "0123456789ABCDEF01234567".
                string cl = "<CLLocation volumeId=\"" + volumeId0 + volumeId1;
                // Every element below uses this namespace, so the serialized root declares it as
                // its default xmlns and the children inherit it.
                XNamespace Ns = "x-ari:cl";
                XElement templateElement = new XElement(Ns + "CLProfile");
                templateElement.SetAttributeValue("version", cl);
                string apsData = owner.VideoSourceDescriptionText;
                // APSData and CCIData are added together and only for non-empty text; otherwise
                // the profile carries just its version attribute.
                if (!string.IsNullOrEmpty(apsData))
                {
                    // The description text goes into Base64 as-is; no encoding happens here.
                    templateElement.Add(new XElement(Ns + "APSData", new XElement(Ns + "Base64", apsData)));
                    templateElement.Add(new XElement(Ns + "CCIData", new XElement(Ns + "C2PA", new XElement(Ns + "Version", "1.0"))));
                }

                // XElement.ToString emits no XML declaration, so one is prepended by hand;
                // SaveOptions.None keeps the indented layout.
                string ArchXml = "<?xml version = \"1.0\"?>" + templateElement.ToString(SaveOptions.None);
                // GetBytes adds no byte-order mark, so the buffer begins with the declaration
                // characters.
                return new AacsManagedCopy(new UTF8Encoding().GetBytes(ArchXml));
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private AacsManagedCopy(byte[] buf) : base(null, 0) {
                // Only TotalLength takes the buffer length; Length, and with it Size, keep the 0
                // passed to the base constructor.
                this.TotalLength = (ulong)buf.Length;
                this.mData = buf;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            public override IByteStream GetByteStream(
                ulong LocalOffset = 0,
                ulong? MaxLength = null) {
                // Reads must start at byte 0; MaxLength can still shorten the result.
                if (LocalOffset != 0) {
                    throw new ArgumentException("Only local offset 0 supported for APS/CCI");
                }
                else {
                    // Unlike the other promisers, no length is given here; the copied mData alone
                    // decides the content.
                    InMemoryStream memStream = new InMemoryStream(null, 0, null, true);
                    BigWriter writer = new BigWriter((IByteStream)memStream, 0);
                    writer.WriteBytes(this.mData);
                    writer.Flush();
                    return memStream.CreateSubStream(LocalOffset, MaxLength, false);
                }
            }
        }
        private partial class AacsMediaKeyBlockRO : AacsPromiser {
            [MethodImpl(MethodImplOptions.NoInlining)]
            private AacsMediaKeyBlockRO(Model Owner) : base(null, 0) {
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static AacsMediaKeyBlockRO Get(Model Owner) {
                return new AacsMediaKeyBlockRO(Owner);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            public override IByteStream GetByteStream(
                ulong LocalOffset = 0,
                ulong? MaxLength = null) {
                // As with the pairing certificate, nothing is written before the sub-stream is
                // taken.
                InMemoryStream memStream = new InMemoryStream(null, 0, new ulong?(this.TotalLength), true);
                return memStream.CreateSubStream(LocalOffset, MaxLength, false);
            }
        }
        private partial class AacsMediaKeyBlockRW : AacsPromiser {
            [MethodImpl(MethodImplOptions.NoInlining)]
            private AacsMediaKeyBlockRW() : base(null, 0) {
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static AacsMediaKeyBlockRW Get() {
                return new AacsMediaKeyBlockRW();
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            public override IByteStream GetByteStream(
                ulong LocalOffset = 0,
                ulong? MaxLength = null) {
                // Same as the read-only block: an unwritten stream of TotalLength, cut by
                // LocalOffset and MaxLength.
                InMemoryStream memStream = new InMemoryStream(null, 0, new ulong?(this.TotalLength), true);
                return memStream.CreateSubStream(LocalOffset, MaxLength, false);
            }
        }
        /// <summary>
        /// Record layouts: each struct's write emits its fields in a fixed order with zero fills
        /// between them, and that write order, not the declaration order, sets the byte layout.
        /// </summary>
        private class Aacs {
            internal struct hash_value {
                /// <summary>
                /// val is written as given, so the record is as long as the array passed in; each
                /// use here passes 20 bytes.
                /// </summary>
                internal byte[] val;
                internal hash_value(byte[] Value) {
                    this.val = Value;
                }
                internal void write(IBigWriter writer) {
                    writer.WriteBytes(this.val);
                }
            }
            internal struct hash_value_256 {
                /// <summary>
                /// The only use here passes a 20-byte array, so it writes 20 bytes.
                /// </summary>
                internal byte[] val;
                internal hash_value_256(byte[] Value) {
                    this.val = Value;
                }
                internal void write(IBigWriter writer) {
                    writer.WriteBytes(this.val);
                }
            }
            internal struct content_certificate {
                internal byte certificateType;
                internal byte certificateVersion;
                internal byte content_id_01;
                internal uint content_id_02;
                internal uint maliciousSameHashes;
                internal ushort content_id_type;
                internal ushort certificateLength;
                internal uint digestOffset;
                internal ushort numHashPerDigest;
                internal ushort hashBlockSizeInK;
                internal Aacs.hash_value binding_nonce_mac;
                internal Aacs.hash_value signature_offset;
                internal ushort numberOfCPSUnits;
                internal Aacs.hash_value validation_signature;
                /// <summary>
                /// Sets every field; the three hash values share one 20-byte zero array, and
                /// nothing here modifies it.
                /// </summary>
                internal content_certificate(
                    byte val1,
                    byte val2,
                    ushort val3,
                    uint o4,
                    uint o5) {
                    this.content_id_01 = 0;
                    this.certificateType = val1;
                    this.certificateVersion = val2;
                    this.content_id_02 = o5;
                    this.maliciousSameHashes = o4;
                    this.hashBlockSizeInK = val3;
                    this.certificateLength = 62;
                    this.numberOfCPSUnits = 1;
                    byte[] init = new byte[20];
                    this.binding_nonce_mac = new Aacs.hash_value(init);
                    this.signature_offset = new Aacs.hash_value(init);
                    this.validation_signature = new Aacs.hash_value(init);
                    this.content_id_type = 0;
                    this.digestOffset = 0u;
                    this.numHashPerDigest = 0;
                }
                /// <summary>
                /// Writes 88 bytes: 26 bytes of fixed fields including two zero gaps, two 20-byte
                /// hashes, the 2-byte unit count and a final 20-byte hash.
                /// </summary>
                internal void write(IBigWriter writer) {
                    writer.WriteByte(this.content_id_01);
                    writer.WriteByte(0);
                    writer.WriteUInt32(this.content_id_02);
                    writer.WriteByte(this.certificateType);
                    writer.WriteByte(this.certificateVersion);
                    writer.WriteUInt32(this.maliciousSameHashes);
                    writer.WriteUInt16(this.hashBlockSizeInK);
                    writer.WriteUInt16(this.content_id_type);
                    writer.WriteUInt32(this.digestOffset);
                    writer.WriteUInt16(this.numHashPerDigest);
                    writer.WriteUInt16(0);
                    writer.WriteUInt16(this.certificateLength);
                    this.binding_nonce_mac.write(writer);
                    this.signature_offset.write(writer);
                    writer.WriteUInt16(this.numberOfCPSUnits);
                    this.validation_signature.write(writer);
                }
            }
            internal struct content_certificate2 {
                internal byte binding_flags_1;
                internal byte binding_flags_2;
                internal uint content_id_02;
                internal byte certificateType;
                internal byte certificateVersion;
                internal uint maliciousSameHashes;
                internal ushort hashBlockSizeInK;
                internal ushort content_id_type;
                internal uint digestOffset;
                internal ushort numHashPerDigest;
                internal ushort certificateLength;
                internal ushort numberOfCPSUnits;
                internal Aacs.hash_value_256 signature_offset;
                /// <summary>
                /// Same header fields as content_certificate but with two binding flag bytes in
                /// front; certificateLength is fixed at 134.
                /// </summary>
                internal content_certificate2(
                    byte val1,
                    byte val2,
                    ushort val3,
                    uint o4,
                    uint o5) {
                    this.certificateType = val1;
                    this.certificateVersion = val2;
                    this.hashBlockSizeInK = val3;
                    this.maliciousSameHashes = o4;
                    this.content_id_02 = o5;
                    this.certificateLength = 134;
                    this.numberOfCPSUnits = 1;
                    byte[] init = new byte[20];
                    this.signature_offset = new Aacs.hash_value_256(init);
                    this.binding_flags_1 = 16;
                    this.binding_flags_2 = 128;
                    this.content_id_type = 0;
                    this.digestOffset = 0u;
                    this.numHashPerDigest = 0;
                }
                /// <summary>
                /// Writes 148 bytes: 26 of header fields, a 100-byte zero gap, the 2-byte unit
                /// count, then the 20 bytes held in signature_offset.
                /// </summary>
                internal void write(IBigWriter writer) {
                    writer.WriteByte(this.binding_flags_1);
                    writer.WriteByte(this.binding_flags_2);
                    writer.WriteUInt32(this.content_id_02);
                    writer.WriteByte(this.certificateType);
                    writer.WriteByte(this.certificateVersion);
                    writer.WriteUInt32(this.maliciousSameHashes);
                    writer.WriteUInt16(this.hashBlockSizeInK);
                    writer.WriteUInt16(this.content_id_type);
                    writer.WriteUInt32(this.digestOffset);
                    writer.WriteUInt16(this.numHashPerDigest);
                    writer.WriteUInt16(0);
                    writer.WriteUInt16(this.certificateLength);
                    writer.WriteBytes(new byte[100]);
                    writer.WriteUInt16(this.numberOfCPSUnits);
                    this.signature_offset.write(writer);
                }
            }
            internal struct digest_value {
                /// <summary>
                /// Writes 8 zero bytes per entry, so 0 entries write nothing and 3 entries write 24
                /// bytes.
                /// </summary>
                internal void write(BigWriter outBinFile, uint numberOfEntries) {
                    byte[] bits = new byte[8];
                    for (uint i = 0; i < numberOfEntries; i++) {
                        outBinFile.WriteBytes(bits);
                    }
                }
            }
            internal struct signature_data {
                internal void write(IBigWriter outBinFile) {
                    // 40 zero bytes regardless of state, since the struct has no fields.
                    outBinFile.WriteBytes(new byte[40]);
                }
            }
            internal struct digest_table {
                internal uint sizeOfEntries;
                internal uint sizeOfBlock;
                internal uint numberOfEntries;
                internal void write(IBigWriter outBinFile) {
                    // Three 32-bit values, 12 bytes in all, in size, block size, count order.
                    outBinFile.WriteUInt32(this.sizeOfEntries);
                    outBinFile.WriteUInt32(this.sizeOfBlock);
                    outBinFile.WriteUInt32(this.numberOfEntries);
                }
            }
            internal struct cps_unit {
                internal ushort running_season_number;
                internal ushort signature_length;
                internal ushort public_key_1_length;
                internal ushort public_key_2_length;
                internal byte msg_id;
                internal byte public_key_2_exponent_length;
                internal byte cipher_data_length;
                internal byte public_key_2_exponent_crypto_type;
                internal byte public_key_1_crypto_type;
                internal ushort unit_key_data_start;
                /// <summary>
                /// Only unit_key_data_start comes from the caller; the other fields are fixed.
                /// </summary>
                internal cps_unit(ushort offset) {
                    this.running_season_number = 1;
                    this.signature_length = 257;
                    this.public_key_1_length = 256;
                    this.public_key_2_length = 132;
                    this.public_key_2_exponent_length = 1;
                    this.msg_id = 3;
                    this.public_key_1_crypto_type = 1;
                    this.public_key_2_exponent_crypto_type = 0;
                    this.cipher_data_length = 0;
                    this.unit_key_data_start = offset;
                }
                internal void write(IBigWriter outBinFile) {
                    // Writes 26 bytes: the 16-bit number, 14 zero bytes, three 16-bit lengths, two
                    // packed bytes and the 16-bit start.
                    outBinFile.WriteUInt16(this.running_season_number);
                    outBinFile.WriteBytes(new byte[14]);
                    outBinFile.WriteUInt16(this.signature_length);
                    outBinFile.WriteUInt16(this.public_key_1_length);
                    outBinFile.WriteUInt16(this.public_key_2_length);
                    // msg_id takes bits 0-1 and the exponent length starts at bit 2: 3 | 1 << 2 =
                    // 7; a msg_id above 3 would overlap the shifted field.
                    outBinFile.WriteByte((byte)((int)this.msg_id | (int)this.public_key_2_exponent_length << 2));
                    // Exponent crypto type sits at bit 0, cipher data length from bit 3 and key 1
                    // crypto type from bit 4: 0 | 0 << 3 | 1 << 4 = 16.
                    outBinFile.WriteByte((byte)((int)this.public_key_2_exponent_crypto_type | (int)this.cipher_data_length << 3 | (int)this.public_key_1_crypto_type << 4));
                    outBinFile.WriteUInt16(this.unit_key_data_start);
                }
            }
            internal struct unit_key_header {
                internal uint primary_key_content_cps_size;
                internal byte xx0_version;
                internal byte xx1_version;
                internal byte hash_type;
                internal ushort next_unit_key_byte_size;
                internal ushort secondary_key_count;
                internal ushort unit_key_count;
                /// <summary>
                /// Parameters are stored by position: headerSize goes to next_unit_key_byte_size,
                /// keyCount to secondary_key_count and keySize to unit_key_count.
                /// </summary>
                internal unit_key_header(uint size, ushort headerSize, ushort keyCount, ushort keySize) {
                    this.primary_key_content_cps_size = size;
                    this.next_unit_key_byte_size = headerSize;
                    this.secondary_key_count = keyCount;
                    this.unit_key_count = keySize;
                    this.xx0_version = (byte)1;
                    this.xx1_version = (byte)1;
                    this.hash_type = 0;
                }
                internal void write(IBigWriter outBinFile) {
                    // Writes 26 bytes, the size AacsCpsUnitKey builds its key list and padding
                    // onto: a 4-byte size, 12 zero bytes, three 1-byte fields, a zero byte and
                    // three 16-bit fields.
                    outBinFile.WriteUInt32(this.primary_key_content_cps_size);
                    outBinFile.WriteBytes(new byte[12]);
                    outBinFile.WriteByte(this.xx0_version);
                    outBinFile.WriteByte(this.xx1_version);
                    // Only the low bit of hash_type is kept, e.g. 3 is written as 1.
                    outBinFile.WriteByte((byte)((int)this.hash_type & 1));
                    outBinFile.WriteByte((byte)0);
                    outBinFile.WriteUInt16(this.next_unit_key_byte_size);
                    outBinFile.WriteUInt16(this.secondary_key_count);
                    outBinFile.WriteUInt16(this.unit_key_count);
                }
            }
            internal struct unit_key_block {
                internal ushort wss_number_of_unit_key_block;
                internal ushort unit_key_ver;
                internal ushort unit_key_block_ver;
                internal ushort associated_pmsn;
                internal unit_key_block(byte dummy) {
                    // The parameter is not read; the values match default() except for the count
                    // of 1.
                    this.wss_number_of_unit_key_block = 1;
                    this.unit_key_ver = 0;
                    this.unit_key_block_ver = 0;
                    this.associated_pmsn = 0;
                }
                internal void write(IBigWriter outBinFile) {
                    // Writes 22 bytes: the 16-bit count, 14 zero bytes and three 16-bit fields;
                    // AacsCpsUnitKey's length formula adds this 22.
                    outBinFile.WriteUInt16(this.wss_number_of_unit_key_block);
                    outBinFile.WriteBytes(new byte[14]);
                    outBinFile.WriteUInt16(this.unit_key_ver);
                    outBinFile.WriteUInt16(this.unit_key_block_ver);
                    outBinFile.WriteUInt16(this.associated_pmsn);
                }
            }
        }
        internal partial class BdcmfCmfPromiser : BdcmfPromiser {
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected BdcmfCmfPromiser(string ClipId, byte[] CpiId, ulong Stc, bool IsMpeg2Ts) : base(ClipId, CpiId, Stc, IsMpeg2Ts) {
            }
            /// <summary>
            /// Adds one property element that gives a count of seconds as hh:mm:ss, e.g. 3725
            /// becomes 01:02:05: 1 hour leaves 125, which is 2 minutes and 5 seconds.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected static void AddTimeValue(ulong iElapsed, XElement timedMetadata, string tag) {
                // Zero adds no element, so a time of 0 never shows up in the metadata.
                if (iElapsed == 0) {
                    return;
                }
                // The element is attached before its attributes are set; both go onto the same
                // object, so the added element still carries them.
                XElement propValue = new XElement("TimedMetadataPropertyValue");
                timedMetadata.Add(propValue);
                // Hours are not wrapped at 24, and {0:00} only pads, so 360000 seconds prints 100
                // hours as three digits.
                ulong hours = iElapsed/3600;
                iElapsed -= hours*3600;
                ulong minutes = iElapsed/60;
                iElapsed -= minutes*60;
                // tag names the property, while the formatted time goes into the data attribute.
                propValue.SetAttributeValue("value", tag);
                propValue.SetAttributeValue("data", string.Format("urn:marlin:nxg:1:bd:t:{0:00}:{1:00}:{2:00}", hours, minutes, iElapsed));
            }
        }
    }
}
