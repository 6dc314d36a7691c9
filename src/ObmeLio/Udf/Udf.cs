/*
 * Writes UDF on-disc structures (partition maps, ICB tags and an integrity implementation-use
 * area) through an ILittleWriter, reads a few of them back through an ILittleReader, and converts
 * strings to and from the fixed-width byte fields that hold them. A bool passed down through the
 * Write methods chooses between the two revisions Utilities knows, 0x250 and 0x102, and it also
 * sets the long allocation descriptor size used for rounding. Each Write emits its fields in a
 * fixed order with no padding of its own, so the caller must place the writer at the structure's
 * start. String encoding goes through GetVolumeStringData, which picks an 8- or 16-bit encoding
 * and shortens the value until it fits.
 */
using System;
using System.Text;
using System.Runtime.CompilerServices;
using TelleRia;

namespace ObmeLio.Udf
{
	/*
		UDF structs
	*/

    internal struct Type1PartitionMap
    {
        /// <summary>
        /// Emits the fixed 6-byte type 1 map that its length byte declares: type 1, length 6, then
        /// the 16-bit values 1 and 0. The struct holds no state, so every instance writes the same
        /// bytes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Write(ILittleWriter parWriter)
        {
            // Partition map type
            parWriter.WriteByte(1);
            // Length in bytes
            parWriter.WriteByte(6);
            // Logical volume number
            parWriter.WriteUInt16(1);

            // Partition number
            parWriter.WriteUInt16(0);
        }
    }

    internal struct Type2PartitionMap
    {
        /// <summary>
        /// Writes the shared head of a type 2 map: type 2, a length byte, two reserved zeros, the
        /// entity id naming the metadata partition, then the 16-bit values 1 and 0. The value
        /// passed as parPartitionId is what lands in the length byte; Type2MetadataPartitionMap
        /// passes 64.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Write(ILittleWriter parWriter, uint parPartitionId, bool parIsOutputUdf25)
        {
            // Partition map type
            parWriter.WriteByte(2);
            // Length in bytes
            parWriter.WriteByte((byte)parPartitionId);
            // Reserved
            parWriter.WriteByte(0);

            // Reserved
            parWriter.WriteByte(0);

            new udf_entity_id("*UDF Metadata Partition").Write(parWriter, parIsOutputUdf25);

            // Volume sequence number

            parWriter.WriteUInt16(1);

            // Partition number

            parWriter.WriteUInt16(0);
        }
    }

    internal struct Type2MetadataPartitionMap
    {
        private uint mFileEntryBlock;
        private uint mMirrorFileEntryBlock;
        private uint mBitmapBlock;

        private ushort mAllocationUnitBlockSize;


        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Type2MetadataPartitionMap(uint parFileEntryBlock, uint parMirrorFileEntryBlock, uint parBitmapBlock, ushort parAllocationUnitBlockSize)
        {
            mFileEntryBlock = parFileEntryBlock;
            mMirrorFileEntryBlock = parMirrorFileEntryBlock;
            mBitmapBlock = parBitmapBlock;

            mAllocationUnitBlockSize = parAllocationUnitBlockSize;
        }


        /// <summary>
        /// The type 2 head comes first, with 64 in its length byte, and 24 bytes of metadata fields
        /// follow it: three 32-bit locations, the 32-bit allocation unit size, the 16-bit alignment
        /// unit size, the flags byte and five reserved bytes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Write(ILittleWriter parWriter, bool parIsOutputUdf25)
        {
            Type2PartitionMap type2Partition = new Type2PartitionMap();

            type2Partition.Write(parWriter, 64, parIsOutputUdf25);

            parWriter.WriteUInt32(mFileEntryBlock);

            parWriter.WriteUInt32(mMirrorFileEntryBlock);

            // Metadata bitmap file location: 0xFFFFFFFF, none, as a read-only volume has no
            // bitmap file.
            parWriter.WriteUInt32(0xFFFFFFFF);

            // Allocation unit size in blocks (32 bits), taken from the third constructor value.
            parWriter.WriteUInt32(mBitmapBlock);

            // Alignment unit size in blocks (16 bits).
            parWriter.WriteUInt16(mAllocationUnitBlockSize);

            // Flags: the duplicate metadata flag.
            parWriter.WriteByte(1);

            // Reserved, up to the 64 bytes the length byte declares.
            parWriter.WriteBytes(new byte[5]);
        }
    }

