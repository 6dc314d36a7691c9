/*
 * Builds a SourceVolume from a folder on disk. The folder tree is scanned into a fresh
 * SourceDirectory tree, with one SourceFileFS per file holding its byte size and sector count, and
 * the volume is then built over that tree.
 */
using System;
using BriveVel;
using btFy13pd5uf4WC4h18;
using System.IO;
using TelleRia;

namespace ObmeLio
{
	internal class SourceVolumeFS : SourceVolume
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected SourceVolumeFS(string volumePath, string volumeName, SourceDirectory rootDirectory) : base(volumePath, volumeName, rootDirectory)
		{
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static SourceVolume FromFolder(string folderPath)
		{
			SourceDirectory rootDirectory = SourceDirectory.Create();
			try
			{
				// Scanning comes first, so the base constructor registers a tree that is already
				// complete. Any scan failure is rethrown as a ReportableException, with the
				// original kept as the inner exception.
				ScanFolder(folderPath, rootDirectory);
			}
			catch (Exception ex)
			{
				ReportableException ex2 = new ReportableException(kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(107292), ex, null, null, null);
				throw ex2;
			}
			SourceVolumeFS result = new SourceVolumeFS(folderPath, Path.GetFileNameWithoutExtension(folderPath), rootDirectory);
			return result;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static void ScanFolder(string folderPath, SourceDirectory directory)
		{
			StorageFolder storageFolder = StorageFolder.FromPath(folderPath);
			foreach (StorageFolder current in storageFolder.CreateFolderQuery().GetFolders())
			{
				string text = current.Name;
				SourceDirectory subDirectory = SourceDirectory.Create(text, directory);
				// Subfolders are scanned recursively before this folder's files are added.
				ScanFolder(folderPath + Shared.DirectorySeparator + text, subDirectory);
			}
			foreach (StorageFile current2 in storageFolder.CreateFileQuery().GetFiles())
			{
				string name = current2.Name;
				ulong num = current2.GetBasicProperties().Size;
				// Uses the same rounding as BytesToSectors. For example, 5000 bytes gives (5000 +
				// 2047) / 2048 = 3 sectors.
				uint sectorCount = (uint)((num + 2048 - 1) / 2048);
				SourceFileFS.Create(name, sectorCount, num, directory);
			}
		}
	}
}
