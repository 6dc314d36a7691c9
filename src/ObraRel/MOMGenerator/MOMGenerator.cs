/*
 * Declares the callback signature that log producers use to pass one message to a listener: a
 * numeric ID, the text, a colour as three ints and a bold flag.
 */
namespace ObraRel.MOMGenerator
{
  using Scenarist;
  using Scenarist.AuthoringDBFile;
  using Scenarist.AuthoringDBFile.AssetBlock;
  using Scenarist.AuthoringDBFile.LayoutBlock;
  using Scenarist.AuthoringDBFile.PGIGTextSTBlock;
  using Scenarist.AuthoringDBFile.PiPMetadataBlock;
  using Scenarist.AuthoringDBFile.PlayItemBlock;
  using Scenarist.AuthoringDBFile.PlayListBlock;
  using Scenarist.AuthoringDBFile.PLMarkBlock;
  using Scenarist.AuthoringDBFile.ProjectInfo;
  using Scenarist.AuthoringDBFile.ScenarioInfo;
  using Scenarist.AuthoringDBFile.SubPathBlock;
  using Scenarist.AuthoringDBFile.SubPlayItemBlock;
  using Scenarist.ProjectGenerator;
  using Scenarist.ProjectGenerator.Assets;
  using System.Runtime.CompilerServices;
  using System.Windows.Forms;
  using Scenarist5.AuthoringDBFile.IndexBlock;



  /// <summary>
  /// The colour is passed as three separate ints, so the signature needs no System.Drawing type.
  /// </summary>
  public delegate void OnLogOutputEvent(int messageID, string messageString, int colorR, int colorG, int colorB, bool bold);
}
