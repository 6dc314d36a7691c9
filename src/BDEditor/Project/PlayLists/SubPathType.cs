/*
 * Sub-path types numbered 2 through 10, each Description giving the number and what the path
 * presents: browsable slideshow audio, interactive or text menus, out-of-mux or in-mux streams,
 * stereoscopic video or an enhancement layer.
 */
using System.ComponentModel;

namespace BDEditor.Project.PlayLists
{
    public enum SubPathType
    {
        /// <summary>
        /// Numbering begins at 2, so 0 (the default) and 1 match no member.
        /// </summary>
        [Description("2 - Primary audio presentation path of the Browsable slideshow.")]
        PrimaryAudio_BrowsableSlideshow = 2,
        [Description("3 - Interactive Graphics presentation menu.")]
        InteractiveMenu                 = 3,
        [Description("4 - Text subtitle presentation path.")]
        TextSubtitles                   = 4,
        [Description("5 - Out-of-mux and Synchronous type of one or more elementary streams path.")]
        Out_of_mux_and_SyncElementaryStreams = 5,
        [Description("6 - Out-of-mux and Asynchronous type of Picture-in-Picture presentation path.")]
        Out_of_mux_and_AsyncSecondaryVideo  = 6,
        /// <summary>
        /// Value 7 is the one STNStreamType.Type3 singles out, and 10 belongs to Type4; all other
        /// values fall under Type2.
        /// </summary>
        [Description("7 - In-mux and Synchronous type of Picture-in-Picture presentation path.")]
        In_mux_and_SyncSecondaryVideo = 7,
        [Description("8 - MPEG-4 MVC Dependent view video stream for Stereoscopic Mode.")]
        MVC_Depended_Stereo_Video = 8,
        [Description("9 - Stereoscopic Interactive Graphics presentation menu.")]
        InteractiveMenuStereo = 9,
        [Description("10 - In-mux and Synchronous type of enhanement layer video stream path for Dolby Vision.")]
        In_mux_SyncEnhanementVideo = 10,
    }
}
