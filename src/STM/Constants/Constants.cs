/*
 * Fixed stream ID values and numeric log level codes.
 */
namespace STM.Constants
{
    public static class BDStreamID
    {
        public const int PAT = 0;
        public const int Program_map = 256;
        public const int Video_Primary = 4113;
        public const int Video_StereoMVC = 4114;
        /// <summary>
        /// Each _0 and _1F pair bounds a range of 32 IDs, for example 4352 through 4383 for primary
        /// audio.
        /// </summary>
        public const int Audio_0_Primary = 4352;
        public const int Audio_1F_Primary = 4383;
        public const int PCR_Fields = 4097;
        /// <summary>
        /// 8191 is the largest 13-bit value.
        /// </summary>
        public const int Padding_stream = 8191;
        public const int Presentation_Graphics_0_stream = 4608;
        public const int Presentation_Graphics_1F_stream = 4639;
        public const int Interactive_Graphics_0_stream = 5120;
        public const int Interactive_Graphics_1F_stream = 5151;
        public const int Selection_information = 31;
        public const int Video_Secondary_00 = 6912;
        public const int Video_Secondary_1F = 6943;
        public const int Audio_Secondary_00 = 6656;
        public const int Audio_Secondary_1F = 6687;
        /// <summary>
        /// TextST spans 256 IDs, 6144 through 6399.
        /// </summary>
        public const int TextST_00 = 6144;
        public const int TextST_FF = 6399;
    }

    public static class Log
    {
        /// <summary>
        /// Plain int codes 0 to 3 rather than an enum type.
        /// </summary>
        public const int WARN = 0;
        public const int INFO = 1;
        public const int CORR = 2;
        public const int ERROR = 3;
    }
}
