using System;
using System.Collections.ObjectModel;
using System.IO;
using TelleRia;

namespace ObmeLio.Udf
{
    /// <summary>
    /// The 16-byte tag that starts every ECMA-167 descriptor: identifier, version, checksum,
    /// serial number, CRC-ITU over the descriptor body, CRC length and tag location.
    /// </summary>
    internal static class DescriptorTag
    {
        internal const uint DescriptorSize = 16;

        /// <summary>
        /// Writes the tag in front of a body already flushed at sector position (plus
        /// offsetInBlock bytes); length counts the tag and the body.
        /// </summary>
        internal static void Write(VirtualArrangement arrangement, uint position, TagIdentifier identifier, uint tagLocation, uint length, uint offsetInBlock)
        {
            uint bodyLength = length - DescriptorSize;
            ILittleReader reader = arrangement.GetReader(position, offsetInBlock + DescriptorSize);
            reader.Fill(bodyLength);
            ushort crc = Crc(reader.ReadBytes(bodyLength));

            byte[] tag = new byte[DescriptorSize];
            PutUInt16(tag, 0, (ushort)identifier);
            PutUInt16(tag, 2, (ushort)(arrangement.UtfSixteenCharSet ? 3 : 2));
            PutUInt16(tag, 8, crc);
            PutUInt16(tag, 10, (ushort)bodyLength);
            PutUInt16(tag, 12, (ushort)tagLocation);
            PutUInt16(tag, 14, (ushort)(tagLocation >> 16));
            tag[4] = Checksum(tag);

            ILittleWriter writer = arrangement.GetWriter(position, offsetInBlock);
            writer.WriteBytes(tag);
            writer.Flush();
        }

        internal static TagIdentifier Peek(IByteStream stream, ulong offset)
        {
            byte[] tag = stream.Read(offset, new byte[DescriptorSize], 0, DescriptorSize);
            if (Checksum(tag) != tag[4])
            {
                throw new InvalidDataException("descriptor tag checksum mismatch");
            }
            return (TagIdentifier)(tag[0] | (tag[1] << 8));
        }

        internal static TagIdentifier Peek(TagIdentifier expected, IByteStream stream, ulong offset)
        {
            TagIdentifier tag = Peek(stream, offset);
            if (tag != expected)
            {
                throw new InvalidDataException("unexpected descriptor tag " + tag);
            }
            return tag;
        }

        /// <summary>
        /// Sum modulo 256 of the tag bytes except byte 4, which holds the sum.
        /// </summary>
        private static byte Checksum(byte[] tag)
        {
            int sum = 0;
            for (int i = 0; i < DescriptorSize; i++)
            {
                if (i != 4)
                {
                    sum += tag[i];
                }
            }
            return (byte)sum;
        }

        /// <summary>
        /// CRC-ITU (CCITT): polynomial x^16 + x^12 + x^5 + 1, initial value 0, most significant bit
        /// first.
        /// </summary>
        internal static ushort Crc(byte[] data)
        {
            int crc = 0;
            foreach (byte b in data)
            {
                crc ^= b << 8;
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = ((crc & 0x8000) != 0) ? (crc << 1) ^ 0x1021 : crc << 1;
                }
            }
            return (ushort)crc;
        }

