namespace BDEditor.MesInfoCoding
{
    /// <summary>
    /// Keys of the stream information (MES) files.
    /// </summary>
    public static class MyMeses
    {
        public static class Codes
        {
            /// <summary>
            /// Transfer characteristics of the video; 16 is PQ (HDR).
            /// </summary>
            public const string StreamCoding_HDR_Dynamic_Range_Identifier = "MEINFOVIDEO/GammaForEnc";
        }
    }
}
