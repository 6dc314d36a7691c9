/*
 * Time mark types 1 and 2, each with a numbered Description.
 */
using System.ComponentModel;

namespace BDEditor.Project.PlayLists
{
    public enum TimeMarkType
    {
        [Description("1 - Link Mark")]
        EntryMark = 1,
        [Description("2 - Link Point")]
        LinkPoint = 2
    }
}
