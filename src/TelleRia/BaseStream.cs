/*
 * Defines a byte window at Offset into an underlying source whose maximum size is fixed at
 * construction, optionally capped at StreamLength. Subclasses supply the actual length, reads,
 * writes, resizing and flushing through the Core methods. The public methods check bounds against
 * Size(), which clamps the current underlying length to the window, and then add Offset, so each
 * Core call sees an absolute position. CreateSubStream nests windows the same way, giving a child
 * absolute offsets inside the parent's range. Writing and closing need a writable stream, and
 * resizing also needs an unbounded one.
 */
using System;
using System.Runtime.CompilerServices;

namespace TelleRia
{
    /// <summary>
    /// This class is an abstract representation of a bare-bones byte-level frame
    /// of how an underlying stream
    /// is inter-operated with this library.
    /// </summary>
    internal abstract class BaseStream : IByteStream
    {
        /// <summary>
        /// The underlying size given at construction. Every offset and length check uses it as the
        /// upper bound, and Size throws if the source grows past it.
        /// </summary>
        private ulong mUnderlyingDataStreamLength;
        public ulong Offset { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        /// <summary>
        /// Null means the window runs to the end of the underlying data and may be resized. A value
        /// caps the window, and writes that run past the end throw.
        /// </summary>
        private ulong? mStreamLength;
        private bool mIsUserWritable;

        protected ulong? StreamLength { [MethodImpl(MethodImplOptions.NoInlining)] get { return mStreamLength; } }

        public bool CanWrite { [MethodImpl(MethodImplOptions.NoInlining)] get { return mIsUserWritable; } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected abstract ulong GetLengthCore();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal BaseStream(ulong parOffset, ulong? parLength, bool parIsWritable, ulong parByteSize)
        {
            // The window must lie inside the underlying data; for example, offset 4096 with length
            // 2048 needs a byte size of at least 6144.
            if (parOffset > parByteSize || parLength.HasValue && parLength.Value + parOffset > parByteSize)
                throw new ArgumentOutOfRangeException();

            mStreamLength = parLength;
            this.Offset = parOffset;
            mIsUserWritable = parIsWritable;
            mUnderlyingDataStreamLength = parByteSize;
        }

        /// <summary>
        /// For example, with Offset 2048, StreamLength 4096 and an underlying length of 10000, 7952
        /// bytes follow the offset and are capped to 4096. An underlying length below 2048 gives 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ulong Size()
        {
            ulong newLength = GetLengthCore();

            if (newLength > mUnderlyingDataStreamLength)
                throw new InvalidOperationException();

            if (newLength < Offset)
                return (0);

            if (mStreamLength.HasValue)
            {
                if (newLength - Offset > mStreamLength.Value)
                    return (mStreamLength.Value);
            }

            return (newLength - Offset);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ResizeStreamToNewLength(ulong parLength)
        {
            // Only a writable, unbounded window may change the underlying length.
            if (!mIsUserWritable || mStreamLength.HasValue)
                throw new InvalidOperationException();

            SetLengthCore(parLength);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected abstract void SetLengthCore(ulong parLength);

        /// <summary>
        /// parOffset is relative to this stream and becomes absolute before CreateSubStreamCore.
        /// For example, with a parent Offset of 1000 and length 500, CreateSubStream(100) gets
        /// absolute offset 1100 and, with no length given, the 400 bytes left in the parent's
        /// window. A writable child needs a writable parent.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IByteStream CreateSubStream(ulong parOffset = 0UL, ulong? parLength = null, bool parIsWritable = false)
        {
            if (parIsWritable && !mIsUserWritable)
                throw new ArgumentException();

            if (parOffset > mUnderlyingDataStreamLength)
                throw new ArgumentOutOfRangeException();
            parOffset += this.Offset;

            if (parOffset > mUnderlyingDataStreamLength || parLength.HasValue && parOffset + parLength.Value > mUnderlyingDataStreamLength)
                throw new ArgumentOutOfRangeException();

            if (mStreamLength.HasValue)
            {
                // We know we have a limited range that we are allowed to work in.
                // Ensure that our requested offset + length doesn't exceeed that range.
                ulong limitedLength = Offset + mStreamLength.Value;

                if (parOffset > limitedLength || parLength.HasValue && parOffset + parLength.Value > limitedLength)
                    throw new ArgumentOutOfRangeException();

                if (!parLength.HasValue)
                    parLength = limitedLength - parOffset;
            }

            return (CreateSubStreamCore(parOffset, parLength, parIsWritable));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected abstract IByteStream CreateSubStreamCore(ulong parOffset, ulong? parLength, bool parIsWritable);

        /// <summary>
        /// Clips the request to the bytes left in the window and grows the array if it cannot hold
        /// them. For example, with Size 5000, a request for 2048 bytes at start 4000 reads 1000
        /// bytes from parCacheStart onward.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] Read(ulong parByteStart, byte[] parCache, uint parCacheStart, uint parNumBytesToRead)
        {
            ulong byteStreamLength = Size();

            if (parCacheStart > int.MaxValue || parCacheStart + parNumBytesToRead > int.MaxValue || parByteStart > byteStreamLength)
                throw new ArgumentOutOfRangeException();

            // Only read as much as the stream has.
            if (parByteStart + parNumBytesToRead > byteStreamLength)
            {
                ulong possibleBytesToRead = byteStreamLength - parByteStart;

                if (possibleBytesToRead > mUnderlyingDataStreamLength)
                    possibleBytesToRead = mUnderlyingDataStreamLength;

                parNumBytesToRead = (uint)possibleBytesToRead;
            }

            // Array.Resize copies into a new array, so callers must keep the returned array rather
            // than parCache.
            if ((ulong)parCache.LongLength < parCacheStart + parNumBytesToRead)
                Array.Resize(ref parCache, (int)(parCacheStart + parNumBytesToRead));

            // Adding Offset turns the window position into the absolute position that the subclass
            // reads from.
            ReadCore(Offset + parByteStart, parCache, parCacheStart, parNumBytesToRead);
            return (parCache);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected abstract byte[] ReadCore(ulong parByteStart, byte[] parCache, uint parCacheStart, uint parNumBytesToRead);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Write(ulong parByteStart, byte[] parBytes, uint parBytesStart, uint parNumBytesToWrite)
        {
            ulong writableSizeOfStream = Size();

            // Writing beyond the end of the stream is possible, but someone else must
            // first expand us before we can call it.

            if (!mIsUserWritable)
                throw new InvalidOperationException();

            if (parBytesStart > int.MaxValue || parBytesStart + parNumBytesToWrite > int.MaxValue
                    || (ulong)parBytes.LongLength < parBytesStart + parNumBytesToWrite
                    || parByteStart > writableSizeOfStream)
                throw new ArgumentOutOfRangeException();

            // If attempting to write beyond the end of the stream, this may be indicative of a user-error.
            if (mStreamLength.HasValue && parByteStart + parNumBytesToWrite > writableSizeOfStream)
                throw new InvalidOperationException();

            // Bounded windows reject writes that run past Size. Unbounded ones pass them on, so
            // WriteCore can receive ranges past the current end.
            WriteCore(Offset + parByteStart, parBytes, parBytesStart, parNumBytesToWrite);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected abstract void WriteCore(ulong parByteStart, byte[] parBytes, uint parBytesStart, uint parNumBytesToWrite);

        public ulong Position { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Flush()
        {
            FlushCore();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CloseStream()
        {
            // CloseStream only flushes, and only for writable streams; Flush has no such check.
            if (!mIsUserWritable)
                throw new InvalidOperationException();

            FlushCore();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected abstract void FlushCore();
    }
}
