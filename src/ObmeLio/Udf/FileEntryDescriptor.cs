/*
 * Reads and writes a file entry descriptor in one 2048-byte block. Its fixed part is 176 bytes and
 * has no ObjectSize, CreationDate, second long_ad or reserved bytes. ReadBlock steps through the
 * fixed fields to the two length fields and passes the rest to
 * BaseFileEntryDescriptor.ReadFileEntryAllocations. The general Write writes the body from offset
 * 16, flushes it, and then writes the tag over the fixed part plus the descriptors. The two
 * shorter writers only set the priority, permissions, link count and tag location.
 */
using TelleRia;
using System;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;

namespace ObmeLio.Udf
{
    class FileEntryDescriptor : BaseFileEntryDescriptor
    {
        internal static uint miniumLogicalBlockSize;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static FileEntryDescriptor()
        {
            miniumLogicalBlockSize = 176;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static uint MaxFileEntryAllocations(AllocType ad)
        {
            uint adLength = (uint)(ad == AllocType.Long ? 16 : 8);
            // 2048 - 176 leaves 1872 bytes, which hold 117 long (16-byte) or 234 short (8-byte)
            // descriptors.
            return (2048u - miniumLogicalBlockSize) / adLength;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static BaseFileEntryDescriptor.Result ReadBlock(IByteStream device, ulong offsetToData)
        {
            // Skips the 16-byte tag and buffers the other 160 fixed bytes. The fields must be read
            // in order to reach the lengths.
            TelleRia.LittleReader reader = new TelleRia.LittleReader(device, offsetToData + 16);
            reader.Fill(miniumLogicalBlockSize - 16);
            icbtag icbTag = new icbtag(reader);
            reader.ReadUInt32(); // Uid
            reader.ReadUInt32(); // Gid
            reader.ReadUInt32(); // Permissions
            reader.ReadUInt16(); // FileLinkCount
            reader.ReadByte(); // RecordFormat
            reader.ReadByte(); // RecordDisplayAttributes
            reader.ReadUInt32(); // RecordLength
            reader.ReadUInt64(); // InformationLength
            reader.ReadUInt64(); // LogicalBlocksRecorded
            new Timestamp(reader); // AccessDate
            new Timestamp(reader); // ModificationDate
            new Timestamp(reader); // AttributeDate
            reader.ReadUInt32(); // Checkpoint
            new long_ad(reader);
            new imp_entity_id(reader);
            reader.ReadUInt64(); // UniqueID
            uint extendedAttributesLength = reader.ReadUInt32();
            uint allocationDescriptorsLength = reader.ReadUInt32();
            BaseFileEntryDescriptor.Result result = new BaseFileEntryDescriptor.Result();
            result.AllocationList = new Collection<FileEntryAllocation>();
            result.AllocationType = icbTag.mAllocType;
            result.FileType = icbTag.mFileType;
            // The new list is passed in for the descriptors, and the value returned becomes
            // NextAllocationExtent.
            result.NextAllocationExtent = BaseFileEntryDescriptor.ReadFileEntryAllocations(reader, extendedAttributesLength, allocationDescriptorsLength, icbTag.mAllocType, result.AllocationList);
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void Write(VirtualArrangement va, uint logicalBlockNumber, byte priority, uint permissions, ushort linkCount, ulong informationLength, ulong logicalBlocksRecorded, ulong uniqueID, AllocType ad, Collection<FileEntryAllocation> fes, uint tagLocation)
        {
            uint allocationLength = (uint)fes.Count * BaseFileEntryDescriptor.AllocTypeLength(ad);
            // Throws ArgumentException before writing anything if 176 plus the descriptor bytes
            // exceed one 2048-byte block.
            if (miniumLogicalBlockSize + allocationLength > 2048u)
            {
                throw new ArgumentException(Properties.Resources.TooManyAllocationDescriptorsAccordingToAllocationType);
            }
            ILittleWriter writer = va.GetWriter(logicalBlockNumber, 16);
            new icbtag(priority, ad).Write(writer, va.AllLongAllocationDescriptors);
            writer.WriteUInt32(0xffffffff); // Uid
            writer.WriteUInt32(0xffffffff); // Gid
            writer.WriteUInt32(permissions);
            writer.WriteUInt16(linkCount);
            writer.WriteByte(0); // RecordFormat
            writer.WriteByte(0); // RecordDisplayAttributes
            writer.WriteUInt32(0); // RecordLength
            writer.WriteUInt64(informationLength);
            writer.WriteUInt64(logicalBlocksRecorded);
            Timestamp ts = new Timestamp(va.Now);
            ts.Write(writer); // AccessDate
            ts.Write(writer); // ModificationDate
            ts.Write(writer); // AttributeDate
            writer.WriteUInt32(1); // Checkpoint
            new long_ad().Write(writer);
            // The implementation ID here is always this resource string; there is no parameter for
            // it.
            new imp_entity_id(Properties.Resources.ThisIsTheVirtualFileSystem).Write(writer);
            writer.WriteUInt64(uniqueID);
            writer.WriteUInt32(0); // ExtendedAttributesLength
            writer.WriteUInt32(allocationLength);
            foreach (FileEntryAllocation fe in fes)
            {
                fe.Write(writer, ad);
            }
            writer.Flush();
            // The tag is written last and covers 176 plus allocationLength bytes.
            DescriptorTag.Write(va, logicalBlockNumber, TagIdentifier.FileEntryDescriptor, tagLocation, miniumLogicalBlockSize + allocationLength, 0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void Write(VirtualArrangement va, uint logicalBlockNumber, uint linkCount, uint informationLength, uint logicalBlocksRecorded, uint uniqueID)
        {
            // Priority and permission are fixed values passed on unchanged. The single recorded
            // extent starts in the block after the tag location, in partition 1, but
            // AllocType.Short writes only its length and location.
            byte priority = 4;
            uint permission = 5285;
            uint tagLocation = logicalBlockNumber - va.JustReservedBlocks;
            Collection<FileEntryAllocation> fes = new Collection<FileEntryAllocation>();
            fes.Add(FileEntryAllocation.CreateForRecorded(informationLength, tagLocation + 1, 1));
            Write(va, logicalBlockNumber, priority, permission, (ushort)linkCount, informationLength, logicalBlocksRecorded, uniqueID, AllocType.Short, fes, tagLocation);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void WriteFile(VirtualArrangement va, uint logicalBlockNumber, byte priority, ulong informationLength, uint logicalBlocksRecorded, uint uniqueID, AllocType ad, Collection<FileEntryAllocation> fes)
        {
            uint defaultPermission = 4228;
            // This writer makes the tag location relative to va.ReservedBlocks, while the writer
            // above uses va.JustReservedBlocks.
            uint tagLocation = logicalBlockNumber - va.ReservedBlocks;
            Write(va, logicalBlockNumber, priority, defaultPermission, 1, informationLength, logicalBlocksRecorded, uniqueID, ad, fes, tagLocation);
        }
    }
}
