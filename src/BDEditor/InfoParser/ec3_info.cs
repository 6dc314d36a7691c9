/*
 * Describes a stream's channel, LFE, bit rate and frame details as read-only text properties for
 * display, on top of the language base type. Every value is kept as a string and returned exactly
 * as assigned, with no parsing, and that includes numeric ones such as bit rate, size and frames.
 * The properties fall into the Properties category with order values 10 to 80, and the Asset
 * category with 85 to 110.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Muxer.ObjectEditorAttributes;

namespace BDEditor.InfoParser
{
	[TypeConverter(typeof(PropertySorter))]
	public class ec3_info : LanguageBaseProper
	{
		private string bitrate;

		/// <summary>
		/// frameRate backs Frame_rate, while the separate framerate field below backs Framerate.
		/// The two are never synchronised, so each must be set on its own.
		/// </summary>
		private string frameRate;

		private string system;

		private string channels;

		private string duration;

		private string type;

		private string path;

		private string size;

		private string lfe;

		private string frames;

		private string frameLength;

		private string format;

		private string framerate;

		/// <summary>
		/// Every property pairs ReadOnly(true) with an empty Description, so a grid shows no help
		/// text and blocks editing, while code can still assign through the setters.
		/// </summary>
		[DisplayName("Bit Rate")]
		[Category("Properties")]
		[PropertyOrder(10)]
		[ReadOnly(true)]
		[Description("")]
		public string Bitrate
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return bitrate;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				bitrate = value;
			}
		}

		[PropertyOrder(20)]
		[ReadOnly(true)]
		[Description("")]
		[DisplayName("Frame rate")]
		[Category("Properties")]
		public string Frame_rate
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return frameRate;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				frameRate = value;
			}
		}

		/// <summary>
		/// Inside this class the simple name System resolves to this property rather than the
		/// namespace. Any fully qualified framework name written here therefore needs the global::
		/// prefix.
		/// </summary>
		[Description("")]
		[ReadOnly(true)]
		[DisplayName("System")]
		[PropertyOrder(30)]
		[Category("Properties")]
		public string System
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return system;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				system = value;
			}
		}

		[DisplayName("Channels")]
		[Category("Properties")]
		[ReadOnly(true)]
		[Description("")]
		[PropertyOrder(40)]
		public string Channels
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return channels;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				channels = value;
			}
		}

		/// <summary>
		/// Its order value of 45 falls between Channels (40) and Duration (50), apart from
		/// Frame_rate at 20, and the two display names differ only in the capital R.
		/// </summary>
		[Description("")]
		[ReadOnly(true)]
		[DisplayName("Frame Rate")]
		[PropertyOrder(45)]
		[Category("Properties")]
		public string Framerate
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return framerate;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				framerate = value;
			}
		}

		[Category("Properties")]
		[Description("")]
		[ReadOnly(true)]
		[DisplayName("Duration")]
		[PropertyOrder(50)]
		public string Duration
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return duration;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				duration = value;
			}
		}

		/// <summary>
		/// The Asset category starts here at order 85 and continues with Format, Path and Size up
		/// to 110.
		/// </summary>
		[PropertyOrder(85)]
		[ReadOnly(true)]
		[DisplayName("Type")]
		[Category("Asset")]
		[Description("")]
		public string Type
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return type;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				type = value;
			}
		}

		[ReadOnly(true)]
		[PropertyOrder(90)]
		[Category("Asset")]
		[Description("")]
		[DisplayName("Format")]
		public string Format
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return format;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				format = value;
			}
		}

		[ReadOnly(true)]
		[PropertyOrder(100)]
		[Category("Asset")]
		[Description("")]
		[DisplayName("File path")]
		public string Path
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return path;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				path = value;
			}
		}

		[Description("")]
		[PropertyOrder(110)]
		[DisplayName("Size")]
		[ReadOnly(true)]
		[Category("Asset")]
		public string Size
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return size;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				size = value;
			}
		}

		/// <summary>
		/// Declared after Size but given order 60, between Duration (50) and Frames (70), so the
		/// position in the source does not match the order value.
		/// </summary>
		[PropertyOrder(60)]
		[ReadOnly(true)]
		[Description("")]
		[DisplayName("LFE")]
		[Category("Properties")]
		public string LFE
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return lfe;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				lfe = value;
			}
		}

		[ReadOnly(true)]
		[DisplayName("Frames")]
		[PropertyOrder(70)]
		[Description("")]
		[Category("Properties")]
		public string Frames
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return frames;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				frames = value;
			}
		}

		/// <summary>
		/// FR_l reads and writes frameLength, and its order value of 80 is the highest in the
		/// Properties category.
		/// </summary>
		[ReadOnly(true)]
		[DisplayName("Frame lenght")]
		[PropertyOrder(80)]
		[Description("")]
		[Category("Properties")]
		public string FR_l
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return frameLength;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				frameLength = value;
			}
		}

		/// <summary>
		/// Leaves every field null, so values appear only once a caller sets them.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ec3_info()
		{
		}
	}
}
