namespace Muxer.Devices
{
    /// <summary>
    /// Names used when the muxer talks about MPEG-2 encoder settings.
    /// </summary>
    public static class Mpeg2
    {
        /// <summary>
        /// The folder separator of the user-data option paths named in encoder messages.
        /// </summary>
        public const string USER_DATA = "\\";
    }
}
