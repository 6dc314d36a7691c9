/*
 * UDF enums for allocation kinds, file characteristic bits with matching masks, identifier types,
 * compression codes, permission flags and descriptor tag numbers. They are plain constants with no
 * conversion logic, so the bit and mask enums must be changed together to stay in step.
 */
namespace ObmeLio.Udf
{
    internal enum AllocType
    {
        Short = 0,
        Long = 1,
    }

    internal enum CharacteristicBit
    {
        /// <summary>
        /// Bit positions; each CharacteristicMask value equals 1 shifted left by the same-named bit
        /// here, so Directory at bit 1 gives mask 2 and Metadata at bit 4 gives mask 16.
        /// </summary>
        ExistenceVisble = 0,
        Directory = 1,
        FileDeleted = 2,
        ParentICB = 3,
        Metadata = 4,
    }

    internal enum CharacteristicMask
    {
        ExistenceVisble = 1,
        Directory = 2,
        FileDeleted = 4,
        ParentICB = 8,
        Metadata = 16,
    }

    internal enum FidType
    {
        Other = 0,
        File = 1,
        Directory = 2,
        Parent = 3,
    }

    internal enum Identifier
    {
        None = 0,
        UDFOSTACompressed = 1,
        UDFLVInfo = 2,
        UDFNSR02 = 3,
        UDFNSR03 = 4,
        UDFOSTACompliant = 5,
        UDFFreeEASpace = 6,
        UDFDVDCGMSInfo = 7,
        UDFMacVolumeInfo = 8,
        UDFMacFinderInfo = 9,
        UDFMetadata = 10,
        UDFDeveloperID = 11,
    }

    internal enum OSTACompressionType
    {
        Nonencoded = 0,
        /// <summary>
        /// Values 8 and 16 match the bit widths named in their members.
        /// </summary>
        EightBitEncoding = 8,
        SixteenBitEncoding = 16,
        CompactEncoding = 255,
    }

    internal enum Permission
    {
        /// <summary>
        /// Five flags per class in the order exe, write, read, attr, delete; other uses bits 0 to
        /// 4, group bits 5 to 9 and owner bits 10 to 14, so owner_read 4096 is other_read 4 shifted
        /// left by 10.
        /// </summary>
        other_exe = 1,
        other_write = 2,
        other_read = 4,
        other_attr = 8,
        other_delete = 16,
        group_exe = 32,
        group_write = 64,
        group_read = 128,
        group_attr = 256,
        group_delete = 512,
        owner_exe = 1024,
        owner_write = 2048,
        owner_read = 4096,
        owner_attr = 8192,
        owner_delete = 16384,
    }

    internal enum TagIdentifier
    {
        /// <summary>
        /// Two separate ranges, volume-level descriptors 0 to 9 and file-level descriptors 256 to
        /// 266; values in between have no name.
        /// </summary>
        NotSpecifiedDescriptor = 0,
        PrimaryVolumeDescriptor = 1,
        AnchorVolumeDescriptor = 2,
        VolumeDescriptor = 3,
        ImplementationUseVolumeDescriptor = 4,
        PartitionVolumeDescriptor = 5,
        LogicalVolumeDescriptor = 6,
        UnallocatedSpaceDescriptor = 7,
        TerminatingDescriptor = 8,
        LogicalVolumeIntegrityDescriptor = 9,
        FileSetDescriptor = 256,
        FileIdentifierDescriptor = 257,
        AllocationExtentDescriptor = 258,
        IndirectEntryDescriptor = 259,
        TerminalEntryDescriptor = 260,
        FileEntryDescriptor = 261,
        ExtendedAttributeHeaderDescriptor = 262,
        UnallocatedSpaceEntryDescriptor = 263,
        SpaceBitmapDescriptor = 264,
        PartitionEntryDescriptor = 265,
        ExtendedFileEntryDescriptor = 266,
    }
}
