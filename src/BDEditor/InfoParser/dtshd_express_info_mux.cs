/*
 * Extends dtshd_express_info with the M2TS file name and the PID within it. Both are read-only
 * under Asset at orders 180 and 190, which come after every number the base class uses (80 to
 * 150).
 */
using System.Windows.Forms;
using System.ComponentModel;
using Muxer.ObjectEditorAttributes;


namespace BDEditor.InfoParser
{
    [TypeConverter(typeof(PropertySorter))]
    public class dtshd_express_info_mux : dtshd_express_info
    {
        string _M2TSFileName;
        /// <summary>
        /// A value type, so PID reads 0 until it is assigned.
        /// </summary>
        int _PID;

        [ReadOnly(true)]
        [Description("")]
        [DisplayName("M2TS FileName")]
        [PropertyOrder(180)]
        [Category("Asset")]
        public string M2TSFileName
        {
            get { return _M2TSFileName; }
            set { _M2TSFileName = value; }
        }

        [Description("")]
        [ReadOnly(true)]
        [DisplayName("PID in M2TS")]
        [PropertyOrder(190)]
        [Category("Asset")]
        public int PID
        {
            get { return _PID; }
            set { _PID = value; }
        }
    }
}
