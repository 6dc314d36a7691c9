/*
 * Adds a read-only Language row taken from Attr.Language. This is the type STNStream.ToProperties
 * returns.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace BDEditor.Project.STNTable
{
    [TypeConverter(typeof(Muxer.ObjectEditorAttributes.PropertySorter))]
    public class STNStreamLang2 : STNStream
    {

        [Category("Properties")]
        [Muxer.ObjectEditorAttributes.PropertyOrder(24)]
        [DisplayName("Language")]
        [ReadOnly(true)]
        public string Language
        {
            get { return this.Attr.Language; }
        }

    

    }
}
