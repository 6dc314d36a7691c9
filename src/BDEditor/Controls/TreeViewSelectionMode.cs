namespace BDEditor.Controls
{
    /// <summary>
    /// Specifies the selection behavior for the System.Windows.Forms.TreeView control
    /// </summary>
    public enum TreeViewSelectionMode
    {
        /// <summary>
        /// Allows one node at a time to be selected.
        /// This is the default
        /// </summary>
        SingleSelect = 0,

        /// <summary>
        /// Allow any node on the control to be selected at
        /// any one time.</summary>
        MultiSelect = 1,

        /// <summary>
        /// Allows multiple nodes to be selected at one time,
        /// as long as they share the same root parent. Rightclick
        /// selecting is not available. Use left mouse + shift and
        /// mouse + ctrl to select.
        /// </summary>
        MultiSelectSameRootBranch = 2,

        /// <summary>
        /// Allows multiple nodes to be selected at one time,
        /// as long as they share the same level in the tree.
        /// they need not have the same parent, though. Rightclick
        /// selecting is not available. Use left mouse + shift
        /// and mouse + ctrl to select.
        /// </summary>
        MultiSelectSameLevel = 3,

        /// <summary>
        /// This combines both TreeViewSelectMode.MultiSelectSameLevel
        /// and TreeViewSelectMode.MultiSelectSameRoot
        /// </summary>
        MultiSelectSameLevelAndRootBranch = 4,

        /// <summary>
        /// Allows multiple nodes to be selcted at one time, as long
        /// as they share the same direct parent node. Use left
        /// mouse + shift and mouse + ctrl to select.
        /// </summary>
        MultiSelectSameParent = 5,
    }
}
