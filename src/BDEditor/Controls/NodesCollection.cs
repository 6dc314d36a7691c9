/*
 * Keeps an ordered list of TreeNode objects and notifies internal listeners of changes. Added,
 * Inserted and Removed each fire with the node before the list changes, and Cleared fires when
 * Clear runs, before the items are dropped. The batch Add and Insert go through the single-node
 * methods, so each node raises its own event.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace BDEditor.Controls
{
	public class NodesCollection : CollectionBase
	{
		public TreeNode this[int index]
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return (TreeNode)base.List[index];
			}
		}

		internal event TreeNodeEventHandler Added;

		internal event TreeNodeEventHandler Removed;

		internal event TreeNodeEventHandler Inserted;

		internal event EventHandler Cleared;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int Add(TreeNode treeNode)
		{
			if (this.Added != null)
			{
				this.Added(treeNode);
			}
			// Returns the count after insertion, not the new index: adding to an empty collection
			// returns 1.
			base.List.Insert(base.List.Count, treeNode);
			return base.List.Count;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public NodesCollection Clone()
		{
			NodesCollection nodesCollection = new NodesCollection();
			for (int i = 0; i < base.List.Count; i++)
			{
				// Each node is copied with TreeNode.Clone. The new collection has no subscribers
				// yet, so its Added event reaches no one.
				nodesCollection.Add((TreeNode)((TreeNode)base.List[i]).Clone());
			}
			return nodesCollection;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int Add(NodesCollection nodes)
		{
			// Stays 0 when nodes is empty; otherwise it ends as the count after the last add.
			int result = 0;
			for (int i = 0; i < nodes.Count; i++)
			{
				result = Add(nodes[i]);
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Insert(int index, TreeNode treeNode)
		{
			if (this.Inserted != null)
			{
				this.Inserted(treeNode);
			}
			base.List.Insert(index, treeNode);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Insert(int index, NodesCollection nodes)
		{
			for (int i = 0; i < nodes.Count; i++)
			{
				// Offsetting by i keeps the batch in order: inserting A, B at 2 puts A at 2 and B
				// at 3.
				Insert(index + i, nodes[i]);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Remove(TreeNode treeNode)
		{
			if (this.Removed != null)
			{
				this.Removed(treeNode);
			}
			base.List.Remove(treeNode);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool Contains(TreeNode treeNode)
		{
			return base.List.Contains(treeNode);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int IndexOf(TreeNode treeNode)
		{
			return base.List.IndexOf(treeNode);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnClear()
		{
			if (this.Cleared != null)
			{
				this.Cleared(this, EventArgs.Empty);
			}
			base.OnClear();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TreeNode[] ToArray()
		{
			// An empty collection yields a zero-length array; otherwise the items come out in list
			// order.
			TreeNode[] array = new TreeNode[0];
			for (int i = 0; i < Count; i++)
			{
				Array.Resize(ref array, array.Length + 1);
				array[array.Length - 1] = (TreeNode)base.List[i];
			}
			return array;
		}
	}
}
