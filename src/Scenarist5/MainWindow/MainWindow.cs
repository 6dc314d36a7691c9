namespace Scenarist5.MainWindow
{
    /// <summary>
    /// The versions the running program writes into a project it converts
    /// (Scenarist5.AuthoringDBFile.ProjectInfo.ProjectInfoType): the program's own version.
    /// </summary>
    public static class MainWindow
    {
        public static string ProjectVersion
        {
            get { return typeof(MainWindow).Assembly.GetName().Version.ToString(); }
        }

        public static string ProjectApplicationVersion
        {
            get { return ProjectVersion; }
        }
    }
}
