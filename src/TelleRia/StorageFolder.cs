/*
 * Wraps a folder path on disk. It builds child paths by joining the path,
 * Shared.DirectorySeparator and a name, and hands out query objects that list its files and
 * subfolders.
 */
using System.IO;
using System.Runtime.CompilerServices;

namespace TelleRia
{
	internal class StorageFolder : StorageItem
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static StorageFolder FromPath(string path)
		{
			return new StorageFolder(path);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private StorageFolder(string path) : base(path)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal StorageFileQueryResult CreateFileQuery()
		{
			return new StorageFileQueryResult(base.Path);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal StorageFolderQueryResult CreateFolderQuery()
		{
			return new StorageFolderQueryResult(base.Path);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal bool Contains(string name)
		{
			// Returns true for a file or a subfolder with that name.
			string path = base.Path + Shared.DirectorySeparator + name;
			if (new FileInfo(path).Exists)
			{
				return true;
			}
			if (new DirectoryInfo(path).Exists)
			{
				return true;
			}
			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void Delete()
		{
			DirectoryInfo directoryInfo = new DirectoryInfo(base.Path);
			// A missing folder is left as is without error; otherwise Delete(true) also removes
			// everything inside it.
			if (!directoryInfo.Exists)
			{
				return;
			}
			directoryInfo.Delete(true);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal StorageFolder CreateFolder(string name)
		{
			DirectoryInfo directoryInfo = new DirectoryInfo(base.Path);
			// CreateSubdirectory also succeeds when the folder already exists, returning that
			// folder.
			return StorageFolder.FromPath(directoryInfo.CreateSubdirectory(name).FullName);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal bool IsReadOnly(string name)
		{
			// A folder can be written unless it or the named entry in it carries the read-only
			// attribute.
			string path = base.Path + Shared.DirectorySeparator + name;
			foreach (string item in new[] { base.Path, path })
			{
				// Existence is checked first because GetAttributes throws on a missing path; a
				// missing entry counts as writable.
				if ((File.Exists(item) || Directory.Exists(item)) && (File.GetAttributes(item) & FileAttributes.ReadOnly) != 0)
				{
					return true;
				}
			}
			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal IByteStream CreateFile(string name)
		{
			// A name with folders in it gets those folders made first.
			Directory.CreateDirectory(System.IO.Path.GetDirectoryName(base.Path + Shared.DirectorySeparator + name));
			// Create mode truncates an existing file and takes the shared write slot, closing any
			// earlier writable stream. For example, "logs/run.bin" makes "logs" first.
			return StorageFile.FromPath(new FileInfo(base.Path + Shared.DirectorySeparator + name).FullName).Open(FileAccessMode.Create);
		}
	}
}
