/*
 * List of sub play item IDs; XmlSerializer writes each number as its own SubPlayItemIDRef element.
 */
namespace Scenarist.AuthoringDBFile.SubPathBlock
{
  using System.Windows.Forms;
  using System.Xml;
  using System.Xml.Serialization;
  using Scenarist;
  using Scenarist.AuthoringDBFile;

  public struct SubPlayItemIDListType
  {
    [XmlElement("SubPlayItemIDRef")]
    public int[] SubPlayItemIDRef;
  }
}
