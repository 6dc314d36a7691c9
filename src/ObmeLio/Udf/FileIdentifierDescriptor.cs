/*
 * Reads and writes file identifier descriptors. Each can sit at any offset within a block and is
 * padded to a multiple of 4 bytes. LengthOfAll and LengthOf give the padded size of an entry
 * without or with a name. Write writes one entry at positionInBlock and returns its padded length
 * so the caller can move to the next entry. ReadBlock reads one entry and reports its type, name,
 * target block and padded length.
 */
using TelleRia;
using System;
using System.Runtime.CompilerServices;

namespace ObmeLio.Udf
{
    class FileIdentifierDescriptor
    {
        internal static uint DefaultLength
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                const uint miniumLogicalBlockSize = 38;
                return miniumLogicalBlockSize;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static uint LengthOfAll()
        {
            // Rounds 38 up to the next multiple of 4, which gives 40.
            return (DefaultLength + 3) / 4 * 4;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static uint LengthOf(string fi, out bool isUnicode)
        {
            // Adds the encoded name length before rounding; for example, a 5-byte encoding gives
            // 43, padded to 44.
            return (DefaultLength + Utilities.Encode(fi, 255, out isUnicode) + 3) / 4 * 4;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Result ReadBlock(IByteStream device, ulong offsetToData)
        {
            LittleReader reader = new LittleReader(device, offsetToData + 16);
            // Skips the tag and buffers the other 22 fixed bytes. The variable part is buffered
            // once its lengths are known.
            reader.Fill(DefaultLength - 16);
            reader.ReadUInt16(); // FileVersionNumber
            CharacteristicMask fileCharacteristics = (CharacteristicMask)reader.ReadByte();
            uint lengthFileIdentifier = reader.ReadByte();
            fila_desc icb = new fila_desc(reader);
            uint lengthOfImplementationUse = reader.ReadUInt16();
            // Bytes needed to reach a multiple of 4; the outer % 4 turns 4 into 0. For example, an
            // identifier of 5 bytes and no implementation use gives 43 % 4 = 3, so 1 byte of
            // padding. The variable part is then 6 bytes and Length is 44.
            uint readLength = (4 - (DefaultLength + lengthFileIdentifier + lengthOfImplementationUse) % 4) % 4;
            uint padding = lengthFileIdentifier + lengthOfImplementationUse + readLength;
            reader.Fill(padding);
            if (lengthOfImplementationUse != 0)
            {
                // Implementation use comes before the identifier, so it is discarded first.
                reader.Discard(lengthOfImplementationUse);
            }
            FidType fidType = FidType.Other;
            // Only exact matches count: no bits is a file, Directory alone is a directory, and
            // ParentICB with or without Directory is a parent. Any other combination is Other.
            if (fileCharacteristics == 0)
            {
                fidType = FidType.File;
            }
            else if (fileCharacteristics == CharacteristicMask.Directory)
            {
                fidType = FidType.Directory;
            }
            else if (fileCharacteristics == CharacteristicMask.ParentICB || fileCharacteristics == (CharacteristicMask.Directory | CharacteristicMask.ParentICB))
            {
                fidType = FidType.Parent;
            }
            string fileName = "";
            // Names are decoded only for files and directories; parents and other entries keep the
            // empty string.
            if (fidType == FidType.File || fidType == FidType.Directory)
            {
                if (lengthFileIdentifier > 0)
                {
                    fileName = Utilities.ConvertOSTACompressedCStringToString(reader.ReadBytes(lengthFileIdentifier));
                }
            }
            for (int i = 0; i < readLength; i++)
            {
                reader.ReadByte();
            }
            return new Result()
            {
                FidType = fidType,
                Length = DefaultLength + padding,
                FileName = fileName,
                Content = icb.Location.LogicalBlockNumber,
            };
        }

        internal struct Result
        {
            internal FidType FidType;
            internal uint Length;
            internal string FileName;
            internal uint Content;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static uint Write(VirtualArrangement va, uint logicalBlockNumber, uint positionInBlock, uint allSize, FidType fidType, string fileName, uint content)
        {
            byte lengthFileIdentifier = 0;
            // The offset 16 past positionInBlock leaves room for this entry's own tag inside the
            // shared block.
            ILittleWriter writer = va.GetWriter(logicalBlockNumber, positionInBlock + 16);
            CharacteristicMask fileCharacteristics;
            switch (fidType)
            {
                case FidType.File:
                    fileCharacteristics = 0;
                    break;

                case FidType.Directory:
                    fileCharacteristics = CharacteristicMask.Directory;
                    break;

                case FidType.Parent:
                    fileCharacteristics = CharacteristicMask.Directory | CharacteristicMask.ParentICB;
                    break;

                default:
                    throw new ArgumentException(Properties.Resources.UnknownFileType);
            }
            writer.WriteUInt16(1);
            writer.WriteByte((byte)fileCharacteristics);
            bool isUnicode;
            // Parent entries and null or empty names get identifier length 0. The encoded length
            // is narrowed to a byte.
            if (fidType != FidType.Parent && !string.IsNullOrEmpty(fileName))
            {
                lengthFileIdentifier = (byte)Utilities.Encode(fileName, 255, out isUnicode);
            }
            writer.WriteByte(lengthFileIdentifier);
            fila_desc icb;
            icb = new fila_desc();
            icb.ExtentLength = 2048u;
            // With all-long descriptors, the ICB points at allSize minus va.JustReservedBlocks in
            // partition 1 and carries content as its unique ID. Otherwise it points at allSize
            // minus va.ReservedBlocks in partition 0.
            if (va.AllLongAllocationDescriptors)
            {
                icb.Location.LogicalBlockNumber = allSize - va.JustReservedBlocks;
                icb.Location.PartitionReferenceNumber = 1;
            }
            else
            {
                icb.Location.LogicalBlockNumber = allSize - va.ReservedBlocks;
                icb.Location.PartitionReferenceNumber = 0;
            }
            if (va.AllLongAllocationDescriptors)
            {
                icb.UniqueId = content;
            }
            icb.Write(writer);
            writer.WriteUInt16(0);
            if (lengthFileIdentifier != 0)
            {
                writer.WriteBytes(Utilities.WriteVolumeStringToBuffer(fileName, lengthFileIdentifier));
            }
            writer.Flush();
            uint logicalBlockContentPosition1 = logicalBlockNumber - va.JustReservedBlocks;
            // Implementation use length is 0, so the size is 38 plus the identifier, rounded up to
            // 4.
            uint length = (DefaultLength + lengthFileIdentifier + 3) / 4 * 4;
            // The tag goes at positionInBlock, with its location relative to
            // va.JustReservedBlocks.
            DescriptorTag.Write(va, logicalBlockNumber, TagIdentifier.FileIdentifierDescriptor, logicalBlockContentPosition1, length, positionInBlock);
            return length;
        }
    }
}
