/*
 * Builds and checks the virtual disc tree for a BDMV layout, then orders it into placement groups,
 * and defines the generated AACS files. BuildFileSystem runs first. It fixes the children of the
 * BDMV directory, validates the stream, clip and interleaved directories, and converts source
 * files into stream files. It then mirrors BDMV content into the backup and certificate backup
 * directories. ArrangeGroups then fills the root group's children in a fixed order, reading the
 * same directory accessors and the multi-clip sets the model holds. The nested promiser classes
 * each produce one generated file's bytes on demand through GetByteStream, built from disc counts
 * and hashes of files found in the AACS and certificate directories.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Linq;
using ObmeLio;
using BlbObjects;

namespace BriveVel
{
	internal partial class Model
	{
		/// <summary>
		/// Works in stages that depend on each other: the BDMV child list is set before the
		/// directories are checked, and streams are converted only after validation. Mirroring into
		/// the backup directories runs last. The option flag goes only to setupDirectories, and any
		/// broken rule ends the build with an exception.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void BuildFileSystem(bool option)
		{
			setupDirectories(option);
			// The "as" cast gives null both when the entry is absent and when it exists but is not
			// a file, so either case reaches the exception below.
			VirtualFile cdromLibFile = GetBdmvDir().FindChild("CDROM.lib") as VirtualFile;
			// Both files must already be present under GetBdmvDir before children are set,
			// because they are added as children and mirrored later.
			if (cdromLibFile == null)
			{
				throw new ReportableException("CDROM.lib was not found. iTeleVideo is required for this installation.");
			}

			// Same check as for CDROM.lib: a missing entry and a non-file entry both throw.
			VirtualFile ncoBinFile = GetBdmvDir().FindChild("NCO.BIN") as VirtualFile;
			if (ncoBinFile == null)
			{
				throw new ReportableException("NCO.bin was not found. iTeleVideo is required for this installation.");
			}

			Collection<VirtualChild> children = new Collection<VirtualChild>();
			children.Add(cdromLibFile);
			children.Add(ncoBinFile);

			children.Add(GetPlaylistDir());
			children.Add(GetClipInfoDir());
			children.Add(GetStreamDir());

			children.Add(GetAuxDataDir());
			children.Add(GetBdjoDir());
			children.Add(GetJarDir());
			children.Add(GetMetaDir());
			children.Add(GetBackupDir());

			// The two library files and the eight directories are placed under GetBdmvDir in this
			// order.
			SetChildren(GetBdmvDir(), children);
			// The playlist and clip-info directories are each checked against one type string
			// before the stream directory is examined.
			CheckFilesOfType(GetPlaylistDir(), "VIDEO_TS");
			CheckFilesOfType(GetClipInfoDir(), "ADV_OBJ");
			// A present SSIF directory is what turns on interleaved mode; ArrangeGroups later
			// reads HasInterleavedStreams to decide whether that directory's files are grouped.
			if (GetSsifDir() != null)
			{
				SetHasInterleavedStreams(true);
				CheckFilesOfType(GetSsifDir(), "BDMV\\STREAM");
			}

			// Validates every direct child of the stream directory. Files must pass
			// IsClipStyleFile and have segment sizes divisible by 3, and the only directory
			// accepted is the SSIF directory. Children that are neither files nor directories pass
			// unchecked.
			foreach (VirtualChild baseChild in GetStreamDir().Children)
			{
				VirtualFile baseFile = baseChild as VirtualFile;
				VirtualDirectory baseDirectory = baseChild as VirtualDirectory;
				if (baseFile != null)
				{
					if (!IsClipStyleFile(baseFile, "BDMV\\BACKUP"))
					{
						throw new ReportableException("A non-backup file was placed in the backup directory.");
					}
					for (int j = 0; j < baseFile.vsegs.Count; j++)
					{
						// Example: a segment size of 6144 passes (6144 = 3 × 2048), while 6145
						// leaves remainder 1 and throws, reporting the file name and j + 1, so the
						// first segment is reported as 1.
						if ((baseFile.vsegs[j].GetDisplaySize() % 3) != 0)
						{
							throw new ReportableException("Expected a file sector count divisible by 3.", baseFile.Name, (j + 1).ToString());
						}
					}
				}
				else if (baseDirectory != null)
				{
					// The only directory allowed here is the one GetSsifDir returns.
					if (baseDirectory != GetSsifDir())
					{
						throw new ReportableException("A directory other than BDMV\\BACKUP was placed in the backup directory.", baseDirectory.Name);
					}
				}
			}

			// Runs after the stream directory has been validated and before the SSIF and stream
			// children are replaced.
			setupMissingClips();

			if (GetSsifDir() != null)
			{
				// Every stream in GetSsifDir must appear as a key in clipPairs. A stream missing
				// from the keys means there is no angle partner for it.
				ReadOnlyDictionary<int, int> clipPairs = createAacsSubpathRefs();
				// Children are replaced by index, so each new stream takes the exact slot of the
				// entry it came from and the child count stays the same during the loop.
				VirtualDirectoryChildren streamChildren = GetSsifDir().Children;
				for (int i = 0; i < streamChildren.Count; i++)
				{
					VirtualSourceFile oldStream = streamChildren[i] as VirtualSourceFile;

					// The entry's target must be a SourceFile; any other target stops the build
					// with a plain Exception rather than a ReportableException.
					global::ObmeLio.SourceFile source = oldStream.target as global::ObmeLio.SourceFile;
					if (source == null)
                    {
						throw new Exception("Unique source file not found.");
                    }

					// Every SSIF entry becomes a Stereo stream on the same volume as the entry it
					// replaces.
					VirtualStreamFile newStream = VirtualStreamFile.Create(source, VirtualStreamFile.StreamFileType.Stereo, oldStream.Volume);
					streamChildren[i] = newStream;

					// The numeric prefix of the new stream's name is the key into clipPairs, and
					// the value found there is the partner stream number passed to
					// setupClipPromises.
					int newStreamNumber = Blb.ParsePrefix(newStream.Name);
					if (!clipPairs.ContainsKey(newStreamNumber))
					{
						throw new ReportableException("No matching angle stream was provided for a mutli-angle clip.  This file likely appears twice.", newStream.Name);
					}
					int clipPairStreamNumber = clipPairs[newStreamNumber];
					setupClipPromises(newStream, newStreamNumber, clipPairStreamNumber);
				}

				// After every SSIF stream is paired, each pair's key and value are both handed to
				// checkGuessedOverlayClips, so a number that appears in several pairs is checked
				// more than once.
				foreach (KeyValuePair<int, int> kvp in clipPairs)
				{
					int angleStreamNumber = kvp.Key;
					checkGuessedOverlayClips(angleStreamNumber);
					int mpStreamNumber = kvp.Value;
					checkGuessedOverlayClips(mpStreamNumber);
				}
			}

			{
				// Same in-place replacement as the SSIF loop, but entries that are not source
				// files, and overlay files, are left as they are.
				VirtualDirectoryChildren streamChildren = GetStreamDir().Children;
				for (int i = 0; i < streamChildren.Count; i++)
				{
					VirtualSourceFile oldStream = streamChildren[i] as VirtualSourceFile;
					if (oldStream != null && !(oldStream is VirtualOverlayFile))
					{
						global::ObmeLio.SourceFile source = oldStream.target as global::ObmeLio.SourceFile;
						if (source == null)
						{
							throw new Exception("Unique source file not found.");
						}

						int streamNumber = Blb.ParsePrefix(source.Name);
						// Stream numbers listed in allMultiClipRefs get Mono. All others get Stereo.
						VirtualStreamFile.StreamFileType type = (allMultiClipRefs.Contains(streamNumber)) ? VirtualStreamFile.StreamFileType.SegmentedMono : VirtualStreamFile.StreamFileType.Stereo;

						VirtualStreamFile newStream = VirtualStreamFile.Create(source, type, oldStream.Volume);
						// Unlike the SSIF streams, stream files here have ResetSegments called
						// right after they are created.
						newStream.ResetSegments();
						streamChildren[i] = newStream;
					}
				}

				// Every file under GetStreamDir must have a renamed counterpart under ADV_OBJ, and
				// the next loop checks the reverse. Together they require a one-to-one match
				// between the two sets.
				foreach (VirtualChild child in GetStreamDir().Children)
				{
					if (child is VirtualFile)
					{
						// The partner name is built by parsing the numeric prefix and re-attaching
						// it with the clip-info type string. Only a file at that name satisfies
						// the check; a directory with that name does not.
						string archiveNewName = Blb.ToPrefix(Blb.ParsePrefix(child.Name), "ADV_OBJ");
						if (!(GetClipInfoDir().FindChild(archiveNewName) is VirtualFile))
						{
							throw new ReportableException("A BDMV-archived file was left out of BDMV", archiveNewName, child.Name);
						}
					}
				}

				// The foreach casts each clip-info child to VirtualFile itself, which throws for a
				// child of another type; the null test only skips null entries.
				foreach (VirtualFile archiveFile in GetClipInfoDir().Children)
				{
					if (archiveFile != null)
					{
						string bdmvNewName = Blb.ToPrefix(Blb.ParsePrefix(archiveFile.Name), "BDMV\\BACKUP");
						if (!(GetStreamDir().FindChild(bdmvNewName) is VirtualFile))
						{
							throw new ReportableException("A backedup BDMV file was not in BDMV", bdmvNewName, archiveFile.Name);
						}
					}
				}

				// The two library files are mirrored straight into the backup directory, then
				// three directories are mirrored recursively into their backup counterparts.
				MirrorFile(cdromLibFile, GetBackupDir());
				MirrorFile(ncoBinFile, GetBackupDir());

				MirrorDirectory(GetPlaylistDir(), GetBackupPlaylistDir());
				MirrorDirectory(GetClipInfoDir(), GetBackupClipInfoDir());
				MirrorDirectory(GetBdjoDir(), GetBackupBdjoDir());
				// GetBackupJarDir gets an empty child list before the GetJarDir contents are
				// mirrored into it.
				if (GetBackupJarDir() != null)
				{
					SetChildren(GetBackupJarDir(), new Collection<VirtualChild>());
				}

				// Same null guard as above: with no backup jar directory, the jar contents are not
				// mirrored at all.
				if (GetBackupJarDir() != null)
				{
					MirrorDirectory(GetJarDir(), GetBackupJarDir());
				}
				// A missing MLV.HTL is created as a promise file in the GetBackupJarDir step. An
				// existing entry that is not a file is rejected.
				VirtualChild htlFile = GetCertificateDir().FindChild("MLV.HTL");
				if (htlFile == null)
				{
					// Creating the promise file before the certificate directory is mirrored means
					// the certificate backup also receives a mirror of MLV.HTL, and the content
					// certificates can later find and hash it.
					htlFile = VirtualPromiseFile.CreateIn("MLV.HTL", GetCertificateDir(), new BDCertificateDataPromiser());
				}
				else if (!(htlFile is VirtualFile))
				{
					throw new ReportableException("Misplaced MLV.HTL detected.");
				}

				MirrorDirectory(GetCertificateDir(), GetCertificateBackupDir());

				Collection<VirtualChild> aacsChildren = new Collection<VirtualChild>();
				aacsChildren.Add(GetAacsDuplicateDir());
				// After this call, GetAacsDir holds GetAacsDuplicateDir as its only child.
				SetChildren(GetAacsDir(), aacsChildren);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private VirtualMirrorFile MirrorFile(VirtualFile file, VirtualDirectory target)
		{
			return VirtualMirrorFile.CreateIn(file, file.Name, target);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void MirrorDirectory(VirtualDirectory source, VirtualDirectory target)
		{
			VirtualVolume volume = target.Volume;

			foreach (VirtualChild child in source.Children)
			{
				// Skipping the child that is the target itself keeps a target nested inside source
				// from being mirrored into itself.
				if (child is VirtualDirectory && child as VirtualDirectory != target)
				{
					// Looking up by path first lets repeated mirroring into the same target reuse
					// existing subdirectories instead of creating another with the same name.
					VirtualChild newDirectoryExisting = volume.GetChildByPath(target.Path, child.Name);
					if (newDirectoryExisting == null)
					{
						newDirectoryExisting = VirtualDirectory.CreateChild(child.Name, target);
					}
					MirrorDirectory(child as VirtualDirectory, newDirectoryExisting as VirtualDirectory);
				}
				else if (child is VirtualFile)
				{
					VirtualMirrorFile.CreateIn(child as VirtualFile, child.Name, target);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ArrangeGroups(ReadOnlyCollection<VirtualNode> nodes = null)
		{
			VirtualGroupChildren groupChildren = Vv.RootGroup.Children;
			// When NoAacs is true, none of the three fixed groups or the layer placements are
			// added.
			if (!NoAacs)
			{
				VirtualGroup start0 = VirtualGroup.Create(AacsPromiser.ToName(AacsPromiser.Group.Start0), Vv);
				VirtualGroup start1 = VirtualGroup.Create(AacsPromiser.ToName(AacsPromiser.Group.Start1), Vv);
				VirtualGroup end = VirtualGroup.Create(AacsPromiser.ToName(AacsPromiser.Group.End), Vv);
				start0.PlacementRequest = VirtualVolume.PlacementRequest.Layer0Start;
				start1.PlacementRequest = VirtualVolume.PlacementRequest.Layer1Start;
				end.PlacementRequest = VirtualVolume.PlacementRequest.Layer1End;
				// Inserting at 0, 1 and 2 puts these three groups ahead of any children the root
				// group already had, in Start0, Start1, End order.
				groupChildren.Insert(0, start0);
				groupChildren.Insert(1, start1);
				groupChildren.Insert(2, end);

				VirtualFile cdromLibFile = GetBdmvDir().FindChild("CDROM.lib") as VirtualFile;
				VirtualFile ncoBinFile = GetBdmvDir().FindChild("NCO.BIN") as VirtualFile;

				AddUnique(cdromLibFile, groupChildren);
				AddUnique(ncoBinFile, groupChildren);
				AddFiles(GetPlaylistDir(), groupChildren);
				AddFiles(GetClipInfoDir(), groupChildren);
				AddUnique(GetAuxDataDir(), groupChildren);
				AddUnique(GetMetaDir(), groupChildren);

				// Each multi-clip reference list is combined by aggregateSourceExtents into one
				// node, added before any individual stream file.
				foreach (ReadOnlyCollection<int> subpathsClips in multiClipItemClipRefs)
				{
					AddUnique(aggregateSourceExtents(subpathsClips), groupChildren);
				}

				// Files from GetSsifDir are added only when HasInterleavedStreams returns true.
				if (HasInterleavedStreams())
				{
					AddStreamFiles(GetSsifDir(), groupChildren);
				}

				AddStreamFiles(GetStreamDir(), groupChildren);
				AddUnique(GetBdjoDir(), groupChildren);
				AddUnique(GetJarDir(), groupChildren);
				AddUnique(GetBackupDir(), groupChildren);
			}

			// Remaining top-level children go last, except the BDMV, certificate and AACS folders.
			// When NoAacs is false, the certificate folder is added after them.
			foreach (VirtualChild baseChild in Vv.RootDirectory.Children)
			{
				// Root entries are added in directory order. BDMV, certificate and AACS are
				// excluded here; BDMV content has already been added piece by piece above.
				if (baseChild != GetBdmvDir() && baseChild != GetCertificateDir() && baseChild != GetAacsDir())
				{
					AddUnique(baseChild, groupChildren);
				}
			}

			if (!NoAacs)
			{
				AddUnique(GetCertificateDir(), groupChildren);
			}
		}

		/// <summary>
		/// Adds the files of one directory through AddUnique; subdirectories are not descended
		/// into.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AddStreamFiles(VirtualDirectory directory, Collection<VirtualNode> nodes)
		{
			// Sorting by name gives a fixed order. Stream numbers listed in allMultiClipRefs are left
			// out.
			foreach (VirtualChild child in directory.Children.OrderBy(c => c.Name))
			{
				if (child is VirtualFile)
				{
					int streamNumber = Blb.ParsePrefix(child.Name);
					if (!allMultiClipRefs.Contains(streamNumber))
					{
						AddUnique(child, nodes);
					}
				}
			}
		}

		private partial class AacsContentCertificate : AacsPromiser
		{
			/// <summary>
			/// GetByteStream writes format, version and count as byte, byte and ushort, so only
			/// their low 8, 8 and 16 bits reach the output.
			/// </summary>
			private uint format;
			private uint version;
			private uint count;
			private uint firstId;
			private uint secondId;
			/// <summary>
			/// firstHash and secondHash come from PMSN.HTL and FIDN.HTL; optionalHash is null when
			/// MLV.HTL is absent.
			/// </summary>
			private byte[] firstHash;
			private byte[] secondHash;
			private byte[] optionalHash;

			// One layer's certificate: the layer's hashed unit count and size, the disc's total
			// size, and the hashes of the given files.
			[MethodImpl(MethodImplOptions.NoInlining)]
			private AacsContentCertificate(BDCounts counts, uint number, uint layers, byte[] first, byte[] second, byte[] optional) : base(null, 0x800)
			{
				TotalLength = 0x800;
				format = layers;
				version = number;
				// Layer 0 takes the no-dot values and every other number the dot values, while
				// secondId is always the sum. Example: NoDotSectors 5000 and DotSectors 3000 give
				// firstId 5000 for layer 0, 3000 for layer 1, and secondId 8000 for both.
				count = (number == 0) ? counts.NoDotCount : counts.DotCount;
				firstId = (number == 0) ? counts.NoDotSectors : counts.DotSectors;
				secondId = counts.NoDotSectors + counts.DotSectors;
				firstHash = first;
				secondHash = second;
				optionalHash = optional;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static AacsContentCertificate Create(Model model, BDCounts counts, uint number)
			{
				// PMSN.HTL and FIDN.HTL must exist as files in the AACS directory; a missing one
				// leaves its variable null, and ReadAllBytes then fails. Only MLV.HTL may be
				// missing.
				VirtualFile pmsn = model.GetAacsDir().FindChild("PMSN.HTL") as VirtualFile;
				VirtualFile fidn = model.GetAacsDir().FindChild("FIDN.HTL") as VirtualFile;
				VirtualFile mlbc = model.GetCertificateDir().FindChild("MLV.HTL") as VirtualFile;

				byte[] pmsnHash = Model.Hash(pmsn.ReadAllBytes());
				byte[] fidnHash = Model.Hash(fidn.ReadAllBytes());
				byte[] mlbcHash = (mlbc != null) ? Model.Hash(mlbc.ReadAllBytes()) : null;

				// model.BdmvBitrate is what becomes the format field.
				return new AacsContentCertificate(counts, number, model.BdmvBitrate, pmsnHash, fidnHash, mlbcHash);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public override TelleRia.IByteStream GetByteStream(ulong number = 0, ulong? count = null)
			{
				TelleRia.InMemoryStream memoryStream = new TelleRia.InMemoryStream(null, 0, null, true);
				TelleRia.BigWriter cWriter = new TelleRia.BigWriter(memoryStream);

				// The header is built from the narrowed fields, then the hash slots are filled;
				// validation_signature stays unset when there was no MLV.HTL.
				Aacs.content_certificate main = new Aacs.content_certificate((byte)version, (byte)format, (ushort)this.count, firstId, secondId);
				main.binding_nonce_mac = new Aacs.hash_value(firstHash);
				main.signature_offset = new Aacs.hash_value(secondHash);

				if (optionalHash != null)
				{
					main.validation_signature = new Aacs.hash_value(optionalHash);
				}

				main.write(cWriter);

				Aacs.signature_data sdMessage = new Aacs.signature_data();
				sdMessage.write(cWriter);

				//Pad the file to a full unit
				ulong remaining = TotalLength - 88 - 40;
				// remaining starts at TotalLength − 88 − 40. With TotalLength 0x800 (2048) that is
				// 1920, written as 240 eight-byte zeros, so the byte loop does nothing.
				while (remaining >= 8)
				{
					cWriter.WriteUInt64(0);
					remaining -= 8;
				}
				while (remaining > 0)
				{
					cWriter.WriteByte(0);
					remaining--;
				}


				cWriter.Flush();
				// The whole file is rebuilt in memory on every call, then sliced to the requested
				// offset and count.
				return memoryStream.CreateSubStream(number, count);
			}
		}

		private partial class AacsContentCertificate2 : AacsPromiser
		{
			/// <summary>
			/// As in AacsContentCertificate, version, format and count are narrowed when written;
			/// there is no third hash field.
			/// </summary>
			private uint format;
			private uint version;
			private uint count;
			private uint firstId;
			private uint secondId;
			private byte[] firstHash;
			private byte[] secondHash;

			// As AacsContentCertificate, with SHA-256 hashes.
			[MethodImpl(MethodImplOptions.NoInlining)]
			private AacsContentCertificate2(BDCounts counts, uint number, uint layers, byte[] first, byte[] second) : base(null, 0x800)
			{
				TotalLength = 0x800;
				format = layers;
				version = number;
				count = (number == 0) ? counts.NoDotCount : counts.DotCount;
				firstId = (number == 0) ? counts.NoDotSectors : counts.DotSectors;
				secondId = counts.NoDotSectors + counts.DotSectors;
				firstHash = first;
				secondHash = second;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static AacsContentCertificate2 Create(Model model, BDCounts counts, uint number)
			{
				VirtualFile fidn = model.GetAacsDir().FindChild("FIDN.HTL") as VirtualFile;
				VirtualFile mlbc = model.GetCertificateDir().FindChild("MLV.HTL") as VirtualFile;  //Might be null, but no error is thrown for inability to read

				// FIDN.HTL must exist as a file here, and both hashes use Hash2 rather than Hash.
				byte[] fidnHash = Model.Hash2(fidn.ReadAllBytes());
				byte[] mlbcHash = (mlbc != null) ? Model.Hash2(mlbc.ReadAllBytes()) : null;

				// FIDN.HTL's hash becomes firstHash and MLV.HTL's, possibly null, becomes
				// secondHash.
				return new AacsContentCertificate2(counts, number, model.BdmvBitrate, fidnHash, mlbcHash);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public override TelleRia.IByteStream GetByteStream(ulong number = 0, ulong? count = null)
			{
				TelleRia.InMemoryStream memoryStream = new TelleRia.InMemoryStream(null, 0, null, true);
				TelleRia.BigWriter cWriter = new TelleRia.BigWriter(memoryStream);

				Aacs.content_certificate2 ract = new Aacs.content_certificate2((byte)version, (byte)format, (ushort)this.count, firstId, secondId);
				ract.signature_offset = new Aacs.hash_value_256(firstHash);

				ract.write(cWriter);

				//Pad the file to a full unit
				ulong remaining = TotalLength - 160;
				// With TotalLength 2048, the zero block is 2048 − 160 = 1888 bytes, written in one
				// call.
				cWriter.WriteBytes(new byte[remaining]);

				cWriter.Flush();
				return memoryStream.CreateSubStream(number, count);
			}
		}

		private partial class AacsContentHash : AacsPromiser
		{
			/// <summary>
			/// phase selects the segment list; partLengths, deltaLengths and entryValues are
			/// parallel arrays with one slot per segment.
			/// </summary>
			private uint phase;
			private uint startSector;
			private uint[] partLengths;
			private uint[] deltaLengths;
			private int[] entryValues;

			// One entry for each hashed segment of the layer: its sectors, starting at the first
			// segment, and its count of 96-sector units.
			[MethodImpl(MethodImplOptions.NoInlining)]
			private AacsContentHash(BDCounts counts, uint number) : base(null, 0)
			{
				// Layer 0 uses the no-dot segments and every other number the dot segments. An
				// empty list gives startSector 0 and a zero-length file.
				ReadOnlyCollection<VirtualSegment> segments = (number == 0) ? counts.NoDots : counts.Dots;
				phase = number;
				startSector = (segments.Count > 0) ? segments[0].GetDisplayStart() : 0;
				partLengths = new uint[segments.Count];
				deltaLengths = new uint[segments.Count];
				entryValues = new int[segments.Count];
				for (int i = 0; i < segments.Count; i++)
				{
					partLengths[i] = segments[i].GetDisplaySize();
					// Integer division drops any remainder: 960 sectors give 10, 100 give 1, and
					// 50 give 0.
					entryValues[i] = (int)(partLengths[i] / 96);
				}
				// Each segment adds a 12-byte entry, so 3 segments give a Length and TotalLength
				// of 36.
				Length = (uint)(12 * segments.Count);
				TotalLength = Length;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static AacsContentHash Create(Model model, BDCounts counts, uint number)
			{
				return new AacsContentHash(counts, number);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public override TelleRia.IByteStream GetByteStream(ulong number = 0, ulong? count = null)
			{
				TelleRia.InMemoryStream memoryStream = new TelleRia.InMemoryStream(null, 0, TotalLength, true);
				TelleRia.BigWriter cWriter = new TelleRia.BigWriter(memoryStream);

				// currentSector advances by each part's length, so each entry records where its
				// part starts. Example: startSector 1000 with parts of 960 and 480 writes entries
				// at 1000 and 1960.
				uint currentSector = startSector;
				for (int i = 0; i < partLengths.Length; i++)
				{
					uint partLength = partLengths[i];
					uint headerLength = 0;
					// For a nonzero delta, phase 0 uses only the delta length. Other phases use
					// the part minus the delta and record the delta as the header length; a delta
					// larger than the part throws.
					if (deltaLengths[i] != 0) //Delta file
					{
						if (phase == 0)
						{
							partLength = deltaLengths[i];
						}
						else if (partLength >= deltaLengths[i])
						{
							partLength -= deltaLengths[i];
							headerLength = deltaLengths[i];
						}
						else
						{
							throw new ArgumentException("Insufficient delta file size");
						}
					}

					// A part of zero sectors throws, with or without a delta, instead of writing
					// an empty entry.
					if (partLength == 0)
					{
						throw new ArgumentException("Insufficient delta file size");
					}

					Aacs.digest_table table = default(Aacs.digest_table);
					table.sizeOfEntries = headerLength;
					table.sizeOfBlock = currentSector;
					table.numberOfEntries = (uint)entryValues[i];
					table.write(cWriter);
					currentSector += partLength;
				}

				cWriter.Flush();
				return memoryStream.CreateSubStream(number, count);
			}
		}

		private partial class AacsContentRevocation : AacsPromiser
		{
			// A blank list of one unit.
			[MethodImpl(MethodImplOptions.NoInlining)]
			private AacsContentRevocation() : base(null, 0x800)
			{
				TotalLength = 0x800;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static AacsContentRevocation Create()
			{
				return new AacsContentRevocation();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public override TelleRia.IByteStream GetByteStream(ulong number = 0, ulong? count = null)
			{
				// The stream is created with length TotalLength, and nothing is written to it.
				TelleRia.InMemoryStream memoryStream = new TelleRia.InMemoryStream(null, 0, TotalLength);
				return memoryStream.CreateSubStream(number, count);
			}
		}

		private class AacsCpsUnit : AacsPromiser
		{
			/// <summary>
			/// The model's CPS unit count, written as a 16-bit value.
			/// </summary>
			private int entryCount;
			[MethodImpl(MethodImplOptions.NoInlining)]
			private AacsCpsUnit(int number) : base(null, 0x800)
			{
				entryCount = number;
				TotalLength = 0x800;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static AacsCpsUnit Create(Model model)
			{
				return new AacsCpsUnit(model.CpsUnitCount);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public override TelleRia.IByteStream GetByteStream(ulong number = 0, ulong? count = null)
			{
				TelleRia.InMemoryStream memoryStream = new TelleRia.InMemoryStream(null, 0, null, true);
				TelleRia.BigWriter cWriter = new TelleRia.BigWriter(memoryStream);

				// Every field except unit_key_data_start is a fixed constant, so only the entry
				// count differs between models.
				Aacs.cps_unit umd = new Aacs.cps_unit();
				umd.running_season_number = 0x00000001;
				umd.signature_length = 0x101;
				umd.public_key_1_length = 0x100;
				umd.public_key_2_length = 0x84;
				umd.public_key_2_exponent_length = 0x00000001;
				umd.msg_id = 0x00000003;
				umd.public_key_1_crypto_type = 0x00000001;
				umd.unit_key_data_start = (ushort)entryCount;
				umd.write(cWriter);

				//Pad the file to a full unit
				for (int i = 0; i < (0x800 - 26); i++)
				{
					// After the record, 0x800 − 26 = 2022 zero bytes are written one at a time.
					cWriter.WriteByte(0);
				}

				cWriter.Flush();
				return memoryStream.CreateSubStream(number, count);
			}
		}

		private partial class AacsCpsUnitKey : AacsPromiser
		{
			private bool primaryFlag;
			private bool secondaryFlag;
			private uint keyIndex;
			/// <summary>
			/// The phase argument is not passed on; every phase yields a key built from the model
			/// alone.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static AacsCpsUnitKey Create(Model model, int phase)
			{
				return new AacsCpsUnitKey(model);
			}
		}
	}
}
