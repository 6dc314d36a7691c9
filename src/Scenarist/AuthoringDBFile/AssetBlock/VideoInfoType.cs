/*
 * Holds the video asset list, serialized as repeated Video elements. It offers a setter that edits
 * only the last entry and lookups that return the first match by clip and PID, by ID, or by name.
 * A null or empty array yields -1 or null.
 */
using Scenarist.AuthoringDBFile;
using System.IO;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
namespace Scenarist.AuthoringDBFile.AssetBlock
{
	public class VideoInfoType
	{
		[XmlElement("Video")]
		public VideoAsset[] Video;
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Insert(string videoFileName, int ID, int clipID, int PID, ulong offsetFromVideo)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetParentFolder(int folderID)
		{
			if (this.Video == null)
			{
				return;
			}
			if (this.Video.Length == 0)
			{
				return;
			}
			this.Video[this.Video.Length - 1].ParentFolderID = folderID;
		}
		/// <summary>
		/// Matches the non-serialized m_clipID and m_PID, so both read 0 on loaded entries until
		/// they are set.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public int GetAssetIndex(int clipID, int PID)
		{
			if (this.Video == null)
			{
				return -1;
			}
			for (int i = 0; i < this.Video.Length; i++)
			{
				if (this.Video[i].m_clipID == clipID && this.Video[i].m_PID == PID)
				{
					return i;
				}
			}
			return -1;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public VideoAsset GetAsset(int ID)
		{
			if (this.Video == null)
			{
				return null;
			}
			if (this.Video.Length == 0)
			{
				return null;
			}
			for (int i = 0; i < this.Video.Length; i++)
			{
				if (this.Video[i].ID == ID)
				{
					return this.Video[i];
				}
			}
			return null;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public VideoAsset GetAsset(string name)
		{
			if (this.Video == null)
			{
				return null;
			}
			if (this.Video.Length == 0)
			{
				return null;
			}
			for (int i = 0; i < this.Video.Length; i++)
			{
				// Two strips turn "main.a.b" into "main", while a name with one extension loses
				// just that one; the comparison is case-sensitive.
				if (Path.GetFileNameWithoutExtension(Path.GetFileNameWithoutExtension(this.Video[i].Name)) == name)
				{
					return this.Video[i];
				}
			}
			return null;
		}
	}
}
