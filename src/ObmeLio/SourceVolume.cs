/*
 * Models one disc volume as a tree of SourceDirectory and SourceNode objects, and adds a path
 * index for fast lookup. The constructor takes a ready-built root directory and walks it once
 * through RegisterDirectory. That walk points every node at this volume, gives each directory its
 * DirectoryPath, and stores it in a dictionary keyed by that path in upper case. Lookups either
 * use that index (FindDirectory, FindNode, FindFile) or scan the tree directly
 * (BdmDirectory_Obtain, QuerySubDirectoryFirstSingleNodeByName). Two static helpers convert
 * between byte counts and 2048-byte sectors.
 */
using System;
using btFy13pd5uf4WC4h18;
using BriveVel;
using TelleRia;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ObmeLio
{
	internal class SourceVolume
	{
		private string path;
		private string name;
		/// <summary>
		/// Keys are DirectoryPath values in upper case, so lookups ignore case. If two directories
		/// differ only in case, the one registered later replaces the earlier one.
		/// </summary>
		private Dictionary<string, SourceDirectory> directoriesByPath;
		private Collection<SourceFile> fileCollection;
		/// <summary>
		/// A read-only view over fileCollection, so anything added to fileCollection also shows
		/// here.
		/// </summary>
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
			// fileCollection must already exist here, because this view wraps that same list.
			SetFiles(new ReadOnlyCollection<SourceFile>((IList<SourceFile>)GetFileCollection()));
			SetDirectoriesByPath(new Dictionary<string, SourceDirectory>());
			SetRoot(rootDirectory);
			// RegisterDirectory sets Volume only on children, so the root gets its Volume here.
			rootDirectory.Volume = this;
			// This needs the dictionary created above, and it must run after the root is stored.
			RegisterDirectory(rootDirectory);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void RegisterDirectory(SourceDirectory directory)
		{
			// A directory without a parent, such as the root, keeps the empty path.
			string directoryPath = "";
			if (directory.Parent != null)
			{
				// This builds on the parent's DirectoryPath, so a parent must be assigned its path
				// before any of its children are visited.
				directoryPath = directory.Parent.DirectoryPath + kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(103634) + directory.Name;
			}
			directory.DirectoryPath = directoryPath;
			GetDirectoriesByPath()[directoryPath.ToUpper()] = directory;
			// Every child node, file or directory, is tied to this volume, and each subdirectory
			// is registered recursively. This is a depth-first walk.
			foreach (SourceNode i in directory.UDFChildren)
			{
				i.Volume = this;
				if (i is SourceDirectory)
				{
					RegisterDirectory(i as SourceDirectory);
				}
			}
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static uint BytesToSectors(ulong bytes)
		{
			// Rounds up to whole sectors. For example, 2049 bytes gives (2049 + 2047) / 2048 = 2
			// sectors, and 0 bytes gives 0.
			uint sectors = (uint)((bytes + 2048 - 1) / 2048);
			return sectors;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static ulong SectorsToBytes(uint sectors, uint offset = 0u)
		{
			// Multiplying by 2048ul widens the value to ulong first, so large sector counts do not
			// wrap at 32 bits. For example, 3 sectors with offset 100 gives 6244.
			ulong result = sectors * 2048ul + offset;
			return result;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal SourceDirectory FindDirectory(string directoryPath)
		{
			SourceDirectory sourceDirectory;
			// The lookup upper-cases the path just as RegisterDirectory does, so "bdmv" finds the
			// key "BDMV".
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
			IEnumerator<SourceNode> enumerator = sourceDirectory.UDFChildren.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					SourceNode current = enumerator.Current;
					if (string.Equals(current.Name, nodeName, StringComparison.OrdinalIgnoreCase))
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
		/// <summary>
		/// The named folder under the root's BDMV folder, which must be there.
		/// </summary>
		internal SourceDirectory BdmDirectory_Obtain(string directoryName)
		{
			// Only the root's direct child named BDMV (any case) counts here, and it must be a
			// directory. A file with that name gives null.
			SourceDirectory bdmv = FindChildDirectory(GetRoot(), "BDMV");
			SourceDirectory directory = (bdmv == null) ? null : FindChildDirectory(bdmv, directoryName);
			if (directory == null)
			{
				throw new ReportableException("A required BDMV folder is missing.", directoryName);
			}
			return directory;
		}

		/// <summary>
		/// The named node in the first folder of the given name, searched from the root down, or
		/// null.
		/// </summary>
		internal SourceNode QuerySubDirectoryFirstSingleNodeByName(string directoryName, string nodeName)
		{
			// The root itself is never compared, only its descendants.
			SourceDirectory directory = FindDirectoryByName(GetRoot(), directoryName);
			return (directory == null) ? null : FindChild(directory, nodeName);
		}

		/// <summary>
		/// Pre-order depth-first search. Each child directory's name is checked before its subtree
		/// is searched, and that whole subtree is searched before the next sibling.
		/// </summary>
		private static SourceDirectory FindDirectoryByName(SourceDirectory directory, string directoryName)
		{
			foreach (SourceNode child in directory.UDFChildren)
			{
				SourceDirectory childDirectory = child as SourceDirectory;
				if (childDirectory == null)
				{
					continue;
				}
				if (string.Equals(childDirectory.Name, directoryName, StringComparison.OrdinalIgnoreCase))
				{
					return childDirectory;
				}
				SourceDirectory found = FindDirectoryByName(childDirectory, directoryName);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}

		private static SourceDirectory FindChildDirectory(SourceDirectory directory, string name)
		{
			return FindChild(directory, name) as SourceDirectory;
		}

		/// <summary>
		/// Looks only at direct children and returns the first match ignoring case, whether it is a
		/// file or a directory.
		/// </summary>
		private static SourceNode FindChild(SourceDirectory directory, string name)
		{
			foreach (SourceNode child in directory.UDFChildren)
			{
				if (string.Equals(child.Name, name, StringComparison.OrdinalIgnoreCase))
				{
					return child;
				}
			}
			return null;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal SourceFile FindFile(string fileName, string directoryPath)
		{
			// If the matching node is a directory rather than a file, the result is null.
			SourceNode sourceNode = FindNode(directoryPath, fileName);
			return sourceNode as SourceFile;
		}
	}
}
