/*
 * Stores descriptive values for one audio stream as plain strings. Each value is exposed through a
 * public property whose System.ComponentModel attributes give it a display label, a Category group
 * and a read-only flag for a property-grid style editor. Every getter returns its backing field
 * and every setter stores the value unchanged. Nothing is parsed, validated or converted here, so
 * the code that fills the object decides the text that is shown.
 */
using System;
using System.ComponentModel;
using Muxer.ObjectEditorAttributes;

namespace BDEditor.InfoParser
{
    /// <summary>
    /// Editors built on TypeDescriptor, such as a PropertyGrid, use the converter named here when
    /// they build the property list, so this class's list goes through PropertySorter instead of
    /// the default converter.
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    public class dtshd_ma_extfr_ext_aud : AudioInfoProper
    {
        /// <summary>
        /// _type backs the property named Type, which the editor labels "Extension Assigment" under
        /// "Extension substream". It is a separate value from _type1, which is the one shown with
        /// the label "Type".
        /// </summary>
        private string _type;

        private string _extFreq;

        private string _extCh;

        private string _chArr;

        /// <summary>
        /// File size is kept as text, so its units and formatting are whatever the filling code
        /// wrote; nothing here can add or compare sizes.
        /// </summary>
        private string _size;

        private string _path;

        private string _extAudCh2;

        private string _extAud;

        private string _extAudFormat;

        private string _pcm;

        private string _es;

        private string _lfe;

        /// <summary>
        /// Frame count, samples and frame length are three independent strings. Setting one never
        /// updates the others, so the filling code must keep them consistent.
        /// </summary>
        private string _frameCount;

        private string _samples;

        private string _frameLength;

        private string _format;

        private string _type1;

        private string _chArrMask;
        /// <summary>
        /// ReadOnly(true) only stops the editor from changing the value. The public setter still
        /// accepts assignments, which is how the object gets filled, and the empty Description
        /// leaves the editor's help text blank.
        /// </summary>
        [DisplayName("PCM Resolution")]
        [PropertyOrder(25)]
        [Description("")]
        [ReadOnly(true)]
        [Category("Properties")]
        public string PCM
        {
            get
            {
                return _pcm;
            }
            set
            {
                _pcm = value;
            }
        }
        /// <summary>
        /// ES has PropertyOrder 65 while LFE, declared below it, has 60, so the position in the
        /// source says nothing about the order numbers handed to the sorter.
        /// </summary>
        [ReadOnly(true)]
        [Description("")]
        [DisplayName("ES Flag")]
        [Category("Properties")]
        [PropertyOrder(65)]
        public string ES
        {
            get
            {
                return _es;
            }
            set
            {
                _es = value;
            }
        }
        [PropertyOrder(60)]
        [ReadOnly(true)]
        [DisplayName("Low Frequency Effect Flag")]
        [Category("Properties")]
        [Description("")]
        public string LFE
        {
            get
            {
                return _lfe;
            }
            set
            {
                _lfe = value;
            }
        }
        /// <summary>
        /// Frames count, samples and frame length use the consecutive numbers 70, 71 and 72, so
        /// another property cannot take a number between them without renumbering.
        /// </summary>
        [ReadOnly(true)]
        [Category("Properties")]
        [PropertyOrder(70)]
        [Description("")]
        [DisplayName("Frames Count")]
        public string FR_cnt
        {
            get
            {
                return _frameCount;
            }
            set
            {
                _frameCount = value;
            }
        }
        [Category("Properties")]
        [ReadOnly(true)]
        [Description("")]
        [DisplayName("Samples")]
        [PropertyOrder(71)]
        public string Samples
        {
            get
            {
                return _samples;
            }
            set
            {
                _samples = value;
            }
        }
        [PropertyOrder(72)]
        [ReadOnly(true)]
        [DisplayName("Frame Lenght")]
        [Category("Properties")]
        [Description("")]
        public string FR_l
        {
            get
            {
                return _frameLength;
            }
            set
            {
                _frameLength = value;
            }
        }
        /// <summary>
        /// The editor labels this property "Type", while the property actually named Type appears
        /// under "Extension substream" with another label. The Asset group steps by ten, from 80
        /// through 110, which leaves free numbers for new entries.
        /// </summary>
        [Category("Asset")]
        [ReadOnly(true)]
        [DisplayName("Type")]
        [Description("")]
        [PropertyOrder(80)]
        public string Type1
        {
            get
            {
                return _type1;
            }
            set
            {
                _type1 = value;
            }
        }
        [Description("")]
        [ReadOnly(true)]
        [DisplayName("Format")]
        [Category("Asset")]
        [PropertyOrder(90)]
        public string Format
        {
            get
            {
                return _format;
            }
            set
            {
                _format = value;
            }
        }
        [ReadOnly(true)]
        [DisplayName("File Path")]
        [Category("Asset")]
        [PropertyOrder(100)]
        [Description("")]
        public string Path
        {
            get
            {
                return _path;
            }
            set
            {
                _path = value;
            }
        }
        [Category("Asset")]
        [Description("")]
        [DisplayName("File Size")]
        [ReadOnly(true)]
        [PropertyOrder(110)]
        public string Size
        {
            get
            {
                return _size;
            }
            set
            {
                _size = value;
            }
        }
        [ReadOnly(true)]
        [PropertyOrder(220)]
        [Description("")]
        [DisplayName("Extension Assigment")]
        [Category("Extension substream")]
        public string Type
        {
            get
            {
                return _type;
            }
            set
            {
                _type = value;
            }
        }
        /// <summary>
        /// Sampling frequency is stored as text, so no unit conversion or range check happens, and
        /// an unset value stays null.
        /// </summary>
        [PropertyOrder(230)]
        [Category("Extension substream")]
        [DisplayName("Sampling Frequency (Extension Substream)")]
        [ReadOnly(true)]
        [Description("")]
        public string Ext_freq
        {
            get
            {
                return _extFreq;
            }
            set
            {
                _extFreq = value;
            }
        }
        [PropertyOrder(240)]
        [ReadOnly(true)]
        [Category("Extension substream")]
        [DisplayName("Number Of Channels (Extension Substream)")]
        [Description("")]
        public string Ext_ch
        {
            get
            {
                return _extCh;
            }
            set
            {
                _extCh = value;
            }
        }
        [ReadOnly(true)]
        [PropertyOrder(250)]
        [Description("")]
        [Category("Extension substream")]
        [DisplayName("Channel Arrangement (Extension Substream)")]
        public string Ch_arr
        {
            get
            {
                return _chArr;
            }
            set
            {
                _chArr = value;
            }
        }
        [Description("")]
        [PropertyOrder(252)]
        [Category("Extension substream")]
        [ReadOnly(true)]
        [DisplayName("Channel Arrangement Mask (Extension Substream)")]
        public string Ch_arr_mask
        {
            get
            {
                return _chArrMask;
            }
            set
            {
                _chArrMask = value;
            }
        }
        /// <summary>
        /// This enable flag is a string rather than a bool, so the editor shows the stored text
        /// instead of a True/False choice. The Extension Audio group uses 214 to 216, which is
        /// lower than the Extension substream numbers 220 to 252 declared above it.
        /// </summary>
        [DisplayName("Enable Extension Audio")]
        [Description("")]
        [PropertyOrder(214)]
        [ReadOnly(true)]
        [Category("Extension Audio")]
        public string Ext_aud
        {
            get
            {
                return _extAud;
            }
            set
            {
                _extAud = value;
            }
        }
        [Category("Extension Audio")]
        [Description("")]
        [PropertyOrder(215)]
        [DisplayName("Extension Audio Type")]
        [ReadOnly(true)]
        public string Ext_aud_format
        {
            get
            {
                return _extAudFormat;
            }
            set
            {
                _extAudFormat = value;
            }
        }
        [Category("Extension Audio")]
        [DisplayName("Number Of Channels (Extension Audio)")]
        [PropertyOrder(216)]
        [ReadOnly(true)]
        [Description("")]
        public string Ext_aud_ch2
        {
            get
            {
                return _extAudCh2;
            }
            set
            {
                _extAudCh2 = value;
            }
        }
        /// <summary>
        /// Leaves every field null, so values arrive only through the setters after construction.
        /// </summary>
        public dtshd_ma_extfr_ext_aud() { }
    }
}
