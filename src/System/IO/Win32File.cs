/*
 * Opens files through the Win32 CreateFileW call and wraps the returned handle in a FileStream.
 * Each Open overload maps the managed FileMode, FileAccess and FileShare values to CreateFileW
 * arguments with the private conversion helpers and rewrites the path's leading backslashes. It
 * throws on a nonzero last error other than 183, and for Append it moves the file pointer to the
 * end with SetFilePointer. OpenRead and OpenWrite pass fixed arguments to Open, while Create calls
 * the FileStream constructor directly.
 */
using Microsoft.Win32.SafeHandles;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace System.IO
{
    internal class Win32File
    {
        /// <summary>
        /// SetLastError makes the failure code of each call available through
        /// Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern SafeFileHandle CreateFileW(string lpFileName, uint dwDesiredAccess, uint dwShareMode, IntPtr lpSecurityAttributes, uint dwCreationDisposition, uint dwFlagsAndAttributes, IntPtr hTemplateFile);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern uint SetFilePointer(SafeFileHandle hFile, int lDistanceToMove, IntPtr lpDistanceToMoveHigh, uint dwMoveMethod);

        /// <summary>
        /// Returns the CreateFileW creation disposition for a FileMode. Append and OpenOrCreate
        /// both map to OPEN_ALWAYS (4), so Append creates a missing file, and an unlisted value
        /// gives 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static uint ModeToCreationDisposition(FileMode Mode)
        {
            uint result = 0u;
            switch (Mode)
            {
                case FileMode.CreateNew:
                    result = 1u;
                    break;
                case FileMode.Create:
                    result = 2u;
                    break;
                case FileMode.Append:
                    result = 4u;
                    break;
                case FileMode.Open:
                    result = 3u;
                    break;
                case FileMode.OpenOrCreate:
                    result = 4u;
                    break;
                case FileMode.Truncate:
                    result = 5u;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Read and Write map to GENERIC_READ and GENERIC_WRITE, and ReadWrite maps to both bits
        /// combined; any other value gives 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static uint AccessToDesiredAccess(FileAccess Access)
        {
            uint result = 0u;
            switch (Access)
            {
                case FileAccess.Read:
                    result = 2147483648u;
                    break;
                case FileAccess.ReadWrite:
                    result = 3221225472u;
                    break;
                case FileAccess.Write:
                    result = 1073741824u;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Matches only the exact listed values, so a combined value such as Read | Delete is not
        /// matched and gives 0, which shares nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static uint ShareToShareMode(FileShare Share)
        {
            uint result = 0u;
            switch (Share)
            {
                case FileShare.Read:
                    result = 1u;
                    break;
                case FileShare.ReadWrite:
                    result = 3u;
                    break;
                case FileShare.Write:
                    result = 2u;
                    break;
                case FileShare.Delete:
                    result = 4u;
                    break;
                case FileShare.None:
                    result = 0u;
                    break;
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FileStream Open(string Path, FileMode Mode)
        {
            FileStream result = null;
            uint num = Win32File.ModeToCreationDisposition(Mode);
            // This overload always requests read and write access with no sharing, so CreateFileW
            // fails while another handle to the file is open.
            uint num2 = 3221225472u;
            uint dwShareMode = 0u;
            // For Append the access mask is replaced by 4, the append-data right.
            if (Mode == FileMode.Append)
            {
                num2 = 4u;
            }
            // A path that starts with two backslashes has them replaced by one backslash, for
            // example "\\a\b" becomes "\a\b". A path that starts with one backslash is kept. Any
            // other path gets one backslash prepended.
            if (Path.StartsWith("\\"))
            {
                Path = "\\" + Path.Substring(Path.StartsWith("\\\\") ? 2 : 1);
            }
            else
            {
                Path = "\\" + Path;
            }
            // 128 is FILE_ATTRIBUTE_NORMAL, used when a new file is created; no security
            // attributes or template handle are passed.
            SafeFileHandle safeFileHandle = Win32File.CreateFileW(Path, num2, dwShareMode, IntPtr.Zero, num, 128u, IntPtr.Zero);
            int lastWin32Error = Marshal.GetLastWin32Error();
            // With OPEN_ALWAYS or CREATE_ALWAYS an existing file still opens but sets error 183
            // (ERROR_ALREADY_EXISTS). It is tolerated for every mode. Any other nonzero last
            // error throws, even when the handle is valid.
            if ((lastWin32Error > 0 && lastWin32Error != 183) || safeFileHandle.IsInvalid)
            {
                throw new Exception("CreateFile_Win32 open file error=" + lastWin32Error);
            }
            // The FileStream takes over the handle, so disposing the stream closes the file.
            result = new FileStream(safeFileHandle, FileAccess.ReadWrite);
            if (Mode == FileMode.Append && !safeFileHandle.IsInvalid)
            {
                // Move method 2 is FILE_END, so the pointer goes to offset 0 from the end and
                // later writes follow the existing content.
                Win32File.SetFilePointer(safeFileHandle, 0, IntPtr.Zero, 2u);
            }
            return result;
        }

        /// <summary>
        /// Works like the two-argument overload, except that the access mask comes from Access
        /// through AccessToDesiredAccess and the stream is opened with Access; sharing is still
        /// none.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FileStream Open(string Path, FileMode Mode, FileAccess Access)
        {
            FileStream result = null;
            uint num = Win32File.ModeToCreationDisposition(Mode);
            uint num2 = Win32File.AccessToDesiredAccess(Access);
            uint dwShareMode = 0u;
            if (Mode == FileMode.Append)
            {
                num2 = 4u;
            }
            // The same leading-backslash rewrite as in the two-argument overload.
            if (Path.StartsWith("\\"))
            {
                Path = "\\" + Path.Substring(Path.StartsWith("\\\\") ? 2 : 1);
            }
            else
            {
                Path = "\\" + Path;
            }
            SafeFileHandle safeFileHandle = Win32File.CreateFileW(Path, num2, dwShareMode, IntPtr.Zero, num, 128u, IntPtr.Zero);
            int lastWin32Error = Marshal.GetLastWin32Error();
            if ((lastWin32Error > 0 && lastWin32Error != 183) || safeFileHandle.IsInvalid)
            {
                throw new Exception("CreateFile_Win32 open file error=" + lastWin32Error);
            }
            result = new FileStream(safeFileHandle, Access);
            if (Mode == FileMode.Append && !safeFileHandle.IsInvalid)
            {
                Win32File.SetFilePointer(safeFileHandle, 0, IntPtr.Zero, 2u);
            }
            return result;
        }

        /// <summary>
        /// The most general overload, where mode, access and share are all converted; OpenRead and
        /// OpenWrite both call it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FileStream Open(string Path, FileMode Mode, FileAccess Access, FileShare Share)
        {
            FileStream result = null;
            uint num = Win32File.ModeToCreationDisposition(Mode);
            uint num2 = Win32File.AccessToDesiredAccess(Access);
            uint num3 = Win32File.ShareToShareMode(Share);
            if (Mode == FileMode.Append)
            {
                num2 = 4u;
            }
            if (Path.StartsWith("\\"))
            {
                Path = "\\" + Path.Substring(Path.StartsWith("\\\\") ? 2 : 1);
            }
            else
            {
                Path = "\\" + Path;
            }
            SafeFileHandle safeFileHandle = Win32File.CreateFileW(Path, num2, num3, IntPtr.Zero, num, 128u, IntPtr.Zero);
            int lastWin32Error = Marshal.GetLastWin32Error();
            if ((lastWin32Error > 0 && lastWin32Error != 183) || safeFileHandle.IsInvalid)
            {
                throw new Exception("CreateFile_Win32 open file error=" + lastWin32Error);
            }
            result = new FileStream(safeFileHandle, Access);
            if (Mode == FileMode.Append && !safeFileHandle.IsInvalid)
            {
                Win32File.SetFilePointer(safeFileHandle, 0, IntPtr.Zero, 2u);
            }
            return result;
        }

        /// <summary>
        /// Opens an existing file for reading while others may also read it; a missing file makes
        /// CreateFileW fail and Open throw.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FileStream OpenRead(string Path)
        {
            return Win32File.Open(Path, FileMode.Open, FileAccess.Read, FileShare.Read);
        }

        /// <summary>
        /// Opens the file, creating it if missing, for writing with exclusive access; existing
        /// content is not truncated.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FileStream OpenWrite(string Path)
        {
            return Win32File.Open(Path, FileMode.OpenOrCreate, FileAccess.Write, FileShare.None);
        }

        /// <summary>
        /// Creates the file, or truncates an existing one, for reading and writing through the
        /// managed file API.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FileStream Create(string Path)
        {
            // Unlike the Open overloads, the path is passed as given, without the backslash
            // rewrite or a CreateFileW call.
            return new FileStream(Path, FileMode.Create, FileAccess.ReadWrite, FileShare.None);
        }
    }
}
