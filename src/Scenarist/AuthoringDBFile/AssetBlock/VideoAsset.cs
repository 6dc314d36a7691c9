/*
 * Describes one video asset: serialized metadata, in-memory fields that XmlIgnore excludes, and
 * per-codec parameter objects.
 */
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

namespace Scenarist.AuthoringDBFile.AssetBlock
{
	public class VideoAsset
	{
		[XmlAttribute]
		public int ID;
		[XmlAttribute]
		public int EncodeType;
		[XmlAttribute]
		public bool UpdateFlag;
		public string FilePath;
		public string Name;
		public int ParentFolderID;
		public bool IsVirtual;
		public long FileSize;
		public string FileTime;
		public bool IsCreateAUMap;
		public int VideoFormat;
		public int HorizontalSize;
		public int VerticalSize;
		public DataTimeType DataStartTime;
		public DataTimeType DataEndTime;
		public long NumOfFrames;
		public bool IsDropFrames;
		public int AspectRatio;
		public long BitRate;
		public int FrameRate;
		public string MUIFile;
		public ISRCType ISRC;
		public bool bClosedCaptionInsertFlg;
		public ClosedCaptionType ClosedCaption;
		public int VideoType;
		/// <summary>
		/// XmlSerializer neither writes nor reads the XmlIgnore fields below. After loading they
		/// hold 0 or null until code sets them, so lookups such as GetAssetIndex see clip 0 and PID
		/// 0 until then.
		/// </summary>
		[XmlIgnore]
		public int m_clipID;
		[XmlIgnore]
		public int m_PID;
		[XmlIgnore]
		public ulong m_duration;
		[XmlIgnore]
		public ulong m_PTSDuration;
		[XmlIgnore]
		public ulong m_PTSVideoFileTimeStamp;
		[XmlIgnore]
		public Muxer.ClipInfo.StreamCodingInfo.FrameRate m_frameRate;
		[XmlIgnore]
		public ulong OffsetFromVideo;
		[XmlIgnore]
		public ulong VideoFileTimeStamp;
		[XmlIgnore]
		public string FileName;
		/// <summary>
		/// These fields are serialized again even though they follow the ignored block, and
		/// XmlSerializer writes no element for a null codec object.
		/// </summary>
		public EsFilePathListType EsFilePathList;
		public bool MultiEsFlag;
		public MPEG2InfoType MPEG2Info;
		public MPEG4AVCInfoType MPEG4AVCInfo;
		public VC1InfoType VC1Info;
		public MVCDataEntryInfoType MVCDataEntryInfo;
		public MVCDepViewInfoType MVCDepViewInfo;
	}
}
