/*
 * Value types that XmlSerializer reads and writes for the scenario layout, one INFO wrapper per
 * kind of entry: TITLE, MO, PL, PLMK, PI, SPI, PAGE, DISPSET, EPOCH, IG, BOG, BO and INDEX. Each
 * wrapper holds a flat array, not nested elements, so any hierarchy is carried only by the
 * parentId and parentType attributes. Every entry has a LOCATION with x and y attributes and an
 * EXTEND flag.
 */
namespace Scenarist.AuthoringDBFile.ScenarioInfo
{
  using System.Drawing.Drawing2D;
  using System.Resources;
  using System.Windows.Forms;
  using System.Xml;
  using System.Xml.Serialization;
  using Scenarist;
  using Scenarist.AuthoringDBFile;
  using Scenarist5.AuthoringDBFile.IndexBlock;

  public struct BOGINFO_type
  {
    /// <summary>
    /// XmlElement puts each array item directly under the wrapper as a BOG element; every INFO
    /// wrapper here works the same way, and a null array writes nothing.
    /// </summary>
    [XmlElement("BOG")]
    public ScenarioBOG[] BOG;
  }

  public struct BOINFO_type
  {
    [XmlElement("BO")]
    public ScenarioBO[] BO;
  }

  public struct DISPSETINFO_type
  {
    [XmlElement("DISPSET")]
    public ScenarioDISPSET[] DISPSET;
  }

  public struct EPOCHINFO_type
  {
    [XmlElement("EPOCH")]
    public ScenarioEPOCH[] EPOCH;
  }

  public struct IGINFO_type
  {
    [XmlElement("IG")]
    public ScenarioIG[] IG;
  }

  public struct INDEXINFO_type
  {
    [XmlElement("INDEX")]
    public INDEX_type[] INDEX;
  }

  /// <summary>
  /// Adds a type attribute to the common ones; DISPSET, EPOCH and PAGE have one as well.
  /// </summary>
  public struct INDEX_type
  {
    [XmlAttribute()]
    public int id;
    [XmlAttribute()]
    public int type;
    [XmlAttribute()]
    public int parentId;
    [XmlAttribute()]
    public int parentType;
    public LOCATION_type LOCATION;
    /// <summary>
    /// Serialized as a child element holding true or false.
    /// </summary>
    public bool EXTEND;

    /// <summary>
    /// Not saved; 0 after loading until code fills it.
    /// </summary>
    [XmlIgnore()]
    public int objectID;
  }

  /// <summary>
  /// x and y are written as attributes of the LOCATION element, not as child elements.
  /// </summary>
  public struct LOCATION_type
  {
    [XmlAttribute()]
    public int x;
    [XmlAttribute()]
    public int y;
  }

  /// <summary>
  /// MO, PL, PLMK and TITLE all use ScenarioBox, so changing that struct changes all four.
  /// </summary>
  public struct MOINFO_type
  {
    [XmlElement("MO")]
    public ScenarioBox[] MO;
  }

  public struct PAGEINFO_type
  {
    [XmlElement("PAGE")]
    public ScenarioPAGE[] PAGE;
  }

  public struct PIINFO_type
  {
    [XmlElement("PI")]
    public ScenarioPI[] PI;
  }

  public struct PLINFO_type
  {
    [XmlElement("PL")]
    public ScenarioBox[] PL;
  }

  public struct PLMKINFO_type
  {
    [XmlElement("PLMK")]
    public ScenarioBox[] PLMK;
  }

  public struct SPIINFO_type
  {
    [XmlElement("SPI")]
    public ScenarioSPI[] SPI;
  }

  public struct ScenarioBO
  {
    [XmlAttribute()]
    public int id;
    [XmlAttribute()]
    public int parentId;
    [XmlAttribute()]
    public int parentType;
    /// <summary>
    /// BO, BOG, DISPSET, EPOCH, IG and PAGE carry this index attribute; ScenarioBox, PI, SPI and
    /// INDEX entries do not.
    /// </summary>
    [XmlAttribute()]
    public int index;
    public LOCATION_type LOCATION;
    public bool EXTEND;
  }

  public struct ScenarioBOG
  {
    [XmlAttribute()]
    public int id;
    [XmlAttribute()]
    public int parentId;
    [XmlAttribute()]
    public int parentType;
    [XmlAttribute()]
    public int index;
    public LOCATION_type LOCATION;
    public bool EXTEND;
  }

  public struct ScenarioBox
  {
    [XmlAttribute()]
    public int id;
    [XmlAttribute()]
    public int parentId;
    [XmlAttribute()]
    public int parentType;
    public LOCATION_type LOCATION;
    public bool EXTEND;
    /// <summary>
    /// objectID and BDID are not saved; every entry read from XML starts with both at 0.
    /// </summary>
    [XmlIgnore()]
    public int objectID;
    [XmlIgnore()]
    public int BDID;
  }

  public struct ScenarioDISPSET
  {
    [XmlAttribute()]
    public int id;
    [XmlAttribute()]
    public int type;
    [XmlAttribute()]
    public int parentId;
    [XmlAttribute()]
    public int parentType;
    [XmlAttribute()]
    public int index;
    public LOCATION_type LOCATION;
    public bool EXTEND;
  }

  public struct ScenarioEPOCH
  {
    [XmlAttribute()]
    public int id;
    [XmlAttribute()]
    public int type;
    [XmlAttribute()]
    public int parentId;
    [XmlAttribute()]
    public int parentType;
    [XmlAttribute()]
    public int index;
    public LOCATION_type LOCATION;
    public bool EXTEND;
  }

  public struct ScenarioIG
  {
    [XmlAttribute()]
    public int id;
    [XmlAttribute()]
    public int parentId;
    [XmlAttribute()]
    public int parentType;
    [XmlAttribute()]
    public int index;
    public LOCATION_type LOCATION;
    public bool EXTEND;
  }

  public struct ScenarioPAGE
  {
    [XmlAttribute()]
    public int id;
    [XmlAttribute()]
    public int type;
    [XmlAttribute()]
    public int parentId;
    [XmlAttribute()]
    public int parentType;
    [XmlAttribute()]
    public int index;
    public LOCATION_type LOCATION;
    public bool EXTEND;
  }

  public struct ScenarioPI
  {
    [XmlAttribute()]
    public int id;
    [XmlAttribute()]
    public int parentId;
    [XmlAttribute()]
    public int parentType;
    public LOCATION_type LOCATION;
    public bool EXTEND;
    public bool IsDispPlmark;
    /// <summary>
    /// Only PI and SPI entries carry a SelectedIGIndexList.
    /// </summary>
    public SelectedIGIndexListType SelectedIGIndexList;
  }

  public struct ScenarioSPI
  {
    [XmlAttribute()]
    public int id;
    [XmlAttribute()]
    public int parentId;
    [XmlAttribute()]
    public int parentType;
    public LOCATION_type LOCATION;
    public bool EXTEND;
    public SelectedIGIndexListType SelectedIGIndexList;
  }

  public struct TITLEINFO_type
  {
    [XmlElement("TITLE")]
    public ScenarioBox[] TITLE;
  }
}
