/*
 * Holds file extension strings. AC3, PCM and WAV are constants written with a leading dot, while
 * the others are assignable static fields without one, so comparisons against Path.GetExtension
 * results must account for the dot.
 */
namespace STM.Constants
{
    public static class FileExtensions
    {
		public static string XUI = "xui";
		public static string M2V = "m2v";
		public static string M1V = "m1v";
		public const string AC3 = ".ac3";
		public const string PCM = ".pcm";
		public static string DTS = "dts";
		public const string WAV = ".wav";
		public static string BMP = "bmp";
		public static string MPA = "mpa";
		public static string SST = "sst";
		public static string PES = "pes";
		public static string IES = "ies";
		public static string MUI = "mui";
		public static string PNG = "png";
		public static string SPI = "spi";
		public static string SCP = "scp";
		public static string XML = "xml";
		public static string JAR = "jar";
    }
}
