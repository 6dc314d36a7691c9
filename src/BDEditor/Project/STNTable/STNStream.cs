/*
 * Holds one stream entry of an STN table as an object the property grid can show, with every shown
 * property marked read-only and ordered by PropertyOrder values. The constructor sets the defaults
 * a new entry starts with. Clone makes an independent copy, ToProperties builds an STNStreamLang2
 * view that also shows the language, and EqualsTo compares two entries by their scalar fields
 * only. The subclasses in the neighbouring files re-declare some of these properties with their
 * own backing fields.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace BDEditor.Project.STNTable
{
    [TypeConverter(typeof(Muxer.ObjectEditorAttributes.PropertySorter))]
    public class STNStream: Element.BBElement
    {
        /// <summary>
        /// Returns an empty string, so any list or grid text built from ToString shows nothing for
        /// this object.
        /// </summary>
        public override string ToString()
        {
            return "";
        }

        bool _enabled;

        /// <summary>
        /// The PropertyOrder values across this class are 3, 5, 10, 20, 30, 40 and 50, placing
        /// Enabled, StreamCodingType, EntryType, the main-clip PID, SubPathID, SubClipEntryID and
        /// the sub-clip PID in that order of number.
        /// </summary>
        [XmlAttribute]
        [DisplayName("Enabled")]
        [ReadOnly(true)]
        [Muxer.ObjectEditorAttributes.PropertyOrder(3)]
        [Category("Properties")]
        public bool Enabled {
            get { return this._enabled; }
            set { this._enabled = value; }
        }

        int _StreamPIDofmainClip;

        [Category("Properties")]
        [DisplayName("Stream PID of mainClip")]
        [ReadOnly(true)]
        [Muxer.ObjectEditorAttributes.PropertyOrder(20)]
        public int StreamPIDofmainClip
        {
            get { return this._StreamPIDofmainClip; }
            set { this._StreamPIDofmainClip = value; }
        }

   
        int _SubPathID;
        [Category("Properties")]
        [DisplayName("SubPath ID")]
        [Muxer.ObjectEditorAttributes.PropertyOrder(30)]
        [ReadOnly(true)]
        public int SubPathID
        {
            get { return this._SubPathID; }
            set { this._SubPathID = value; }
        }

        int _SubClipEntryID;
        [Category("Properties")]
        [DisplayName("subClip Entry ID")]
        [Muxer.ObjectEditorAttributes.PropertyOrder(40)]
        [ReadOnly(true)]
        public int SubClipEntryID
        {
            get { return this._SubClipEntryID; }
            set { this._SubClipEntryID = value; }
        }

        int _StreamPIDofsubClip;
        [Category("Properties")]
        [DisplayName("Stream PID of subClip")]
        [Muxer.ObjectEditorAttributes.PropertyOrder(50)]
        [ReadOnly(true)]
        public int StreamPIDofsubClip
        {
            get { return this._StreamPIDofsubClip; }
            set { this._StreamPIDofsubClip = value; }
        }

        STNStreamType _EntryType;
        [Category("Properties")]
        [DisplayName("Stream Entry Type")]
        [Muxer.ObjectEditorAttributes.PropertyOrder(10)]
        [ReadOnly(true)]
        [TypeConverter(typeof(Muxer.ObjectEditorAttributes.EnumTypeConverter))]

        public STNStreamType EntryType
        {
            get { return _EntryType; }
            set { _EntryType = value; }
        }


        StreamCodingTypeType _StreamCodingType;
        [Category("Properties")]
        [DisplayName("Stream Coding Type")]
        [Muxer.ObjectEditorAttributes.PropertyOrder(5)]
        [ReadOnly(true)]
        [TypeConverter(typeof(Muxer.ObjectEditorAttributes.EnumTypeConverter))]

        public StreamCodingTypeType StreamCodingType
        {
            get { return this._StreamCodingType; }
            set { this._StreamCodingType = value; }
        }



        public STNStreamAttr Attr;

        public int ClipID;

        /// <summary>
        /// New entries start enabled, with ClipID -1, Offset_seq_id 255 and a fresh attribute
        /// block. Clone and ToProperties call Attr.Clone, so Attr must not be set to null
        /// afterwards.
        /// </summary>
        public STNStream()
        {

            this.Enabled = true;
            ClipID = -1;
            Offset_seq_id = 255;
            Attr = new STNStreamAttr();
        }

        public int Offset_seq_id;
        /// <summary>
        /// Attr is copied through its own Clone, so changing the copy's attributes leaves this
        /// entry's Attr untouched. Type comes from the base element and is carried over as well.
        /// </summary>
        public STNStream Clone()
        {

            return new STNStream
            {
                Type = this.Type,
                Enabled = this.Enabled,
                StreamPIDofmainClip = this.StreamPIDofmainClip,
                SubPathID = this.SubPathID,
                SubClipEntryID = this.SubClipEntryID,
                StreamPIDofsubClip = this.StreamPIDofsubClip,
                EntryType = this.EntryType,
                StreamCodingType = this.StreamCodingType,
                Attr = Attr.Clone(),
                ClipID = this.ClipID,
                Offset_seq_id = this.Offset_seq_id
            };
        }

        /// <summary>
        /// Type and Offset_seq_id are not copied, so the result keeps the constructor value for
        /// Offset_seq_id, 255, even when this entry holds another value. Attr is deep-copied as in
        /// Clone.
        /// </summary>
        public STNStreamLang2 ToProperties()
        {
            return new STNStreamLang2
            {

                Enabled = this.Enabled,
                StreamPIDofmainClip = this.StreamPIDofmainClip,
                SubPathID = this.SubPathID,
                SubClipEntryID = this.SubClipEntryID,
                StreamPIDofsubClip = this.StreamPIDofsubClip,
                EntryType = this.EntryType,
                StreamCodingType = this.StreamCodingType,
                Attr = Attr.Clone(),
                ClipID = this.ClipID
            };
        }


        /// <summary>
        /// Returns false for null. Attr, Offset_seq_id and Type are never compared, so two entries
        /// that differ only in language or offset sequence count as equal.
        /// </summary>
        public bool EqualsTo(STNStream stream)
        { 
            if(stream == null){
                return false;
            }

            if(stream.Enabled != this.Enabled)
                return false;

            if(stream.StreamPIDofmainClip != this.StreamPIDofmainClip)
                return false;

            if(stream.SubPathID != this.SubPathID)
                return false;
            
            if(stream.SubClipEntryID != this.SubClipEntryID)
                return false;
                
            if(stream.StreamPIDofsubClip != this.StreamPIDofsubClip)
                return false;

            if(stream.EntryType != this.EntryType)
                return false;

            if(stream.StreamCodingType != this.StreamCodingType)
                return false;

            if(stream.ClipID != this.ClipID)
                return false;

            return true;
        }
    }
}
