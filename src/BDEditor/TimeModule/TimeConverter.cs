/*
 * Converts between timecodes (hours, minutes, seconds, frames), absolute frame counts, 90 kHz PTS
 * values, and STC values at half the PTS count. Each frame mode maps to an integer frame base
 * through GetFrameBase, and every timecode conversion throws when that base is 0. PTS and STC
 * conversions pass through a frame count and then FramesToTimeCode or TimeCodeToFrames. Those two
 * apply drop-frame numbering only for the 23.976, 29.97 and 59.94 modes, and only when the drop
 * flag is set. The audio variants also route the value through ConvertTime for the same frame
 * mode.
 */
using System;

namespace BDEditor.TimeModule
{
	public class TimeConverter
	{
		/// <summary>
		/// Maps rate codes 1, 2, 3, 4, 6 and 7; code 5, codes 8 to 10 and any other code fall back
		/// to 23.976, unlike GetFrameMode.
		/// </summary>
		public static TCFrameMode GetFrameRateTC(int frameRate)
		{
			if (frameRate == 1)
			{
				return TCFrameMode.TC_Rate_23_976;
			}
			if (frameRate == 2)
			{
				return TCFrameMode.TC_Rate_24;
			}
			if (frameRate == 3)
			{
				return TCFrameMode.TC_Rate_25;
			}
			if (frameRate == 4)
			{
				return TCFrameMode.TC_Rate_29_97;
			}
			if (frameRate == 6)
			{
				return TCFrameMode.TC_Rate_50;
			}
			if (frameRate == 7)
			{
				return TCFrameMode.TC_Rate_59_94;
			}
			return TCFrameMode.TC_Rate_23_976;
		}

		/// <summary>
		/// Clamps each field into range: hours 0–23, minutes and seconds 0–59, frames 0 to base−1.
		/// In drop-frame mode it also moves frame labels that the numbering skips up to the first
		/// valid one.
		/// </summary>
		public static TimeCode ConvertToValidTimeCode(TimeCode orgTimeCode, TCFrameMode frameMode, bool bDrop)
		{
			TimeCode timeCode = default(TimeCode);
			timeCode = orgTimeCode;
			int num = GetFrameBase(frameMode) - 1;
			// Base 0 for an unmapped mode gives −1 here, so the method throws.
			if (num < 0)
			{
				throw new Exception();
			}
			if (timeCode.Hours < 0)
			{
				timeCode.Hours = 0;
			}
			if (timeCode.Minutes < 0)
			{
				timeCode.Minutes = 0;
			}
			if (timeCode.Seconds < 0)
			{
				timeCode.Seconds = 0;
			}
			if (timeCode.Frames < 0)
			{
				timeCode.Frames = 0;
			}
			if (timeCode.Hours > 23)
			{
				timeCode.Hours = 23;
			}
			if (timeCode.Minutes > 59)
			{
				timeCode.Minutes = 59;
			}
			if (timeCode.Seconds > 59)
			{
				timeCode.Seconds = 59;
			}
			if (timeCode.Frames > num)
			{
				timeCode.Frames = num;
			}
			if (bDrop)
			{
				if (frameMode == TCFrameMode.TC_Rate_29_97)
				{
					// Second 0 of every minute not divisible by 10 has no frames 0 and 1. For
					// example, 00:01:00;01 becomes 00:01:00;02, while 00:10:00;00 is kept.
					if ((timeCode.Frames == 0 || timeCode.Frames == 1) && timeCode.Minutes % 10 != 0 && timeCode.Seconds == 0)
					{
						timeCode.Frames = 2;
					}
					return timeCode;
				}
				if (frameMode == TCFrameMode.TC_Rate_59_94)
				{
					// At 59.94 four labels (0–3) are skipped, so those become 4.
					if ((timeCode.Frames == 0 || timeCode.Frames == 1 || timeCode.Frames == 2 || timeCode.Frames == 3) && timeCode.Minutes % 10 != 0 && timeCode.Seconds == 0)
					{
						timeCode.Frames = 4;
					}
					return timeCode;
				}
				if (frameMode == TCFrameMode.TC_Rate_23_976 && (timeCode.Frames == 0 || timeCode.Frames == 1) && timeCode.Minutes % 10 != 0 && timeCode.Seconds == 0)
				{
					timeCode.Frames = 2;
				}
			}
			return timeCode;
		}

