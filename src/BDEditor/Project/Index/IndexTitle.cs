/*
 * Represents one entry of the title index and the object it starts, either a movie object or a
 * Java object, chosen by ObjectType and looked up in the project by the Object number. Align
 * places the title and, beneath it, that object on the VLElement layout, and records a blue
 * connection to it. ToTree adds the title and its object to a tree view, and ToBDCPSTitle gathers
 * the clips reachable through its movie object into a CPS title.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using BDEditor.Project.CPS;
using BDEditor.Project.Element;
using Muxer.ObjectEditorAttributes;

namespace BDEditor.Project.Index
{
    [Serializable]
    [TypeConverter(typeof(PropertySorter))]
    public class IndexTitle : VLElement
    {
        private string m_name;

        [DisplayName("Name")]
        [PropertyOrder(3)]
        [Category("Properties")]
        [ReadOnly(false)]
        public string Name
        {
            get
            {
                return m_name;
            }
            // Besides storing the text, updates the caption of an attached panel and repaints it;
            // with no panel only the field changes.
            set
            {
                m_name = value;
                if (this.GetPanel() != null)
                {
                    this.GetPanel().Text = m_name;
                    this.GetPanel().Refresh();
                }
            }
        }

        [XmlAttribute]
        public int CPSUnit;

        private bool ShouldSerializeName() { return false; }

        private ObjectType m_objectType;
        private PlaybackType m_playbackType;
        private TitleAccessFlag m_accessFlag;
        private int m_object;
        private int m_titleNumber;

        [DisplayName("Title Number")]
        [Category("Properties")]
        [ReadOnly(true)]
        [PropertyOrder(5)]
        public int TitleNumber
		{
			get{ return m_titleNumber;}
			set{ m_titleNumber = value;}
		}
        
        [DisplayName("Object Type")]
        [ReadOnly(true)]
        [Category("Properties")]
        [PropertyOrder(10)]
        [Description("")]
        public ObjectType ObjectType
        {
            get { return m_objectType; }
            set { m_objectType = value; }
        }

        private bool ShouldSerializeObjectType() { return false; }

        [DisplayName("Playback Type")]
        [ReadOnly(false)]
        [Category("Properties")]
        [PropertyOrder(20)]
        [Description("")]
        public PlaybackType PlaybackType
        {
            get { return m_playbackType; }
            // SimulatedNonBlocking is never kept: assigning it stores Movie instead, so reading
            // back after setting that value yields Movie.
            set
            {
                m_playbackType = value;
                if (m_playbackType == PlaybackType.SimulatedNonBlocking)
                    m_playbackType = PlaybackType.Movie;
            }
        }

        private bool ShouldSerializePlaybackType() { return false; }

        [DisplayName("Access Flag")]
        [ReadOnly(false)]
        [Category("Properties")]
        [PropertyOrder(30)]
        [Description("")]
        public TitleAccessFlag AccessFlag
        {
            get { return m_accessFlag; }
            set { m_accessFlag = value; }
        }

        private bool ShouldSerializeAccessFlag() { return false; }

        [DisplayName("Object")]
        [ReadOnly(true)]
        [Category("Properties")]
        [PropertyOrder(40)]
        [Description("")]
        public int Object
        {
            get { return m_object; }
            set { m_object = value; }
        }

        public IndexTitle()
            : base()
        {
            m_name = "";
            CPSUnit = 1;
            this.Type = ElementType.Title;
            this.ObjectType = ObjectType.MovieObject;
        }

        /// <summary>
        /// Lays out from the title's current Top, Left, Width and Height, assigning a project ID on
        /// first use and discarding earlier connections. With distX = Width / 2, a title at Top 10,
        /// Height 40, Width 120 puts its object at y 10 + 40 + 60 = 110, same left edge.
        /// </summary>
        public void Align(BBProject project)
        {
            if (ID == 0) ID = project.GetID();
            Connections = new VLConnection[0];
            int cWidth = 0;
            int y = Top, x = Left, w = Width, h = Height, distX = Width / 2;

            if (ObjectType == ObjectType.MovieObject)
            {
                MovieObject obj = project.GetMovieObject(Object);
                if (obj != null)
                {
                    cWidth = obj.Align(project, y + h + distX, x, w, h, distX, true);
                    AddConnection(obj.ID, System.Drawing.Color.Blue);
                }
            }
            if (ObjectType == ObjectType.JavaObject)
            {
                BDEditor.Project.Java.BDJOFile bdjo = project.GetJavaObject(Object);
                if (bdjo != null)
                {
                    cWidth = bdjo.Align(project, y + h + distX, x, w, h, distX);
                    AddConnection(bdjo.ID, System.Drawing.Color.Blue);
                }
            }
            cWidth = Math.Max(cWidth, w + distX);
        }

        /// <summary>
        /// Used when the caller dictates position and size: the title takes the given box, and its
        /// object is aligned below only if not already aligned. An object shared by several titles
        /// therefore keeps its first placement, while each title still gets a connection to it.
        /// </summary>
        public int Align(BBProject project, int startY, int startX, int width, int height, int distX)
        {
            if (ID == 0) ID = project.GetID();
            Connections = new VLConnection[0];
            int cWidth = 0;
            
            Top = startY;
            Left = startX;
            Width = width;
            Height = height;

            if (ObjectType == ObjectType.MovieObject)
            {
                MovieObject obj = project.GetMovieObject(Object);
                if (obj != null)
                {
                    if (!obj.IsAligned())
                        cWidth = obj.Align(project, startY + height + distX, startX, width, height, distX, false);
                    AddConnection(obj.ID, System.Drawing.Color.Blue);
                }
            }
            if (ObjectType == ObjectType.JavaObject)
            {
                BDEditor.Project.Java.BDJOFile bdjo = project.GetJavaObject(Object);
                if (bdjo != null)
                {
                    if (!bdjo.IsAligned())
                        cWidth = bdjo.Align(project, startY + height + distX, startX, width, height, distX);
                    AddConnection(bdjo.ID, System.Drawing.Color.Blue);
                }
            }
            // Returns the width the title and its subtree occupy, never less than width + distX;
            // for example width 100, distX 50 and an already aligned object give 150.
            cWidth = Math.Max(cWidth, width + distX);
            return cWidth;
        }

        public TreeNode ToTree(TreeNode indexNode, BBProject project)
        {
            // An empty name is replaced by the localized title word plus the number, going through
            // the Name setter so an attached panel is updated too.
            if (Name == "") Name = StringManager.GetString("Title") + TitleNumber.ToString();
            TreeNode newNode = new TreeNode(Name);
            if (TitleNumber == 0) newNode.Text = StringManager.GetString("TopMenu");
            if (TitleNumber == 65535) newNode.Text = StringManager.GetString("FirstPlay");
            newNode.ImageIndex = (int)TreeIcons.Title;
            newNode.SelectedImageIndex = (int)TreeIcons.Title;
            newNode.Tag = this;
            TreeNode ttt = new TreeNode();
            if (ObjectType == ObjectType.MovieObject)
            {
                MovieObject mo = project.GetMovieObject(Object);
                if (mo != null)
                    mo.ToTree(newNode, project);
            }
            if (ObjectType == ObjectType.JavaObject)
            {
                // The Java object node shows the Object number as four lowercase hex digits, e.g.
                // 255 gives 00ff, and is tagged with the Java object when a project is given.
                ttt.Text = StringManager.GetString("BDJO")+": " + Object.ToString("x4");
                if (project != null)
                    ttt.Tag = project.GetJavaObject(Object);
                ttt.ImageIndex = (int)TreeIcons.Java;
                ttt.SelectedImageIndex = (int)TreeIcons.Java;
                newNode.Nodes.Add(ttt);
            }
            indexNode.Nodes.Add(newNode);
            return newNode;
        }

        /// <summary>
        /// Builds the CPS title from this title's number and unit, then follows the movie object's
        /// references. Each id in the second reference array is looked up as a playlist, and every
        /// clip that playlist uses is added with that clip's own CPS unit.
        /// </summary>
        public BDCPSTitle ToBDCPSTitle(BBProject project)
        {
            BDCPSTitle cpsTitle = new BDCPSTitle(TitleNumber, CPSUnit);
            try
            {
                int[] pcs, mobjs, jobjs;
                MovieObject mo = project.GetMovieObject(Object);
                mo.GetReferences(out pcs, out mobjs, out jobjs, project);
                for (int i = 0; i < mobjs.Length; i++)
                {
                    BDEditor.Project.PlayLists.PlayList pl = project.GetPlayList(mobjs[i]);
                    if (pl != null)
                    {
                        int[] cList = pl.GetUsedClips();
                        for (int j = 0; j < cList.Length; j++)
                            cpsTitle.AddClip(cList[j], project.Clips.GetClipByBDID(cList[j]).CPSUnit);
                    }
                }
            }
            catch
            { }
            // Any exception above, such as a missing movie object leaving mo null, is swallowed,
            // so the result keeps whatever clips were added before it; the unit is set again here
            // either way.
            cpsTitle.CPSUnit = this.CPSUnit;
            return cpsTitle;
        }
    }
}
