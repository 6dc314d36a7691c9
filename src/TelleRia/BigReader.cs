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
		public bool cglZ39pwy0N()
		{
			return this.j3lZ3JHHhs4() != 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public short YJUZ35jLa2v()
		{
			// Reads 2 bytes in big-endian order and reinterprets them as signed, so bytes FF FE
			// give -2.
			return (short)((ushort)this.IPUNoGXwhBs(2u, true));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int sDLZ3Bc9EEa()
		{
			// Reads 4 bytes in big-endian order, so bytes 00 00 01 00 give 256.
			return (int)((uint)this.IPUNoGXwhBs(4u, true));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public long bdSZ3rkFOqR()
		{
			return (long)this.IPUNoGXwhBs(8u, true);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ushort r27Z3UA3v8Q()
		{
			return (ushort)this.IPUNoGXwhBs(2u, true);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public uint LkBZ3El6uSk()
		{
			return (uint)this.IPUNoGXwhBs(4u, true);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ulong ngKZ36p6vdb()
		{
			return this.IPUNoGXwhBs(8u, true);
		}
	}
}
