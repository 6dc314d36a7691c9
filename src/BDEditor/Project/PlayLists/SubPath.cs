/*
 * A playlist SubPath with an ordered array of SubPlayItems. The array grows by resizing, and each
 * item's SubPlayItemID is meant to equal its index. AddItem with explicit fields sets that ID on
 * append; the other add, insert and delete methods leave the numbering to RecalcBDIDs. Align
 * places the SubPath box and lays its items out in a row one level below, adding a connection to
 * each. Clone deep-copies items and connections but shares the panel.
 */
using BDEditor.Project.Element;
using Muxer.ObjectEditorAttributes;
using BDEditor.Utils;
using System;
using System.ComponentModel;
using System.Drawing;

namespace BDEditor.Project.PlayLists
{
	public class SubPath : VLElement
	{
		private SubPathType mSubPathType;

		private bool mIsRepeat;

		/// <summary>
		/// Stays null until the first add. Every method treats null as an empty list.
		/// </summary>
		private SubPlayItem[] mSubPlayItems;

		private string mName;

		private int mSubPathID;

		[ReadOnly(true)]
		[Category("Properties")]
		[TypeConverter(typeof(EnumTypeConverter))]
		[DisplayName("SubPath Type")]
		[PropertyOrder(10)]
		public SubPathType SubPathType
		{
			get
			{
				return this.mSubPathType;
			}
			set
			{
				this.mSubPathType = value;
			}
		}

		[ReadOnly(true)]
		[Description("This flag indicates whether the BD Player repeats the presentation path using the SubPath.")]
		[DisplayName("Is Repeat")]
		[Category("Properties")]
		[PropertyOrder(20)]
		public bool IsRepeat
		{
			get
			{
				return this.mIsRepeat;
			}
			set
			{
				this.mIsRepeat = value;
			}
		}

		[TypeConverter(typeof(ArrayTypeConverter))]
		[Description("")]
		[DisplayName("SubPlayItems")]
		[Category("Properties")]
		[ReadOnly(true)]
		[PropertyOrder(30)]
		public SubPlayItem[] SubPlayItems
		{
			get
			{
				return this.mSubPlayItems;
			}
			set
			{
				this.mSubPlayItems = value;
			}
		}

		[ReadOnly(false)]
		[Description("")]
		[DisplayName("Name")]
		[Category("SubPath")]
		[PropertyOrder(3)]
		public string Name
		{
			get
			{
				return this.mName;
			}
			set
			{
				this.mName = value;
				// Keeps the on-screen panel caption in step with the name whenever a panel is
				// attached.
				if (this.GetPanel() != null)
				{
					this.GetPanel().Text = this.mName;
				}
			}
		}

		[ReadOnly(true)]
		[Description("Unique ID of this SubPath in PlayList.")]
		[DisplayName("SubPath ID")]
		[Category("Properties")]
		[PropertyOrder(5)]
		public int SubPathID
		{
			get
			{
				return this.mSubPathID;
			}
			set
			{
				this.mSubPathID = value;
			}
		}

		public override string ToString()
		{
			return "";
		}

