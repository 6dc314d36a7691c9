/*
 * Subclass of the HEVC video info that adds no members and reuses the PropertySorter type
 * converter.
 */
using System.Runtime.CompilerServices;
using Muxer.ObjectEditorAttributes;

namespace BDEditor.InfoParser
{
	[System.ComponentModel.TypeConverter(typeof(PropertySorter))]
	public class VideoHEVCIndInfoProper : VideoHEVCInfoProper
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public VideoHEVCIndInfoProper()
		{
		}
	}
}
