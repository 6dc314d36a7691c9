using System;
using btFy13pd5uf4WC4h18;
using BriveVel;
using TelleRia;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ObmeLio
{
	/// <summary>
	/// In-memory model of a disc volume: a root directory tree plus a case-insensitive index of
	/// every directory by its path.
	/// </summary>
	internal class SourceVolume
	{
		private string path;
		private string name;
		private Dictionary<string, SourceDirectory> directoriesByPath;
		private Collection<SourceFile> fileCollection;
		private ReadOnlyCollection<SourceFile> files;
		private SourceDirectory root;
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal string GetPath()
		{
			return path;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void SetPath(string value)
		{
			path = value;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal string GetName()
		{
			return name;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void SetName(string value)
		{
			name = value;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private Dictionary<string, SourceDirectory> GetDirectoriesByPath()
		{
			return directoriesByPath;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void SetDirectoriesByPath(Dictionary<string, SourceDirectory> value)
		{
			directoriesByPath = value;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private Collection<SourceFile> GetFileCollection()
		{
			return fileCollection;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void SetFileCollection(Collection<SourceFile> value)
		{
			fileCollection = value;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal ReadOnlyCollection<SourceFile> GetFiles()
		{
			return files;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void SetFiles(ReadOnlyCollection<SourceFile> value)
		{
			files = value;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal SourceDirectory GetRoot()
		{
			return root;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void SetRoot(SourceDirectory value)
		{
			root = value;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected SourceVolume(string volumePath, string volumeName, SourceDirectory rootDirectory)
		{
			SetName(volumeName);
			SetPath(volumePath);
			SetFileCollection(new Collection<SourceFile>());
			// The read-only view wraps the same collection, so files added later to the inner
			// collection show up through GetFiles.
			SetFiles(new ReadOnlyCollection<SourceFile>((IList<SourceFile>)GetFileCollection()));
			SetDirectoriesByPath(new Dictionary<string, SourceDirectory>());
			SetRoot(rootDirectory);
			// The root is bound to this volume before registration so it carries its owner like
			// every node registered beneath it.
			rootDirectory.UypN9LX0K16(this);
			RegisterDirectory(rootDirectory);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void RegisterDirectory(SourceDirectory directory)
		{
			// The root, having no parent, is keyed by the empty path.
			string directoryPath = "";
			if (directory.Pb1N9XIG3sG() != null)
			{
				// A child's path is built from its parent's path, which is already set because
				// parents are registered before their children.
				directoryPath = directory.Pb1N9XIG3sG().UI6N1waVkNJ() + kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(103634) + directory.dUON95nlmKY();
			}
			directory.xO0N1vHuSQH(directoryPath);
			// Keys are upper-cased so lookups ignore case; a second directory with the same path
			// in another case replaces the first entry.
			GetDirectoriesByPath()[directoryPath.ToUpper()] = directory;
			// Every child node is bound to this volume, but only subdirectories recurse, so files
			// are not indexed by path.
			foreach (SourceNode i in directory.aTjN1ieTPI5())
			{
				i.UypN9LX0K16(this);
				if (i is SourceDirectory)
				{
					RegisterDirectory(i as SourceDirectory);
				}
			}
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static uint BytesToSectors(ulong bytes)
		{
			// Rounds up to whole 2048-byte sectors: 0 bytes gives 0, 1 to 2048 give 1, 2049 gives
			// 2. The cast to uint drops high bits for sizes above about 8 TiB.
			uint sectors = (uint)((bytes + 2048 - 1) / 2048);
			return sectors;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static ulong SectorsToBytes(uint sectors, uint offset = 0u)
		{
			// Multiplies as ulong so large sector counts do not overflow 32 bits; 3 sectors with
			// offset 100 gives 6244.
			ulong result = sectors * 2048ul + offset;
			return result;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal SourceDirectory FindDirectory(string directoryPath)
		{
			SourceDirectory sourceDirectory;
			// Upper-cased to match the keys stored by RegisterDirectory; a null path throws here.
			if (GetDirectoriesByPath().TryGetValue(directoryPath.ToUpper(), out sourceDirectory))
			{
				return sourceDirectory;
			}
			return null;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal SourceNode FindNode(string directoryPath, string nodeName)
		{
			SourceDirectory sourceDirectory = FindDirectory(directoryPath);
			if (sourceDirectory == null)
			{
				return null;
			}
			IEnumerator<SourceNode> enumerator = sourceDirectory.aTjN1ieTPI5().GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					SourceNode current = enumerator.Current;
					if (string.Equals(current.dUON95nlmKY(), nodeName, StringComparison.OrdinalIgnoreCase))
					{
						return current;
					}
				}
			}
			finally
			{
				if (enumerator != null)
				{
					enumerator.Dispose();
				}
			}
			return null;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal SourceFile FindFile(string fileName, string directoryPath)
		{
			SourceNode sourceNode = FindNode(directoryPath, fileName);
			// Yields null when the matching node is a directory rather than a file.
			return sourceNode as SourceFile;
		}
	}
}
