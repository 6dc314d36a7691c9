/*
 * Graphics and text subtitle records for XML: windows, cropping, positions, colors, and dialog
 * styles, regions and presentations that refer to each other through integer ID lists. Only fields
 * marked XmlIgnore stay out of the XML.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
namespace Scenarist.AuthoringDBFile.PGIGTextSTBlock
{
    //
    // macro Scenarist.Editor.PGIGTextSTBlock.AWindowType
    //
    public struct AWindowType
    {
        public Int32 WindowID;
        public Int32 HorizontalPos;
        /// <summary>
        /// The element name follows this field's spelling, so renaming the field changes the XML.
        /// </summary>
        public Int32 VarticalPos;
        public Int32 Width;
        public Int32 Height;
    }
    //
    // macro Scenarist.Editor.PGIGTextSTBlock.BackColorInfoType1
    //
    public struct BackColorInfoType1
    {
        /// <summary>
        /// A PTS value paired with one back color entry.
        /// </summary>
        public UInt64 SetPTS;
        public BackColorType1 BackColor;
    }
    //
    // macro Scenarist.Editor.PGIGTextSTBlock.BackColorType
    //
    public struct BackColorType1
    {
        /// <summary>
        /// All five color fields are attributes of one element.
        /// </summary>
        [XmlAttribute]
        public Int32 EntryID;
        [XmlAttribute]
        public Int32 Y;
        [XmlAttribute]
        public Int32 Cr;
        [XmlAttribute]
        public Int32 Cb;
        [XmlAttribute]
        public Int32 T;
    }
    //
    // macro Scenarist.Editor.PGIGTextSTBlock.ButtonPositionType
    //
    public struct ButtonPositionType
    {
        public Int32 HorizontalPos;
        public Int32 VerticalPos;
    }
    //
    // macro Scenarist.Editor.PGIGTextSTBlock.CompositionInfoType
    //
    public struct CompositionInfoType
    {
        public Int32 HorizontalPosition;
        public Int32 VerticalPosition;
    }
    //
    // macro Scenarist.Editor.PGIGTextSTBlock.CompositionObjectIDListType
    //
    public struct CompositionObjectIDListType
    {
        /// <summary>
        /// One CompositionObjectIDRef element per referenced ID.
        /// </summary>
        [XmlElement("CompositionObjectIDRef")]
        public Int32[] CompositionObjectIDRef;
    }
    //
    // macro Scenarist.Editor.PGIGTextSTBlock.CroppingType
    //
    public struct CroppingType
    {
        /// <summary>
        /// Position and size are signed ints with no bounds checks.
        /// </summary>
        public Int32 HorizontalPos;
        public Int32 VerticalPos;
        public Int32 Width;
        public Int32 Height;
    }
    //
    // macro Scenarist.Editor.PGIGTextSTBlock.DialogPresentationType
    //
    public struct DialogPresentationType
    {
        [XmlAttribute]
        public Int32 ID;
        public String Name;
        public Int32 ParentObjectID;
        public Boolean IsVirtual;
        /// <summary>
        /// Start and end PTS are unsigned 64-bit values; nothing here checks that EndPTS follows
        /// StartPTS.
        /// </summary>
        public UInt64 StartPTS;
        public UInt64 EndPTS;
        public Int32 PaletteUpdateFlag;
        public DialogRegionIDListType DialogRegionIDList;
        public BackColorInfoType1 BackColorInfo;
        /// <summary>
        /// Not written to or read from XML, so after deserialization these stay 0 until code sets
        /// them.
        /// </summary>
        [XmlIgnore]
        public Int32 videoClipID;
        [XmlIgnore]
        public Int32 videoFrameRate;
    }
    //
    // macro Scenarist.Editor.PGIGTextSTBlock.DialogRegionIDListType
    //
    public struct DialogRegionIDListType
    {
        /// <summary>
        /// Repeated DialogRegionIDRef elements, one per referenced region.
        /// </summary>
        [XmlElement("DialogRegionIDRef")]
        public Int32[] DialogRegionIDRef;
    }
    //
    // macro Scenarist.Editor.PGIGTextSTBlock.DialogRegionType
    //
    public struct DialogRegionType
    {
        [XmlAttribute]
        public Int32 ID;
        public String Name;
        public Int32 ParentObjectID;
        public Boolean IsVirtual;
        public Boolean ContinuousPresentFlag;
        /// <summary>
        /// Style and subtitle links are stored as plain int IDs.
        /// </summary>
        public Int32 RegionStyleIDRef;
        public Int32 RegionSubtitleIDRef;
        public Boolean ForcedOnFlag;
    }
    //
    // macro Scenarist.Editor.PGIGTextSTBlock.DialogStyleType
    //
    public struct DialogStyleType
    {
        [XmlAttribute]
        public Int32 ID;
        public String Name;
        public Int32 ParentObjectID;
        public Boolean IsVirtual;
        public Int32 PlayerStyleFlag;	// Default
        /// <summary>
        /// The style list is nested by value, and PaletteIDRef is an int reference.
        /// </summary>
        public RegionStyleIDListType RegionStyleIDList;
        public Int32 PaletteIDRef;
    }
}
