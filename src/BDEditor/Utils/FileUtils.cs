/*
 * Reads and rewrites small binary media files and manages folders on disk. ReadBuffer is the main
 * read path: the binary readers get their bytes from it, and SetSrcPackNumber writes the changed
 * bytes back through AddToFile. Header fields come from fixed offsets, read either with BitStream
 * or by direct indexing, and the 4-bit frame-rate code found there uses the same table as Times.
 * The folder helpers recurse depth-first and ignore failed deletes and folders that can't be
 * listed. When the file is missing, most readers return a default (zero, false, 1, 25 or an empty
 * string) instead of throwing.
 */
using System;
using System.Runtime.CompilerServices;
using System.IO;
using BDEditor.BitStream;

namespace BDEditor.Utils
{
	using Constants = BDEditor.Constants.Constants;
	using BitStream = BDEditor.BitStream.BitStream;

	public static partial class FileUtils
	{
		/// <summary>
		/// Finds the first 00 00 01 B8 byte pattern and reads the fields after it: one flag bit, 5
		/// bits of hours, 6 of minutes, one skipped bit, then 6 bits each of seconds and frames. If
		/// there is no match, or anything throws (including on a null buffer), every output stays
		/// zero or false.
		/// </summary>
		[MethodImpl( MethodImplOptions.NoInlining )]
		public static void GetM2VTimeStamp(out byte hours, out byte minutes, out byte seconds, out byte frames, out bool isDropFrame, byte[] buffer)
		{
			hours = 0;
			minutes = 0;
			seconds = 0;
			frames = 0;
			isDropFrame = false;
			try
			{
				BitStream bitStream = new BitStream(buffer, buffer.Length, 0);
				// Stopping 9 bytes short of the end keeps every read inside the buffer, since the
				// pattern and its fields take 4 bytes plus 25 bits. A buffer shorter than 10 bytes
				// is not scanned.
				for(int i = 0; i < buffer.Length - 9; i++)
				{
					// Each candidate offset starts again at a byte boundary. The && chain stops at
					// the first byte that doesn't match, and this reset means those partial reads
					// have no effect on the next offset.
					bitStream.SetByteIndex(i);
					if(bitStream.GetBits(8) == 0 && bitStream.GetBits(8) == 0 && bitStream.GetBits(8) == 1 && (byte)bitStream.GetBits(8) == 0xB8)
					{
						if((byte)bitStream.GetBits(1) != 0)
							isDropFrame = true;
						hours = (byte)bitStream.GetBits(5);
						minutes = (byte)bitStream.GetBits(6);
						bitStream.GetBits(1);
						seconds = (byte)bitStream.GetBits(6);
						frames = (byte)bitStream.GetBits(6);
						break;
					}
				}
				bitStream = null;
			}
			catch
			{
			}
		}

