using System;
using System.Xml.Serialization;

namespace Scenarist.AuthoringDBFile.AssetBlock
{
    /// <summary>
    /// Класс, описывающий MLPStreamInfo.
    /// </summary>
    public class MLPStreamInfoType
    {
        /// <summary>
        /// Пути на файлы для первичного и вторичного внутренних потоков.
        /// </summary>
        public SubMLPFilePathsType SubMLPFilePaths;

        public int SubSamplingFrequencyCode;

        public int SubNumberOfSubStreams;

        public int SubChannelAssignmentCode;
    }

    /// <summary>
    /// Класс, описывающий ац3.
    /// </summary>
    public class SubStreamInfoType
    {
        public int SubFrameSize;

        public int SubAcmod;

        public int SubChannelMap;
    }

    /// <summary>
    /// Класс, описывающий AC3Info.
    /// </summary>
    public class AC3InfoType
    {
        public int sample_rate_code;

        public int acmod;

        public int bsid;

        public int bit_rate_code;

        public int bsmod;

        public int full_svc;

        public int dsurmod;

        public int lfeon;

        public int langcod;

        public int langcod2;

        public int frame_size_code;

        public int numchannels;

        public int mainid;

        public int asvcflag;

        public bool textcode;

        public string text;

        public int ac3SampleOffsetPTS;

        public int tcHeaderSize;

        public MLPStreamInfoType MLPStreamInfo;

        public SubStreamInfoType SubStreamInfo;
    }

    /// <summary>
    /// Класс, описывающий DTSHDInfoType.
    /// </summary>
    public class DTSHDInfoType
    {
        public uint ExSamplingFrequency;

        public int ExNumberOfChannels;

        public int ExChannelArrangement;

        public int ExtensionAssignment1;

        public int ExtensionAssignment2;
    }

    /// <summary>
    /// Класс, описывающий DTSInfo.
    /// </summary>
    public class DTSInfoType
    {
        public int NumberOfPCMSampleBlocks;

        public int ChannelArrangement;

        public int LowFrequencyEffectsFlag;

        public bool IsUsedCoreEXTAudio;

        public int CoreEXTAudioType;

        public int CoreEXTChannelArrangement;

        public int CoreEXTSamplingFrequency;

        public DTSHDInfoType DTSHDInfo;
    }

    /// <summary>
    /// Класс, описывающий WaveInfo.
    /// </summary>
    public class WaveInfoType
    {
        public int BitsPerSample;

        public int ChannelAssignment;
    }

    /// <summary>
    /// Класс, элемент типа Audio_.
    /// </summary>
    public class AudioAsset
    {
        #region MainProperties

        /// <summary>
        /// ID ресурса.
        /// </summary>
        [XmlAttribute]
        public int ID;

        /// <summary>
        /// Flags attribute for this element.
        /// </summary>
        [XmlAttribute]
        public int EncodeType;              // Audio type

        /// <summary>
        /// Update flag attribute for this element.
        /// </summary>
        [XmlAttribute]
        public bool UpdateFlag;

        /// <summary>
        /// FilePath attribute for this element.
        /// </summary>
        public string FilePath;

        /// <summary>
        /// Name attribute for this element.
        /// </summary>
        public string Name;                 // Track Name

        /// <summary>
        /// Parent id attribute for this element.
        /// </summary>
        public int ParentFolderID;

        /// <summary>
        /// Is file virtual?
        /// </summary>
        public bool IsVirtual;              // This value only used by BD Scenarist SE.

        /// <summary>
        /// Size of file in bytes.
        /// </summary>
        public ulong FileSize;

        /// <summary>
        /// File time and data.
        /// </summary>
        public string FileTime;

        /// <summary>
        /// Was the ES-AUDIO mapped when encoded.
        /// </summary>
        public bool IsCreateAUMap;          // DTS - MapInfo, MLP - AU MAP

        /// <summary>
        /// Bit rate.
        /// </summary>
        public uint BitRate;

        /// <summary>
        /// Frame rate.
        /// </summary>
        public int FrameRate;

        /// <summary>
        /// Fixed start time.
        /// </summary>
        public uint DataStartTime;          // Not used

        /// <summary>
        /// Sampling frequency.
        /// </summary>
        public int SamplingFrequency;           // Not used

        /// <summary>
        /// ISRC.
        /// </summary>
        public ISRCType ISRC;                   // Not used

        /// <summary>
        /// Number of channels.
        /// </summary>
        public int NumOfChannel;                // Not used

        /// <summary>
        /// Language code.
        /// </summary>
        public string LanguageCode;             // Not used

        /// <summary>
        /// Duration of the track.
        /// </summary>
        public ulong Duration;          // This value is only for TextAudio encoding by Speech Synthesizer.

        /// <summary>
        /// Bitstream file path.
        /// </summary>
        public string EsFilePath;

        /// <summary>
        /// Unit duration.
        /// </summary>
        public string UnitDuration;

        #endregion

        #region AdditionalProperties

        /// <summary>
        /// ID клипа, к которому относится данный аудиопоток.
        /// </summary>
        [XmlIgnore]
        public int m_clipID;

        /// <summary>
        /// PID данного аудиопотока в клипе.
        /// </summary>
        [XmlIgnore]
        public int m_PID;

        /// <summary>
        /// Смещение аудио от видео.
        /// </summary>
        [XmlIgnore]
        public ulong OffsetFromVideo;

        /// <summary>
        /// Имя файла ресурса.
        /// </summary>
        [XmlIgnore]
        public string FileName;

        /// <summary>
        /// Частота дискретизации.
        /// </summary>
        [XmlIgnore]
        public int sampling_frequency;

        #endregion

        #region CodecInfo

        public AC3InfoType AC3Info;

        public DTSInfoType DTSInfo;

        public WaveInfoType WaveInfo;

        #endregion

        #region Class constructor methods

        /// <summary>
        /// Конструктор в традициях проекта.
        /// </summary>
        public AudioAsset()
        {
            ParentFolderID = -1;
        }

        #endregion
    }
}
