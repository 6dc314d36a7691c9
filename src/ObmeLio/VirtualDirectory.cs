/*
 * Models a directory node whose children sit in a VirtualDirectoryChildren collection, which
 * checks each insert and keeps parent links and paths current. New directories come from Create,
 * or from CreateChild, which also attaches them to a parent. Duplicate rebuilds a copy whose child
 * list is mapped through the substitutions. Name lookup and the walk over non-directory
 * descendants both scan Children in order.
 */
using System;

namespace ObmeLio
{
    internal class VirtualDirectory : VirtualChild
    {
        public string Path
        {
            get;

            internal set;
        }

        public VirtualDirectoryChildren Children
        {
            get;

            private set;
        }

        /// <summary>
        /// The string goes to the base constructor, but Path is not set here; it is assigned only
        /// when the directory is inserted into a parent's children.
        /// </summary>
        private VirtualDirectory(string path, VirtualVolume volume) : base(volume, path)
        {
            Children = new VirtualDirectoryChildren(this);

            Flags = VirtualNodeFlags.IsWritable;
        }

        internal static VirtualDirectory Create(string path, VirtualVolume volume)
        {
            return new VirtualDirectory(path, volume);
        }

        internal static VirtualDirectory CreateChild(string path, VirtualDirectory parent)
        {
            var child = Create(path, parent.Volume);

            // The add runs the collection's insert checks, so a name already present in parent
            // (compared case-insensitively) throws and the new node stays unattached.
            parent.Children.Add(child);

            return child;
        }

        internal VirtualDirectory(VirtualDirectory source, VirtualSubstitutions substitutions) : base(source, substitutions)
        {
            Path = source.Path;

            Children = new VirtualDirectoryChildren(this);

            // Each substituted child must have no parent yet and share this volume, or the insert
            // checks throw.
            foreach (VirtualChild child in source.Children)
            {
                Children.Add(substitutions.Lookup(child));
            }
        }

        internal override VirtualNode Duplicate(VirtualSubstitutions substitutions)
        {
            return new VirtualDirectory(this, substitutions);
        }

        /// <summary>
        /// Case-insensitive ordinal match; returns the first child with that name, or null when
        /// none matches.
        /// </summary>
        /// <summary>
        /// Every file below this directory, depth first; directories themselves are not listed.
        /// </summary>
        internal System.Collections.Generic.IEnumerable<VirtualChild> EnumerateDescendants()
        {
            foreach (VirtualChild child in Children)
            {
                VirtualDirectory directory = child as VirtualDirectory;
                if (directory == null)
                {
                    yield return child;
                    continue;
                }
                // Nested directories are expanded in place by recursion, so for file a, then
                // subdirectory s holding b, then file c, the order is a, b, c.
                foreach (VirtualChild descendant in directory.EnumerateDescendants())
                {
                    yield return descendant;
                }
            }
        }

        internal VirtualChild this[string name]
        {
            get { return FindChild(name); }
        }

        /// <summary>
        /// Linear scan returning the first match; VirtualDirectoryChildren calls this to reject
        /// duplicate names before inserting.
        /// </summary>
        internal VirtualChild FindChild(string name)
        {
            foreach (VirtualChild child in Children)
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
