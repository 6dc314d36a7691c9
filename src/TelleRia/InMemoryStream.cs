/*
 * Keeps a stream's bytes in one array inside an InMemoryBytes holder. Every sub-stream made by
 * CreateSubStreamCore shares that holder, so a write or resize through one view is seen by all.
 * Reads and writes check that positions fit in an int before copying, and writes grow the array to
 * fit. FlushCore has nothing to persist.
 */
using System;
using System.Runtime.CompilerServices;

namespace TelleRia
{
	internal class InMemoryStream : BaseStream
	{
		private class InMemoryBytes
		{
			/// <summary>
			/// An array passed in by the caller is kept, not copied, until a resize replaces it
			/// with a new one.
			/// </summary>
			private byte[] data;

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal InMemoryBytes(byte[] bytes)
			{
				data = bytes;
			}

			internal uint Length
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return checked((uint)data.Length);
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					Array.Resize(ref data, checked((int)value));
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void Read(uint position, byte[] target, uint offset, uint count)
			{
				Array.Copy(data, checked((int)position), target, checked((int)offset), checked((int)count));
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void Write(uint position, byte[] source, uint offset, uint count)
			{
				Array.Copy(source, checked((int)offset), data, checked((int)position), checked((int)count));
			}
		}

		private InMemoryBytes bytes;

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override ulong GetLengthCore()
		{
			return bytes.Length;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void SetLengthCore(ulong length)
		{
			bytes.Length = checked((uint)length);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal InMemoryStream(byte[] data = null, ulong offset = 0uL, ulong? length = null, bool writable = true)
			: base(offset, length, writable, 2147483647uL)
		{
			// Offset, and offset plus length, must each stay within int.MaxValue. Length is also
			// checked on its own because the unchecked sum can wrap.
			if (offset > 2147483647u)
			{
				throw new ArgumentOutOfRangeException();
			}

			ulong size = offset;
			if (length.HasValue)
			{
				size = unchecked(size + length.Value);
				if (length.Value > 2147483647u || size > 2147483647u)
				{
					throw new ArgumentOutOfRangeException();
				}
			}
			// Without data, the array covers offset plus length, or only offset when no length is
			// given; for example, offset 16 and length 32 give 48 bytes.
			bytes = new InMemoryBytes((data != null) ? data : new byte[size]);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private InMemoryStream(InMemoryBytes data, ulong offset, ulong? length, bool writable)
			: base(offset, length, writable, 2147483647uL)
		{
			bytes = data;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override IByteStream CreateSubStreamCore(ulong offset, ulong? length, bool writable)
		{
			return new InMemoryStream(bytes, offset, length, writable);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override byte[] ReadCore(ulong position, byte[] target, uint offset, uint count)
		{
			if (position > 2147483647u)
			{
				throw new ArgumentOutOfRangeException();
			}

			// Reads never grow the array, so a range running past its end throws.
			bytes.Read(checked((uint)position), target, offset, count);
			return target;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void WriteCore(ulong position, byte[] source, uint offset, uint count)
		{
			if (position > 2147483647u)
			{
				throw new ArgumentOutOfRangeException();
			}

			// For example, writing 4 bytes at position 8 into a 10-byte array first grows it to 12
			// bytes.
			if (bytes.Length < position + count)
			{
				bytes.Length = checked((uint)(position + count));
			}

			bytes.Write(checked((uint)position), source, offset, count);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void FlushCore()
		{
		}
	}
}
