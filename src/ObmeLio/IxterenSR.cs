namespace ObmeLio
{
    /// <summary>
    /// Messages of the virtual volume, kept in code.
    /// </summary>
    internal static class IxterenSR
    {
        internal static string CannotRemoveRootDirectory { get { return "Cannot remove root directory."; } }
        internal static string CannotRemoveRootGroup { get { return "Cannot remove root group."; } }
        internal static string DirectoryNotFound { get { return "Directory not found."; } }
        internal static string DirectoryPathExists { get { return "Directory path exists."; } }
        internal static string FileNotPlaced { get { return "File {0} is not placed."; } }
        internal static string GroupNotFound { get { return "Group not found."; } }
        internal static string GroupPathExists { get { return "Group path exists."; } }
        internal static string InvalidDirectoryEntryName { get { return "Invalid directory entry name {0} in {1}."; } }
        internal static string Layer0StartFailure { get { return "Layer 0 start failure."; } }
        internal static string Layer1Empty { get { return "Layer 1 is empty."; } }
        internal static string Layer1EndFailure { get { return "Layer 1 end failure."; } }
        internal static string LayerCapacityExceeded { get { return "Layer capacity exceeded."; } }
        internal static string NodeOrderInvalid { get { return "Node order invalid."; } }
        internal static string OverlaySegmentCrossesTarget { get { return "Overlay segment {0} crosses its target."; } }
        internal static string OverlaySegmentOutsideTarget { get { return "Overlay segment {0} is outside its target."; } }
        internal static string SegmentNotPlaced { get { return "Segment {0} of file {1} is not placed."; } }
        internal static string SegmentOrderInvalid { get { return "Segment {0} of file {1}: segment order invalid."; } }
        internal static string SegmentSizeNotAligned { get { return "Segment {0} of file {1}: size not aligned."; } }
        internal static string SourceVolumeRequired { get { return "Source volume required."; } }
        internal static string StreamSizeNotAligned { get { return "Stream size not aligned."; } }
        internal static string UnexpectedNodeType { get { return "Unexpected node type."; } }
        internal static string UnknownNodeType { get { return "Unknown node type."; } }
        internal static string UnknownPlacementRequest { get { return "Unknown placement request."; } }
    }
}
