using System.Xml.Serialization;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace Scenarist.AuthoringDBFile.ScenarioInfo
{
    /// <summary>
    /// Serialized as repeated SelectedIGIndex elements.
    /// </summary>
    public class SelectedIGIndexListType
    {
        [XmlElement("SelectedIGIndex")]
        public int[] SelectedIGIndex;					//list of selected IG(PG_Text_ST) indexes for each page
    }
}
