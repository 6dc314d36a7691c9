/*
 * STN stream entry types 1 to 4 that tell whether a stream comes from the PlayItem's own Clip or
 * from a SubPath's Clip, the SubPath ones split by SubPathType value as each Description states.
 */
using System.ComponentModel;

namespace BDEditor.Project.STNTable
{
    public enum STNStreamType
    {
        [Description("1 - Identify an elementary stream of the Clip used by the PlayItem.")]
        Type1 = 1,
        [Description("2 - Identify an elementary stream of the Clip used by a SubPath with SubPath_type set to 2,3,4,5,6,8 or 9 associated with the PlayItem.")]
        Type2 = 2,
        [Description("3 - Identify an elementary stream of the Clip used by a SubPath with SubPath_type set to 7 associated with the PlayItem.")]
        Type3 = 3,
        [Description("4 - Identify an elementary stream of the Clip used by a SubPath with SubPath_type set to 10 associated with the PlayItem.")]
        Type4 = 4,
    }
}
