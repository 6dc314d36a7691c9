namespace BriveVel
{
    /// <summary>
    /// Blu-ray Disc Control Media Format, BDCMF,  version
    /// </summary>
    public enum BdcmfVersion
    {
        /// <summary>
        /// the latest supported version
        /// </summary>
        Default = 0,
        V102 = 1,
        V103 = 2,
        V110 = 3,
        V121 = 4,
        /// <summary>
        /// Count is one past the last version and can serve as a loop bound.
        /// </summary>
        Count = 5
    }
}