		/// <summary>
		/// Appends a new item whose SubPlayItemID is its index. With two existing items the new one
		/// gets ID 2. clipID is stored as its decimal string, and concon is cast straight to
		/// ConnectionCondition.
		/// </summary>
		public SubPlayItem AddItem(long ID, string name, int clipID, bool isMultiClip, byte concon, long INTime, long OUTTime, int syncPlayItemID, long syncPlayItemStartTime, BBProject project)
		{
			if (this.mSubPlayItems == null)
			{
				this.mSubPlayItems = new SubPlayItem[0];
			}
			// Array.Resize allocates a new array and copies the old items, so each append costs
			// time proportional to the current count.
			Array.Resize<SubPlayItem>(ref this.mSubPlayItems, this.mSubPlayItems.Length + 1);
			this.mSubPlayItems[this.mSubPlayItems.Length - 1] = new SubPlayItem();
			this.mSubPlayItems[this.mSubPlayItems.Length - 1].Project = project;
			this.mSubPlayItems[this.mSubPlayItems.Length - 1].Type = ElementType.SubPlayItem;
			this.mSubPlayItems[this.mSubPlayItems.Length - 1].Name = name;
			this.mSubPlayItems[this.mSubPlayItems.Length - 1].ID = ID;
			this.mSubPlayItems[this.mSubPlayItems.Length - 1].ClipID = clipID.ToString();
			this.mSubPlayItems[this.mSubPlayItems.Length - 1].SubPlayItemID = this.mSubPlayItems.Length - 1;
			this.mSubPlayItems[this.mSubPlayItems.Length - 1].ConnectionCondition = (ConnectionCondition)concon;
			this.mSubPlayItems[this.mSubPlayItems.Length - 1].INTime = INTime;
			this.mSubPlayItems[this.mSubPlayItems.Length - 1].OUTTime = OUTTime;
			this.mSubPlayItems[this.mSubPlayItems.Length - 1].IsMultiClip = isMultiClip;
			this.mSubPlayItems[this.mSubPlayItems.Length - 1].SyncPlayItemID = syncPlayItemID;
			this.mSubPlayItems[this.mSubPlayItems.Length - 1].syncPlayItemINTime = syncPlayItemStartTime;
			return this.mSubPlayItems[this.mSubPlayItems.Length - 1];
		}

		/// <summary>
		/// Appends the given item as it is, without changing its SubPlayItemID. Call RecalcBDIDs if
		/// the numbering must match positions.
		/// </summary>
		public void AddItem(SubPlayItem subItem)
		{
			if (this.mSubPlayItems == null)
			{
				this.mSubPlayItems = new SubPlayItem[0];
			}
			Array.Resize<SubPlayItem>(ref this.mSubPlayItems, this.mSubPlayItems.Length + 1);
			this.mSubPlayItems[this.mSubPlayItems.Length - 1] = subItem;
		}

		/// <summary>
		/// Assigns no SubPlayItemID itself; call RecalcBDIDs afterwards so the IDs follow the new
		/// positions.
		/// </summary>
		public void InsertItem(SubPlayItem subItem, int index)
		{
			if (this.mSubPlayItems == null)
			{
				this.mSubPlayItems = new SubPlayItem[0];
			}
			ArrayUtils.Insert<SubPlayItem>(ref this.mSubPlayItems, index, subItem);
		}

		/// <summary>
		/// Renumbers by position. After the middle of three items is deleted, IDs 0 and 2 become 0
		/// and 1.
		/// </summary>
		public void RecalcBDIDs()
		{
			if (this.mSubPlayItems == null)
			{
				return;
			}
			for (int i = 0; i < this.mSubPlayItems.Length; i++)
			{
				this.mSubPlayItems[i].SubPlayItemID = i;
			}
		}

		/// <summary>
		/// Rebuilds the array without every item whose ID matches, so duplicates are all removed.
		/// Returns a clone of the last match, or null when nothing matched or the list was null or
		/// empty. Surviving items keep their old SubPlayItemIDs until RecalcBDIDs runs.
		/// </summary>
		public SubPlayItem DeleteItem(long ID)
		{
			if (this.mSubPlayItems == null)
			{
				return null;
			}
			if (this.mSubPlayItems.Length == 0)
			{
				return null;
			}
			SubPlayItem[] array = new SubPlayItem[0];
			SubPlayItem result = null;
			for (int i = 0; i < this.mSubPlayItems.Length; i++)
			{
				if (this.mSubPlayItems[i].ID != ID)
				{
					Array.Resize<SubPlayItem>(ref array, array.Length + 1);
					array[array.Length - 1] = this.mSubPlayItems[i];
				}
				else
				{
					result = this.mSubPlayItems[i].Clone();
				}
			}
			this.mSubPlayItems = array;
			return result;
		}

