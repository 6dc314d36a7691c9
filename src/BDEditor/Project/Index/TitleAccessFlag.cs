/*
 * Title access flags use values 0, 2 and 3, so no member has value 1.
 */
using System.ComponentModel;

namespace BDEditor.Project.Index
{
    public enum TitleAccessFlag
    {
        [Description("0 - Search UO Permitted, Visible")]
        SearchPermittedVisible = 0,
        [Description("2 - Search UO Prohibited, Visible")]
        SearchProhibitedVisible = 2,
        [Description("3 - Search UO Prohibited, Invisible")]
        SearchProhibitedInvisible = 3
    }
}
