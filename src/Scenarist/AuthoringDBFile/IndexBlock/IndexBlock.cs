/*
 * Two records with the same shape: ID, BDID and UpdateFlag as attributes, then object type,
 * playback types and an object reference as elements.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
namespace Scenarist.AuthoringDBFile.IndexBlock
{
    //
    // macro Scenarist.Editor.IndexBlock.FirstPlaybackType
    //
    public struct FirstPlaybackType
    {
        [XmlAttribute]
        public Int32 ID;
        [XmlAttribute]
        public Int32 BDID;
        [XmlAttribute]
        public Boolean UpdateFlag;
        public Int32 FirstPlayback_object_type;
        public Int32 HDMV_Title_playback_type;
        /// <summary>
        /// The reference is stored as a plain int, and no lookup happens here.
        /// </summary>
        public Int32 FirstPlayback_obj_id_ref;
        /// <summary>
        /// C# identifiers cannot contain a hyphen, so the attribute supplies the element name
        /// BD-J_Title_playback_type; TopMenuType does the same.
        /// </summary>
        [XmlElement(ElementName = "BD-J_Title_playback_type")]
        public Int32 BD_J_Title_playback_type;
    }
    //
    // macro Scenarist.Editor.IndexBlock.TopMenuType
    //
    public struct TopMenuType
    {
        [XmlAttribute]
        public Int32 ID;
        [XmlAttribute]
        public Int32 BDID;
        [XmlAttribute]
        public Boolean UpdateFlag;
        public Int32 TopMenu_object_type;
        public Int32 HDMV_Title_playback_type;
        public Int32 TopMenu_obj_id_ref;
        [XmlElement(ElementName = "BD-J_Title_playback_type")]
        public Int32 BD_J_Title_playback_type;
    }
}
