/*
 * Carries string details of an audio asset that has an extension-audio stream: PCM resolution, LFE
 * and ES flags, frame and sample counts, frame length, type, format, path and size, plus three
 * Extension Audio items. Every property reads and writes its own private field with no conversion
 * or checks, so a field stays null until it is assigned. The attributes only control how values
 * are shown. ReadOnly(true) blocks editing in a designer grid while code can still assign,
 * Category groups the items under Properties, Asset and Extension Audio, and the PropertyOrder
 * numbers go with the PropertySorter converter on the class. dts_extaud_mux derives from this
 * class to add multiplexing details.
 */
using Muxer.ObjectEditorAttributes;
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace BDEditor.InfoParser
{
	[TypeConverter(typeof(PropertySorter))]
	public class dts_extaud : AudioInfoProper
	{
		private string type;

		private string path;

		private string size;

		private string lfe;

		private string samples;

		private string frames;

		private string frameLength;

		private string format;

		private string extAud;

		private string extAudFormat;

		private string extAudChannels;

		private string pcm;

		private string es;
		/// <summary>
		/// PCM gets order 25, the lowest value in this class.
		/// </summary>
		[DisplayName("PCM Resolution")]
		[ReadOnly(true)]
		[Category("Properties")]
		[PropertyOrder(25)]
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
		[ReadOnly(true)]
		[Description("")]
		[Category("Properties")]
		[DisplayName("Low Frequency Effect Flag")]
		[PropertyOrder(60)]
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
		[PropertyOrder(65)]
		[Category("Properties")]
		[ReadOnly(true)]
		[Description("")]
		[DisplayName("ES Flag")]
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
		/// Samples carries 80 and Frames carries 70, so by order value Frames comes before Samples
		/// even though Samples is declared first.
		/// </summary>
		[DisplayName("Samples")]
		[PropertyOrder(80)]
		[Category("Properties")]
		[Description("")]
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
		[ReadOnly(true)]
		[Category("Properties")]
		[DisplayName("Frames Count")]
		[PropertyOrder(70)]
		[Description("")]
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
		[PropertyOrder(90)]
		[DisplayName("Frame Lenght")]
		[Description("")]
		[Category("Properties")]
		[ReadOnly(true)]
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
		[Category("Asset")]
		[ReadOnly(true)]
		[DisplayName("Type")]
		[Description("")]
		[PropertyOrder(100)]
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
		[PropertyOrder(110)]
		[ReadOnly(true)]
		[Description("")]
		[DisplayName("Format")]
		[Category("Asset")]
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
		[PropertyOrder(120)]
		[Category("Asset")]
		[ReadOnly(true)]
		[Description("")]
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
		[Description("")]
		[DisplayName("File Size")]
		[PropertyOrder(130)]
		[ReadOnly(true)]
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
		/// <summary>
		/// Ext_aud is a string, not a bool, so whether extension audio is enabled is simply
		/// whatever text was assigned. The values 140 to 160 place the three extension properties
		/// above Size at 130.
		/// </summary>
		[PropertyOrder(140)]
		[Description("")]
		[Category("Extension Audio")]
		[ReadOnly(true)]
		[DisplayName("Enable Extension Audio")]
		public string Ext_aud
		{
			get
			{
				return this.extAud;
			}
			set
			{
				this.extAud = value;
			}
		}
		[DisplayName("Extension Audio Type")]
		[Description("")]
		[PropertyOrder(150)]
		[Category("Extension Audio")]
		[ReadOnly(true)]
		public string Ext_aud_format
		{
			get
			{
				return this.extAudFormat;
			}
			set
			{
				this.extAudFormat = value;
			}
		}
		[ReadOnly(true)]
		[Description("")]
		[Category("Extension Audio")]
		[PropertyOrder(160)]
		[DisplayName("Number Of Channels (Extension Audio)")]
		public string Ext_aud_ch
		{
			get
			{
				return this.extAudChannels;
			}
			set
			{
				this.extAudChannels = value;
			}
		}
	}
}
