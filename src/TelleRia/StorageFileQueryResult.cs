/*
 * Lists the files directly inside one folder as StorageFile objects, skipping any whose name
 * starts with a tilde.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Runtime.CompilerServices;

namespace TelleRia
{
	internal class StorageFileQueryResult
	{
		private DirectoryInfo directory;

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal StorageFileQueryResult(string path)
		{
			this.directory = new DirectoryInfo(path);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal IReadOnlyList<StorageFile> GetFiles()
		{
			List<StorageFile> list = new List<StorageFile>();
			// Enumerates only the top level, so files in subfolders are not included.
			foreach (FileInfo current in this.directory.EnumerateFiles())
			{
				// File names are never empty, so taking the first character cannot throw.
				if (!(current.Name.Substring(0, 1) == "~"))
				{
					list.Add(StorageFile.FromPath(current.FullName));
				}
			}
			return new ReadOnlyCollection<StorageFile>(list);
		}
	}
}
