/*
 * Value-type records for asset and descriptor settings, laid out for XmlSerializer.
 * Attribute-marked fields such as IDs and update flags go into XML attributes and the rest into
 * child elements. Array fields tagged XmlElement serialize as repeated elements without a wrapper.
 * No behavior lives here, and the defaults are zero, false and null.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using Scenarist.AuthoringDBFile.FileRecords;
namespace Scenarist.AuthoringDBFile.AssetBlock
{
    //
    // macro Scenarist.Editor.AssetBlock.AVCTimingAndHRDDescriptorType
    //
    public struct AVCTimingAndHRDDescriptorType
    {
        public Boolean HRDManagementValidFlag;
        public Boolean PictureAndTimingInfoPreset;
        /// <summary>
        /// The leading underscore is needed because C# identifiers cannot start with a digit, and
        /// the XML element name keeps it.
        /// </summary>
        public Boolean _90kHzFlag;
        public Int32 _N;
        public Int32 _K;
        public Int32 NumUnitsInTick;
        public Boolean FixedFrameRateFlag;
        public Boolean TemporalPOCFlag;
        public Boolean PictureToDisplayConversionFlag;
    }
    //
    // macro Scenarist.Editor.AssetBlock.AVCVideoDescriptorType
    //
    public struct AVCVideoDescriptorType
    {
        public Int32 ProfileIDC;
        public Int32 LevelIDC;
        public Boolean ConstraintSet0Flag;
        public Boolean ConstraintSet1Flag;
        public Boolean ConstraintSet2Flag;
        public Int32 AVCCompatibleFlags;
        public Boolean AVCStillPresent;
        public Boolean AVD24HourPictureFlag;
    }
    //
    // macro Scenarist.Editor.AssetBlock.BackColorType
    //
    public struct BackColorType
    {
        /// <summary>
        /// All five fields are attributes, so one BackColor entry is a single element with no child
        /// content.
        /// </summary>
        [XmlAttribute]
        public Int32 EntryID;
        [XmlAttribute]
        public Int32 Y;
        [XmlAttribute]
        public Int32 Cr;
        [XmlAttribute]
        public Int32 Cb;
        [XmlAttribute]
        public Int32 T;
    }
    //
    // macro Scenarist.Editor.AssetBlock.ClosedCaptionType
    //
    public struct ClosedCaptionType
    {
        public String Language;
        public Boolean CCType;
        public Boolean line21Number;
        public Int32 CaptionServiceNumber;
        public Boolean EasyReader;
        public Boolean WideAspectRatio;
    }
    //
    // macro Scenarist.Editor.AssetBlock.DataTimeType
    //
    public struct DataTimeType
    {
        /// <summary>
        /// Timecode parts are separate ints; nothing here keeps minutes, seconds or frames within
        /// range.
        /// </summary>
        public Int32 Hours;
        public Int32 Minutes;
        public Int32 Seconds;
        public Int32 Frames;
    }
    //
    // macro Scenarist.Editor.AssetBlock.DialogPresentationIDList
    //
    public struct DialogPresentationIDList
    {
        /// <summary>
        /// Repeated DialogPresentationIDRef elements, one per ID; EpochIDRef and SubMLPFilePath
        /// below follow the same pattern.
        /// </summary>
        [XmlElement("DialogPresentationIDRef")]
        public Int32[] DialogPresentationIDRef;
    }
    //
    // macro Scenarist.Editor.AssetBlock.EpochIDListType
    //
    public struct EpochIDListType
    {
        [XmlElement("EpochIDRef")]
        public Int32[] EpochIDRef;
    }
    //
    // macro Scenarist.Editor.AssetBlock.EsFilePathListType
    //
    public struct EsFilePathListType
    {
        /// <summary>
        /// A single path string, serialized as one EsFilePath element.
        /// </summary>
        public String EsFilePath;
    }
    //
    // macro Scenarist.Editor.AssetBlock.FontAsset
    //
    public struct FontAsset
    {
        /// <summary>
        /// ID, EncodeType and UpdateFlag become attributes, and the file fields below become
        /// elements.
        /// </summary>
        [XmlAttribute]
        public Int32 ID;
        [XmlAttribute]
        public Int32 EncodeType;
        [XmlAttribute]
        public Boolean UpdateFlag;
        public String FilePath;
        public String Name;
        public Int32 ParentFolderID;
        public Boolean IsVirtual;
        /// <summary>
        /// 64-bit, so sizes above 2 GiB fit; FileTime stays a string and is not parsed here.
        /// </summary>
        public Int64 FileSize;
        public String FileTime;
        public String FontName;
        public Int32 FontFileNameID;
    }
    //
    // macro Scenarist.Editor.AssetBlock.SoundAsset
    //
    public struct SoundAsset
    {
        /// <summary>
        /// Carries both ID and SoundID attributes, which are serialized independently.
        /// </summary>
        [XmlAttribute]
        public Int32 ID;
        [XmlAttribute]
        public Int32 SoundID;
        [XmlAttribute]
        public Int32 EncodeType;
        [XmlAttribute]
        public Boolean UpdateFlag;
        public String FilePath;
        public String Name;
        public Int32 ParentFolderID;
        public Boolean IsVirtual;
        public Int64 FileSize;
        public String FileTime;
        public Int32 Channel;
        public Int32 SamplingRate;
        public Int32 BitsPerSample;
        /// <summary>
        /// DataOffset and DataSize are 32-bit, unlike the 64-bit FileSize above.
        /// </summary>
        public Int32 DataOffset;
        public Int32 DataSize;
    }
    //
    // macro Scenarist.Editor.AssetBlock.SubMLPFilePathsType
    //
    public struct SubMLPFilePathsType
    {
        [XmlElement("SubMLPFilePath")]
        public String[] SubMLPFilePath;
    }
}
