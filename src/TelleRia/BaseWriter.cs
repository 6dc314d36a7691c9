/*
 * Collects bytes in a growing in-memory buffer and writes them to a sub-stream of the source only
 * when Flush is called. Derived writers add typed values through WriteNumber, which grows the
 * buffer with EnsureCapacity and lays out the bytes in either order with PutNumber. Each flush
 * writes at the current position and then advances it, so successive flushes append until Rewind
 * resets it.
 */
using System;
using System.Runtime.CompilerServices;

namespace TelleRia
{
	internal class BaseWriter : IBaseWriter
	{
		private IByteStream stream;

		/// <summary>
		/// Grows in 6144-byte steps and never shrinks, so Flush and Rewind keep reusing the same
		/// array.
		/// </summary>
		private byte[] buffer;

		private uint bufferCount;

		/// <summary>
		/// Offset within the sub-stream where the next flush writes.
		/// </summary>
		private uint position;

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected BaseWriter(IByteStream source, ulong offset)
		{
			stream = source.CreateSubStream(offset, null, true);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Flush()
		{
			stream.Write(position, buffer, 0u, bufferCount);
			stream.Flush();
			position += bufferCount;
			bufferCount = 0u;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Rewind()
		{
			// Drops unflushed bytes; the next flush writes from the start of the stream.
			position = 0u;
			bufferCount = 0u;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void EnsureCapacity(uint count)
		{
			uint required = bufferCount + count;
			if (required > 2147483647u)
			{
				throw new ArgumentOutOfRangeException();
			}

			// Rounds up to the next multiple of 6144: with 6000 bytes buffered and 200 more
			// requested, required is 6200 and capacity becomes 12288.
			uint capacity = (required + 6144u - 1u) / 6144u * 6144u;
			if (capacity > 2147483647u)
			{
				capacity = 2147483647u;
			}

			if (buffer == null)
			{
				buffer = new byte[(int)capacity];
				return;
			}

			// The buffer only grows, and Array.Resize keeps the bytes already buffered.
			if (capacity > checked((uint)buffer.Length))
			{
				Array.Resize(ref buffer, checked((int)capacity));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void WriteByte(byte value)
		{
			EnsureCapacity(1u);
			buffer[checked((int)bufferCount)] = value;
			bufferCount++;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void WriteBytes(byte[] data)
		{
			uint length = checked((uint)data.Length);
			EnsureCapacity(length);
			Array.Copy(data, 0, buffer, checked((int)bufferCount), (int)length);
			bufferCount += length;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void WriteBytes(byte[] data, uint offset, uint count)
		{
			EnsureCapacity(count);
			Array.Copy(data, checked((int)offset), buffer, checked((int)bufferCount), checked((int)count));
			bufferCount += count;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void WriteNumber(ulong value, uint size, bool bigEndian)
		{
			EnsureCapacity(size);
			PutNumber(value, ref buffer, bufferCount, size, bigEndian);
			bufferCount += size;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void PutNumber(ulong value, ref byte[] target, uint offset, uint size, bool bigEndian)
		{
			if (bigEndian)
			{
				int index = 1;
				while (index <= (long)(ulong)size)
				{
					// Big-endian order fills from the last byte backwards, so 0x0102 with size 2
					// puts 0x02 at offset+1 and 0x01 at offset; little-endian fills forwards from
					// offset.
					target[(long)(ulong)(offset + size) - index] = unchecked((byte)value);
					index++;
					value >>= 8;
				}
				return;
			}

			int index2 = 0;
			while (index2 < (long)(ulong)size)
			{
				target[(long)(ulong)offset + index2] = unchecked((byte)value);
				index2++;
				value >>= 8;
			}
		}
	}
}
