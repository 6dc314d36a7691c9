/*
 * Value types that XmlSerializer reads and writes for a play item's stream table, stream entries
 * and multi-angle clip list. The secondary audio and video loops both hold PlayItemStreamInfType
 * arrays but under different element names, so each loop reads back only its own items.
 */
namespace Scenarist.AuthoringDBFile.PlayItemBlock
{
  using System.Windows.Forms;
  using System.Xml;
  using System.Xml.Serialization;
  using Scenarist;
  using Scenarist.AuthoringDBFile;

  public struct AngleClipReference
  {
    public int ref_to_STC_id;
    public int clip_info_id_ref;
  }

  public struct Loop_Stream_SecAudio
  {
    [XmlElement("PlayItemStreamInf_SecAudio")]
    public PlayItemStreamInfType[] PlayItemStreamInf;
  }

  public struct Loop_Stream_SecVideo
  {
    [XmlElement("PlayItemStreamInf_SecVideo")]
    public PlayItemStreamInfType[] PlayItemStreamInf;
  }

  public struct Loop_angleType
  {
    [XmlElement("angle")]
    public AngleClipReference[] angles;
  }

  public struct PlayItemStreamInfType
  {
    public int ParentObjectID;
    public int StreamParentClipID;
    public int StreamObjectType;
    public int StreamObjectID;
    public StreamEntryType1 StreamEntry;
    public CombInfoSecAudioPriAudioType CombInfoSecAudioPriAudio;
    /// <summary>
    /// These two reuse CombInfoSecAudioPriAudioType, so all three combination fields share one
    /// shape.
    /// </summary>
    public CombInfoSecAudioPriAudioType CombInfoSecVideoSecAudioForPiP;
    public CombInfoSecAudioPriAudioType CombInfoSecVideoPGTextSTForPiP;

    /// <summary>
    /// originalID and wasMoved are in-memory bookkeeping; after loading they are 0 and false.
    /// </summary>
    [XmlIgnore]
    public int originalID;

    [XmlIgnore]
    public bool wasMoved;
  }

  public struct STN_table_BlockType
  {
    public Loop_StreamType Loop_VideoStream;
    public Loop_StreamType Loop_PrimaryAudioStream;
    public Loop_StreamType Loop_PG_textSTStream;
    public Loop_StreamType Loop_IGStream;
    public Loop_Stream_SecAudio Loop_SecondaryAudioStream;
    public Loop_Stream_SecVideo Loop_SecondaryVideoStream;
  }

  public struct StreamEntryType1
  {
    /// <summary>
    /// Type1, Type2 and Type3 are all present in every entry, whatever this number holds.
    /// </summary>
    public int StreamEntryType;
    public Type1Type Type1;
    public Type2Type Type2;
    public Type3Type Type3;
  }

  public struct multi_angle_BlockType
  {
    public multi_clip_entriesType multi_clip_entries;
  }

  public struct multi_clip_entriesType
  {
    public bool is_seamless_angle_change;
    public Loop_angleType Loop_angle;
  }
}
