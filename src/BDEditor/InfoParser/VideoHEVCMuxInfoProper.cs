/*
 * Extends the HEVC video info with where the stream sits in a transport stream file: the M2TS file
 * name and the PID. Both are in the Asset category, marked read-only for a property grid, with
 * order values 280 and 290.
 */
using System.Runtime.CompilerServices;
using Muxer.ObjectEditorAttributes;

namespace BDEditor.InfoParser
{
	[System.ComponentModel.TypeConverter(typeof(PropertySorter))]
	public class VideoHEVCMuxInfoProper : VideoHEVCInfoProper
	{
		private string m2tsFileName;

		/// <summary>
		/// Zero until set; the setter stores any int without a range check.
		/// </summary>
		private int pid;

		[System.ComponentModel.Category("Asset")]
		[System.ComponentModel.ReadOnly(true)]
		[PropertyOrder(280)]
		[System.ComponentModel.DisplayName("M2TS FileName")]
		[System.ComponentModel.Description("")]
		public string M2TSFileName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return m2tsFileName;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				m2tsFileName = value;
			}
		}

		[System.ComponentModel.Category("Asset")]
		[System.ComponentModel.ReadOnly(true)]
		[PropertyOrder(290)]
		[System.ComponentModel.Description("")]
		[System.ComponentModel.DisplayName("PID in M2TS")]
		public int PID
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return pid;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				pid = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public VideoHEVCMuxInfoProper()
		{
		}
	}
}
