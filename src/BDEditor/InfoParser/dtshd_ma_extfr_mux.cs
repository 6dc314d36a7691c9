/*
 * Adds an M2TS file name and a PID to dtshd_ma_extfr, shown read-only in the "Asset" category at
 * orders 180 and 190. It has the same shape as the _ext_aud96_mux class but keeps its own fields.
 */
using System.ComponentModel;
using Muxer.ObjectEditorAttributes;

namespace BDEditor.InfoParser
{
    [TypeConverter(typeof(PropertySorter))]
    public class dtshd_ma_extfr_mux : dtshd_ma_extfr
    {
        private string _m2tsFileName;

        /// <summary>
        /// As an int, the PID defaults to 0, so an unassigned PID cannot be told apart from an
        /// assigned 0.
        /// </summary>
        private int _pid;
        [Description("")]
        [ReadOnly(true)]
        [PropertyOrder(180)]
        [DisplayName("M2TS FileName")]
        [Category("Asset")]
        public string M2TSFileName
        {
            get
            {
                return _m2tsFileName;
            }
            set
            {
                _m2tsFileName = value;
            }
        }
        [Category("Asset")]
        [ReadOnly(true)]
        [Description("")]
        [PropertyOrder(190)]
        [DisplayName("PID in M2TS")]
        public int PID
        {
            get
            {
                return _pid;
            }
            set
            {
                _pid = value;
            }
        }
    }
}
