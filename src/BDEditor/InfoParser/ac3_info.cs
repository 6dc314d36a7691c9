/*
 * Holds a fixed set of string details about an audio asset for display in a property editor:
 * low-frequency-effect, frame length, bsmod, sample and frame counts, byte order, type, format,
 * path and size. Each property is a plain get/set over its own private field with no parsing or
 * validation, so whatever string the caller assigns, including null, is shown as is. The
 * attributes only affect presentation. ReadOnly(true) stops editing in a designer grid but not
 * assignment from code, Category splits the items into Properties and Asset groups, and the
 * PropertyOrder numbers go with the PropertySorter type converter on the class.
 */
using Muxer.ObjectEditorAttributes;
using System;
using System.ComponentModel;

namespace BDEditor.InfoParser
{
	[TypeConverter(typeof(PropertySorter))]
	public class ac3_info : AudioInfoProper
	{
		private string info;

		private string type;

		private string format;

		private string path;

		private string size;

		private string lfe;

		private string bsMod;

		private string samples;

		private string frames;

		private string frameLength;

		private string littleEndian;
		/// <summary>
		/// PropertyOrder values here run from 60 to 140 in steps of ten. LittleEndian is given 105
		/// so it sits between Frames (100) and Type (110).
		/// </summary>
		[DisplayName("Low Frequency Effect")]
		[ReadOnly(true)]
		[PropertyOrder(60)]
		[Description("")]
		[Category("Properties")]
		public string LFE
		{
			get
			{
				return this.lfe;
			}
			set
			{
				this.lfe = value;
			}
		}
		[Category("Properties")]
		[ReadOnly(true)]
		[PropertyOrder(70)]
		[DisplayName("Frame Size")]
		[Description("")]
		public string FR_l
		{
			get
			{
				return this.frameLength;
			}
			set
			{
				this.frameLength = value;
			}
		}
		[ReadOnly(true)]
		[PropertyOrder(80)]
		[Category("Properties")]
		[Description("")]
		[DisplayName("Bsmod")]
		public string BSMod
		{
			get
			{
				return this.bsMod;
			}
			set
			{
				this.bsMod = value;
			}
		}
		[PropertyOrder(90)]
		[Description("")]
		[Category("Properties")]
		[DisplayName("Samples")]
		[ReadOnly(true)]
		public string Samples
		{
			get
			{
				return this.samples;
			}
			set
			{
				this.samples = value;
			}
		}
		[PropertyOrder(100)]
		[Description("")]
		[DisplayName("Frames")]
		[Category("Properties")]
		[ReadOnly(true)]
		public string Frames
		{
			get
			{
				return this.frames;
			}
			set
			{
				this.frames = value;
			}
		}
		/// <summary>
		/// Byte order is kept as a string like every other field here, not as a bool, so the setter
		/// accepts any text.
		/// </summary>
		[PropertyOrder(105)]
		[Description("")]
		[Category("Properties")]
		[ReadOnly(true)]
		[DisplayName("Little Endian")]
		public string LittleEndian
		{
			get
			{
				return this.littleEndian;
			}
			set
			{
				this.littleEndian = value;
			}
		}
		[DisplayName("Type")]
		[Category("Asset")]
		[PropertyOrder(110)]
		[ReadOnly(true)]
		[Description("")]
		public string Type
		{
			get
			{
				return this.type;
			}
			set
			{
				this.type = value;
			}
		}
		[DisplayName("Format")]
		[Description("")]
		[PropertyOrder(120)]
		[Category("Asset")]
		[ReadOnly(true)]
		public string Format
		{
			get
			{
				return this.format;
			}
			set
			{
				this.format = value;
			}
		}
		[PropertyOrder(130)]
		[Description("")]
		[Category("Asset")]
		[DisplayName("File Path")]
		[ReadOnly(true)]
		public string Path
		{
			get
			{
				return this.path;
			}
			set
			{
				this.path = value;
			}
		}
		[DisplayName("File Size")]
		[ReadOnly(true)]
		[Description("")]
		[PropertyOrder(140)]
		[Category("Asset")]
		public string Size
		{
			get
			{
				return this.size;
			}
			set
			{
				this.size = value;
			}
		}
	}
}