		/// <summary>
		/// Drop-frame modes count in 10-minute blocks, where only the first minute of each block
		/// keeps all of its frame labels.
		/// </summary>
		public static TimeCode FramesToTimeCode(long frames, TCFrameMode frameMode, bool bDropFrame)
		{
			TimeCode timeCode = default(TimeCode);
			long num = frames;
			long num2 = GetFrameBase(frameMode);
			if (num2 == 0L)
			{
				throw new Exception();
			}
			if ((frameMode == TCFrameMode.TC_Rate_23_976 || frameMode == TCFrameMode.TC_Rate_29_97 || frameMode == TCFrameMode.TC_Rate_59_94) & bDropFrame)
			{
				if (frameMode == TCFrameMode.TC_Rate_23_976)
				{
					// 14382 = 14400 − 9×2 frames per 10-minute block, with 1438 frames per later
					// minute; this is the same scheme as the 29.97 branch below.
					timeCode.Hours = (int)(num / 14382 / 6);
					timeCode.Minutes = (int)(num / 14382 % 6 * 10 + (num % 14382 - 2) / 1438);
					timeCode.Seconds = (int)((num % 14382 - 2) % 1438 + 2) / (int)num2;
					timeCode.Frames = (int)((num % 14382 - 2) % 1438 + 2) % (int)num2;
					return timeCode;
				}
				if (frameMode == TCFrameMode.TC_Rate_29_97)
				{
					// Trace for 1800 frames: 1800/17982 = 0 blocks, minutes = (1800−2)/1798 = 1,
					// seconds = (0+2)/30 = 0, frames = 2, giving 00:01:00;02. For counts 0 and 1
					// the −2 goes negative, and C# division truncating toward zero still yields
					// minute 0 with frames 0 and 1.
					timeCode.Hours = (int)(num / 17982 / 6);
					timeCode.Minutes = (int)(num / 17982 % 6 * 10 + (num % 17982 - 2) / 1798);
					timeCode.Seconds = (int)((num % 17982 - 2) % 1798 + 2) / (int)num2;
					timeCode.Frames = (int)((num % 17982 - 2) % 1798 + 2) % (int)num2;
					return timeCode;
				}
				// 59.94 uses 35964 frames per block, 3596 per later minute, and an offset of 4
				// skipped labels.
				timeCode.Hours = (int)(num / 35964 / 6);
				timeCode.Minutes = (int)(num / 35964 % 6 * 10 + (num % 35964 - 4) / 3596);
				timeCode.Seconds = (int)((num % 35964 - 4) % 3596 + 4) / (int)num2;
				timeCode.Frames = (int)((num % 35964 - 4) % 3596 + 4) % (int)num2;
			}
			else
			{
				// Non-drop is plain mixed-radix division; for example, 93626 frames at base 25
				// gives 01:02:25:01. Hours are not wrapped at 24.
				timeCode.Frames = (int)(num % num2);
				num /= num2;
				timeCode.Seconds = (int)(num % 60);
				num /= 60;
				timeCode.Minutes = (int)(num % 60);
				num /= 60;
				timeCode.Hours = (int)num;
			}
			return timeCode;
		}

		/// <summary>
		/// Nominal integer frames per timecode second, where the fractional rates use the next
		/// whole number. Unmapped modes return 0, which callers treat as an error.
		/// </summary>
		private static int GetFrameBase(TCFrameMode frameMode)
		{
			switch (frameMode)
			{
			case TCFrameMode.TC_Rate_23_976:
				return 24;
			case TCFrameMode.TC_Rate_24:
				return 24;
			case TCFrameMode.TC_Rate_25:
				return 25;
			case TCFrameMode.TC_Rate_29_97:
				return 30;
			case TCFrameMode.TC_Rate_30:
				return 30;
			case TCFrameMode.TC_Rate_50:
				return 50;
			case TCFrameMode.TC_Rate_59_94:
				return 60;
			case TCFrameMode.TC_Rate_60:
				return 60;
			case TCFrameMode.TC_Rate_100:
				return 100;
			case TCFrameMode.TC_Rate_120:
				return 120;
			default:
				return 0;
			}
		}

