/*
 * Models one multi-angle block of a playlist play item as an editable, XML-serializable object and
 * writes it as bits. The outer class holds two flags and an array of angle entries. Its Mux writes
 * a one-byte count, then a byte carrying the two flags, then calls each angle entry's Mux in array
 * order. Each angle entry writes its clip file name, its codec identifier and an 8-bit STC
 * reference. Both constructors set defaults so Mux can run on a freshly created instance.
 */
using Muxer.ObjectEditorAttributes;
using Muxer.Utils;
using System;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;

namespace Muxer.Playlist
{
    /// <summary>
    /// PropertySorter orders the properties in the object editor by their PropertyOrder values,
    /// here 10 through 40.
    /// </summary>
    [System.ComponentModel.TypeConverterAttribute(typeof(Muxer.ObjectEditorAttributes.PropertySorter))]
    public class MoviePlayListFileMPLSPlayListPlayItemMulti_clip_entries : Muxer.ObjectEditorAttributes.FilterablePropertyBase, IMuxer
    {
        #region public properties

        private bool is_different_audiosField;

        [PropertyOrder(10)]
        public bool is_different_audios
        {
            get
            {
                return is_different_audiosField;
            }

            set
            {
                is_different_audiosField = value;
            }
        }

        private bool is_seamless_angle_changeField;

        [PropertyOrder(20)]
        public bool is_seamless_angle_change
        {
            get
            {
                return is_seamless_angle_changeField;
            }

            set
            {
                is_seamless_angle_changeField = value;
            }
        }

        /// <summary>
        /// Angle entries written after the flag byte; the setter accepts any array, including null,
        /// which would make Mux throw when it reads Length.
        /// </summary>
        private MoviePlayListFileMPLSPlayListPlayItemSelect_is_multi_angleMulti_clip_entriesAngle[] Loop_angleField;

        [PropertyOrder(30)]
        [TypeConverterAttribute(typeof(Muxer.ObjectEditorAttributes.ArrayTypeConverter))]
        [System.Xml.Serialization.XmlArrayItemAttribute("angle", IsNullable = false)]
        public MoviePlayListFileMPLSPlayListPlayItemSelect_is_multi_angleMulti_clip_entriesAngle[] Loop_angle
        {
            get
            {
                return this.Loop_angleField;
            }
            set
            {
                this.Loop_angleField = value;
            }
        }

        private bool is_different_secondary_videoField;

        [PropertyOrder(40)]
        public bool is_different_secondary_video
        {
            get
            {
                return is_different_secondary_videoField;
            }

            set
            {
                is_different_secondary_videoField = value;
            }
        }

        #endregion public properties

        public void Mux(MyBitWriter bw)
        {
            // The count stored is one more than the array length: two entries give 3, an empty
            // array gives 1, and 254 entries already fill the 8-bit field.
            bw.SetBits(this.Loop_angle.Length + 1, 8);
            // Six zero bits plus the two one-bit flags below complete one byte.
            bw.SetBits(0, 6);
            bw.SetBits(this.is_different_audios ? 1 : 0, 1);
            bw.SetBits(this.is_seamless_angle_change ? 1 : 0, 1);
            foreach (MoviePlayListFileMPLSPlayListPlayItemSelect_is_multi_angleMulti_clip_entriesAngle p in Loop_angle)
            {
                p.Mux(bw);
            }
        }

        public MoviePlayListFileMPLSPlayListPlayItemMulti_clip_entries()
        {
            // An empty array rather than null, so Mux on a new instance writes count 1 and no
            // entries.
            this.Loop_angle = new MoviePlayListFileMPLSPlayListPlayItemSelect_is_multi_angleMulti_clip_entriesAngle[0];
        }
    }

    [System.ComponentModel.TypeConverterAttribute(typeof(Muxer.ObjectEditorAttributes.PropertySorter))]
    public class MoviePlayListFileMPLSPlayListPlayItemSelect_is_multi_angleMulti_clip_entriesAngle : Muxer.ObjectEditorAttributes.FilterablePropertyBase, IMuxer
    {
        private string clip_Information_file_nameField;
        [PropertyOrder(10)]
        public string Clip_Information_file_name
        {
            get
            {
                return this.clip_Information_file_nameField;
            }

            set
            {
                // A name that is not exactly five characters is rejected before assignment, so the
                // field keeps its old value; a null value fails on Length first.
                if (value.Length != 5)
                {
                    throw new ArgumentOutOfRangeException("value", "Length != 5");
                }
                this.clip_Information_file_nameField = value;
            }
        }

        /// <summary>
        /// Read-only and fixed by the constructor, so the editor cannot change it and XmlSerializer
        /// skips it.
        /// </summary>
        private string clip_codec_identifierField;

        [PropertyOrder(20)]
        public string Clip_codec_identifier
        {
            get
            {
                return this.clip_codec_identifierField;
            }
        }

        private byte ref_to_STC_idField;

        [PropertyOrder(30)]
        public byte ref_to_STC_id
        {
            get
            {
                return this.ref_to_STC_idField;
            }

            set
            {
                this.ref_to_STC_idField = value;
            }
        }

        public void Mux(MyBitWriter bw)
        {
            // Name, codec identifier and STC reference are written in that order, with no count or
            // separator added by this method.
            bw.WriteASCIIString(this.Clip_Information_file_name);
            bw.WriteASCIIString(this.Clip_codec_identifier);
            bw.SetBits(this.ref_to_STC_id, 8);
        }

        public MoviePlayListFileMPLSPlayListPlayItemSelect_is_multi_angleMulti_clip_entriesAngle()
        {
            // The fields are assigned directly, bypassing the setter, and the default name already
            // meets its five-character rule.
            this.clip_Information_file_nameField = "00000";
            this.clip_codec_identifierField = "M2TS";
        }
    }
}
