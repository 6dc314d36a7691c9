namespace BriveVel
{
    /// <summary>
    /// Numbered messages of the disc readers; each goes through the hidden-string stand-in.
    /// </summary>
    internal static class Strings
    {
        internal static string S(int id)
        {
            return btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(id);
        }
    }
}
