/*
 * Defines the IG asset record and its list, which XmlSerializer writes as repeated IG elements.
 * Each Set method fills fields of the last entry only. It therefore applies to whichever asset
 * sits at the end of the array, and it does nothing while the array is null or empty. Lookups scan
 * from index 0 and return the first match by clip and PID, by ID, or by file path ignoring case.
 */
using System;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

namespace Scenarist.AuthoringDBFile.AssetBlock
{
	public class IGAsset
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
		public string ImportFilePath;
		public EpochIDListType EpochIDList;
		public int APInterval;
		public int BitRateAdjustment;
		public BackColorInfoType BackColorInfo;
		/// <summary>
		/// XmlSerializer neither writes nor reads fields marked XmlIgnore, so after loading they
		/// keep their defaults (0 or null) until SetPIDClipParams or other code sets them.
		/// </summary>
		[XmlIgnore]
		public int m_clipID;
		[XmlIgnore]
		public int m_PID;
		[XmlIgnore]
		public ulong m_startTimeToVideo;
		[XmlIgnore]
		public string DVDName;
		[XmlIgnore]
		public string FileName;
		/// <summary>
		/// Deserialization also runs this constructor, so these defaults stay for any element
		/// missing from the XML.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public IGAsset()
		{
			this.BackColorInfo = new BackColorInfoType();
			this.LanguageCode = "ja";
			this.BitRateAdjustment = 1;
		}
	}
	public class IGInfoType
	{
		[XmlElement("IG")]
		public IGAsset[] IG;
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Insert(string IESFileName, int ID, bool isVirtual, string language, ulong startTimePTS)
		{
		}
		/// <summary>
		/// With several assets, only the last gets these values; earlier entries keep theirs.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetParameters(int videoWidth, int videoHeight, int videoFrameRate)
		{
			if (this.IG == null)
			{
				return;
			}
			if (this.IG.Length == 0)
			{
				return;
			}
			this.IG[this.IG.Length - 1].VideoHeight = videoHeight;
			this.IG[this.IG.Length - 1].VideoWidth = videoWidth;
			this.IG[this.IG.Length - 1].VideoFrameRate = videoFrameRate;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetParentFolder(int parentFolderID)
		{
			if (this.IG == null)
			{
				return;
			}
			if (this.IG.Length == 0)
			{
				return;
			}
			this.IG[this.IG.Length - 1].ParentFolderID = parentFolderID;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetImportFilePath(string designerFileName)
		{
			if (this.IG == null)
			{
				return;
			}
			if (this.IG.Length == 0)
			{
				return;
			}
			this.IG[this.IG.Length - 1].ImportFilePath = designerFileName;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetIGName(string name)
		{
			if (this.IG == null)
			{
				return;
			}
			if (this.IG.Length == 0)
			{
				return;
			}
			this.IG[this.IG.Length - 1].Name = name;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddEpoch(int epochID)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetPIDClipParams(int clipID, int PID)
		{
			if (this.IG == null)
			{
				return;
			}
			if (this.IG.Length == 0)
			{
				return;
			}
			this.IG[this.IG.Length - 1].m_clipID = clipID;
			this.IG[this.IG.Length - 1].m_PID = PID;
		}
		/// <summary>
		/// Matches on the XmlIgnore fields, so on a freshly loaded non-empty list every entry has
		/// clip 0 and PID 0, and a lookup of (0, 0) returns index 0. It returns -1 if nothing
		/// matches.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public int GetAssetIndex(int clipID, int PID)
		{
			if (this.IG == null)
			{
				return -1;
			}
			for (int i = 0; i < this.IG.Length; i++)
			{
				if (this.IG[i].m_clipID == clipID && this.IG[i].m_PID == PID)
				{
					return i;
				}
			}
			return -1;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public IGAsset GetAsset(int ID)
		{
			if (this.IG == null)
			{
				return null;
			}
			if (this.IG.Length == 0)
			{
				return null;
			}
			for (int i = 0; i < this.IG.Length; i++)
			{
				if (this.IG[i].ID == ID)
				{
					return this.IG[i];
				}
			}
			return null;
		}
		/// <summary>
		/// ToLower on both sides makes the match case-insensitive. A null FilePath in any entry
		/// that is checked, or a null fileName, throws NullReferenceException.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public IGAsset GetAssetByFileName(string fileName)
		{
			if (this.IG == null)
			{
				return null;
			}
			if (this.IG.Length == 0)
			{
				return null;
			}
			for (int i = 0; i < this.IG.Length; i++)
			{
				if (this.IG[i].FilePath.ToLower() == fileName.ToLower())
				{
					return this.IG[i];
				}
			}
			return null;
		}
	}
}
