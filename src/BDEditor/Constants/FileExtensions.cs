using System.IO;

namespace BDEditor.Constants
{
    /// <summary>
    /// Stream file extensions, with the leading dot as Path.GetExtension gives them.
    /// </summary>
    public static class FileExtensions
    {
        public const string HEVC = ".hevc";
        public const string H265 = ".h265";
        public const string HH265 = ".265";
        public const string AVC = ".avc";
        public const string H264 = ".h264";
        public const string HH264 = ".264";
        public const string M4V = ".m4v";
        public const string XML = ".xml";
    }

    /// <summary>
    /// Tests on an extension (with its dot; any case) and the extension of the clip stream files.
    /// </summary>
    public static class Extension
    {
        public const string M2TS = ".m2ts";

        public static bool IsHEVC(string ext)
        {
            ext = ext.ToLower();
            return ext == FileExtensions.HEVC || ext == FileExtensions.H265 || ext == FileExtensions.HH265;
        }

        public static bool IsMVC(string ext)
        {
            // MVC files are also passed as full paths.
            ext = Path.GetExtension(ext).ToLower();
            return ext == ".mvc" || ext == ".h264mvc";
        }

        public static bool IsDTS(string ext)
        {
            ext = ext.ToLower();
            return ext == ".dts" || ext == ".dtshd" || ext == ".cpt" || ext == ".dtsx";
        }

        public static bool IsVideo(string ext)
        {
            ext = ext.ToLower();
            return IsHEVC(ext) || IsMVC(ext) || ext == FileExtensions.AVC || ext == FileExtensions.H264 || ext == FileExtensions.HH264 ||
                ext == FileExtensions.M4V || ext == ".m2v" || ext == ".mpv" || ext == ".vc1";
        }
    }

    public static class Directories
    {
        /// <summary>
        /// Backup folder beside a stream; joined between a directory and a file name.
        /// </summary>
        public const string BACKUP = "\\Backup\\";
    }

    public static class FileNames
    {
        public const string ProgramName = "ObraRel";
        public const string RegPath = "SOFTWARE\\FormSTM\\STM";
    }

    /// <summary>
    /// Names and formats the project model shares.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Clip and playlist files are named by five-digit numbers.
        /// </summary>
        public const string CLIPID_FORMAT = "00000";

        public const string FPS_23_976 = "23.976";
        public const string FPS_24 = "24";
        public const string FPS_25 = "25";
        public const string FPS_29_97 = "29.97";
        public const string FPS_50 = "50";
        public const string FPS_59_94 = "59.94";

        /// <summary>
        /// Silent audio placeholder beside the program, with its map files; joined to the program's folder.
        /// </summary>
        public const string AUDIOSTREAMDATA_FILENAME = "\\AudioStreamData.ac3";
        public const string AUDIOSTREAMDATA_WPROJECT_FILENAME = "\\AudioStreamData";
        public const string RESOURCEFILENAME_MOM = "\\AudioStreamData.mpm";
        public const string TEXT_EXTENSION = ".mes";

        /// <summary>
        /// MES key that is 1 when the stream's format was read without error.
        /// </summary>
        public const string MesReaderFileFormatErrorMessage = "Format_Status";

        /// <summary>
        /// Folder of the installed authoring program, where exported discs and images are based.
        /// </summary>
        public static string EXPORTEDBD;
        public static string IMAGEBASE;

        public const string TITLEOFERROR = "Startup error";
        public const string CAUSEOFERROR = "The authoring program this editor belongs to is not installed.";
        public const string RESOLUTION = "Install the authoring program, then start the editor from it.";
        public const string TITLEOFERROR_FRENCH = "Erreur au d\u00e9marrage";
        public const string CAUSEOFERROR_FRENCH = "Le programme d'authoring auquel appartient cet \u00e9diteur n'est pas install\u00e9.";
        public const string RESOLUTION_FRENCH = "Installez le programme d'authoring, puis lancez l'\u00e9diteur depuis celui-ci.";
        public const string TITLEOFERROR_JAPANESE = "\u8d77\u52d5\u30a8\u30e9\u30fc";
        public const string CAUSEOFERROR_JAPANESE = "\u3053\u306e\u30a8\u30c7\u30a3\u30bf\u30fc\u304c\u5c5e\u3059\u308b\u30aa\u30fc\u30b5\u30ea\u30f3\u30b0\u30d7\u30ed\u30b0\u30e9\u30e0\u304c\u30a4\u30f3\u30b9\u30c8\u30fc\u30eb\u3055\u308c\u3066\u3044\u307e\u305b\u3093\u3002";
        public const string RESOLUTION_JAPANESE = "\u30aa\u30fc\u30b5\u30ea\u30f3\u30b0\u30d7\u30ed\u30b0\u30e9\u30e0\u3092\u30a4\u30f3\u30b9\u30c8\u30fc\u30eb\u3057\u3001\u305d\u3053\u304b\u3089\u30a8\u30c7\u30a3\u30bf\u30fc\u3092\u8d77\u52d5\u3057\u3066\u304f\u3060\u3055\u3044\u3002";
    }
}
