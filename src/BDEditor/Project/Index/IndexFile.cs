/*
 * Models the disc's title index: a content-provider string, a First Play entry, a Top Menu entry
 * and an ordered array of regular titles, all IndexTitle objects. The constructor sets First Play
 * to title number 65535 and Top Menu to 0. ToTree reapplies those numbers before drawing, because
 * IndexTitle.ToTree picks their special labels from exactly those values. Remove and RecalcTitleID
 * keep regular titles numbered 1..n. ToTree clears the TreeView and rebuilds it with the index as
 * root and each title, in array order, below it.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Collections.Generic;
using System.Windows.Forms;
using BDEditor.Project.Element;
using BDEditor.Project.Data;
using BDEditor.Project.CPS;
using Muxer.ObjectEditorAttributes;

namespace BDEditor.Project.Index
{
    [Serializable]
    [TypeConverter(typeof(PropertySorter))]
    public class IndexFile : BBElement
    {
        [DisplayName("Content Provider")]
        [PropertyOrder(10)]
        [Description("")]
        [Category(" Properties")]
        [ReadOnly(false)]

        public string ContentProviderData
        {
            get { return m_contentProviderData; }
            set { m_contentProviderData = value; }
        }

        private string m_contentProviderData;

        /// <summary>
        /// Follows the ShouldSerialize naming pattern that component-model tools look up by
        /// reflection; returning false reports the value as never needing to be persisted.
        /// </summary>
        private bool ShouldSerializeContentProviderData()  { return false; }

        private ObjectType m_firstPlayObjectType;
        private PlaybackType m_firstPlayPlaybackType;
        private int m_firstPlayObject;
        private ObjectType m_topMenuObjectType;
        private PlaybackType m_topMenuPlaybackType;
        private int m_topMenuObject;

        [ReadOnly(true)]
        [Description("")]
        [Category("First Play")]
        [PropertyOrder(20)]
        [DisplayName("First Play")]
        public IndexTitle FirstPlay
        {
            get { return m_firstPlay; }
            set { m_firstPlay = value; }
        }
		
        [PropertyOrder(30)]
        [Category("Top Menu")]
        [DisplayName("Top Menu")]
        [Description("")]
        [ReadOnly(true)]
        public IndexTitle TopMenu
        {
            get { return m_topMenu; }
            set { m_topMenu = value; }
        }
		
        private IndexTitle[] m_titles;
        private IndexTitle m_firstPlay;
        private IndexTitle m_topMenu;


        [DisplayName("Titles")]
        [Description("Titles List. Located in Index.bdmv file.")]
        [ReadOnly(true)]
        [Category("Titles List")]
        [TypeConverter(typeof(Muxer.ObjectEditorAttributes.ArrayTypeConverter))]
        [PropertyOrder(100)]
		
        public IndexTitle[] Titles
        {
            get { return m_titles; }
            set { m_titles = value; }
        }

        public IndexFile() : base()
        {
            Type = ElementType.TitlesIndex;

            // The default provider text comes from the localized string table, not a literal.
            ContentProviderData = StringManager.GetString("BDOCP");
            
            FirstPlay = new IndexTitle();
            FirstPlay.TitleNumber = 65535;
            FirstPlay.ObjectType = ObjectType.MovieObject;

            TopMenu = new IndexTitle();
            TopMenu.TitleNumber = 0;
            TopMenu.ObjectType = ObjectType.MovieObject;
            // An empty array rather than null, so Remove and RecalcTitleID can read Length
            // straight away.
            m_titles = new IndexTitle[0];
        }

        public void Remove(int titleNumber)
        {
            // Keeps every title whose number differs, so all duplicates of that number are
            // dropped; the survivors are then renumbered in place on the same objects. Example:
            // titles 1,2,3 with titleNumber 2 become two titles numbered 1 and 2.
            IndexTitle[] newTitles = new IndexTitle[0];
            for (int i=0; i<m_titles.Length; i++)
                if (m_titles[i].TitleNumber != titleNumber)
                {
                    Array.Resize(ref newTitles, newTitles.Length + 1);
                    newTitles[newTitles.Length - 1] = m_titles[i];
                }

            // renumber
            for (int i = 0; i < newTitles.Length; i++)
                newTitles[i].TitleNumber = i+1;

            m_titles = newTitles;
        }

        public void RecalcTitleID()
        {
            for (int i = 0; i < m_titles.Length; i++)
                m_titles[i].TitleNumber = i + 1;
        }

        public void ToTree(TreeView treeTitles, BBProject project)
        {
            treeTitles.Nodes.Clear();

            TreeNode indexNode = new TreeNode(StringManager.GetString("Title"));
            indexNode.ImageIndex = (int)TreeIcons.Index;
            indexNode.SelectedImageIndex = (int)TreeIcons.Index;
            indexNode.Tag = this;

            // Reset before drawing because IndexTitle.ToTree labels number 65535 as First Play and
            // 0 as Top Menu.
            FirstPlay.TitleNumber = 65535;
            FirstPlay.ToTree(indexNode, project);
            TopMenu.TitleNumber = 0;
            TopMenu.ToTree(indexNode, project);

            if (m_titles != null)
                for (int i = 0; i < Titles.Length; i++)
                    Titles[i].ToTree(indexNode, project);

            treeTitles.Nodes.Add(indexNode);
            indexNode.Expand();
        }
    }
}
