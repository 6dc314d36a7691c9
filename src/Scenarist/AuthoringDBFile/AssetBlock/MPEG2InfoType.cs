/*
 * Plain holder of four settings fields, with no methods or defaults.
 */
using System.Runtime.CompilerServices;

namespace Scenarist.AuthoringDBFile.AssetBlock
{
	public class MPEG2InfoType
	{
		public int ProfileAndLevel;
		public int VBVBufferSize;
		public bool bProgressiveSequence;
		public bool LocalHeader;
	}
}
