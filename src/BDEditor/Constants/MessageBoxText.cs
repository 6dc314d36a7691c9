namespace BDEditor.Constants
{
    /// <summary>
    /// Texts of the message boxes the project model shows.
    /// </summary>
    public static class MessageBoxText
    {
        public static string ProjectContainsUHD = "The video of the project does not match its BD version (Ultra HD Blu-ray needs version 300 and HEVC video).\r\nPress OK to continue anyway.";
        public static string SEAMLESSERR = "The seamless connection check failed (see the log).\r\nContinue anyway?";
        public static string ClipIDUsed = "This clip ID is already used by another clip.";
        public static string ClipIDUsedHeader = "Clip ID";
        public static string Clip5AddError = "A menu clip can hold only interactive graphics files.";
        public static string Clip5AddErrorHeader = "Menu clip";
        public static string PLBDIDUsed = "This playlist ID is already used by another playlist.";
        public static string ErrorPlayItemDuration = "The play item is longer than its clip; the end time is set to the clip duration.";
    }
}
