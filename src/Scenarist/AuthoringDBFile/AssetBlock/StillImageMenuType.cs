/*
 * Holds offset, length and image ID fields; the subclass hides the int OrigImageID with a uint
 * one.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Scenarist.AuthoringDBFile.AssetBlock
{
	public class OdsInfoType
	{
		public uint DataOffset;
		public uint DataLength;
		[DefaultValue(0)]
		public int OrigImageID;
	}
	public class OdsInfoType1 : OdsInfoType
	{
		public uint OrigImageID;
	}
}
