/*
 * Lays out a disc image in memory and then writes it. The volume holds a directory tree for the
 * file system and a separate tree of placement groups that sets the order of data on the disc.
 * Prepare assigns every node a position in 2048-byte sectors. It first builds the preamble from
 * the descriptor sequence, the directories and the file entries, then places file segments through
 * the groups in phases around an optional layer break, and finally adds the postamble and volume
 * break. Prepare records each problem it finds in ReportableErrors rather than throwing.
 * WriteImage must run after Prepare because it walks the OrderedNodes list that Prepare builds,
 * writes each node and zero-fills any gap, and returns a SHA-1 hash of every byte it wrote. The
 * working sets _PlacedNodes, _PlacementProcessedNodes and _StreamSegmentDisplayGroups exist only
 * while Prepare runs, and during placement VolumeBreak's display start serves as the next free
 * sector.
 */
namespace ObmeLio
{
    using BriveVel;
    using TelleRia;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Directories and groups are also indexed by their uppercased path, so any path lookup ignores
    /// case and two siblings whose names differ only in case collide.
    /// </summary>
    class VirtualVolume
    {
        /// <summary>
        /// In PlaceTree, a segment that would cross the layer break is split only if both resulting
        /// pieces can be at least this many sectors, and the first piece ends at least this far
        /// before LayerSize.
        /// </summary>
        private const uint MinimumSplitSectors = 24576u;
        /// <summary>
        /// The first piece of a split stream file is rounded down to a multiple of this. Prepare
        /// also reports non-final segments of non-stereo stream files whose size is not a multiple
        /// of it.
        /// </summary>
        private const uint StreamAlignmentSectors = 96u;
        /// <summary>
        /// SourcePacketCopy treats stream data as packets of this many bytes and rejects any stream
        /// whose size is not a multiple of it.
        /// </summary>
        private const uint SourcePacketSize = 192u;
        /// <summary>
        /// Chunk size in bytes for every copy and padding loop. It equals 320 packets of 192 bytes,
        /// so the chunks of a packet copy always start on a packet boundary.
        /// </summary>
        private const uint CopyBufferLength = 61440u;
        /// <summary>
        /// WriteImage multiplies a node's display start, counted in sectors, by this value to get
        /// the node's byte offset in the target.
        /// </summary>
        private const ulong LogicalSectorByteLength = 2048ul;
        /// <summary>
        /// Names in invalid-directory-entry errors are cut to this many characters.
        /// </summary>
        private const int ReportedNameLimit = 20;

        bool _IsIso;
        string _ApplicationUseForPrimary;

        /// <summary>
        /// The constructor starts this at 1. Any value above 1 turns on the layer-break phases and
        /// the layer 0 sizing in Prepare.
        /// </summary>
        uint _LayerCount;
        /// <summary>
        /// Lower bound, in sectors, for the length of layer 0 that Prepare enforces on a
        /// multi-layer volume by shifting data past the break.
        /// </summary>
        uint _MinimumLayer0Size;

        /// <summary>
        /// Capacity of one layer in sectors. A value of 0 turns off both segment splitting in
        /// PlaceTree and the capacity check in Prepare.
        /// </summary>
        uint _LayerSize;
        /// <summary>
        /// First sector after the metadata. Prepare sets it, and raises it by the same shift it
        /// applies to every other placed node when layer 0 is padded.
        /// </summary>
        uint _DataStart;

        VirtualDirectory _RootDirectory;
        VirtualGroup _RootGroup;
        VirtualVolumePreamble _Preamble;
        VirtualVolumePostamble _Postamble;
        VirtualLayerBreak _LayerBreak;
        VirtualVolumeBreak _VolumeBreak;
        VirtualDisplayGroup _DisplayGroup;

        /// <summary>
        /// The read-only wrapper created next to this collection is a live view, so clearing this
        /// collection in Prepare also empties what callers see.
        /// </summary>
        Collection<ReportableError> _ReportableErrors;
        internal ReadOnlyCollection<ReportableError> ReportableErrors;

        /// <summary>
        /// The nodes in the order WriteImage writes them. Their byte positions must never decrease
        /// along the list, or WriteImage throws.
        /// </summary>
        Collection<VirtualNode> _OrderedNodes;
        internal ReadOnlyCollection<VirtualNode> OrderedNodes;

        /// <summary>
        /// Keyed by uppercased path. The root is registered under the empty string, and each
        /// child's path is its parent's path plus the separator and its name.
        /// </summary>
        Dictionary<string, VirtualDirectory> _Directories;
        Dictionary<string, VirtualGroup> _Groups;

        /// <summary>
        /// Nodes that PlaceTree has finished, including groups and directories, so later phases
        /// skip them.
        /// </summary>
        Collection<VirtualNode> _PlacementProcessedNodes;
        /// <summary>
        /// Nodes that already have a final position. Prepare uses this set to shift positions, to
        /// detect unplaced segments, and to make PlaceLayerBreak run at most once.
        /// </summary>
        Collection<VirtualNode> _PlacedNodes;

        /// <summary>
        /// Display groups that wrap stereo stream segments, keyed by the segment's Key, so overlay
        /// segments placed later can join the group of their target segment.
        /// </summary>
        Dictionary<long, VirtualDisplayGroup> _StreamSegmentDisplayGroups;

