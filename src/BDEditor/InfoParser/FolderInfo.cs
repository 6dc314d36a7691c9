/*
 * Adds a read-only numeric ID to the base asset; ID and the inherited Name both carry
 * PropertyOrder 10, so those numbers alone don't decide which comes first.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using Muxer.ObjectEditorAttributes;

namespace BDEditor.InfoParser
{
    [TypeConverter(typeof(PropertySorter))]
    public class FolderInfo : BaseAssetProper
    {
        private long m_id;

        [CategoryAttribute("Asset"), Description(""), DisplayName("ID"), ReadOnly(true), PropertyOrder(10)]
        public long ID
        {
            get { return m_id; }
            set { m_id = value; }
        }
    }
}
