/*
 * Models XML-serializable command lists for buttons and movies, together with their labels.
 * CmdList_BlockType keeps every CmdListType in one array. Its Insert methods append a list with an
 * empty command array, a placeholder name and a movie-or-button code, GetCommands finds a list by
 * ID, and SaveToFile writes the first list whose parent object matches. CmdListType.SaveToFile
 * wraps its command info and labels in a CmdList, which adds the application version, and writes
 * it without namespace declarations. LabelInfoType keeps at most one label per command ID.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using System.IO;
//-----------------------
using Scenarist.AuthoringDBFile.FolderBlock;

namespace Scenarist.AuthoringDBFile.CmdListBlock
{
    //==========================================
    // CmdType.

    public class CmdType
    {
        // Operation code : 8bits
        // 0000 0000 : SetHighlightedButton (Button)
        // 1000 0000 : GoTo (Movie/Button, Class method arg=Button) 
        // Reserved   : Other Code
        public string operation_code;

        //-------------------------------------------
        // CmdType().

        public CmdType()
        {
        }
    }

    //==========================================
    // CmdInfoType.

    public class CmdInfoType
    {
        //-----
        [XmlElement("Cmd")]
        public CmdType[] Cmd;

        //-------------------------------------------
        // CmdInfoType().

        public CmdInfoType()
        {
        }
    }

    //==========================================
    // LabelInfoType.

    public class LabelInfoType
    {
        //-----
        [XmlElement("Label")]
        public LabelType[] Label;

        //-------------------------------------------
        // AddLabel().

        public void AddLabel(int commandID)
        {
            // A null array is treated as empty so the first label can be added.
            if (Label == null)
                Label = new LabelType[0];

            // Don't allow copies.

            for (int i=0; i<Label.Length; i++)
            {
                // A linear scan rejects a command ID that already has a label, so repeated calls
                // with the same ID leave the array unchanged.
                if (Label[i].CommandID == commandID)
                    return;
            }

            Array.Resize(ref Label, Label.Length + 1);
            // The name uses the new slot's index; with two labels already present, the third is
            // named "Command 2", so names follow insertion order, not the command ID.
            Label[Label.Length - 1].Name = "Command " + (Label.Length - 1);
            Label[Label.Length - 1].CommandID = commandID;
        }
        //-------------------------------------------
        // LabelInfoType().

        public LabelInfoType()
        {
        }
    }

    //==========================================
    // CmdList.

    public class CmdList
    {
        /// <summary>
        /// These three fields form the root written by CmdListType.SaveToFile, so the version
        /// travels with every saved list.
        /// </summary>
        public string ApplicationVersion;
        public CmdInfoType CmdInfo;
        public LabelInfoType LabelInfo;

        //-------------------------------------------
        // CmdList().

        public CmdList()
        {
            // XmlSerializer requires this parameterless constructor; it also sets the version
            // written to every file.
            ApplicationVersion = "0.2.0";
        }

        //-------------------------------------------
        // CmdList().

        public CmdList(CmdInfoType cmdInfo, LabelInfoType labelInfo)
        {
            ApplicationVersion = "0.2.0";
            // The references are stored as given, so the saved document shows the CmdListType's
            // current command info and labels.
            CmdInfo = cmdInfo;
            LabelInfo = labelInfo;
        }
    }

    //==========================================
    // CmdListType.

    public class CmdListType
    {
        // Atributes.

        [XmlAttribute]
        public int ID;
		[XmlAttribute]
        public string Name;
        [XmlAttribute]
        public int MovieOrButton; // 2 = IsButton, 1 = IsMovie.

        /// <summary>
        /// Without XmlAttribute these fields are written as child elements rather than attributes.
        /// </summary>
        public int ParentObjectID;
        public CmdInfoType CmdInfo;
        public LabelInfoType LabelInfo;

        //-------------------------------------------
        // CmdListType().

        public CmdListType()
        {
            // Let it be.

            LabelInfo = new LabelInfoType();
        }

        //-------------------------------------------
        // SaveToFile().

        public void SaveToFile(string fileName)
        {
            // Any existing file is deleted before the new one is written.
            if (File.Exists(fileName))
                File.Delete(fileName);

            // Wrapping makes CmdList the root element, so ID, Name and MovieOrButton are not part
            // of the saved file.
            CmdList cmdList = new CmdList(CmdInfo, LabelInfo);
            XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
            // Registering an empty prefix with an empty namespace stops XmlSerializer from adding
            // its default xsi and xsd declarations to the root.
            namespaces.Add(string.Empty, string.Empty);
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(CmdList));
            TextWriter textWriter = new StreamWriter(fileName);
            xmlSerializer.Serialize(textWriter, cmdList, namespaces);
            textWriter.Close();
        }
    }

    //==========================================
    // CmdList_BlockType.

    public class CmdList_BlockType
    {
        // Each button within a container (Button3 of a chain of "GoTo")
        // has it's own command list.

        [XmlElement("CmdList")]
        public CmdListType[] CmdList;

        //-------------------------------------------
        // CmdList_BlockType().

        public CmdList_BlockType()
        {
        }

        //-------------------------------------------
        // GetCommands().

        public CmdListType GetCommands(int ID)
        {
            // A null or empty array gives null, the same result as an ID that matches nothing.
            if (CmdList == null)
                return null;
            if (CmdList.Length == 0)
                return null;

            // Insert does not check for duplicate IDs, so the first list with a matching ID wins.
            for (int r = 0; r < CmdList.Length; r++)
            {
                if (CmdList[r].ID == ID)
                    return CmdList[r];
            }

            return null;
        }

        //-------------------------------------------
        // Insert().

        public void Insert(int parentButtonID, int ID)
        {
            if (CmdList == null)
                CmdList = new CmdListType[0];

            Array.Resize(ref CmdList, CmdList.Length + 1);
            // Each new list gets its own CmdInfo with a zero-length Cmd array, so readers can use
            // Cmd.Length without a null check; code 2 marks it as a button list.
            CmdList[CmdList.Length - 1] = new CmdListType(); 
            CmdList[CmdList.Length - 1].CmdInfo = new CmdInfoType(); 
            CmdList[CmdList.Length - 1].CmdInfo.Cmd = new CmdType[0];
            CmdList[CmdList.Length - 1].Name = "CmdList#";
            CmdList[CmdList.Length - 1].MovieOrButton = 2;
            CmdList[CmdList.Length - 1].ParentObjectID = parentButtonID;
            CmdList[CmdList.Length - 1].ID = ID;
        }

        //-------------------------------------------
        // SaveToFile().

        public void SaveToFile(int parentObjectID, string fileName)
        {
            // With no lists, nothing is written and any existing file is left alone.
            if (CmdList == null)
                return;
            if (CmdList.Length == 0)
                return;

            for (int i=0; i<CmdList.Length; i++)
            {
                // Matching is by ParentObjectID, not ID; only the first match is saved, and with
                // no match no file is written.
                if (parentObjectID == CmdList[i].ParentObjectID)
                {
                    CmdList[i].SaveToFile(fileName);
                    break;
                }
            }
        }

        //-------------------------------------------
        // Insert().

        public void Insert(int parentButtonID, int ID, Boolean isMovie)
        {
            // Same as the other Insert, except isMovie chooses MovieOrButton: 1 for a movie, 2 for
            // a button.
            if (CmdList == null)
                CmdList = new CmdListType[0];

            Array.Resize(ref CmdList, CmdList.Length + 1);
            CmdList[CmdList.Length - 1] = new CmdListType(); 
            CmdList[CmdList.Length - 1].CmdInfo = new CmdInfoType(); 
            CmdList[CmdList.Length - 1].CmdInfo.Cmd = new CmdType[0];
            CmdList[CmdList.Length - 1].Name = "CmdList#";
            if (isMovie)
                CmdList[CmdList.Length - 1].MovieOrButton = 1;
            else
                CmdList[CmdList.Length - 1].MovieOrButton = 2;
            CmdList[CmdList.Length - 1].ParentObjectID = parentButtonID;
            CmdList[CmdList.Length - 1].ID = ID;
        }

        //-------------------------------------------
        // AddCommand().

        public void AddCommand(int ID, byte[] buffer) 
        {
        }
    }
}
