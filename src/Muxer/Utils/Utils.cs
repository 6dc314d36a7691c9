using System;
using System.Globalization;
using System.IO;

namespace Muxer.Utils
{
    public static class Utils
    {
        public static long GetFileSize(string fileName)
        {
            return new FileInfo(fileName).Length;
        }

        /// <summary>Copies the folder's files and subfolders into target, creating it and overwriting files.</summary>
        public static void CopyFolder(string source, string target)
        {
            Directory.CreateDirectory(target);
            foreach (string file in Directory.GetFiles(source))
                File.Copy(file, Path.Combine(target, Path.GetFileName(file)), true);
            foreach (string dir in Directory.GetDirectories(source))
                CopyFolder(dir, Path.Combine(target, Path.GetFileName(dir)));
        }
    }

    /// <summary>The culture the disc's file numbers are written in, e.g. ToString("D5", Culture.Str) gives "00001".</summary>
    public static class Culture
    {
        public static readonly CultureInfo Str = CultureInfo.InvariantCulture;
    }

    public static class TimeSpanConverter
    {
        /// <summary>Writes a duration as hours:minutes:seconds.milliseconds, e.g. "01:02:03.040".</summary>
        public static string ToString(TimeSpan time)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0:00}:{1:00}:{2:00}.{3:000}",
                (int)time.TotalHours, time.Minutes, time.Seconds, time.Milliseconds);
        }
    }
}
