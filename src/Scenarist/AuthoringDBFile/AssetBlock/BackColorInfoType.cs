/*
 * Pairs a SetPTS value with a BackColor whose four components the constructor sets to fixed
 * defaults.
 */
using Scenarist.AuthoringDBFile;
using System.Runtime.CompilerServices;

namespace Scenarist.AuthoringDBFile.AssetBlock
{
	public class BackColorInfoType
	{
		public uint SetPTS;
		public BackColorType BackColor;
		[MethodImpl(MethodImplOptions.NoInlining)]
		public BackColorInfoType()
		{
			this.BackColor.Y = 203;
			this.BackColor.Cr = 98;
			this.BackColor.Cb = 138;
			this.BackColor.T = 255;
		}
	}
}
