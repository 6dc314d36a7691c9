/*
 * Stream coding type codes with hexadecimal values, each Description naming a format: video at
 * 0x02, 0x1b, 0x20, 0x24 and 0xea, primary audio at 0x80 to 0x88, secondary audio at 0xA1 and
 * 0xA2, and graphics or text at 0x90 to 0x92.
 */
using System.ComponentModel;

namespace BDEditor.Project.STNTable
{
    public enum StreamCodingTypeType
    {
        [Description("MPEG-2 video stream for Primary / Secondary video")]
        MPEG2    = 0x02,
        [Description("MPEG-4 AVC video stream for Primary / Secondary video")]
        MPEG4    = 0x1b,
        /// <summary>
        /// x20 and x24 take their names from their own hex values, 0x20 and 0x24.
        /// </summary>
        [Description("MPEG-4 MVC video stream (Used for Stereoscopic)")]
        x20      = 0x20,
        [Description("HEVC video stream for Primary video")]
        x24      = 0x24,
        [Description("SMPTE VC-1 video stream for Primary / Secondary video")]
        VC1      = 0xea,
        /// <summary>
        /// Declaration order does not follow numeric order: VC1 at 0xea comes before the audio
        /// codes from 0x80, and secondary audio at 0xA1 before graphics at 0x90.
        /// </summary>
        [Description("HDMV LPCM audio stream for Primary audio")]
        WAV      = 0x80,
        [Description("Dolby Digital (AC-3) audio stream for Primary audio")]
        AC3      = 0x81,
        [Description("DTS audio stream for Primary audio")]
        DTS      = 0x82,
        [Description("Dolby Lossless audio stream for Primary audio")]
        Losless  = 0x83,
        [Description("Dolby Digital Plus audio stream for Primary audio")]
        DDPlus   = 0x84,
        [Description("DTS-HD audio stream except XLL for Primary audio")]
        DTSHDexXLL  = 0x85,
        [Description("DTS-HD audio stream XLL for Primary audio")]
        DTSHDXLL    = 0x86,
        [Description("DRA audio stream for Primary audio")]
        DRAAudio    = 0x87,
        [Description("DRA Extension audio stream for Primary audio")]
        DRAEXAudio  = 0x88,
        [Description("Dolby Digital Plus audio stream for Secondary audio")]
        DDPlusSec = 0xA1,
        [Description("DTS-HD audio stream for Secondary audio stream")]
        DTSHDSec  = 0xA2,
        /// <summary>
        /// Casting an unlisted code such as 0x89 to this enum gives an unnamed value, so lookups by
        /// value must allow for it.
        /// </summary>
        [Description("Presentation Graphics stream")]
        Pres     = 0x90,
        [Description("Interactive Graphics stream")]
        Inter    = 0x91,
        [Description("Text subtitle stream")]
        Text     = 0x92,
    }
}