		/// <summary>
		/// Maps rate codes 1–10 onto the ten modes in order; any other code keeps the 23.976
		/// default.
		/// </summary>
		public static TCFrameMode GetFrameMode(int frameRate)
		{
			TCFrameMode result = TCFrameMode.TC_Rate_23_976;
			if (frameRate == 1)
			{
				result = TCFrameMode.TC_Rate_23_976;
			}
			if (frameRate == 2)
			{
				result = TCFrameMode.TC_Rate_24;
			}
			if (frameRate == 3)
			{
				result = TCFrameMode.TC_Rate_25;
			}
			if (frameRate == 4)
			{
				result = TCFrameMode.TC_Rate_29_97;
			}
			if (frameRate == 5)
			{
				result = TCFrameMode.TC_Rate_30;
			}
			if (frameRate == 6)
			{
				result = TCFrameMode.TC_Rate_50;
			}
			if (frameRate == 7)
			{
				result = TCFrameMode.TC_Rate_59_94;
			}
			if (frameRate == 8)
			{
				result = TCFrameMode.TC_Rate_60;
			}
			if (frameRate == 9)
			{
				result = TCFrameMode.TC_Rate_100;
			}
			if (frameRate == 10)
			{
				result = TCFrameMode.TC_Rate_120;
			}
			return result;
		}

		/// <summary>
		/// Frame duration in 90 kHz ticks, for example 90000/25 = 3600. The fractional rates are
		/// 1.001 times longer and truncated, so 29.97 gives 3003. Unmapped modes fall back to 3003.
		/// </summary>
		private static ulong GetFrameDuration(TCFrameMode frameMode)
		{
			switch (frameMode)
			{
			case TCFrameMode.TC_Rate_23_976:
				return 3753uL;
			case TCFrameMode.TC_Rate_24:
				return 3750uL;
			case TCFrameMode.TC_Rate_25:
				return 3600uL;
			case TCFrameMode.TC_Rate_29_97:
				return 3003uL;
			case TCFrameMode.TC_Rate_30:
				return 3000uL;
			case TCFrameMode.TC_Rate_50:
				return 1800uL;
			case TCFrameMode.TC_Rate_59_94:
				return 1501uL;
			case TCFrameMode.TC_Rate_60:
				return 1500uL;
			case TCFrameMode.TC_Rate_100:
				return 900uL;
			case TCFrameMode.TC_Rate_120:
				return 750uL;
			default:
				return 3003uL;
			}
		}

		/// <summary>
		/// Uses nominal ticks per frame (90000 / base), so fractional modes are counted as if they
		/// ran at their whole-number rate.
		/// </summary>
		public static TimeCode PTSToTimeCode(ulong pts, TCFrameMode frameMode, bool bDropFrame)
		{
			int num = GetFrameBase(frameMode);
			if (num == 0)
			{
				throw new Exception();
			}
			ulong num2 = (ulong)(90000 / num);
			ulong num3 = pts / 90000uL;
			ulong num4 = pts % 90000uL;
			long num5 = (long)num3 * num;
			num5 += (long)(num4 / num2);
			// A partial frame rounds up: 91000 ticks at base 25 gives 25 + 0 + 1 = 26 frames, and
			// 93600 ticks also gives 26.
			if (num4 % num2 != 0uL)
			{
				num5 += 1L;
			}
			return FramesToTimeCode(num5, frameMode, bDropFrame);
		}

		/// <summary>
		/// Assigns the value to ConvertTime's PTS and converts its PTSClock, mirroring
		/// TimeCodeToPTS_Audio.
		/// </summary>
		public static TimeCode PTSToTimeCode_Audio(ulong pts, TCFrameMode frameMode, bool bDropFrame)
		{
			return PTSToTimeCode(new ConvertTime(frameMode)
			{
				PTS = pts
			}.PTSClock, frameMode, bDropFrame);
		}

		/// <summary>
		/// STC counts half PTS ticks. The uint is widened to ulong before doubling, so the product
		/// cannot overflow.
		/// </summary>
		public static TimeCode STCToTimeCode(uint stc, TCFrameMode frameMode, bool bDropFrame)
		{
			return PTSToTimeCode(stc * 2uL, frameMode, bDropFrame);
		}

		public static TimeCode STCToTimeCode_Audio(uint stc, TCFrameMode frameMode, bool bDropFrame)
		{
			return PTSToTimeCode_Audio(stc * 2uL, frameMode, bDropFrame);
		}

