/*
 * Delegate type for a panel-selection callback that receives one BBElement.
 */
using System.Windows.Forms;
using BDEditor.Project;
using BDEditor.Project.Element;

namespace BDEditor.Events
{
    public delegate void OnSelectPanel(BBElement element);
}