		/// <summary>
		/// Scans the first 3000 bytes of the file with the buffer overload. A missing or unreadable
		/// file leaves the zero defaults.
		/// </summary>
		[MethodImpl( MethodImplOptions.NoInlining )]
		public static void GetM2VTimeStamp(out byte hours, out byte minutes, out byte seconds, out byte frames, out bool isDropFrame, string fileName)
		{
			hours = 0;
			minutes = 0;
			seconds = 0;
			frames = 0;
			isDropFrame = false;
			try
			{
				byte[] buffer = new byte[3000];
				ReadBuffer(fileName, 0, 3000, out buffer);
				GetM2VTimeStamp(out hours, out minutes, out seconds, out frames, out isDropFrame, buffer);
			}
			catch
			{
			}
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		public static void ClearFolder(string dirName)
		{
			ClearFolder(dirName, null);
		}

		/// <summary>
		/// As ClearFolder(dirName), but the files of the top folder named in ignoreFiles stay.
		/// </summary>
		[MethodImpl( MethodImplOptions.NoInlining )]
		public static void ClearFolder(string dirName, string[] ignoreFiles)
		{
			// The top folder itself is never deleted. ignoreFiles is compared case-sensitively
			// with the bare file name, and only at this level: the recursive call passes no list,
			// so a file with the same name in a subfolder is deleted.
			foreach(string fileName in Directory.GetFiles(dirName))
			{			
				if(ignoreFiles != null && System.Array.IndexOf(ignoreFiles, Path.GetFileName(fileName)) >= 0)
					continue;
				FileAttributes attributes = File.GetAttributes(fileName);
				// A read-only file is made writable first, because otherwise File.Delete fails on
				// it. A delete that still fails is ignored and the file stays.
				if((attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
				{
					attributes = attributes & ~FileAttributes.ReadOnly;
					File.SetAttributes(fileName, attributes);
				}
				try
				{
					File.Delete(fileName);
				}
				catch
				{
				}
			}
			// Each subfolder is emptied first because Directory.Delete only removes an empty
			// folder. If anything inside it survived, the delete throws and the folder stays.
			foreach(string folderName in Directory.GetDirectories(dirName))
			{
				FileUtils.ClearFolder(folderName);
				try
				{
					Directory.Delete(folderName);
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Appends file paths and folder paths depth-first to whatever the arrays already hold; a
		/// null array starts empty. Each folder is listed before its contents, and a folder that
		/// can't be listed adds nothing.
		/// </summary>
		[MethodImpl( MethodImplOptions.NoInlining )]
		public static void GetFiles(string sourceDirName, ref string[] filesList, ref string[] foldersList)
		{
			if(filesList == null)
				filesList = new string[0];
			if(foldersList == null)
				foldersList = new string[0];
			try
			{
				foreach(string fileName in Directory.GetFiles(sourceDirName))
				{
					Array.Resize(ref filesList, filesList.Length + 1);
					filesList[filesList.Length - 1] = fileName;
				}
			}
			catch
			{
			}
			try
			{
				foreach(string folderName in Directory.GetDirectories(sourceDirName))
				{
					Array.Resize(ref foldersList, foldersList.Length + 1);
					foldersList[foldersList.Length - 1] = folderName;
					FileUtils.GetFiles(folderName, ref filesList, ref foldersList);
				}
			}
			catch
			{	
			}
		}

		/// <summary>
		/// Sums the lines between the first and the last line, so the lines {x, 10, 20, y} give 30.
		/// A missing file, fewer than three lines, a non-numeric line or a zero sum all give 1, so
		/// the result is never 0.
		/// </summary>
		[MethodImpl( MethodImplOptions.NoInlining )]
		public static long GetSpiFramesSum(string fileName)
		{
			try
			{
				if(!File.Exists(fileName))
					return 1;
				string[] result = StringUtils.LoadFromFile(fileName);
				if(result == null)
					return 1;
				if(result.Length < 3)
					return 1;
				long sum = 0;
				for(int i = 1; i < result.Length - 1; i++)
				{
					sum += long.Parse(result[i]);
				}
				if(sum != 0)
					return sum;
				return 1;
			}
			catch
			{
				return 1;
			}
		}

		/// <summary>
		/// The file is opened with FileShare.None, so a file that is open elsewhere reports 0, the
		/// same as a missing file.
		/// </summary>
		[MethodImpl( MethodImplOptions.NoInlining )]
		public static long FileSize(string fileName)
		{
			if(!File.Exists(fileName))
				return 0;
			try
			{
				System.IO.FileStream myFile = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.None);
				long ret = myFile.Length;
				myFile.Close();
				return ret;
			}
			catch
			{
				return 0;
			}
		}

		/// <summary>
		/// Appends to the end of the file and creates the file if it is absent. IO errors reach the
		/// caller.
		/// </summary>
		[MethodImpl( MethodImplOptions.NoInlining )]
		public static void AddToFile(string fileName, byte[] buffer)
		{
			if( buffer == null )
				return;
			
			FileStream fileStream = new FileStream(fileName, FileMode.OpenOrCreate, FileAccess.Write, FileShare.None );
			fileStream.Seek( fileStream.Length, SeekOrigin.Begin);
			fileStream.Write( buffer, 0, buffer.Length);
			fileStream.Close();			
		}

		/// <summary>
		/// Returns the byte count from the last attempt. Buffer is allocated at Length bytes even
		/// when fewer are read. A Length of 0xFFFFFFFF gives a null Buffer and 0 without opening
		/// the file, and a missing file throws.
		/// </summary>
		[MethodImpl( MethodImplOptions.NoInlining )]
		public static long ReadBuffer( string FileName, long Position, long Length, out byte[] Buffer)
		{
			if(Length == 0xFFFFFFFF)
			{
				Buffer = null;
				return 0;
			}
			FileStream fileStream = new FileStream(FileName, FileMode.Open, FileAccess.Read, FileShare.Read);
			Buffer = new byte[Length];
			int read;
			int attemps=0;
			long fsPos=0;
			do
			{
				// Tries again, up to 20 attempts, while nothing is read or the stream is not at
				// Position. At or past the end of the file every read returns 0, so all 20
				// attempts run and the result is 0.
				fileStream.Seek( Position, SeekOrigin.Begin);
				fsPos = fileStream.Position;
				read = fileStream.Read( Buffer, 0, (int)Length );
				attemps++;
			}while(attemps<20 && (read==0 || fsPos != Position));
				
			fileStream.Close();
			fileStream = null;
			return read;
		}

		/// <summary>
		/// Reads the whole file and returns true when bit 7 of byte 15 is clear. For example, 0x40
		/// gives true here and also true in GetPopUp. The file needs at least 16 bytes, or the
		/// indexing throws.
		/// </summary>
		[MethodImpl( MethodImplOptions.NoInlining )]
		public static bool GetMuxed(string fileName)
		{
			if(!File.Exists(fileName))
				return false;
			long size = FileSize(fileName);
			byte[] buffer = new byte[0];
			ReadBuffer(fileName, 0, size, out buffer);
			if(((buffer[15] >> 7) & 1) == 0)
				return true;
			return false;
		}

		/// <summary>
		/// Uses the same read as GetMuxed but returns true when bit 6 of byte 15 is set, so 0x80
		/// gives false.
		/// </summary>
		[MethodImpl( MethodImplOptions.NoInlining )]
		public static bool GetPopUp(string fileName)
		{
			if(!File.Exists(fileName))
				return false;
				
			long size = FileSize(fileName);
			byte[] buffer = new byte[0];
			ReadBuffer(fileName, 0, size, out buffer);
			if(((buffer[15] >> 6) & 1) == 0)
				return false;
			return true;
		}

		/// <summary>
		/// Skips the first 24 bits and reads two 16-bit fields, which are bytes 3-4 and 5-6, the
		/// same offsets GetPESInfo indexes directly. A missing file leaves 0 x 0.
		/// </summary>
		[MethodImpl( MethodImplOptions.NoInlining )]
		public static void GetSize(string fileName, out int width, out int height)
		{
			width = 0;
			height = 0;
			if(!File.Exists(fileName))
				return;
			byte[] buffer = new byte[10];
			ReadBuffer(fileName, 0, 10, out buffer);
			BitStream bitStream;
			bitStream = new BitStream(buffer, buffer.Length, 0);
			bitStream.GetBits(8);
			bitStream.GetBits(16);
			width = (int)bitStream.GetBits(16);
			height = (int)bitStream.GetBits(16);
			bitStream = null;		
		}

		/// <summary>
		/// The 4-bit code follows the first 56 bits. Codes 1-4, 6 and 7 give 23.976, 24, 25, 29.97,
		/// 50 and 59.94. Any other code, and a missing file, give 25.
		/// </summary>
		[MethodImpl( MethodImplOptions.NoInlining )]
		public static double GetFrameRate(string fileName)
		{
			if(!File.Exists(fileName))
				return 25;
			byte[] buffer = new byte[12];
			ReadBuffer(fileName, 0, 12, out buffer);
			BitStream bitStream;
			bitStream = new BitStream(buffer, buffer.Length, 0);
			bitStream.GetBits(8);
			bitStream.GetBits(16);
			bitStream.GetBits(16);
			bitStream.GetBits(16);
			int frameRate = (int)bitStream.GetBits(4);
			if(frameRate == 1)
			{
				return 23.976;
			}
			else if(frameRate == 2)
			{
				return 24;
			}
			else if(frameRate == 3)
			{
				return 25;
			}
			else if(frameRate == 4)
			{
				return 29.97;
			}
			else if(frameRate == 6)
			{
				return 50;
			}
			else if(frameRate == 7)
			{
				return 59.94;
			}
			return 25;
		}

		/// <summary>
		/// Same lookup as GetFrameRate, but returns the matching Constants string. Unknown codes
		/// give an empty string, unlike Times.FrameRateToStr, which falls back to the 23.976
		/// string.
		/// </summary>
		[MethodImpl( MethodImplOptions.NoInlining )]
		public static string GetFrameRateString(string fileName)
		{
			if(!File.Exists(fileName))
				return "";
			byte[] buffer = new byte[12];
			ReadBuffer(fileName, 0, 12, out buffer);
			BitStream bitStream;
			bitStream = new BitStream(buffer, buffer.Length, 0);
			bitStream.GetBits(8);
			bitStream.GetBits(16);
			bitStream.GetBits(16);
			bitStream.GetBits(16);
			int frameRate = (int)bitStream.GetBits(4);
			if(frameRate == 1)
			{
				return Constants.FPS_23_976;
			}
			else if(frameRate == 2)
			{
				return Constants.FPS_24;
			}
			else if(frameRate == 3)
			{
				return Constants.FPS_25;
			}
			else if(frameRate == 4)
			{
				return Constants.FPS_29_97;
			}
			else if(frameRate == 6)
			{
				return Constants.FPS_50;
			}
			else if(frameRate == 7)
			{
				return Constants.FPS_59_94;
			}
			return "";
		}

		/// <summary>
		/// Stores number big-endian in bytes 56-59, so 0x01020304 becomes 01 02 03 04. The file is
		/// deleted first because AddToFile appends, and writing into the existing file would add
		/// the bytes after the old content. Files under 60 bytes are left as they are.
		/// </summary>
		[MethodImpl( MethodImplOptions.NoInlining )]
		public static void SetSrcPackNumber(string fileName, int number)
		{
			if(!File.Exists(fileName))
				return;
			long size = FileSize(fileName);
			byte[] buffer = new byte[0];
			ReadBuffer(fileName, 0, size, out buffer);
			if(buffer.Length < 60)
				return;
			File.Delete(fileName);
			buffer[59] = (byte)(number & 0xFF);
			buffer[58] = (byte)((number >> 8) & 0xFF);
			buffer[57] = (byte)((number >> 16) & 0xFF);
			buffer[56] = (byte)((number >> 24) & 0xFF);
			AddToFile(fileName, buffer);
		}

		/// <summary>
		/// Each of the ten entries lasts one frame in 1/90000 s ticks (90000/25 = 3600 at 25 fps).
		/// The timestamps start at 27000000 and step by 450000.
		/// </summary>
		[MethodImpl( MethodImplOptions.NoInlining )]
		public static void GenerateIESMOM(string fileName)
		{
			double dur = 90000.0 / FileUtils.GetFrameRate(fileName);
			double[] durs = new double[10];
			long[] pts = new long[10];
			for(int i = 0; i < 10; i++)
			{			
				durs[i] = dur;
				pts[i] = 27000000 + i * 5*90000;
			}
			Muxer.IesMomGenerator.IesMomBuilder.BuildMom(fileName, true, false, true, false, pts, durs);		
		}

		/// <summary>
		/// Reads width from bytes 3-4 and height from bytes 5-6, both big-endian, and the rate code
		/// from the high nibble of byte 7. A missing file gives 0, 0 and code 1.
		/// </summary>
		[MethodImpl( MethodImplOptions.NoInlining )]
		public static void GetPESInfo(string fileName, out int width, out int height, out int frameRate)
		{
			width = 0;
			height = 0;
			frameRate = 1;
			if(!File.Exists(fileName))
				return;

			byte[] buffer = new byte[10];
			ReadBuffer(fileName, 0, 10, out buffer);
			
			int p = 0;
			p++;
			p += 2;
			width = (buffer[p] << 8) | buffer[p + 1];
			p += 2;
			height = (buffer[p] << 8) | buffer[p + 1];
			p += 2;


			frameRate = (byte)(buffer[p++] >> 4);
		}

		/// <summary>
		/// Chosen from the height: 480 gives 1, 576 gives 2, 1080 gives 4, 720 gives 5, and any
		/// other height gives 1.
		/// </summary>
		[MethodImpl( MethodImplOptions.NoInlining )]
		public static int GetVideoFormat(int width, int height)
		{
			if(height == 480)
				return 1;
			else if(height == 576)
				return 2;
			else if(height == 1080)
				return 4;
			else if(height == 720)
				return 5;
			else
				return 1;
		}

		/// <summary>
		/// Returns true only when the file named fileName plus .EIPCommon exists, has at least two
		/// lines, and its first line is exactly [TimeBaseSlideshow].
		/// </summary>
		[MethodImpl( MethodImplOptions.NoInlining )]
		public static bool IsTimebasedSlideshow(string fileName)
		{
			string tmpDir =  fileName + @".EIPCommon";
			if(File.Exists(tmpDir))
			{
				string[] text;
				text = StringUtils.LoadFromFile(tmpDir);
				if(text.Length >= 2)
				if(text[0] == "[TimeBaseSlideshow]")
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Same test with [BrowsableSlideshow]. A first line can match only one of the two headers,
		/// so at most one of these two checks is true for a file.
		/// </summary>
		[MethodImpl( MethodImplOptions.NoInlining )]
		public static bool IsBrowsableSlideshow(string fileName)
		{
			string tmpDir =  fileName + @".EIPCommon";
			if(File.Exists(tmpDir))
			{
				string[] text;
				text = StringUtils.LoadFromFile(tmpDir);
				if(text.Length >= 2)
				if(text[0] == "[BrowsableSlideshow]")
				{
					return true;
				}
			}
			return false;
		}
	}
}