        internal bool IsIso
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _IsIso;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                _IsIso = value;
            }
        }

        /// <summary>
        /// Prepare rounds the layer 0 length up to a multiple of this value.
        /// </summary>
        internal uint SectorSize
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Udf.Utilities.GetLongAllocationDescriptorSize(this.IsIso);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static uint SectorFromUdfByte(ulong UdfByteValue)
        {
            return Udf.Utilities.BytesToBlocks(UdfByteValue);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static ulong UdfByteFromSector(uint SectorValue)
        {
            return Udf.Utilities.BlocksToBytes(SectorValue, 0u);
        }

        internal string ApplicationUseForPrimary
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _ApplicationUseForPrimary;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _ApplicationUseForPrimary = value;
            }
        }

        // The volume's name, which the image records as its volume identifier.
        internal string Name { get; set; }

        internal uint LayerCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _LayerCount;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _LayerCount = value;
            }
        }

        internal uint MinimumLayer0Size
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _MinimumLayer0Size;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _MinimumLayer0Size = value;
            }
        }

        internal uint LayerSize
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _LayerSize;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _LayerSize = value;
            }
        }

        internal uint DataStart
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _DataStart;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                _DataStart = value;
            }
        }

        internal VirtualDirectory RootDirectory
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _RootDirectory;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                _RootDirectory = value;
            }
        }

        internal VirtualGroup RootGroup
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _RootGroup;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                _RootGroup = value;
            }
        }

        internal VirtualVolumePreamble Preamble
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _Preamble;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                _Preamble = value;
            }
        }

        internal VirtualVolumePostamble Postamble
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _Postamble;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                _Postamble = value;
            }
        }

        internal VirtualLayerBreak LayerBreak
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _LayerBreak;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                _LayerBreak = value;
            }
        }

        internal VirtualVolumeBreak VolumeBreak
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _VolumeBreak;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                _VolumeBreak = value;
            }
        }

        internal VirtualDisplayGroup DisplayGroup
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _DisplayGroup;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                _DisplayGroup = value;
            }
        }

        /// <summary>
        /// Each top-level group under the root group carries one of these values. A placement pass
        /// only takes groups whose value matches its own, and nodes that are not groups count as
        /// None. Prepare runs the passes in this order: Layer0Start, None, then, for more than one
        /// layer, Layer1Start, None again and Layer1End.
        /// </summary>
        internal enum PlacementRequest
        {
            None,
            Layer0Start,
            Layer1Start,
            Layer1End,
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private VirtualVolume(bool IsIso)
        {
            this.IsIso = IsIso;

            this.LayerCount = 1u;

            this._OrderedNodes = new Collection<VirtualNode>();
            this.OrderedNodes = new ReadOnlyCollection<VirtualNode>(this._OrderedNodes);
            this._Directories = new Dictionary<string, VirtualDirectory>();
            this._Groups = new Dictionary<string, VirtualGroup>();

            this.Preamble = VirtualVolumePreamble.Create(this);
            this.RootDirectory = VirtualDirectory.Create(@"", this);

            this.RootGroup = VirtualGroup.Create(@"", this);

            this.Postamble = VirtualVolumePostamble.Create(this);
            this.VolumeBreak = VirtualVolumeBreak.Create(this);
            this.LayerBreak = VirtualLayerBreak.Create(this);
            this.DisplayGroup = VirtualDisplayGroup.Create(this.RootGroup);

            this._ReportableErrors = new Collection<ReportableError>();
            this.ReportableErrors = new ReadOnlyCollection<ReportableError>(this._ReportableErrors);

            // The root directory has no parent, so it is registered under the empty path, along
            // with any subdirectories it already holds.
            this.AddToRootDirectoryEntries(this.RootDirectory);

            // The root group is registered under the empty path in the same way, recursing into
            // any child groups.
            this.AddToRootGroupChildren(this.RootGroup);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static VirtualVolume FromIso(bool IsIso)
        {
            VirtualVolume element = new VirtualVolume(IsIso);
            return element;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static VirtualVolume FromIso(bool IsIso, SourceVolume sourceVolume, Collection<string> VirtualArrangementPaths)
        {
            if (sourceVolume == null)
            {
                throw new ArgumentException(IxterenSR.SourceVolumeRequired);
            }

            VirtualVolume element = new VirtualVolume(IsIso);

            element.AddToVirtualDirectory(sourceVolume.GetRoot(), VirtualArrangementPaths, element.RootDirectory);

            return element;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private VirtualVolume(VirtualVolume Copy)
        {
            // Lookup, called on this table, returns this volume's counterpart for a node that
            // belongs to Copy.
            VirtualSubstitutions Replacement = new VirtualSubstitutions(this, Copy);

            this._Directories = new Dictionary<string, VirtualDirectory>();
            this._Groups = new Dictionary<string, VirtualGroup>();

            this.IsIso = Copy.IsIso;
            this.ApplicationUseForPrimary = Copy.ApplicationUseForPrimary;
            this.Name = Copy.Name;
            this.LayerCount = Copy.LayerCount;
            this.MinimumLayer0Size = Copy.MinimumLayer0Size;
            this.LayerSize = Copy.LayerSize;
            this.DataStart = Copy.DataStart;
            this.Preamble = Replacement.Lookup<VirtualVolumePreamble>(Copy.Preamble)!;
            this.Postamble = Replacement.Lookup<VirtualVolumePostamble>(Copy.Postamble)!;
            this.LayerBreak = Replacement.Lookup<VirtualLayerBreak>(Copy.LayerBreak)!;
            this.VolumeBreak = Replacement.Lookup<VirtualVolumeBreak>(Copy.VolumeBreak)!;
            // Root, groups, nodes and the preamble, postamble, layer break and volume break are
            // remapped to copies through the substitution table.
            this.RootDirectory = Replacement.Lookup<VirtualDirectory>(Copy.RootDirectory)!;
            this.RootGroup = Replacement.Lookup<VirtualGroup>(Copy.RootGroup)!;
            this.DisplayGroup = Replacement.Lookup<VirtualDisplayGroup>(Copy.DisplayGroup)!;

            // The clone starts with no reported errors, even if Copy holds some.
            this._ReportableErrors = new Collection<ReportableError>();
            this.ReportableErrors = new ReadOnlyCollection<ReportableError>(this._ReportableErrors);

            this._OrderedNodes = new Collection<VirtualNode>();
            this.OrderedNodes = new ReadOnlyCollection<VirtualNode>(this._OrderedNodes);
            // OrderedNodes is rebuilt in the same order, with each entry replaced by its
            // counterpart.
            foreach (VirtualNode node in Copy._OrderedNodes)
            {
                this._OrderedNodes.Add(Replacement.Lookup<VirtualNode>(node!)!);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal VirtualVolume Clone()
        {
            VirtualVolume element = new VirtualVolume(this);
            return element;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal VirtualDirectory? GetDirectoryByPath(string Path)
        {
            VirtualDirectory directoryValue;

            if (this._Directories.TryGetValue(Path.ToUpper(), out directoryValue))
            {
                return directoryValue;
            }
            else
            {
                return null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal VirtualChild? GetChildByPath(string DirectoryPath, string ChildName)
        {
            VirtualDirectory? directoryValue;

            directoryValue = this.GetDirectoryByPath(DirectoryPath);

            if (directoryValue == null)
            {
                return null;
            }

            return directoryValue.FindChild(ChildName);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal VirtualGroup? GetGroupByPath(string Path)
        {
            VirtualGroup groupValue;

            if (this._Groups.TryGetValue(Path.ToUpper(), out groupValue))
            {
                return groupValue;
            }
            else
            {
                return null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal string AddToGroupDictionary(VirtualGroup node)
        {
            string path = "";

            VirtualGroup? parent;

            parent = node.Group;

            if (parent != null)
            {
                path = parent.GroupPath + VirtualNodeDisplayMode.SlashCharacterStr + node.Name;
            }

            string pathUpper = path.ToUpper();

            if (this._Groups.ContainsKey(pathUpper))
            {
                throw new ArgumentException(IxterenSR.GroupPathExists);
            }

            this._Groups[pathUpper] = node;

            return path;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void RemoveFromGroupDictionary(VirtualGroup node)
        {
            string path;

            path = node.GroupPath.ToUpper();

            if (path == "")
            {
                throw new ArgumentException(IxterenSR.CannotRemoveRootGroup);
            }

            if (this._Groups[path] == null)
            {
                throw new ArgumentException(IxterenSR.GroupNotFound);
            }

            this._Groups.Remove(path);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddToRootGroupChildren(VirtualGroup nodes)
        {
            string path = this.AddToGroupDictionary(nodes);

            nodes.GroupPath = path;

            foreach (VirtualNode node in nodes.Children)
            {
                if (node is VirtualGroup)
                {
                    this.AddToRootGroupChildren((node as VirtualGroup)!);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal string AddToDirectoryDictionary(VirtualDirectory node)
        {
            string path = "";

            VirtualDirectory? parent;

            parent = node.parent;

            if (parent != null)
            {
                path = parent.Path + VirtualNodeDisplayMode.SlashCharacterStr + node.Name;
            }

            string pathUpper = path.ToUpper();

            if (this._Directories.ContainsKey(pathUpper))
            {
                throw new ArgumentException(IxterenSR.DirectoryPathExists);
            }

            this._Directories[pathUpper] = node;

            return path;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void RemoveFromDirectoryDictionary(VirtualDirectory node)
        {
            string path;

            path = node.Path.ToUpper();

            if (path == "")
            {
                throw new ArgumentException(IxterenSR.CannotRemoveRootDirectory);
            }

            if (this._Directories[path] == null)
            {
                throw new ArgumentException(IxterenSR.DirectoryNotFound);
            }

            this._Directories.Remove(path);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddToRootDirectoryEntries(VirtualDirectory nodes)
        {
            string path = this.AddToDirectoryDictionary(nodes);

            nodes.Path = path;

            foreach (VirtualChild? node in nodes.Children)
            {
                if (node is VirtualDirectory)
                {
                    this.AddToRootDirectoryEntries((node as VirtualDirectory)!);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private VirtualDirectory AddToVirtualDirectory(SourceDirectory sourceDirectory, Collection<string> VirtualArrangementPaths, VirtualDirectory virtualDirectory)
        {
            VirtualDirectory childVirtualDirectory;

            if (sourceDirectory.Parent == null)
            {
                // This is the source directory representing the root directory on the source device.
                // But, we do not use that directory as our virtual directory.
                childVirtualDirectory = this.RootDirectory;
            }
            else
            {
                childVirtualDirectory = VirtualDirectory.CreateChild(sourceDirectory.Name, virtualDirectory);
            }

            foreach (SourceNode node in sourceDirectory.UDFChildren)
            {
                // The full source path of the node is compared, ignoring case, against each
                // excluded path. A match sets nodePath to null, which skips the node and, for a
                // directory, its whole subtree.
                string nodePath = sourceDirectory.DirectoryPath + VirtualNodeDisplayMode.SlashCharacterStr + node.Name;
                foreach (string path in VirtualArrangementPaths)
                {
                    if (String.Equals(nodePath, path, StringComparison.OrdinalIgnoreCase))
                    {
                        nodePath = null;
                        break;
                    }
                }

                // Only files and directories are copied. Any other kind of source node is passed
                // over.
                if (nodePath != null)
                {
                    if (node is SourceFile)
                    {
                        VirtualSourceFile.CreateIn((node as SourceFile)!, childVirtualDirectory);
                    }
                    else if (node is SourceDirectory)
                    {
                        this.AddToVirtualDirectory((node as SourceDirectory)!, VirtualArrangementPaths, childVirtualDirectory);
                    }
                }
            }

            return childVirtualDirectory;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private uint RoundUpToSector(uint Position)
        {
            return Udf.Utilities.GetLengthRoundedToNearestBlock(Position, this.IsIso);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsEmpty(VirtualDisplayGroup Group)
        {
            foreach (VirtualNode node in Group.Children)
            {
                return false;
            }

            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TightenDisplayGrouping(VirtualDisplayGroup Group)
        {
            VirtualNode? firstChild = null;
            VirtualNode? lastChild = null;

            foreach (VirtualNode childNode in Group.Children)
            {
                if (childNode is VirtualDisplayGroup)
                {
                    VirtualSegment? virtualSegment = (childNode as VirtualDisplayGroup)!.Image as VirtualSegment;

                    if (virtualSegment != null)
                    {
                        childNode.SetDisplayStart(virtualSegment.GetDisplayStart());
                        childNode.SetDisplaySize(virtualSegment.GetDisplaySize());
                    }
                    else
                    {
                        this.TightenDisplayGrouping((childNode as VirtualDisplayGroup)!);
                    }
                }

                if (firstChild == null)
                {
                    firstChild = childNode;
                }

                lastChild = childNode;
            }

            if (firstChild != null)
            {
                Group.SetDisplayStart(firstChild.GetDisplayStart());
                Group.SetDisplaySize(lastChild!.GetDisplayStart() + lastChild.GetDisplaySize() - firstChild.GetDisplayStart());
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PlaceLayerBreak()
        {
            if (this._PlacedNodes.Contains(this.LayerBreak))
            {
                return;
            }

            uint layerBreakPosition = this.RoundUpToSector(this.VolumeBreak.GetDisplayStart());
            this.VolumeBreak.SetDisplayStart(layerBreakPosition);
            this.LayerBreak.SetDisplayStart(layerBreakPosition);

            // The layer break is added to the root display group but not to OrderedNodes, so
            // WriteImage writes nothing for it.
            this.DisplayGroup.Children.Add(this.LayerBreak);
            this._PlacedNodes.Add(this.LayerBreak);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool PlaceTree(VirtualNode node, PlacementRequest placementRequest, VirtualDisplayGroup displayGroup)
        {
            if (this._PlacementProcessedNodes.Contains(node))
            {
                return true;
            }

            if (node is VirtualGroup)
            {
                VirtualDisplayGroup placeDisplayGroup = VirtualDisplayGroup.Create(node);
                foreach (VirtualNode childNode in (node as VirtualGroup)!.Children)
                {
                    if (!this.PlaceTree(childNode, placementRequest, placeDisplayGroup))
                    {
                        return false;
                    }
                }

                // Only non-empty display groups are attached, so groups whose children all belong
                // to other passes, or were already placed, leave no trace.
                if (!this.IsEmpty(placeDisplayGroup))
                {
                    displayGroup.Children.Add(placeDisplayGroup);
                }
            }
            else if (node is VirtualDirectory)
            {
                VirtualDisplayGroup placeDisplayGroup = VirtualDisplayGroup.Create(node);
                foreach (VirtualNode childNode in (node as VirtualDirectory)!.Children)
                {
                    if (!this.PlaceTree(childNode, placementRequest, placeDisplayGroup))
                    {
                        return false;
                    }
                }

                if (!this.IsEmpty(placeDisplayGroup))
                {
                    displayGroup.Children.Add(placeDisplayGroup);
                }
            }
            else if (node is VirtualFile)
            {
                // The segments of a file are placed in list order, straight into the caller's
                // display group, without a group of their own.
                foreach (VirtualNode childNode in (node as VirtualFile)!.vsegs)
                {
                    if (!this.PlaceTree(childNode, placementRequest, displayGroup))
                    {
                        return false;
                    }
                }
            }
            else if (node is VirtualSegment)
            {
                VirtualSegment virtualSegment = (node as VirtualSegment)!;
                VirtualFile virtualFile = virtualSegment.vfile!;

                // Overlay segments are skipped here and positioned later, inside their target
                // file.
                if (virtualFile is VirtualOverlayFile)
                {
                    // Overlay segments are positioned later, inside their target file.
                    return true;
                }

                if (this._PlacedNodes.Contains(node))
                {
                    return true;
                }

                // datalayerBreakA is the capacity limit and positionA is the next free sector.
                // Stream files are first aligned up, so they can start later than other files.
                uint datalayerBreakA = this.LayerSize;
                uint positionA = this.VolumeBreak.GetDisplayStart();
                if (virtualFile is VirtualStreamFile)
                {
                    positionA = this.RoundUpToSector(positionA);
                }

                uint positionB = positionA + virtualSegment.GetDisplaySize();

                // A split is considered only once per Prepare, before the layer break exists, when
                // LayerSize is set and the segment would end past it.
                bool placeDatalayerBreak =
                    !this._PlacedNodes.Contains(this.LayerBreak) &&
                    datalayerBreakA > 0 &&
                    positionB > datalayerBreakA;

                if (placeDatalayerBreak)
                {
                    // Any check that fails returns false without placing the segment, which ends
                    // the pass. The segment is then placed in a later pass, after the layer break.
                    if (this.LayerCount <= 1)
                    {
                        return false;
                    }

                    if (virtualFile is VirtualOverlayFile)
                    {
                        return false;
                    }

                    if (virtualFile is VirtualStreamFile && (virtualFile as VirtualStreamFile)!.streamFileType == VirtualStreamFile.StreamFileType.Stereo)
                    {
                        return false;
                    }

                    if (virtualFile.vsegs.Count != 1)
                    {
                        return false;
                    }

                    // Worked case with LayerSize 1,000,000, positionA 900,000 and a segment of
                    // 200,000: 924,576 is below the break and 200,000 is at least 49,152, so the
                    // checks pass. datalayerSize is 1,000,000 − 24,576 − 900,000 = 75,424, which a
                    // stream file rounds down to 785 × 96 = 75,360 before SplitAt.
                    if ((positionA + MinimumSplitSectors) >= datalayerBreakA)
                    {
                        return false;
                    }

                    if ((positionB - positionA) < (2 * MinimumSplitSectors))
                    {
                        return false;
                    }

                    uint datalayerSize = (datalayerBreakA - MinimumSplitSectors) - positionA;
                    if (virtualFile is VirtualStreamFile)
                    {
                        datalayerSize = (datalayerSize / StreamAlignmentSectors) * StreamAlignmentSectors;
                    }

                    if (datalayerSize < MinimumSplitSectors)
                    {
                        return false;
                    }

                    // After SplitAt, the first segment of the file becomes the piece placed now.
                    // The rest stays unplaced for the pass that follows the layer break.
                    virtualFile.SplitAt(datalayerSize);
                    virtualSegment = virtualFile.vsegs[0];
                    node = virtualSegment;
                }

                // The cursor advances by the size of the piece actually placed, which after a
                // split is only the first piece.
                node.SetDisplayStart(positionA);

                positionA = positionA + node.GetDisplaySize();

                this.VolumeBreak.SetDisplayStart(positionA);
                this._PlacedNodes.Add(node);

                // Segments enter OrderedNodes in placement order, which keeps WriteImage's
                // positions increasing.
                this._OrderedNodes.Add(virtualSegment);

                // A stereo stream segment gets its own display group, recorded by Key, so overlay
                // segments that target it can be added to that group later.
                if ((virtualFile is VirtualStreamFile) && (virtualFile as VirtualStreamFile)!.streamFileType == VirtualStreamFile.StreamFileType.Stereo)
                {
                    VirtualDisplayGroup virtualStreamDisplayGroup = VirtualDisplayGroup.Create(virtualSegment);
                    displayGroup.Children.Add(virtualStreamDisplayGroup);
                    this._StreamSegmentDisplayGroups[virtualSegment.Key] = virtualStreamDisplayGroup;
                }
                else
                {
                    displayGroup.Children.Add(virtualSegment);
                }

                // After a split the pass stops at once, so the caller places the layer break
                // immediately after the first piece.
                if (placeDatalayerBreak)
                {
                    return false;
                }
            }
            else
            {
                throw new ArgumentException(IxterenSR.UnknownNodeType);
            }

            this._PlacementProcessedNodes.Add(node);

            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool PlaceTree(PlacementRequest placementRequest)
        {
            foreach (VirtualNode node in this.RootGroup.Children)
            {
                PlacementRequest placementPhase = PlacementRequest.None;

                if (node is VirtualGroup)
                {
                    placementPhase = (node as VirtualGroup)!.PlacementRequest;
                }

                switch (placementRequest)
                {
                case PlacementRequest.None:
                case PlacementRequest.Layer0Start:
                case PlacementRequest.Layer1Start:
                case PlacementRequest.Layer1End:
                    if (placementPhase != placementRequest)
                    {
                        continue;
                    }

                    break;

                default:
                    throw new ArgumentException(IxterenSR.UnknownPlacementRequest);
                }

                if (!this.PlaceTree(node, placementRequest, this.DisplayGroup))
                {
                    return false;
                }
            }

            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PlaceDirectory(VirtualDirectory virtualDirectory)
        {
            uint position;

            Collection<string>? errorMessages;

            position = VirtualArrangement.GetDirectorySize(virtualDirectory, out errorMessages);

            virtualDirectory.SetDisplayStart(this.Preamble.GetDisplaySize());
            virtualDirectory.SetDisplaySize(position);

            VirtualVolumePreamble preamble = this.Preamble;
            preamble.SetDisplaySize(preamble.GetDisplaySize() + position);

            // Each name that GetDirectorySize reports produces its own error, naming the directory
            // that holds it.
            if (errorMessages != null)
            {
                foreach (string element in errorMessages)
                {
                    string name = element.Length <= ReportedNameLimit ? element : element.Substring(0, ReportedNameLimit);
                    this._ReportableErrors.Add(new ReportableError(ReportableError.Severity.Error, IxterenSR.InvalidDirectoryEntryName, name, virtualDirectory.Name, null));
                }
            }

            foreach (VirtualChild? node in virtualDirectory.Children)
            {
                if (node is VirtualDirectory)
                {
                    this.PlaceDirectory((node as VirtualDirectory)!);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PlaceDirectoryEntries(VirtualDirectory virtualDirectory)
        {
            foreach (VirtualChild? node in virtualDirectory.Children)
            {
                if (node is VirtualDirectory)
                {
                    this.PlaceDirectoryEntries((node as VirtualDirectory)!);
                }
                else if (node is VirtualFile)
                {
                    uint position = VirtualArrangement.GetFileEntrySize((node as VirtualFile)!, this.IsIso);

                    node.SetDisplayStart(this.Preamble.GetDisplaySize());
                    node.SetDisplaySize(position);

                    VirtualVolumePreamble preamble = this.Preamble;
                    preamble.SetDisplaySize(preamble.GetDisplaySize() + position);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Prepare()
        {
            this._PlacedNodes = new Collection<VirtualNode>();
            this._PlacementProcessedNodes = new Collection<VirtualNode>();
            this._StreamSegmentDisplayGroups = new Dictionary<long, VirtualDisplayGroup>();

            this._OrderedNodes.Clear();
            this._ReportableErrors.Clear();
            this.DisplayGroup.Children.Clear();

            // The preamble starts at sector 0 with only the descriptor sequence. The two calls
            // below then append the directories and the file entries to it.
            this.Preamble.SetDisplayStart(0);
            this.Preamble.SetDisplaySize(VirtualArrangement.GetWriteVolumeDescriptorSequenceSize(this.IsIso));

            this.PlaceDirectory(this.RootDirectory);
            this.PlaceDirectoryEntries(this.RootDirectory);

            // The preamble is the first node in OrderedNodes, and it is never shifted by the layer
            // 0 padding below.
            this._PlacedNodes.Add(this.Preamble);
            this._OrderedNodes.Add(this.Preamble);
            this.DisplayGroup.Children.Add(this.Preamble);

            // metadataSize is the part of the preamble that the directories and file entries
            // added.
            uint metadataSize = this.Preamble.GetDisplaySize() - VirtualArrangement.GetWriteVolumeDescriptorSequenceSize(this.IsIso);

            // From here on, VolumeBreak's display start is the placement cursor: the first free
            // sector after the metadata.
            this.VolumeBreak.SetDisplayStart(VirtualArrangement.GetDataStart(metadataSize, this.IsIso));
            this.DataStart = this.VolumeBreak.GetDisplayStart();

            // Groups marked Layer0Start go first, right after the metadata.
            if (!this.PlaceTree(VirtualVolume.PlacementRequest.Layer0Start))
            {
                this._ReportableErrors.Add(new ReportableError(ReportableError.Severity.Error, IxterenSR.Layer0StartFailure, null, null, null));
            }

            this.VolumeBreak.SetDisplayStart(this.RoundUpToSector(this.VolumeBreak.GetDisplayStart()));

            // A false result means some segment crossed LayerSize. It was either split at the
            // break or left unplaced.
            bool placedAll = this.PlaceTree(VirtualVolume.PlacementRequest.None);

            // With two or more layers, the passes continue in order: the layer break, the
            // Layer1Start groups, the rest of the unmarked content resuming where it stopped, and
            // finally the Layer1End groups.
            if (this.LayerCount > 1u)
            {
                this.PlaceLayerBreak();

                if (!this.PlaceTree(VirtualVolume.PlacementRequest.Layer1Start))
                {
                    this._ReportableErrors.Add(new ReportableError(ReportableError.Severity.Error, "Layer 1, Start Failure", null, null, null));
                }

                this.VolumeBreak.SetDisplayStart(this.RoundUpToSector(this.VolumeBreak.GetDisplayStart()));
                uint startLayer1Position = this.VolumeBreak.GetDisplayStart();
                this.PlaceTree(VirtualVolume.PlacementRequest.None);
                // If the cursor did not move during the second unmarked pass, no unmarked content
                // went on layer 1, which gives a warning rather than an error.
                if ((this.VolumeBreak.GetDisplayStart() - startLayer1Position) == 0)
                {
                    this._ReportableErrors.Add(new ReportableError(ReportableError.Severity.Warning, IxterenSR.Layer1Empty, null, null, null));
                }

                if (!this.PlaceTree(VirtualVolume.PlacementRequest.Layer1End))
                {
                    this._ReportableErrors.Add(new ReportableError(ReportableError.Severity.Error, IxterenSR.Layer1EndFailure, null, null, null));
                }
            }
            else if (!placedAll)
            {
                // With one layer, content that did not fit still gets a break and is placed after
                // it without splitting, because the break now exists. The capacity check below
                // then reports the overrun.
                this.PlaceLayerBreak();
                this.PlaceTree(VirtualVolume.PlacementRequest.None);
            }

            // Overlay segments are positioned only now, once their targets have positions. Each is
            // matched, by its firstLba, to the target segment whose range [start, start + size)
            // contains it. For example, with target segments at [1000, 1500) and [1500, 2000), an
            // overlay at 1600 of size 500 matches segment 2 and gets a crossing error because 2100
            // exceeds 2000, but it is still placed.
            foreach (KeyValuePair<string, VirtualDirectory> directory in this._Directories)
            {
                foreach (VirtualChild child in directory.Value.Children)
                {
                    VirtualOverlayFile? overlayFile = child as VirtualOverlayFile;
                    if (overlayFile == null)
                    {
                        continue;
                    }

                    if (overlayFile.target == null)
                    {
                        continue;
                    }

                    int overlayIndex = 0;
                    foreach (VirtualSegment overlaySegment in overlayFile.vsegs)
                    {
                        int overlaySegmentNumber = ++overlayIndex;

                        VirtualSegment? targetSegment = null;
                        int targetSegmentNumber = 0;
                        foreach (VirtualSegment targetCandidate in overlayFile.target!.vsegs)
                        {
                            int targetCandidateNumber = ++targetSegmentNumber;

                            uint targetCandidateEndPosition = targetCandidate.GetDisplayStart() + targetCandidate.GetDisplaySize();
                            if (overlaySegment.firstLba >= targetCandidate.GetDisplayStart() && overlaySegment.firstLba < targetCandidateEndPosition)
                            {
                                if ((overlaySegment.firstLba + overlaySegment.GetDisplaySize()) > targetCandidateEndPosition)
                                {
                                    this._ReportableErrors.Add(new ReportableError(ReportableError.Severity.Error, IxterenSR.OverlaySegmentCrossesTarget, overlaySegmentNumber.ToString(), targetCandidate.vfile.Name, targetCandidateNumber.ToString()));
                                }

                                targetSegment = targetCandidate;
                                break;
                            }
                        }

                        // When no target segment contains firstLba, the overlay stays unplaced,
                        // and the final check also reports it.
                        if (targetSegment == null)
                        {
                            this._ReportableErrors.Add(new ReportableError(ReportableError.Severity.Error, IxterenSR.OverlaySegmentOutsideTarget, overlaySegmentNumber.ToString(), overlayFile.target!.Name, null));
                        }
                        else
                        {
                            // The overlay is positioned at its firstLba. It is added to
                            // _PlacedNodes, so the layer 0 shift and the final checks cover it,
                            // but not to OrderedNodes, so WriteImage writes no separate data for
                            // it.
                            overlaySegment.SetDisplayStart(targetSegment.GetDisplayStart() + overlaySegment.firstLba - targetSegment.GetDisplayStart());
                            this._PlacedNodes.Add(overlaySegment);

                            VirtualDisplayGroup? displayGroup;
                            if (this._StreamSegmentDisplayGroups.TryGetValue(targetSegment.Key, out displayGroup) && displayGroup != null)
                            {
                                displayGroup.Children.Add(overlaySegment);
                            }
                        }
                    }
                }
            }

            // Overlays were appended after the stream segment in each stereo group, so these
            // groups are sorted once all of them are in.
            foreach (KeyValuePair<long, VirtualDisplayGroup> element in this._StreamSegmentDisplayGroups)
            {
                element.Value.SortChildren();
            }

            // dataSize is the span from the data start to the cursor. The two calls below turn it
            // into the final volume end and the postamble start, and the postamble fills the space
            // between them.
            uint dataSize = this.VolumeBreak.GetDisplayStart() - VirtualArrangement.GetDataStart(metadataSize, this.IsIso);

            this.VolumeBreak.SetDisplayStart(VirtualArrangement.GetVolumeEnd(metadataSize, dataSize, this.IsIso));

            this.Postamble.SetDisplayStart(VirtualArrangement.GetPostambleStart(metadataSize, dataSize, this.IsIso));
            this.Postamble.SetDisplaySize(this.VolumeBreak.GetDisplayStart() - this.Postamble.GetDisplayStart());

            // The postamble and the volume break are the last nodes written. WriteImage stops when
            // it reaches the volume break.
            this._PlacedNodes.Add(this.Postamble);
            this._OrderedNodes.Add(this.Postamble);
            this.DisplayGroup.Children.Add(this.Postamble);

            this._PlacedNodes.Add(this.VolumeBreak);
            this._OrderedNodes.Add(this.VolumeBreak);
            this.DisplayGroup.Children.Add(this.VolumeBreak);

            // Sets the length of layer 0. It starts at MinimumLayer0Size and is raised to the
            // length of layer 1 when layer 1 is longer than both that minimum and the current
            // break position. The result is rounded up to a multiple of SectorSize.
            if (this.LayerCount > 1u)
            {
                uint lengthLayer0 = this.MinimumLayer0Size;
                uint layerBreakPosition = this.LayerBreak.GetDisplayStart();
                uint lengthLayer1 = this.VolumeBreak.GetDisplayStart() - layerBreakPosition;
                if ((lengthLayer1 > layerBreakPosition) && (lengthLayer1 > this.MinimumLayer0Size))
                {
                    lengthLayer0 = lengthLayer1;
                }
                lengthLayer0 = ((lengthLayer0 + this.SectorSize - 1u) / this.SectorSize) * this.SectorSize;
                // If layer 0 must be longer than the current break, every placed node except the
                // preamble moves forward by the difference. This includes the layer break, the
                // postamble and the volume break. For example, a break at 1000 with a required
                // length of 1200 shifts everything by 200.
                if (lengthLayer0 > layerBreakPosition)
                {
                    uint fixPosition = lengthLayer0 - layerBreakPosition;
                    this.DataStart = this.DataStart + fixPosition;
                    foreach (VirtualNode node in this._PlacedNodes)
                    {
                        if (node != this.Preamble)
                        {
                            node.SetDisplayStart(node.GetDisplayStart() + fixPosition);
                        }
                    }
                }
            }

            // Group extents are recomputed here because the shift above moved nodes after their
            // groups were filled.
            this.TightenDisplayGrouping(this.DisplayGroup);

            // With one layer, the volume end is checked against LayerSize. With more, the break
            // position and the length after the break are each checked against it.
            if (this.LayerSize > 0)
            {
                uint fillSize = this.VolumeBreak.GetDisplayStart();
                uint fillSizeSecondLayer = 0;
                if (this.LayerCount > 1)
                {
                    fillSize = this.LayerBreak.GetDisplayStart();
                    fillSizeSecondLayer = this.VolumeBreak.GetDisplayStart() - fillSize;
                }

                if ((fillSize > this.LayerSize) || (fillSizeSecondLayer > this.LayerSize))
                {
                    this._ReportableErrors.Add(new ReportableError(ReportableError.Severity.Error, IxterenSR.LayerCapacityExceeded, null, null, null));
                }
            }

            // Final checks over every registered directory. Each segment must be placed. Non-final
            // segments of non-stereo stream files must be multiples of 96 sectors. Each segment
            // must start after the one before it, since vsegs[segmentNumber − 2] is the previous
            // segment when numbering starts at 1.
            foreach (KeyValuePair<string, VirtualDirectory> element in this._Directories)
            {
                foreach (VirtualChild node in element.Value.Children)
                {
                    if (node is VirtualFile)
                    {
                        VirtualFile file = (node as VirtualFile)!;
                        int index = 0;
                        int numberOfSegments = file.vsegs.Count;
                        foreach (VirtualSegment segment in file.vsegs)
                        {
                            int segmentNumber = ++index;
                            if (!this._PlacedNodes.Contains(segment))
                            {
                                if (numberOfSegments > 1)
                                {
                                    this._ReportableErrors.Add(new ReportableError(ReportableError.Severity.Error, IxterenSR.SegmentNotPlaced, segmentNumber.ToString(), file.Name, null));
                                }
                                else
                                {
                                    this._ReportableErrors.Add(new ReportableError(ReportableError.Severity.Error, IxterenSR.FileNotPlaced, file.Name, null, null));
                                }
                            }

                            if ((file is VirtualStreamFile) && (file as VirtualStreamFile)!.streamFileType != VirtualStreamFile.StreamFileType.Stereo && segmentNumber != numberOfSegments)
                            {
                                if ((segment.GetDisplaySize() % StreamAlignmentSectors) != 0)
                                {
                                    this._ReportableErrors.Add(new ReportableError(ReportableError.Severity.Error, IxterenSR.SegmentSizeNotAligned, segmentNumber.ToString(), file.Name, StreamAlignmentSectors.ToString()));
                                }
                            }

                            if (segmentNumber >= 2 && segment.GetDisplayStart() <= file.vsegs[segmentNumber - 2].GetDisplayStart())
                            {
                                this._ReportableErrors.Add(new ReportableError(ReportableError.Severity.Error, IxterenSR.SegmentOrderInvalid, segmentNumber.ToString(), file.Name, null));
                            }
                        }
                    }
                }
            }

            // The working sets are released, so any placement helper that runs outside Prepare
            // would find them null.
            this._PlacedNodes = null!;
            this._PlacementProcessedNodes = null!;
            this._StreamSegmentDisplayGroups = null!;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void RefreshDisplayGrouping()
        {
            this.TightenDisplayGrouping(this.DisplayGroup);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WritePadding(IByteStream streamDestination, ulong destinationPosition, ulong size, HashSHA1 hash, ReportableProgress Progress)
        {
            byte[]? data = null;
            while (size >= CopyBufferLength)
            {
                if (data == null)
                {
                    data = new byte[CopyBufferLength];
                }

                streamDestination.Write(destinationPosition, data, 0u, CopyBufferLength);
                hash.Update(data, CopyBufferLength);
                size -= CopyBufferLength;

                destinationPosition += CopyBufferLength;
                Progress.Current = Progress.Current + CopyBufferLength;
                if (Progress.Cancelled())
                {
                    return;
                }
            }

            if (size > 0)
            {
                if (data == null)
                {
                    data = new byte[size];
                }

                streamDestination.Write(destinationPosition, data, 0u, (uint)size);
                hash.Update(data, (uint)size);
                Progress.Current = Progress.Current + size;
                // The result is not used here. WriteImage checks for cancellation again before the
                // next node.
                Progress.Cancelled();
                return;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StreamCopy(IByteStream streamSource, IByteStream streamDestination, ulong destinationPosition, ulong size, HashSHA1 hash, ReportableProgress Progress)
        {
            ulong sourcePosition = 0;
            byte[]? data = null;

            while (size > CopyBufferLength)
            {
                if (data == null)
                {
                    data = new byte[CopyBufferLength];
                }

                data = streamSource.Read(sourcePosition, data, 0u, CopyBufferLength);
                streamDestination.Write(destinationPosition, data, 0u, CopyBufferLength);
                hash.Update(data, CopyBufferLength);
                size -= CopyBufferLength;
                sourcePosition += CopyBufferLength;
                destinationPosition += CopyBufferLength;
                Progress.Current = Progress.Current + CopyBufferLength;
                if (Progress.Cancelled())
                {
                    return;
                }
            }

            if (size > 0)
            {
                if (data == null)
                {
                    data = new byte[size];
                }

                data = streamSource.Read(sourcePosition, data, 0u, (uint)size);
                streamDestination.Write(destinationPosition, data, 0u, (uint)size);
                hash.Update(data, (uint)size);
                Progress.Current = Progress.Current + size;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SourcePacketCopy(IByteStream streamSource, ulong sourcePosition, IByteStream streamDestination, ulong destinationPosition, uint size, bool IsProtected, HashSHA1 hash)
        {
            byte[] data = streamSource.Read(sourcePosition, new byte[(int)size], 0u, size);
            uint packetCount = size / SourcePacketSize;
            for (int i = 0; i < packetCount; i++)
            {
                data[i * SourcePacketSize] &= 63;
                data[i * SourcePacketSize] |= (byte)(IsProtected ? 192 : 0);
            }
            streamDestination.Write(destinationPosition, data, 0u, size);
            hash.Update(data, size);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SourcePacketCopy(IByteStream streamSource, IByteStream streamDestination, ulong destinationPosition, ulong size, bool IsProtected, HashSHA1 hash, ReportableProgress Progress)
        {
            if ((size % SourcePacketSize) != 0)
            {
                throw new ArgumentException(IxterenSR.StreamSizeNotAligned);
            }

            ulong offset = 0;
            while (size > CopyBufferLength)
            {
                this.SourcePacketCopy(streamSource, offset, streamDestination, destinationPosition, CopyBufferLength, IsProtected, hash);
                size -= CopyBufferLength;
                offset += CopyBufferLength;
                destinationPosition += CopyBufferLength;
                Progress.Current = Progress.Current + CopyBufferLength;
                if (Progress.Cancelled())
                {
                    return;
                }
            }

            if (size > 0)
            {
                this.SourcePacketCopy(streamSource, offset, streamDestination, destinationPosition, (uint)size, IsProtected, hash);
                Progress.Current = Progress.Current + size;
                Progress.Cancelled();
                return;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal byte[] WriteImage(IByteStream target, bool IsProtected, ReportableProgress Progress)
        {
            uint metadataSize = this.Preamble.GetDisplaySize() - VirtualArrangement.GetWriteVolumeDescriptorSequenceSize(this.IsIso);
            uint dataSize = this.Postamble.GetDisplayStart() - VirtualArrangement.GetDataStart(metadataSize, this.IsIso);

            VirtualArrangement arrangement = new VirtualArrangement(this.IsIso, this.ApplicationUseForPrimary, metadataSize, dataSize);
            arrangement.VolumeIdentifier = this.Name ?? "";

            ulong position = 0;
            using (HashSHA1 hash = new HashSHA1())
            {
                // A cancellation stops the loop and returns the hash of whatever was written so
                // far.
                foreach (VirtualNode node in this._OrderedNodes)
                {
                    if (Progress.Cancelled())
                    {
                        break;
                    }

                    // The multiplication is done in ulong, so large sector numbers do not
                    // overflow. For example, sector 3 becomes byte 6144.
                    ulong nodePosition = node.GetDisplayStart() * LogicalSectorByteLength;
                    if (nodePosition < position)
                    {
                        throw new ArgumentException(IxterenSR.NodeOrderInvalid);
                    }

                    ulong size = 0;

                    // The gap between the end of the previous node and this node is zero-filled.
                    // For example, if the previous node ended at byte 4096 and this one starts at
                    // 6144, 2048 zero bytes are written.
                    if (nodePosition > position)
                    {
                        this.WritePadding(target, position, nodePosition - position, hash, Progress);
                    }

                    if (node is VirtualVolumePreamble)
                    {
                        // The preamble bytes are generated from the current directory tree at
                        // write time, then read back from the arrangement's stream.
                        arrangement.FromPreamble(this.RootDirectory);
                        size = arrangement.ToStream().Size();
                        this.StreamCopy(arrangement.ToStream(), target, nodePosition, size, hash, Progress);
                    }
                    else if (node is VirtualVolumePostamble)
                    {
                        arrangement.Postamble();
                        size = arrangement.ToStream().Size();
                        this.StreamCopy(arrangement.ToStream(), target, nodePosition, size, hash, Progress);
                    }
                    else if (node is ISourcePromiser)
                    {
                        ISourcePromiser iSourcePromiser = (node as ISourcePromiser)!;
                        // A node of size 0 writes nothing, but the position still advances to its
                        // start.
                        size = iSourcePromiser.Size;
                        if (size > 0)
                        {
                            IByteStream streamSource = iSourcePromiser.OpenStream(0, null);
                            VirtualSegment? virtualSegment = node as VirtualSegment;
                            // Segments of stream files go through the packet copy so each packet
                            // header byte gets the protection bits. All other source-backed nodes
                            // are copied as they are.
                            if (virtualSegment != null && virtualSegment.vfile is VirtualStreamFile)
                            {
                                this.SourcePacketCopy(streamSource, target, nodePosition, size, IsProtected, hash, Progress);
                            }
                            else
                            {
                                this.StreamCopy(streamSource, target, nodePosition, size, hash, Progress);
                            }
                        }
                    }
                    else if (node is VirtualVolumeBreak)
                    {
                        // The volume break marks the end of the image, so nothing after it in
                        // OrderedNodes is written.
                        break;
                    }
                    else
                    {
                        throw new ArgumentException(IxterenSR.UnexpectedNodeType);
                    }

                    // Position advances only by the bytes written, so when a node does not end on
                    // a sector boundary, the next node's padding fills the rest of its last
                    // sector.
                    position = nodePosition + size;
                }

                return hash.GetHash();
            }
        }
    }
}