    internal struct icbtag
    {
        internal byte mFileType;
        internal AllocType mAllocType;

        /// <summary>
        /// Builds a tag for writing; only the file type and the allocation type vary, and every
        /// other field is fixed in Write.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal icbtag(byte parType, AllocType parAllocation)
        {
            mFileType = parType;
            mAllocType = parAllocation;
        }

        /// <summary>
        /// Reads a whole ICB tag but keeps only the file type and the allocation type. The other
        /// fields are read only to move the reader past them, in the same order that Write emits
        /// them, so the two must be changed together.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal icbtag(ILittleReader parReader)
        {
            parReader.ReadUInt32();

            parReader.ReadUInt16();

            parReader.ReadByte();

            parReader.ReadByte();

            parReader.ReadUInt16();

            // reserved
            parReader.ReadByte();

            mFileType = parReader.ReadByte();

            // extended file entries icb
            new lb_addr(parReader);

            ushort flags = parReader.ReadUInt16();

            // Only the low three flag bits hold the allocation type; the other flags are dropped
            // here, and Write writes them as zero.
            mAllocType = (AllocType)(flags & 0x0007);
        }

        /// <summary>
        /// Emits 20 bytes: a 32-bit zero, strategy type 4 with zero parameters, at most one entry,
        /// a reserved byte, the file type, six zero bytes for the extended entry location, and the
        /// flags word.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Write(ILittleWriter parWriter, bool parIsOutputUdf25)
        {
            parWriter.WriteUInt32(0);
            // Strategy type
            parWriter.WriteUInt16(4);

            // Strategy
            parWriter.WriteByte(0);

            // Strategy parameter
            parWriter.WriteByte(0);

            // Max number of entries
            parWriter.WriteUInt16(1);

            // reserved
            parWriter.WriteByte(0);

            parWriter.WriteByte(mFileType);

            // ext file entry icb
            for (int i = 0; i < 6; ++i)
            {
                parWriter.WriteByte(0);
            }

            // Masking to three bits keeps any other AllocType bits out of the flags word; for
            // example, an allocation type value of 3 gives flags 0x0003.
            parWriter.WriteUInt16((ushort)(((byte)mAllocType) & 0x0007));
        }
    }

    internal struct lvid_use
    {
        private uint mFilesLsb;
        private uint mDirLsb;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal lvid_use(uint parFilesLsb, uint parDirLsb)
        {
            mFilesLsb = parFilesLsb;
            mDirLsb = parDirLsb;
        }

        /// <summary>
        /// Emits the implementation id, the file count and the directory count, then the same
        /// revision word three times. UDF 2.5 output therefore writes 0x250 in all three revision
        /// fields, and other output writes 0x102.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Write(ILittleWriter parWriter, bool parIsOutputUdf25)
        {
            new imp_entity_id("*BLS OPTICAL IMPLEMENTATION").Write(parWriter);

            parWriter.WriteUInt32(mFilesLsb);
            parWriter.WriteUInt32(mDirLsb);

            parWriter.WriteUInt16(Utilities.GetAppropriateUdfRevisionFromIsUdf25(parIsOutputUdf25));

            parWriter.WriteUInt16(Utilities.GetAppropriateUdfRevisionFromIsUdf25(parIsOutputUdf25));

            parWriter.WriteUInt16(Utilities.GetAppropriateUdfRevisionFromIsUdf25(parIsOutputUdf25));
        }
    }

