/*
 * Still modes for the last video frame: 0 no still, 1 hold for a finite time, 2 hold indefinitely;
 * NotStill is the default.
 */
using System.ComponentModel;

namespace BDEditor.Project.PlayLists
{
    public enum StillMode
    {
        [Description("0 - Not still")]
        NotStill             = 0,
        [Description("1 - Still the last video presentation unit (last video frame) for finite duration.")]
        FiniteStill          = 1,
        [Description("2 - Still the last video presentation unit (last video frame) for infinite duration.")]
        InfiniteStill        = 2
    }
}
