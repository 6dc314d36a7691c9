/*
 * Defines the TextST record and its list, serialized as repeated TextST elements. Connect and
 * SetPIDClipParams change only the last entry and do nothing on a null or empty array.
 * GetAssetIndex scans from index 0 for the first clip and PID match.
 */
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

namespace Scenarist.AuthoringDBFile.AssetBlock
{
	public class TextSTAsset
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
		public int DialogStyleIDRef;
		public int CharactorCode;
		public DialogPresentationIDList DialogPresentationIDList;
		public BackColorInfoType BackColorInfo;
		[XmlIgnore]
		public int m_clipID;
		[XmlIgnore]
		public int m_PID;
	}
	public class TextSTInfoType
	{
		[XmlElement("TextST")]
		public TextSTAsset[] TextST;
		/// <summary>
		/// Sets the style ID and appends the presentation ID, creating an empty array first if none
		/// exists. Array.Resize copies into an array one longer, so [3, 5] with 7 becomes [3, 5,
		/// 7]. Repeated calls with the same ID add duplicates.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Connect(int dialogStyleID, int dialogPresentationID)
		{
			if (this.TextST == null)
			{
				return;
			}
			if (this.TextST.Length == 0)
			{
				return;
			}
			this.TextST[this.TextST.Length - 1].DialogStyleIDRef = dialogStyleID;
			if (this.TextST[this.TextST.Length - 1].DialogPresentationIDList.DialogPresentationIDRef == null)
			{
				this.TextST[this.TextST.Length - 1].DialogPresentationIDList.DialogPresentationIDRef = new int[0];
			}
			System.Array.Resize<int>(ref this.TextST[this.TextST.Length - 1].DialogPresentationIDList.DialogPresentationIDRef, this.TextST[this.TextST.Length - 1].DialogPresentationIDList.DialogPresentationIDRef.Length + 1);
			this.TextST[this.TextST.Length - 1].DialogPresentationIDList.DialogPresentationIDRef[this.TextST[this.TextST.Length - 1].DialogPresentationIDList.DialogPresentationIDRef.Length - 1] = dialogPresentationID;
		}
		/// <summary>
		/// m_clipID and m_PID are not serialized, so after loading every entry has 0 for both until
		/// SetPIDClipParams sets them. A result of -1 means no match or a null array.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public int GetAssetIndex(int clipID, int PID)
		{
			if (this.TextST == null)
			{
				return -1;
			}
			for (int i = 0; i < this.TextST.Length; i++)
			{
				if (this.TextST[i].m_clipID == clipID && this.TextST[i].m_PID == PID)
				{
					return i;
				}
			}
			return -1;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetPIDClipParams(int clipID, int PID)
		{
			if (this.TextST == null)
			{
				return;
			}
			if (this.TextST.Length == 0)
			{
				return;
			}
			this.TextST[this.TextST.Length - 1].m_clipID = clipID;
			this.TextST[this.TextST.Length - 1].m_PID = PID;
		}
	}
}
