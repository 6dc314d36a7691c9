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
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void BuildFileSystem(bool option)
		{
			// This must run before anything else here is looked up.
			NxPNnLUUUIs(option);
			VirtualFile cdromLibFile = BQ0NaXaR0dd().RBZNVVBYCbb("CDROM.lib") as VirtualFile;
			// Both files must already be present under BQ0NaXaR0dd before children are set,
			// because they are added as children and mirrored later.
			if (cdromLibFile == null)
			{
				throw new ReportableException("CDROM.lib was not found. iTeleVideo is required for this installation.");
			}

			VirtualFile ncoBinFile = BQ0NaXaR0dd().RBZNVVBYCbb("NCO.BIN") as VirtualFile;
			if (ncoBinFile == null)
			{
				throw new ReportableException("NCO.bin was not found. iTeleVideo is required for this installation.");
			}

			Collection<VirtualChild> children = new Collection<VirtualChild>();
			children.Add(cdromLibFile);
			children.Add(ncoBinFile);

			children.Add(zlBNa5dLKMa());
			children.Add(IxQNaR2kSTZ());
			children.Add(rj5NaBPJfL8());

			children.Add(MkZNab1tpTK());
			children.Add(oO6Na7ZGZeO());
			children.Add(WYvNajjx5aM());
			children.Add(m1aNANAUOXn());
			children.Add(OtLNA1RrtOq());

			// The two library files and the eight directories are placed under BQ0NaXaR0dd in this
			// order.
			KtyNn9qhGZt(BQ0NaXaR0dd(), children);
			biiNnUpyh3P(zlBNa5dLKMa(), "VIDEO_TS");
			biiNnUpyh3P(IxQNaR2kSTZ(), "ADV_OBJ");
			if (DnYNa00HEDE() != null)
			{
				xjiNncGqq89(true);
				biiNnUpyh3P(DnYNa00HEDE(), "BDMV\\STREAM");
			}

			foreach (VirtualChild baseChild in rj5NaBPJfL8().RSiNV81Bu5i())
			{
				VirtualFile baseFile = baseChild as VirtualFile;
				VirtualDirectory baseDirectory = baseChild as VirtualDirectory;
				if (baseFile != null)
				{
					// Only files accepted as backup files may sit directly in this directory, and
					// every one of their extents must have a sector count divisible by 3. The
					// reported index is one-based.
					if (!BALNnMMBDx1(baseFile, "BDMV\\BACKUP"))
					{
						throw new ReportableException("A non-backup file was placed in the backup directory.");
					}
					for (int j = 0; j < baseFile.vsegs.Count; j++)
					{
						if ((baseFile.vsegs[j].GetDisplaySize() % 3) != 0)
						{
							throw new ReportableException("Expected a file sector count divisible by 3.", baseFile.Name, (j + 1).ToString());
						}
					}
				}
				else if (baseDirectory != null)
				{
					// The only directory allowed here is the one DnYNa00HEDE returns.
					if (baseDirectory != DnYNa00HEDE())
					{
						throw new ReportableException("A directory other than BDMV\\BACKUP was placed in the backup directory.", baseDirectory.NIINxkwJZ0t());
					}
				}
			}

			H60NnCdfYvf();

			if (DnYNa00HEDE() != null)
			{
				// Every stream in DnYNa00HEDE must appear as a key in clipPairs. A stream missing
				// from the keys means there is no angle partner for it.
				ReadOnlyDictionary<int, int> clipPairs = k9aNnfBlWsc();
				VirtualDirectoryChildren streamChildren = DnYNa00HEDE().RSiNV81Bu5i();
				for (int i = 0; i < streamChildren.Count; i++)
				{
					VirtualSourceFile oldStream = streamChildren[i] as VirtualSourceFile;

					// The source must resolve to exactly one SourceFile, or the build stops.
					global::ObmeLio.SourceFile source = juCNnQRHfMe().qEHN9itbmYe(oldStream.eQ3NK7eXK0m(), oldStream.esONKbommMS()) as global::ObmeLio.SourceFile;
					if (source == null)
                    {
						throw new Exception("Unique source file not found.");
                    }

					VirtualStreamFile newStream = VirtualStreamFile.lrxNVJP6W10(source, VirtualStreamFile.StreamFileType.Stereo, oldStream.KRiNxoJjZEl());
					// The stream is swapped in place at the same index, so the loop count does not
					// change.
					streamChildren[i] = newStream;

					int newStreamNumber = Blb.oujNkW2KPfQ(newStream.Name);
					if (!clipPairs.ContainsKey(newStreamNumber))
					{
						throw new ReportableException("No matching angle stream was provided for a mutli-angle clip.  This file likely appears twice.", newStream.Name);
					}
					int clipPairStreamNumber = clipPairs[newStreamNumber];
					mLPNnYAMldq(newStream, newStreamNumber, clipPairStreamNumber);
				}

				// This runs once for each key and again for each paired value, so a stream number
				// that appears on both sides is passed twice.
				foreach (KeyValuePair<int, int> kvp in clipPairs)
				{
					int angleStreamNumber = kvp.Key;
					DQlNnW1IEPM(angleStreamNumber);
					int mpStreamNumber = kvp.Value;
					DQlNnW1IEPM(mpStreamNumber);
				}
			}

			{
				VirtualDirectoryChildren streamChildren = rj5NaBPJfL8().RSiNV81Bu5i();
				for (int i = 0; i < streamChildren.Count; i++)
				{
					VirtualSourceFile oldStream = streamChildren[i] as VirtualSourceFile;
					// Overlay files and directories are left as they are. Only plain source files
					// become stream files.
					if (oldStream != null && !(oldStream is VirtualOverlayFile))
					{
						global::ObmeLio.SourceFile source = juCNnQRHfMe().qEHN9itbmYe(oldStream.eQ3NK7eXK0m(), oldStream.esONKbommMS()) as global::ObmeLio.SourceFile;
						if (source == null)
						{
							throw new Exception("Unique source file not found.");
						}

						int streamNumber = Blb.oujNkW2KPfQ(source.dUON95nlmKY());
						// Stream numbers listed in eXBNPr1jdVp get Mono. All others get Stereo.
						VirtualStreamFile.StreamFileType type = (eXBNPr1jdVp.Contains(streamNumber)) ? VirtualStreamFile.StreamFileType.Mono : VirtualStreamFile.StreamFileType.Stereo;

						VirtualStreamFile newStream = VirtualStreamFile.lrxNVJP6W10(source, type, oldStream.KRiNxoJjZEl());
						newStream.PNkNKtqJSpT();
						streamChildren[i] = newStream;
					}
				}

				// Every file under rj5NaBPJfL8 must have a renamed counterpart under ADV_OBJ, and
				// the next loop checks the reverse. Together they require a one-to-one match
				// between the two sets.
				foreach (VirtualChild child in rj5NaBPJfL8().RSiNV81Bu5i())
				{
					if (child is VirtualFile)
					{
						string archiveNewName = Blb.NxoNkebWmfm(child.Name, "ADV_OBJ");
						if (!(IxQNaR2kSTZ().RBZNVVBYCbb(archiveNewName) is VirtualFile))
						{
							throw new ReportableException("A BDMV-archived file was left out of BDMV", archiveNewName, child.Name);
						}
					}
				}

				// The foreach casts each child to VirtualFile, so a directory in this collection
				// throws an InvalidCastException.
				foreach (VirtualFile archiveFile in IxQNaR2kSTZ().RSiNV81Bu5i())
				{
					if (archiveFile != null)
					{
						string bdmvNewName = Blb.NxoNkebWmfm(archiveFile.Name, "BDMV\\BACKUP");
						if (!(rj5NaBPJfL8().RBZNVVBYCbb(bdmvNewName) is VirtualFile))
						{
							throw new ReportableException("A backedup BDMV file was not in BDMV", bdmvNewName, archiveFile.Name);
						}
					}
				}

				MirrorFile(cdromLibFile, OtLNA1RrtOq());
				MirrorFile(ncoBinFile, OtLNA1RrtOq());

				MirrorDirectory(zlBNa5dLKMa(), OVfNAKHvjRc());
				MirrorDirectory(IxQNaR2kSTZ(), MquNAxRs8mR());
				MirrorDirectory(oO6Na7ZGZeO(), Bn0NA26rx8w());
				// bhtNAnf74qd gets an empty child list before the WYvNajjx5aM contents are
				// mirrored into it.
				if (bhtNAnf74qd() != null)
				{
					KtyNn9qhGZt(bhtNAnf74qd(), new Collection<VirtualChild>());
				}

				if (bhtNAnf74qd() != null)
				{
					MirrorDirectory(WYvNajjx5aM(), bhtNAnf74qd());
				}
				// A missing MLV.HTL is created as a promise file in the bhtNAnf74qd step. An
				// existing entry that is not a file is rejected.
				VirtualChild htlFile = iLWNAPfIY0G().RBZNVVBYCbb("MLV.HTL");
				if (htlFile == null)
				{
					htlFile = VirtualPromiseFile.CreateIn("MLV.HTL", iLWNAPfIY0G(), new BDCertificateDataPromiser());
				}
				else if (!(htlFile is VirtualFile))
				{
					throw new ReportableException("Misplaced MLV.HTL detected.");
				}

				// MLV.HTL must exist before this point so that it is mirrored along with the rest.
				MirrorDirectory(iLWNAPfIY0G(), jloNAOyYdAm());

				Collection<VirtualChild> aacsChildren = new Collection<VirtualChild>();
				aacsChildren.Add(XZJNACcMLVa());
				// After this call, YWCNAEdrPEF holds XZJNACcMLVa as its only child.
				KtyNn9qhGZt(YWCNAEdrPEF(), aacsChildren);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private VirtualMirrorFile MirrorFile(VirtualFile file, VirtualDirectory target)
		{
			return VirtualMirrorFile.A5bNKTakJKM(file, file.Name, target);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void MirrorDirectory(VirtualDirectory source, VirtualDirectory target)
		{
			VirtualVolume volume = target.KRiNxoJjZEl();

			foreach (VirtualChild child in source.Children)
			{
				// Skipping target stops it from being mirrored into itself when it lies inside
				// source.
				if (child is VirtualDirectory && child as VirtualDirectory != target)
				{
					// An existing directory of the same name under target is reused rather than
					// created again.
					VirtualChild newDirectoryExisting = volume.XqvNxq2KdJM(target.Path, child.Name);
					if (newDirectoryExisting == null)
					{
						newDirectoryExisting = VirtualDirectory.sMgNVK5rcTG(child.Name, target);
					}
					MirrorDirectory(child as VirtualDirectory, newDirectoryExisting as VirtualDirectory);
				}
				else if (child is VirtualFile)
				{
					VirtualMirrorFile.A5bNKTakJKM(child as VirtualFile, child.Name, target);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ArrangeGroups(ReadOnlyCollection<VirtualNode> nodes = null)
		{
			VirtualGroupChildren groupChildren = Vv.l3QNmFCioDL().EDcNVdquZqB();
			// When kDANnwiMFlA is true, none of the three fixed groups or the layer placements are
			// added.
			if (!kDANnwiMFlA())
			{
				VirtualGroup start0 = VirtualGroup.RwkNVUnU5wf(AacsPromiser.DVSN3IIthuh(AacsPromiser.Group.Start0), Vv);
				VirtualGroup start1 = VirtualGroup.RwkNVUnU5wf(AacsPromiser.DVSN3IIthuh(AacsPromiser.Group.Start1), Vv);
				VirtualGroup end = VirtualGroup.RwkNVUnU5wf(AacsPromiser.DVSN3IIthuh(AacsPromiser.Group.End), Vv);
				start0.i9eNVR8NDFK(VirtualVolume.PlacementRequest.Layer0Start);
				start1.i9eNVR8NDFK(VirtualVolume.PlacementRequest.Layer1Start);
				end.i9eNVR8NDFK(VirtualVolume.PlacementRequest.Layer1End);
				// The three placement groups go at indexes 0 to 2, ahead of any groups already in
				// the list.
				groupChildren.Insert(0, start0);
				groupChildren.Insert(1, start1);
				groupChildren.Insert(2, end);

				VirtualFile cdromLibFile = BQ0NaXaR0dd().RBZNVVBYCbb("CDROM.lib") as VirtualFile;
				VirtualFile ncoBinFile = BQ0NaXaR0dd().RBZNVVBYCbb("NCO.BIN") as VirtualFile;

				LvlNn8K7XBu(cdromLibFile, groupChildren);
				LvlNn8K7XBu(ncoBinFile, groupChildren);
				ulsNn2ssr9o(zlBNa5dLKMa(), groupChildren);
				ulsNn2ssr9o(IxQNaR2kSTZ(), groupChildren);
				LvlNn8K7XBu(MkZNab1tpTK(), groupChildren);
				LvlNn8K7XBu(m1aNANAUOXn(), groupChildren);

				foreach (ReadOnlyCollection<int> subpathsClips in CX4NP9Y6xy3)
				{
					LvlNn8K7XBu(eqINneyIlrj(subpathsClips), groupChildren);
				}

				// Files from DnYNa00HEDE are added only when teBNn4FXd6a returns true.
				if (teBNn4FXd6a())
				{
					AddStreamFiles(DnYNa00HEDE(), groupChildren);
				}

				AddStreamFiles(rj5NaBPJfL8(), groupChildren);
				LvlNn8K7XBu(oO6Na7ZGZeO(), groupChildren);
				LvlNn8K7XBu(WYvNajjx5aM(), groupChildren);
				LvlNn8K7XBu(OtLNA1RrtOq(), groupChildren);
			}

			// Remaining top-level children go last. BQ0NaXaR0dd and YWCNAEdrPEF are skipped, and
			// iLWNAPfIY0G is skipped here and then added after them when kDANnwiMFlA is false.
			foreach (VirtualChild baseChild in Vv.ITaNm39Yw0A().RSiNV81Bu5i())
			{
				if (baseChild != BQ0NaXaR0dd() && baseChild != iLWNAPfIY0G() && baseChild != YWCNAEdrPEF())
				{
					LvlNn8K7XBu(baseChild, groupChildren);
				}
			}

			if (!kDANnwiMFlA())
			{
				LvlNn8K7XBu(iLWNAPfIY0G(), groupChildren);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AddStreamFiles(VirtualDirectory directory, Collection<VirtualNode> nodes)
		{
			// Sorting by name gives a fixed order. Stream numbers listed in eXBNPr1jdVp are left
			// out.
			foreach (VirtualChild child in directory.Children.OrderBy(c => c.Name))
			{
				if (child is VirtualFile)
				{
					int streamNumber = Blb.oujNkW2KPfQ(child.Name);
					if (!eXBNPr1jdVp.Contains(streamNumber))
					{
						LvlNn8K7XBu(child, nodes);
					}
				}
			}
		}

		private partial class AacsContentCertificate : AacsPromiser
		{
			private uint format;
			private uint version;
			private uint count;
			private uint firstId;
			private uint secondId;
			private byte[] firstHash;
			private byte[] secondHash;
			private byte[] optionalHash;

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static AacsContentCertificate Create(Model model, BDCounts counts, uint number)
			{
				VirtualFile pmsn = model.YWCNAEdrPEF().RBZNVVBYCbb("PMSN.HTL") as VirtualFile;
				VirtualFile fidn = model.YWCNAEdrPEF().RBZNVVBYCbb("FIDN.HTL") as VirtualFile;
				VirtualFile mlbc = model.iLWNAPfIY0G().RBZNVVBYCbb("MLV.HTL") as VirtualFile;

				byte[] pmsnHash = Model.ihKNnVW7DVL(pmsn.S7TZ3drrVrL());
				byte[] fidnHash = Model.ihKNnVW7DVL(fidn.S7TZ3drrVrL());
				// The third hash is null when MLV.HTL is absent, and serialization then leaves
				// that field unset.
				byte[] mlbcHash = (mlbc != null) ? Model.ihKNnVW7DVL(mlbc.S7TZ3drrVrL()) : null;

				return new AacsContentCertificate(counts, number, model.BdmvBitrate, pmsnHash, fidnHash, mlbcHash);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public override TelleRia.IByteStream ggUZ34SdZCf(ulong number = 0, ulong? count = null)
			{
				TelleRia.InMemoryStream memoryStream = new TelleRia.InMemoryStream(null, 0, null, true);
				TelleRia.BigWriter cWriter = new TelleRia.BigWriter(memoryStream);

				Aacs.content_certificate main = new Aacs.content_certificate((byte)version, (byte)format, (ushort)this.count, firstId, secondId);
				main.QEXNWAGkhaQ = new Aacs.hash_value(firstHash);
				main.ddbNWHAeTT1 = new Aacs.hash_value(secondHash);

				if (optionalHash != null)
				{
					main.EFnNWPtlXw5 = new Aacs.hash_value(optionalHash);
				}

				main.U6fNWKhqTcC(cWriter);

				Aacs.signature_data sdMessage = new Aacs.signature_data();
				sdMessage.ngSNWLeB6PS(cWriter);

				//Pad the file to a full unit
				ulong remaining = base.C9NZ3pGudeC() - 88 - 40;
				// Zeros are written eight bytes at a time, then any remainder below 8 is written
				// one byte at a time, so the total exactly matches remaining.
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
				return memoryStream.CreateSubStream(number, count);
			}
		}

		private partial class AacsContentCertificate2 : AacsPromiser
		{
			private uint format;
			private uint version;
			private uint count;
			private uint firstId;
			private uint secondId;
			private byte[] firstHash;
			private byte[] secondHash;

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static AacsContentCertificate2 Create(Model model, BDCounts counts, uint number)
			{
				VirtualFile fidn = model.YWCNAEdrPEF().RBZNVVBYCbb("FIDN.HTL") as VirtualFile;
				// A null mlbc is allowed and leads to a null hash.
				VirtualFile mlbc = model.iLWNAPfIY0G().RBZNVVBYCbb("MLV.HTL") as VirtualFile;  //Might be null, but no error is thrown for inability to read

				byte[] fidnHash = Model.Qw6Nnt4T6Fp(fidn.S7TZ3drrVrL());
				byte[] mlbcHash = (mlbc != null) ? Model.Qw6Nnt4T6Fp(mlbc.S7TZ3drrVrL()) : null;

				return new AacsContentCertificate2(counts, number, model.BdmvBitrate, fidnHash, mlbcHash);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public override TelleRia.IByteStream ggUZ34SdZCf(ulong number = 0, ulong? count = null)
			{
				TelleRia.InMemoryStream memoryStream = new TelleRia.InMemoryStream(null, 0, null, true);
				TelleRia.BigWriter cWriter = new TelleRia.BigWriter(memoryStream);

				Aacs.content_certificate2 ract = new Aacs.content_certificate2((byte)version, (byte)format, (ushort)this.count, firstId, secondId);
				ract.SVfNWM51WTl = new Aacs.hash_value_256(firstHash);

				ract.UW9NWOevbww(cWriter);

				//Pad the file to a full unit
				ulong remaining = base.C9NZ3pGudeC() - 160;
				cWriter.WriteBytes(new byte[remaining]);

				cWriter.Flush();
				return memoryStream.CreateSubStream(number, count);
			}
		}

		private partial class AacsContentHash : AacsPromiser
		{
			private uint phase;
			private uint startSector;
			private uint[] partLengths;
			private uint[] deltaLengths;
			private int[] entryValues;

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static AacsContentHash Create(Model model, BDCounts counts, uint number)
			{
				return new AacsContentHash(counts, number);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public override TelleRia.IByteStream ggUZ34SdZCf(ulong number = 0, ulong? count = null)
			{
				TelleRia.InMemoryStream memoryStream = new TelleRia.InMemoryStream(null, 0, C9NZ3pGudeC(), true);
				TelleRia.BigWriter cWriter = new TelleRia.BigWriter(memoryStream);

				uint currentSector = startSector;
				for (int i = 0; i < partLengths.Length; i++)
				{
					uint partLength = partLengths[i];
					uint headerLength = 0;
					// A non-zero delta length changes how this part is counted. In phase 0 only
					// the delta length counts. In later phases the delta length becomes the header
					// and is taken out of the part. For example, part 100 with delta 10 gives
					// header 10 and part 90.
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

					// This rejects a zero part from either branch, including a zero part length
					// with no delta.
					if (partLength == 0)
					{
						throw new ArgumentException("Insufficient delta file size");
					}

					Aacs.digest_table table = default(Aacs.digest_table);
					table.pc8NWSFprIe = headerLength;
					table.VI5NWXdNCdC = currentSector;
					table.fyaNWyqHFaZ = (uint)entryValues[i];
					table.rVxNWdOOZrC(cWriter);
					// Each entry starts where the previous part ended. For example, starting at
					// sector 50 with parts 90 and 40, entries start at 50 and 140.
					currentSector += partLength;
				}

				cWriter.Flush();
				return memoryStream.CreateSubStream(number, count);
			}
		}

		private partial class AacsContentRevocation : AacsPromiser
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static AacsContentRevocation Create()
			{
				return new AacsContentRevocation();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public override TelleRia.IByteStream ggUZ34SdZCf(ulong number = 0, ulong? count = null)
			{
				TelleRia.InMemoryStream memoryStream = new TelleRia.InMemoryStream(null, 0, C9NZ3pGudeC());
				return memoryStream.CreateSubStream(number, count);
			}
		}

		private class AacsCpsUnit : AacsPromiser
		{
			private int entryCount;
			[MethodImpl(MethodImplOptions.NoInlining)]
			private AacsCpsUnit(int number) : base(null, 0)
			{
				entryCount = number;
				AXAN3Lokav2(0x800);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static AacsCpsUnit Create(Model model)
			{
				return new AacsCpsUnit(model.f4RNaUT4tRP().RxVNkQ2Nf4e().SWxNHvhJfYc().Count);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public override TelleRia.IByteStream ggUZ34SdZCf(ulong number = 0, ulong? count = null)
			{
				TelleRia.InMemoryStream memoryStream = new TelleRia.InMemoryStream(null, 0, null, true);
				TelleRia.BigWriter cWriter = new TelleRia.BigWriter(memoryStream);

				Aacs.cps_unit umd = new Aacs.cps_unit();
				umd.VkZNWQsjDEa = 0x00000001;
				umd.afiNWlklPv8 = 0x101;
				umd.W69NWRUeVcj = 0x100;
				umd.scGNWsAUrfj = 0x84;
				umd.NYENWB4mmVX = 0x00000001;
				umd.TBLNWgGTwFL = 0x00000003;
				umd.PodNW0iPCKA = 0x00000001;
				umd.zvONWib0RY3 = (ushort)entryCount;
				umd.LMgNW5ft1RN(cWriter);

				//Pad the file to a full unit
				for (int i = 0; i < (0x800 - 26); i++)
				{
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
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static AacsCpsUnitKey Create(Model model, int phase)
			{
				return new AacsCpsUnitKey(model);
			}
		}
	}
}
