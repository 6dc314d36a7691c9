/*
 * Presents a file's extents as one contiguous read-only byte stream over a source stream.
 * GetLengthCore sums the extents' byte lengths. ReadCore maps a logical position onto the extents
 * in list order and reads from (partitionStart + BlockAddress) * 2048 in the source. Substreams
 * share the same source stream, extent list and partition start, and writing, flushing and
 * resizing throw NotImplementedException.
 */
using System;
using System.Collections.ObjectModel;

namespace ObmeLio
{
    internal class VirtualByteStream : TelleRia.BaseStream
    {
        private ReadOnlyCollection<SourceExtentUDF> extents;
        private TelleRia.IByteStream sourceStream;
        private UInt32 partitionStart;

        /// <summary>
        /// Passes start 0, a null length and false to the base constructor.
        /// </summary>
        internal VirtualByteStream(TelleRia.IByteStream stream, ReadOnlyCollection<SourceExtentUDF> extentList, UInt32 partitionBegin)
            : this(stream, extentList, partitionBegin, 0, null, false)
        {
        }

        private VirtualByteStream(TelleRia.IByteStream stream, ReadOnlyCollection<SourceExtentUDF> extentList,
                                  UInt32 partitionBegin, UInt64 start, UInt64? length, Boolean flag): 
            base(start, length, flag, Int64.MaxValue)
        {
            sourceStream = stream;
            extents = extentList;
            partitionStart = partitionBegin;
        }

        /// <summary>
        /// The substream reuses the same source stream and extent list, so it reads the same data
        /// through the same mapping.
        /// </summary>
        protected override TelleRia.IByteStream CreateSubStreamCore(UInt64 start, UInt64? length, Boolean flag)
        {
            return new VirtualByteStream(sourceStream, extents, partitionStart, start, length, flag);
        }

        /// <summary>
        /// Recomputed on each call; an empty extent list gives 0.
        /// </summary>
        protected override UInt64 GetLengthCore()
        {
            UInt64 length = 0;
            foreach (SourceExtentUDF extent in extents)
            {
                length += extent.ByteLength;
            }
            return length;
        }

        protected override void SetLengthCore(UInt64 length)
        {
            throw new NotImplementedException();
        }

        protected override void FlushCore()
        {
            throw new NotImplementedException();
        }

        protected override void WriteCore(UInt64 position, Byte[] buffer, UInt32 offset, UInt32 count)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Finds the extent holding position and the extent holding the last requested byte. It
        /// then either reads within one extent directly, or reads a partial first piece, whole
        /// middle extents and a final piece. The whole range must lie inside the extents, or an
        /// ArgumentException is thrown.
        /// </summary>
        protected override Byte[] ReadCore(UInt64 position, Byte[] buffer, UInt32 offset, UInt32 count)
        {
            if (position > Int64.MaxValue)
            {
                throw new ArgumentOutOfRangeException();
            }
            Int32 firstIndex = -1;
            Int32 lastIndex = -1;
            UInt64 firstOffset = position;
            UInt64 spanLength = 0;
            Int32 index;
            // firstOffset drops by each extent passed until it falls inside one. spanLength then
            // sums lengths from that extent on. Example: lengths 4096 and 4096, position 3000,
            // count 2000. Extent 0 holds offset 3000, but 5000 exceeds 4096, so spanLength becomes
            // 4096; extent 1 ends the range because 5000 <= 8192.
            for (index = 0; index < extents.Count; index++)
            {
                SourceExtentUDF extent = extents[index];
                if (firstIndex < 0 && firstOffset < extent.ByteLength)
                {
                    firstIndex = index;
                }
                if (firstIndex >= 0 && firstOffset + count <= spanLength + extent.ByteLength)
                {
                    lastIndex = index;
                    break;
                }
                if (firstIndex < 0)
                {
                    firstOffset -= extent.ByteLength;
                }
                else
                {
                    spanLength += extent.ByteLength;
                }
            }
            // An empty extent list, a position at or past the total length, or a range ending past
            // it leaves an index at -1.
            if (firstIndex < 0 || lastIndex < 0)
            {
                throw new ArgumentException("Read beyond EOF.");
            }
            UInt32 remaining;
            UInt32 bufferOffset;
            if (firstIndex >= 0 && lastIndex == firstIndex)
            {
                SourceExtentUDF singleExtent = extents[firstIndex];
                // Example: position 5000 with the lengths above gives firstOffset 904 in extent 1,
                // so the read starts 904 bytes into that extent's first block.
                UInt64 sourcePosition = (partitionStart + singleExtent.BlockAddress) * 2048 + firstOffset;
                return sourceStream.Read(sourcePosition, buffer, offset, count);
            }
            else
            {
                remaining = count;
                bufferOffset = offset;
                SourceExtentUDF firstExtent = extents[firstIndex];
                UInt64 firstSector = partitionStart + firstExtent.BlockAddress;
                // In the two-extent example, 4096 - 3000 = 1096 bytes come from the first extent,
                // leaving 904 for the final read.
                UInt32 firstLength = (UInt32)(firstExtent.ByteLength - firstOffset);
                UInt64 firstPosition = firstSector * 2048 + firstOffset;
                buffer = sourceStream.Read(firstPosition, buffer, bufferOffset, firstLength);
                remaining -= firstLength;
                bufferOffset += firstLength;
                // Middle extents are read whole, each starting at its first block.
                for (Int32 middleIndex = firstIndex + 1; middleIndex < lastIndex; middleIndex++)
                {
                    SourceExtentUDF middleExtent = extents[middleIndex];
                    UInt64 middleSector = partitionStart + middleExtent.BlockAddress;
                    UInt32 middleLength = (UInt32)middleExtent.ByteLength;
                    UInt64 middlePosition = middleSector * 2048;
                    buffer = sourceStream.Read(middlePosition, buffer, bufferOffset, middleLength);
                    remaining -= middleLength;
                    bufferOffset += middleLength;
                }
                SourceExtentUDF lastExtent = extents[lastIndex];
                UInt64 lastPosition = (partitionStart + lastExtent.BlockAddress) * 2048;
                // The last extent supplies whatever is left, starting at its first byte.
                buffer = sourceStream.Read(lastPosition, buffer, bufferOffset, remaining);
                return buffer;
            }
        }
    }
}
