/*
 * Wraps an image node as a display group with the image's name, volume and flags, plus an ordered
 * list of child nodes. Children is a plain Collection, so adds here set no parent links and do no
 * name or cycle checks. ReadOnlyChildren wraps that same list, so it shows later changes.
 * Duplicate copies the group through substitutions, and SortChildren reorders the list by
 * SortOrder.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ObmeLio
{
    internal class VirtualDisplayGroup : VirtualNode
    {
        public Collection<VirtualNode> Children
        {
            get;

            private set;
        }

        public ReadOnlyCollection<VirtualNode> ReadOnlyChildren
        {
            get;

            private set;
        }

        public VirtualNode Image
        {
            get;

            private set;
        }

        private VirtualDisplayGroup(VirtualNode image, string name, VirtualVolume volume) : base(volume, name)
        {
            Children = new Collection<VirtualNode>();

            ReadOnlyChildren = new ReadOnlyCollection<VirtualNode>(Children);

            Image = image;

            // Flags are taken from the image once, when the group is built.
            Flags = image.Flags;
        }

        internal static VirtualDisplayGroup Create(VirtualNode image)
        {
            return new VirtualDisplayGroup(image, image.Name, image.Volume);
        }

        internal VirtualDisplayGroup(VirtualDisplayGroup source, VirtualSubstitutions substitutions) : base(source, substitutions)
        {
            Children = new Collection<VirtualNode>();

            ReadOnlyChildren = new ReadOnlyCollection<VirtualNode>(Children);

            // The image is shared with the source, not mapped through substitutions as the
            // children are.
            Image = source.Image;

            foreach (VirtualNode child in source.ReadOnlyChildren)
            {
                Children.Add(substitutions.Lookup(child));
            }
        }

        internal override VirtualNode Duplicate(VirtualSubstitutions substitutions)
        {
            return new VirtualDisplayGroup(this, substitutions);
        }

        internal void SortChildren()
        {
            VirtualNode[] scratch = new VirtualNode[Children.Count];

            // The snapshot is needed because OrderBy is lazy; sorting Children directly after
            // Clear would yield an empty sequence.
            Children.CopyTo(scratch, 0);

            Children.Clear();

            // OrderBy is a stable sort, so children with equal SortOrder keep their relative
            // order: A(2), B(1), C(2) becomes B, A, C.
            foreach (VirtualNode child in scratch.OrderBy(x => x.SortOrder))
            {
                Children.Add(child);
            }
        }

        /// <summary>
        /// Returns the first child whose name matches case-insensitively, or null when none does.
        /// </summary>
        internal VirtualNode FindChild(string name)
        {
            foreach (VirtualNode child in Children)
            {
                if (string.Equals(child.Name, name, StringComparison.OrdinalIgnoreCase))
                {
                    return child;
                }
            }

            return null;
        }
    }
}
