/*
 * Value types for picture-in-picture metadata as XmlSerializer stores them: each PiPMetadata
 * record holds headers, and each header names a play item and secondary video stream by ID and
 * lists timestamped position and scale entries.
 */
namespace Scenarist.AuthoringDBFile.PiPMetadataBlock
{
  using System.Windows.Forms;
  using System.Xml;
  using System.Xml.Serialization;
  using Scenarist;
  using Scenarist.AuthoringDBFile;

  public struct LoopPiPMetadataBlockHeaderType
  {
    [XmlElement("PiPMetadataBlockHeader")]
    public PiPMetadataBlockHeaderType[] PiPMetadataBlockHeader;
  }

  public struct PiPMetadataBlockDataType
  {
    public ulong PiPMetadataTimeStamp;
    public int PiPHorizontalPosition;
    public int PiPVerticalPosition;
    public int PiPScaleType;
  }

  public struct PiPMetadataBlockHeaderType
  {
    public int RefToPlayItemId;
    public int RefToSecVideoStreamId;
    public int PiPTimeLineType;
    public bool IsLumaKey;
    public bool TrickPlayingFlag;
    public int UpperLimitLumaKey;
    [XmlElement("PiPMetadataBlockData")]
    public PiPMetadataBlockDataType[] PiPMetadataBlockData;
  }

  public struct PiPMetadataType
  {
    [XmlAttribute()]
    public int ID;
    public int ParentObjectID;
    public LoopPiPMetadataBlockHeaderType LoopPiPMetadataBlockHeader;
  }

  /// <summary>
  /// A class, unlike the structs around it, so assigning it copies a reference and its default
  /// value is null.
  /// </summary>
  public class PiPMetadata_BlockType
  {
    [XmlElement("PiPMetadata")]
    public PiPMetadataType[] PiPMetadata;
  }
}
