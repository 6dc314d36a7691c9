/*
 * Writes values in big-endian order through BaseWriter's buffer. Its static helpers build the same
 * byte layout in new arrays without touching any stream.
 */
using System.Runtime.CompilerServices;

namespace TelleRia
{
	internal class BigWriter : BaseWriter, IBigWriter, IBaseWriter
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal BigWriter(IByteStream source, ulong offset = 0uL)
			: base(source, offset)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void WriteBool(bool value)
		{
			// A boolean takes one byte: 1 for true, 0 for false.
			WriteByte((!value) ? ((byte)0) : ((byte)1));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void WriteInt16(short value)
		{
			// The cast sign-extends, so -1 becomes all ones and only its low two bytes, FF FF, are
			// written.
			WriteNumber(unchecked((ulong)value), 2u, true);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void WriteInt32(int value)
		{
			WriteNumber(unchecked((ulong)value), 4u, true);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void WriteInt64(long value)
		{
			WriteNumber(unchecked((ulong)value), 8u, true);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void WriteUInt16(ushort value)
		{
			WriteNumber(value, 2u, true);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void WriteUInt32(uint value)
		{
			// Unsigned values widen with zeros, so 0x01020304 is written as bytes 01 02 03 04.
			WriteNumber(value, 4u, true);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void WriteUInt64(ulong value)
		{
			WriteNumber(value, 8u, true);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static byte[] GetUInt16Bytes(ushort value)
		{
			byte[] bytes = new byte[2];
			// The value 0x1234 comes back as { 0x12, 0x34 }, most significant byte first.
			PutNumber(value, ref bytes, 0u, 2u, true);
			return bytes;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static byte[] GetUInt32Bytes(uint value)
		{
			byte[] bytes = new byte[4];
			PutNumber(value, ref bytes, 0u, 4u, true);
			return bytes;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static byte[] GetUInt64Bytes(ulong value)
		{
			byte[] bytes = new byte[8];
			PutNumber(value, ref bytes, 0u, 8u, true);
			return bytes;
		}
	}
}
