/*
 * Reads booleans and 16-, 32- and 64-bit integers by passing a width and the flag true to the base
 * class's ReadVarUInt, then narrowing its ulong result to the requested type.
 */
using System.Runtime.CompilerServices;

namespace TelleRia
{
	internal sealed class BigReader : BaseReader, IBigReader, IBaseReader
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal BigReader(IByteStream stream, ulong offset = 0uL, ulong? length = null) : base(stream, offset, length)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool ReadBool()
		{
			// Any nonzero byte counts as true, so 0x02 reads as true as well as 0x01.
			return this.ReadByte() != 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public short ReadInt16()
		{
			// The value is first cut to ushort and then reinterpreted as short, so a result of
			// 0xFFFF becomes -1 instead of overflowing.
			return (short)((ushort)this.ReadVarUInt(2u, true));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int ReadInt32()
		{
			return (int)((uint)this.ReadVarUInt(4u, true));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public long ReadInt64()
		{
			return (long)this.ReadVarUInt(8u, true);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ushort ReadUInt16()
		{
			return (ushort)this.ReadVarUInt(2u, true);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public uint ReadUInt32()
		{
			return (uint)this.ReadVarUInt(4u, true);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ulong ReadUInt64()
		{
			return this.ReadVarUInt(8u, true);
		}
	}
}