    internal struct imp_use_ext_attr
    {
        internal uint mCharSet;

        internal byte mLowerLogicalVolumeInterval;
        internal byte mUpperLogicalVolumeInterval;
        internal byte mMaximumUdfWriteRevision;
        internal byte mMinimumUdfReadRevision;

        internal uint mNumberOfFiles;
        internal uint mNumberOfDirectories;

        internal udf_entity_id mImplementationId;

        /// <summary>
        /// Parses the fields in this fixed order: a 32-bit character set, four single-byte fields,
        /// the two 32-bit counts, then the entity id. The struct has no Write method.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal imp_use_ext_attr(ILittleReader parReader)
        {
            mCharSet = parReader.ReadUInt32();
            mLowerLogicalVolumeInterval = parReader.ReadByte();
            mUpperLogicalVolumeInterval = parReader.ReadByte();
            mMaximumUdfWriteRevision = parReader.ReadByte();
            mMinimumUdfReadRevision = parReader.ReadByte();
            mNumberOfFiles = parReader.ReadUInt32();
            mNumberOfDirectories = parReader.ReadUInt32();

            mImplementationId = new udf_entity_id(parReader);
        }
    }

    internal struct free_space_ext_attr
    {
        internal ushort mCheckSum;
        internal ushort mSpace;

        /// <summary>
        /// Reads two 16-bit words in order, the checksum first and then the space, and nothing
        /// after them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal free_space_ext_attr(ILittleReader parReader)
        {
            mCheckSum = parReader.ReadUInt16();
            mSpace = parReader.ReadUInt16();
        }
    }

    /*
	    UDF Utility Functions
    */

    internal class Utilities
    {

        /// <summary>
        /// Gives the revision word for the chosen output; lvid_use writes it three times.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static ushort GetAppropriateUdfRevisionFromIsUdf25(bool parIsUdf25)
        {
            if (parIsUdf25)
                return 0x250;
            else
                return 0x102;
        }

        /// <summary>
        /// Gives 32 for UDF 2.5 output and 16 otherwise; GetLengthRoundedToNearestBlock uses it as
        /// its rounding step.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static uint GetLongAllocationDescriptorSize(bool parIsUdf25)
        {
            if (parIsUdf25)
                return 32;
            return 16;
        }

        /// <summary>
        /// Rounds up to whole 2048-byte blocks: 0 bytes gives 0, 2048 gives 1 and 2049 gives 2.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static uint BytesToBlocks(ulong parBytes)
        {
            return (uint)((parBytes + 2048UL - 1) / 2048UL);
        }

        /// <summary>
        /// Multiplying by 2048UL widens to ulong before the product forms, so large block counts do
        /// not wrap at 32 bits; for example, 3 blocks with offset 100 gives 6244.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static ulong BlocksToBytes(uint parBlocks, uint parOffset = 0)
        {
            return (parBlocks * 2048UL + parOffset);
        }

        /// <summary>
        /// Rounds up to a multiple of the long allocation descriptor size: 17 becomes 32 with
        /// either flag, while 33 becomes 48 for 1.02 output and 64 for 2.5 output.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static uint GetLengthRoundedToNearestBlock(uint parLengthInUnalignedBlocks, bool parIsUdf25)
        {
            uint longAllocationDescriptorAlignmentSize = GetLongAllocationDescriptorSize(parIsUdf25);
            return ((parLengthInUnalignedBlocks + longAllocationDescriptorAlignmentSize - 1) / longAllocationDescriptorAlignmentSize) * longAllocationDescriptorAlignmentSize;
        }

