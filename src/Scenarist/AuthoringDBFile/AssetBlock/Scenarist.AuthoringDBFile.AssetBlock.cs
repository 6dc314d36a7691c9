/*
 * Keeps the per-kind asset lists of an authoring database and builds lookups over them.
 * StillImageInfoType is filled one image at a time: Insert appends an entry, and the Set* methods
 * change only the last entry, so they must run after the Insert for that image and before the next
 * one. Images are matched by hash to find duplicates, by menu PNG file name to read their size and
 * link an original image ID, and by object ID to recover their IDs. Asset_BlockType creates each
 * list, searches the video, audio, PG, IG and TextST lists by clip and PID, and lists names in a
 * TreeView.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Web.Security;
using System.Windows.Forms;
using System.Xml.Serialization;
using Scenarist.AuthoringDBFile.AACSInfoBlock;
using Scenarist.AuthoringDBFile.ClipInfoBlock;
using Scenarist.AuthoringDBFile.PGIGTextSTBlock;
using Scenarist.AuthoringDBFile.ScenarioInfo;
using Scenarist.AuthoringDBFile.SubPathBlock;
using Scenarist.AuthoringDBFile.SubPlayItemBlock;
using Scenarist.AuthoringDBFile.UOmasktableBlock;
using Scenarist5.AuthoringDBFile;
using STM;

namespace Scenarist.AuthoringDBFile.AssetBlock;

public class StillImageInfoType
{
	[XmlElement("StillImage")]
	public StillImageAsset[] StillImage;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Insert(string fileName, int objectID, int ID, bool ignoreODSInfo)
	{
		if (StillImage == null)
		{
			StillImage = new StillImageAsset[0];
		}
		// The array grows by one per call, so the new image is always the last element, which the
		// Set* methods rely on.
		Array.Resize(ref StillImage, StillImage.Length + 1);
		StillImage[StillImage.Length - 1] = new StillImageAsset(ID);
		// Without ODS info the entry gets EncodeType 12 and ParentFolderID -1 instead of an
		// OdsInfoType; SetFilePosition writes into OdsInfo, so it needs an entry inserted with
		// ignoreODSInfo false.
		if (!ignoreODSInfo)
		{
			StillImage[StillImage.Length - 1].OdsInfo = new OdsInfoType();
		}
		else
		{
			StillImage[StillImage.Length - 1].EncodeType = 12;
		}
		if (ignoreODSInfo)
		{
			StillImage[StillImage.Length - 1].ParentFolderID = -1;
		}
		StillImage[StillImage.Length - 1].FilePath = fileName;
		// The size stays 0 until SetImageFileSize is called for this entry.
		StillImage[StillImage.Length - 1].FileSize = 0u;
		DateTime creationTime = File.GetCreationTime(fileName);
		// The creation time is formatted with a named culture with user overrides off, so the text
		// does not depend on the machine's regional settings.
		DateTimeFormatInfo dateTimeFormat = new CultureInfo(ProtectedStrings.Get(2524), useUserOverride: false).DateTimeFormat;
		StillImage[StillImage.Length - 1].FileTime = creationTime.ToString(dateTimeFormat);
		StillImage[StillImage.Length - 1].ObjectID = objectID;
		// The name ends with the new list length, so the third image inserted gets the prefix
		// followed by 3.
		StillImage[StillImage.Length - 1].Name = ProtectedStrings.Get(2538) + StillImage.Length;
		// This starting hash is computed from the ID text, not the file contents; SetHash can
		// replace it.
		string hash = FormsAuthentication.HashPasswordForStoringInConfigFile(ID.ToString(), ProtectedStrings.Get(2564));
		StillImage[StillImage.Length - 1].Hash = hash;
	}

	/// <summary>
	/// True only when an entry with a different ID has the same hash, so an entry does not match
	/// itself.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool IsInObjects(int ID, string hash)
	{
		if (StillImage == null)
		{
			return false;
		}
		for (int i = 0; i < StillImage.Length; i++)
		{
			if (StillImage[i].Hash == hash && StillImage[i].ID != ID)
			{
				return true;
			}
		}
		return false;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void GetImageSizeAndSetID(string imageFileName, int OrigID, Scenarist5.AuthoringDBFile.AuthoringDBFile XML, out int width, out int height)
	{
		width = 0;
		height = 0;
		if (StillImage == null || StillImage.Length == 0)
		{
			return;
		}
		// Searches from the end, so the most recently added entry with a matching PNG name wins;
		// only the file-name part is compared, case-insensitively. With no match, width and height
		// stay 0.
		for (int num = StillImage.Length - 1; num >= 0; num--)
		{
			if (StillImage[num].MenuPNGFileName != null && Path.GetFileName(imageFileName.ToLower()) == Path.GetFileName(StillImage[num].MenuPNGFileName).ToLower())
			{
				width = StillImage[num].ImageWidth;
				height = StillImage[num].ImageHeight;
				if (StillImage[num].OdsInfo != null)
				{
					// An entry already linked to an original image is not overwritten: a copy is
					// inserted right after it and linked instead.
					if (StillImage[num].OdsInfo.OrigImageID != 0)
					{
						Array.Resize(ref StillImage, StillImage.Length + 1);
						// Shifts every element after num up one slot: with [A, B, C] and a match
						// at index 1 the array becomes [A, B, copy of B, copy of C], and index
						// num+1 is the new entry.
						for (int num2 = StillImage.Length - 1; num2 > num; num2--)
						{
							StillImage[num2] = StillImage[num2 - 1].GetCopy();
						}
						// GetIDCount(true) also advances the database's ID counter, so that
						// counter does not hand out the copy's ID again.
						StillImage[num + 1].ID = XML.GetIDCount(true);
						StillImage[num + 1].OdsInfo.OrigImageID = OrigID;
						StillImage[num + 1].Name += ProtectedStrings.Get(2576);
					}
					else
					{
						StillImage[num].OdsInfo.OrigImageID = OrigID;
					}
				}
				break;
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetFilePosition(uint offset, uint length)
	{
		if (StillImage != null && StillImage.Length != 0)
		{
			StillImage[StillImage.Length - 1].OdsInfo.DataOffset = offset;
			StillImage[StillImage.Length - 1].OdsInfo.DataLength = length;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetImageFileSize(long fileSize)
	{
		if (StillImage != null && StillImage.Length != 0)
		{
			StillImage[StillImage.Length - 1].FileSize = (uint)fileSize;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetImageFolder(int folderID)
	{
		if (StillImage != null && StillImage.Length != 0)
		{
			StillImage[StillImage.Length - 1].ParentFolderID = folderID;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetImageName(string imageName)
	{
		if (StillImage != null && StillImage.Length != 0)
		{
			StillImage[StillImage.Length - 1].Name = imageName;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool SetHash(string hash)
	{
		if (StillImage == null || StillImage.Length == 0)
		{
			return true;
		}
		// The hash is stored before the check, so it is kept even when false is returned; false
		// means another image has the same hash, and an empty list returns true.
		StillImage[StillImage.Length - 1].Hash = hash;
		if (IsInObjects(StillImage[StillImage.Length - 1].ID, hash))
		{
			return false;
		}
		return true;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetImageSize(int width, int height)
	{
		if (StillImage != null && StillImage.Length != 0)
		{
			StillImage[StillImage.Length - 1].ImageWidth = width;
			StillImage[StillImage.Length - 1].ImageHeight = height;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetImageMenuPNG(string PNGFileName)
	{
		if (StillImage != null && StillImage.Length != 0)
		{
			StillImage[StillImage.Length - 1].MenuPNGFileName = PNGFileName;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ClearStillsIDs()
	{
		if (StillImage == null || StillImage.Length == 0)
		{
			return;
		}
		for (int i = 0; i < StillImage.Length; i++)
		{
			// -1 is the same value GetObjectID writes when it erases a match and returns when
			// nothing matches.
			StillImage[i].ObjectID = -1;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public int GetObjectID(int objectID, bool eraseIDInfo)
	{
		if (StillImage == null)
		{
			return -1;
		}
		for (int i = 0; i < StillImage.Length; i++)
		{
			// Returns the ID of the first entry with this object ID; erasing sets that entry's
			// ObjectID to -1, so a later call with the same object ID finds the next entry
			// carrying it.
			if (StillImage[i].ObjectID == objectID)
			{
				int result = StillImage[i].ID;
				if (eraseIDInfo)
				{
					StillImage[i].ObjectID = -1;
				}
				return result;
			}
		}
		return -1;
	}
}
public class SoundInfoType
{
	[XmlElement("Sound")]
	public SoundAsset[] Sound;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public SoundInfoType()
	{
		Sound = new SoundAsset[0];
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public int GetSoundID(int soundID)
	{
		if (Sound == null)
		{
			return -1;
		}
		// An empty list gives 0, while a null list or no match gives -1.
		if (Sound.Length == 0)
		{
			return 0;
		}
		for (int i = 0; i < Sound.Length; i++)
		{
			if (Sound[i].SoundID == soundID)
			{
				return Sound[i].ID;
			}
		}
		return -1;
	}
}
public class FontInfoType
{
	[XmlElement("Font")]
	public FontAsset[] Font;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Insert(string fileName, int ID, string fontName)
	{
	}
}
public class Asset_BlockType
{
	public AudioInfoType AudioInfo;

	public VideoInfoType VideoInfo;

	public PGInfoType PGInfo;

	public IGInfoType IGInfo;

	public TextSTInfoType TextSTInfo;

	public StillImageInfoType StillImageInfo;

	public SoundInfoType SoundInfo;

	public FontInfoType FontInfo;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public Asset_BlockType()
	{
		VideoInfo = new VideoInfoType();
		StillImageInfo = new StillImageInfoType();
		AudioInfo = new AudioInfoType();
		PGInfo = new PGInfoType();
		IGInfo = new IGInfoType();
		SoundInfo = new SoundInfoType();
		TextSTInfo = new TextSTInfoType();
		FontInfo = new FontInfoType();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public int GetAssetID(int clipID, int PID)
	{
		// Lists are tried in the order video, audio, PG, IG, TextST, and the first hit wins; still
		// images, sounds and fonts are not searched.
		int num = -1;
		if (VideoInfo != null)
		{
			num = VideoInfo.GetAssetIndex(clipID, PID);
			if (num != -1)
			{
				return VideoInfo.Video[num].ID;
			}
		}
		if (AudioInfo != null)
		{
			num = AudioInfo.GetAssetIndex(clipID, PID);
			if (num != -1)
			{
				return AudioInfo.Audio[num].ID;
			}
		}
		// PGInfo, IGInfo and TextSTInfo are dereferenced without a null check.
		if (PGInfo.PG != null)
		{
			num = PGInfo.GetAssetIndex(clipID, PID);
			if (num != -1)
			{
				return PGInfo.PG[num].ID;
			}
		}
		if (IGInfo.IG != null)
		{
			num = IGInfo.GetAssetIndex(clipID, PID);
			if (num != -1)
			{
				return IGInfo.IG[num].ID;
			}
		}
		if (TextSTInfo.TextST != null)
		{
			num = TextSTInfo.GetAssetIndex(clipID, PID);
			if (num != -1)
			{
				return TextSTInfo.TextST[num].ID;
			}
		}
		return -1;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ToTree(TreeView tree)
	{
		// Adds one flat node per video, audio, PG and IG asset to the tree's root, after any nodes
		// already there, each kind with its own image index; TextST assets get no node.
		if (VideoInfo != null && VideoInfo.Video != null)
		{
			for (int i = 0; i < VideoInfo.Video.Length; i++)
			{
				TreeNode treeNode = new TreeNode();
				treeNode.Text = VideoInfo.Video[i].Name;
				treeNode.ImageIndex = 1;
				treeNode.SelectedImageIndex = 1;
				tree.Nodes.Add(treeNode);
			}
		}
		if (AudioInfo != null && AudioInfo.Audio != null)
		{
			for (int j = 0; j < AudioInfo.Audio.Length; j++)
			{
				TreeNode treeNode2 = new TreeNode();
				treeNode2.Text = AudioInfo.Audio[j].Name;
				treeNode2.ImageIndex = 2;
				treeNode2.SelectedImageIndex = 2;
				tree.Nodes.Add(treeNode2);
			}
		}
		if (PGInfo.PG != null)
		{
			for (int k = 0; k < PGInfo.PG.Length; k++)
			{
				TreeNode treeNode3 = new TreeNode();
				treeNode3.Text = PGInfo.PG[k].Name;
				treeNode3.ImageIndex = 0;
				treeNode3.SelectedImageIndex = 0;
				tree.Nodes.Add(treeNode3);
			}
		}
		if (IGInfo.IG == null)
		{
			return;
		}
		for (int l = 0; l < IGInfo.IG.Length; l++)
		{
			TreeNode treeNode4 = new TreeNode();
			treeNode4.Text = IGInfo.IG[l].Name;
			treeNode4.ImageIndex = 10;
			treeNode4.SelectedImageIndex = 10;
			tree.Nodes.Add(treeNode4);
		}
	}
}
