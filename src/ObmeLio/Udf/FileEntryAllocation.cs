/*
 * Holds one allocation descriptor as a length, a location and a partition reference number.
 * Factories build recorded and not-recorded extents, helpers split a long file into chunks of at
 * most 0x3fff0000 bytes, and Write outputs the descriptor in short or long form.
 */
using TelleRia;
using System;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;

namespace ObmeLio.Udf
{
    struct FileEntryAllocation
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static FileEntryAllocation CreateForRecorded(uint length, uint location, ushort partitionReferenceNumber)
        {
            FileEntryAllocation ad = new FileEntryAllocation();
            // The mask keeps the low 30 bits, so the top two bits are always zero; for example,
            // 0x40000800 becomes 0x800.
            ad.Length = length & 0x3fffffff;
            ad.Location = location;
            ad.PartitionReferenceNumber = partitionReferenceNumber;
            return ad;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static FileEntryAllocation CreateForNotRecorded(uint location, ushort partitionReferenceNumber)
        {
            FileEntryAllocation ad = new FileEntryAllocation();
            // Sets the two top bits that CreateForRecorded clears, with 2048 in the low 30 bits.
            ad.Length = 0xc0000800;
            ad.Location = location;
            ad.PartitionReferenceNumber = partitionReferenceNumber;
            return ad;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static uint NumberOfBlocks(ulong length)
        {
            uint maxLengthPerAD = 0x3fff0000;
            // Rounded-up division gives the number of descriptors that
            // GenerateFileEntryAllocationForMultipleBlocks makes for the same length: 0 gives 0,
            // 0x3fff0000 gives 1, and one byte more gives 2.
            return (uint)((length + maxLengthPerAD - 1) / maxLengthPerAD);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void GenerateFileEntryAllocationForMultipleBlocks(Collection<FileEntryAllocation> fes, ulong length, uint location, ushort partitionReferenceNumber)
        {
            while (length > 0)
            {
                const uint maxLengthPerAD = 0x3fff0000;
                // Each full chunk moves the location forward by 0x3fff0000 / 2048 = 524256 blocks.
                // A length of 0 adds no descriptors.
                uint currentLength = (length >= maxLengthPerAD) ? maxLengthPerAD : (uint)length;
                FileEntryAllocation fe = CreateForRecorded(currentLength, location, partitionReferenceNumber);
                fes.Add(fe);
                length -= currentLength;
                location += currentLength / 2048u;
            }
        }

        internal void Write(ILittleWriter writer, AllocType ad)
        {
            switch (ad)
            {
                case AllocType.Short:
                    // The short form has no partition reference number.
                    new short_ad(Length, Location).Write(writer);
                    break;

                case AllocType.Long:
                    new long_ad(Length, Location, PartitionReferenceNumber).Write(writer);
                    break;

                default:
                    throw new ArgumentException(Properties.Resources.AllocationTypeNotImplemented);
            }
        }

        internal uint Length { get; private set; }
        internal uint Location { get; private set; }
        internal ushort PartitionReferenceNumber { get; private set; }
    }
}
