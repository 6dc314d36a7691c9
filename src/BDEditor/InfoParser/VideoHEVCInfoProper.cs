/*
 * Holds HEVC-specific video details as plain text for display, on top of the general video info
 * type. Each of the five properties stores and returns its string field with no parsing or
 * validation, and stays null until set. The ComponentModel attributes mark every property
 * read-only under the Properties category. A property grid therefore shows them without letting
 * the user edit them, while code can still assign through the public setters.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Muxer.ObjectEditorAttributes;

namespace BDEditor.InfoParser
{
	[System.ComponentModel.TypeConverter(typeof(PropertySorter))]
	public class VideoHEVCInfoProper : VideoInfoProper
	{
		/// <summary>
		/// Backing fields stay null until a caller assigns them, and the getters return them
		/// unchanged.
		/// </summary>
		private string colourPrimaries;

		private string transferCharacteristics;

		private string bitDepthChroma;

		private string masteringDisplayColour;

		private string hdr10Plus;

		/// <summary>
		/// The PropertyOrder values of these five properties run 150, 160, 170, 180 and 190.
		/// </summary>
		[System.ComponentModel.DisplayName("Colour primaries")]
		[System.ComponentModel.ReadOnly(true)]
		[System.ComponentModel.Category("Properties")]
		[System.ComponentModel.Description("")]
		[PropertyOrder(150)]
		public string colour_primaries
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return colourPrimaries;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				colourPrimaries = value;
			}
		}

		[DisplayName("Transfer character.")]
		[ReadOnly(true)]
		[Category("Properties")]
		[Description("")]
		[PropertyOrder(160)]
		public string transfer_characteristics
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return transferCharacteristics;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				transferCharacteristics = value;
			}
		}

		[DisplayName("Bit depth (chroma)")]
		[ReadOnly(true)]
		[Description("")]
		[PropertyOrder(170)]
		[Category("Properties")]
		public string bit_depth_chroma
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return bitDepthChroma;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				bitDepthChroma = value;
			}
		}

		[Category("Properties")]
		[ReadOnly(true)]
		[DisplayName("Mastering display colour volume")]
		[PropertyOrder(180)]
		[Description("")]
		public string mas_display_colour
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return masteringDisplayColour;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				masteringDisplayColour = value;
			}
		}

		[DisplayName("HDR10 Plus")]
		[Category("Properties")]
		[Description("")]
		[ReadOnly(true)]
		[PropertyOrder(190)]
		public string hdr10_plus
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return hdr10Plus;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				hdr10Plus = value;
			}
		}

		/// <summary>
		/// Leaves every field at its default of null.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public VideoHEVCInfoProper()
		{
		}
	}
}
