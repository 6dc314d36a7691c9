/*
 * Value types that XmlSerializer stores for a playlist's app info and its lists of play item and
 * playlist mark IDs.
 */
namespace Scenarist.AuthoringDBFile.PlayListBlock
{
  using System.Windows.Forms;
  using System.Xml;
  using System.Xml.Serialization;
  using Scenarist;
  using Scenarist.AuthoringDBFile;

  public struct AppInfoPlayListType
  {
    public int PlayList_playback_type;
    public int playback_count;
    public int UO_mask_table_id_ref;
    public bool PlayList_random_access_flag;
    public bool PlayList_audio_mix_app_flag;
    public bool PlayList_lossless_may_bypass_mixer_flag;
    /// <summary>
    /// Not saved, so it reads false after loading, whatever it held before saving.
    /// </summary>
    [XmlIgnore()]
    public bool PlayList_MVC_Base_view_R_flag;
  }

  public struct PlayItemIDListType
  {
    [XmlElement("PlayItem_id_ref")]
    public int[] PlayItem_id_ref;
  }

  public struct PlayListMarkIDListType
  {
    [XmlElement("PL_Mark_id_ref")]
    public int[] PL_Mark_id_ref;
  }
}