        /// <summary>
        /// Writes exactly parLengthOfDescriptor bytes: the characters from 0x20 to 0x7F in order,
        /// with all others skipped, then zero padding. A longer value is cut once the field is
        /// full. For example, "A\tBC" with length 5 writes 'A', 'B', 'C', 0, 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void WriteVolumeString(string parVal, ILittleWriter parWriter, uint parLengthOfDescriptor)
        {
            uint actualVolumeDescriptorLength = 0;
            for (int i = 0; i < parVal.Length; ++i)
            {
                if (actualVolumeDescriptorLength >= parLengthOfDescriptor)
                    return;

                char curChar = parVal[i];

                // Don't write non-ASCII chars.
                if (curChar >= 0x20 && curChar <= 0x7F)
                {
                    parWriter.WriteByte((byte)curChar);
                    actualVolumeDescriptorLength++;
                }
            }

            // The zero padding makes the next field start at its fixed offset whatever the string
            // length.
            for (; actualVolumeDescriptorLength < parLengthOfDescriptor; actualVolumeDescriptorLength++)
            {
                parWriter.WriteByte(0);
            }
        }

        /// <summary>
        /// The value as an OSTA compressed dstring of the given field length.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static byte[] Encode(string parValue, uint parFieldLength)
        {
            // The field length is narrowed to a byte, so values from 3 to 255 work; smaller values
            // throw, and larger ones are taken modulo 256. The last byte of the result holds the
            // encoded length.
            return WriteVolumeStringToBufferStringId(parValue, (byte)parFieldLength);
        }

        /// <summary>
        /// The byte count of the value as an OSTA compressed identifier; true when the name must be
        /// shortened to fit.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static uint Encode(string parValue, uint parMaxBytes, out bool oOutTruncateNeeded)
        {
            // Counts without writing anything. The result includes the compression byte but no
            // trailing length byte, and 0 means that the value is empty or that not one character
            // fits.
            return GetVolumeStringBytesNeededForValue(parValue, (byte)parMaxBytes, out oOutTruncateNeeded);
        }

