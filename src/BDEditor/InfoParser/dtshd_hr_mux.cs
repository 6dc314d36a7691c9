/*
 * Extends dtshd_hr with the M2TS file name and the stream's PID in that file. It matches
 * dtshd_hr_extaud_mux member for member, with the same labels and order numbers 180 and 190.
 */
using System.ComponentModel;
using Muxer.ObjectEditorAttributes;

namespace BDEditor.InfoParser
{
    [TypeConverter(typeof(PropertySorter))]
    public class dtshd_hr_mux : dtshd_hr
    {
        private string m2tsFileName;
        /// <summary>
        /// This is an int, so it reads 0 until a caller sets it.
        /// </summary>
        private int pid;

        [Description("")]
        [DisplayName("M2TS FileName")]
        [Category("Asset")]
        [ReadOnly(true)]
        [PropertyOrder(180)]
        public string M2TSFileName
        {
            get { return this.m2tsFileName; }
            set { this.m2tsFileName = value; }
        }

        [DisplayName("PID in M2TS")]
        [ReadOnly(true)]
        [PropertyOrder(190)]
        [Category("Asset")]
        [Description("")]
        public int PID
        {
            get { return this.pid; }
            set { this.pid = value; }
        }

    }
}
