/*
 * One clip reference inside a SubPath. It carries its position ID, its sync link to a main
 * PlayItem, and an optional list of extra SIClip entries for multi-clip use. AddMultiClip appends
 * entries numbered both from 0 and from 1. Align sizes the item as a fixed box and returns the
 * horizontal step that SubPath.Align accumulates. Clone deep-copies connections and sub clips but
 * shares the panel and project.
 */
using BDEditor.Project.Element;
using Muxer.ObjectEditorAttributes;
using BDEditor.Utils;
using System;
using System.ComponentModel;

namespace BDEditor.Project.PlayLists
{
	public class SubPlayItem : PLCommonItem
	{
		private int mSyncPlayItemID;

		private bool mIsMultiClip;

		private int mSubPlayItemID;

		private SIClip[] mSubClips;

		/// <summary>
		/// Raw sync start time, public so SubPath.AddItem can set it directly. It is shown to users
		/// only through SyncPlayItemStartTime, formatted by Times.PTStoStr.
		/// </summary>
		public long syncPlayItemINTime;

		private string mName;

		[Category("SubPlayItem")]
		[ReadOnly(false)]
		[Description("")]
		[PropertyOrder(3)]
		[DisplayName("Name")]
		public string Name
		{
			get
			{
				return this.mName;
			}
			set
			{
				this.mName = value;
				// Mirrors the name onto the panel caption when a panel is attached.
				if (this.GetPanel() != null)
				{
					this.GetPanel().Text = this.mName;
				}
			}
		}

		[ReadOnly(true)]
		[Category("Properties")]
		[DisplayName("SubPlayItem ID")]
		[PropertyOrder(5)]
		public int SubPlayItemID
		{
			get
			{
				return this.mSubPlayItemID;
			}
			set
			{
				this.mSubPlayItemID = value;
			}
		}

		[ReadOnly(true)]
		[DisplayName("Is MultiClip")]
		[Category("Properties")]
		[PropertyOrder(20)]
		public bool IsMultiClip
		{
			get
			{
				return this.mIsMultiClip;
			}
			set
			{
				this.mIsMultiClip = value;
			}
		}

		[PropertyOrder(35)]
		[ReadOnly(true)]
		[DisplayName("Sync PlayItem ID")]
		[Category("Properties")]
		public int SyncPlayItemID
		{
			get
			{
				return this.mSyncPlayItemID;
			}
			set
			{
				this.mSyncPlayItemID = value;
			}
		}

		[PropertyOrder(60)]
		[ReadOnly(true)]
		[DisplayName("Sync PlayItem StartTime")]
		[Category("Properties")]
		public string SyncPlayItemStartTime
		{
			get
			{
				return Times.PTStoStr(this.syncPlayItemINTime);
			}
		}

		[ReadOnly(true)]
		[TypeConverter(typeof(ArrayTypeConverter))]
		[DisplayName("SubClips")]
		[Category("Properties")]
		[PropertyOrder(100)]
		public SIClip[] SubClips
		{
			get
			{
				return this.mSubClips;
			}
			set
			{
				this.mSubClips = value;
			}
		}

		/// <summary>
		/// Each new entry gets SubClipEntryID = index and SubClipEntryNumber = index + 1. The first
		/// clip gets 0 and 1, the second 1 and 2. clipID is stored as its decimal string.
		/// </summary>
		public void AddMultiClip(int clipID)
		{
			SIClip[] array = this.SubClips;
			if (array == null)
			{
				array = new SIClip[0];
			}
			// Resize replaces the local array, so the final assignment back to SubClips is what
			// stores the grown list.
			Array.Resize<SIClip>(ref array, array.Length + 1);
			array[array.Length - 1] = new SIClip();
			array[array.Length - 1].Type = ElementType.SubPlayItemSubClip;
			array[array.Length - 1].ClipID = clipID.ToString();
			array[array.Length - 1].SubClipEntryID = array.Length - 1;
			array[array.Length - 1].SubClipEntryNumber = array.Length;
			this.SubClips = array;
		}

		/// <summary>
		/// Clears connections, assigns an ID on first layout and syncs the panel. Because val stays
		/// 0, it returns width + distX (100 + 10 = 110), or 0 if that sum is negative.
		/// </summary>
		public int Align(BBProject project, int startY, int startX, int width, int height, int distX)
		{
			if (this.ID == 0L)
			{
				this.ID = project.GetID();
			}
			base.Connections = new VLConnection[0];
			int val = 0;
			base.Top = startY;
			base.Left = startX;
			base.Width = width;
			base.Height = height;
			if (this.GetPanel() != null)
			{
				this.GetPanel().Top = base.Top;
				this.GetPanel().Left = base.Left;
				this.GetPanel().Width = base.Width;
				this.GetPanel().Height = base.Height;
			}
			int val2 = width + distX;
			return Math.Max(val, val2);
		}

		/// <summary>
		/// Copies the inherited clip, time, connection-condition and project fields along with its
		/// own. Connections and sub clips are cloned individually, but the panel object is shared
		/// with the copy.
		/// </summary>
		public SubPlayItem Clone()
		{
			SubPlayItem copy = new SubPlayItem();
			copy.ClipID = this.ClipID;
			copy.ConnectionCondition = this.ConnectionCondition;
			if (base.Connections != null)
			{
				copy.Connections = new VLConnection[base.Connections.Length];
				for (int i = 0; i < base.Connections.Length; i++)
				{
					copy.Connections[i] = base.Connections[i].Clone();
				}
			}
			copy.EndTime = this.EndTime;
			copy.Height = base.Height;
			copy.ID = this.ID;
			copy.INTime = this.INTime;
			copy.IsMultiClip = this.IsMultiClip;
			copy.Left = base.Left;
			copy.Name = this.Name;
			copy.OUTTime = this.OUTTime;
			copy.SetPanel(this.GetPanel());
			copy.Project = this.Project;
			copy.StartTime = this.StartTime;
			if (this.SubClips != null)
			{
				copy.SubClips = new SIClip[this.SubClips.Length];
				for (int j = 0; j < this.SubClips.Length; j++)
				{
					copy.SubClips[j] = this.SubClips[j].Clone();
				}
			}
			copy.SubPlayItemID = this.SubPlayItemID;
			copy.SyncPlayItemID = this.SyncPlayItemID;
			copy.syncPlayItemINTime = this.syncPlayItemINTime;
			copy.Top = base.Top;
			copy.Type = this.Type;
			copy.Width = base.Width;
			return copy;
		}
	}
}
