/*
 * Connection condition codes 1, 5 and 6; zero, the default value, matches no member.
 */
using System.ComponentModel;

namespace BDEditor.Project.PlayLists
{
    public enum ConnectionCondition
    {
        [Description("1 - Not seamless")]
        NotSeamless = 1,
        [Description("5 - Seamless")]
        Seamless    = 5,
        [Description("6 - Seamless concatenated")]
        SeamlessConcatenated = 6
    }
}
