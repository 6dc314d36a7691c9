/*
 * Models a group node that holds any kind of node, kept in a VirtualGroupChildren collection that
 * sets each child's Group link. That collection also registers nested groups with the volume,
 * which assigns their GroupPath. Names may repeat within a group, so lookup returns every match.
 * Duplicate builds a copy that keeps GroupPath and PlacementRequest and maps each child through
 * the substitutions.
 */
using System;
using System.Collections.ObjectModel;

namespace ObmeLio
{
    internal class VirtualGroup : VirtualNode
    {
        public VirtualGroupChildren Children
        {
            get;

            private set;
        }

        /// <summary>
        /// Assigned by the parent's children collection on insert and set to null on removal, as
        /// well as through this setter.
        /// </summary>
        public string GroupPath
        {
            get;

            set;
        }

        public VirtualVolume.PlacementRequest PlacementRequest
        {
            get;

            set;
        }

        private VirtualGroup(string groupPath, VirtualVolume volume) : base(volume, groupPath)
        {
            Children = new VirtualGroupChildren(this);

            Flags = VirtualNodeFlags.IsWritable;
        }

        internal static VirtualGroup Create(string groupPath, VirtualVolume volume)
        {
            return new VirtualGroup(groupPath, volume);
        }

        internal ReadOnlyCollection<VirtualNode> FindChildren(string name)
        {
            // Created only on the first match, so nothing is allocated when no child matches.
            Collection<VirtualNode> matches = null;

            foreach (VirtualNode child in Children)
            {
                if (string.Equals(child.Name, name, StringComparison.OrdinalIgnoreCase))
                {
                    if (matches == null)
                    {
                        matches = new Collection<VirtualNode>();
                    }

                    matches.Add(child);
                }
            }

            // No match gives null, not an empty collection; with children a, A and b, asking for
            // "a" returns a and A in that order.
            if (matches == null)
            {
                return null;
            }

            return new ReadOnlyCollection<VirtualNode>(matches);
        }

        internal VirtualGroup(VirtualGroup source, VirtualSubstitutions substitutions) : base(source, substitutions)
        {
            Children = new VirtualGroupChildren(this);

            GroupPath = source.GroupPath;

            PlacementRequest = source.PlacementRequest;

            foreach (VirtualNode child in source.Children)
            {
                // Each substituted node must have no Group yet and share this volume, or the
                // insert checks throw.
                Children.Add(substitutions.Lookup(child));
            }
        }

        internal override VirtualNode Duplicate(VirtualSubstitutions substitutions)
        {
            return new VirtualGroup(this, substitutions);
        }
    }
}
