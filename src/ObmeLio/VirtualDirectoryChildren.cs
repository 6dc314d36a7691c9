/*
 * Keeps a directory's child list consistent with the tree and the volume. Every insert is
 * validated and then sets the child's parent link; directories get their Path from the volume's
 * directory dictionary, and other nodes get their path from the owner's. Removal undoes the parent
 * link and, for directories, the dictionary entry. Clear and replace are routed through the same
 * two overrides, so no path skips this bookkeeping.
 */
using System;
using System.Collections.ObjectModel;

namespace ObmeLio
{
    internal class VirtualDirectoryChildren : Collection<VirtualChild>
    {
        private VirtualDirectory Owner
        {
            get;

            set;
        }

        internal VirtualDirectoryChildren(VirtualDirectory owner)
        {
            Owner = owner;
        }

        protected override void ClearItems()
        {
            // Removing one at a time from the end runs RemoveItem's cleanup for each child without
            // shifting the indices still to be visited.
            for (int n = Count; n > 0; n--)
            {
                RemoveItem(n - 1);
            }
        }

        protected override void InsertItem(int index, VirtualChild item)
        {
            if (item == null)
            {
                throw new ArgumentException("item is null");
            }

            if (item.Volume != Owner.Volume)
            {
                throw new ArgumentException("item.Volume neq child.Volume");
            }

            if (item.parent != null)
            {
                throw new ArgumentException("item.Parent neq null");
            }

            if (Owner.FindChild(item.Name) != null)
            {
                throw new ArgumentException("Duplicate name");
            }

            // Walks up from the owner through parent links; if the item is the owner or one of its
            // ancestors, adding it would make a cycle.
            for (VirtualDirectory inspect = Owner; inspect != null; inspect = inspect.parent)
            {
                if (item == inspect)
                {
                    throw new ArgumentException("inspect");
                }
            }

            base.InsertItem(index, item);

            item.parent = Owner;

            if (item is VirtualDirectory)
            {
                (item as VirtualDirectory).Path = Owner.Volume.AddToDirectoryDictionary(item as VirtualDirectory);
            }
            else
            {
                // Computed once from the owner's Path as it is at insert time, for example the
                // owner's path, the separator, then the file name.
                item.Path = Owner.Path + VirtualNodeDisplayMode.SlashCharacterStr + item.Name;
            }
        }

        protected override void RemoveItem(int index)
        {
            // The item is read before the base removal because afterwards the index no longer
            // refers to it.
            VirtualChild item = this[index];

            base.RemoveItem(index);

            item.parent = null;

            // Only directories are unregistered and lose their Path; other children keep their
            // last path.
            if (item is VirtualDirectory)
            {
                Owner.Volume.RemoveFromDirectoryDictionary(item as VirtualDirectory);

                (item as VirtualDirectory).Path = null;
            }
        }

        protected override void SetItem(int index, VirtualChild item)
        {
            // Removing first means a replacement with the same name passes the duplicate check in
            // InsertItem.
            RemoveItem(index);

            InsertItem(index, item);
        }
    }
}
