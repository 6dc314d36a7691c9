/*
 * Holds the audio asset list that XmlSerializer reads and writes as repeated Audio elements. It
 * offers lookups by clip and PID, by ID or by name, plus a setter that edits only the last entry.
 * Each lookup returns the first match, and a null list gives -1 or null.
 */
using Scenarist.AuthoringDBFile;
using System.IO;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

namespace Scenarist.AuthoringDBFile.AssetBlock
{
	public class AudioInfoType
	{
		[XmlElement("Audio")]
		public AudioAsset[] Audio;
		/// <summary>
		/// Acts only on the last array element; with a null or empty array it does nothing.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetParentFolder(int folderID)
		{
			if (this.Audio == null)
			{
				return;
			}
			if (this.Audio.Length == 0)
			{
				return;
			}
			this.Audio[this.Audio.Length - 1].ParentFolderID = folderID;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Insert(string audioFileName, string[] audioFiles, int ID, int clipID, int PID, string language, ulong offsetFromVideo)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public int GetAssetIndex(int clipID, int PID)
		{
			if (this.Audio == null)
			{
				return -1;
			}
			for (int i = 0; i < this.Audio.Length; i++)
			{
				if (this.Audio[i].m_clipID == clipID && this.Audio[i].m_PID == PID)
				{
					return i;
				}
			}
			return -1;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public AudioAsset GetAsset(int assetID)
		{
			if (this.Audio == null)
			{
				return null;
			}
			for (int i = 0; i < this.Audio.Length; i++)
			{
				if (this.Audio[i].ID == assetID)
				{
					return this.Audio[i];
				}
			}
			return null;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public AudioAsset GetAsset(string audioName)
		{
			if (this.Audio == null)
			{
				return null;
			}
			for (int i = 0; i < this.Audio.Length; i++)
			{
				// Stripping two extensions lets a Name such as "clip.a.b" match "clip"; the
				// comparison is case-sensitive.
				if (Path.GetFileNameWithoutExtension(Path.GetFileNameWithoutExtension(this.Audio[i].Name)) == audioName)
				{
					return this.Audio[i];
				}
			}
			return null;
		}
	}
}
