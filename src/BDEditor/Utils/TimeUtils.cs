/*
 * Turns timecodes of hours, minutes, seconds and frames into frame counts and 90 kHz presentation
 * timestamps, keyed by the frame-mode codes 1 to 8 in TFrameMode. TimeCodeToPTS counts frames
 * through TimeCodeToFrames and scales them by the whole-number rate from GetFpS. GetFpS returns 0
 * for unknown modes, which makes both conversions return 0.
 */
using System.Runtime.CompilerServices;
namespace BDEditor.Utils
{
	public static class TimeUtils
	{
		public static class TFrameMode
		{
			public const int _23_976 = 1;

			public const int _24 = 2;

			public const int _25 = 3;

			public const int _29_97 = 4;

			public const int _30 = 5;

			public const int _50 = 6;

			public const int _59_94 = 7;

			public const int _60 = 8;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static long FrameRateMultiplier(int frameRateValue)
		{
			// Together with FrameRateDivisor this gives the exact rate as multiplier over divisor,
			// for example 30000/1001 for mode 4; mode 5 returns 30, and mode 8 returns 60.
			switch (frameRateValue)
			{
			case 1:
				return 24000L;
			case 2:
				return 24L;
			case 3:
				return 25L;
			case 4:
				return 30000L;
			case 5:
				return 30L;
			case 6:
				return 50L;
			case 7:
				return 60000L;
			case 8:
				return 60L;
			// Unknown modes read as 24/1 here, while GetFrameRate falls back to 29.97 and GetFpS
			// to 0.
			default:
				return 24L;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static long FrameRateDivisor(int frameRateValue)
		{
			switch (frameRateValue)
			{
			case 2:
			case 3:
			case 6:
				return 1L;
			case 1:
			case 4:
			case 7:
				return 1001L;
			default:
				return 1L;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int GetFpS(int frameMode)
		{
			switch (frameMode)
			{
			case 1:
				return 24;
			case 2:
				return 24;
			case 3:
				return 25;
			case 4:
				return 30;
			case 5:
				return 30;
			case 6:
				return 50;
			case 7:
				return 60;
			case 8:
				return 60;
			default:
				return 0;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double GetFrameRate(int frameRate)
		{
			switch (frameRate)
			{
			case 1:
				return 23.976;
			case 2:
				return 24.0;
			case 3:
				return 25.0;
			case 4:
				return 29.97;
			case 5:
				return 30.0;
			case 6:
				return 50.0;
			case 7:
				return 59.94;
			case 8:
				return 60.0;
			default:
				return 29.97;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ulong TimeCodeToPTS(TDVDTime timeCode, int frameMode, bool DropFrame)
		{
			ulong num = 0uL;
			int fpS = TimeUtils.GetFpS(frameMode);
			if (fpS == 0)
			{
				return 0uL;
			}
			// Ticks per frame at the nominal rate: 90000 / 30 = 3000, and 24, 25, 50 and 60 fps
			// also divide 90000 exactly.
			ulong num2 = (ulong)(90000L / (long)fpS);
			long num3 = TimeUtils.TimeCodeToFrames(timeCode, frameMode, DropFrame);
			// Splits frames into whole seconds and leftover frames: 95 frames at 30 fps give 3 ×
			// 90000 + 5 × 3000 = 285000.
			num = (ulong)num3 / (ulong)((long)fpS) * 90000uL;
			ulong num4 = (ulong)num3 % (ulong)((long)fpS);
			return num + num4 * num2;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static long TimeCodeToFrames(TDVDTime time, int frameMode, bool bDropFrame)
		{
			int fpS = TimeUtils.GetFpS(frameMode);
			if (fpS == 0)
			{
				return 0L;
			}
			// Drop-frame folds hours into minutes and subtracts skipped labels: at 30 fps each ten
			// minutes hold 18000 − 18 = 17982 frames and each minute within them 1800 − 2 = 1798,
			// so 00:01:00;02 becomes frame 1800. The 24 and 60 branches use their own counts the
			// same way.
			if (frameMode == 1 & bDropFrame)
			{
				long num = (long)time.Hour * 60L + (long)time.Minute;
				return 14382L * (num / 10L) + 1438L * (num % 10L) + ((long)time.Second * 24L + (long)time.Frame);
			}
			if (frameMode == 4 & bDropFrame)
			{
				long num2 = (long)time.Hour * 60L + (long)time.Minute;
				return 17982L * (num2 / 10L) + 1798L * (num2 % 10L) + ((long)time.Second * 30L + (long)time.Frame);
			}
			if (frameMode == 7 & bDropFrame)
			{
				long num3 = (long)time.Hour * 60L + (long)time.Minute;
				return 35964L * (num3 / 10L) + 3596L * (num3 % 10L) + ((long)time.Second * 60L + (long)time.Frame);
			}
			// Without drop-frame the count is straight: 00:00:01:05 at 25 fps is 25 + 5 = 30.
			return (long)time.Hour * 60L * 60L * (long)fpS + (long)time.Minute * 60L * (long)fpS + (long)time.Second * (long)fpS + (long)time.Frame;
		}
	}
}
