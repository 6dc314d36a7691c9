/*
 * Extends dts_extaud_96 with an M2TS file name and a PID in that file, both read-only in the grid
 * under Asset. PID is an int, so it reads 0 until it is assigned.
 */
using Muxer.ObjectEditorAttributes;
using System.ComponentModel;
using System.Xml.Serialization;

namespace BDEditor.InfoParser
{
	[TypeConverter(typeof(PropertySorter))]
	public class dts_extaud_96_mux : dts_extaud_96
	{
		private string m2tsFileName;

		private int pid;
		[ReadOnly(true)]
		[Description("")]
		[Category("Asset")]
		[PropertyOrder(180)]
		[DisplayName("M2TS FileName")]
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
		[ReadOnly(true)]
		[Description("")]
		[Category("Asset")]
		[DisplayName("PID in M2TS")]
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
