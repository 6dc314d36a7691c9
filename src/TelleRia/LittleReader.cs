/*
 * Reads little-endian values by asking BaseReader's ReadVarUInt for 2, 4 or 8 bytes, with the same
 * false flag that LittleWriter passes. The ulong result is then narrowed to the requested type.
 */
using System.Runtime.CompilerServices;

namespace TelleRia
{
	internal class LittleReader : BaseReader, ILittleReader, IBaseReader
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal LittleReader(IByteStream source, ulong offset = 0uL, ulong? length = null)
			: base(source, offset, length)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool ReadBoolean()
		{
			// Any nonzero byte counts as true, not only 1.
			return ReadByte() != 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public short ReadInt16()
		{
			// The double cast keeps the low 16 bits and reinterprets them as signed, so 0xFFFF
			// reads as -1.
			return unchecked((short)(ushort)ReadVarUInt(2u, false));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int ReadInt32()
		{
			return unchecked((int)(uint)ReadVarUInt(4u, false));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public long ReadInt64()
		{
			return unchecked((long)ReadVarUInt(8u, false));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ushort ReadUInt16()
		{
			return unchecked((ushort)ReadVarUInt(2u, false));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public uint ReadUInt32()
		{
			return unchecked((uint)ReadVarUInt(4u, false));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ulong ReadUInt64()
		{
			return ReadVarUInt(8u, false);
		}
	}
}
