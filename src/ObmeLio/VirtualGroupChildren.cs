/*
 * Keeps a group's child list consistent with the group tree and the volume. Each insert is
 * validated, then sets the child's Group link; a nested group also gets its GroupPath from the
 * volume's group dictionary. Removal clears the link and unregisters nested groups. There is no
 * duplicate-name check here, and non-group children are given no path.
 */
using System;
using System.Collections.ObjectModel;

namespace ObmeLio
{
    internal class VirtualGroupChildren : Collection<VirtualNode>
    {
        private VirtualGroup Owner
        {
            get;

            set;
        }

        internal VirtualGroupChildren(VirtualGroup owner)
        {
            Owner = owner;
        }

        protected override void ClearItems()
        {
            // Removing from the end one by one runs RemoveItem's cleanup for every child without
            // shifting the remaining indices.
            for (int n = Count; n > 0; n--)
            {
                RemoveItem(n - 1);
            }
        }

        protected override void InsertItem(int index, VirtualNode item)
        {
            if (item == null)
            {
                throw new ArgumentException("item is null");
            }

            if (item.Volume != Owner.Volume)
            {
                throw new ArgumentException("item.Volume neq child.Volume");
            }

            // A node can belong to only one group at a time; it must be removed from its old group
            // first.
            if (item.Group != null)
            {
                throw new ArgumentException("item.Container neq null");
            }

            // Walks up the Group links from the owner to stop a group from being added inside
            // itself or one of its descendants.
            for (VirtualGroup inspect = Owner; inspect != null; inspect = inspect.Group)
            {
                if (item == inspect)
                {
                    throw new ArgumentException("inspect");
                }
            }

            base.InsertItem(index, item);

            item.Group = Owner;

            if (item is VirtualGroup)
            {
                ((item as VirtualGroup)).GroupPath = Owner.Volume.AddToGroupDictionary(item as VirtualGroup);
            }
        }

        protected override void RemoveItem(int index)
        {
            VirtualNode item = this[index];

            // The item was read beforehand because this index refers to another node after the
            // base removal.
            base.RemoveItem(index);

            item.Group = null;

            if (item is VirtualGroup)
            {
                // Only groups are unregistered and have their GroupPath cleared; other nodes just
                // lose their Group link.
                Owner.Volume.RemoveFromGroupDictionary(item as VirtualGroup);

                (item as VirtualGroup).GroupPath = null;
            }
        }

        protected override void SetItem(int index, VirtualNode item)
        {
            // Goes through RemoveItem and InsertItem so a replacement gets the same checks and
            // bookkeeping as a separate remove and add.
            RemoveItem(index);

            InsertItem(index, item);
        }
    }
}
