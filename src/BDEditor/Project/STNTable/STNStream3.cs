/*
 * Hides SubPathID and StreamPIDofmainClip with separate backing fields, as STNStream2 does. The
 * orders swap the base ranking: SubPathID takes 20 and the main-clip PID 40, against 30 and 20 in
 * STNStream.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace BDEditor.Project.STNTable
{
    [TypeConverter(typeof(Muxer.ObjectEditorAttributes.PropertySorter))]
    public class STNStream3 : STNStream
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

        int _StreamPIDofmainClip;
        [Category("Properties")]
        [DisplayName("Stream PID of mainClip")]
        [ReadOnly(true)]
        [Muxer.ObjectEditorAttributes.PropertyOrder(40)]
        public int StreamPIDofmainClip
        {
            get { return this._StreamPIDofmainClip; }
            set { this._StreamPIDofmainClip = value; }
        }


    }
}
