/*
 * Holds string details of an audio asset without the extension-audio group: PCM resolution, LFE
 * and ES flags, frame count, samples, frame length, type, format, path and size. Each property is
 * a direct get/set over its private field with no parsing, so null or any text passes through
 * unchanged. ReadOnly(true) makes the items non-editable only in a designer grid, Category splits
 * them into Properties and Asset, and the PropertyOrder numbers go with the PropertySorter
 * converter on the class. The order values, 25 to 130, match those of the same properties in
 * dts_extaud.
 */
using Muxer.ObjectEditorAttributes;
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace BDEditor.InfoParser
{
	[TypeConverter(typeof(PropertySorter))]
	public class dts_info : AudioInfoProper
	{
		private string type;

		private string path;

		private string size;

		private string lfe;

		private string samples;

		private string frames;

		private string frameLength;

		private string format;

		private string pcm;

		private string es;
		/// <summary>
		/// The value 25 puts PCM ahead of LFE at 60, and no other Properties item uses a number
		/// between them.
		/// </summary>
		[PropertyOrder(25)]
		[Category("Properties")]
		[DisplayName("PCM Resolution")]
		[ReadOnly(true)]
		[Description("")]
		public string PCM
		{
			get
			{
				return this.pcm;
			}
			set
			{
				this.pcm = value;
			}
		}
		[DisplayName("Low Frequency Effect Flag")]
		[ReadOnly(true)]
		[Category("Properties")]
		[PropertyOrder(60)]
		[Description("")]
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
		[ReadOnly(true)]
		[Category("Properties")]
		[Description("")]
		[DisplayName("ES Flag")]
		[PropertyOrder(65)]
		public string ES
		{
			get
			{
				return this.es;
			}
			set
			{
				this.es = value;
			}
		}
		/// <summary>
		/// Frames uses 70 and Samples 80, so here declaration order and order value agree.
		/// </summary>
		[PropertyOrder(70)]
		[Category("Properties")]
		[DisplayName("Frames Count")]
		[Description("")]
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
		[ReadOnly(true)]
		[DisplayName("Samples")]
		[Description("")]
		[PropertyOrder(80)]
		[Category("Properties")]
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
		[PropertyOrder(90)]
		[ReadOnly(true)]
		[DisplayName("Frame Lenght")]
		[Category("Properties")]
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
		[Description("")]
		[PropertyOrder(100)]
		[Category("Asset")]
		[DisplayName("Type")]
		[ReadOnly(true)]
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
		[ReadOnly(true)]
		[Category("Asset")]
		[PropertyOrder(110)]
		[Description("")]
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
		[Description("")]
		[ReadOnly(true)]
		[PropertyOrder(120)]
		[Category("Asset")]
		[DisplayName("File Path")]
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
		[Category("Asset")]
		[ReadOnly(true)]
		[Description("")]
		[DisplayName("File Size")]
		[PropertyOrder(130)]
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
