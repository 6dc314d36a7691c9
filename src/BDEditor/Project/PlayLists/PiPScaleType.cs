/*
 * PiP scaling codes 0 to 5, where 0 is reserved, 1 to 4 scale by fixed factors and 5 fills the
 * screen, as each Description states.
 */
using System.ComponentModel;

namespace BDEditor.Project.PlayLists
{
    public enum PiPScaleType
    {
        [Description("0 - Reserved")]
        Reserved0 = 0,
        [Description("1 - no scaling (x1)")]
        No        = 1,
        [Description("2 - half scaling (x1/2)")]
        Half      = 2,
        [Description("3 - quarter scaling (x1/4)")]
        Quarter   = 3,
        [Description("4 - one and half scaling (x1.5)")]
        OneAndHalf = 4,
        [Description("5 - Full screen scaling")]
        FullScreen = 5
    }
}
