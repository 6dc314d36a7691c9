/*
 * Plain value-type records for AACS settings, laid out for XmlSerializer. Fields marked
 * XmlAttribute become attributes, and every other public field becomes a child element named after
 * the field. Records nest by value, so copying a parent copies nested structs but still shares any
 * arrays they hold.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using Scenarist.AuthoringDBFile.FileRecords;
namespace Scenarist.AuthoringDBFile.AACSInfoBlock
{
    //
    // hand made
    //
    public struct AACSInfoType
    {
        /// <summary>
        /// Its default value holds a null ContentCertificate array until filled.
        /// </summary>
        public ContentCertificateListType ContentCertificateList;
        /// <summary>
        /// File sizes are 32-bit, so values above Int32.MaxValue cannot be stored.
        /// </summary>
        public Int32 ContentRevocationListFileSize;
        public Int32 MediaKeyBlockRoFileSize;
        public Int32 MediaKeyBlockRwFileSize;
        public Int32 SequenceKeyBlockFileSize;
        public CPSUnitInfoListType CPSUnitInfoList;
        public String ContentID;
        public Boolean IsCreateManagedCopyManifestFile;
    }
    //
    // hand made
    //
    public struct BasicCCIForAACSListType
    {
        /// <summary>
        /// Wraps one BasicCCIForAACS record, not an array.
        /// </summary>
        public BasicCCIForAACSType BasicCCIForAACS;
    }
    //
    // hand made
    //
    public struct BasicCCIForAACSType
    {
        /// <summary>
        /// Eight independent integer fields with no ranges enforced here, so any Int32 value
        /// serializes unchanged.
        /// </summary>
        public Int32 CCIAndOtherInfoType;
        public Int32 CCIAndOtherInfoVersion;
        public Int32 CCIAndOtherInfoDataLength;
        public Int32 DigitalOnlyToken;
        public Int32 EPN;
        public Int32 CCI;
        public Int32 ImageConstraintToken;
        public Int32 APS;
    }
    //
    // macro Scenarist.Editor.AACSInfoBlock.CPSUnitInfoListType
    //
    public struct CPSUnitInfoListType
    {
        public CPSUnitInfoType CPSUnitInfo;
    }
    //
    // macro Scenarist.Editor.AACSInfoBlock.CPSUnitInfoType
    //
    public struct CPSUnitInfoType
    {
        /// <summary>
        /// Serialized as attributes of the CPSUnitInfo element rather than as child elements.
        /// </summary>
        [XmlAttribute]
        public Int32 CpsUnitNo;
        [XmlAttribute]
        public Boolean UpdateFlag;
        public TitleListType TitleList;
        public ClipListType ClipList;
        public CPSUnitUsageFileType CPSUnitUsageFile;
        public Int32 CopyPermissionIndicator;
        public Int32 RetentionMoveMode;
        public Int32 RetentionState;
        public Boolean EncriptedFlag;
    }
    //
    // macro Scenarist.Editor.AACSInfoBlock.CPSUnitUsageFileType
    //
    public struct CPSUnitUsageFileType
    {
        public BasicCCIForAACSType BasicCCIForAACS;
    }
    //
    // macro Scenarist.Editor.AACSInfoBlock.ContentCertificateListType
    //
    public struct ContentCertificateListType
    {
        /// <summary>
        /// Each certificate is written as its own repeated ContentCertificate element with no
        /// wrapper per item, and a null array writes none.
        /// </summary>
        [XmlElement("ContentCertificate")]
        public ContentCertificateType[] ContentCertificate;
    }
    //
    // macro Scenarist.Editor.AACSInfoBlock.ContentCertificateType
    //
    public struct ContentCertificateType
    {
        /// <summary>
        /// Counts and versions are signed 32-bit integers with no checks here.
        /// </summary>
        public Int32 Total_Number_of_HashUnits;
        public Int32 Layer_Number;
        public Int32 Number_of_Digests;
        public Int32 ApplicantID;
        public Int32 ContentSequenceNumber;
        public Int32 MinimumCRLVersion;
        public Int32 Length_Format_Specific_Section;
    }
    //
    // macro Scenarist.Editor.AACSInfoBlock.TitleInfoType
    //
    public struct TitleInfoType
    {
        [XmlAttribute]
        public Int32 TitleBDID;   // not used in authoring tool/player, assigned recoredID in runtime data
        public Int32 TitleType;
    }
}
