/*
 * Plain holder of profile, level, frame size and rate, interlace and buffer settings, with no
 * behavior.
 */
using System.Runtime.CompilerServices;

namespace Scenarist.AuthoringDBFile.AssetBlock
{
	public class VC1InfoType
	{
		public int Profile;
		public int Level;
		public bool LongEPS;
		public int AspectRatio;
		public int MaxCodecHeight;
		public int MaxCodecWidth;
		public int FrameRateNR;
		public int FrameRateDR;
		public bool Interlace;
		public long BufferSize;
	}
}
