/*
 * Adds two Asset entries to the dtshd_hr_extaud description: the name of the M2TS container file,
 * at position 180, and the stream's PID inside that file, at 190.
 */
using System.ComponentModel;
using Muxer.ObjectEditorAttributes;

namespace BDEditor.InfoParser
{
    [TypeConverter(typeof(PropertySorter))]
    public class dtshd_hr_extaud_mux : dtshd_hr_extaud
    {
        private string m2tsFileName;
        /// <summary>
        /// This is an int, unlike the string fields, so it reads 0 until assigned.
        /// </summary>
        private int pid;

        [ReadOnly(true)]
        [Category("Asset")]
        [Description("")]
        [DisplayName("M2TS FileName")]
        [PropertyOrder(180)]
        public string M2TSFileName
        {
            get { return this.m2tsFileName; }
            set { this.m2tsFileName = value; }
        }

        [PropertyOrder(190)]
        [Category("Asset")]
        [Description("")]
        [ReadOnly(true)]
        [DisplayName("PID in M2TS")]
        public int PID
        {
            get { return this.pid; }
            set { this.pid = value; }
        }

    }
}