        private static void PutUInt16(byte[] data, int offset, ushort value)
        {
            data[offset] = (byte)value;
            data[offset + 1] = (byte)(value >> 8);
        }
    }

    /// <summary>
    /// Anchor Volume Descriptor Pointer (ECMA-167 3/10.2): the extents of the main and reserve
    /// volume descriptor sequences.
    /// </summary>
    internal static class AnchorVolumeDescriptor
    {
        // The sequences are given their minimum extent of 16 sectors.
        private const uint SequenceLength = 16 * 2048;

        internal class Result
        {
            internal uint MainVdsLength;
            internal uint MainVdsLocation;
            internal uint ReserveVdsLength;
            internal uint ReserveVdsLocation;
        }

        internal static void Write(VirtualArrangement arrangement, uint position)
        {
            ILittleWriter writer = arrangement.GetWriter(position, DescriptorTag.DescriptorSize);
            new extent_ad(SequenceLength, arrangement.MainVolumeDescriptorSequenceLocation).Write(writer);
            new extent_ad(SequenceLength, arrangement.ReserveVolumeDescriptorSequenceLocation).Write(writer);
            writer.Flush();
            DescriptorTag.Write(arrangement, position, TagIdentifier.AnchorVolumeDescriptor, position, 512, 0);
        }

        internal static Result Decode(IByteStream stream, ulong offset)
        {
            LittleReader reader = new LittleReader(stream, offset + DescriptorTag.DescriptorSize);
            reader.Fill(16);
            Result result = new Result();
            result.MainVdsLength = reader.ReadUInt32();
            result.MainVdsLocation = reader.ReadUInt32();
            result.ReserveVdsLength = reader.ReadUInt32();
            result.ReserveVdsLocation = reader.ReadUInt32();
            return result;
        }
    }

    /// <summary>
    /// What file entries and extended file entries share: their decoded allocations.
    /// </summary>
    internal class BaseFileEntryDescriptor
    {
        internal class Result
        {
            internal Collection<FileEntryAllocation> AllocationList;
            internal AllocType AllocationType;
            internal byte FileType;
            // Where the allocation descriptors continue; a length of zero ends the chain.
            internal FileEntryAllocation NextAllocationExtent;
        }

        internal static uint AllocTypeLength(AllocType ad)
        {
            return (uint)(ad == AllocType.Long ? 16 : 8);
        }

        /// <summary>
        /// Skips the extended attributes, then reads the allocation descriptors into allocations
        /// and returns the continuation extent (extent type 3), or an empty one.
        /// </summary>
        internal static FileEntryAllocation ReadFileEntryAllocations(ILittleReader reader, uint extendedAttributesLength, uint allocationDescriptorsLength, AllocType ad, Collection<FileEntryAllocation> allocations)
        {
            reader.Fill(extendedAttributesLength + allocationDescriptorsLength);
            reader.Discard(extendedAttributesLength);
            FileEntryAllocation next = new FileEntryAllocation();
            for (uint read = 0; read + AllocTypeLength(ad) <= allocationDescriptorsLength; read += AllocTypeLength(ad))
            {
                uint length;
                uint location;
                ushort partition = 0;
                if (ad == AllocType.Long)
                {
                    long_ad lad = new long_ad(reader);
                    length = lad.Length;
                    location = lad.Location.LogicalBlockNumber;
                    partition = lad.Location.PartitionReferenceNumber;
                }
                else
                {
                    short_ad sad = new short_ad(reader);
                    length = sad.Length;
                    location = sad.Position;
                }
                if ((length & 0x3fffffff) == 0)
                {
                    break;
                }
                if ((length >> 30) == 3)
                {
                    next = FileEntryAllocation.CreateForRecorded(length, location, partition);
                    break;
                }
                allocations.Add(FileEntryAllocation.CreateForRecorded(length, location, partition));
            }
            return next;
        }
    }

    /// <summary>
    /// Allocation Extent Descriptor (ECMA-167 4/14.5): more allocation descriptors of a file,
    /// in a sector of their own.
    /// </summary>
    internal static class AllocationExtentDescriptor
    {
        // Tag, previous allocation extent location and length of allocation descriptors.
        private const uint HeaderSize = 24;

        internal static uint ComputeMaximumLengthOfDescriptorsAfterDescriptorTag(AllocType ad)
        {
            return (2048 - HeaderSize) / BaseFileEntryDescriptor.AllocTypeLength(ad);
        }

        internal static void Write(VirtualArrangement arrangement, uint position, AllocType ad, Collection<FileEntryAllocation> allocations)
        {
            uint allocationLength = (uint)allocations.Count * BaseFileEntryDescriptor.AllocTypeLength(ad);
            ILittleWriter writer = arrangement.GetWriter(position, DescriptorTag.DescriptorSize);
            writer.WriteUInt32(0);
            writer.WriteUInt32(allocationLength);
            foreach (FileEntryAllocation allocation in allocations)
            {
                allocation.Write(writer, ad);
            }
            writer.Flush();
            DescriptorTag.Write(arrangement, position, TagIdentifier.AllocationExtentDescriptor, position - arrangement.VolumeSequenceInformationSize, HeaderSize + allocationLength, 0);
        }

        internal static BaseFileEntryDescriptor.Result Decode(IByteStream stream, ulong offset, AllocType ad)
        {
            LittleReader reader = new LittleReader(stream, offset + DescriptorTag.DescriptorSize);
            reader.Fill(8);
            reader.ReadUInt32();
            uint allocationLength = reader.ReadUInt32();
            BaseFileEntryDescriptor.Result result = new BaseFileEntryDescriptor.Result();
            result.AllocationList = new Collection<FileEntryAllocation>();
            result.AllocationType = ad;
            result.NextAllocationExtent = BaseFileEntryDescriptor.ReadFileEntryAllocations(reader, 0, allocationLength, ad, result.AllocationList);
            return result;
        }
    }
}
