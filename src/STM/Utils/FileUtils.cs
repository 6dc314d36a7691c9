/*
 * Wraps kernel32 file calls so reads, seeks, sizes and appends work with 64-bit offsets, and adds
 * helpers for a header frame-rate code, a fixed-point IesMomBuilder.BuildMom call, zlib-style
 * compression, and folder copying or clearing. ReadBuffer and the FileSize overloads repeat their
 * native calls up to about 20 times, and they close each handle they open. The AddToFile overloads
 * open or create the file, seek to its end and append. GetFrameRate reads its 12 header bytes
 * through ReadBuffer, and GenerateIESMOM turns that rate into ticks per frame. ZDecomp undoes
 * ZComp and uses CopyStream to size its output.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.IO;
using Demuxer.BitStream;
using System.IO.Compression;
using Muxer.IesMomGenerator;

namespace STM.Utils
{
	public static class FileUtils
	{
		/// <summary>
		/// Sequential layout keeps the fields in declared order for marshaling; TFileTime holds the
		/// low and high halves of a 64-bit file time.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct TFileTime
		{
			public uint dwLowDateTime;
			public uint dwHighDateTime;
		}
		[StructLayout(LayoutKind.Sequential)]
		public struct WIN32_FIND_DATA
		{
			public uint dwFileAttributes;
			public TFileTime ftCreationTime;
			public TFileTime ftLastAccessTime;
			public TFileTime ftLastWriteTime;
			public uint nFileSizeHigh;
			public uint nFileSizeLow;
			public uint dwReserved0;
			public uint dwReserved1;
			public char[] cFileName;
			public char[] cAlternateFileName;
		}

		/// <summary>
		/// These are Win32 CreateFile values: OPEN_EXISTING fails if the file is absent, and
		/// CREATE_NEW fails if it already exists.
		/// </summary>
		public const uint GENERIC_READ = 2147483648U;
		public const uint GENERIC_WRITE = 1073741824U;
		public const uint OPEN_EXISTING = 3U;
		public const uint CREATE_NEW = 1U;

		[DllImport("kernel32.dll", SetLastError = true)]
		public static extern int CreateFile(string FileName, uint DesiredAccess, uint ShareMode, uint SecurityAttributes, uint CreationDisposition, uint FlagsAndAttributes, int hTemplateFile);
		[DllImport("kernel32.dll", SetLastError = true)]
		public static extern int CloseHandle(int Hnd);
		[DllImport("kernel32.dll", SetLastError = true)]
		public static unsafe extern uint GetFileSize(int Hnd, uint* FileSizeHi);
		[DllImport("kernel32.dll", SetLastError = true)]
		public static unsafe extern uint SetFilePointer(int hFile, uint OffsetLo, uint* OffsetHi, int Origin);
		[DllImport("kernel32.dll", SetLastError = true)]
		public static unsafe extern bool ReadFile(int hFile, Byte[] pBuffer, int NumberOfBytesToRead, int* pNumberOfBytesRead, int Overlapped);
		[DllImport("kernel32.dll", SetLastError = true)]
		public static unsafe extern bool WriteFile(int hFile, Byte[] pBuffer, int NumberOfBytesToWrite, int* pNumberOfBytesWrite, int Overlapped);
        
		/// <summary>
		/// Returns 25 when the file is missing or when the code is not 1, 2, 3, 4, 6 or 7.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetFrameRate(string fileName)
        {
			if (!File.Exists(fileName))
				return 25;
			byte[] header = new byte[12];
      		ReadBuffer(fileName, 0, 12, out header);
            BitStream bs = new BitStream(header, header.Length, 0);
            // These four values are unused; the rate code comes from the fifth GetBits call, after
            // 8 + 16 + 16 + 16 = 56 bits.
            int i = (int)bs.GetBits(8);
            int i2 = (int)bs.GetBits(16);
            int i3 = (int)bs.GetBits(16);
            int i4 = (int)bs.GetBits(16);
            int frameCode = (int)bs.GetBits(4); // frame rate
			if (frameCode == 1)
				return 23.976;
			else if (frameCode == 2)
				return 24;
			else if (frameCode == 3)
				return 25;
			else if (frameCode == 4)
				return 29.97;
			else if (frameCode == 6)
				return 50;
			else if (frameCode == 7)
				return 59.94;
			else 
				return 25;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void GenerateIESMOM(string fileName)
		{
			// Ticks per frame at 90000 per second: 25 fps gives 3600, and 29.97 gives about 3003.
			double frameTime=0;
			frameTime = 90000 / GetFrameRate(fileName);
			long[] truncate = new long[10];
			double[] truncatetime = new double[10];
			for (int i=0; i<10; i++)
			{
				// The points run 27000000, 27450000 … 31050000, which is 300 s to 345 s in 5 s
				// steps at 90000 ticks per second.
				truncate[i] = 27000000+i*5*90000;
				truncatetime[i] = frameTime;
			}
			IesMomBuilder.BuildMom(fileName, true, false, true, false, truncate, truncatetime);
		}
		
		/// <summary>
		/// Collects characters from the end back to the last backslash: "C:\clips\a.ts" gives
		/// "a.ts", a path without a backslash comes back whole, and a trailing backslash gives "".
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string ExtractFileName(string FilePath)
		{
			string Result = "";
			if (FilePath == null) return Result;
			if (FilePath == "") return Result;
			for (int i=FilePath.Length; i>0; i--)
			{
				if (FilePath[i-1] == '\\') break;
				Result = FilePath[i-1]+Result;
			}
			return Result;
		}
		
		/// <summary>
		/// Raw Deflate output is prefixed with 0x78 0x01, the two-byte zlib header that ZDecomp
		/// requires.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void ZComp(byte[] in_buffer, out byte[] out_buffer)
		{
			MemoryStream outStream = new MemoryStream();
			DeflateStream out_stream = new DeflateStream(outStream, CompressionMode.Compress);
			out_stream.Write(in_buffer, 0, in_buffer.Length);
			// Closing flushes the final Deflate block into outStream; calling ToArray before this
			// would miss data.
			out_stream.Close();
			byte[] inBuffer = outStream.ToArray();
			out_buffer = new byte[inBuffer.Length+2];
			out_buffer[0] = 0x78;
			out_buffer[1] = 0x01;
			Array.Copy(inBuffer, 0, out_buffer, 2, inBuffer.Length);
		}

		/// <summary>
		/// Reads in chunks of 100 bytes and doubles the buffer (or grows it to 100 free bytes if that
		/// is more) whenever fewer than 100 bytes are free. At the end the buffer is trimmed to the
		/// bytes actually read, and that count is
		/// returned.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		static Int32 CopyStream(Stream input, ref byte[] output)
		{
			int i=0;
		  	while (true) 
		  	{
				// Example: a 10-byte buffer at i = 0 grows to Math.Max(20, 100) = 100; after a
				// full read, i = 100 and it grows to 200, so every Read has 100 free bytes.
				if (output.Length - i < 100)
					Array.Resize(ref output, Math.Max(output.Length*2, i+100));
      			int read = input.Read(output, i, 100);
      			if (read == 0)
        			break;
      			i += read;
      		}

			Array.Resize(ref output, i);

			return i;
		}

		/// <summary>
		/// Leaves out_buffer null unless in_buffer has at least two bytes and starts with 0x78
		/// 0x01. The rest is inflated as raw Deflate, and the compressed length is only
		/// CopyStream's starting size.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void ZDecomp(byte[] in_buffer, out byte[] out_buffer)
		{
			out_buffer = null;
			if (in_buffer.Length>1 && in_buffer[0]==0x78 && in_buffer[1]==0x01)
			{
				// We have the zlib header
				byte[] inBuffer = new byte[in_buffer.Length-2];
				Array.Copy(in_buffer, 2, inBuffer, 0, inBuffer.Length);
			  	using (MemoryStream compressedStream = new MemoryStream(inBuffer))
			  	{
					using (DeflateStream zipStream = new DeflateStream(compressedStream, CompressionMode.Decompress)) 
				  	{
		      			out_buffer = new byte[in_buffer.Length];
						CopyStream(zipStream, ref out_buffer);
					}
				}
			}
		}

		/// <summary>
		/// Empties dirName but keeps the folder itself; files or folders that fail to delete are
		/// skipped silently.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void ClearFolder(string dirName)
		{
			string[] files = Directory.GetFiles(dirName);
			foreach (string file in files)
			{
                FileAttributes attributes = File.GetAttributes(file);
                // File.Delete rejects read-only files, so only that flag is cleared first.
                if((attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    attributes = attributes & ~FileAttributes.ReadOnly;
                    File.SetAttributes(file, attributes);
                }
				try
				{
					File.Delete(file);
				}
				catch
				{}
			}

			string[] folders = Directory.GetDirectories(dirName);
			foreach (string folder in folders)
			{
				// Non-recursive Directory.Delete needs an empty folder, so the folder is cleared
				// recursively first.
				ClearFolder(folder);
				try
				{
					Directory.Delete(folder);
				}
				catch
				{}
			}
		}

		/// <summary>
		/// Opens the file exclusively and reads Length bytes at Position, returning the count from
		/// the last attempt. The buffer keeps Length bytes, so only the first count bytes hold data
		/// from this read.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static unsafe long ReadBuffer(string FileName, long Position, long Length, out byte[] Buffer)
		{
			// A Length of 0xFFFFFFFF returns a null Buffer and 0 without opening the file.
			if (Length == 4294967295) // bin.Length to byte
			{
				Buffer = null;
				return 0;
			}
			int fh = CreateFile(FileName, GENERIC_READ, 0, 0, OPEN_EXISTING, 0, 0);
			
			Buffer = new byte[Length];
			int nrBytes = 0;
			int Retries = 0;
			long CurrentFilePosition = 0;
			// Very large files (i.e. 3Gb) can't be processed by the File.Open/FileStream.Read
			// mechanism, so CreateFile/ReadFile is used, which deals better with large files
			// (and also takes less memory)
			do
			{
				// Origin 0 seeks from the start; seeking 0 from origin 1 then reads back the real
				// position, which the loop compares with Position.
				FileSeek(fh, Position, 0);
				CurrentFilePosition = FileSeek(fh, 0, 1);
				ReadFile(fh, Buffer, (int)(Length), &nrBytes, 0);
				Retries++;
			}
			while ((Retries < 20) && ((nrBytes == 0) || (CurrentFilePosition != Position)));
			// Retry max 20 times, or until the read succeeded at the requested position
			CloseHandle(fh);
			return nrBytes;
		}

		/// <summary>
		/// Splits the offset into the two 32-bit halves SetFilePointer takes and rebuilds the
		/// result from both: 0x100000010 passes Lo = 0x10 and Hi = 1. Origins 0, 1 and 2 mean
		/// start, current position and end.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static unsafe long FileSeek(int hFile, long Offset, int Origin)
		{
			uint Lo = (uint)Offset;
			uint Hi = (uint)((Offset >> 32) & 0x00000000FFFFFFFF);
			Lo = SetFilePointer(hFile, Lo, &Hi, Origin);
			return ((long)Hi<<32) | Lo;
		}

		/// <summary>
		/// GetFileSize returns the low 32 bits and writes the high ones into the first four bytes
		/// of the zeroed ulong Hi, which on little-endian Windows are its low half. A combined
		/// 0xFFFFFFFF counts as failure and is retried; after 21 such results, that value is
		/// returned.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static unsafe long FileSize(int hFile)
		{
			int Retries = 0;
			ulong Size = 0;
			do
			{
				ulong Hi = 0;
				ulong Lo = GetFileSize(hFile, (uint*)&Hi);
				Size = (Hi << 32) | Lo;
				if (Size == 0xFFFFFFFF)
				{
					Retries++;
					if (Retries > 20)
						break;
				}
			} while (Size == 0xFFFFFFFF);
			return (long)Size;																
		}

		/// <summary>
		/// Opens a fresh handle for each attempt and retries the same way on 0xFFFFFFFF.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static long FileSize(string FileName)
		{
			int Retries = 0;
			long Size = 0;
			do
			{
				int hFile = CreateFile(FileName, GENERIC_READ, 0, 0, OPEN_EXISTING, 0, 0);
				Size = FileSize(hFile);
				CloseHandle(hFile);
				if (Size ==0xFFFFFFFF)
				{
					Retries++;
					if (Retries > 20)
						break;
				}
			} while (Size == 0xFFFFFFFF);
			return Size;
		}

		/// <summary>
		/// Appends the low 40 bits of value as five big-endian bytes: 0x0123456789 becomes 01 23 45
		/// 67 89.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static unsafe void AddToFile(string fileName, long value)
		{
			int hFile;
			Byte[] Buffer = new Byte[5];
			Buffer[4] = (Byte)(value & 0xFF);
			Buffer[3] = (Byte)((value >> 8) & 0xFF);
			Buffer[2] = (Byte)((value >> 16) & 0xFF);
			Buffer[1] = (Byte)((value >> 24) & 0xFF);
			Buffer[0] = (Byte)((value >> 32) & 0xFF);
			// Each disposition fails in the other's case, so File.Exists chooses between them;
			// origin 2 then seeks to the end so existing bytes stay.
			if (File.Exists(fileName))
				hFile = CreateFile(fileName, GENERIC_WRITE, 0, 0, OPEN_EXISTING, 0, 0);
			else
				hFile = CreateFile(fileName, GENERIC_WRITE, 0, 0, CREATE_NEW, 0, 0);
			FileSeek(hFile, 0, 0x02);
			int nrBytes;
			WriteFile(hFile, Buffer, 5, &nrBytes, 0);
			CloseHandle(hFile);
		}
	
		/// <summary>
		/// value1 fills bytes 0 to 4 and value2 fills bytes 5 to 9, each encoded as in the
		/// single-value overload.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static unsafe void AddToFile(string fileName, long value1, long value2)
		{
			int hFile;
			Byte[] Buffer = new Byte[10];
			Buffer[4] = (Byte)(value1 & 0xFF);
			Buffer[3] = (Byte)((value1 >> 8) & 0xFF);
			Buffer[2] = (Byte)((value1 >> 16) & 0xFF);
			Buffer[1] = (Byte)((value1 >> 24) & 0xFF);
			Buffer[0] = (Byte)((value1 >> 32) & 0xFF);
			Buffer[9] = (Byte)(value2 & 0xFF);
			Buffer[8] = (Byte)((value2 >> 8) & 0xFF);
			Buffer[7] = (Byte)((value2 >> 16) & 0xFF);
			Buffer[6] = (Byte)((value2 >> 24) & 0xFF);
			Buffer[5] = (Byte)((value2 >> 32) & 0xFF);
			if (File.Exists(fileName))
				hFile = CreateFile(fileName, GENERIC_WRITE, 0, 0, OPEN_EXISTING, 0, 0);
			else
				hFile = CreateFile(fileName, GENERIC_WRITE, 0, 0, CREATE_NEW, 0, 0);
			FileSeek(hFile, 0, 0x02);
			int nrBytes;
			WriteFile(hFile, Buffer, 10, &nrBytes, 0);
			CloseHandle(hFile);
		}

		/// <summary>
		/// A null buffer returns before the file is opened or created.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static unsafe void AddToFile(string fileName, Byte[] buffer)
		{
			if (buffer == null)
				return;
			int hFile;
			if (File.Exists(fileName))
				hFile = CreateFile(fileName, GENERIC_WRITE, 0, 0, OPEN_EXISTING, 0, 0);
			else
				hFile = CreateFile(fileName, GENERIC_WRITE, 0, 0, CREATE_NEW, 0, 0);
			FileSeek(hFile, 0, 0x02);
			int nrBytes;
			WriteFile(hFile, buffer, buffer.Length, &nrBytes, 0);
			CloseHandle(hFile);
		}

		/// <summary>
		/// Mirrors sourceDirName under destDirName and appends each copied file and each created
		/// folder to the lists; a null list starts empty. A folder is appended after its contents,
		/// so nested folders come before their parents. File.Copy does not overwrite, so an
		/// existing target file throws.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void CopyFolder(string sourceDirName, string destDirName, ref string[] filesList, ref string[] foldersList)
		{
			if (filesList == null)
				filesList = new string[0];
			if (foldersList == null)
				foldersList = new string[0];
			Directory.CreateDirectory(destDirName);
			foreach (string file in Directory.GetFiles(sourceDirName))
			{
				File.Copy(file, destDirName + Path.DirectorySeparatorChar + Path.GetFileName(file));
				Array.Resize(ref filesList, filesList.Length+1);
				filesList[filesList.Length-1] = destDirName+Path.DirectorySeparatorChar+Path.GetFileName(file);
			}

			foreach (string folder in Directory.GetDirectories(sourceDirName))
			{
				// A subfolder's target is destDirName plus the path past sourceDirName: "C:\a\b"
				// under "C:\a", copied into "D:\x", gives "D:\x\b".
				CopyFolder(folder, destDirName+folder.Substring(sourceDirName.Length), ref filesList, ref foldersList);
				Array.Resize(ref foldersList, foldersList.Length+1);
				foldersList[foldersList.Length-1] = destDirName+folder.Substring(sourceDirName.Length);
			}			
		}

		/// <summary>
		/// Checks only the folder's direct entries.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsFolderEmpty(string folderName)
		{
			string[] files = Directory.GetFiles(folderName);
			if (files != null)
				if (files.Length != 0)
					return false;
			string[] folders = Directory.GetDirectories(folderName);
			if (folders != null)
				if (folders.Length != 0)
					return false;
			return true;
		}
	}    
}
