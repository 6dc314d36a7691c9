/*
 * Holds one sub-play item as it is saved in the project XML, with ID and UpdateFlag written as
 * attributes and the other public fields as elements. clip_info_id_ref is the link that
 * AuthoringDBFile.GetIGAsset follows into ClipInfo_Block.GetClip.
 */
using System.Xml.Serialization;


namespace Scenarist.AuthoringDBFile.SubPlayItemBlock
{
    public class SubPlayItemType
    {
        [XmlAttribute]
        public int ID;


        [XmlAttribute]
        public bool UpdateFlag;


        public string Name;


        public int ParentObjectID;


        public bool is_multi_Clip_entries;


        public int sp_connection_condition;


        public int ref_to_STC_id;


        public int clip_info_id_ref;


        public ulong SubPlayItem_IN_time;


        public ulong SubPlayItem_OUT_time;


        public int sync_PlayItem_id;


        public ulong sync_start_PTS_of_PlayItem;


        public Select_is_multi_Clip_entriesType Select_is_multi_Clip_entries;

        /// <summary>
        /// These three fields exist only in memory and come back as 0 after a read from XML.
        /// </summary>
        [XmlIgnore]
        public int PlayListID;

        [XmlIgnore]
        public int PlayListBDID;

        [XmlIgnore]
        public int ClipBDID;

        public SubPlayItemType() { }
    }
}
