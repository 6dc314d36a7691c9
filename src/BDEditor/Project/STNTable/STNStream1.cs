/*
 * Re-declares StreamPIDofmainClip with its own backing field, hiding the base property. Writes
 * through an STNStream reference, as Clone and EqualsTo make, reach the base field, not this one.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace BDEditor.Project.STNTable
{
    [TypeConverter(typeof(Muxer.ObjectEditorAttributes.PropertySorter))]
    public class STNStream1 : STNStream
    {
        int _StreamPIDofmainClip;
        [Category("Properties")]
        [DisplayName("Stream PID of mainClip")]
        [Muxer.ObjectEditorAttributes.PropertyOrder(20)]
        [ReadOnly(true)]
        public int StreamPIDofmainClip
        {
            get { return this._StreamPIDofmainClip; }
            set { this._StreamPIDofmainClip = value; }
        }


    }
}
