/*
 * Adds an M2TS file name and a PID to dts_extaud, shown under Asset with orders 180 and 190. These
 * are above every order value in dts_extaud, whose highest is 160. PID is an int and stays 0 until
 * set.
 */
using Muxer.ObjectEditorAttributes;
using System.ComponentModel;
using System.Xml.Serialization;

namespace BDEditor.InfoParser
{
	[TypeConverter(typeof(PropertySorter))]
	public class dts_extaud_mux : dts_extaud
	{
		private string m2tsFileName;

		private int pid;
		[ReadOnly(true)]
		[Description("")]
		[DisplayName("M2TS FileName")]
		[Category("Asset")]
		[PropertyOrder(180)]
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
		[Description("")]
		[Category("Asset")]
		[ReadOnly(true)]
		[PropertyOrder(190)]
		[DisplayName("PID in M2TS")]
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
