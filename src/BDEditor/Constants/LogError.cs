namespace BDEditor.Constants
{
    /// <summary>
    /// Error messages of the compile step; each is followed by the clip, playlist or object it
    /// concerns and, where caught, the exception text.
    /// </summary>
    public static class LogError
    {
        public static string ERROR = " Clip: ";
        public static string CanNotLoadProject = "Error! Cannot load the project file: ";
        public static string PROJINTEGRITYERR = "Error! The project file is damaged or was changed outside the program: ";
        public static string UPDATEERR1 = "Error! Failed to update the stream files of the project.";
        public static string CompCommonError = "Error! Compilation stopped: ";
        public static string CMDErrorObject = "Error! Invalid command in movie object ";
        public static string AudioMux = "Error! Cannot add the audio file to the clip: ";
        public static string AUDIOWAV64192 = "Error! 2-channel 192 kHz LPCM audio cannot be the only audio of this clip type.";
        public static string AUDIOCLIPTYPE4 = "Error! An audio clip (application type 4) may hold only one audio stream.";
        public static string AUDIOCLIPTYPE4_2 = "Error! An audio clip (application type 4) holds no audio stream.";
        public static string VIDEOCLIPTYPE8 = "Error! A clip of application type 8 holds no video stream.";
        public static string IESCLIP5 = "Error! A menu clip (application type 5) holds no interactive graphics stream.";
        public static string IESPIDHDRERR1 = "Error! The interactive graphics stream cannot be assigned";
        public static string IESPIDHDRERR2 = "Error! The interactive graphics PID is out of range";
        public static string SUBPIDHDRERR1 = "Error! The subtitle stream cannot be assigned";
        public static string SUBPIDHDRERR2 = "Error! The subtitle PID is out of range";
        public static string PIPINTERNAL2 = "Internal error while adding the secondary video of clip ";
        public static string CLIPINTERNAL8 = "Internal error while adding the streams of clip ";
        public static string PLINTERNAL2 = "Internal error while checking the IG streams of playlist ";
        public static string PLINTERNAL3 = "Internal error while comparing the IG streams of playlist ";
        public static string PLINTERNAL4 = "Internal error while checking the connections of playlist ";
        public static string PLINTERNAL5 = "Internal error while checking the secondary video of playlist ";
        public static string PLINTERNAL6 = "Internal error while checking the Ultra HD limits of playlist ";
        public static string PLINTERNAL7 = "Internal error: no previous clip for the seamless connection of clip ";
        public static string PLINTERNAL8 = "Internal error while writing playlist ";
        public static string PLAUDIOL = "Error! The audio languages do not match the stream table in playlist ";
        public static string PLPIPERR = "Error! Cannot write the picture-in-picture metadata of playlist ";
        public static string PLSTATIC = "Error! Cannot write the HDR static metadata of playlist ";
        public static string PLSTATIC3 = "Error! Cannot read the HDR static metadata of play item ";
        public static string SEAMLESS_AUDIONUMBER = "Error! Seamless connection: the clips have a different number of audio streams:";
        public static string SEAMLESS_VIDEOPARAMS = "Error! Seamless connection: the clips have different video parameters:";
        public static string SEAMLESS_AUDIOPARAMS = "Error! Seamless connection: the clips have different audio parameters:";
        public static string SEAMLESS_AUDIODUR = "Error! Seamless connection: the audio is shorter than the video in stream";
        public static string SEAMLESS_PARSE = "Error! Seamless connection: cannot read the stream information.";
    }

    /// <summary>
    /// Messages for what the BD-ROM specification forbids; each is followed by the playlist and
    /// item it concerns.
    /// </summary>
    public static class SpecError
    {
        public static string CLIPTYPEERR = "Error! Ultra HD Blu-ray does not allow clip application type";
        public static string SUBPATHTYPE = "Error! Ultra HD Blu-ray does not allow sub path type";
        public static string AUDICANTBESEC = "Error! The LFE type of this audio does not allow secondary audio: ";
        public static string PLAYITEMSTNIG1 = "Error! An interactive menu sub path cannot be used with an IG stream muxed in the clip:";
        public static string PLAYITEMSTNIG2 = "Error! Connected play items must enable the same IG streams:";
        public static string PLAYITEMSEAMG3 = "Error! With an asynchronous secondary video sub path play items must connect seamlessly:";
        public static string PLAYITEMSTNSEC2 = "Error! Each play item must enable a secondary video stream of its asynchronous sub path:";
    }

    /// <summary>
    /// Message ids passed to the log callbacks; the values are those of <see cref="Log"/>.
    /// </summary>
    public static class LogErrorLevel
    {
        public const int Message = Log.INFO;
        public const int Error = Log.ERROR;
    }

    public static class HighestLogLevel
    {
        public const int Error = Log.ERROR;
    }

    public static class LogComCode
    {
        public const int Warning = Log.WARN;
        public const int Error = Log.ERROR;
    }
}
