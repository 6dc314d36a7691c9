/*
 * Gives parsers sequential reads over a window of an IByteStream by keeping the unread bytes in a
 * cache array. Callers must Fill enough bytes before each read. ReadByte, ReadBytes, ReadInto,
 * ReadString and ReadVarUInt take bytes from mCacheStart onward and throw
 * ArgumentOutOfRangeException when the cache holds too few. Discard skips cached bytes, while Seek
 * and SetPosition empty the cache and move the point that the next Fill reads from.
 */
using System;
using System.Runtime.CompilerServices;

namespace TelleRia
{
    /// <summary>
    /// A piece of middle-ground code between the ByteStream and the higher parsers,
    /// this code provides sequential accessing devices for parsing.
    /// </summary>
    internal class BaseReader : IBaseReader
    {
        private IByteStream mByteWindow;

        /// <summary>
        /// Window offset where the next Fill reads; it advances only by the bytes actually read.
        /// </summary>
        private ulong mByteWindowOffset;

        /// <summary>
        /// The unread bytes are mCache[mCacheStart] through mCache[mCacheStart + mCacheLength - 1];
        /// each read advances the start and shrinks the length.
        /// </summary>
        private byte[] mCache;

        private uint mCacheStart;
        private uint mCacheLength;

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected BaseReader(IByteStream parByteWindow, ulong parOffset, ulong? parLength)
        {
            // The window is a read-only substream, so every offset this reader uses is relative to
            // parOffset.
            mByteWindow = parByteWindow.CreateSubStream(parOffset, parLength, false);
        }

        public ulong Size { [MethodImpl(MethodImplOptions.NoInlining)] get { return mByteWindow.Size(); } }

        /// <summary>
        /// Appends up to parNumBytes from the window to the cache after making room for them.
        /// Capacity is a multiple of 6144, and unread bytes move to the front when the tail lacks
        /// space. For example, with start 6000 and length 100 in a 6144-byte array, Fill(200) needs
        /// 6300, so the 100 bytes move to index 0 and the 300 bytes fit without a resize.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Fill(uint parNumBytes)
        {
            uint newCacheLength = mCacheLength + parNumBytes;

            if (newCacheLength > int.MaxValue)
                throw new ArgumentOutOfRangeException();

            // For example, a first Fill(100) allocates 6144 bytes, and Fill(7000) on an empty
            // cache rounds to 12288.
            uint resizeLength = ((newCacheLength + 6144u - 1) / 6144u) * 6144u;
            if (resizeLength > int.MaxValue)
                resizeLength = int.MaxValue;


            if (mCache == null)
                mCache = new byte[resizeLength];
            else
            {
                uint currentCacheSize = (uint)mCache.Length;


                if (mCacheStart + newCacheLength > currentCacheSize)
                {
                    if (mCacheStart != 0 && mCacheLength != 0)
                        Array.Copy(mCache, mCacheStart, mCache, 0, mCacheLength);
                    mCacheStart = 0;

                    // The array grows only when the unread bytes plus the new ones exceed it even
                    // after compaction.
                    if (newCacheLength > currentCacheSize)
                        Array.Resize(ref mCache, (int)resizeLength);
                }

                currentCacheSize = ((mCacheStart + newCacheLength + 6144u - 1) / 6144u) * 6144u;
                if (currentCacheSize > int.MaxValue)
                    currentCacheSize = int.MaxValue;

                if (mCacheStart + newCacheLength + (6144u * 2) < currentCacheSize)
                    Array.Resize(ref mCache, (int)currentCacheSize);
            }

            // Read may return a different array, for example a resized one, so the result replaces
            // the cache. A short read near the end counts only the bytes left in the window as cached.
            ulong windowSize = mByteWindow.Size();
            ulong remainingBytes = mByteWindowOffset < windowSize ? windowSize - mByteWindowOffset : 0;
            uint readBytes = remainingBytes < parNumBytes ? (uint)remainingBytes : parNumBytes;

            mCache = mByteWindow.Read(mByteWindowOffset, mCache, mCacheStart + mCacheLength, parNumBytes);

            mCacheLength += readBytes;
            mByteWindowOffset += readBytes;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Discard(uint parNumBytes)
        {
            // Only cached bytes can be discarded, so they must be Filled first.
            if (parNumBytes > mCacheLength)
                throw new ArgumentOutOfRangeException();

            mCacheStart += parNumBytes;
            mCacheLength -= parNumBytes;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] ReadBytes(uint parNumBytes)
        {
            byte[] outBytes = new byte[parNumBytes];
            ReadIntoBytes(outBytes, parNumBytes);
            return (outBytes);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadInto(byte[] parBytes)
        {
            ReadIntoBytes(parBytes, (uint)parBytes.Length);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadIntoBytes(byte[] parBytes, uint parNumBytes)
        {
            // The same precondition as ReadByte applies: the bytes must already be cached by Fill.
            if (parNumBytes > mCacheLength)
                throw new ArgumentOutOfRangeException();

            Array.Copy(mCache, mCacheStart, parBytes, 0, parNumBytes);
            mCacheStart += parNumBytes;
            mCacheLength -= parNumBytes;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string ReadString(uint parNumBytes)
        {
            // ASCII decoding turns bytes above 0x7F into '?'.
            return System.Text.Encoding.ASCII.GetString(ReadBytes(parNumBytes));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Seek(uint parOffset)
        {
            // Drops the cache; the next Fill reads from the given offset of the window.
            mByteWindowOffset = parOffset;
            mCacheStart = 0;
            mCacheLength = 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetPosition(uint parOffset)
        {
            Seek(parOffset);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte ReadByte()
        {
            if (mCacheLength == 0)
                throw new ArgumentOutOfRangeException();

            byte outVal = mCache[mCacheStart];
            mCacheStart++;
            mCacheLength--;
            return (outVal);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected ulong ReadVarUInt(uint parNumBytes, bool parIsBigEndian)
        {
            if (mCacheLength < parNumBytes)
                throw new ArgumentOutOfRangeException();

            // The value is decoded before the start moves, so bytes are consumed only after the
            // length check has passed.
            ulong outVal = BaseReader.ReadVarUInt(ref mCache, mCacheStart, parNumBytes, parIsBigEndian);

            mCacheStart += parNumBytes;
            mCacheLength -= parNumBytes;

            return (outVal);
        }

        /// <summary>
        /// Little-endian order puts byte i at bit 8*i, while big-endian order shifts earlier bytes
        /// up. For example, bytes 34 12 give 0x1234 little-endian and 0x3412 big-endian.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static ulong ReadVarUInt(ref byte[] parCache, uint parCacheStart, uint parNumBytes, bool parIsBigEndian)
        {
            ulong outVal = 0;

            if (!parIsBigEndian)
            {
                for (int i = 0; i < parNumBytes; i++)
                    outVal |= ((ulong)parCache[parCacheStart + i]) << (i * 8);
            }
            else
            {
                for (int i = 0; i < parNumBytes; i++)
                    outVal = (outVal << 8) | (parCache[parCacheStart + i]);
            }

            return (outVal);
        }
    }
}
