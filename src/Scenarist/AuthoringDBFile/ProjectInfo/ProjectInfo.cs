/*
 * Project-wide settings as XmlSerializer stores them: names, paths and IDs as strings, separate
 * graphics parameter sets for Ig, Pg and TextST, and two auto-update flags for buffer sizes.
 * LanguageManager sits beside them for text lookups but is not saved.
 */
namespace Scenarist.AuthoringDBFile.ProjectInfo
{
  using System.Resources;
  using System.Runtime.CompilerServices;
  using System.Windows.Forms;
  using Scenarist;

  public struct GraphParamInfoType
  {
    public int HorizontalSize;
    public int VerticalSize;
    public int VideoFrameRate;
    public int ProgressiveInterlace;
  }

  public struct ProjectInfoType
  {
    public string ApplicationVersion;
    public string BDROMVersion;
    public string ProjectName;
    public string DiscTitleName;
    public string ContentsOwner;
    public string DiscNumber;
    public string ManufacturerName;
    public string AuthorName;
    public string OutputPath;
    public string EncodePath;
    public string SimulatePath;
    public string OrganizationID;
    public string DiscID;
    public GraphParamInfoType IgGraphParamInfo;
    public GraphParamInfoType PgGraphParamInfo;
    public TextGraphParamInfoType TextSTGraphParamInfo;
    public string LanguageCode;
    public bool IsAutoUpdateIGBufferSize;
    public bool IsAutoUpdatePGBufferSize;
    /// <summary>
    /// Being a struct with no fields, its default value needs no setup before GetText is called.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    public LanguageManagerType LanguageManager;
  }

  /// <summary>
  /// The program's text table, looked up by number through the hidden-string stand-in.
  /// </summary>
  public struct LanguageManagerType
  {
    /// <summary>
    /// Uses no instance state; the result depends only on id and ProtectedStrings.Get.
    /// </summary>
    public string GetText(int id)
    {
      return ProtectedStrings.Get(id);
    }
  }

  public struct TextGraphParamInfoType
  {
    public int HorizontalSize;
    public int VerticalSize;
    public int VideoFrameRate;
    public int ProgressiveInterlace;
    /// <summary>
    /// The only field beyond those in GraphParamInfoType.
    /// </summary>
    public int TextSTCharactorCode;
  }
}
