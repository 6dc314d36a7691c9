/*
 * Adds an M2TS file name and an int PID to dts_info under Asset, ordered 180 and 190. Both are
 * above dts_info's highest value of 130. PID reads 0 until a caller assigns it.
 */
using Muxer.ObjectEditorAttributes;
using System.ComponentModel;
using System.Xml.Serialization;

namespace BDEditor.InfoParser
{
	[TypeConverter(typeof(PropertySorter))]
	public class dts_info_mux : dts_info
	{
		private string m2tsFileName;

		private int pid;
		[PropertyOrder(180)]
		[DisplayName("M2TS FileName")]
		[Description("")]
		[ReadOnly(true)]
		[Category("Asset")]
		public string M2TSFileName
		{
			get
			{
				return this.m2tsFileName;
			}
			set
			{
				this.m2tsFileName = value;
			}
		}
		[DisplayName("PID in M2TS")]
		[ReadOnly(true)]
		[Category("Asset")]
		[Description("")]
		[PropertyOrder(190)]
		public int PID
		{
			get
			{
				return this.pid;
			}
			set
			{
				this.pid = value;
			}
		}
	}
}
