// Plain stand-in for the hidden-string lookup that the disc readers (BlbObjects) call as
// ResourceStrings.Get(int): nothing is decoded; every id answers the token "<s" + id + ">", as the
// other lookups of stubs/HiddenStrings/HiddenStrings.cs do.
internal static class ResourceStrings
{
    public static string Get(int id) { return HiddenString.Token(id); }
}
