namespace BDEditor.Project
{
    /// <summary>
    /// Names the project model gives its parts. GetString looks a hidden string up through the
    /// shared stand-in (stubs/HiddenStrings).
    /// </summary>
    internal static class Strings
    {
        public const string Project = "Project";
        public const string ProjectYEAH = "Disc project";
        public const string FirstPlay = "First Play";
        public const string TopMenu = "Top Menu";
        public const string Title = "Title";
        public const string MovieObject = "Movie Object";

        public static string GetString(int id)
        {
            return StringTable.GetString(id);
        }
    }
}
