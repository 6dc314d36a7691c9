/*
 * Reports the size in bytes of the file at the given path by reading FileInfo.Length, which throws
 * if the file is missing.
 */
using System.IO;
using System.Runtime.CompilerServices;

namespace TelleRia
{
	internal class BasicProperties
	{
		private FileInfo fileInfo;

		internal ulong Size
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return checked((ulong)fileInfo.Length);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal BasicProperties(string path)
		{
			fileInfo = new FileInfo(path);
		}
	}
}
