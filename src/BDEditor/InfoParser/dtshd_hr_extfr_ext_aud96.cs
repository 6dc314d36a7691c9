/*
 * Describes an audio asset that has an extension substream and extension audio, again as read-only
 * string properties for a property-grid style view. It repeats the ten core properties of dtshd_hr
 * with the same names, labels and order numbers, yet derives straight from AudioInfoProper. A
 * dtshd_hr reference therefore cannot hold it, and a change to one class has to be copied to the
 * other by hand. The remaining properties fall into two more categories: Extension Audio, at order
 * numbers 214 to 216, and Extension substream, at 220 to 252.
 */
using System;
using System.ComponentModel;
using Muxer.ObjectEditorAttributes;

namespace BDEditor.InfoParser
{
    [TypeConverter(typeof(PropertySorter))]
    public class dtshd_hr_extfr_ext_aud96 : AudioInfoProper
    {
        /// <summary>
        /// Backs the property named Type, which shows as Extension Assigment. It is separate from
        /// assetType, which backs Type1 in the Asset group.
        /// </summary>
        private string extensionAssignment;
        private string filePath;
        private string fileSize;
        private string extFrequency;
        private string extChannels;
        private string channelArrangement;
        /// <summary>
        /// The mask text is kept apart from the arrangement text in channelArrangement. The caller
        /// fills the two independently, and nothing here keeps them consistent.
        /// </summary>
        private string channelArrangementMask;
        private string framesCount;
        private string lowFrequencyEffect;
        private string assetType;
        private string format;
        /// <summary>
        /// The extension audio values (extAudio, extAudioFormat, extAudioChannels,
        /// extAudioFrequency) form their own category, distinct from the extension substream values
        /// extFrequency and extChannels.
        /// </summary>
        private string extAudio;
        private string extAudioFormat;
        private string extAudioChannels;
        private string extType;
        private string esFlag;
        private string pcmResolution;
        private string samples;
        private string frameLength;
        private string extAudioFrequency;

        /// <summary>
        /// As in dtshd_hr, ReadOnly(true) affects only designer editing; the public setters accept
        /// any string from code.
        /// </summary>
        [Category("Properties")]
        [PropertyOrder(25)]
        [Description("")]
        [DisplayName("PCM Resolution")]
        [ReadOnly(true)]
        public string PCM
        {
            get { return this.pcmResolution; }
            set { this.pcmResolution = value; }
        }

        /// <summary>
        /// ES has 65 and LFE has 60, so by number LFE ranks before ES even though ES is declared
        /// first.
        /// </summary>
        [ReadOnly(true)]
        [Description("")]
        [DisplayName("ES Flag")]
        [Category("Properties")]
        [PropertyOrder(65)]
        public string ES
        {
            get { return this.esFlag; }
            set { this.esFlag = value; }
        }

        [Category("Properties")]
        [Description("")]
        [ReadOnly(true)]
        [DisplayName("Low Frequency Effect Flag")]
        [PropertyOrder(60)]
        public string LFE
        {
            get { return this.lowFrequencyEffect; }
            set { this.lowFrequencyEffect = value; }
        }

        [Description("")]
        [DisplayName("Frames Count")]
        [Category("Properties")]
        [ReadOnly(true)]
        [PropertyOrder(70)]
        public string FR_cnt
        {
            get { return this.framesCount; }
            set { this.framesCount = value; }
        }

        [DisplayName("Samples")]
        [ReadOnly(true)]
        [Description("")]
        [PropertyOrder(71)]
        [Category("Properties")]
        public string Samples
        {
            get { return this.samples; }
            set { this.samples = value; }
        }

        [DisplayName("Frame Lenght")]
        [ReadOnly(true)]
        [Description("")]
        [PropertyOrder(72)]
        [Category("Properties")]
        public string FR_l
        {
            get { return this.frameLength; }
            set { this.frameLength = value; }
        }

        [Description("")]
        [DisplayName("Type")]
        [ReadOnly(true)]
        [PropertyOrder(80)]
        [Category("Asset")]
        public string Type1
        {
            get { return this.assetType; }
            set { this.assetType = value; }
        }

        [DisplayName("Format")]
        [ReadOnly(true)]
        [PropertyOrder(90)]
        [Category("Asset")]
        [Description("")]
        public string Format
        {
            get { return this.format; }
            set { this.format = value; }
        }

