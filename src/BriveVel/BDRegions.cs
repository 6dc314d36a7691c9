namespace BriveVel
{
    /// <summary>
    /// Blu-ray Disc region
    /// </summary>
    public enum BDRegions
    {
        /// <summary>
        /// undefined region
        /// </summary>
        None = 0,
        /// <summary>
        /// region A
        /// </summary>
        A = 1,
        /// <summary>
        /// region B
        /// </summary>
        B = 2,
        /// <summary>
        /// region C
        /// </summary>
        C = 4,
        /// <summary>
        /// regions A and B
        /// </summary>
        AB = 3,
        /// <summary>
        /// regions A and C
        /// </summary>
        AC = 5,
        /// <summary>
        /// regions B and C
        /// </summary>
        BC = 6,
        /// <summary>
        /// all regions
        /// </summary>
        All = 7,
        /// <summary>
        /// Region count
        /// </summary>
        Count = 8
    }
}
