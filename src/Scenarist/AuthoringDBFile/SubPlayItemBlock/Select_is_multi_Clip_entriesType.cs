namespace Scenarist.AuthoringDBFile.SubPlayItemBlock
{
    /// <summary>
    /// The extra clip entries of a sub play item with is_multi_Clip_entries set; nothing reads them.
    /// </summary>
    public struct Select_is_multi_Clip_entriesType
    {
    }
}
