/*
 * Value types that XmlSerializer reads and writes for the subtitle, text and graphics parts of an
 * authoring database: effects, windows, region styles, user control styles, text palettes and
 * region subtitles. Records point at one another through integer IDs, held in IDRef fields and in
 * IDList wrappers, not through object references. The six records with an ID attribute each also
 * carry Name, ParentObjectID and IsVirtual. Fields marked XmlIgnore hold in-memory values that a
 * save and reload does not keep.
 */
namespace Scenarist.AuthoringDBFile.PGIGTextSTBlock
{
  using System.Windows.Forms;
  using System.Xml;
  using System.Xml.Serialization;
  using Scenarist;
  using Scenarist.AuthoringDBFile;
  using Scenarist.AuthoringDBFile.AssetBlock;

  public struct DisplaySetIDListType
  {
    /// <summary>
    /// XmlElement on an array writes every item as its own DisplaySetIDRef element straight inside
    /// the list, with no extra wrapper, and a null array writes no items; the other ID lists here
    /// follow the same pattern.
    /// </summary>
    [XmlElement("DisplaySetIDRef")]
    public int[] DisplaySetIDRef;
  }

  public struct EffectType
  {
    /// <summary>
    /// Written as an XML attribute of the record, not as a child element.
    /// </summary>
    [XmlAttribute()]
    public int ID;
    public string Name;
    public int ParentObjectID;
    public bool IsVirtual;
    /// <summary>
    /// Unsigned, so a negative number in the XML fails to deserialize.
    /// </summary>
    public uint Duration;
    public int PaletteIDRef;
    public CompositionObjectIDListType CompositionObjectIDList;
    public BackColorInfoType BackColorInfo;


    /// <summary>
    /// Not saved; after loading it is 0 until code assigns it.
    /// </summary>
    [XmlIgnore()]
    public int PageID;
  }

  public struct FontInfoType1
  {
    public int FontIDRef;
    public int FontStyle;
    public int FontSize;
    public int PaletteEntryIDRef;
    public int OutLinePaletteEntryIDRef;
    public int OutLineThickness;
  }

  public struct FontStyleType
  {
    public int SizeIncDec;
    public int SizeDelta;
  }

  public struct LineStyleType
  {
    public int SpaceIncDec;
    public int SpaceDelta;
  }

  public struct NeighborInfoType
  {
    public int UpperButtonIDRef;
    public int LowerButtonIDRef;
    public int LeftButtonIDRef;
    public int RightButtonIDRef;
  }

  public struct RegionInfoType
  {
    public int HorizontalPosition;
    public int VerticalPosition;
    public int Width;
    public int Height;
    public int BackgroundPaletteEntryIDRef;
  }

  public struct RegionStyleIDListType
  {
    [XmlElement("RegionStyleIDRef")]
    public int[] RegionStyleIDRef;
  }

  public struct RegionStyleType
  {
    [XmlAttribute()]
    public int ID;
    public string Name;
    public int ParentObjectID;
    public bool IsVirtual;
    /// <summary>
    /// A separate number from the ID attribute, stored as a child element; nothing in this type
    /// keeps the two in step.
    /// </summary>
    public int RegionStyleID;
    public RegionInfoType RegionInfo;
    public TextBoxType TextBox;
    public int LineSpace;
    public FontInfoType1 FontInfo;
    public UserControlStyleIDListType UserControlStyleIDList;

    /// <summary>
    /// Kept only in memory; a loaded record has null here.
    /// </summary>
    [XmlIgnore()]
    public string FontFileName;
  }

  /// <summary>
  /// Carries direction and delta pairs rather than absolute positions; UserControlStyleType holds
  /// it in its RegionStyle field.
  /// </summary>
  public struct RegionStyleType1
  {
    public int HorizontalPositionDirection;
    public int HorizontalPositionDelta;
    public int VerticalPositionDirection;
    public int VerticalPositionDelta;
  }

  public struct RegionSubtitleType
  {
    [XmlAttribute()]
    public int ID;
    public string Name;
    public int ParentObjectID;
    public bool IsVirtual;
    public string TextData;
  }

  public struct RegionSubtitle_BlockType
  {
    [XmlElement("RegionSubtitle")]
    public RegionSubtitleType[] RegionSubtitle;
  }

  public struct StreamModelInfoType
  {
    public uint CompositionTimeOutPts;
    public uint SelectionTimeOutPts;
  }

  public struct TextBoxStyleType
  {
    public int HorizontalPositionDirection;
    public int HorizontalPositionDelta;
    public int VerticalPositionDirection;
    public int VerticalPositionDelta;
    public int WidthIncDec;
    public int WidthDelta;
    public int HeightIncDec;
    public int HeightDelta;
  }

  public struct TextBoxType
  {
    public int HorizontalPosition;
    public int VerticalPosition;
    public int Width;
    public int Height;
    public int TextFlow;
    public int HorizontalAlignment;
    public int VerticalAlignment;
  }

  public struct TextSTPaletteType
  {
    [XmlAttribute()]
    public int ID;
    [XmlAttribute()]
    public int DataType;
    public string Name;
    public int ParentObjectID;
    public bool IsVirtual;
    /// <summary>
    /// The palette entries travel as one string; this type does not parse it.
    /// </summary>
    public string PalettesValue;
  }

  public struct TextSTPalette_BlockType
  {
    [XmlElement("TextSTPalette")]
    public TextSTPaletteType[] TextSTPalette;
  }

  public struct UserControlStyleIDListType
  {
    [XmlElement("UserControlStyleIDRef")]
    public int[] UserControlStyleIDRef;
  }

  public struct UserControlStyleType
  {
    [XmlAttribute()]
    public int ID;
    public string Name;
    public int ParentObjectID;
    public bool IsVirtual;
    public int UserStyleID;
    public RegionStyleType1 RegionStyle;
    public FontStyleType FontStyle;
    public TextBoxStyleType TextBoxStyle;
    public LineStyleType LineStyle;
  }

  public struct UserControlStyle_BlockType
  {
    [XmlElement("UserControlStyle")]
    public UserControlStyleType[] UserControlStyle;
  }

  public struct WindowIDList
  {
    [XmlElement("WindowIDRef")]
    public int[] WindowIDRef;
  }

  public struct WindowType
  {
    [XmlAttribute()]
    public int ID;
    public string Name;
    public int ParentObjectID;
    public bool IsVirtual;
    public AWindowType AWindow;

    /// <summary>
    /// None of these three IDs is saved, so all read 0 after loading until code sets them.
    /// </summary>
    [XmlIgnore()]
    public int PageID;
    [XmlIgnore()]
    public int EffectSequenceID;
    [XmlIgnore()]
    public int WindowID;
  }
}
