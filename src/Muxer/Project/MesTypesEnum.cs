namespace Muxer.Project
{
    /// <summary>
    /// Values of the "type" key of a MES file: the kind of elementary stream it describes (the
    /// same numbering as its FormatIdentifier: 1 video, 2 audio, 3 graphics).
    /// </summary>
    public enum MesTypesEnum : byte
    {
        RAW_VIDE = 1,
        RAW_AUDI = 2,
        RAW_PGS = 3,
    }

    /// <summary>
    /// Names of the ON/OFF keys of a MES file that say whether the stream may be used as a
    /// primary or as a secondary stream.
    /// </summary>
    public static class MesPropertyEnum
    {
        public const string primary = "primary";
        public const string secondary = "secondary";
    }
}
