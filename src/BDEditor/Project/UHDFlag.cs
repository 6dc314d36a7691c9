namespace BDEditor.Project
{
    /// <summary>
    /// Values of BBProjectInfo.UHDType for the disc's maximum transfer rate. 0 to 7 select the
    /// recording rate and disc type when the project is compiled (fillAndShowBDTypeInfo); NONE
    /// lies outside them and leaves the muxer's own.
    /// </summary>
    public static class UHDFlag
    {
        public const int NONE = -1;
        public const int UHD54 = 0;
        public const int UHD108 = 1;
        public const int UHD144 = 4;
        public const int UHD288 = 6;
    }
}
