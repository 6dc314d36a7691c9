using System.ComponentModel;
using Muxer.ObjectEditorAttributes;

namespace BDEditor.InfoParser
{
    /// <summary>
    /// PES graphic stream after muxing: the PES information with the M2TS file name and PID that
    /// GraphicMuxInfo shows for other graphics.
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    public class PESMuxInfo:PESInfo
    {
        [Description(""), ReadOnly(true), DisplayName("M2TS FileName"), Category("Asset"), PropertyOrder(180)]
        public string M2TSFileName
        {
            get;
            set;
        }

        [Description(""), ReadOnly(true), DisplayName("PID in M2TS"), Category("Asset"), PropertyOrder(190)]
        public int PID
        {
            get;
            set;
        }
    }


}
