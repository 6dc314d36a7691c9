/*
 * Re-declares the three sub-path properties, each with its own backing field that hides the base
 * property. The base class reads and copies its own fields, so values set through an STNStream2
 * reference stay out of Clone, EqualsTo and ToProperties. Orders 20, 30 and 40 replace the base
 * values 30, 40 and 50.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace BDEditor.Project.STNTable
{
    [TypeConverter(typeof(Muxer.ObjectEditorAttributes.PropertySorter))]
    public class STNStream2 : STNStream
    {

        int _SubPathID;
        [Category("Properties")]
        [DisplayName("SubPath ID")]
        [Muxer.ObjectEditorAttributes.PropertyOrder(20)]
        [ReadOnly(true)]
        public int SubPathID
        {
            get { return this._SubPathID; }
            set { this._SubPathID = value; }
        }

        int _SubClipEntryID;
        [Category("Properties")]
        [DisplayName("subClip Entry ID")]
        [ReadOnly(true)]
        [Muxer.ObjectEditorAttributes.PropertyOrder(30)]
        public int SubClipEntryID
        {
            get { return this._SubClipEntryID; }
            set { this._SubClipEntryID = value; }
        }

        int _StreamPIDofsubClip;
        [Category("Properties")]
        [DisplayName("Stream PID of subClip")]
        [ReadOnly(true)]
        [Muxer.ObjectEditorAttributes.PropertyOrder(40)]
        public int StreamPIDofsubClip
        {
            get { return this._StreamPIDofsubClip; }
            set { this._StreamPIDofsubClip = value; }
        }

    }
}
