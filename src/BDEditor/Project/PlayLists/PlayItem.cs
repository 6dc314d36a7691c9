/*
 * Models one playing interval of a playlist for the editor. It exposes its settings to a property
 * grid through the attributes on each property and keeps an attached panel, reached through
 * GetPanel, in step with its name and position. ToTree builds a tree branch holding the user
 * operations, the main clip and any angle clips, looking each clip up in the project by its
 * numeric clip ID. Align places the item and its panel and returns a horizontal step for the
 * caller. Clone calls Clone on the nested angles, connections, PiP data, STN table and user
 * operations, but keeps the same panel and project. UpdatePIDs moves subtitle and menu stream PIDs
 * onto the HDR or non-HDR base to match the clip's linked video.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Xml.Serialization;

using System.ComponentModel;
using BDEditor.Project.STNTable;
using BDEditor.Project.UOP;

using BDEditor.Project.Clips;
using BDEditor.Utils;
using Muxer.ObjectEditorAttributes;

namespace BDEditor.Project.PlayLists
{
    [TypeConverter(typeof(Muxer.ObjectEditorAttributes.PropertySorter))]
    public class PlayItem : PLCommonItem
    {
        

        private UserOperations _UserOperations;
        private UOPType _RandomAccess;
        private int _PlayItemID;
        private StillMode _StillMode;
        private int _StillTime;
        private bool _IsMultiAngle;
        private string _Name;
        private PLAngles _Angles;
        private BDEditor.Project.STNTable.STNTable _STNTable;
        private PiPData _PiPData;

        /// <summary>
        /// Starts with an empty angle list and an empty STN table, so UpdatePIDs and Clone find a
        /// table here; UserOperations stays null until it is assigned.
        /// </summary>
        public PlayItem()
        {
            _Angles = new PLAngles();
            this._STNTable = new BDEditor.Project.STNTable.STNTable();
            this.ConnectionCondition = ConnectionCondition.NotSeamless;
        }

        /// <summary>
        /// Returns an empty string, so a control that shows this object through ToString shows no
        /// text; Name is the label used by the panel and by ToTree.
        /// </summary>
        public override string ToString()
        {
            return string.Empty;
        }

        

        [PropertyOrder(3)]
        [DisplayName("Name")]
        [Category("PlayItem")]
        [ReadOnly(false)]
        [Description("The PlayItem specifies a time based playing interval from the StartTime until the EndTime. The playing interval refers to a single Clip when the PlayItem does not have a multi-angle structure. The playing interval refers to more that one Clip when the PlayItem has a multi-angle structure.\n When a PlayList is composed of two or more PlayItems and Playback Type field in the PlayList is set to \"Sequential playback\", the playing intervals of these PlayItems shell be placed in line without a time gap or overlap.")]
        public string Name
        {
            get
            {
                return this._Name;
            }
            // When a panel is attached, its caption is updated and the panel is redrawn at once;
            // with no panel, only the field changes.
            set
            {
                this._Name = value;
                if (this.GetPanel() != null)
                {
                    this.GetPanel().Text = this._Name;
                    this.GetPanel().Refresh();
                }
            }
        }

        [Category("Properties")]
        [Description("Unique ID of this PlayItem in PlayList.")]
        [DisplayName("PlayItem ID")]
        [PropertyOrder(5)]
        [ReadOnly(true)]
        public int PlayItemID
        {
            get
            {
                return this._PlayItemID;
            }
            set
            {
                this._PlayItemID = value;
            }
        }

        [DisplayName("Clip ID")]
        [PropertyOrder(10)]
        [ReadOnly(true)]
        [Description("This field specifies the name of a Clip used by the PlayItem.")]
        [Category("Properties")]
        public string ClipID
        {
            // Reads go through GetClipID, while writes go to the base ClipID; ToTree later parses
            // this text as an integer.
            get
            {
                return this.GetClipID();
            }
            set
            {
                base.ClipID = value;
            }
        }

        [Category("Properties")]
        [PropertyOrder(20)]
        [DisplayName("Is Multiangle")]
        [Description("This field indicates the validity and presence of a multi Clips. If multi clips are present, then this field shall be \"True\".")]
        [ReadOnly(true)]
        public bool IsMultiAngle
        {
            get
            {
                return this._IsMultiAngle;
            }
            // A plain flag: AddAngle sets it to true, and no code here clears it again.
            set
            {
                this._IsMultiAngle = value;
            }
        }

        [PropertyOrder(70)]
        [Description("The User Operations mask determines permissions of User Operations for the duration of the corresponding PlayItem. Each PlayList and PlayItem contain a User Operations mask, and only when all two mask fields for a User Operation are set to \"Permitted\" is the corresponding User Operation valid. If any one of two fields for a User Operation is set to \"Prohibited\", the corresponding User Operation is invalid for the duration of the corresponding PlayItem.")]
        [ReadOnly(false)]
        [Category("Properties")]
        [DisplayName("User Operations")]
        public UserOperations UserOperations
        {
            get
            {
                return this._UserOperations;
            }
            set
            {
                this._UserOperations = value;
            }
        }

        [Category("Properties")]
        [ReadOnly(false)]
        [DisplayName("Random Access")]
        [Description("If RandomAcess flag is set to \"Prohibited\" for a certain PlayItem, it indicates that the BD Player restricts user operations that would result in a Jump into that flagged PlayItem. The user operations \"Chapter search\", \"Time search\", \"Skip to next point\", \"Skip back to previous point\", \"Forward Play\" and \"Backward Play\" are affected by the RandomAccess flag.")]
        [PropertyOrder(80)]
        [Editor(typeof(BDEditor.Project.UOP.BackgroundEditorUOP), typeof(UITypeEditor))]
        public UOPType RandomAccess
        {
            get
            {
                return this._RandomAccess;
            }
            set
            {
                this._RandomAccess = value;
            }
        }


        [ReadOnly(false)]
        [PropertyOrder(70)]
        [Description("0 - Not still.\n1 - Still the last video presentation unit (last video frame) for finite duration.\n2 - Still the last video presentation unit (last video frame) for infinite duration.")]
        [TypeConverter(typeof(Muxer.ObjectEditorAttributes.EnumTypeConverter))]
        [DisplayName("Still Mode")]
        [Category("Properties")]
        public StillMode StillMode
        {
            get
            {
                return this._StillMode;
            }
            // Values 0, 1 and 2 mean no still, a still of finite length, and a still of infinite
            // length, as the description lists.
            set
            {
                this._StillMode = value;
            }
        }

        


        [Description("This field indicates the duration time of the still in units of second.")]
        [DisplayName("Still Time")]
        [ReadOnly(false)]
        [Category("Properties")]
        [PropertyOrder(75)]
        public int StillTime
        {
            get
            {
                return this._StillTime;
            }
            // Stored as given, in seconds, with no range check here.
            set
            {
                this._StillTime = value;
            }
        }
        
        [Category("Properties")]
        [ReadOnly(true)]
        [DisplayName("Angles")]
        [PropertyOrder(100)]
        public PLAngles Angles
        {
            get
            {
                return this._Angles;
            }
            set
            {
                this._Angles = value;
            }
        }

        [ReadOnly(true)]
        [DisplayName("STN Table")]
        [Description("This table defines a list of elementary streams in whitch the BD Player can select during presentation of the PlayItem and its related SubPaths. For the STN Table of each PlayItem in a PlayList, it is at the content author's discretion to decide which elementary streams of the main Clip and the SubPaths have an entry in this STN Table.")]
        [Editor(typeof(ObjectIDEditor), typeof(UITypeEditor))]
        [Category("Properties")]
        [PropertyOrder(200)]
        public BDEditor.Project.STNTable.STNTable STNTable
        {
            get { return _STNTable; }
            set { _STNTable = value; }
        }

        /// <summary>
        /// Rebuilds the angle list if it is null, so a PlayItem whose Angles was set to null can
        /// still take angles; each call appends the clip ID and marks the item as multi-angle.
        /// </summary>
        public void AddAngle(string clipID)
        {
            if (this._Angles == null)
            {
                this._Angles = new PLAngles();
            }

            this._Angles.Add(clipID);
            this.IsMultiAngle = true;
        }

        /// <summary>
        /// A public field that is serialized as repeated PiPData XML elements; null means there is
        /// no PiP data, and Clone copies it element by element.
        /// </summary>
        [Category("Properties")]
        [ReadOnly(true)]
        [XmlElement("PiPData")]
        public PiPData[] PiPData;
        

        /// <summary>
        /// Reuses the node passed in, or else makes a new node named after Name. Children are
        /// appended with Nodes.Add, so any children the passed node already has are kept, and a
        /// second call on the same node adds the child nodes again.
        /// </summary>
        public TreeNode ToTree(BBProject project, TreeNode setNodePI)
        {
            TreeNode tnPlayItem = setNodePI;
            if (tnPlayItem == null)
            {
                tnPlayItem = new TreeNode(this.Name);
            }
            tnPlayItem.ImageIndex = 1;
            tnPlayItem.SelectedImageIndex = 1;
            tnPlayItem.Tag = this;


            // The user operations node is always added, even when UserOperations is null, in which
            // case its Tag is null.
            TreeNode tnUOP = new TreeNode("User Operations");
            tnUOP.ImageIndex = 5;
            tnUOP.SelectedImageIndex = 5;
            tnUOP.Tag = this.UserOperations;
            tnPlayItem.Nodes.Add(tnUOP);

            // int.Parse throws when ClipID is null or not numeric, but a numeric ID with no
            // matching clip only skips the clip node.
            Clip clip = project.Clips.GetClipByBDID(int.Parse(this.ClipID));
            if (clip != null)
            {
                TreeNode tnClip = new TreeNode(clip.Name);
                tnClip.ImageIndex = 6;
                tnClip.SelectedImageIndex = 6;
                tnClip.Tag = clip;

                tnPlayItem.Nodes.Add(tnClip);
            }

            // Angle clips become siblings of the main clip node, and only when the flag is set and
            // the angle array exists; any angle ID with no matching clip is skipped.
            if (this.IsMultiAngle == true && this.Angles != null && this.Angles.Angles != null)
            {
                for (int i = 0; i < this.Angles.Angles.Length; i++)
                {
                    Clip clipAngle = project.Clips.GetClipByBDID(int.Parse(this.Angles.Angles[i].ClipID));
                    if (clipAngle != null)
                    {
                        TreeNode tnAngleClip = new TreeNode(clipAngle.Name);
                        tnAngleClip.ImageIndex = 6;
                        tnAngleClip.SelectedImageIndex = 6;
                        tnAngleClip.Tag = clipAngle;

                        tnPlayItem.Nodes.Add(tnAngleClip);
                    }
                }
            }

            return tnPlayItem;
        }

        /// <summary>
        /// Lays the item out as a box at (startX, startY) with the given size and gives it a
        /// project ID the first time. The return value is width + distX, or 0 if that sum is
        /// negative, because maxY never changes from 0. For example, width 120 and distX 30 return
        /// 150.
        /// </summary>
        public int Align(BBProject project, int startY, int startX, int width, int height, int distX)
        {
            // An ID of 0 means none has been assigned yet, so a nonzero ID, including one copied
            // by Clone, is kept.
            if (this.ID == 0)
            {
                this.ID = project.GetID();
            }

            // Any connections are dropped each time the item is laid out again.
            this.Connections = new VLConnection[0];

            int maxY = 0;

            this.Top = startY;
            this.Left = startX;
            this.Width = width;
            this.Height = height;

            // The panel is optional; when one is attached, it gets the same bounds as the item.
            if (this.GetPanel() != null)
            {
                this.GetPanel().Top = this.Top;
                this.GetPanel().Left = this.Left;
                this.GetPanel().Width = this.Width;
                this.GetPanel().Height = this.Height;
            }

            int maxD = width + distX;


            return Math.Max(maxY, maxD);
        }

        /// <summary>
        /// Builds a copy on top of a fresh PlayItem, so the constructor's empty angle list and STN
        /// table stay in place when the source has null for them.
        /// </summary>
        public PlayItem Clone()
        {
            PlayItem playitem = new PlayItem();
            if (this.Angles != null)
            {
                playitem.Angles = new PLAngles();
                // When the source has a PLAngles whose inner array is null, the copy gets an empty
                // PLAngles, and IsDifferentAudios and IsSeamlessAngleChange are not copied, since
                // those copies sit inside this block.
                if (this.Angles.Angles != null)
                {
                    playitem.Angles.Angles = new PLAngle[this.Angles.Angles.Length];
                    for (int i = 0; i < this.Angles.Angles.Length; i++)
                    {
                        playitem.Angles.Angles[i] = this.Angles.Angles[i].Clone();
                    }
                    playitem.Angles.IsDifferentAudios = this.Angles.IsDifferentAudios;
                    playitem.Angles.IsSeamlessAngleChange = this.Angles.IsSeamlessAngleChange;
                }
            }
            playitem.ClipID = this.ClipID;
            playitem.ConnectionCondition = this.ConnectionCondition;

            if (this.Connections != null)
            {
                playitem.Connections = new VLConnection[this.Connections.Length];
                for (int i = 0; i < Connections.Length; i++)
                {
                    // Each connection is cloned one by one; a null entry in the source array would
                    // throw here.
                    playitem.Connections[i] = this.Connections[i].Clone();
                }
            }

            playitem.EndTime = this.EndTime;
            playitem.Height = this.Height;
            // The copy keeps the same ID, and Align keeps it because it is nonzero, so the source
            // and the copy share one identifier.
            playitem.ID = this.ID;
            playitem.INTime = this.INTime;
            playitem.IsMultiAngle = this.IsMultiAngle;
            playitem.Left = this.Left;
            // Name is set while the copy has no panel yet, so its setter only stores the text; the
            // next line then attaches the source's own panel object, so later Name or Align calls
            // on either item move and relabel the same panel.
            playitem.Name = this.Name;
            playitem.OUTTime = this.OUTTime;
            playitem.SetPanel(this.GetPanel());

            if (this.PiPData != null)
            {
                // Starts empty and grows by one slot per element with Array.Resize, so the final
                // length equals the source length; each element is cloned, and a null element
                // would throw.
                playitem.PiPData = new PiPData[0];
                for (int i = 0; i < this.PiPData.Length; i++)
                {
                    Array.Resize(ref playitem.PiPData, playitem.PiPData.Length + 1);
                    playitem.PiPData[playitem.PiPData.Length - 1] = this.PiPData[i].Clone();
                }
            }

            playitem.PlayItemID = this.PlayItemID;
            playitem.Project = this.Project;
            playitem.RandomAccess = this.RandomAccess;
            playitem.StartTime = this.StartTime;
            playitem.StillMode = this.StillMode;
            playitem.StillTime = this.StillTime;
            // A null source table leaves the copy with the empty table from the constructor
            // instead of null.
            if (this.STNTable != null)
            {
                playitem.STNTable = this.STNTable.Clone();
            }

            playitem.Top = this.Top;
            playitem.Type = this.Type;

            if (this.UserOperations != null)
            {
                playitem.UserOperations = this.UserOperations.Clone();
            }
            playitem.Width = this.Width;

            return playitem;
        }

        /// <summary>
        /// Returns the file name of the main clip's video asset, or null when there is no clip; any
        /// exception on the way, such as a missing Video or Asset, also gives null.
        /// </summary>
        public string GetMainVideo()
        {
            try
            {
                Clip clip = this.GetClip();

                if (clip == null)
                {
                    return null;
                }

                return clip.Video.Asset.FileName;
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// An item with no resolvable main video is never treated as a slide show; otherwise the
        /// answer comes from FormatUtils, based on the file name alone.
        /// </summary>
        public bool IsSlideShow()
        {
            string mainVideo = this.GetMainVideo();
            if (mainVideo == null)
            {
                return false;
            }
            return FormatUtils.IsSlideShow(mainVideo);
        }
        /// <summary>
        /// Does nothing when the clip has no video or the project has no video asset for its
        /// LinkDataID. Otherwise, for each subtitle entry, it finds the entry's offset from
        /// whichever presentation-graphics base its current PID belongs to, HDR or not. It then
        /// adds that offset back onto the base that matches video.IsHDR(). For example, a PID 3
        /// above the non-HDR base becomes the HDR base plus 3 for an HDR video. Menu entries get
        /// the same treatment with the interactive-graphics bases. STNTable must not be null here.
        /// </summary>
        public void UpdatePIDs(BBProject project, Clip clip)
        {
            if (clip.Video == null)
            {
                return;
            }

            BDEditor.Project.Data.VideoFile video = project.Assets.GetVideo(clip.Video.LinkDataID);
            if (video == null)
            {
                return;
            }
            // A null subtitle array or a null menu array just skips that group of entries.
            if (this.STNTable.Subtitles != null)
            {
                for (int i = 0; i < this.STNTable.Subtitles.Length; i++)
                {
                    int num = 0;
                    if (BDEditor.Constants.StreamID.IsPresentationHDR(this.STNTable.Subtitles[i].StreamPIDofmainClip))
                    {
                        num = this.STNTable.Subtitles[i].StreamPIDofmainClip - BDEditor.Constants.StreamID.Presentation_Graphics_0_streamHDR;
                    }
                    else
                    {
                        num = this.STNTable.Subtitles[i].StreamPIDofmainClip - BDEditor.Constants.StreamID.Presentation_Graphics_0_stream;
                    }
                    if (video.IsHDR())
                    {
                        this.STNTable.Subtitles[i].StreamPIDofmainClip = BDEditor.Constants.StreamID.Presentation_Graphics_0_streamHDR + num;
                    }
                    else
                    {
                        this.STNTable.Subtitles[i].StreamPIDofmainClip = BDEditor.Constants.StreamID.Presentation_Graphics_0_stream + num;
                    }
                }
            }
            if (this.STNTable.Menu != null)
            {
                for (int j = 0; j < this.STNTable.Menu.Length; j++)
                {
                    int num2 = 0;
                    if (BDEditor.Constants.StreamID.IsInteractiveHDR(this.STNTable.Menu[j].StreamPIDofmainClip))
                    {
                        num2 = this.STNTable.Menu[j].StreamPIDofmainClip - BDEditor.Constants.StreamID.Interactive_Graphics_0_streamHDR;
                    }
                    else
                    {
                        num2 = this.STNTable.Menu[j].StreamPIDofmainClip - BDEditor.Constants.StreamID.Interactive_Graphics_0_stream;
                    }
                    if (video.IsHDR())
                    {
                        this.STNTable.Menu[j].StreamPIDofmainClip = BDEditor.Constants.StreamID.Interactive_Graphics_0_streamHDR + num2;
                    }
                    else
                    {
                        this.STNTable.Menu[j].StreamPIDofmainClip = BDEditor.Constants.StreamID.Interactive_Graphics_0_stream + num2;
                    }
                }
            }

        }
        
        
               
        /// <summary>
        /// The editor for the STN table property: it asks for a modal style whenever a context
        /// exists, which gives the property grid an ellipsis button, but EditValue defers to the
        /// base editor, which gives the value back unchanged.
        /// </summary>
        public class ObjectIDEditor : UITypeEditor
        {
            public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
            {

                return base.EditValue(context, provider, value);

            }
            public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
            {
                if (context != null)
                    return UITypeEditorEditStyle.Modal;
                return base.GetEditStyle(context);
            }
        }
    }
}
