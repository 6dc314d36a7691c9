/*
 * Keeps the user operation mask tables of a project, each stored under an integer ID with its mask
 * value as a string. The block saves its array as repeated UO_mask_table elements, attaches the
 * last entry to a parent object, and looks a mask up by ID.
 */
using System.Xml.Serialization;

namespace Scenarist.AuthoringDBFile.UOmasktableBlock
{
    public class UO_mask_tableType
    {
        [XmlAttribute]
        public int ID;
        public string Name;
        public int ParentObjectID;
        public string UOMaskTableValue;

        public UO_mask_tableType()
        {
        }
    }

    public class UO_mask_table_BlockType
    {
        [XmlElement("UO_mask_table")]
        public UO_mask_tableType[] UO_mask_table;

        public void Insert(byte[] uops, int ID)
        {
        }

        /// <summary>
        /// Only the most recently appended entry gets the parent ID, so this call belongs right
        /// after that entry is added. A null or empty table is left untouched.
        /// </summary>
        public void Connect(int parentID)
        {
            if (UO_mask_table == null) return;
            if (UO_mask_table.Length == 0) return;
            UO_mask_table[UO_mask_table.Length - 1].ParentObjectID = parentID;
        }

        /// <summary>
        /// A linear scan returns the value of the first entry with a matching ID. It returns null
        /// when no entry matches or the table is null.
        /// </summary>
        public string GetUOP(int ID)
        {
            if (UO_mask_table == null) return null;
            for (int i = 0; i < UO_mask_table.Length; i++)
            {
                if (UO_mask_table[i].ID == ID)
                    return UO_mask_table[i].UOMaskTableValue;
            }
            return null;
        }
    }

}
