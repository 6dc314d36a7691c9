/*
 * Value-type records for BDJ objects, applications and JAR entries, laid out for XmlSerializer.
 * Larger records such as BDJOEntry and ApplicationEntry embed smaller ones by value, so the XML
 * nests the same way. Arrays tagged XmlElement become repeated elements directly inside their list
 * element. Renaming a field changes its element or attribute name unless an XmlElement name fixes
 * it.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
namespace Scenarist.AuthoringDBFile.BDJavaBlock
{
    //
    // macro Scenarist.Editor.BDJavaBlock.AccessiblePlayListType
    //
    public struct AccessiblePlayListType
    {
        /// <summary>
        /// One playlist file name per entry in TableOfAccessiblePlayLists.
        /// </summary>
        public String PlayListFileName;
    }
    //
    // macro Scenarist.Editor.BDJavaBlock.App_Entry
    //
    public struct App_Entry
    {
        public Int32 EntryType;
        public String RefToName;
        public String LanguageCode;
    }
    //
    // macro Scenarist.Editor.BDJavaBlock.ApplicationDescriptorType
    //
    public struct ApplicationDescriptorType
    {
        /// <summary>
        /// Groups descriptor settings; the profile IDs, name IDs and parameters nest as their own
        /// list elements.
        /// </summary>
        public Int32 DescriptorTag;
        public BDJProfileIDList BDJProfileIDList;
        public Int32 ApplicationPriority;
        public Int32 ApplicationBinding;
        public Int32 Visibility;
        public ApplicationNameIDList ApplicationNameIDList;
        public String ApplicationIconLocator;
        public Int32 ApplicationIconFlags;
        public String BaseDirectory;
        public String ClasspathExtension;
        public String InitialClassName;
        public BDJParameterListType ParameterList;
    }
    //
    // macro Scenarist.Editor.BDJavaBlock.ApplicationEntry
    //
    public struct ApplicationEntry
    {
        /// <summary>
        /// ID is an attribute, while ApplicationIdentifier and ApplicationDescriptor nest as child
        /// elements.
        /// </summary>
        [XmlAttribute]
        public Int32 ID;
        public String Name;
        public Int32 ParentObjectID;
        public ApplicationIdentifierType ApplicationIdentifier;
        public Int32 ApplicationControlCode;
        public Int32 ApplicationType;
        public ApplicationDescriptorType ApplicationDescriptor;
    }
    //
    // macro Scenarist.Editor.BDJavaBlock.ApplicationIDListType
    //
    public struct ApplicationIDListType
    {
        [XmlElement("ApplicationID")]
        public Int32[] ApplicationID;
    }
    //
    // macro Scenarist.Editor.BDJavaBlock.ApplicationIdentifierType
    //
    public struct ApplicationIdentifierType
    {
        /// <summary>
        /// OrganizationID is 64-bit while ApplicationID is 32-bit, so the two have different
        /// ranges.
        /// </summary>
        public Int64 OrganizationID;
        public Int32 ApplicationID;
    }
    //
    // macro Scenarist.Editor.BDJavaBlock.BDJApplicationNameType
    //
    public struct BDJApplicationNameType
    {
        [XmlAttribute]
        public Int32 ID;
        public String Name;
        public Int32 ParentObjectID;
        public String ApplicationLanguageCode;
        public String ApplicationName;
    }
    //
    // macro Scenarist.Editor.BDJavaBlock.BDJOEntry
    //
    public struct BDJOEntry
    {
        /// <summary>
        /// ID, BDID and UpdateFlag are attributes; every other field is a child element.
        /// </summary>
        [XmlAttribute]
        public Int32 ID;
        [XmlAttribute]
        public Int32 BDID;
        [XmlAttribute]
        public Boolean UpdateFlag;
        public String Name;
        public Int32 ParentObjectID;
        public String FilePath;
        public Int64 FileSize;
        public String FileTime;
        public Boolean IsVirtual;
        public String TypeIndicator;
        public String VersionNumber;
        /// <summary>
        /// Stored as an unsigned 32-bit value and written to XML as a number.
        /// </summary>
        public UInt32 KeyInterestTable;
        public String FileAccessInfo;
        public TerminalInfo TerminalInfo;
        public EntryList EntryList;
        public TableOfAccessiblePlayLists TableOfAccessiblePlayLists;
        public ApplicationIDListType ApplicationIDList;
    }
    //
    // macro Scenarist.Editor.BDJavaBlock.BDJParameterListType
    //
    public struct BDJParameterListType
    {
        /// <summary>
        /// Parameters serialize as repeated Parameter string elements in array order.
        /// </summary>
        [XmlElement("Parameter")]
        public String[] Parameter;
    }
    //
    // macro Scenarist.Editor.BDJavaBlock.BDJProfileIDList
    //
    public struct BDJProfileIDList
    {
        /// <summary>
        /// The field is named ProfileID, but the attribute fixes each element's name as
        /// BDJProfileID.
        /// </summary>
        [XmlElement("BDJProfileID")]
        public Int32[] ProfileID;
    }
    //
    // macro Scenarist.Editor.BDJavaBlock.BDJProfileType
    //
    public struct BDJProfileType
    {
        [XmlAttribute]
        public Int32 ID;
        public String Name;
        public Int32 ParentObjectID;
        public Int32 ApplicationProfile;
        public Int32 VersionMajor;
        public Int32 VersionMinor;
        public Int32 VersionMicro;
    }
    //
    // macro Scenarist.Editor.BDJavaBlock.EntryList
    //
    public struct EntryList
    {
        /// <summary>
        /// Each App_Entry becomes a repeated Entry element.
        /// </summary>
        [XmlElement("Entry")]
        public App_Entry[] Entry;
    }
    //
    // macro Scenarist.Editor.BDJavaBlock.JarEntry
    //
    public struct JarEntry
    {
        /// <summary>
        /// Same attribute set as BDJOEntry plus EncodeType; FileSize is 64-bit and FileTime a
        /// string.
        /// </summary>
        [XmlAttribute]
        public Int32 ID;
        [XmlAttribute]
        public Int32 BDID;
        [XmlAttribute]
        public Int32 EncodeType;
        [XmlAttribute]
        public Boolean UpdateFlag;
        public String Name;
        public Int32 ParentFolderID;
        public Boolean IsVirtual;
        public String LanguageCode;
        public String FilePath;
        public Int64 FileSize;
        public String FileTime;
    }
    //
    // macro Scenarist.Editor.BDJavaBlock.TableOfAccessiblePlayLists
    //
    public struct TableOfAccessiblePlayLists
    {
        /// <summary>
        /// Two flags as elements, then one AccessiblePlayList element per array item; a null array
        /// writes none.
        /// </summary>
        public Boolean AccessToAllFlag;
        public Boolean AutostartFirstPlayListFlag;
        [XmlElement("AccessiblePlayList")]
        public AccessiblePlayListType[] AccessiblePlayList;
    }
    //
    // macro Scenarist.Editor.BDJavaBlock.TerminalInfo
    //
    public struct TerminalInfo
    {
        /// <summary>
        /// Flat settings with no lists; all four fields are child elements.
        /// </summary>
        public String DefaultFontFileName;
        public Int32 InitialHAViConfigurationID;
        public Boolean MenuCallMask;
        public Boolean TitleSearchMask;
    }
}
