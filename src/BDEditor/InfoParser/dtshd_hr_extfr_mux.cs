/*
 * Extends dtshd_hr_extfr with the M2TS file name and the PID inside it. Both are read-only in
 * Asset at orders 180 and 190, which fall in the gap the base class leaves between 120 and 225.
 */
using System.Windows.Forms;
using System.ComponentModel;
using Muxer.ObjectEditorAttributes;


namespace BDEditor.InfoParser
{
    [TypeConverter(typeof(PropertySorter))]
    public class dtshd_hr_extfr_mux : dtshd_hr_extfr
    {
        string _M2TSFileName;
        /// <summary>
        /// An int, so PID shows 0 until it is assigned.
        /// </summary>
        int _PID;

        [ReadOnly(true)]
        [DisplayName("M2TS FileName")]
        [Description("")]
        [PropertyOrder(180)]
        [Category("Asset")]
        public string M2TSFileName
        {
            get { return _M2TSFileName; }
            set { _M2TSFileName = value; }
        }

        [Description("")]
        [DisplayName("PID in M2TS")]
        [Category("Asset")]
        [ReadOnly(true)]
        [PropertyOrder(190)]
        public int PID
        {
            get { return _PID; }
            set { _PID = value; }
        }


    }
}
