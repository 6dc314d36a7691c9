/*
 * One media asset as XmlSerializer stores it, with clip, PID, language and PTS timing fields;
 * afiles, channelMode and IsSubpathMenu are kept only in memory and reset to defaults on load.
 */
namespace Scenarist.ProjectGenerator.Assets
{
  using System.Windows.Forms;
  using System.Xml.Serialization;
  using Scenarist;
  using Scenarist.AuthoringDBFile;
  using Scenarist.AuthoringDBFile.AssetBlock;

  public struct Asset
  {
    public string FileName;
    public int ClipID;
    public int PID;
    public string Language;
    public ulong OffsetFromVideo;
    public ulong StartTimePTS;

    [XmlIgnore()]
    public string[] afiles;
    [XmlIgnore()]
    public int channelMode;

    public string virtualFolder;
    public int VideoFrameRate;
    [XmlIgnore()]
    public bool IsSubpathMenu;
  }
}
