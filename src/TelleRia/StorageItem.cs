/*
 * Stores an absolute path for a file and derives its names from that path. FileName returns the
 * same value as Name, and DisplayName drops the extension, so report.txt gives report.
 */
using System.Runtime.CompilerServices;

namespace TelleRia
{
	internal class StorageItem
	{
		private readonly string path;

		internal string Path
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return path;
			}
		}

		internal string Name
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return System.IO.Path.GetFileName(Path);
			}
		}

		internal string FileName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return Name;
			}
		}

		internal string DisplayName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return System.IO.Path.GetFileNameWithoutExtension(Path);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected StorageItem(string filePath)
		{
			// A relative path is resolved against the current directory once, when the item is
			// created.
			path = System.IO.Path.GetFullPath(filePath);
		}
	}
}
