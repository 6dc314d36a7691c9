/*
 * Two severity scales for messages and a one-byte list of NAL unit type codes.
 */
namespace Muxer.Mom
{
    public enum ErrorOrWarning
    {
        error = 0,
        mixed = 1,
        warning = 2,
    }

    public enum ErrorWarningInformation
    {
        Error = 0,
        Warrning = 1,
        Information = 2,
    }

    /// <summary>
    /// Backed by byte so each code fits one byte; values 10 to 15, 22 to 31 and 38 have no name
    /// here, and casting such a byte yields an unnamed value without error.
    /// </summary>
    internal enum NUL_UNIT_TYPE : byte
    {
        TRAIL_N = 0,
        TRAIL_R = 1,
        TSA_N = 2,
        TSA_R = 3,
        STSA_N = 4,
        STSA_R = 5,
        RADL_N = 6,
        RADL_R = 7,
        RASL_N = 8,
        RASL_R = 9,
        BLA_W_LP = 16,
        BLA_W_RADL = 17,
        BLA_N_LP = 18,
        IDR_W_RADL = 19,
        IDR_N_LP = 20,
        CRA_NUT = 21,
        VPS_NUT = 32,
        SPS_NUT = 33,
        PPS_NUT = 34,
        AUD_NUT = 35,
        EOS_NUT = 36,
        EOB_NUT = 37,
        PREFIX_SEI_NUT = 39,
    }
}
