/*
 * Adds the mux result to a graphic's properties: the M2TS file name and the stream's PID,
 * read-only under Asset after IsMuxed at 170.
 */
using System.ComponentModel;
using Muxer.ObjectEditorAttributes;

namespace BDEditor.InfoParser
{
    [TypeConverter(typeof(PropertySorter))]
    public class GraphicMuxInfo : GraphicInfo
    {
        [Description(""), ReadOnly(true), DisplayName("M2TS FileName"), Category("Asset"), PropertyOrder(180)]
        public string M2TSFileName
        {
            get;
            set;
        }

        /// <summary>
        /// An int auto-property, so it reads 0 until set.
        /// </summary>
        [Description(""), ReadOnly(true), DisplayName("PID in M2TS"), Category("Asset"), PropertyOrder(190)]
        public int PID
        {
            get;
            set;
        }
    }


}
