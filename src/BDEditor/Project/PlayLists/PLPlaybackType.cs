/*
 * Playlist playback order codes 1 to 3; zero, the default, is unnamed.
 */
using System.ComponentModel;

namespace BDEditor.Project.PlayLists
{
    public enum PLPlaybackType
    {
        [Description("1 - Sequential")]
        Sequential = 1,
        [Description("2 - Random")]
        Random     = 2,
        [Description("3 - Shuffle")]
        Shuffle    = 3
    }
}
