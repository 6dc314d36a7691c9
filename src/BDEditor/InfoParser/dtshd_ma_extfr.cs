namespace BDEditor.InfoParser
{
    using System.ComponentModel;
    using System.Resources;

    using Muxer.ObjectEditorAttributes;

    /// <summary> 
    /// ES + 2.0 MA AudioInfo, Audio MA (EXT Substream) Information 
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    public class dtshd_ma_extfr : AudioInfoProper
    {
        /// <summary>
        /// Extension Substream Assigment
        /// </summary>
        [PropertyOrder(220)]
        [DisplayName("Extension Assigment")]
        [Description("")]
        [Category(@"Extension substream")]
        [ReadOnly(true)]
        public string Type { get; set; }

        /// <summary>
        /// Extension Substream Frequency
        /// </summary>
        [PropertyOrder(230)]
        [DisplayName("Sampling Frequency (Extension Substream)")]
        [Description("")]
        [Category(@"Extension substream")]
        [ReadOnly(true)]
        public string Ext_freq { get; set; }

        /// <summary>
        /// Number of channels audio in Exstension Substream (Primary + additional)
        /// </summary>
        [PropertyOrder(240)]
        [DisplayName("Number Of Channels (Extension Substream)")]
        [Description("")]
        [Category(@"Extension substream")]
        [ReadOnly(true)]
        public string Ext_ch { get; set; }

        /// <summary>
        /// Audio Channel Setup like 1+1, LR, LR+LsRs+C
        /// </summary>
        [PropertyOrder(250)]
        [DisplayName("Channel Arrangement (Extension Substream)")]
        [Description("")]
        [Category(@"Extension substream")]
        [ReadOnly(true)]
        public string Ch_arr { get; set; }

        /// <summary>
        /// Audio Channel Mask
        /// </summary>
        [PropertyOrder(252)]
        [DisplayName("Channel Arrangement Mask (Extension Substream)")]
        [Description("")]
        [Category(@"Extension substream")]
        [ReadOnly(true)]
        public string Ch_arr_mask { get; set; }

        /// <summary>
        /// LFE Status 
        /// </summary>
        [PropertyOrder(60)]
        [DisplayName("Low Frequency Effect Flag")]
        [Description("")]
        [Category(@"Properties")]
        [ReadOnly(true)]
        public string LFE { get; set; }

        /// <summary>
        /// Extended surround status
        /// </summary>
        [PropertyOrder(65)]
        [DisplayName("ES Flag")]
        [Description("")]
        [Category(@"Properties")]
        [ReadOnly(true)]
        public string ES { get; set; }

        /// <summary>
        /// Frames count
        /// </summary>
        [PropertyOrder(70)]
        [DisplayName("Frames Count")]
        [Description("")]
        [Category(@"Properties")]
        [ReadOnly(true)]
        public string FR_cnt { get; set; }

        /// <summary>
        /// Samples at audio stream
        /// </summary>
        [PropertyOrder(71)]
        [DisplayName("Samples")]
        [Description("")]
        [Category(@"Properties")]
        [ReadOnly(true)]
        public string Samples { get; set; }

        /// <summary>
        /// Frame size
        /// </summary>
        [PropertyOrder(72)]
        [DisplayName("Frame Lenght")]
        [Description("")]
        [Category(@"Properties")]
        [ReadOnly(true)]
        public string FR_l { get; set; }

        /// <summary>
        /// Codec type
        /// </summary>
        [PropertyOrder(80)]
        [DisplayName("Type")]
        [Description("")]
        [Category(@"Asset")]
        [ReadOnly(true)]
        public string Type1 { get; set; }

        /// <summary>
        /// stream format
        /// </summary>
        [PropertyOrder(90)]
        [DisplayName("Format")]
        [Description("")]
        [Category(@"Asset")]
        [ReadOnly(true)]
        public string Format { get; set; }

        #region File

        /// <summary>
        /// full path +filename for stream is uses
        /// </summary>
        [PropertyOrder(100)]
        [DisplayName("File Path")]
        [Description("")]
        [Category(@"Asset")]
        [ReadOnly(true)]
        public string Path { get; set; }

        /// <summary>
        /// stream or container file size (if different streams inside container)
        /// </summary>
        [PropertyOrder(110)]
        [DisplayName("File Size")]
        [Description("")]
        [Category(@"Asset")]
        [ReadOnly(true)]
        public string Size { get; set; }
        #endregion
        /// <summary>
        /// PCM Audio resolution mask, Hi-Res Header maybe inside
        /// </summary>
        [PropertyOrder(25)] [DisplayName("PCM Resolution")] [Description("")] [Category("Properties")] [ReadOnly(true)] public string PCM { get; set; }
    }

    /// <summary>
    /// WAV Audio Info, WAW-atrributes + PID file in M2TS
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    public class wav_info_mux : wav_info
    {
        /// <summary>
        /// M2TS File Name
        /// </summary>
        [PropertyOrder(180)]
        [DisplayName("M2TS FileName")]
        [Description("")]
        [Category(@"Asset")]
        [ReadOnly(true)]
        public string M2TSFileName { get; set; }
        /// <summary>
        /// Stream PID in M2TS file
        /// </summary>
        [PropertyOrder(190)]
        [DisplayName("PID in M2TS")]
        [Description("")]
        [Category(@"Asset")]
        [ReadOnly(true)]
        public int PID { get; set; }

    }

    /// <summary>
    /// Properties for part of Audio File Info Class
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    public class wav_info : LanguageBaseProper
    {
        #region Wav properties

        /// <summary>
        /// wav AVG Bitrate
        /// </summary>
        [PropertyOrder(10)]
        [DisplayName("Bit Rate")]
        [Description("")]
        [Category(@"Properties")]
        [ReadOnly(true)]
        public string Bitrate { get; set; }

        /// <summary>
        /// Bits per Sample value
        /// </summary>
        [PropertyOrder(20)]
        [DisplayName("Bits Per Sample")]
        [Description("")]
        [Category(@"Properties")]
        [ReadOnly(true)]
        public string Quantization { get; set; }

        /// <summary>
        /// Number of audio channels
        /// </summary>
        [PropertyOrder(30)]
        [DisplayName("Number Of Channels")]
        [Description("")]
        [Category(@"Properties")]
        [ReadOnly(true)]
        public string System { get; set; }

        /// <summary>
        /// Frames rate
        /// </summary>
        [PropertyOrder(35)]
        [DisplayName("Frame Rate")]
        [Description("")]
        [Category(@"Properties")]
        [ReadOnly(true)]
        public string Framerate { get; set; }

        /// <summary>
        /// Total duration
        /// </summary>
        [PropertyOrder(40)]
        [DisplayName("Duration")]
        [Description("")]
        [Category(@"Properties")]
        [ReadOnly(true)]
        public string Duration { get; set; }

        /// <summary>
        /// Channels (XX.Y)
        /// </summary>
        [PropertyOrder(50)]
        [DisplayName("Channel Assigment")]
        [Description("")]
        [Category(@"Properties")]
        [ReadOnly(true)]
        public string Channels { get; set; }

        /// <summary>
        /// Sample rate in file
        /// </summary>
        [PropertyOrder(60)]
        [DisplayName("Sampling Frequency")]
        [Description("")]
        [Category(@"Properties")]
        [ReadOnly(true)]
        public string Sample_rate { get; set; }

        /// <summary>
        /// Availbility for LFE
        /// </summary>
        [PropertyOrder(70)]
        [DisplayName("Low Frequency Effect ")]
        [Description("")]
        [Category(@"Properties")]
        [ReadOnly(true)]
        public string LFE { get; set; }

        /// <summary>
        /// Average bytes per second
        /// </summary>
        [PropertyOrder(80)]
        [DisplayName("Avg bytes per sec")]
        [Description("")]
        [Category(@"Properties")]
        [ReadOnly(true)]
        public string Avg_bytes { get; set; }

        /// <summary>
        /// Count of samples
        /// </summary>
        [PropertyOrder(90)]
        [DisplayName("Samples")]
        [Description("")]
        [Category(@"Properties")]
        [ReadOnly(true)]
        public string Samples { get; set; }

        /// <summary>
        /// Frames count
        /// </summary>
        [PropertyOrder(100)]
        [DisplayName("Frames count")]
        [Description("")]
        [Category(@"Properties")]
        [ReadOnly(true)]
        public string FR_cnt { get; set; }

        /// <summary>
        /// Codec Type
        /// </summary>
        [PropertyOrder(110)]
        [DisplayName("Type")]
        [Description("")]
        [Category(@"Asset")]
        [ReadOnly(true)]
        public string Type { get; set; }

        /// <summary>
        /// Codec Format
        /// </summary>
        [PropertyOrder(120)]
        [DisplayName("Format")]
        [Description("")]
        [Category(@"Asset")]
        [ReadOnly(true)]
        public string Format { get; set; }

        #region File

        /// <summary>
        /// Full path + filename
        /// </summary>
        [PropertyOrder(130)]
        [DisplayName("File Path")]
        [Description("")]
        [Category(@"Asset")]
        [ReadOnly(true)]
        public string Path { get; set; }

        /// <summary>
        /// File size
        /// </summary>
        [PropertyOrder(140)]
        [DisplayName("File Size")]
        [Description("")]
        [Category(@"Asset")]
        [ReadOnly(true)]
        public string Size { get; set; }

        #endregion
        #endregion
    }

    /// <summary>
    /// AC3/E-AC3(Type 1/Type 2) AudioInfo, AC3, E-AC3 Information
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    public class ec3_info_mux : ec3_info
    {
        /// <summary>
        /// M2TS File Name
        /// </summary>
        [PropertyOrder(180)]
        [DisplayName("M2TS FileName")]
        [Description("")]
        [Category(@"Asset")]
        [ReadOnly(true)]
        public string M2TSFileName { get; set; }
        /// <summary>
        /// Stream PID in M2TS file
        /// </summary>
        [PropertyOrder(190)]
        [DisplayName("PID in M2TS")]
        [Description("")]
        [Category(@"Asset")]
        [ReadOnly(true)]
        public int PID { get; set; }
    }
}
