/*
 * General video info subclass with no members of its own, using PropertySorter as its converter.
 */
using System.Runtime.CompilerServices;
using Muxer.ObjectEditorAttributes;

namespace BDEditor.InfoParser
{
	[System.ComponentModel.TypeConverter(typeof(PropertySorter))]
	public class VideoIndInfoProper : VideoInfoProper
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public VideoIndInfoProper()
		{
		}
	}
}
