/*
 * Keeps a project's asset lists (folders, video, audio, PES and IES files) as XML-serialized
 * arrays and builds the WinForms tree that shows them. Each list grows or shrinks by copying into
 * a resized array. Any list may be null, and most methods check for that before reading it. An Add
 * method appends a new entry, and the matching Set...Muxed call then edits whatever entry is last,
 * so the two must run back to back. ToTree rebuilds the tree from the lists: folders first, nested
 * by parent ID, then files under their folder nodes, then top-level and child order rearranged
 * from each element's stored Index.
 */
using BDEditor.Options;
using BDEditor.Project.Element;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace BDEditor.Project.Data
{
	[Serializable]
	public class Assets
	{
		/// <summary>
		/// With XmlElement on an array, XmlSerializer writes each entry as its own repeated element
		/// directly under Assets, with no wrapper. When a saved project has no such elements, the
		/// field stays null after loading, which is why the lists are null-checked throughout.
		/// </summary>
		[XmlElement("Folder")]
		public BBFolder[] Folders;

		[XmlElement("VideoFile")]
		public VideoFile[] Video;

		[XmlElement("AudioFile")]
		public AudioFile[] Audio;

		[XmlElement("PESFile")]
		public PESFile[] PES;

		[XmlElement("IESFile")]
		public IESFile[] IES;

		/// <summary>
		/// Grows Folders by one and fills the new last slot. prjIndex receives that slot's
		/// position, which is the old length: adding to a list of three folders gives 3. A null
		/// list is first replaced by an empty one, so the first folder gets index 0.
		/// </summary>
		public BBFolder AddFolder(long ID, string name, out int prjIndex)
		{
			if (Folders == null)
			{
				this.Folders = new BBFolder[0];
			}
			checked
			{
				Array.Resize<BBFolder>(ref this.Folders, this.Folders.Length + 1);
				this.Folders[this.Folders.Length - 1] = new BBFolder();
				this.Folders[this.Folders.Length - 1].ID = ID;
				this.Folders[this.Folders.Length - 1].Name = name;
				prjIndex = this.Folders.Length - 1;
				return this.Folders[this.Folders.Length - 1];
			}
		}

		/// <summary>
		/// Unlike the Add methods, these Insert methods place an existing object at a chosen
		/// position. The cast to the list's element type throws InvalidCastException if the BBFile
		/// passed is of a different subtype.
		/// </summary>
		public void InsertFolder(BBFolder folder, int index)
		{
			BDEditor.Utils.ArrayUtils.Insert<BBFolder>(ref this.Folders, index, folder);
		}

		public void InsertVideo(BBFile asset, int index)
		{
			BDEditor.Utils.ArrayUtils.Insert<VideoFile>(ref this.Video, index, (VideoFile)asset);
		}

		public void InsertAudio(BBFile asset, int index)
		{
			BDEditor.Utils.ArrayUtils.Insert<AudioFile>(ref this.Audio, index, (AudioFile)asset);
		}

		public void InsertPES(BBFile asset, int index)
		{
			BDEditor.Utils.ArrayUtils.Insert<PESFile>(ref this.PES, index, (PESFile)asset);
		}

		public void InsertIES(BBFile asset, int index)
		{
			BDEditor.Utils.ArrayUtils.Insert<IESFile>(ref this.IES, index, (IESFile)asset);
		}

		/// <summary>
		/// Appends a PES entry marked PESIndep. The offset argument is stored as StartTime.
		/// FileSize is taken from the caller here, whereas AddAudio and AddVideo read it from disk.
		/// </summary>
		public PESFile AddPES(long ID, string name, string fileName, long fileSize, long folderID, long duration, long offset, string language)
		{
			checked
			{
				if (this.PES == null)
				{
					this.PES = new PESFile[0];
				}
				Array.Resize<PESFile>(ref this.PES, this.PES.Length + 1);
				this.PES[this.PES.Length - 1] = new PESFile();
				this.PES[this.PES.Length - 1].ID = ID;
				this.PES[this.PES.Length - 1].Name = name;
				this.PES[this.PES.Length - 1].FileName = fileName;
				this.PES[this.PES.Length - 1].FileSize = fileSize;
				this.PES[this.PES.Length - 1].FolderID = folderID;
				this.PES[this.PES.Length - 1].Language = language;
				this.PES[this.PES.Length - 1].Type = ElementType.PESIndep;
				this.PES[this.PES.Length - 1].Duration = duration;
				this.PES[this.PES.Length - 1].StartTime = offset;
				return this.PES[this.PES.Length - 1];
			}
		}

		public IESFile AddIES(long ID, string name, string fileName, long fileSize, long folderID, long duration, long offset, string language)
		{
			checked
			{
				if (this.IES == null)
				{
					this.IES = new IESFile[0];
				}
				Array.Resize<IESFile>(ref this.IES, this.IES.Length + 1);
				this.IES[this.IES.Length - 1] = new IESFile();
				this.IES[this.IES.Length - 1].ID = ID;
				this.IES[this.IES.Length - 1].Name = name;
				this.IES[this.IES.Length - 1].FileName = fileName;
				this.IES[this.IES.Length - 1].FileSize = fileSize;
				this.IES[this.IES.Length - 1].FolderID = folderID;
				this.IES[this.IES.Length - 1].Language = language;
				this.IES[this.IES.Length - 1].Type = ElementType.IESIndep;
				this.IES[this.IES.Length - 1].Duration = duration;
				this.IES[this.IES.Length - 1].StartTime = offset;
				return this.IES[this.IES.Length - 1];
			}
		}

		/// <summary>
		/// Edits only the entry that is last in Video, so it must follow the AddVideo call for that
		/// entry. Any later append would redirect the change to a different file. Null and empty
		/// lists are left alone. The Type is set to VideoMuxed whatever value muxed has.
		/// </summary>
		public void SetVideoMuxed(bool muxed, string M2TSFileName, int PID)
		{
			if (this.Video == null)
			{
				return;
			}
			checked
			{
				if (this.Video.Length == 0)
				{
					return;
				}
				this.Video[this.Video.Length - 1].IsMuxed = muxed;
				this.Video[this.Video.Length - 1].Type = ElementType.VideoMuxed;
				this.Video[this.Video.Length - 1].M2TSFileName = M2TSFileName;
				this.Video[this.Video.Length - 1].PID = PID;
			}
		}

		public void SetPESMuxed(bool muxed, string M2TSFileName, int PID)
		{
			if (this.PES == null)
			{
				return;
			}
			checked
			{
				if (this.PES.Length == 0)
				{
					return;
				}
				this.PES[this.PES.Length - 1].IsMuxed = muxed;
				this.PES[this.PES.Length - 1].Type = ElementType.PESMuxed;
				this.PES[this.PES.Length - 1].M2TSFileName = M2TSFileName;
				this.PES[this.PES.Length - 1].PID = PID;
			}
		}

		public void SetIESMuxed(bool muxed, string M2TSFileName, int PID)
		{
			if (this.IES == null)
			{
				return;
			}
			checked
			{
				if (this.IES.Length == 0)
				{
					return;
				}
				this.IES[this.IES.Length - 1].IsMuxed = muxed;
				this.IES[this.IES.Length - 1].Type = ElementType.IESMuxed;
				this.IES[this.IES.Length - 1].M2TSFileName = M2TSFileName;
				this.IES[this.IES.Length - 1].PID = PID;
			}
		}

		/// <summary>
		/// FileSize comes from FileUtils.FileSize on fileName, so the size reflects the file as it
		/// is at the moment of adding.
		/// </summary>
		public AudioFile AddAudio(long ID, string name, string fileName, long folderID, long duration, string language)
		{
			checked
			{
				if (this.Audio == null)
				{
					this.Audio = new AudioFile[0];
				}
				Array.Resize<AudioFile>(ref this.Audio, this.Audio.Length + 1);
				this.Audio[this.Audio.Length - 1] = new AudioFile();
				this.Audio[this.Audio.Length - 1].ID = ID;
				this.Audio[this.Audio.Length - 1].Name = name;
				this.Audio[this.Audio.Length - 1].FileName = fileName;
				this.Audio[this.Audio.Length - 1].FolderID = folderID;
				this.Audio[this.Audio.Length - 1].Type = ElementType.AudioPriIndep;
				this.Audio[this.Audio.Length - 1].Language = language;
				this.Audio[this.Audio.Length - 1].Duration = duration;
				this.Audio[this.Audio.Length - 1].FileSize = BDEditor.Utils.FileUtils.FileSize(fileName);
				return this.Audio[this.Audio.Length - 1];
			}
		}

		public void SetAudioMuxed(bool muxed, string M2TSFileName, int PID)
		{
			if (this.Audio == null)
			{
				return;
			}
			checked
			{
				if (this.Audio.Length == 0)
				{
					return;
				}
				this.Audio[this.Audio.Length - 1].IsMuxed = muxed;
				this.Audio[this.Audio.Length - 1].Type = ElementType.AudioPriMuxed;
				this.Audio[this.Audio.Length - 1].M2TSFileName = M2TSFileName;
				this.Audio[this.Audio.Length - 1].PID = PID;
			}
		}

		/// <summary>
		/// Advances both bars by one. Application.DoEvents runs only when a total bar is present;
		/// it lets the form repaint during a long ToTree.
		/// </summary>
		private void incProgress(ProgressBar progressTotal, ProgressBar progressLocal)
		{
			if (progressLocal != null)
			{
				progressLocal.Value++;
			}
			if (progressTotal != null)
			{
				progressTotal.Value++;
				Application.DoEvents();
			}
		}

		/// <summary>
		/// Value is reset to 0 before the new Maximum is applied, so the bar starts empty for each
		/// list.
		/// </summary>
		private void setLocalProgress(string statusString, Label status, ProgressBar progressLocal, int len)
		{
			if (status != null)
			{
				status.Text = statusString;
			}
			if (progressLocal != null)
			{
				progressLocal.Minimum = 0;
				progressLocal.Value = 0;
				progressLocal.Maximum = len;
			}
		}

		private TreeNode getTreeNode(TreeView tree, long folderID)
		{
			return this.getTreeNode(tree.Nodes, folderID);
		}

		/// <summary>
		/// Searches depth-first through every level and returns the first node whose Tag is a
		/// folder with the given ID, or null if none matches.
		/// </summary>
		private TreeNode getTreeNode(TreeNodeCollection Nodes, long ID)
		{
			checked
			{
				for (int i = 0; i < Nodes.Count; i++)
				{
					BBFolder bBFolder = (BBFolder)Nodes[i].Tag;
					if (bBFolder != null && bBFolder.ID == ID)
					{
						return Nodes[i];
					}
					TreeNode treeNode = this.getTreeNode(Nodes[i].Nodes, ID);
					if (treeNode != null)
					{
						return treeNode;
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Moves a node by adding a clone under dstNode and removing the original. TreeNode.Clone
		/// copies the whole subtree, so child nodes move with it. If either node is null, nothing
		/// happens.
		/// </summary>
		private void moveTreeNode(TreeNode srcNode, TreeNode dstNode)
		{
			if (srcNode == null)
			{
			}
			else
			{
				if (dstNode == null)
				{
				}
				else
				{
					TreeNode treeNode = (TreeNode)srcNode.Clone();
					dstNode.Nodes.Add(treeNode);
					srcNode.Remove();
				}
			}
		}

		/// <summary>
		/// Runs after every folder has been added at the root. Each folder with a non-negative
		/// parent ID is moved under the node holding that ID. When no folder has that ID, for
		/// example a parent ID of 0, the lookup returns null and the folder stays at the root.
		/// Nodes moved earlier are found again through their clones, so nesting works in any list
		/// order.
		/// </summary>
		private void moveTreeElements(TreeView treeView, BBFolder[] Folders)
		{
			checked
			{
				for (int i = 0; i < Folders.Length; i++)
				{
					if (Folders[i].FolderID >= 0L)
					{
						TreeNode treeNode = this.getTreeNode(treeView, Folders[i].FolderID);
						TreeNode srcNode = this.getTreeNode(treeView, Folders[i].ID);
						this.moveTreeNode(srcNode, treeNode);
					}
				}
			}
		}

		/// <summary>
		/// Every file gets black text; fileName does not affect the result.
		/// </summary>
		private Color getColorForFile(string fileName)
		{
			return Color.Black;
		}

		/// <summary>
		/// Picks the muxed or independent image from IsMuxed. Elements with FolderID of 0 or less
		/// go to the root. Otherwise the element goes under its folder's node. If that folder node
		/// is missing, the element's FolderID is reset to 0 in the model itself, not just in the
		/// tree, and the node goes to the root. In every case the new node becomes the selected
		/// node.
		/// </summary>
		public TreeNode ElementToTree(BBFile element, TreeView treeView, int muxedImage, int independImage)
		{
			TreeNode treeNode = new TreeNode(element.Name);
			if (element.IsMuxed)
			{
				treeNode.ImageIndex = muxedImage;
				treeNode.SelectedImageIndex = muxedImage;
			}
			else
			{
				treeNode.ImageIndex = independImage;
				treeNode.SelectedImageIndex = independImage;
			}
			treeNode.Tag = element;
			treeNode.ForeColor = this.getColorForFile(element.FileName);
			if (element.FolderID <= 0L)
			{
				treeView.Nodes.Add(treeNode);
				treeView.SelectedNode = treeNode;
			}
			else
			{
				TreeNode treeNode2 = this.getTreeNode(treeView, element.FolderID);
				if (treeNode2 != null)
				{
					treeNode2.Nodes.Add(treeNode);
					treeView.SelectedNode = treeNode;
				}
				else
				{
					element.FolderID = 0L;
					treeView.Nodes.Add(treeNode);
					treeView.SelectedNode = treeNode;
				}
			}
			return treeNode;
		}

		/// <summary>
		/// Only the Video and Audio lists are consulted, and subfolders are not counted as content.
		/// </summary>
		public bool IsFolderEmpty(long ID)
		{
			checked
			{
				if (this.Video != null)
				{
					for (int i = 0; i < this.Video.Length; i++)
					{
						if (this.Video[i].FolderID == ID)
						{
							return false;
						}
					}
				}
				if (this.Audio != null)
				{
					for (int j = 0; j < this.Audio.Length; j++)
					{
						if (this.Audio[j].FolderID == ID)
						{
							return false;
						}
					}
				}
				return true;
			}
		}

		/// <summary>
		/// Rebuilds the list without every folder whose ID matches, so duplicates are all removed.
		/// The return value is the position of the last match in the old list, or 0 when nothing
		/// matched or the list was null. Example: IDs [5, 7, 5]; deleting 5 leaves [7] and returns
		/// 2.
		/// </summary>
		public int DeleteFolder(long ID)
		{
			if (this.Folders == null)
			{
				return 0;
			}
			int result = 0;
			BBFolder[] array = new BBFolder[0];
			checked
			{
				for (int i = 0; i < this.Folders.Length; i++)
				{
					if (this.Folders[i].ID != ID)
					{
						Array.Resize<BBFolder>(ref array, array.Length + 1);
						array[array.Length - 1] = this.Folders[i];
					}
					else
					{
						result = i;
					}
				}
				this.Folders = array;
				return result;
			}
		}

		/// <summary>
		/// Same approach as DeleteFolder: all entries with the ID are dropped, and the last
		/// matching index is returned, or 0 if there was none.
		/// </summary>
		public int DeleteVideo(long ID)
		{
			if (this.Video == null)
			{
				return 0;
			}
			int result = 0;
			VideoFile[] array = new VideoFile[0];
			checked
			{
				for (int i = 0; i < this.Video.Length; i++)
				{
					if (this.Video[i].ID != ID)
					{
						Array.Resize<VideoFile>(ref array, array.Length + 1);
						array[array.Length - 1] = this.Video[i];
					}
					else
					{
						result = i;
					}
				}
				this.Video = array;
				return result;
			}
		}

		public int DeleteAudio(long ID)
		{
			if (this.Audio == null)
			{
				return 0;
			}
			int result = 0;
			AudioFile[] array = new AudioFile[0];
			checked
			{
				for (int i = 0; i < this.Audio.Length; i++)
				{
					if (this.Audio[i].ID != ID)
					{
						Array.Resize<AudioFile>(ref array, array.Length + 1);
						array[array.Length - 1] = this.Audio[i];
					}
					else
					{
						result = i;
					}
				}
				this.Audio = array;
				return result;
			}
		}

		public int DeletePES(long ID)
		{
			if (this.PES == null)
			{
				return 0;
			}
			int result = 0;
			PESFile[] array = new PESFile[0];
			checked
			{
				for (int i = 0; i < this.PES.Length; i++)
				{
					if (this.PES[i].ID != ID)
					{
						Array.Resize<PESFile>(ref array, array.Length + 1);
						array[array.Length - 1] = this.PES[i];
					}
					else
					{
						result = i;
					}
				}
				this.PES = array;
				return result;
			}
		}

		public int DeleteIES(long ID)
		{
			if (this.IES == null)
			{
				return 0;
			}
			int result = 0;
			IESFile[] array = new IESFile[0];
			checked
			{
				for (int i = 0; i < this.IES.Length; i++)
				{
					if (this.IES[i].ID != ID)
					{
						Array.Resize<IESFile>(ref array, array.Length + 1);
						array[array.Length - 1] = this.IES[i];
					}
					else
					{
						result = i;
					}
				}
				this.IES = array;
				return result;
			}
		}

		public VideoFile GetVideo(long ID)
		{
			if (this.Video == null)
			{
				return null;
			}
			checked
			{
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
		}

		public AudioFile GetAudio(long ID)
		{
			if (this.Audio == null)
			{
				return null;
			}
			checked
			{
				if (this.Audio.Length == 0)
				{
					return null;
				}
				for (int i = 0; i < this.Audio.Length; i++)
				{
					if (this.Audio[i].ID == ID)
					{
						return this.Audio[i];
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Matches file names case-insensitively by lowering both sides. Returns null when the list
		/// is null or empty, but an empty array when entries exist and none match. Callers must
		/// handle both results.
		/// </summary>
		public AudioFile[] GetAudio(string fileName)
		{
			if (this.Audio == null)
			{
				return null;
			}
			if (this.Audio.Length == 0)
			{
				return null;
			}
			AudioFile[] array = new AudioFile[0];
			checked
			{
				for (int i = 0; i < this.Audio.Length; i++)
				{
					if (this.Audio[i].FileName.ToLower() == fileName.ToLower())
					{
						Array.Resize<AudioFile>(ref array, array.Length + 1);
						array[array.Length - 1] = this.Audio[i];
					}
				}
				return array;
			}
		}

		public PESFile[] GetPES(string fileName)
		{
			if (this.PES == null)
			{
				return null;
			}
			if (this.PES.Length == 0)
			{
				return null;
			}
			PESFile[] array = new PESFile[0];
			checked
			{
				for (int i = 0; i < this.PES.Length; i++)
				{
					if (this.PES[i].FileName.ToLower() == fileName.ToLower())
					{
						Array.Resize<PESFile>(ref array, array.Length + 1);
						array[array.Length - 1] = this.PES[i];
					}
				}
				return array;
			}
		}

		public IESFile[] GetIES(string fileName)
		{
			if (this.IES == null)
			{
				return null;
			}
			if (this.IES.Length == 0)
			{
				return null;
			}
			IESFile[] array = new IESFile[0];
			checked
			{
				for (int i = 0; i < this.IES.Length; i++)
				{
					if (this.IES[i].FileName.ToLower() == fileName.ToLower())
					{
						Array.Resize<IESFile>(ref array, array.Length + 1);
						array[array.Length - 1] = this.IES[i];
					}
				}
				return array;
			}
		}

		public PESFile GetPES(long ID)
		{
			if (this.PES == null)
			{
				return null;
			}
			checked
			{
				if (this.PES.Length == 0)
				{
					return null;
				}
				for (int i = 0; i < this.PES.Length; i++)
				{
					if (this.PES[i].ID == ID)
					{
						return this.PES[i];
					}
				}
				return null;
			}
		}

		public IESFile GetIES(long ID)
		{
			if (this.IES == null)
			{
				return null;
			}
			checked
			{
				if (this.IES.Length == 0)
				{
					return null;
				}
				for (int i = 0; i < this.IES.Length; i++)
				{
					if (this.IES[i].ID == ID)
					{
						return this.IES[i];
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Appends to assets every entry of list stored directly in folderID; it does not look into
		/// subfolders. A null assets array is created on first match.
		/// </summary>
		private void getFiles(long folderID, BBFile[] list, ref BBFile[] assets)
		{
			if (list == null)
			{
				return;
			}
			checked
			{
				if (list.Length == 0)
				{
					return;
				}
				for (int i = 0; i < list.Length; i++)
				{
					if (list[i].FolderID == folderID)
					{
						if (assets == null)
						{
							assets = new BBFile[0];
						}
						Array.Resize<BBFile>(ref assets, assets.Length + 1);
						assets[assets.Length - 1] = list[i];
					}
				}
			}
		}

		/// <summary>
		/// Collects all descendants of folderID in depth-first pre-order: each child is followed at
		/// once by its own subfolders. folders must not be null, since its Length is read. Parent
		/// links must not form a cycle, or the recursion never ends.
		/// </summary>
		public void GetFolders(long folderID, ref BBFolder[] folders)
		{
			if (this.Folders == null)
			{
				return;
			}
			checked
			{
				for (int i = 0; i < this.Folders.Length; i++)
				{
					if (this.Folders[i].FolderID == folderID)
					{
						Array.Resize<BBFolder>(ref folders, folders.Length + 1);
						folders[folders.Length - 1] = this.Folders[i];
						this.GetFolders(this.Folders[i].ID, ref folders);
					}
				}
			}
		}

		/// <summary>
		/// Gathers the direct files of folderID in the order video, audio, PES, IES, then recurses
		/// into each child folder. The result covers the whole subtree.
		/// </summary>
		public void GetAssets(long folderID, ref BBFile[] assets)
		{
			checked
			{
				if (assets == null)
				{
					assets = new BBFile[0];
				}
				this.getFiles(folderID, this.Video, ref assets);
				this.getFiles(folderID, this.Audio, ref assets);
				this.getFiles(folderID, this.PES, ref assets);
				this.getFiles(folderID, this.IES, ref assets);
				if (this.Folders == null)
				{
					return;
				}
				for (int i = 0; i < this.Folders.Length; i++)
				{
					if (this.Folders[i].FolderID == folderID)
					{
						this.GetAssets(this.Folders[i].ID, ref assets);
					}
				}
			}
		}

		/// <summary>
		/// Compares names exactly, so the match is case-sensitive, and returns the first hit.
		/// </summary>
		public BBFile GetByName(string name, BBFile[] assets)
		{
			if (assets == null)
			{
				return null;
			}
			checked
			{
				if (assets.Length == 0)
				{
					return null;
				}
				for (int i = 0; i < assets.Length; i++)
				{
					if (assets[i].Name == name)
					{
						return assets[i];
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Lists file names stored directly in folderID, taken from the Video and Audio lists only.
		/// </summary>
		public string[] GetFiles(long folderID)
		{
			string[] array = new string[0];
			checked
			{
				if (this.Video != null)
				{
					for (int i = 0; i < this.Video.Length; i++)
					{
						if (this.Video[i].FolderID == folderID)
						{
							BDEditor.Utils.StringUtils.AddStr(ref array, this.Video[i].FileName);
						}
					}
				}
				if (this.Audio != null)
				{
					for (int j = 0; j < this.Audio.Length; j++)
					{
						if (this.Audio[j].FolderID == folderID)
						{
							BDEditor.Utils.StringUtils.AddStr(ref array, this.Audio[j].FileName);
						}
					}
				}
				return array;
			}
		}

		public BBFile[] GetAssetFiles(long folderID)
		{
			BBFile[] array = new BBFile[0];
			checked
			{
				if (this.Video != null)
				{
					for (int i = 0; i < this.Video.Length; i++)
					{
						if (this.Video[i].FolderID == folderID)
						{
							Array.Resize<BBFile>(ref array, array.Length + 1);
							array[array.Length - 1] = this.Video[i];
						}
					}
				}
				if (this.Audio != null)
				{
					for (int j = 0; j < this.Audio.Length; j++)
					{
						if (this.Audio[j].FolderID == folderID)
						{
							Array.Resize<BBFile>(ref array, array.Length + 1);
							array[array.Length - 1] = this.Audio[j];
						}
					}
				}
				return array;
			}
		}

		/// <summary>
		/// Clears and refills the tree inside BeginUpdate/EndUpdate so it is not redrawn node by
		/// node. The total bar's maximum is the sum of all five list lengths, and the local bar
		/// restarts for each list. Folders must be added before files, because ElementToTree looks
		/// up folder nodes that must already exist and be nested. Image indices come in pairs:
		/// folders use 0, and video, audio, PES and IES use 1/2, 3/4, 5/6 and 7/8 for muxed and
		/// independent.
		/// </summary>
		public void ToTree(BDEditor.Controls.TreeView treeView, ProgressBar progressTotal, ProgressBar progressLocal, Label status, BBOptions options)
		{
			treeView.BeginUpdate();
			treeView.Nodes.Clear();
			if (status != null)
			{
				status.Text = "";
			}
			if (progressTotal != null)
			{
				progressTotal.Minimum = 0;
				progressTotal.Value = 0;
				progressTotal.Maximum = 0;
				checked
				{
					if (this.Folders != null)
					{
						progressTotal.Maximum += this.Folders.Length;
					}
					if (this.Video != null)
					{
						progressTotal.Maximum += this.Video.Length;
					}
					if (this.Audio != null)
					{
						progressTotal.Maximum += this.Audio.Length;
					}
					if (this.PES != null)
					{
						progressTotal.Maximum += this.PES.Length;
					}
					if (this.IES != null)
					{
						progressTotal.Maximum += this.IES.Length;
					}
				}
			}
			if (this.Folders != null)
			{
				this.setLocalProgress("", status, progressLocal, this.Folders.Length);
				checked
				{
					for (int i = 0; i < this.Folders.Length; i++)
					{
						this.FolderToTree(this.Folders[i], treeView);
						this.incProgress(progressTotal, progressLocal);
					}
					this.moveTreeElements(treeView, this.Folders);
				}
			}
			if (this.Video != null)
			{
				this.setLocalProgress("", status, progressLocal, this.Video.Length);
				checked
				{
					for (int j = 0; j < this.Video.Length; j++)
					{
						this.ElementToTree(this.Video[j], treeView, 1, 2);
						this.incProgress(progressTotal, progressLocal);
					}
				}
			}
			if (this.Audio != null)
			{
				this.setLocalProgress("", status, progressLocal, this.Audio.Length);
				checked
				{
					for (int k = 0; k < this.Audio.Length; k++)
					{
						this.ElementToTree(this.Audio[k], treeView, 3, 4);
						this.incProgress(progressTotal, progressLocal);
					}
				}
			}
			if (this.PES != null)
			{
				this.setLocalProgress("", status, progressLocal, this.PES.Length);
				checked
				{
					for (int l = 0; l < this.PES.Length; l++)
					{
						this.ElementToTree(this.PES[l], treeView, 5, 6);
						this.incProgress(progressTotal, progressLocal);
					}
				}
			}
			if (this.IES != null)
			{
				this.setLocalProgress("", status, progressLocal, this.IES.Length);
				checked
				{
					for (int m = 0; m < this.IES.Length; m++)
					{
						this.ElementToTree(this.IES[m], treeView, 7, 8);
						this.incProgress(progressTotal, progressLocal);
					}
				}
			}
			this.setPositions(treeView);
			treeView.EndUpdate();
		}

		/// <summary>
		/// Replaces dst's contents with deep clones of src's top-level nodes and clears dst's
		/// selection.
		/// </summary>
		private void copyNodes(BDEditor.Controls.TreeView srcTree, BDEditor.Controls.TreeView dstTree)
		{
			dstTree.SelectedNodes.Clear();
			dstTree.Nodes.Clear();
			checked
			{
				for (int i = 0; i < srcTree.Nodes.Count; i++)
				{
					TreeNode treeNode = (TreeNode)srcTree.Nodes[i].Clone();
					dstTree.Nodes.Add(treeNode);
				}
				dstTree.SelectedNodes.Clear();
			}
		}

		/// <summary>
		/// Counts elements whose Index and Level are both 0, checking top-level nodes and their
		/// direct children, with the count carried across top-level nodes. Once it passes 3, the
		/// result is false and setPositions keeps the order nodes were added in. A child node with
		/// a null Tag throws, and that case also returns false.
		/// </summary>
		private bool presentPositions(BDEditor.Controls.TreeView treeView)
		{
			checked
			{
				bool result;
				try
				{
					int num = 0;
					for (int i = 0; i < treeView.Nodes.Count; i++)
					{
						if (treeView.Nodes[i].Tag != null && ((BBElement)treeView.Nodes[i].Tag).Index == 0 && ((BBElement)treeView.Nodes[i].Tag).Level == 0)
						{
							num++;
						}
						for (int j = 0; j < treeView.Nodes[i].Nodes.Count; j++)
						{
							if (((BBElement)treeView.Nodes[i].Nodes[j].Tag).Index == 0 && ((BBElement)treeView.Nodes[i].Nodes[j].Tag).Level == 0)
							{
								num++;
							}
						}
						if (num > 3)
						{
							result = false;
							return result;
						}
					}
					result = true;
				}
				catch
				{
					result = false;
				}
				return result;
			}
		}

		/// <summary>
		/// Returns true when two top-level elements share an Index, for example two nodes both with
		/// Index 1. In that case setPositions keeps the existing top-level order.
		/// </summary>
		private bool notIndexedOrIndexError(BDEditor.Controls.TreeView treeView)
		{
			checked
			{
				for (int i = 0; i < treeView.Nodes.Count; i++)
				{
					for (int j = 0; j < treeView.Nodes.Count; j++)
					{
						if (j != i)
						{
							BBElement bBElement = (BBElement)treeView.Nodes[i].Tag;
							BBElement bBElement2 = (BBElement)treeView.Nodes[j].Tag;
							if (bBElement != null && bBElement2 != null && bBElement.Index == bBElement2.Index)
							{
								return true;
							}
						}
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Builds the new order in a scratch tree and copies it back only at the end. Assigning a
		/// clone to Nodes[Index] replaces that slot. Example: A has Index 1 and B has Index 0; the
		/// copy [A, B] becomes [B, A]. An Index past the end throws. The empty catch then abandons
		/// the whole reorder, leaving the tree as it was apart from the cleared selection.
		/// </summary>
		private void setPositions(BDEditor.Controls.TreeView inTreeView)
		{
			if (!this.presentPositions(inTreeView))
			{
				return;
			}
			inTreeView.SelectedNodes.Clear();
			checked
			{
				BDEditor.Controls.TreeView treeView = new BDEditor.Controls.TreeView();
				try
				{
					this.copyNodes(inTreeView, treeView);
					if (!this.notIndexedOrIndexError(inTreeView))
					{
						for (int i = 0; i < inTreeView.Nodes.Count; i++)
						{
							BBElement bBElement = (BBElement)inTreeView.Nodes[i].Tag;
							treeView.Nodes[bBElement.Index] = (TreeNode)inTreeView.Nodes[i].Clone();
						}
					}
					// Children of each top-level node are reordered by Index in the same way,
					// without the duplicate check applied to top-level nodes.
					for (int j = 0; j < treeView.Nodes.Count; j++)
					{
						if (treeView.Nodes[j].Nodes.Count > 0)
						{
							List<TreeNode> list = new List<TreeNode>();
							for (int k = 0; k < treeView.Nodes[j].Nodes.Count; k++)
							{
								list.Add((TreeNode)treeView.Nodes[j].Nodes[k].Clone());
							}
							for (int l = 0; l < list.Count; l++)
							{
								BBElement bBElement2 = (BBElement)list[l].Tag;
								treeView.Nodes[j].Nodes[bBElement2.Index] = list[l];
							}
						}
					}
					this.copyNodes(treeView, inTreeView);
					// Copying nodes back loses their expanded state, so nodes are expanded again
					// from each element's Expanded flag.
					for (int m = 0; m < inTreeView.Nodes.Count; m++)
					{
						if (((BBElement)inTreeView.Nodes[m].Tag).Expanded)
						{
							inTreeView.Nodes[m].ExpandAll();
						}
					}
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Adds the folder at the root with image 0, makes it the only selected node and scrolls it
		/// into view. Nesting under its parent happens later, in moveTreeElements.
		/// </summary>
		public TreeNode FolderToTree(BBFolder folder, BDEditor.Controls.TreeView treeView)
		{
			TreeNode treeNode = new TreeNode(folder.Name);
			treeNode.ImageIndex = 0;
			treeNode.Tag = folder;
			treeView.Nodes.Add(treeNode);
			treeView.SelectedNodes.Clear();
			treeView.SelectedNodes.Add(treeNode);
			treeView.SelectedNodes[0].EnsureVisible();
			return treeNode;
		}

		/// <summary>
		/// Always returns an empty array.
		/// </summary>
		public string[] GetM2TSList()
		{
			return new string[0];
		}

		/// <summary>
		/// FrameRate is computed last, after FileName, Duration and FileSize have been assigned on
		/// the new entry.
		/// </summary>
		public VideoFile AddVideo(long ID, string name, string fileName, long folderID, long duration)
		{
			checked
			{
				if (this.Video == null)
				{
					this.Video = new VideoFile[0];
				}
				Array.Resize<VideoFile>(ref this.Video, this.Video.Length + 1);
				this.Video[this.Video.Length - 1] = new VideoFile();
				this.Video[this.Video.Length - 1].ID = ID;
				this.Video[this.Video.Length - 1].Name = name;
				this.Video[this.Video.Length - 1].FileName = fileName;
				this.Video[this.Video.Length - 1].FolderID = folderID;
				this.Video[this.Video.Length - 1].Type = ElementType.VideoIndep;
				this.Video[this.Video.Length - 1].Duration = duration;
				this.Video[this.Video.Length - 1].FileSize = BDEditor.Utils.FileUtils.FileSize(fileName);
				this.Video[this.Video.Length - 1].FrameRate = this.Video[this.Video.Length - 1].GetFrameRate();
				return this.Video[this.Video.Length - 1];
			}
		}
	}
}
