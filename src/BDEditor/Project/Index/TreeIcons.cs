using BDEditor.Constants;

namespace BDEditor.Project.Index
{
    /// <summary>
    /// Image indexes of the index tree's nodes.
    /// </summary>
    public enum TreeIcons
    {
        Index = 0,
        Title = 1,
        Java = 2
    }

    /// <summary>
    /// Texts of the index tree and of the index file's defaults, by name; an unknown name is
    /// returned as it is.
    /// </summary>
    public static class StringManager
    {
        public static string GetString(string name)
        {
            switch (name)
            {
                case "Title": return Strings.Title;
                case "TopMenu": return Strings.TopMenu;
                case "FirstPlay": return Strings.FirstPlay;
                case "BDJO": return "BD-J Object";
                case "BDOCP": return FileNames.ProgramName;
                default: return name;
            }
        }
    }
}
