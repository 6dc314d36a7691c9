/*
 * Prepares a virtual disc volume by resetting file segments, clearing and refilling the promise
 * groups with AACS files, and checking the clip references in playlists. For main movie play items
 * that list several clips, it records the clip references and rejects any clip that appears twice.
 * It also gathers a stream file's extents into one named virtual group, and maps each main clip to
 * the dependent clip paired with it. Two clip files can be placed as overlays on one stream file,
 * with their segments interleaved by sector locations from the clip info. All of these methods
 * read and write shared Model state: Content, Vv, VirtualSourceVolume and the directory fields.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using BlbObjects;
using TelleRia;
using ObmeLio;

namespace BriveVel {
    internal partial class Model {
        /// <summary>
        /// A packet count times this, divided by SectorBytes, gives a sector count; for example 32
        /// packets are 6144 bytes, exactly 3 sectors.
        /// </summary>
        private const ulong SourcePacketBytes = 192;                                    // Size of one source packet in a stream file.
        private const ulong SectorBytes       = 2048;                                   // Size of one sector on the disc.
        /// <summary>
        /// Used as a limit counted from the first LBA of the current source segment when
        /// interleaved clip segments are placed.
        /// </summary>
        private const uint  MaxPieceSectors   = 524256;                                 // Longest stretch of a source segment that one piece may use.

        // Walk the tree and promise the size of every plain file.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void verifyTree(VirtualDirectory virtual_directory) {
            #region Locals
            // Recurses into each subdirectory, so every level of the tree is visited.
            foreach (VirtualChild virtual_child in virtual_directory.Children) {
                // The overlay and stream checks come before the plain VirtualFile check, so if
                // those types derive from VirtualFile they still never reach the reset branch.
                if (virtual_child is VirtualDirectory) {
                    VirtualDirectory virtual_dir = virtual_child as VirtualDirectory;
                    verifyTree(virtual_dir);
                } else if (virtual_child is VirtualOverlayFile) {
                    // Overlay files are virtual files that point to a source file and have some new data overlaid.
                } else if (virtual_child is VirtualStreamFile) {
                    // Stream files (each has a known type) are left as they are.
                } else if (virtual_child is VirtualFile) {
                    VirtualFile virtual_file = virtual_child as VirtualFile;
                    virtual_file.ResetSegments();
                }
            }
            #endregion Locals
        }

        // Setup FilesystemUDFROVirtualVolume structure.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void setupFilesystemUDFROVirtualVolume() {
            #region Locals
            // Everything is cleared before rebuilding, so that a repeated run does not add
            // children twice. The root directory is left as the root group's only child, so the
            // whole tree is laid out.
            Vv.RootGroup.Children.Clear();
            Vv.RootGroup.Children.Add(Vv.RootDirectory);
            // These are the three groups that buildTitleVolume hands to AddAacsFile, so they must
            // be empty before that call.
            GetPromise(AacsPromiser.Group.Start0).Children.Clear();
            GetPromise(AacsPromiser.Group.Start1).Children.Clear();
            GetPromise(AacsPromiser.Group.End).Children.Clear();
            #endregion Locals
        }

        // Build the AACS files and add them to the title volume.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void buildTitleVolume(Model.Strategy strategy) {
            #region Locals
            // A disc without an AACS folder gets none of these files.
            if (NoAacs)
                return;
            // One BDCounts is built from the strategy and shared by every content certificate and
            // content hash, for both layers.
            BDCounts bd_counts = new BDCounts(this, strategy);

            // All first-layer files pass Start0 as both group arguments.
            AddAacsFile(Tr.KeysAacs, AacsContentRevocation.Create(),                         AacsPromiser.Group.Start0, AacsPromiser.Group.Start0);
            AddAacsFile(Tr.MkbRo,    AacsMediaKeyBlockRO.Get(this),                       AacsPromiser.Group.Start0, AacsPromiser.Group.Start0);
            // The read-write media key block is added only to non-UHD discs, while the DH pairing
            // certificate is added only to UHD discs.
            if (!IsUhd) AddAacsFile(Tr.MkbRw, AacsMediaKeyBlockRW.Get(), AacsPromiser.Group.Start0, AacsPromiser.Group.Start0);
            AddAacsFile(Tr.KeysCps,  AacsCpsUnitKey.Create(this, CpsUnitCount), AacsPromiser.Group.Start0, AacsPromiser.Group.Start0);
            AddAacsFile(Tr.CpsUnit,  AacsCpsUnit.Create(this), AacsPromiser.Group.Start0, AacsPromiser.Group.Start0);
            if (IsUhd) AddAacsFile(Tr.DhPairing, AacsDHPairingServerCertificate.Get(), AacsPromiser.Group.Start0, AacsPromiser.Group.Start0);

            // The managed copy file is non-UHD only, and the content certificate type is chosen by
            // IsUhd.
            if (!IsUhd) AddAacsFile(Tr.CertMc,    AacsManagedCopy.Get(this),         AacsPromiser.Group.Start0, AacsPromiser.Group.Start0);
            if (!IsUhd) AddAacsFile(Tr.CertAcsc0, AacsContentCertificate.Create(this, bd_counts, 0), AacsPromiser.Group.Start0, AacsPromiser.Group.Start0);
            else        AddAacsFile(Tr.CertAcsc0, AacsContentCertificate2.Create(this, bd_counts, 0), AacsPromiser.Group.Start0, AacsPromiser.Group.Start0);
            AddAacsFile(Tr.CertApp0, AacsContentHash.Create(this, bd_counts, 0), AacsPromiser.Group.Start0, AacsPromiser.Group.Start0);
            // Second-layer files exist only when the volume has more than one layer; they pass
            // Start1 and End as the groups, and 1 in place of the 0 used for the first-layer
            // files.
            if (Vv.LayerCount > 1) {
                if (!IsUhd) AddAacsFile(Tr.CertAcsc1, AacsContentCertificate.Create(this, bd_counts, 1), AacsPromiser.Group.Start1, AacsPromiser.Group.End);
                else        AddAacsFile(Tr.CertAcsc1, AacsContentCertificate2.Create(this, bd_counts, 1), AacsPromiser.Group.Start1, AacsPromiser.Group.End);
                AddAacsFile(Tr.CertApp1, AacsContentHash.Create(this, bd_counts, 1), AacsPromiser.Group.Start1, AacsPromiser.Group.End);
            }
            #endregion Locals
        }

        // Collect the main movie play items that span several clips and make sure that no clip is used twice.
        [MethodImpl(MethodImplOptions.NoInlining)]
        void setupMissingClips() {
            #region Locals
            // Each entry holds one qualifying play item's C25Id values, in angle order.
            Collection<ReadOnlyCollection<int>> missing_cross_refs = new Collection<ReadOnlyCollection<int>>();
            foreach (KeyValuePair<int,BlbPlaylistFile> item in Content.PlaylistFiles) {
                BlbPlaylistFile playlist_file = item.Value;
                foreach (BlbPlayitem play_item in playlist_file.PlayitemsRO) {
                    // For now skip everything that is not a main movie.
                    if (!IsMainMoviePlayitem(play_item)) continue;

                    // It is only an issue if there is more than one clip.
                    if (play_item.ListOfAngles.Count < 2) continue;

                    Collection<int> crossed_clip_refs = new Collection<int>();
                    foreach (BlbPlayitemClip clip in play_item.ListOfAngles)
                        crossed_clip_refs.Add(clip.C25Id);
                    missing_cross_refs.Add(new ReadOnlyCollection<int>(crossed_clip_refs));
                }
            }

            // Squish all cross-refs into a single collection and make sure that no clips is reused.
            Collection<int> used_clip_refs = new Collection<int>();
            // Example: if the items list clips [3,4] and [5,3], clip 3 is seen a second time and
            // the exception names 3.
            foreach (ReadOnlyCollection<int> crossed_clip_refs in missing_cross_refs) {
                foreach (int crossed_clip_ref in crossed_clip_refs) {
                    if (used_clip_refs.Contains(crossed_clip_ref))
                        throw new ReportableException("Phrase_ClipReferenceMultiplyReferenced", crossed_clip_ref.ToString());
                    used_clip_refs.Add(crossed_clip_ref);
                }
            }
            // Both fields are assigned only after the duplicate check passes, so a failing run
            // leaves their earlier values in place.
            this.multiClipItemClipRefs = new ReadOnlyCollection<ReadOnlyCollection<int>>(missing_cross_refs);
            this.allMultiClipRefs = new ReadOnlyCollection<int>(used_clip_refs);
            #endregion Locals
        }
        /// <summary>
        /// For each clip reference, this finds the clip's stream file and requires a UDF source
        /// with at least two extents. It splits the stream file where the source extents are not
        /// contiguous, then collects the resulting segments into one VirtualGroup. The segments are
        /// ordered by SourceExtentsComparer, and the group is named after all of the clips.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private VirtualGroup aggregateSourceExtents(ReadOnlyCollection<int> clip_refs) {
            #region Locals
            Collection<Dictionary<string,object>> source_extents = new Collection<Dictionary<string, object>>();
            string promised_name = null;
            foreach (int clip_ref in clip_refs) {
                VirtualStreamFile stream_file = null;
                SourceFileUDF     source_file = null;
                string            key;
                // The stream file is looked up in SourceVirtualVolume first when that volume
                // exists, and VirtualSourceVolume is used as the fallback with a different key
                // suffix.
                if (SourceVirtualVolume != null) {
                    key = Blb.ToPrefix(clip_ref, Tr.SourceDirStreamFileKeySuffix);
                    stream_file = SourceVirtualVolume[key] as VirtualStreamFile;
                }
                if (stream_file == null) {
                    key = Blb.ToPrefix(clip_ref, Tr.SourceVirtualDirStreamFileKeySuffix);
                    stream_file = VirtualSourceVolume[key] as VirtualStreamFile;
                }
                if (stream_file != null)
                    source_file = stream_file.target as SourceFileUDF;
                // A missing source file, or one with fewer than two UDF extents, is not extended,
                // so it is rejected.
                if (source_file == null || source_file.UdfChildren.Count < 2)
                    throw new ReportableException("Phrase_ExtendedClipNotExtended", clip_ref.ToString());
                // The first clip sets the name through ClipPromiseName, and each later clip
                // appends ClipPromiseNameAlsoClip.
                if (promised_name == null)
                    promised_name = string.Format(BriveVel.Strings.ClipPromiseName, clip_ref);
                else
                    promised_name += string.Format(BriveVel.Strings.ClipPromiseNameAlsoClip, clip_ref);

                // This sums the run lengths of the extents already walked, so it is the sector
                // offset inside the stream file where the current extent starts.
                uint target_offset_sector  = 0U;                                // Transition from source offset to target offset.
                SourceExtentUDF previous_source_extent = null;
                foreach (SourceExtentUDF source_extent in source_file.UdfChildren) {
                    // Block addresses must rise strictly from one extent to the next; equal or
                    // falling addresses throw.
                    if ((previous_source_extent != null) && (previous_source_extent.BlockAddress >= source_extent.BlockAddress))
                        throw new ReportableException("Phrase_ClipSourceExtentNotMonotonic", clip_ref.ToString());

                    // Example: if the previous extent is at 100 with length 20 and this one is at
                    // 120, the offset grows and no split is made.
                    if ((previous_source_extent != null) && ((previous_source_extent.BlockAddress + previous_source_extent.BlockRunLength) == source_extent.BlockAddress)) {
                        // These are contiguous source extents that can be glued together in one file.
                        target_offset_sector += source_extent.BlockRunLength;
                        continue;
                    }

                    // The first extent splits at offset 0. The segment index recorded is the last
                    // one in vsegs after the split.
                    stream_file.SplitAt((uint)target_offset_sector);
                    // Each entry carries the stream file, the extent's block address and the
                    // segment index for the sort and group steps below.
                    Dictionary<string,object> source_extent_item = new Dictionary<string, object>();
                    source_extent_item.Add("StreamFile",      stream_file);
                    source_extent_item.Add("TargetLocation",  source_extent.BlockAddress);
                    source_extent_item.Add("TargetStreamIdx", stream_file.vsegs.Count - 1);
                    source_extents.Add(source_extent_item);

                    target_offset_sector += source_extent.BlockRunLength;
                    previous_source_extent = source_extent;
                }
            }

            // The ordered sequence is deferred and is enumerated once, by the loop that fills the
            // group.
            IOrderedEnumerable<Dictionary<string,object>> orderedExtents = source_extents.OrderBy(item => item, new SourceExtentsComparer());
            VirtualGroup virtual_group = VirtualGroup.Create(promised_name, Vv);
            foreach (Dictionary<string,object> item in orderedExtents) {
                VirtualStreamFile tgtstream_file = (VirtualStreamFile) item["StreamFile"];
                int               tgtstream_idx  = (int)               item["TargetStreamIdx"];
                virtual_group.Children.Add(tgtstream_file.vsegs[tgtstream_idx]);
            }
            return virtual_group;
            #endregion Locals
        }
        // Validate that the AacsSubpathRef values are consistent for all play_item elements in each
        // subpath of type dependent.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private ReadOnlyDictionary<int,int> createAacsSubpathRefs() {
            // This maps each main clip reference to the dependent clip reference paired with it.
            Dictionary<int,int> aacs_subpath_refs = new Dictionary<int,int>();
            foreach (KeyValuePair<int,BlbPlaylistFile> item in Content.PlaylistFiles) {
                BlbPlaylistFile playlist_file  = item.Value;
                ReadOnlyCollection<BlbSubpath> subpaths = playlist_file.SubpathsRO;
                if (subpaths == null) continue;
                if (subpaths.Count < 1) continue;

                foreach (BlbSubpath subpath in subpaths) {
                    // Only dependent subpaths with as many sub play items as the playlist has play
                    // items are paired, by index.
                    if (subpath.Sp_Type != BlbSubpath.Type.Dependent) continue;
                    if (subpath.SubplayitemsRO.Count != playlist_file.PlayitemsRO.Count) continue;
                    // This is a subpath of type dependent having pairs of play_item-dependent_item.
                    for (int i=0;i<playlist_file.PlayitemsRO.Count;++i) {
                        BlbPlayitem      play_item      = playlist_file.PlayitemsRO[i];
                        BlbSubplayitem dependent_item = subpath.SubplayitemsRO[i];
                        // The first item whose sync id differs from its index ends the check for
                        // this subpath; pairs recorded before it stay.
                        if (dependent_item.GetSyncPlayitemId() != i)
                            break;                                                  // The number of items is the same but the order is different.
                        // Differing clip counts throw, and the message numbers the item from 1.
                        if (play_item.ListOfAngles.Count != dependent_item.GetClips().Count)
                            throw new ReportableException("Phrase_AvChunkIncompatibleCounts", (i + 1).ToString(), playlist_file.Index.ToString());
                        for (int j=0;j<play_item.ListOfAngles.Count;++j) {
                            int        main_ref = play_item.ListOfAngles[j].C25Id;
                            // A clip of the wrong application type ends the check for the
                            // remaining angles of this item.
                            if (Content.ClipInfoFiles[main_ref].ApplicationType() != Blb.ApplicationType.MainMovie) break;      // We can't handle this one.
                            int aacs_ref  = dependent_item.GetClips()[j].C25Id;
                            if (Content.ClipInfoFiles[aacs_ref].ApplicationType() != Blb.ApplicationType.SubDependentView) break;     // We can't handle this one.
                            // Example: after 10 is paired with 20, a later pairing of 10 with 20
                            // is accepted, but a pairing of 10 with 21 throws.
                            if (!aacs_subpath_refs.ContainsKey(main_ref))
                                aacs_subpath_refs[main_ref] = aacs_ref;
                            else if (aacs_subpath_refs[main_ref] != aacs_ref)
                                throw new ReportableException("Phrase_AvChunkClipReferenceDuplicated", aacs_ref.ToString(), main_ref.ToString());
                        }
                    }
                }
            }
            return new ReadOnlyDictionary<int,int>(aacs_subpath_refs);
        }

        // Replace the virtual source file of a clip by an overlay file on top of its backing source file.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private VirtualOverlayFile overlayFile(int clip_ref, VirtualStreamFile source_file) {
            #region Locals
            string                     aacs_key    = Blb.ToPrefix(clip_ref, Tr.SourceVirtualDirStreamFileKeySuffix);
            VirtualSourceFile virtual_aacs_file = VirtualSourceVolume[aacs_key] as VirtualSourceFile;
            if (virtual_aacs_file == null)
                throw new ReportableException("Phrase_ClipClipNotFound", clip_ref.ToString(), source_file.Name, null);
            // A clip that is already an overlay is rejected, so each clip reference can pass
            // through here only once.
            if (virtual_aacs_file is VirtualOverlayFile)
                throw new ReportableException("Phrase_ClipClipCompoundError", clip_ref.ToString());
            // The index is kept so that the overlay replaces the old file at the same position in
            // Children.
            int aacs_file_idx = VirtualSourceVolume.Children.IndexOf(virtual_aacs_file);
            if (aacs_file_idx < 0)
                throw new System.ArgumentException(@"Can't replace an unconnected virtual_source_file.");

            SourceFile org_source_file = virtual_aacs_file.target as SourceFile;
            if (org_source_file == null)
                throw new ArgumentException(@"Failed resolving virtual_source_file's backing file.");

            // The overlay is built on the old file's backing source file, with the given stream
            // file and the old file's volume.
            VirtualOverlayFile overlay_file = VirtualOverlayFile.Create(org_source_file, source_file, virtual_aacs_file.Volume);
            VirtualSourceVolume.Children[aacs_file_idx] = overlay_file;
            return overlay_file;
            #endregion Locals
        }

        // Lay out the segments of an aacs clip and its main clip alternately inside one source stream file.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void setupClipPromises(VirtualStreamFile stream_file, int aacs_clip_ref, int clip_ref) {
            #region Locals
            // Both clips become overlays on the same stream file; this throws if either clip was
            // overlaid before.
            VirtualOverlayFile aacs_file = overlayFile(aacs_clip_ref, stream_file);
            VirtualOverlayFile main_file = overlayFile(clip_ref,      stream_file);
            ReadOnlyCollection<uint> aacs_sourceLocations = Content.ClipInfoFiles[aacs_clip_ref].ExtensionSectorsClipMark();
            if (aacs_sourceLocations == null)
                throw new ReportableException("Phrase_ClipNoSourceLocations", aacs_clip_ref.ToString());
            ReadOnlyCollection<uint> main_sourceLocations = Content.ClipInfoFiles[clip_ref].ExtensionSectorsClipMark();
            if (main_sourceLocations == null)
                throw new ReportableException("Phrase_ClipNoSourceLocations", clip_ref.ToString());
            // The two location lists must have equal counts. Only the first location in each may
            // be 0. Each location must convert to a whole sector, and each sector must lie inside
            // both the stream file and the clip's own file.
            bool are_locations_consistent = aacs_sourceLocations.Count == main_sourceLocations.Count;
            if (are_locations_consistent) {
                for (int i=0;i<aacs_sourceLocations.Count;++i) {
                    uint aacs_loc = aacs_sourceLocations[i];
                    uint  main_loc = main_sourceLocations[i];
                    are_locations_consistent = (i > 0) ? ((aacs_loc != 0) && ( main_loc != 0)) : ((aacs_loc == 0) && ( main_loc == 0));
                    if (!are_locations_consistent)
                        break;
                    // The uint location is widened to ulong before the multiply. Example: 32 gives
                    // 6144/2048 = 3 sectors and converts back to 32; 10 gives 1920/2048 = 0, which
                    // converts back to 0 and fails.
                    ulong aacs_loc_in_sectors = aacs_loc * SourcePacketBytes / SectorBytes;
                    ulong  main_loc_in_sectors =  main_loc * SourcePacketBytes / SectorBytes;
                    are_locations_consistent = (aacs_loc == ((aacs_loc_in_sectors * SectorBytes) / SourcePacketBytes)) &&
                                               ( main_loc == (( main_loc_in_sectors * SectorBytes) / SourcePacketBytes));
                    if (!are_locations_consistent)
                        break;
                    are_locations_consistent = (aacs_loc_in_sectors < stream_file.sizeInLbas) && ( main_loc_in_sectors < stream_file.sizeInLbas) &&
                                               (aacs_loc_in_sectors < aacs_file.sizeInLbas) && ( main_loc_in_sectors < main_file.sizeInLbas);
                    if (!are_locations_consistent)
                        break;
                }
            }
            if (!are_locations_consistent)
                throw new ReportableException("Phrase_ClipAllocationUnitConversion", stream_file.Name);
            // The segments are reset before the splits below.
            aacs_file.ResetSegments();
            main_file.ResetSegments();

            uint     sourceStreamIdx   = 0;         // Absolute position within the source stream file.
            VirtualSegment sourceSegment = null;        // Segment of the source stream file that holds sourceStreamIdx.
            // Every index except the last splits both files at the next location, so segment i
            // runs from location i to location i+1, and the last segment runs to the end of the
            // file.
            for (int i=0;i<aacs_sourceLocations.Count;++i) {
                if ((i + 1) < aacs_sourceLocations.Count) {
                    uint sequenced_aacs_loc = aacs_sourceLocations[i + 1];
                    uint  sequenced_main_loc = main_sourceLocations[i + 1];
                    ulong sequenced_aacs_loc_in_sectors = sequenced_aacs_loc * SourcePacketBytes / SectorBytes;
                    ulong sequenced_main_loc_in_sectors = sequenced_main_loc * SourcePacketBytes / SectorBytes;

                    main_file.SplitAt((uint)sequenced_main_loc_in_sectors);
                    aacs_file.SplitAt((uint)sequenced_aacs_loc_in_sectors);
                }
                VirtualSegment  main_segment = main_file.vsegs[i];
                VirtualSegment aacs_segment = aacs_file.vsegs[i];

                // Look up the source segment again when the position has left the current one. The search only
                // goes forward since it assumes the locations are strictly monotonic.
                if (sourceSegment == null || sourceStreamIdx < sourceSegment.firstLba || sourceStreamIdx >= sourceSegment.firstLba + sourceSegment.extent) {
                    sourceSegment = null;
                    foreach (VirtualSegment source_segment in stream_file.vsegs) {
                        if (sourceStreamIdx < source_segment.firstLba)
                            break;
                        if (sourceStreamIdx < source_segment.firstLba + source_segment.extent) {
                            sourceSegment = source_segment;
                            break;
                        }
                    }
                    if (sourceSegment == null)
                        throw new ReportableException("Phrase_ClipLocationsNotInSource", stream_file.Name, i.ToString(), main_file.Name);
                }

                // This is the end of the main and aacs pair if both are placed at the current
                // position.
                uint dataEndIdx = sourceStreamIdx + main_segment.extent + aacs_segment.extent;
                uint sourceStreamEndIdx = sourceSegment.firstLba + MaxPieceSectors;
                // A pair that would run past the current source segment throws.
                if (dataEndIdx > sourceSegment.firstLba + sourceSegment.extent)
                    throw new ReportableException("Phrase_ClipLocationsNotInSource", stream_file.Name, i.ToString(), aacs_file.Name);
                // A pair that would cross the piece limit splits the stream file at the current
                // position. Placement then continues in the segment at the index that SplitAt
                // returns.
                if (sourceStreamIdx >= sourceStreamEndIdx || dataEndIdx > sourceStreamEndIdx) {
                    sourceSegment = stream_file.vsegs[stream_file.SplitAt(sourceStreamIdx)];
                }

                // The main segment goes first and the aacs segment follows it. Example: starting
                // at 0 with extents 5 and 3, main is placed at 0, aacs at 5, and the next pair
                // starts at 8.
                main_segment.MoveTo(sourceStreamIdx);
                sourceStreamIdx += main_segment.extent;
                aacs_segment.MoveTo(sourceStreamIdx);
                sourceStreamIdx += aacs_segment.extent;
            }
            #endregion Locals
        }

        /// <summary>
        /// Throws unless the clip's entry in VirtualSourceVolume has been replaced by an overlay,
        /// for example by overlayFile.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void checkGuessedOverlayClips(int clip_ref) {
            #region Locals
            string file_name = Blb.ToPrefix(clip_ref, Tr.SourceVirtualDirStreamFileKeySuffix);
            if (!(VirtualSourceVolume[file_name] is VirtualOverlayFile))
                throw new ReportableException("Phrase_ClipHasNoSource", clip_ref.ToString());
            #endregion Locals
        }

        /// <summary>
        /// Replaces Content with a fresh decode of Source using the hash. Values that earlier
        /// methods derived from Content are not recomputed here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void hackContent(HashSHA1 hash) {
            #region Locals
            Content = BlbContent.Decode(Source, hash);
            #endregion Locals
        }

        /// <summary>
        /// Returns false for a null file or for a name that ParsePrefix rejects with a negative
        /// result; otherwise it compares the parsed name to the hash, ignoring case.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool isHashMatch(VirtualFile file, string hash) {
            #region Locals
            if (file == null)
                return false;
            string name;
            if (Blb.ParsePrefix(file.Name, out name) < 0)
                return false;
            if (!String.Equals(name, hash, System.StringComparison.OrdinalIgnoreCase)) {
                return false;
            }
            return true;
            #endregion Locals
        }

        /// <summary>
        /// This either returns true or throws on the first child that does not match; an empty
        /// directory returns true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool isHashMatch(VirtualDirectory directory, string hash) {
            #region Locals
            foreach (VirtualFile file in directory.Children) {
                if (!isHashMatch(file, hash))
                    throw new ReportableException("Phrase_AudioClipUntouchedAacs", directory.Name);
            }
            return true;
            #endregion Locals
        }

        // Create the directory structure of the volume.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void setupDirectories(bool is_extended_mux) {
            #region Locals
            // Five directories are made at the root first, because the BDMV and certificate
            // children below need their parents to exist.
            BdmvDir              = createRootDirectory(Tr.BdmvDirName);
            CertificateDir       = createRootDirectory(Tr.CertificateDirName);
            AacsDirectory        = createRootDirectory(Tr.AacsDirName);
            ExtraDir             = createRootDirectory(Tr.ExtraDirName);
            DiscDir              = createRootDirectory(Tr.DiscDirName);
            PlaylistDir          = createDirectory(Tr.PlaylistDirName, BdmvDir);
            BdmvBackupDir        = createDirectory(Tr.BackupDirName,   BdmvDir);
            StreamDir            = createDirectory(Tr.StreamDirName,   BdmvDir);
            ClipInfoDir          = createDirectory(Tr.ClipInfoDirName, BdmvDir);
            AuxDataDir           = createDirectory(Tr.AuxDataDirName,  BdmvDir);
            CertificateRootEntry = createEntry(Tr.CertificateRootName, CertificateDir);
            CertificateBuEntry   = createEntry(Tr.CertificateBuName,   CertificateDir);
            CertificateBackupDir = createEntry(Tr.BackupDirName,       CertificateDir);
            // The certificate stream directory stays null unless extended mux is requested.
            CertificateStreamDir = null;
            if (is_extended_mux)
                CertificateStreamDir = createDirectory(Tr.StreamDirName, CertificateDir);
            VolumeDataDir        = createDirectory(Tr.VolumeDataDirName, Vv.RootDirectory);
            // MirrorDir is not assigned here, so it must already be set before this call.
            MirrorAuxDataDir     = createEntry(Tr.AuxDataDirName, MirrorDir);
            VolumeMetaDir        = createDirectory(Tr.VolumeMetaDirName, Vv.RootDirectory);
            TopLevelDir          = createDirectory(Tr.TopLevelDirName, Vv.RootDirectory);
            #endregion Locals
        }

    }
}
