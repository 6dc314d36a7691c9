/*
 * Reads and writes an extended file entry descriptor that fits in one 2048-byte logical block: a
 * 216-byte fixed part followed by allocation descriptors. ReadBlock reads the fixed fields in
 * order until it reaches the two length fields, then passes the rest to
 * BaseFileEntryDescriptor.ReadFileEntryAllocations. The general Write writes the body from offset
 * 16, flushes it, and then has DescriptorTag.Write write the tag. The other three writers only
 * choose the priority, permissions, tag location and allocation list before calling it.
 */
using TelleRia;
using System;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;

namespace ObmeLio.Udf
{
    class ExtendedFileEntryDescriptor : BaseFileEntryDescriptor
    {
        /// <summary>
        /// Size in bytes of the fixed part, including the 16-byte tag. It sets both how much
        /// ReadBlock buffers and how much of the block is left for descriptors.
        /// </summary>
        internal static uint miniumLogicalBlockSize;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static ExtendedFileEntryDescriptor()
        {
            miniumLogicalBlockSize = 216;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static uint MaxFileEntryAllocations(AllocType ad)
        {
            // A descriptor takes 16 bytes for Long and 8 for any other type. The space after the
            // fixed part is 2048 - 216 = 1832 bytes, which gives 114 long or 229 short descriptors
            // after integer division.
            uint adLength = (uint)(ad == AllocType.Long ? 16 : 8);
            return (2048u - miniumLogicalBlockSize) / adLength;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static BaseFileEntryDescriptor.Result ReadBlock(IByteStream device, ulong offsetToData)
        {
            // Starts 16 bytes past offsetToData to skip the tag and buffers the other 200 fixed
            // bytes. Every field is read in on-disk order, so dropping a read would shift all
            // later fields.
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
            reader.ReadUInt64(); // ObjectSize
            reader.ReadUInt64(); // LogicalBlocksRecorded
            new Timestamp(reader); // AccessDate
            new Timestamp(reader); // ModificationDate
            new Timestamp(reader); // CreationDate
            new Timestamp(reader); // AttributeDate
            reader.ReadUInt32(); // Checkpoint
            reader.ReadByte(); // Reserved
            reader.ReadByte(); // Reserved
            reader.ReadByte(); // Reserved
            reader.ReadByte(); // Reserved
            new long_ad(reader);
            new long_ad(reader);
            new imp_entity_id(reader);
            reader.ReadUInt64(); // UniqueID
            // These two lengths mark out the variable area after the fixed part. They are passed,
            // with the allocation type, to ReadFileEntryAllocations.
            uint extendedAttributesLength = reader.ReadUInt32();
            uint allocationDescriptorsLength = reader.ReadUInt32();
            BaseFileEntryDescriptor.Result result = new BaseFileEntryDescriptor.Result();
            result.AllocationList = new Collection<FileEntryAllocation>();
            result.AllocationType = icbTag.mAllocType;
            result.FileType = icbTag.mFileType;
            // The empty list created above is passed in for the descriptors, and the value
            // returned is stored as NextAllocationExtent.
            result.NextAllocationExtent = BaseFileEntryDescriptor.ReadFileEntryAllocations(reader, extendedAttributesLength, allocationDescriptorsLength, icbTag.mAllocType, result.AllocationList);
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void Write(VirtualArrangement va, uint logicalBlockNumber, byte priority, uint permissions, ushort linkCount, ulong informationLength, ulong logicalBlocksRecorded, ulong uniqueID, string implID, AllocType ad, Collection<FileEntryAllocation> fes, uint tagLocation)
        {
            // The descriptor must fit in one 2048-byte block. If 216 plus fes.Count times the
            // per-type length exceeds 2048, an ArgumentException is thrown before anything is
            // written.
            uint allocationLength = (uint)fes.Count * BaseFileEntryDescriptor.AllocTypeLength(ad);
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
            writer.WriteUInt64(informationLength); // ObjectSize
            writer.WriteUInt64(logicalBlocksRecorded);
            // One timestamp from va.Now is reused, so all four dates are identical.
            Timestamp ts = new Timestamp(va.Now);
            ts.Write(writer); // AccessDate
            ts.Write(writer); // ModificationDate
            ts.Write(writer); // CreationDate
            ts.Write(writer); // AttributeDate
            writer.WriteUInt32(1); // Checkpoint
            writer.WriteByte(0); // Reserved
            writer.WriteByte(0); // Reserved
            writer.WriteByte(0); // Reserved
            writer.WriteByte(0); // Reserved
            new long_ad().Write(writer);
            new long_ad().Write(writer);
            new imp_entity_id(implID).Write(writer);
            writer.WriteUInt64(uniqueID);
            writer.WriteUInt32(0); // ExtendedAttributesLength
            writer.WriteUInt32(allocationLength);
            foreach (FileEntryAllocation fe in fes)
            {
                fe.Write(writer, ad);
            }
            writer.Flush();
            // The tag is written last, at offset 0. It records tagLocation and covers the fixed
            // part plus allocationLength bytes.
            DescriptorTag.Write(va, logicalBlockNumber, TagIdentifier.ExtendedFileEntryDescriptor, tagLocation, miniumLogicalBlockSize + allocationLength, 0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void Write(VirtualArrangement va, uint logicalBlockNumber, uint allSize, bool shortForm)
        {
            byte priority = shortForm ? (byte)251 : (byte)250;
            uint logicalBlocksRecorded = va.LongAndShortFELinkCount;
            // One 2048-byte block for each count in va.LongAndShortFELinkCount; for example, 3
            // gives 6144 bytes and 3 blocks recorded.
            uint informationLength = va.LongAndShortFELinkCount * 2048u;
            // The single short descriptor points at allSize minus va.ReservedBlocks. The tag
            // location is allSize minus va.JustReservedBlocks.
            uint location = allSize - va.ReservedBlocks;
            Collection<FileEntryAllocation> fes = new Collection<FileEntryAllocation>();
            fes.Add(FileEntryAllocation.CreateForRecorded(informationLength, location, 0));
            Write(va, logicalBlockNumber, priority, 0, 0, informationLength, logicalBlocksRecorded, 0, "Virtual, not recorded partition space", AllocType.Short, fes, allSize - va.JustReservedBlocks);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void Write(VirtualArrangement va, uint logicalBlockNumber, uint linkCount, uint informationLength, uint logicalBlocksRecorded, uint uniqueID)
        {
            Permission permission = Permission.owner_read | Permission.owner_exe | Permission.group_read | Permission.group_exe | Permission.other_read | Permission.other_exe;
            // For example, block 300 with 256 just-reserved blocks gives tag location 44, and the
            // data extent at 45 in partition 1. AllocType.Short writes only the length and
            // location, so the partition number is not stored.
            uint tagLocation = logicalBlockNumber - va.JustReservedBlocks;
            Collection<FileEntryAllocation> fes = new Collection<FileEntryAllocation>();
            fes.Add(FileEntryAllocation.CreateForRecorded(informationLength, tagLocation + 1, 1));
            // linkCount is narrowed to ushort, so only its low 16 bits are kept.
            Write(va, logicalBlockNumber, 4, (uint)permission, (ushort)linkCount, informationLength, logicalBlocksRecorded, uniqueID, Properties.Resources.ThisIsTheVirtualFileSystem, AllocType.Short, fes, tagLocation);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void WriteFile(VirtualArrangement va, uint logicalBlockNumber, byte priority, ulong informationLength, uint logicalBlocksRecorded, uint uniqueID, AllocType ad, Collection<FileEntryAllocation> fes)
        {
            uint defaultPermission = 4228;
            // File entries get link count 1, a fixed permission value, and a tag location relative
            // to va.JustReservedBlocks. The caller's list is still checked against the block size.
            Write(va, logicalBlockNumber, priority, defaultPermission, 1, informationLength, logicalBlocksRecorded, uniqueID, Properties.Resources.ThisIsTheVirtualFileSystem, ad, fes, logicalBlockNumber - va.JustReservedBlocks);
        }
    }
}
