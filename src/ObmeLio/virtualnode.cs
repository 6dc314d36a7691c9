using System;

namespace ObmeLio {
    /// <summary>Abstract base class for path-containing objects.</summary>
    internal abstract class VirtualNode: KeyableObject {
        /// <summary>The volume containing this object.</summary>
        internal VirtualVolume Volume { get
            {
                return volume;
            }
            private set
            {
                volume = @value;
            }
        }
        /// <summary>Node in graph that contains this object.</summary>
        internal VirtualGroup Group { get
            {
                return group;
            }
            set
            {
                group = @value;
            }
        }
        /// <summary>Name.</summary>
        internal string Name { get
            {
                return name;
            }
            set
            {
                name = @value;
            }
        }
        /// <summary>Volume-qualified name path.</summary>
        internal string Path { get
            {
                return path;
            }
            set
            {
                path = @value;
            }
        }

        internal uint RecordIndex { get
            {
                return recordIndex;
            }
            set
            {
                recordIndex = @value;
            }
        }

        internal uint RecordCount { get
            {
                return recordCount;
            }
            set
            {
                recordCount = @value;
            }
        }

        private VirtualVolume volume;

        private VirtualGroup group;

        private string name;

        private string path;

        private uint recordIndex;

        private uint recordCount;

        /// <summary>Creates a new object with reference to volume dependency and given name.</summary>
        /// <param name="volume">The volume containing this object.</param>
        /// <param name="name">The basename of this object. This should not be an absolute path.</param>
        /// <exception cref="ArgumentException">If <c>name</c> contains forbidden characters.</exception>
        protected VirtualNode(VirtualVolume volume, string name)
        {
            cJxwT5Abi5ieaPFhYb.VGBw0HDkD6ecRxNgrT.gY39O2qzTSjjY();
            
            // A null name becomes an empty string, so Name is never null after this constructor.
            if(name==null) name = "";
            else if(name.Contains("/") || name.Contains("\\")) throw new ArgumentException(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(109498));
            
            // Path starts as null and has to be assigned later; callers must not expect it to be
            // derived from Name.
            Volume = volume;
            Name = name;
            Path = null;
        }
        /// <summary>Creates a duplicate object with reference to given volume.</summary>
        /// <param name="vobj">The node we are copying.</param>
        /// <param name="substitutions">A map of old instances to duplicated instances.</param>
        internal VirtualNode(VirtualNode vobj, VirtualSubstitutions substitutions)
        {
            cJxwT5Abi5ieaPFhYb.VGBw0HDkD6ecRxNgrT.gY39O2qzTSjjY();
            // The copy is bound to substitutions.Source, not to the volume of the node being
            // copied.
            Volume = substitutions.Source;
            // Group is cleared instead of copied, because the old group belongs to the other
            // volume; the caller has to attach the copy again.
            Group = null;
            Path = vobj.Path;
            Name = vobj.Name;
            RecordIndex = vobj.RecordIndex;
            RecordCount = vobj.RecordCount;
            Flags = vobj.Flags;
            // The copy keeps the place the layout gave the node.
            displayStart = vobj.displayStart;
            displaySize = vobj.displaySize;
            // Registering here, inside the constructor, lets Lookup find the copy as soon as
            // Duplicate constructs it. A second copy of the same node throws, so each node can be
            // duplicated only once per substitution map.
            substitutions.Add(this, vobj);
        }

        /// <summary>Duplicate this entity for the new volume reference.</summary>
        /// <param name="substitutions">The mapping from old to new volume entities.</param>
        internal abstract VirtualNode Duplicate(VirtualSubstitutions substitutions);

        internal VirtualNodeFlags Flags { get; set; }

        // Display groups order their children by where they are placed.
        internal uint SortOrder { get { return displayStart; } }

        // Place of the node in the volume's layout, in sectors.
        private uint displayStart;

        private uint displaySize;

        internal uint GetDisplayStart()
        {
            return displayStart;
        }

        internal void SetDisplayStart(uint start)
        {
            displayStart = start;
        }

        internal uint GetDisplaySize()
        {
            return displaySize;
        }

        internal void SetDisplaySize(uint size)
        {
            displaySize = size;
        }
    }
}
