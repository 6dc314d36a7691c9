/*
 * Defines a serializable project that gathers info, settings, assets, clips, playlists, index,
 * movie objects, Java data, CPS units and aliases, along with the playlist, mark and
 * playlist-container types it uses. The parameterless constructor builds an empty project. The
 * second constructor builds one from a Project.BBProject: most members end up referring to the
 * source's own objects, and only the settings and playlists are produced anew, through a copy
 * constructor and Clone2.
 */
using System;
using System.IO;
using System.IO.Compression;
using BDEditor.Project.Data;

namespace BDEditor.Project040
{
    [Serializable]
    public class BBProject
    {
        public Project.BBProjectInfo ProjectInfo;
        public Project.BBProjectSettings ProjectSettings;
        public Project.Data.Assets Assets;
        public Project.Clips.Clips Clips;
        public PlayLists2 PlayLists;
        public Project.Index.IndexFile IndexFile;
        public Project.MovieObject[] MovieObjects;
        public Project.Java.JavaData Java;
        public Project.CPS.CPSUnits CPS;
        public Project.Registers.BBNames Aliases;
        public string Signature;

        public BBProject()
        {
            ProjectInfo = new Project.BBProjectInfo();
            ProjectSettings = new Project.BBProjectSettings();
            Assets = new Project.Data.Assets();
            Clips = new Project.Clips.Clips();
            PlayLists = new PlayLists2();
            IndexFile = new Project.Index.IndexFile();
            // A fresh project always has two movie objects, and right after, the index's top menu
            // entry is set to 1.
            MovieObjects = new Project.MovieObject[2];
            MovieObjects[0] = new Project.MovieObject();
            MovieObjects[1] = new Project.MovieObject();
            IndexFile.TopMenu.Object = 1;
        }
        public BBProject(Project.BBProject source)
        {
            ProjectInfo = new Project.BBProjectInfo();
            ProjectSettings = new Project.BBProjectSettings();
            Assets = new Project.Data.Assets();
            Clips = new Project.Clips.Clips();
            PlayLists = new PlayLists2();
            IndexFile = new Project.Index.IndexFile();
            // These assignments replace the objects created just above. ProjectInfo, Assets,
            // Clips, IndexFile, MovieObjects, Java, CPS and Aliases are shared with source, so a
            // change made through either project shows in the other.
            ProjectInfo = source.ProjectInfo;
            ProjectSettings = new Project.BBProjectSettings(source.ProjectSettings);
            Assets = source.Assets;
            Clips = source.Clips;
            PlayLists = source.PlayLists.Clone2();
            IndexFile = source.IndexFile;
            MovieObjects = source.MovieObjects;
            Java = source.Java;
            CPS = source.CPS;
            Aliases = source.Aliases;
            Signature = source.Signature;
        }
    }

    [Serializable]
    public class PlayMark2 : BDEditor.Project.Element.BBElement
    {
        public Int64 TimePTS;
        public int MarkID;
        public Project.PlayLists.TimeMarkType MarkType;
        public int RefToPI;  //PlayItemIndex
    }

    
    [Serializable]
    public class PlayList2 : BDEditor.Project.VLElement
    {
        /// <summary>
        /// Backing field for TimeMarks. Nothing here creates it, so it stays null until set and
        /// readers must allow for no array.
        /// </summary>
        private PlayMark2[] m_timeMarks;
        public string Name;
        public int PlayListID;
        public Project.PlayLists.PLPlaybackType PlayBackType;
        public int PlayBackCount;
        public Project.UOP.UserOperations UserOperations;
        public bool RandomAccess;
        public bool AudioMix;
        public bool LosslessMayBypassMixed;
        public BDEditor.Project.PlayLists.PlayItem[] PlayItems;
        public BDEditor.Project.PlayLists.SubPath[] SubPaths;

        /// <summary>
        /// These attributes make XML serialization write each mark as a PlayMark element, and make
        /// the property grid show the array read-only at position 120 under Properties.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute("PlayMark")]
        [Muxer.ObjectEditorAttributes.PropertyOrder(120)]
        [System.ComponentModel.DisplayName("Time Marks")]
        [System.ComponentModel.CategoryAttribute("Properties")]
        [System.ComponentModel.TypeConverter(typeof(Muxer.ObjectEditorAttributes.ArrayTypeConverter))]
        [System.ComponentModel.ReadOnly(true)]
        [System.ComponentModel.DescriptionAttribute("")]
        public PlayMark2[] TimeMarks { get => m_timeMarks; set => m_timeMarks = value; }
    }

    [Serializable]
    public class PlayLists2
    {
        /// <summary>
        /// Each playlist is written to XML as a PlayList element. The constructor does not create
        /// this array, so it can be null.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute("PlayList")]
        public PlayList2[] PList;
    }
}
