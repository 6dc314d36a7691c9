/*
 * Extends dtshd_ma_extfr_ext_aud96 with where the stream sits in a transport stream: an M2TS file
 * name and a PID. Both are shown read-only under "Asset" at orders 180 and 190, after the
 * inherited asset entries at 80 to 110.
 */
using System.ComponentModel;
using Muxer.ObjectEditorAttributes;

namespace BDEditor.InfoParser
{
    [TypeConverter(typeof(PropertySorter))]
    public class dtshd_ma_extfr_ext_aud96_mux : dtshd_ma_extfr_ext_aud96
    {
        private string _m2tsFileName;

        /// <summary>
        /// PID is an int, so until it is set it reads 0 rather than staying empty like the
        /// inherited strings.
        /// </summary>
        private int _pid;
        [DisplayName("M2TS FileName")]
        [Category("Asset")]
        [ReadOnly(true)]
        [Description("")]
        [PropertyOrder(180)]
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
        [PropertyOrder(190)]
        [Description("")]
        [Category("Asset")]
        [ReadOnly(true)]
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
