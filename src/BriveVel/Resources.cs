namespace BriveVel
{
    /// <summary>
    /// Texts of the package export, kept in code.
    /// </summary>
    internal static class Resources
    {
        internal static string ImportPath { get { return "The import path must not be empty."; } }
        internal static string ExportPath { get { return "The export path must not be empty."; } }
        internal static string VolumeIdentifier { get { return "The volume identifier must not be empty."; } }
        internal static string ISANNonNull { get { return "The ISAN must not be null."; } }
        internal static string ManagedCopyURINonNull { get { return "The managed copy URI must not be null."; } }
        internal static string AuthoringStudioNonNull { get { return "The authoring studio must not be null."; } }
        internal static string AuthorNonNull { get { return "The author must not be null."; } }
        internal static string LayerCount { get { return "The layer count is not valid."; } }
        internal static string BdcmfVersion { get { return "The BDCMF version is not valid."; } }
        internal static string RegionAlias { get { return "The region is not valid."; } }
        internal static string NotYetImplemented { get { return "Not yet implemented."; } }
        internal static string UnableToDoConcurrentWork { get { return "Unable to do concurrent work: another export is running."; } }
        internal static string IsoExtension { get { return ".iso"; } }
        internal static string CompilePathStructureFailed { get { return "Failed to compile the structure of the folder {0}."; } }
        internal static string CompileImageStructureFailed { get { return "Failed to compile the structure of the image {0}."; } }
        internal static string GenerationOperationFailedDueToErrors { get { return "The generation failed due to errors."; } }
        internal static string ExportFileIsReadOnly { get { return "The export file {0} is read-only."; } }
        internal static string OperationCanceled { get { return "The operation was canceled."; } }
        internal static string ExportOperationUnknownError { get { return "The export failed with an unknown error."; } }
        internal static string DelimiterHex { get { return "-"; } }
        internal static string BDMVPathRevertError { get { return "A BDMV path could not be classified."; } }
        // Key of the offset entry in a source extent dictionary.
        internal static string SourceExtentKeyOffset { get { return "TargetLocation"; } }

        /// <summary>
        /// The model's XML values, kept under coded names: they go through the hidden-string
        /// stand-in.
        /// </summary>
        internal static class ModelStringResourceManager
        {
            internal static string GetString(string name)
            {
                return StringDecrypt.GetString(name);
            }
        }
    }
}
