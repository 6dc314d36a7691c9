/*
 * Turns an H.264/HEVC aspect_ratio_idc and a frame size into a sample aspect ratio and a small
 * result code. Each idc from 1 to 16 sets sar_width and sar_height to that standard's sample
 * aspect ratio entry. The code becomes 2 or 3 only when the frame size is one listed under that
 * idc.
 */
using System.Runtime.CompilerServices;
using System.IO.Compression;

namespace BDEditor.Utils
{
    public static class HVideoUtils
    {
		[MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetStandartAspect(int width, int height, int aspect_ratio_idc, out int sar_width, out int sar_height)
        {
	        // The code stays 0 whenever the size is not listed for the given idc, even though the
	        // sar pair is still set.
	        int Result = 0;
            // Any idc outside 1 to 16 leaves the sar pair at 1:1 and returns 0.
            sar_width = 1;
            sar_height = 1;
            switch (aspect_ratio_idc)
            {
                case 1:
                    // The checks do not stop at a match, but each size appears only once per case,
                    // so at most one of them applies.
                    if (width == 7680 && height == 4320)
                        Result = 3;
                    if (width == 3840 && height == 2160)
                        Result = 3;
                    if (width == 1280 && height == 720)
                        Result = 3;
                    if (width == 1920 && height == 1080)
                        Result = 3;
                    // 1088 rows is 1080 rounded up to a multiple of 16, and it gets the same code
                    // as 1920x1080.
                    if (width == 1920 && height == 1088)
                        Result = 3;
                    if (width == 640 && height == 480)
                        Result = 2;
                    sar_width = 1;
                    sar_height = 1;
                    break;

                case 2:
                    // The same frame size can give different codes under different idc values:
                    // 720x576 yields 2 here but 3 under idc 4.
                    if (width == 720 && height == 576)
                        Result = 2;
                    if (width == 352 && height == 288)
                        Result = 2;
                    sar_width = 12;
                    sar_height = 11;
                    break;

                case 3:
                    if (width == 720 && height == 486)
                        Result = 2;
                    if (width == 720 && height == 480)
                        Result = 2;
                    if (width == 352 && height == 240)
                        Result = 2;
                    sar_width = 10;
                    sar_height = 11;
                    break;

                case 4:
                    if (width == 720 && height == 576)
                        Result = 3;
                    // Example: 528x576 with idc 4 returns 2 and sar 16:11, while the same size
                    // under idc 12 returns 3 with sar 64:33.
                    if (width == 528 && height == 576)
                        Result = 2;
                    sar_width = 16;
                    sar_height = 11;
                    break;

                case 5:
                    if (width == 720 && height == 480)
                        Result = 3;
                    if (width == 528 && height == 480)
                        Result = 2;
                    sar_width = 40;
                    sar_height = 33;
                    break;

                case 6:
                    if (width == 352 && height == 576)
                        Result = 2;
                    if (width == 480 && height == 576)
                        Result = 3;
                    sar_width = 24;
                    sar_height = 11;
                    break;

                case 7:
                    if (width == 352 && height == 480)
                        Result = 2;
                    if (width == 480 && height == 480)
                        Result = 3;
                    sar_width = 20;
                    sar_height = 11;
                    break;

                case 8:
                    if (width == 352 && height == 576)
                        Result = 3;
                    sar_width = 32;
                    sar_height = 11;
                    break;

                case 9:
                    if (width == 352 && height == 480)
                        Result = 3;
                    sar_width = 80;
                    sar_height = 33;
                    break;

                case 10:
                    if (width == 480 && height == 576)
                        Result = 2;
                    sar_width = 18;
                    sar_height = 11;
                    break;

                case 11:
                    if (width == 480 && height == 480)
                        Result = 2;
                    sar_width = 15;
                    sar_height = 11;
                    break;

                case 12:
                    if (width == 528 && height == 576)
                        Result = 3;
                    sar_width = 64;
                    sar_height = 33;
                    break;

                case 13:
                    if (width == 528 && height == 480)
                        Result = 3;
                    sar_width = 160;
                    sar_height = 99;
                    break;

                case 14:
                    // Widths 1440, 1280 and 960, with sar pairs 4:3, 3:2 and 2:1, each scale to
                    // 1920 display pixels; for example, 1440 x 4 / 3 = 1920.
                    if (width == 1440 && height == 1080)
                        Result = 3;
                    sar_width = 4;
                    sar_height = 3;
                    break;

                case 15:
                    if (width == 1280 && height == 1080)
                        Result = 3;
                    sar_width = 3;
                    sar_height = 2;
                    break;

                case 16:
                    if (width == 960 && height == 1080)
                        Result = 3;
                    sar_width = 2;
                    sar_height = 1;
                    break;
            }
            return Result;
        }
    }
}
