/*
 * A byte-field timecode struct and frame-rate mode codes 1 to 8.
 */
namespace STM.Utils
{
    public struct TDVDTime
    {
        public byte Hour;
        public byte Minute;
        public byte Second;
        public byte Frame;
    }

    public static class TFrameMode
    {
        /// <summary>
        /// Codes start at 1, so 0 matches none of these modes.
        /// </summary>
        public const int _23_976 = 1;
        public const int _24 = 2;
        public const int _25 = 3;
        public const int _29_97 = 4;
        public const int _30 = 5;
        public const int _50 = 6;
        public const int _59_94 = 7;
        public const int _60 = 8;
    }
}
