/*
 * Delegate type for callbacks that receive a single Windows Forms tree node.
 */
using System.Windows.Forms;

namespace BDEditor.Controls
{
    public delegate void TreeNodeEventHandler(TreeNode tn);
}
