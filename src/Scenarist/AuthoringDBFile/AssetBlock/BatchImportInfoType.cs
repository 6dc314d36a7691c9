/*
 * Plain holder of three integer timing fields, with no behavior of its own.
 */
using System.Runtime.CompilerServices;

namespace Scenarist.AuthoringDBFile.AssetBlock
{
	public class BatchImportInfoType
	{
		public int ClipStartTime;
		public int ClipDuration;
		public int VideoStartTime;
	}
}
