/*
 * Holds the description of one audio stream as plain text properties for display in a
 * property-grid style editor. Each property pairs a string backing field with attributes that set
 * its label, group, position number and read-only state. Nothing here parses or checks input: the
 * code that fills the object decides the text, and any property left unset returns null.
 * dtshd_hr_mux derives from this class and adds container details on top.
 */
using System;
using System.ComponentModel;
using Muxer.ObjectEditorAttributes;

namespace BDEditor.InfoParser
{
    /// <summary>
    /// PropertySorter is attached as the type converter, so tools that go through TypeDescriptor
    /// use it for this type; the PropertyOrder numbers below are set for it to work with.
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    public class dtshd_hr : AudioInfoProper
    {
        private string filePath;
        private string fileSize;
        private string framesCount;
        private string lowFrequencyEffect;
        private string assetType;
        private string format;
        private string esFlag;
        private string pcmResolution;
        private string frameLength;
        private string samples;

        /// <summary>
        /// ReadOnly(true) only blocks editing through designer tools such as a property grid; the
        /// public setter still lets code assign any string, including null.
        /// </summary>
        [Description("")]
        [DisplayName("PCM Resolution")]
        [ReadOnly(true)]
        [PropertyOrder(25)]
        [Category("Properties")]
        public string PCM
        {
            get { return this.pcmResolution; }
            set { this.pcmResolution = value; }
        }

        [Description("")]
        [Category("Properties")]
        [PropertyOrder(65)]
        [DisplayName("ES Flag")]
        [ReadOnly(true)]
        public string ES
        {
            get { return this.esFlag; }
            set { this.esFlag = value; }
        }

        /// <summary>
        /// The sequence comes from the PropertyOrder numbers, not from declaration order: LFE has
        /// 60 and so ranks ahead of ES (65), although it is declared after ES.
        /// </summary>
        [ReadOnly(true)]
        [Description("")]
        [DisplayName("Low Frequency Effect Flag")]
        [Category("Properties")]
        [PropertyOrder(60)]
        public string LFE
        {
            get { return this.lowFrequencyEffect; }
            set { this.lowFrequencyEffect = value; }
        }

        [ReadOnly(true)]
        [PropertyOrder(70)]
        [Category("Properties")]
        [Description("")]
        [DisplayName("Frames Count")]
        public string FR_cnt
        {
            get { return this.framesCount; }
            set { this.framesCount = value; }
        }

        [PropertyOrder(71)]
        [Category("Properties")]
        [Description("")]
        [DisplayName("Samples")]
        [ReadOnly(true)]
        public string Samples
        {
            get { return this.samples; }
            set { this.samples = value; }
        }

        [Category("Properties")]
        [Description("")]
        [DisplayName("Frame Lenght")]
        [ReadOnly(true)]
        [PropertyOrder(72)]
        public string FR_l
        {
            get { return this.frameLength; }
            set { this.frameLength = value; }
        }

        /// <summary>
        /// The property is named Type1 and shows as Type. The Asset group is numbered 80 to 110,
        /// which puts every Asset entry after every Properties entry (25 to 72).
        /// </summary>
        [Description("")]
        [Category("Asset")]
        [PropertyOrder(80)]
        [ReadOnly(true)]
        [DisplayName("Type")]
        public string Type1
        {
            get { return this.assetType; }
            set { this.assetType = value; }
        }

        [ReadOnly(true)]
        [DisplayName("Format")]
        [Category("Asset")]
        [PropertyOrder(90)]
        [Description("")]
        public string Format
        {
            get { return this.format; }
            set { this.format = value; }
        }

        [Category("Asset")]
        [PropertyOrder(100)]
        [DisplayName("File Path")]
        [ReadOnly(true)]
        [Description("")]
        public string Path
        {
            get { return this.filePath; }
            set { this.filePath = value; }
        }

        [ReadOnly(true)]
        [DisplayName("File Size")]
        [PropertyOrder(110)]
        [Category("Asset")]
        [Description("")]
        public string Size
        {
            get { return this.fileSize; }
            set { this.fileSize = value; }
        }

    }
}
