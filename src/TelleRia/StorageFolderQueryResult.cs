/*
 * Lists the subfolders directly inside one folder as StorageFolder objects, leaving out any whose
 * name begins with a tilde.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Runtime.CompilerServices;

namespace TelleRia
{
	internal class StorageFolderQueryResult
	{
		private DirectoryInfo directory;

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal StorageFolderQueryResult(string path)
		{
			this.directory = new DirectoryInfo(path);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal IReadOnlyList<StorageFolder> GetFolders()
		{
			List<StorageFolder> list = new List<StorageFolder>();
			// Only immediate subfolders are listed; deeper levels are reached through each
			// returned folder's own query.
			foreach (DirectoryInfo current in this.directory.EnumerateDirectories())
			{
				if (!(current.Name.Substring(0, 1) == "~"))
				{
					list.Add(StorageFolder.FromPath(current.FullName));
				}
			}
			// The list is a snapshot; later changes on disk are not reflected.
			return new ReadOnlyCollection<StorageFolder>(list);
		}
	}
}
