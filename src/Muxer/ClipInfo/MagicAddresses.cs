namespace Muxer.ClipInfo
{
    /// <summary>
    /// Keys under which the clip information writers reserve a size or an address in MyBitWriter
    /// and fill it later. A data block of the extension data is keyed by ExtensionDataT plus its
    /// ID2, so the block keys below are that prefix with ID2 4, 5 and 6; programinfostart is the
    /// key ProgramInfo reserves its own size under.
    /// </summary>
    public static class MagicAddresses
    {
        public const string CPIStart = "cpi_length";
        public const string EPMapEntry = "EP_map_for_one_stream_PID_start_address";
        public const string ep_fine = "EP_fine_table_start_address";
        public const string ExtensionDataStart = "ext_data_length";
        public const string ExtensionDataEntriesStart = "ext_data_entries_start_address";
        public const string ExtensionDataT = "ext_data_start_address_";
        public const string ExtensionDataer = ExtensionDataT + "4";
        public const string ExtendedDataProgramInfoStart = ExtensionDataT + "5";
        public const string ExtendedDataCPIStart = ExtensionDataT + "6";
        public const string ExtendedDataPointStructureStart = "extent_start_point_length";
        public const string programinfostart = "48334";
    }
}
