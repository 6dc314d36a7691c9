using System.IO;
using System.Runtime.CompilerServices;
using Muxer.TransportStream;

namespace BDEditor.Utils
{
	/// <summary>
	/// Members of FileUtils that read the stream information (MES) cached for an asset; the rest
	/// of the class is in FileUtils.cs.
	/// </summary>
	public static partial class FileUtils
	{
		/// <summary>
		/// Integer value of a key of the asset's cached MES file; 0 when the file or key is missing.
		/// </summary>
		[MethodImpl( MethodImplOptions.NoInlining )]
		public static int GetMESValue(string fileName, string key)
		{
			string mesFileName = MESManager.MESManager.GetMESFileName(fileName);
			if(mesFileName == null || !File.Exists(mesFileName))
				return 0;
			try
			{
				MesReader mesReader = new MesReader(mesFileName);
				if(!mesReader.Exists(key))
					return 0;
				return mesReader.GetInt(key);
			}
			catch
			{
				return 0;
			}
		}

		/// <summary>
		/// Frame-rate code (1 = 23.976 ... 7 = 59.94) of a video asset; 1 when it is unknown.
		/// </summary>
		[MethodImpl( MethodImplOptions.NoInlining )]
		public static int GetMESFrameRate(string fileName)
		{
			int frameRate = GetMESValue(fileName, "frame_rate");
			return frameRate == 0 ? 1 : frameRate;
		}

		/// <summary>
		/// Version of the asset's MES file, 0 when there is none.
		/// </summary>
		[MethodImpl( MethodImplOptions.NoInlining )]
		public static int GetMESVersion(string fileName)
		{
			return GetMESValue(fileName, "version");
		}

		/// <summary>
		/// Frame-rate code of a graphics (IES or PES) file, read from its header.
		/// </summary>
		[MethodImpl( MethodImplOptions.NoInlining )]
		public static int GetFrameRateIES(string fileName)
		{
			int width, height, frameRate;
			GetPESInfo(fileName, out width, out height, out frameRate);
			return frameRate;
		}
	}

	/// <summary>
	/// Kind of a video stream, told from its name and the slideshow description beside it.
	/// </summary>
	public static class FormatUtils
	{
		public static bool IsHEVC(string fileName)
		{
			return BDEditor.Constants.Extension.IsHEVC(Path.GetExtension(fileName));
		}

		public static bool IsTimebased(string fileName)
		{
			return FileUtils.IsTimebasedSlideshow(fileName);
		}

		public static bool IsBrowsable(string fileName)
		{
			return FileUtils.IsBrowsableSlideshow(fileName);
		}

		public static bool IsSlideShow(string fileName)
		{
			return IsTimebased(fileName) || IsBrowsable(fileName);
		}
	}
}
