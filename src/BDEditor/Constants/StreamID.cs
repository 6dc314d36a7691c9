/*
 * Names the packet identifiers used in the transport streams this editor handles, and classifies a
 * PID by range. Most stream kinds occupy a block of consecutive PIDs, so each Is method is a range
 * check. The checks use literal numbers rather than the constant names, so editing a constant does
 * not change them. GetDescriptionForStreamPID maps a PID to a label string taken from
 * btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN, with a default label for PIDs it does not
 * list.
 */
using System.Runtime.CompilerServices;
namespace BDEditor.Constants
{
	public static class StreamID
	{
		/// <summary>
		/// In MPEG-2 transport streams, PID 0 carries the program association table and 8191 marks
		/// padding packets.
		/// </summary>
		public const int PAT = 0;

		public const int Program_map = 256;

		public const int Video_Primary = 4113;

		public const int VideoMVC_Primary = 4114;

		/// <summary>
		/// Primary audio spans 4352 to 4383, hex 0x1100 to 0x111F, which are the 32 PIDs counted by
		/// Audio_Primary_Number; the graphics blocks below are 32 wide in the same way.
		/// </summary>
		public const int Audio_0_Primary = 4352;

		public const int Audio_1F_Primary = 4383;

		public const int PCR_Fields = 4097;

		public const int Padding_stream = 8191;

		public const int Presentation_Graphics_Number = 32;

		public const int Interactive_Graphics_Number = 32;

		public const int Audio_Primary_Number = 32;

		public const int Presentation_Graphics_0_stream = 4608;

		public const int Presentation_Graphics_1F_stream = 4639;

		public const int Interactive_Graphics_0_stream = 5120;

		public const int Interactive_Graphics_1F_stream = 5151;

		/// <summary>
		/// Each HDR graphics block sits 160 above its standard block: 4608 + 160 = 4768 and 5120 +
		/// 160 = 5280.
		/// </summary>
		public const int Presentation_Graphics_0_streamHDR = 4768;

		public const int Presentation_Graphics_1F_streamHDR = 4799;

		public const int Interactive_Graphics_0_streamHDR = 5280;

		public const int Interactive_Graphics_1F_streamHDR = 5311;

		public const int VideoDolbyVision = 4117;

		public const int Selection_information = 31;

		public const int Video_Secondary_00 = 6912;

		public const int Video_Secondary_1F = 6943;

		public const int Audio_Secondary_00 = 6656;

		public const int Audio_Secondary_1F = 6687;

		/// <summary>
		/// Text subtitles span 256 PIDs, 6144 to 6399, which is wider than the 32-PID blocks.
		/// </summary>
		public const int TextST_00 = 6144;

		public const int TextST_FF = 6399;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsStream(int PID)
		{
			// TextST PIDs and VideoDolbyVision (4117) are not in this list, so IsStream(6144) and
			// IsStream(4117) return false.
			return PID == 0 || PID == 256 || PID == 4113 || PID == 4114 || (PID >= 4352 && PID <= 4383) || (PID >= 6656 && PID <= 6687) || PID == 4097 || PID == 8191 || (PID >= 4608 && PID <= 4639) || (PID >= 4768 && PID <= 4799) || (PID >= 5120 && PID <= 5151) || (PID >= 5280 && PID <= 5311) || PID == 31 || (PID >= 6912 && PID <= 6943);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsVideo(int PID)
		{
			// Counts 4113, 4114 and the secondary video block; 4117 is not treated as video here.
			return PID == 4113 || PID == 4114 || (PID >= 6912 && PID <= 6943);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsAudio(int PID)
		{
			return (PID >= 4352 && PID <= 4383) || (PID >= 6656 && PID <= 6687) != false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsInteractive(int PID)
		{
			// True for both the standard and the HDR interactive graphics blocks; IsInteractiveHDR
			// narrows the check to the HDR block alone.
			return (PID >= 5120 && PID <= 5151) || (PID >= 5280 && PID <= 5311) != false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsInteractiveHDR(int PID)
		{
			return PID >= 5280 && PID <= 5311;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsPresentation(int PID)
		{
			return (PID >= 4608 && PID <= 4639) || (PID >= 4768 && PID <= 4799) != false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsPresentationHDR(int PID)
		{
			return PID >= 4768 && PID <= 4799;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsPrimaryAudio(int PID)
		{
			return PID >= 4352 && PID <= 4383;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsSecondaryAudio(int PID)
		{
			return PID >= 6656 && PID <= 6687;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsPrimaryVideo(int PID)
		{
			return PID == 4113 || PID == 4114;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsSecondaryVideo(int PID)
		{
			return PID >= 6912 && PID <= 6943;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsTextST(int PID)
		{
			return PID >= 6144 && PID <= 6399;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetDescriptionForStreamPID(int StreamPID)
		{
			// This lookup result is returned for every PID that no branch below matches.
			string result = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(63444);
			if (StreamPID == 256)
			{
				return btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(63462);
			}
			if (StreamPID == 4097)
			{
				return btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(63488);
			}
			if (StreamPID == 4113)
			{
				return btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(63512);
			}
			if (StreamPID == 4114)
			{
				return btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(63556);
			}
			if (StreamPID >= 4352 && StreamPID <= 4383)
			{
				return btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(63614);
			}
			if (StreamPID >= 4608 && StreamPID <= 4639)
			{
				return btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(63658);
			}
			if (StreamPID >= 5120 && StreamPID <= 5151)
			{
				return btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(63718);
			}
			// Only the first TextST PID has its own label; 6145 to 6399, PAT, padding, 31, 4117
			// and both HDR graphics blocks get the default.
			if (StreamPID == 6144)
			{
				return btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(63776);
			}
			if (StreamPID >= 6656 && StreamPID <= 6687)
			{
				return btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(63806);
			}
			if (StreamPID >= 6912 && StreamPID <= 6943)
			{
				return btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(63854);
			}
			return result;
		}
	}
}