		public bool IsSubItem(int ID)
		{
			if (this.mSubPlayItems == null)
			{
				return false;
			}
			if (this.mSubPlayItems.Length == 0)
			{
				return false;
			}
			for (int i = 0; i < this.mSubPlayItems.Length; i++)
			{
				// The int argument is widened to long, so IDs outside the int range can never
				// match.
				if (this.mSubPlayItems[i].ID == (long)ID)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns -1 for a null or empty list, so the next free ID is always result + 1.
		/// </summary>
		public int GetMaxSubPlayItemBDID()
		{
			if (this.mSubPlayItems == null)
			{
				return -1;
			}
			int num = -1;
			for (int i = 0; i < this.mSubPlayItems.Length; i++)
			{
				if (this.mSubPlayItems[i].SubPlayItemID > num)
				{
					num = this.mSubPlayItems[i].SubPlayItemID;
				}
			}
			return num;
		}

		/// <summary>
		/// Matches INTime exactly and returns the first hit, or null.
		/// </summary>
		public SubPlayItem GetSubPlayItem(long INTime)
		{
			if (this.SubPlayItems == null)
			{
				return null;
			}
			for (int i = 0; i < this.SubPlayItems.Length; i++)
			{
				if (this.SubPlayItems[i].INTime == INTime)
				{
					return this.SubPlayItems[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Items sit one row below at startY + height + distX, each shifted right by the total the
		/// earlier items returned. With width 100, distX 10 and three items, the items land at
		/// startX, +110 and +220, and the method returns max(330, 110) = 330. With no items it
		/// returns 110. Connections are rebuilt from scratch, with one blue link per item.
		/// </summary>
		public int Align(BBProject project, int startY, int startX, int width, int height, int distX)
		{
			if (this.ID == 0L)
			{
				this.ID = project.GetID();
			}
			base.Connections = new VLConnection[0];
			int num = 0;
			base.Top = startY;
			base.Left = startX;
			base.Width = width;
			base.Height = height;
			// Copies the layout onto the attached panel so the screen matches the stored geometry.
			if (this.GetPanel() != null)
			{
				this.GetPanel().Top = base.Top;
				this.GetPanel().Left = base.Left;
				this.GetPanel().Width = base.Width;
				this.GetPanel().Height = base.Height;
			}
			if (this.SubPlayItems != null)
			{
				for (int i = 0; i < this.SubPlayItems.Length; i++)
				{
					num += this.SubPlayItems[i].Align(project, startY + height + distX, startX + num, width, height, distX);
					base.AddConnection(this.SubPlayItems[i].ID, Color.Blue);
				}
			}
			int val = width + distX;
			return Math.Max(num, val);
		}

		/// <summary>
		/// Connections and items are cloned one by one, but the same panel object is handed to the
		/// copy.
		/// </summary>
		public SubPath Clone()
		{
			SubPath copy = new SubPath();
			if (base.Connections != null)
			{
				copy.Connections = new VLConnection[base.Connections.Length];
				for (int i = 0; i < base.Connections.Length; i++)
				{
					copy.Connections[i] = base.Connections[i].Clone();
				}
			}
			copy.Height = base.Height;
			copy.ID = this.ID;
			copy.IsRepeat = this.IsRepeat;
			copy.Left = base.Left;
			copy.Name = this.Name;
			copy.SetPanel(this.GetPanel());
			copy.SubPathID = this.SubPathID;
			copy.SubPathType = this.SubPathType;
			if (this.SubPlayItems != null)
			{
				copy.SubPlayItems = new SubPlayItem[this.SubPlayItems.Length];
				for (int j = 0; j < this.SubPlayItems.Length; j++)
				{
					copy.SubPlayItems[j] = this.SubPlayItems[j].Clone();
				}
			}
			copy.Top = base.Top;
			copy.Type = this.Type;
			copy.Width = base.Width;
			return copy;
		}

		public bool IsUHDAllowed()
		{
			// True only for the interactive-menu, out-of-mux sync stream and in-mux sync
			// enhancement video SubPath types.
			return this.SubPathType == SubPathType.InteractiveMenu || this.SubPathType == SubPathType.Out_of_mux_and_SyncElementaryStreams || this.SubPathType == SubPathType.In_mux_SyncEnhanementVideo;
		}
	}
}