        /// <summary>
        /// Partition reference of the metadata partition: the second map on a volume with one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static uint GetMetadataPartitionNumber(bool parIsUdf25)
        {
            return parIsUdf25 ? 1u : 0u;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string ReadVolumeString(ILittleReader parReader, uint parLength)
        {
            // The whole field is read even when the string ends early, so the reader always moves
            // past the full field.
            return ConvertBytesToVolumeString(parReader.ReadBytes(parLength));
        }

        /// <summary>
        /// Reverses WriteVolumeString: it stops at the first zero byte and drops bytes outside 0x20
        /// to 0x7F, so padding and non-printable bytes never reach the result.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string ConvertBytesToVolumeString(Byte[] parBytes)
        {
            string str = "";
            for (int i = 0; i < parBytes.Length; i++)
            {
                Byte curByte = parBytes[i];

                // Stop if end-of-string
                if (curByte == 0)
                    break;

                if (curByte >= 0x20 && curByte <= 0x7F)
                    str += ((char)curByte).ToString();
            }
            return str;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static byte GetVolumeStringBytesNeededForValue(string parValue, byte parMaxBytesToUse, out bool oOutTruncateNeeded)
        {
            // No output location was supplied - caller only wants to know how much space is required to store the value.
            return GetVolumeStringData(parValue, null, parMaxBytesToUse, false, out oOutTruncateNeeded);
        }

        /// <summary>
        /// Encodes into a new zero-filled buffer of parMaxBytesToUse bytes, with the compression
        /// byte first and no length byte. The truncation flag is dropped, so the caller cannot tell
        /// whether the value was shortened.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static byte[] WriteVolumeStringToBuffer(string parValue, byte parMaxBytesToUse)
        {
            byte[] strBytes = new byte[parMaxBytesToUse];

            bool outTruncatedNeeded;
            GetVolumeStringData(parValue, strBytes, parMaxBytesToUse, false, out outTruncatedNeeded);

            return strBytes;
        }

        /// <summary>
        /// Works like WriteVolumeStringToBuffer but reserves the buffer's last byte for the encoded
        /// length, which gives the layout that ConvertOSTACompressedDStringToString reads.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static byte[] WriteVolumeStringToBufferStringId(string parIdVal, byte parMaxBytesToUse)
        {
            byte[] strBytes = new byte[parMaxBytesToUse];

            bool isOutNeeded;
            GetVolumeStringData(parIdVal, strBytes, parMaxBytesToUse, true, out isOutNeeded);

            return strBytes;
        }

        /// <summary>
        /// Central encoder. It reserves one byte for the compression id and, for a string id, a
        /// second byte for the trailing length. It starts from as many characters as could fit at
        /// one byte each. Each pass compares the big-endian UTF-16 size with the UTF-8 size, takes
        /// the first that fits, and drops one trailing character when neither fits. With parOutData
        /// null it only returns the size.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static byte GetVolumeStringData(string parValue, byte[] parOutData, byte parMaxBytesToUse, bool parIsStringId, out bool oOutTruncateNeeded)
        {
            if (parValue == null)
                throw new ArgumentException("Invalid argument 'value'");

            char[] chars = parValue.ToCharArray();

            byte numReservedBytes = 1;
            if (parIsStringId)
                numReservedBytes = 2;

            // At least one data byte must remain, so a string id needs parMaxBytesToUse of 3 or
            // more and a plain string needs 2 or more.
            if (parMaxBytesToUse <= numReservedBytes)
                throw new ArgumentException("MaxBytesToUse cannot accomodate a StringId with length > 0, since there is no availble space after accounting for the needed compressionId byte(s).");

            // Make space for the reserved byte(s) first.

            // +1 is to account for 0'th CompressionId field.
            byte maxBytesLeftAfterReservedBytesAllocated = (byte)(parMaxBytesToUse - numReservedBytes);

            // See how how many chars we can encode naively as bytes:
            OSTACompressionType valueCompression = OSTACompressionType.EightBitEncoding;

            // Big-endian UTF-16 with no byte-order mark, the same encoding that the decoders below
            // use for 16-bit data.
            System.Text.UnicodeEncoding unicodeEncoding = new System.Text.UnicodeEncoding(true, false);
            System.Text.UTF8Encoding utf8Encoding = new System.Text.UTF8Encoding();

            int valueLength = chars.Length;
            // Every character takes at least one byte in either encoding, so characters beyond the
            // free byte count can never fit and are cut before the loop.
            if (valueLength > maxBytesLeftAfterReservedBytesAllocated)
            {
                // Won't be able to store the whole value - need to truncate:
                valueLength = maxBytesLeftAfterReservedBytesAllocated;
            }

            byte count = 0;
            oOutTruncateNeeded = valueLength < chars.Length;

            // Each pass tries the first valueLength characters. Dropping from the end keeps the
            // longest prefix that fits, and the loop stops at the first length where either
            // encoding fits, or at zero.
            while (valueLength > 0)
            {
                int unicodeByteCount = unicodeEncoding.GetByteCount(chars, 0, valueLength);

                // Doing it the UTF8 way takes X bytes (per the conversion to UTF8)
                int utf8ByteCount = utf8Encoding.GetByteCount(chars, 0, valueLength);

                // For example, "héllo" in an 8-byte string id leaves 6 free bytes: UTF-8 takes 6
                // and UTF-16 takes 10, so 8-bit encoding is chosen with count 6.
                if (utf8ByteCount <= maxBytesLeftAfterReservedBytesAllocated)
                {
                    // 16-bit encoding wins only when it fits and is strictly smaller, which
                    // happens when many characters need three UTF-8 bytes; ties go to 8-bit.
                    if (unicodeByteCount <= maxBytesLeftAfterReservedBytesAllocated && unicodeByteCount < utf8ByteCount)
                    {
                        // Full precision of value can be stored with some room to spare. We'll encode everything
                        // that will fit as a unicode string.
                        valueCompression = OSTACompressionType.SixteenBitEncoding;
                        count = (byte)unicodeByteCount;
                        break;
                    }
                    else
                    {
                        // Full precision of value can be stored with some room to spare. We'll encode everything
                        // that will fit as UTF8.
                        valueCompression = OSTACompressionType.EightBitEncoding;
                        count = (byte)utf8ByteCount;
                        break;
                    }
                }
                else if (unicodeByteCount <= maxBytesLeftAfterReservedBytesAllocated)
                {
                    // Can't fit this value as UTF8, but we can fit it as a unicode string.
                    valueCompression = OSTACompressionType.SixteenBitEncoding;
                    // For example, "日本語" with 6 free bytes needs 9 bytes as UTF-8 but 6 as UTF-16,
                    // so 16-bit encoding is chosen.
                    count = (byte)unicodeByteCount;
                    break;
                }
                else
                {
                    // NOTE: this might mean the value will be truncated when stored in a parser.
                    oOutTruncateNeeded = true;

                    // If we are here, the string is too big to store! We will have to truncate it and try agian:
                    //
                    // Remove a char and try again:
                    valueLength--;
                }
            }

            // Reached when the value is empty or not even one character fits. Nothing is written,
            // so a supplied buffer stays all zeros, including a string id's length byte.
            if (valueLength <= 0)
                return (0);

            // A size-only call returns the data bytes plus the compression byte.
            if (parOutData == null)
                return ((byte)(count + 1));

            byte[] utfData;
            if (valueCompression == OSTACompressionType.SixteenBitEncoding)
                utfData = unicodeEncoding.GetBytes(chars, 0, valueLength);
            else
                utfData = utf8Encoding.GetBytes(chars, 0, valueLength);

            // The layout is the compression id at index 0, then count data bytes; the rest stays
            // zero from the new array.
            parOutData[0] = (byte)valueCompression;

            for (int i = 0; i < count; i++)
                parOutData[i + 1] = utfData[i];

            // For a string id the last byte holds count + 1; the 8-byte "héllo" buffer ends with
            // 7.
            if (parIsStringId)
                parOutData[parMaxBytesToUse - 1] = ((byte)(count + 1));

            return ((byte)(count + 1));
        }

        /// <summary>
        /// Reads the string-id layout: the last byte gives the compression byte plus the data
        /// length, and a first byte of 0x10 selects big-endian UTF-16, while any other value
        /// selects UTF-8. For example, [id, 'a', 'b', 0, 3] yields "ab".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string ConvertOSTACompressedDStringToString(byte[] parValueBytes)
        {
            if (parValueBytes.Length < 2)
                throw new ArgumentException("The supplied Dstring is not valid because it has length < 2.");
            byte length = parValueBytes[parValueBytes.Length - 1];
            // A zero length byte means an empty string, which is what the encoder leaves when
            // nothing fit.
            if (length < 1)
                return ("");
            length--;

            try
            {
                if (parValueBytes[0] == 0x10)
                    return (new System.Text.UnicodeEncoding(true, false).GetString(
                        parValueBytes, 1, length));
                else
                    return (new System.Text.UTF8Encoding().GetString(
                        parValueBytes, 1, length));
            }
            catch
            {
                // Any decoding or range failure, such as a length byte larger than the array,
                // gives an empty string instead of an exception.
                return ("");
            }
        }

        /// <summary>
        /// Reads a layout with no length byte: everything after the compression byte is decoded, so
        /// a one-byte array yields "" and any zero padding is decoded as well.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string ConvertOSTACompressedCStringToString(byte[] parValueBytes)
        {
            if (parValueBytes.Length < 1)
                return ("");
            int length = parValueBytes.Length - 1;
            if (length < 1)
                return ("");

            try
            {
                if (parValueBytes[0] == 0x10)
                    return (new System.Text.UnicodeEncoding(true, false).GetString(
                        parValueBytes, 1, length));
                else
                    return (new System.Text.UTF8Encoding().GetString(
                        parValueBytes, 1, length));
            }
            catch
            {
                return ("");
            }
        }
	}
}
