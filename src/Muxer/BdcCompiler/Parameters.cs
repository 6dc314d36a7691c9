namespace Muxer.BdcCompiler
{
    /// <summary>
    /// Named parameters of the secondary stream command ("name:value"), the names shown in its
    /// messages and its on/off words.
    /// </summary>
    internal static class ncSetSecondaryStreamParameters
    {
        public const string StreamStatus = "stream_status:";
        public const string AudioStatus = "audio_status:";
        public const string PipPgTextStatus = "pip_pg_text_status:";
        public const string StreamEntity = "stream_entity:";
        public const string StreamId = "stream_number:";
        public const string AudioId = "audio_number:";
        public const string PipPgTextIndex = "pip_pg_text_index:";
        public const string PipNumber = "pip_number:";
        public const string StreamStatusName = "stream_status";
        public const string AudioStatusName = "audio_status";
        public const string PipPgTextStatusName = "pip_pg_text_status";
        public const string StreamEntityName = "stream_entity";
        public const string StreamIdName = "stream_number";
        public const string AudioIdName = "audio_number";
        public const string PipName = "pip_number";
        public const string StreamEntityValues = "0-15";
        public const string On = "ON";
        public const string Off = "OFF";
    }

    /// <summary>The operand name of the output mode command and its largest immediate value.</summary>
    internal static class ncSetOutputModeParameters
    {
        public const string OutputModeName = "output_mode";
        public const string MaxOutputMode = "1";
    }

    /// <summary>
    /// Display switches of the secondary stream command: show stream and secondary numbers as
    /// values, or as the register that holds them.
    /// </summary>
    internal static class CompilerOptions
    {
        public static bool ShowStreamValue = true;
        public static bool ShowSecondaryValue = true;
    }
}
