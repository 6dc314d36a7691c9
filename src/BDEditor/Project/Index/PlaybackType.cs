/*
 * Title playback types with Description text; the members take implicit values 0, 1 and 2.
 */
using System.ComponentModel;

namespace BDEditor.Project.Index
{
    /// <summary>
    /// 0 - Movie
    /// 1 - Interactive
    /// </summary>
    public enum PlaybackType
    {
        [Description("0 - Movie")]
        Movie,
        [Description("1 - Interactive")]
        Interactive,
        [Description("2 - Simulated non-blocking")]
        SimulatedNonBlocking
    }
}
