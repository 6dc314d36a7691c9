/*
 * Nested value types for disc, content protection, title and process history details, mostly int
 * codes with one string. No field has a serialization attribute, so under XmlSerializer each
 * becomes a child element named after the field.
 */
namespace Scenarist5.AuthoringDBFile.BDCMFInfoBlock
{
  using System.Xml.Serialization;

  public struct BCAInfoType1
  {
    public int BDI;
    public int BCADescriptor;
    public int PMSN;
    public int BCAIDSN;
    public int BCAIDUD;
  }

  public struct BDInfoType1
  {
    public int Density;
    public int ROMMark;
    public BCAInfoType1 BCAInfo;
    public int MaxTransferRate;
  }

  public struct CPSType1
  {
    public int AACS;
  }

  public struct ContentInfoType1
  {
    public int BDLive;
  }

  public struct ContentProtectionType1
  {
    public int CPType;
    public OptionType1 Option;
  }

  public struct DiscInfoType1
  {
    /// <summary>
    /// BCAInfo sits inside BDInfo, two element levels below the disc info element.
    /// </summary>
    public DiscTypeType1 DiscType;
    public BDInfoType1 BDInfo;
  }

  public struct DiscTypeType1
  {
    public int BDType;
    public int HybridType;
    public int DiscSize;
  }

  public struct GeneralType1
  {
    public string CMFType;
    public int ContentCategory;
    public CPSType1 CPS;
    public PackageInfType PackageInf;
    public DistributionInfType DistributionInf;
  }

  public struct OptionType1
  {
    public int SRMDTCP;
    public int SRMHDCP;
  }

  /// <summary>
  /// The facility, operation and tool of a process history entry; nothing reads them.
  /// </summary>
  public struct FacilityType1
  {
  }

  public struct OperationType1
  {
  }

  public struct ToolType1
  {
  }

  /// <summary>
  /// Facility, Operation and Tool have no fields, so each serializes as an empty element.
  /// </summary>
  public struct ProcessHistoryType1
  {
    public FacilityType1 Facility;
    public OperationType1 Operation;
    public ToolType1 Tool;
  }

  public struct RegionType1
  {
    public int A;
    public int B;
    public int C;
  }

  public struct TitleInfoType1
  {
    public ContentInfoType1 ContentInfo;
    public RegionType1 Region;
  }
}
