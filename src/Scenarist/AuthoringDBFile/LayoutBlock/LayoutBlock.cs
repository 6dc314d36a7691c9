/*
 * Disc layout records for XML: directory trees, file entries, content items, layer break and
 * mirror settings, and content groups. Directory entries nest, because Dir_entry holds a DirE
 * member that is also serialized as a Dir_entry element.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
namespace Scenarist.AuthoringDBFile.LayoutBlock
{
    //
    // macro Scenarist.Editor.LayoutBlock.BindingUnit_dir_struct_type
    //
    public struct BindingUnit_dir_struct_type
    {
        /// <summary>
        /// Top-level directories as repeated Dir_entry elements with no wrapper.
        /// </summary>
        [XmlElement("Dir_entry")]
        public Dir_entry[] Dirs;
    }
    //
    // macro Scenarist.Editor.LayoutBlock.Dir_entry
    //
    public struct Dir_entry
    {
        [XmlAttribute]
        public Int32 Dir_ID;
        /// <summary>
        /// Uses the same element name as the top-level list, so nested directories appear in the
        /// same form as the outer ones.
        /// </summary>
        [XmlElement(ElementName = "Dir_entry")]
        public DirEntryArray DirE;
    }
    //
    // macro Scenarist.Editor.LayoutBlock.FileContent
    //
    public struct FileContent
    {
        [XmlAttribute]
        public Int32 ID;
        /// <summary>
        /// The Guid serializes as its standard text form in the attribute.
        /// </summary>
        [XmlAttribute]
        public Guid GUID;
        [XmlAttribute]
        public Boolean UpdateFlag;
        [XmlAttribute]
        public Int32 ContentType;
        public String FilePath;
        public String Name;
        /// <summary>
        /// FileSize is a string here, so no numeric check happens on read or write.
        /// </summary>
        public String FileSize;
        public String FileTime;
        public String OutputFilePath;
        public Boolean IsBackup;
        public Int32 RefID;
        public String VersionNumber;
        public String FileID;
        public String VPFilename;
    }
    //
    // macro Scenarist.Editor.LayoutBlock.File_entry
    //
    public struct File_entry
    {
        [XmlAttribute]
        public Int32 File_ID;
        public String Filename;
        public String BindingUnitName;
        public String Sourcepath;
        public Boolean is_dir;
        public Boolean is_user;
        public Boolean is_disc;
    }
    //
    // macro Scenarist.Editor.LayoutBlock.Layer_break_type
    //
    public struct Layer_break_type
    {
        public Int32 BreakBeforeContentID;
        public String Is_Automatic_Layout;
        /// <summary>
        /// The flag and the PTS fields sit side by side, and this record enforces no link between
        /// them.
        /// </summary>
        public Boolean Is_LayerBreak_PTS;
        public Int64 Layer_break_PTS;
        public Int64 stc_ID;
        public Int64 Layer_break_PTS_Tolerance;
    }
    //
    // macro Scenarist.Editor.LayoutBlock.Metadata_Mirror_type
    //
    public struct Metadata_Mirror_type
    {
        public Int32 MirrorBeforeContentID;
    }
    //
    // macro Scenarist.Editor.LayoutBlock.Sequence_unit_type
    //
    public struct Sequence_unit_type
    {
        [XmlAttribute]
        public Int32 Group_ID;
        /// <summary>
        /// One ContentID element per array item, grouped under the Group_ID attribute.
        /// </summary>
        [XmlElement("ContentID")]
        public Int32[] ContentID;
    }
    //
    // macro Scenarist.Editor.LayoutBlock.VirtualPackage_dir_struct_type
    //
    public struct VirtualPackage_dir_struct_type
    {
        /// <summary>
        /// Same directory list as BindingUnit_dir_struct_type, plus an UpdateFlag attribute.
        /// </summary>
        [XmlAttribute]
        public Boolean UpdateFlag;
        [XmlElement("Dir_entry")]
        public Dir_entry[] Dirs;
    }
}
