/*
 * Converts timecodes with hour, minute, second and frame fields into frame counts and into 90 kHz
 * timestamps. TFrameMode codes go through GetFpS to a whole frames-per-second figure.
 * TimeCodeToPTS calls TimeCodeToFrames, then splits the count into whole seconds and leftover
 * frames. An unknown frame mode makes both conversions return 0.
 */
using System.Runtime.CompilerServices;
namespace PelvoNor.Utils
{
    public static class TimeUtils
    {
        /// <summary>
        /// Frame-rate codes passed as the FrameMode arguments; TimeCodeToFrames tests the values 1,
        /// 4 and 7 directly.
        /// </summary>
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

        /// <summary>
        /// Fractional rates are rounded up to their nominal whole rate, so 23.976 gives 24, 29.97
        /// gives 30 and 59.94 gives 60. Any other code gives 0, which both callers turn into a
        /// result of 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetFpS(int frameMode)
        {
            switch (frameMode)
            {
                case TFrameMode._23_976:
                    return 24;
                case TFrameMode._24:
                    return 24;
                case TFrameMode._25:
                    return 25;
                case TFrameMode._29_97:
                    return 30;
                case TFrameMode._30:
                    return 30;
                case TFrameMode._50:
                    return 50;
                case TFrameMode._59_94:
                    return 60;
                case TFrameMode._60:
                    return 60;
                default:
                    return 0;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ulong TimeCodeToPTS(TDVDTime TimeCode, int FrameMode, bool DropFrame)
        {
            ulong result = default(ulong);
            int fpS = GetFpS(FrameMode);
            if (fpS == 0)
            {
                return 0uL;
            }
            // Clock ticks per frame, truncated: 3750 at 24 fps, 3600 at 25, 3000 at 30, 1800 at 50
            // and 1500 at 60.
            ulong num = (ulong)(90000L / fpS);
            long num2 = TimeCodeToFrames(TimeCode, FrameMode, DropFrame);
            // Whole seconds are scaled by 90000 and only the leftover frames use the per-frame
            // tick count, so any truncation error stays within one second. At 25 fps, 30 frames
            // give 90000 + 5 * 3600 = 108000.
            result = (ulong)num2 / (ulong)(long)fpS * 90000;
            ulong num3 = (ulong)num2 % (ulong)(long)fpS;
            return result + num3 * num;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static long TimeCodeToFrames(TDVDTime time, int FrameMode, bool bDropFrame)
        {
            long num = default(long);
            int fpS = GetFpS(FrameMode);
            if (fpS == 0)
            {
                return 0L;
            }
            // Drop-frame counting applies only to the three fractional modes, each adding a fixed
            // count per ten-minute block and per remaining minute. For 29.97 drop-frame,
            // 00:12:05:10 is 12 total minutes, giving 17982 * 1 + 1798 * 2 + 5 * 30 + 10 = 21738.
            if (FrameMode == 1 & bDropFrame)
            {
                num = time.Hour * 60 + time.Minute;
                return 14382 * (num / 10) + 1438 * (num % 10) + (time.Second * 24 + time.Frame);
            }
            if (FrameMode == 4 & bDropFrame)
            {
                num = time.Hour * 60 + time.Minute;
                return 17982 * (num / 10) + 1798 * (num % 10) + (time.Second * 30 + time.Frame);
            }
            if (FrameMode == 7 & bDropFrame)
            {
                num = time.Hour * 60 + time.Minute;
                return 35964 * (num / 10) + 3596 * (num % 10) + (time.Second * 60 + time.Frame);
            }
            // Without drop frame the count is plain, so at 25 fps, 01:00:00:00 gives 3600 * 25 =
            // 90000 frames.
            return (long)(time.Hour * 60 * 60 * fpS) + (long)(time.Minute * 60 * fpS) + time.Second * fpS + time.Frame;
        }
    }
}
