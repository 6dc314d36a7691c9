/*
 * Lists of movie object and title ID numbers; XmlSerializer writes each number as its own element
 * directly inside the list.
 */
namespace Scenarist5.AuthoringDBFile.IndexBlock
{
  using System.Windows.Forms;
  using System.Xml;
  using System.Xml.Serialization;
  using Scenarist;
  using Scenarist.AuthoringDBFile;
  using Scenarist.AuthoringDBFile.ScenarioInfo;

	public struct MovieObjectIDListType
	{
		[XmlElement("MovieObjectIDRef")]
		public int[] MovieObjectIDRef;
	}

	public struct TitleIDListType
	{
		[XmlElement("TitleIDRef")]
		public int[] TitleIDRef;
	}
}
