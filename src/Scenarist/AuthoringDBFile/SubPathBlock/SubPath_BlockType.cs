/*
 * Holds the serialized list of SubPath records and lets callers append to it and look entries up
 * by ID. Insert grows the array by one and fills the new last slot. GetSubPath scans that same
 * array, so both work on the one SubPath field that XML serialization also reads and writes.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.CompilerServices;

namespace Scenarist.AuthoringDBFile.SubPathBlock
{
    public class SubPathType
    {
        [XmlAttribute]
        public int ID;

        [XmlAttribute]
        public bool UpdateFlag = false;				//for NITRO import

        public string Name;				//name, must be unique, can be changed
        public int ParentObjectID;	//PlayList.ID
        public int SubPath_type;
        public bool is_repeat_SubPath;
        public SubPlayItemIDListType SubPlayItemIDList;	//list of SubPlayItems
    }

    public class SubPath_BlockType
    {
        [XmlElement("SubPath")]
        public SubPathType[] SubPath;		//list of SubPaths

        //Insert
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Insert(int ID, int playListID)
        {
            //add SubPath
            if (SubPath == null)
            {
                SubPath = new SubPathType[0];
            }
            // Array.Resize copies the entries into a new array one longer, so the new entry takes
            // the last index. The name number equals the new count, so the first insert on an
            // empty block gives "SubPath1".
            Array.Resize(ref SubPath, SubPath.Length + 1);

            //make SubPath
            SubPathType s = new SubPathType();
            s.ID = ID;
            s.ParentObjectID = playListID;
            s.Name = "SubPath" + SubPath.Length.ToString();
            s.SubPath_type = 3;						//auxilary
            s.is_repeat_SubPath = false;

            SubPath[SubPath.Length - 1] = s;
        }

        //AddItemID
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddItemID(int ID)
        {
        }

        //GetSubPath
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SubPathType GetSubPath(int ID)
        {
            if (SubPath == null)
            {
                return null;
            }
            if (SubPath.Length == 0)
            {
                return null;
            }
            // This scan returns the first match. Insert does not check IDs for duplicates, so a
            // later entry with the same ID is never found.
            for (int i = 0; i < SubPath.Length; i++)
            {
                if (SubPath[i].ID == ID)
                {
                    return SubPath[i];
                }
            }

            return null;
        }
    }
}