		/// <summary>
		/// Drop-frame counting adds whole 10-minute blocks, then later minutes at the reduced size,
		/// then seconds × nominal rate plus frames. For example, 00:01:00;02 at 29.97 gives 1798 +
		/// 2 = 1800, matching FramesToTimeCode.
		/// </summary>
		public static long TimeCodeToFrames(TimeCode time, TCFrameMode frameMode, bool bDropFrame)
		{
			long num = GetFrameBase(frameMode);
			if (num == 0L)
			{
				throw new Exception();
			}
			if (frameMode == TCFrameMode.TC_Rate_23_976 && bDropFrame)
			{
				long num2 = time.Hours * 60 + time.Minutes;
				return 14382 * (num2 / 10) + 1438 * (num2 % 10) + (time.Seconds * 24 + time.Frames);
			}
			if (frameMode == TCFrameMode.TC_Rate_29_97 && bDropFrame)
			{
				long num2 = time.Hours * 60 + time.Minutes;
				return 17982 * (num2 / 10) + 1798 * (num2 % 10) + (time.Seconds * 30 + time.Frames);
			}
			if (frameMode == TCFrameMode.TC_Rate_59_94 && bDropFrame)
			{
				long num2 = time.Hours * 60 + time.Minutes;
				return 35964 * (num2 / 10) + 3596 * (num2 % 10) + (time.Seconds * 60 + time.Frames);
			}
			// Non-drop example: 01:02:25:01 at base 25 gives 90000 + 3000 + 625 + 1 = 93626.
			return time.Hours * 60 * 60 * num + time.Minutes * 60 * num + time.Seconds * num + time.Frames;
		}

		/// <summary>
		/// Whole nominal seconds become 90000 ticks each, and leftover frames 90000/base ticks
		/// each. For example, 26 frames at 25 gives 90000 + 3600 = 93600, which PTSToTimeCode maps
		/// back to the same 26 frames.
		/// </summary>
		public static ulong TimeCodeToPTS(TimeCode timeCode, TCFrameMode frameMode, bool bDropFrame)
		{
			ulong num = 0uL;
			int num2 = GetFrameBase(frameMode);
			if (num2 == 0)
			{
				throw new Exception();
			}
			ulong num3 = (ulong)(90000 / num2);
			long num4 = TimeCodeToFrames(timeCode, frameMode, bDropFrame);
			num = (ulong)num4 / (ulong)num2 * 90000uL;
			ulong num5 = (ulong)num4 % (ulong)num2;
			return num + num5 * num3;
		}

		/// <summary>
		/// Same as TimeCodeToPTS but with 90090 ticks per nominal second. For example, 30 frames at
		/// base 30 gives 90090, and each extra frame adds 3003.
		/// </summary>
		public static ulong TimeCodeToPTS_1(TimeCode timeCode, TCFrameMode frameMode, bool bDropFrame)
		{
			ulong num = 0uL;
			int num2 = GetFrameBase(frameMode);
			if (num2 == 0)
			{
				throw new Exception();
			}
			ulong num3 = (ulong)(90090 / num2);
			long num4 = TimeCodeToFrames(timeCode, frameMode, bDropFrame);
			num = (ulong)num4 / (ulong)num2 * 90090uL;
			ulong num5 = (ulong)num4 % (ulong)num2;
			return num + num5 * num3;
		}

		/// <summary>
		/// Computes the PTS, stores it as ConvertTime's PTSClock for this mode, and returns the
		/// resulting PTS.
		/// </summary>
		public static ulong TimeCodeToPTS_Audio(TimeCode timeCode, TCFrameMode frameMode, bool bDropFrame)
		{
			ulong clock = TimeCodeToPTS(timeCode, frameMode, bDropFrame);
			return new ConvertTime(frameMode)
			{
				PTSClock = clock
			}.PTS;
		}

		/// <summary>
		/// Halves the PTS, so an odd tick is dropped.
		/// </summary>
		public static uint TimeCodeToSTC(TimeCode timeCode, TCFrameMode frameMode, bool bDropFrame)
		{
			return (uint)(TimeCodeToPTS(timeCode, frameMode, bDropFrame) / 2uL);
		}
	}
}
