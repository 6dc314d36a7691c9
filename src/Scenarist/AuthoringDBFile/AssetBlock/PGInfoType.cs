/*
 * Defines the PG asset record and its list, serialized as repeated PG elements. Each Set method
 * writes fields of the last array entry only and does nothing on a null or empty array, so it
 * affects whichever asset sits at the end. Lookups scan from index 0 and return the first match by
 * clip and PID, by ID, or by name with two extensions stripped.
 */
using System.IO;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

namespace Scenarist.AuthoringDBFile.AssetBlock
{
	public class PGAsset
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
		public ulong FileSize;
		public string FileTime;
		public bool IsCreateAUMap;
		public string LanguageCode;
		public int VideoWidth;
		public int VideoHeight;
		public int VideoFrameRate;
		public bool VideoDrop;
		public ISRCType ISRC;
		public EpochIDListType EpochIDList;
		public int APInterval;
		public BackColorInfoType BackColorInfo;
		public int FirstEpochCompositionState;
		public bool NonDisplayChildrenFlag;
		public ulong StartTime;
		public ulong EndTime;
		public BatchImportInfoType BatchImportInfo;
		/// <summary>
		/// XmlSerializer skips these four fields, so a loaded asset has 0 or null in them until
		/// SetPIDClipParams or other code fills them.
		/// </summary>
		[XmlIgnore]
		public int m_clipID;
		[XmlIgnore]
		public int m_PID;
		[XmlIgnore]
		public uint OffsetFromVideo;
		[XmlIgnore]
		public string BDNXMLFileName;
		/// <summary>
		/// Runs during deserialization as well, so the default state value, BackColorInfo object
		/// and language code remain for any element the XML leaves out.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public PGAsset()
		{
			this.FirstEpochCompositionState = 128;
			this.BackColorInfo = new BackColorInfoType();
			this.LanguageCode = "ja";
		}
	}
	public class PGInfoType
	{
		[XmlElement("PG")]
		public PGAsset[] PG;
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Insert(string PESFileName, int ID, bool isVirtual, string language, uint offsetFromVideo)
		{
		}
		/// <summary>
		/// Marks the last asset with NonDisplayChildrenFlag and gives it a fresh BatchImportInfo
		/// whose three times are all 0, replacing any existing one.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetOnlyMUI()
		{
			if (this.PG == null)
			{
				return;
			}
			if (this.PG.Length == 0)
			{
				return;
			}
			this.PG[this.PG.Length - 1].NonDisplayChildrenFlag = true;
			this.PG[this.PG.Length - 1].BatchImportInfo = new BatchImportInfoType();
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetParameters(int videoWidth, int videoHeight, int videoFrameRate)
		{
			if (this.PG == null)
			{
				return;
			}
			if (this.PG.Length == 0)
			{
				return;
			}
			this.PG[this.PG.Length - 1].VideoHeight = videoHeight;
			this.PG[this.PG.Length - 1].VideoWidth = videoWidth;
			this.PG[this.PG.Length - 1].VideoFrameRate = videoFrameRate;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetParentFolder(int parentFolderID)
		{
			if (this.PG == null)
			{
				return;
			}
			if (this.PG.Length == 0)
			{
				return;
			}
			this.PG[this.PG.Length - 1].ParentFolderID = parentFolderID;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetTimesInterval(ulong startPTS, ulong endPTS)
		{
			if (this.PG == null)
			{
				return;
			}
			if (this.PG.Length == 0)
			{
				return;
			}
			this.PG[this.PG.Length - 1].StartTime = startPTS;
			this.PG[this.PG.Length - 1].EndTime = endPTS;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddEpoch(int epochID)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetPIDClipParams(int clipID, int PID, string BDNXMLFileName)
		{
			if (this.PG == null)
			{
				return;
			}
			if (this.PG.Length == 0)
			{
				return;
			}
			this.PG[this.PG.Length - 1].m_clipID = clipID;
			this.PG[this.PG.Length - 1].m_PID = PID;
			this.PG[this.PG.Length - 1].BDNXMLFileName = BDNXMLFileName;
		}
		/// <summary>
		/// Compares the XmlIgnore fields, so on a freshly loaded non-empty list each entry reads
		/// clip 0 and PID 0, and (0, 0) yields index 0. A result of -1 means no match or a null
		/// array.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public int GetAssetIndex(int clipID, int PID)
		{
			if (this.PG == null)
			{
				return -1;
			}
			for (int i = 0; i < this.PG.Length; i++)
			{
				if (this.PG[i].m_clipID == clipID && this.PG[i].m_PID == PID)
				{
					return i;
				}
			}
			return -1;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public PGAsset GetAsset(int assetID)
		{
			if (this.PG == null)
			{
				return null;
			}
			for (int i = 0; i < this.PG.Length; i++)
			{
				if (this.PG[i].ID == assetID)
				{
					return this.PG[i];
				}
			}
			return null;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public PGAsset GetAsset(string name)
		{
			if (this.PG == null)
			{
				return null;
			}
			for (int i = 0; i < this.PG.Length; i++)
			{
				// A Name such as "sub.a.b" becomes "sub" before an ordinal, case-sensitive
				// comparison; a null element in the array throws.
				if (Path.GetFileNameWithoutExtension(Path.GetFileNameWithoutExtension(this.PG[i].Name)) == name)
				{
					return this.PG[i];
				}
			}
			return null;
		}
	}
}