        [ReadOnly(true)]
        [DisplayName("File Path")]
        [PropertyOrder(100)]
        [Category("Asset")]
        [Description("")]
        public string Path
        {
            get { return this.filePath; }
            set { this.filePath = value; }
        }

        [ReadOnly(true)]
        [PropertyOrder(110)]
        [Description("")]
        [Category("Asset")]
        [DisplayName("File Size")]
        public string Size
        {
            get { return this.fileSize; }
            set { this.fileSize = value; }
        }

        /// <summary>
        /// The property named Type holds the extension assignment, not the asset type. Reflection
        /// or binding by the name Type reaches this value, while the label Type in the Asset group
        /// belongs to Type1.
        /// </summary>
        [DisplayName("Extension Assigment")]
        [PropertyOrder(220)]
        [Category("Extension substream")]
        [Description("")]
        [ReadOnly(true)]
        public string Type
        {
            get { return this.extensionAssignment; }
            set { this.extensionAssignment = value; }
        }

        /// <summary>
        /// Extension substream numbers run 220, 225, 230, 240, 250, 252, leaving gaps between
        /// entries; Ch_arr_mask at 252 comes right after Ch_arr at 250.
        /// </summary>
        [Description("")]
        [ReadOnly(true)]
        [Category("Extension substream")]
        [DisplayName("Extension type")]
        [PropertyOrder(225)]
        public string Ext_Type
        {
            get { return this.extType; }
            set { this.extType = value; }
        }

        [Description("")]
        [DisplayName("Sampling Frequency (Extension Substream)")]
        [Category("Extension substream")]
        [PropertyOrder(230)]
        [ReadOnly(true)]
        public string Ext_freq
        {
            get { return this.extFrequency; }
            set { this.extFrequency = value; }
        }

        [DisplayName("Number Of Channels (Extension Substream)")]
        [ReadOnly(true)]
        [Description("")]
        [Category("Extension substream")]
        [PropertyOrder(240)]
        public string Ext_ch
        {
            get { return this.extChannels; }
            set { this.extChannels = value; }
        }

        [DisplayName("Channel Arrangement (Extension Substream)")]
        [ReadOnly(true)]
        [PropertyOrder(250)]
        [Category("Extension substream")]
        [Description("")]
        public string Ch_arr
        {
            get { return this.channelArrangement; }
            set { this.channelArrangement = value; }
        }

        [Description("")]
        [DisplayName("Channel Arrangement Mask (Extension Substream)")]
        [Category("Extension substream")]
        [ReadOnly(true)]
        [PropertyOrder(252)]
        public string Ch_arr_mask
        {
            get { return this.channelArrangementMask; }
            set { this.channelArrangementMask = value; }
        }

        /// <summary>
        /// Extension Audio entries are numbered 214 to 216, below the Extension substream block
        /// (220 and up). By number this group therefore comes first, even though it is declared
        /// after that block.
        /// </summary>
        [DisplayName("Enable Extension Audio")]
        [ReadOnly(true)]
        [PropertyOrder(214)]
        [Category("Extension Audio")]
        [Description("")]
        public string Ext_aud
        {
            get { return this.extAudio; }
            set { this.extAudio = value; }
        }

        [DisplayName("Extension Audio Type")]
        [ReadOnly(true)]
        [PropertyOrder(215)]
        [Category("Extension Audio")]
        [Description("")]
        public string Ext_aud_format
        {
            get { return this.extAudioFormat; }
            set { this.extAudioFormat = value; }
        }

        [Category("Extension Audio")]
        [PropertyOrder(216)]
        [ReadOnly(true)]
        [DisplayName("Number Of Channels (Extension Audio)")]
        [Description("")]
        public string Ext_aud_ch2
        {
            get { return this.extAudioChannels; }
            set { this.extAudioChannels = value; }
        }

        /// <summary>
        /// This entry shares order number 216 with Ext_aud_ch2, so the numbers alone do not decide
        /// which of the two is listed first.
        /// </summary>
        [PropertyOrder(216)]
        [ReadOnly(true)]
        [DisplayName("Sampling Frequency (Extension Audio)")]
        [Category("Extension Audio")]
        [Description("")]
        public string Ext_aud_fr2
        {
            get { return this.extAudioFrequency; }
            set { this.extAudioFrequency = value; }
        }

    }

}
