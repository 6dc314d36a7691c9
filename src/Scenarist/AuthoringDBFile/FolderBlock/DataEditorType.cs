/*
 * Keeps the root list of folders and resolves backslash-separated folder paths against it. A path
 * is split into its non-empty name segments, which go to a scratch FolderType whose Folders field
 * points at the root array. This lets FolderType's lookup and creation logic run on the root level
 * too. The scratch object's array is then assigned back to the root. ClipFolderType gives each
 * clip folder a fresh GUID and marks its clip IDs as unset.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
//---------------------------------------------------
using Scenarist.AuthoringDBFile.CPCMFBlock;
//---------------------------------------------------

namespace Scenarist.AuthoringDBFile.FolderBlock
{
    // Root.

    public class DataEditorType
    {
	    //-----
        [XmlElement("Folder")]
		public FolderType[] Folders;
        //=====

        // Temp variables.

        FolderType m_Temporary;

        //-------------------------------------------
        // DataEditorType().

        public DataEditorType()
        {
            // Starting with an empty array lets path lookups and SetUpGUIDs run before any folder
            // exists.
            Folders = new FolderType[0];
        }

        //-------------------------------------------
        // SetUpGUIDs().

        public void SetUpGUIDs()
        {
            if (Folders == null)
                return;

           for (int i=0;i<Folders.Length;i++)
           {
                // Any existing GUID is replaced, so every call gives each folder a new value.
                Folders[i].GUID = Guid.NewGuid().ToString();
                Folders[i].SetUpGUIDs();
           }
        }

        //-------------------------------------------
        // ProcessFolderPath().

        List<string> ProcessFolderPath(string folderPath)
        {
            List<string> tempArray = new List<string>();
            if (folderPath == null)
                return tempArray;
            // A leading backslash is added if missing; "A\B" becomes "\A\B" and splits into "",
            // "A", "B". Callers reject an empty string first, because reading index 0 of one
            // throws.
            if (folderPath[0] != '\\')
                folderPath = "\\" + folderPath;

            string[] tempSplitArray = folderPath.Split('\\');
            for (int i = 0; i < tempSplitArray.Length; i++)
            {
                // Empty pieces from leading, doubled or trailing separators are dropped, so
                // "\A\\B\" yields just A and B.
                if (String.IsNullOrEmpty(tempSplitArray[i]) == false)
                    tempArray.Add(tempSplitArray[i]);
            }

            return tempArray;
        }

        //-------------------------------------------
        public int CreateFolder(string folderPath, AuthoringDBFile project)
        {
            if (folderPath == null)
                return -1;
            if (folderPath == "")
                return -1;

            // The scratch folder stands in for the root so GetOrCreateFolder can add to the
            // top-level array like any folder's children.
            m_Temporary = new FolderType();
            m_Temporary.Folders = Folders;
            int folderID = m_Temporary.GetOrCreateFolder(ProcessFolderPath(folderPath), project).ID;
            // The array is assigned back in case the call replaced it while adding folders.
            Folders = m_Temporary.Folders;

            return folderID;
        }

        //-------------------------------------------
        public int GetFolderID(string folderPath)
        {
            if (folderPath == "")
                return -1;

            m_Temporary = new FolderType();
            m_Temporary.Folders = Folders;
            FolderType folder = m_Temporary.GetFolder(ProcessFolderPath(folderPath));
            Folders = m_Temporary.Folders;
            // -1 signals that no folder matches the path, as it does for an empty path.
            if (folder == null)
                return -1;

            return folder.ID;
        }
    }

    //-----
    // ClipFolder.

    public class ClipFolderType
    {
	    //-----
		[XmlAttribute]
		public int ID;
        [XmlAttribute]
        public Guid GUID;
		[XmlAttribute]
		public string Name;

	    //-----
		[XmlIgnore]
		public int avcClipID;
        [XmlIgnore]
		public int mvcClipID;

        //-------------------------------------------
        // ClipFolderType().

        public ClipFolderType()
        {
            // Every new instance gets its own GUID; when loading, XmlSerializer overwrites it from
            // the attribute if the attribute is present.
            GUID = Guid.NewGuid();

            // -1 marks a clip ID as unset; both fields are XmlIgnore, so they are not saved and
            // return to -1 after loading.
            avcClipID = -1;
            mvcClipID = -1;
        }
    }
}
