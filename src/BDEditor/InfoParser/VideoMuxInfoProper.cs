/*
 * Adds the same M2TS file name and PID pair as the HEVC mux type, but on the general video info
 * type. It keeps the same Asset category and the order values 280 and 290.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Muxer.ObjectEditorAttributes;

namespace BDEditor.InfoParser
{
	[TypeConverter(typeof(PropertySorter))]
	public class VideoMuxInfoProper : VideoInfoProper
	{
		/// <summary>
		/// Null until assigned; the text is returned exactly as stored.
		/// </summary>
		private string m2tsFileName;

		/// <summary>
		/// Defaults to zero, and any int is accepted unchanged.
		/// </summary>
		private int pid;

		[PropertyOrder(280)]
		[ReadOnly(true)]
		[Category("Asset")]
		[Description("")]
		[DisplayName("M2TS FileName")]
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

		[ReadOnly(true)]
		[PropertyOrder(290)]
		[Category("Asset")]
		[Description("")]
		[DisplayName("PID in M2TS")]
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
		public VideoMuxInfoProper()
		{
		}
	}
}
