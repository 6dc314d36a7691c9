using System.Drawing;
using System.Windows.Forms;

namespace BDEditor.Controls
{
	/// <summary>
	/// Tree view that keeps a set of selected nodes: with Ctrl a click adds or removes a node,
	/// as SelectionMode allows; a plain click selects the one node. Selected nodes are drawn
	/// highlighted.
	/// </summary>
	public class TreeView : System.Windows.Forms.TreeView
	{
		private readonly NodesCollection m_selectedNodes = new NodesCollection();

		public TreeViewSelectionMode SelectionMode = TreeViewSelectionMode.MultiSelect;

		public TreeView()
		{
			m_selectedNodes.Added += highlight;
			m_selectedNodes.Inserted += highlight;
			m_selectedNodes.Removed += unhighlight;
			m_selectedNodes.Cleared += delegate { foreach (TreeNode node in m_selectedNodes.ToArray()) unhighlight(node); };
		}

		public NodesCollection SelectedNodes
		{
			get { return m_selectedNodes; }
		}

		protected override void OnAfterSelect(TreeViewEventArgs e)
		{
			base.OnAfterSelect(e);
			if (e.Node == null)
				return;
			if ((Control.ModifierKeys & Keys.Control) != 0 && SelectionMode != TreeViewSelectionMode.SingleSelect && canJoin(e.Node))
			{
				if (m_selectedNodes.Contains(e.Node))
					m_selectedNodes.Remove(e.Node);
				else
					m_selectedNodes.Add(e.Node);
				return;
			}
			m_selectedNodes.Clear();
			m_selectedNodes.Add(e.Node);
		}

		private bool canJoin(TreeNode node)
		{
			if (m_selectedNodes.Count == 0)
				return true;
			TreeNode first = m_selectedNodes[0];
			bool sameLevel = first.Level == node.Level;
			bool sameRoot = root(first) == root(node);
			switch (SelectionMode)
			{
				case TreeViewSelectionMode.MultiSelectSameRootBranch: return sameRoot;
				case TreeViewSelectionMode.MultiSelectSameLevel: return sameLevel;
				case TreeViewSelectionMode.MultiSelectSameLevelAndRootBranch: return sameLevel && sameRoot;
				case TreeViewSelectionMode.MultiSelectSameParent: return first.Parent == node.Parent;
				default: return true;
			}
		}

		private static TreeNode root(TreeNode node)
		{
			while (node.Parent != null)
				node = node.Parent;
			return node;
		}

		private static void highlight(TreeNode node)
		{
			node.BackColor = SystemColors.Highlight;
			node.ForeColor = SystemColors.HighlightText;
		}

		private static void unhighlight(TreeNode node)
		{
			node.BackColor = Color.Empty;
			node.ForeColor = Color.Empty;
		}
	}
}
