namespace ObmeLio.Properties
{
    /// <summary>
    /// Texts and UDF identifiers of the file-system writer, kept in code.
    /// </summary>
    internal static class Resources
    {
        internal static string AllocationTypeNotImplemented { get { return "Allocation type not implemented."; } }
        internal static string TooManyAllocationDescriptorsAccordingToAllocationType { get { return "Too many allocation descriptors according to the allocation type."; } }
        internal static string UnknownFileType { get { return "Unknown file type."; } }
        // Domain identifier of ECMA-167/UDF 2.1.5.2.
        internal static string OSTALogicalVolumeIntegrityDomainIsAppliedInTheSession { get { return "*OSTA UDF Compliant"; } }
        // Identifier of the Implementation Use Volume Descriptor, UDF 2.2.7.
        internal static string UdfEntityIdentifier { get { return "*UDF LV Info"; } }
        // Implementation identifier this writer records.
        internal static string ThisIsTheVirtualFileSystem { get { return "*Virtual File System"; } }
    }
}
