/*
 * Extends ac3_info with its muxed location: the M2TS file name and PID, read-only under Asset at
 * orders 180 and 190, the same pair GraphicMuxInfo and PESMuxInfo carry.
 */
using Muxer.ObjectEditorAttributes;
using System.ComponentModel;
using System.Windows.Forms.Design;
using System.Windows.Forms;

namespace BDEditor.InfoParser
{
    [TypeConverter(typeof(PropertySorter))]
    public class ac3_info_mux : ac3_info
    {
        private string m_m2tsFileName;

        /// <summary>
        /// Defaults to 0 until set, just as m_m2tsFileName defaults to null.
        /// </summary>
        private int m_pid;

        [ReadOnly(true), DisplayName("M2TS FileName"), Description(""), PropertyOrder(180), Category("Asset")]
        public string M2TSFileName
        {
            get { return m_m2tsFileName; }
            set { m_m2tsFileName = value; }
        }

        [ReadOnly(true), DisplayName("PID in M2TS"), Description(""), PropertyOrder(190), Category("Asset")]
        public int PID
        {
            get { return m_pid; }
            set { m_pid = value; }
        }
    }
}
