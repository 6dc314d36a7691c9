/*
 * Carries the same read-only string properties as dtshd_ma_extfr_ext_aud, with the same labels,
 * categories and order numbers. It adds Ext_aud_fr2, a sampling frequency for the extension audio
 * at order 217. The two classes each derive from AudioInfoProper rather than from one another, so
 * a property changed in one does not reach the other. Each accessor is a direct field read or
 * write, and dtshd_ma_extfr_ext_aud96_mux extends this class with the stream's location.
 */
using System;
using System.ComponentModel;
using Muxer.ObjectEditorAttributes;

namespace BDEditor.InfoParser
{
    /// <summary>
    /// The converter named here is what TypeDescriptor-based editors use to list these properties;
    /// the _mux subclass names the same converter on its own declaration.
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    public class dtshd_ma_extfr_ext_aud96 : AudioInfoProper
    {
        /// <summary>
        /// _type1 feeds the property labelled "Type" in Asset, while _type feeds the one labelled
        /// "Extension Assigment". Mixing them up swaps two unrelated displayed values.
        /// </summary>
        private string _type1;

        private string _es;

        private string _lfe;

        /// <summary>
        /// _frameCount, _samples and _frameLength are not tied together, and no setter derives one
        /// from the others.
        /// </summary>
        private string _frameCount;

        private string _samples;

        private string _frameLength;

        private string _size;

        private string _format;

        private string _path;

        private string _extAud;

        private string _extAudFormat;

        private string _extAudCh2;

        /// <summary>
        /// _extAudFr2 is the one field this class has beyond dtshd_ma_extfr_ext_aud, and it backs
        /// Ext_aud_fr2.
        /// </summary>
        private string _extAudFr2;

        private string _pcm;

        private string _extFreq;

        private string _extCh;

        private string _chArr;

        private string _chArrMask;

        private string _type;
        /// <summary>
        /// Resolution arrives as text, and any string is stored as given without a check that it is
        /// a number.
        /// </summary>
        [Category("Properties")]
        [PropertyOrder(25)]
        [Description("")]
        [ReadOnly(true)]
        [DisplayName("PCM Resolution")]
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
        [Category("Properties")]
        [DisplayName("ES Flag")]
        [ReadOnly(true)]
        [Description("")]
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
        /// <summary>
        /// LFE sits at order 60, ahead of ES at 65, even though ES is declared first here.
        /// </summary>
        [PropertyOrder(60)]
        [DisplayName("Low Frequency Effect Flag")]
        [ReadOnly(true)]
        [Description("")]
        [Category("Properties")]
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
        [DisplayName("Frames Count")]
        [ReadOnly(true)]
        [PropertyOrder(70)]
        [Description("")]
        [Category("Properties")]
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
        [ReadOnly(true)]
        [DisplayName("Samples")]
        [Description("")]
        [PropertyOrder(71)]
        [Category("Properties")]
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
        [Category("Properties")]
        [ReadOnly(true)]
        [DisplayName("Frame Lenght")]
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
        [DisplayName("Type")]
        [ReadOnly(true)]
        [Description("")]
        [Category("Asset")]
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
        [PropertyOrder(90)]
        [ReadOnly(true)]
        [DisplayName("Format")]
        [Description("")]
        [Category("Asset")]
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
        /// <summary>
        /// Nothing checks that the path exists or that it matches Size; both are whatever strings
        /// were assigned.
        /// </summary>
        [ReadOnly(true)]
        [Description("")]
        [PropertyOrder(100)]
        [Category("Asset")]
        [DisplayName("File Path")]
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
        [ReadOnly(true)]
        [PropertyOrder(110)]
        [DisplayName("File Size")]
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
        [DisplayName("Extension Assigment")]
        [Description("")]
        [Category("Extension substream")]
        [PropertyOrder(220)]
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
        [Category("Extension substream")]
        [ReadOnly(true)]
        [DisplayName("Sampling Frequency (Extension Substream)")]
        [Description("")]
        [PropertyOrder(230)]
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
        [Category("Extension substream")]
        [Description("")]
        [ReadOnly(true)]
        [PropertyOrder(240)]
        [DisplayName("Number Of Channels (Extension Substream)")]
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
        /// <summary>
        /// The arrangement and its mask, at orders 250 and 252, are separate strings, so changing
        /// one leaves the other as it was.
        /// </summary>
        [PropertyOrder(250)]
        [Description("")]
        [DisplayName("Channel Arrangement (Extension Substream)")]
        [ReadOnly(true)]
        [Category("Extension substream")]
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
        [ReadOnly(true)]
        [Description("")]
        [Category("Extension substream")]
        [PropertyOrder(252)]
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
        /// The enable flag is held as text. Ext_aud_format, Ext_aud_ch2 and Ext_aud_fr2 are not
        /// cleared or hidden when it reads as disabled, because no property looks at another.
        /// </summary>
        [PropertyOrder(214)]
        [DisplayName("Enable Extension Audio")]
        [Description("")]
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
        [PropertyOrder(215)]
        [Description("")]
        [DisplayName("Extension Audio Type")]
        [ReadOnly(true)]
        [Category("Extension Audio")]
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
        [PropertyOrder(216)]
        [ReadOnly(true)]
        [Description("")]
        [DisplayName("Number Of Channels (Extension Audio)")]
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
        /// Order 217 places this directly after the channel count at 216 and still below the
        /// Extension substream entries, which start at 220. ReadOnly(true) keeps it uneditable in
        /// the grid, while its setter stays usable from code.
        /// </summary>
        [Category("Extension Audio")]
        [DisplayName("Sampling Frequency (Extension Audio)")]
        [ReadOnly(true)]
        [Description("")]
        [PropertyOrder(217)]
        public string Ext_aud_fr2
        {
            get
            {
                return _extAudFr2;
            }
            set
            {
                _extAudFr2 = value;
            }
        }
        /// <summary>
        /// The parameterless constructor leaves every string null, and the _mux subclass calls it
        /// implicitly when it is constructed.
        /// </summary>
        public dtshd_ma_extfr_ext_aud96() { }
    }
}
