/*
 * Clip application types 1 through 9, each with a Description attribute whose text begins with its
 * own numeric value. Types 1 to 3 mark a main TS for a main-path, and 4 to 9 a sub TS for a
 * sub-path.
 */
using System.ComponentModel;

namespace BDEditor.Project.Clips
{
    public enum ClipApplicationType
    {
        /// <summary>
        /// Numbering starts at 1, so default(ClipApplicationType), which is 0, matches no named
        /// member.
        /// </summary>
        [Description("1 - Main TS for a main-path of Movie")]
        Type1 = 1,
        [Description("2 - Main TS for a main-path of Time based slide show")]
        Type2 = 2,
        [Description("3 - Main TS for a main-path of Browsable slide show")]
        Type3 = 3,
        [Description("4 - Sub TS of Audio for a sub-path of Browsable slide show")]
        Type4 = 4,
        [Description("5 - Sub TS for a sub-path of Interactive Graphics menu")]
        Type5 = 5,
        [Description("6 - Sub TS for a sub-path of Text subtitle")]
        Type6 = 6,
        [Description("7 - Sub TS for a sub-path of one or more elementary streams path or PiP or MPEG-4 MVC stream")]
        Type7 = 7,
        [Description("8 - Sub TS for a sub-path of MPEG-4 MVC Dependent view video stream path on the BD-ROM disc")]
        Type8 = 8,
        [Description("9 - Sub TS for a sub-path of Stereoscopic Interactive Graphics menu")]
        Type9 = 9
    }
}
