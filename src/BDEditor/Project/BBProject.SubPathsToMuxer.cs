/*
 * Converts an editor playlist's sub-paths into the muxer's MPLS playlist structures, records
 * per-clip static HDR metadata read from a mes file, and checks one play item against several
 * disc-format limits, reporting each breach through a log callback. fillPlayListsSubPathsToMuxer
 * builds sub-paths and sub-play items from the editor model. It reads the already-built main play
 * items for timing, and for interactive-menu sub-paths it calls correctSTNForSubPathType3 to point
 * IG stream entries at added sub-clip entries. It also flags seamless clips in the MuxerProject
 * and edits the previous clip's clip info, so those clips and clip infos should already be in the
 * project. addStaticMetadataHevc uses metaExists to avoid storing an identical entry twice, and
 * checkBDSpecLimitationsForPlayItem runs four independent checks, each logging and moving on if it
 * throws.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel.Design;

using Muxer;
using Muxer.Project;
using Muxer.ClipInfo;
using Muxer.Playlist;
using Muxer.TransportStream;

using BDEditor.Project.PlayLists;
using BDEditor.Project.STNTable;
using BDEditor.Constants;
using System.Management;


namespace BDEditor.Project
{
	/// <summary>
	/// Summary description for Project.
	/// </summary>
	public partial class BBProject
	{
		#region extra functions

		/// <summary>
		/// Returns true when smetas holds an entry equal to meta in every compared field: clip id,
		/// dynamic range type, all three primaries in x and y, white point, both mastering
		/// luminances, MaxCLL and MaxFALL. Any other fields of the entries are ignored.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private bool metaExists(StaticMetadataEntry[] smetas,StaticMetadataEntry meta)
		{
			// Null or empty input counts as "not present", so the caller goes on to append.
			if(smetas == null)
				return false;
			if(smetas.Length == 0)
				return false;

			for(int x = 0;x<smetas.Length;x++)
			{
			
				// Indexes 0 to 2 of both primaries arrays are read on both sides, so every entry
				// compared must carry arrays of at least three elements.
				if( smetas[x].clipBDID  == meta.clipBDID &&
					smetas[x].dynamic_range_type_ref == meta.dynamic_range_type_ref &&
					smetas[x].display_primaries_x[0] == meta.display_primaries_x[0] &&
					smetas[x].display_primaries_x[1] == meta.display_primaries_x[1] &&
					smetas[x].display_primaries_x[2] == meta.display_primaries_x[2] &&
					smetas[x].display_primaries_y[0] == meta.display_primaries_y[0] &&
					smetas[x].display_primaries_y[1] == meta.display_primaries_y[1] &&
					smetas[x].display_primaries_y[2] == meta.display_primaries_y[2] &&
					smetas[x].white_point_x == meta.white_point_x &&
					smetas[x].white_point_y == meta.white_point_y &&
					smetas[x].max_display_mastering_luminance == meta.max_display_mastering_luminance &&
					smetas[x].min_display_mastering_luminance == meta.min_display_mastering_luminance &&
					smetas[x].MaxCLL == meta.MaxCLL &&
					smetas[x].MaxFALL == meta.MaxFALL)
					return true;
			}
			return false;
	
		}

		// this function will get information stored in mes files for HEVC chanals. It supports HDR10+ muxing as well
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private int addStaticMetadataHevc(MoviePlayListFileMPLS mPList,MesReader mReader, int clipBDID)
		{
			//audit
			int _aud = 10;
			//audit
			try
			{
				// Creates any missing extension and static-metadata containers on the playlist,
				// builds one entry for clipBDID from the reader, and appends it unless an
				// identical one is stored. Returns 0 when the entry was handled (appended or
				// already present) and 20 if any step threw; the other values given to _aud are
				// overwritten before the return. Containers created before a failure stay on the
				// playlist.
				if (mPList.ExtensionData == null)
				{
					mPList.ExtensionData = new MoviePlayListFileMPLSExtensionData();
                    //audit
                    _aud = 11;
                    //audit
					//create extension data
				}
				if (mPList.ExtensionData.staticMetadata == null)
				{
					mPList.ExtensionData.staticMetadata = new StaticMetadata();
					// An empty array rather than null, so the resize below can append to it
					// directly.
					mPList.ExtensionData.staticMetadata.entries = new StaticMetadataEntry[0];
                    //audit
                    _aud = 12;
                    //audit
				}

				// Array.Resize produces a new array, so after growing this local reference it has
				// to be written back to staticMetadata.
				StaticMetadataEntry[] entries = mPList.ExtensionData.staticMetadata.entries;

				StaticMetadataEntry entry = new StaticMetadataEntry();
				entry.clipBDID = clipBDID;
                //audit
                _aud = 14;
                //audit
				int gamma = mReader.GetInt("MEINFOVIDEO/GammaForEnc");
				
				// Gamma 16 gives type 1, and gamma 1 or 14 gives type 0; any other value leaves
				// the type the new entry was constructed with.
				if (gamma == 16)
				{
					entry.dynamic_range_type_ref = 1;
				}
				if (gamma == 1 || gamma == 14)
				{
					entry.dynamic_range_type_ref = 0;
				}
                //audit
                _aud = 15;
                //audit
				if (mReader.Exists("MasteringDisplayInfo/Exists") && mReader.GetInt("MasteringDisplayInfo/Exists") == 1)
				{
					// Mastering display values are read only when the Exists key is present and
					// equal to 1; otherwise the entry keeps its constructed values, and those
					// still take part in the duplicate test.
					entry.display_primaries_x[0] = (uint)mReader.GetInt("MasteringDisplayInfo/DisplayPrimariesX0");
					entry.display_primaries_y[0] = (uint)mReader.GetInt("MasteringDisplayInfo/DisplayPrimariesY0");
					entry.display_primaries_x[1] = (uint)mReader.GetInt("MasteringDisplayInfo/DisplayPrimariesX1");
					entry.display_primaries_y[1] = (uint)mReader.GetInt("MasteringDisplayInfo/DisplayPrimariesY1");
					entry.display_primaries_x[2] = (uint)mReader.GetInt("MasteringDisplayInfo/DisplayPrimariesX2");
					entry.display_primaries_y[2] = (uint)mReader.GetInt("MasteringDisplayInfo/DisplayPrimariesY2");
					entry.white_point_x = (uint)mReader.GetInt("MasteringDisplayInfo/WhitePointX");
					entry.white_point_y = (uint)mReader.GetInt("MasteringDisplayInfo/WhitePointY");
					entry.max_display_mastering_luminance = (uint)mReader.GetInt("MasteringDisplayInfo/MaxDisplayMasteringLuminance");
					entry.min_display_mastering_luminance = (uint)mReader.GetInt("MasteringDisplayInfo/MinDisplayMasteringLuminance");
                }

				// MaxCLL and MaxFALL are read only for entries typed 1 above, so a gamma 1 or 14
				// clip never carries them even when the file has them.
				if (entry.dynamic_range_type_ref == 1 && mReader.Exists("MasteringDisplayInfo/MaxCLL/Exists") && mReader.GetInt("MasteringDisplayInfo/MaxCLL/Exists") == 1)
				{
					entry.MaxCLL = (uint)mReader.GetInt("MasteringDisplayInfo/MaxCLL/MaxCLL");
					entry.MaxFALL = (uint)mReader.GetInt("MasteringDisplayInfo/MaxCLL/MaxFALL");
				}

				// clipBDID is part of the comparison, so entries of different clips are never
				// merged; only a repeat for the same clip with identical values is skipped.
				if (!metaExists(entries, entry))
				{
					// Example: with two stored entries the array grows to three and the new entry
					// lands at index 2.
					Array.Resize(ref entries, entries.Length + 1);
					entries[entries.Length - 1] = entry;
					mPList.ExtensionData.staticMetadata.entries = entries;
				}
				//audit
				_aud = 0;
				//audit
			}
			catch
			{
				//audit
				_aud = 20;
				//audit
			}
			// Only 0 or 20 can reach this point.
			return _aud;

		}

		/// <summary>
		/// This function will check if stn table present and if stn table contain Loop_IG_stream
		/// Loop_IG_stream contain Rom_info that keep current PlaylistItem model of controlling IG
		/// presentation for type 2  Subpath.Because of this data must be updated it's necessary
		/// to delete this data by index if subpath have type 4
		/// </summary>
		/// <param name="muxPItems">Array of PlaylistItems were source for clip</param>
		/// <param name="subPathID">Number of subpath 0-cut2</param>
		/// <param name="clipID"></param>
		/// <returns></returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private bool correctSTNForSubPathType3(MoviePlayListFileMPLSPlayListPlayItem[] muxPItems, int subPathID, int clipID, int refToSubClipEntruID_toSet)
		{
			// Sets ref_to_subClip_entry_id on matching IG stream entries across all given play
			// items; result turns true once any entry changes and stays false for null input or
			// when nothing matches.
			bool result = false;
			if (muxPItems == null)
				return result;

			for (int p = 0; p < muxPItems.Length; p++)
			{
				// Play items without an STN table or IG loop are skipped rather than failing.
				if(muxPItems[p].STN_table != null && muxPItems[p].STN_table.Loop_IG_stream != null)
				{
					for(int PID = 0; PID < muxPItems[p].STN_table.Loop_IG_stream.Length; PID++)
					{
						// An entry matches only if it refers to subPathID, is of type set2, its
						// sub-clip PID passes IsInteractive, and its ClipID equals clipID; every
						// matching entry in every play item is updated, not just the first.
						if(muxPItems[p].STN_table.Loop_IG_stream[PID] != null && 
							muxPItems[p].STN_table.Loop_IG_stream[PID].stream_entry.ref_to_SubPath_id == subPathID &&
							muxPItems[p].STN_table.Loop_IG_stream[PID].stream_entry.type == MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_entry.StreamEntryType.set2 &&
							BDEditor.Constants.StreamID.IsInteractive(muxPItems[p].STN_table.Loop_IG_stream[PID].stream_entry.ref_to_stream_PID_of_subClip) &&
							muxPItems[p].STN_table.Loop_IG_stream[PID].ClipID == clipID )
						{
							// Stored as a byte, so the caller's id must lie in 0 to 255 to be kept
							// unchanged.
							muxPItems[p].STN_table.Loop_IG_stream[PID].stream_entry.ref_to_subClip_entry_id = (byte)refToSubClipEntruID_toSet;
							result = true;
						}
					}
				}
				
			}
			return result;
		}
		/// <summary>
		/// This function fills playlists and subpaths in format muxerPorject.Table format
		/// </summary>
		/// <param name="muxerProject">Muxer object</param>
		/// <param name="muxPList">muxPList playlist</param>
		/// <param name="myPList">Playlist in BDEditor assumption</param>
		/// <param name="muxPItems">PlaylistItemsOfClip for current clip</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void fillPlayListsSubPathsToMuxer(MuxerProject muxerProject, MoviePlayListFileMPLS muxPList, BDEditor.Project.PlayLists.PlayList myPList, MoviePlayListFileMPLSPlayListPlayItem[] muxPItems)
		{
			// The local array starts as the playlist's current sub-path array and grows by one per
			// editor sub-path; it is written back only at the end, so until then the playlist
			// still holds the old array.
			MoviePlayListFileMPLSPlayListSubPath[] muxPListSubPathes = muxPList.PlayList.Loop_SubPath;
			if(myPList.SubPaths != null)
			{
				for (int s = 0; s < myPList.SubPaths.Length; s++)
				{
					SubPath subPath = myPList.SubPaths[s];

					// The empty array is created once, on the first sub-path, when the playlist
					// had none; later iterations see it non-null and keep growing the local copy.
					if (muxPList.PlayList.Loop_SubPath == null)//few cases when clip doesn't have any subpath
						muxPList.PlayList.Loop_SubPath = muxPListSubPathes = new MoviePlayListFileMPLSPlayListSubPath[0];

					// Each editor sub-path yields one new MPLS sub-path at the end of the array,
					// and all the work below targets that last element.
					Array.Resize(ref muxPListSubPathes, muxPListSubPathes.Length + 1);
					muxPListSubPathes[muxPListSubPathes.Length - 1] = new MoviePlayListFileMPLSPlayListSubPath();
					muxPListSubPathes[muxPListSubPathes.Length - 1].is_repeat_SubPath = myPList.SubPaths[s].IsRepeat;
					// A direct enum cast, so the editor and muxer sub-path enums must share
					// numeric values.
					muxPListSubPathes[muxPListSubPathes.Length - 1].SubPath_type = (MoviePlayListFileMPLSPlayListSubPath.SubPath)myPList.SubPaths[s].SubPathType;

					SubPathType bbSubPathtype = myPList.SubPaths[s].SubPathType; 

					// Sub-play items are gathered here and attached to the sub-path after the
					// loop, replacing the empty Loop_SubPlayItem placed on it meanwhile.
					MoviePlayListFileMPLSPlayListSubPathSubPlayItem[] muxPListSubPathItems = new MoviePlayListFileMPLSPlayListSubPathSubPlayItem[0];

					if(subPath.SubPlayItems != null)
					for (int c = 0; c < myPList.SubPaths[s].SubPlayItems.Length; c++)
					{
						SubPlayItem bbSubPlanItem = myPList.SubPaths[s].SubPlayItems[c];

						if (muxPListSubPathes[muxPListSubPathes.Length - 1].Loop_SubPlayItem == null)
							muxPListSubPathes[muxPListSubPathes.Length - 1].Loop_SubPlayItem = new MoviePlayListFileMPLSPlayListSubPathSubPlayItem[0];

						// A new sub-play item is appended for every editor item; the
						// interactive-menu branch below may take it back off.
						Array.Resize(ref muxPListSubPathItems, muxPListSubPathItems.Length + 1);
						muxPListSubPathItems[muxPListSubPathItems.Length - 1] = new MoviePlayListFileMPLSPlayListSubPathSubPlayItem();

						if (myPList.SubPaths[s].SubPathType == SubPathType.InteractiveMenu)
						{
							#region in case if type 3
							// For an interactive-menu sub-path, every sub-play item after the
							// first is added as an extra sub-clip entry on item 0, in place of
							// the sub-play item appended for it above. Any exception here is
							// swallowed, and processing falls through to the normal per-item
							// fields.
							if (c > 0)
							{
								try
								{
									muxPListSubPathItems[0].is_multi_Clip_entries = true;
									if (muxPListSubPathItems[0].Loop_subClip_entry == null)
										muxPListSubPathItems[0].Loop_subClip_entry = new MoviePlayListFileMPLSPlayListSubPathSubPlayItemSelect_is_multi_Clip_entriesMulti_clip_entriesSubClip_entry[0];


									MoviePlayListFileMPLSPlayListSubPathSubPlayItemSelect_is_multi_Clip_entriesMulti_clip_entriesSubClip_entry[] muxPSubClipEntries = muxPListSubPathItems[0].Loop_subClip_entry;
									Array.Resize(ref muxPSubClipEntries, muxPSubClipEntries.Length + 1);
									int newEntryID = muxPSubClipEntries.Length - 1;
									muxPSubClipEntries[newEntryID] = new MoviePlayListFileMPLSPlayListSubPathSubPlayItemSelect_is_multi_Clip_entriesMulti_clip_entriesSubClip_entry();
									muxPSubClipEntries[newEntryID].Clip_Information_file_name = myPList.SubPaths[s].SubPlayItems[c].ClipID;
									// The sub-path id passed is s, the position in the editor's
									// sub-path array, and the entry id is one past its array
									// index; e.g. with no entries yet, newEntryID is 0 and the IG
									// entries are set to 1.
									correctSTNForSubPathType3(muxPItems, s, int.Parse(myPList.SubPaths[s].SubPlayItems[c].ClipID), newEntryID + 1);
									// Stored back only after the STN update succeeds; if the clip
									// id failed to parse, the new entry is dropped while item 0
									// keeps its multi-clip flag, and the appended item is filled
									// in as an ordinary one below.
									muxPListSubPathItems[0].Loop_subClip_entry = muxPSubClipEntries;
									// Example: with three menu items, the passes for c = 1 and c =
									// 2 each remove their own item, leaving only item 0 with two
									// sub-clip entries.
									Array.Resize(ref muxPListSubPathItems, muxPListSubPathItems.Length - 1);
									continue;
								}
								catch
								{
								}
							}
							#endregion
							// For the first item of a multi-clip menu sub-path, each of its
							// SubClips becomes a sub-clip entry on item 0.
							if (c == 0 && bbSubPlanItem.IsMultiClip)
							{
								#region in case if type 3
								try
								{
									muxPListSubPathItems[0].is_multi_Clip_entries = true;
									if (muxPListSubPathItems[0].Loop_subClip_entry == null)
										muxPListSubPathItems[0].Loop_subClip_entry = new MoviePlayListFileMPLSPlayListSubPathSubPlayItemSelect_is_multi_Clip_entriesMulti_clip_entriesSubClip_entry[0];


									MoviePlayListFileMPLSPlayListSubPathSubPlayItemSelect_is_multi_Clip_entriesMulti_clip_entriesSubClip_entry[] muxPSubClipEntries = muxPListSubPathItems[0].Loop_subClip_entry;

									for (int z = 0; z < bbSubPlanItem.SubClips.Length; z++)
									{
										Array.Resize(ref muxPSubClipEntries, muxPSubClipEntries.Length + 1);
										int newEntryID = muxPSubClipEntries.Length - 1;
										muxPSubClipEntries[newEntryID] = new MoviePlayListFileMPLSPlayListSubPathSubPlayItemSelect_is_multi_Clip_entriesMulti_clip_entriesSubClip_entry();
										// The clip id is padded to five digits, e.g. "7" becomes
										// "00007".
										muxPSubClipEntries[newEntryID].Clip_Information_file_name = int.Parse(bbSubPlanItem.SubClips[z].ClipID).ToString("00000");
									}
									// Entries are stored back only after the loop, so if any clip
									// id fails to parse, all entries built in this pass are lost
									// while the flag set on item 0 remains.
									muxPListSubPathItems[0].Loop_subClip_entry = muxPSubClipEntries;
								}
								catch
								{
								}
								#endregion
							}
						}

						// The file name is the numeric clip id padded to five digits, e.g. "42"
						// gives "00042"; a non-numeric id throws here outside any catch and ends
						// the method.
						muxPListSubPathItems[
							muxPListSubPathItems.Length - 1].Clip_Information_file_name =
							int.Parse(myPList.SubPaths[s].SubPlayItems[c].ClipID).ToString("00000");

						muxPListSubPathItems[muxPListSubPathItems.Length - 1].sp_connection_condition = (Muxer.Playlist.ConnectionCondition)myPList.SubPaths[s].SubPlayItems[c].ConnectionCondition;
						// For c = 0 this overwrites the flag set in the multi-clip branch with the
						// item's own IsMultiClip, which is true in that branch.
						muxPListSubPathItems[muxPListSubPathItems.Length - 1].is_multi_Clip_entries = myPList.SubPaths[s].SubPlayItems[c].IsMultiClip;

						// In and out times are shifted by the presentation start time and then
						// halved; e.g. INTime 180000 with start 0 gives 90000. The MVC branch
						// below may replace both.
						muxPListSubPathItems[muxPListSubPathItems.Length - 1].SubPlayItem_IN_time = (uint)((myPList.SubPaths[s].SubPlayItems[c].INTime + ProjectSettings.PresentationStartTime) / 2);
						muxPListSubPathItems[muxPListSubPathItems.Length - 1].SubPlayItem_OUT_time = (uint)((myPList.SubPaths[s].SubPlayItems[c].OUTTime + ProjectSettings.PresentationStartTime) / 2);

						muxPListSubPathItems[muxPListSubPathItems.Length - 1].sync_PlayItem_id = (ushort)myPList.SubPaths[s].SubPlayItems[c].SyncPlayItemID;
						// Copied without the offset or halving; three sub-path types below
						// overwrite it.
						muxPListSubPathItems[muxPListSubPathItems.Length - 1].sync_start_PTS_of_PlayItem = (uint)myPList.SubPaths[s].SubPlayItems[c].syncPlayItemINTime;
				        SubPlayItem bbSub = myPList.SubPaths[s].SubPlayItems[c];
				        // For a seamless item, its clip and the previous sub-play item's clip are
				        // both marked seamless and barred from threaded muxing, the clip records
				        // its predecessor, and the predecessor's clip info gets a single ATC delta
				        // entry naming this clip.
				        if (bbSub.ConnectionCondition == BDEditor.Project.PlayLists.ConnectionCondition.Seamless)
				        {
				            // uint.Parse is not guarded, so a non-numeric clip id throws out of
				            // the method; a clip missing from the project only skips the flags.
				            Clip clip = muxerProject.GetClipM2TSByID(uint.Parse(bbSub.ClipID));
				            if (clip != null)
				            {
				                clip.AllowMuxInThread = false;
				                clip.IsSeamless = true;
				            }

				            if (c > 0)
				            {
				                if (clip != null)
				                {
				                    try
				                    {
				                        if (clip.MainEyePrevClipID == null)
				                            clip.MainEyePrevClipID = new List<int>();
				                        // The predecessor id here is read from the playlist's main
				                        // PlayItems at index c - 1, not from the sub-path; if that
				                        // index is out of range or does not parse, the catch sets
				                        // MainEyePrevClipID to null, dropping any ids already in
				                        // it.
				                        if (!clip.MainEyePrevClipID.Contains(int.Parse(myPList.PlayItems[c - 1].ClipID)))
				                            clip.MainEyePrevClipID.Add(int.Parse(myPList.PlayItems[c - 1].ClipID));
				                    }
				                    catch
				                    {
				                        clip.MainEyePrevClipID = null;
				                    }
				                }

								Clip prev = muxerProject.GetClipM2TSByID(uint.Parse(
													myPList.SubPaths[s].SubPlayItems[c - 1].ClipID));

                                if (prev != null)
                                {
                                    prev.AllowMuxInThread = false;
                                    prev.IsSeamless = true;

                                    if (clip != null)
                                    {
                                        if (clip.PrevClipBDID == null)
                                            clip.PrevClipBDID  = new List<int>();
                                        
                                        // Predecessors are stored by the previous clip's
                                        // file_index and added once, even if several sub-paths
                                        // link the same pair.
                                        if (!clip.PrevClipBDID.Contains(
											(int)prev.file_index))
                                            clip.PrevClipBDID.Add(
                                                    (int)prev.file_index);
                                    }
                                }

				                Clpi prevClpi =
								muxerProject.GetClipInfoByID(uint.Parse(
													myPList.SubPaths[s].SubPlayItems[c - 1].ClipID));
				                if (prevClpi != null)
				                {
				                    prevClpi.clip_info.is_ATC_delta = true;

				                    // Any ATC delta entries already on the previous clip info are
				                    // replaced by this single one, so only the latest seamless
				                    // follower is kept.
				                    prevClpi.clip_info.atc_delta_entries = new ATC_delta[1];
				                    prevClpi.clip_info.atc_delta_entries[0] = new ATC_delta();
				                    prevClpi.clip_info.atc_delta_entries[0].following_Clip_Information_file_name =
				                        bbSub.ClipID;
				                    
				                    // The previous clip's primary video duration plus a fixed
				                    // 131070; it is set only when that clip and its primary video
				                    // exist.
				                    if (prev != null && prev.primary_video != null)
				                        prev.SeamlessDurationPTS = 131070L + prev.primary_video.GetDurationPTS();
				                }
				            }
				        }

				        // For MVC dependent-view sub-paths, the sync start gets the same
				        // offset-and-halve treatment, and the in and out times are copied from the
				        // main play item named by sync_PlayItem_id, so both views share one range.
				        // muxPItems must be non-null here because its Length is read outside any
				        // catch.
				        if (myPList.SubPaths[s].SubPathType == SubPathType.MVC_Depended_Stereo_Video)
						{
							muxPListSubPathItems[muxPListSubPathItems.Length - 1].sync_start_PTS_of_PlayItem =
								(uint)((myPList.SubPaths[s].SubPlayItems[c].syncPlayItemINTime + ProjectSettings.PresentationStartTime) / 2);

							// An out-of-range sync id leaves the halved editor times set above.
							if(muxPItems.Length > muxPListSubPathItems[muxPListSubPathItems.Length - 1].sync_PlayItem_id)
							{
								muxPListSubPathItems[muxPListSubPathItems.Length - 1].SubPlayItem_IN_time = muxPItems[muxPListSubPathItems[muxPListSubPathItems.Length - 1].sync_PlayItem_id].IN_time;
								muxPListSubPathItems[muxPListSubPathItems.Length - 1].SubPlayItem_OUT_time = muxPItems[muxPListSubPathItems[muxPListSubPathItems.Length - 1].sync_PlayItem_id].OUT_time;
							}
						}
						try
						{
							// For synchronous secondary video and out-of-mux synchronous
							// elementary streams, the sync start is the IN_time of the referenced
							// main play item; a null muxPItems or an out-of-range id is swallowed
							// and the copied value stays.
							if(myPList.SubPaths[s].SubPathType == SubPathType.In_mux_and_SyncSecondaryVideo || myPList.SubPaths[s].SubPathType == SubPathType.Out_of_mux_and_SyncElementaryStreams)
							{
								muxPListSubPathItems[muxPListSubPathItems.Length - 1].sync_start_PTS_of_PlayItem = muxPItems[myPList.SubPaths[s].SubPlayItems[c].SyncPlayItemID].IN_time;
							}
						}
						catch { }

						try
						{
							// The same rule for in-mux synchronous enhancement video, in its own
							// try so a failure here leaves the case above untouched.
							if (myPList.SubPaths[s].SubPathType == SubPathType.In_mux_SyncEnhanementVideo)
							{
								muxPListSubPathItems[muxPListSubPathItems.Length - 1].sync_start_PTS_of_PlayItem = muxPItems[myPList.SubPaths[s].SubPlayItems[c].SyncPlayItemID].IN_time;
							}
						}
						catch { }

						
					}
					// A sub-path whose SubPlayItems is null ends with an empty item list.
					muxPListSubPathes[muxPListSubPathes.Length - 1].Loop_SubPlayItem = muxPListSubPathItems;
					// An sp08 sub-path also sets two index-table flags to 1 and is moved out of
					// the main sub-path loop into the extension data's sub-path list, after any
					// already there.
					if (muxPListSubPathes[muxPListSubPathes.Length - 1].SubPath_type == MoviePlayListFileMPLSPlayListSubPath.SubPath.sp08)
					{
						muxerProject.IndexTable.AppInfoBDMV.Initial_output_mode_preference = 1;
						muxerProject.IndexTable.AppInfoBDMV.SS_content_exist_flag = 1;

						if(muxPList.ExtensionData == null)
							muxPList.ExtensionData = new MoviePlayListFileMPLSExtensionData();
                        MoviePlayListFileMPLSPlayListSubPath[] subPathes = muxPList.ExtensionData.subPathes;
                        if (subPathes == null)
                            subPathes = new MoviePlayListFileMPLSPlayListSubPath[0];


						Array.Resize(ref subPathes, subPathes.Length + 1);
						subPathes[subPathes.Length - 1] = muxPListSubPathes[muxPListSubPathes.Length - 1];
                        muxPList.ExtensionData.subPathes = subPathes;

						// The moved sub-path was the last element appended, so dropping it leaves
						// the earlier sub-paths in their positions.
						Array.Resize(ref muxPListSubPathes, muxPListSubPathes.Length - 1);
					}
				}
			}
			// With no editor sub-paths this just reassigns the original array, or null.
			muxPList.PlayList.Loop_SubPath = muxPListSubPathes;
		}
		/// <summary>
		/// This functions checks for errors that related to BD-ROM spec limitations. 
		/// Every error has it's own code. 
		/// </summary>
		/// <param name="logCompilation"></param>
		/// <param name="myPList">Active playlist</param>
		/// <param name="myPItem">Playlist item</param>
		/// <param name="p"></param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void checkBDSpecLimitationsForPlayItem(OnLogOutputEvent logCompilation,BDEditor.Project.PlayLists.PlayList myPList, BDEditor.Project.PlayLists.PlayItem myPItem, int p)
		{
			#region Errors PLAYITEMSTNIG1
			//PLAYITEMSTNIG1
			try
			{
				// Four checks run one after another, each in its own try, so a failure in one is
				// logged as an internal error and the rest still run; messages are logged only
				// when logCompilation is non-null. This first check fires when the item's STN
				// table has type-1 IG muxed in clip enabled, and logs one PLAYITEMSTNIG1 error per
				// interactive-menu or stereo interactive-menu sub-path, so two such sub-paths give
				// two messages.
				if (myPList.SubPaths != null && myPItem != null && myPItem.STNTable != null)
					if (myPItem.STNTable.HasIGType1MuxedInClipEnabled())
					{
                        for (int s = 0; s < myPList.SubPaths.Length; s++)
                        {
                            if (myPList.SubPaths[s].SubPathType == SubPathType.InteractiveMenu ||
                                    myPList.SubPaths[s].SubPathType == SubPathType.InteractiveMenuStereo)
                            {
                                if (logCompilation != null)
                                    logCompilation(3, SpecError.PLAYITEMSTNIG1 +
                                            " playlist " + myPList.PlayListID + " playlist item " +
                                            myPItem.PlayItemID, 200, 0, 0, false, true);
                            }
                        }
					}
			}
			catch (Exception e)
			{
                if (logCompilation != null)
                    logCompilation(3, LogError.PLINTERNAL2 + myPList.PlayListID + " : " + e.Message, 200, 0, 0, false, true);
			}

			#endregion
			#region Errors PLAYITEMSTNIG2
			// The second check compares item p with item p - 1 when the playlist has an
			// interactive-menu sub-path and both items have STN tables; it is skipped for the
			// first item. ismenuerr keeps it to at most one PLAYITEMSTNIG2 message per call, from
			// the first failing test.
			try
			{
				//PLAYITEMSTNIG2
				if (p > 0 && myPList.IsSubPathType(SubPathType.InteractiveMenu) && myPList.PlayItems[p - 1].STNTable != null && myPItem.STNTable != null)
				{
					bool ismenuerr = false;
					// Fails when only one of the two items has a menu list and that list has
					// enabled streams; a menu list with nothing enabled passes this test.
					if (myPList.PlayItems[p - 1].STNTable.Menu == null && myPItem.STNTable.Menu != null && myPItem.STNTable.GetEnabledStreams(myPItem.STNTable.Menu) != 0)
					{
                        if (logCompilation != null)
                            logCompilation(3, SpecError.PLAYITEMSTNIG2 +
                                    " playlist " + myPList.PlayListID + " playlist item " +
                                    myPList.PlayItems[p - 1].PlayItemID + " playlist item " + myPItem.PlayItemID, 200, 0, 0, false, true);
						ismenuerr = true;
					}
					if (!ismenuerr && myPList.PlayItems[p - 1].STNTable.Menu != null && myPItem.STNTable.Menu == null && myPList.PlayItems[p - 1].STNTable.GetEnabledStreams(myPList.PlayItems[p - 1].STNTable.Menu) != 0)
					{
                        if (logCompilation != null)
                            logCompilation(3, SpecError.PLAYITEMSTNIG2 +
                                    " playlist " + myPList.PlayListID + " playlist item " +
                                    myPList.PlayItems[p - 1].PlayItemID + " playlist item " + myPItem.PlayItemID, 200, 0, 0, false, true);
						ismenuerr = true;
					}
					// Enabled menu streams of both items must match in count and then, position by
					// position, under EqualsTo; e.g. two enabled menus before and one now is a
					// count mismatch.
					STNStream[] prevmenus = myPList.PlayItems[p - 1].STNTable.GetEnabledStreamsArr(myPList.PlayItems[p - 1].STNTable.Menu);
					STNStream[] currmenus = myPItem.STNTable.GetEnabledStreamsArr(myPItem.STNTable.Menu);

					if (!ismenuerr && prevmenus.Length != currmenus.Length)
					{
                        if (logCompilation != null)
                            logCompilation(3, SpecError.PLAYITEMSTNIG2 +
                                    " playlist " + myPList.PlayListID + " playlist item " +
                                    myPList.PlayItems[p - 1].PlayItemID + " playlist item " + myPItem.PlayItemID, 200, 0, 0, false, true);
						ismenuerr = true;
					}
					if (!ismenuerr)
						for (int s = 0; s < prevmenus.Length; s++)
						{
							if (!prevmenus[s].EqualsTo(currmenus[s]))
							{
                                if (logCompilation != null)
                                    logCompilation(3, SpecError.PLAYITEMSTNIG2 +
                                        " playlist " + myPList.PlayListID + " playlist item " +
                                        myPList.PlayItems[p - 1].PlayItemID + " playlist item " + myPItem.PlayItemID, 200, 0, 0, false, true);
								ismenuerr = true;
								// Stops at the first differing pair, since one message is enough.
								break;
							}
						}
				}
			}
			catch (Exception e)
			{
                if (logCompilation != null)
                    logCompilation(3, LogError.PLINTERNAL3 + myPList.PlayListID + " : " + e.Message, 200, 0, 0, false, true);
			}
			#endregion
			#region Errors PLAYITEMSEAMG3
			// The third check runs from the second item on: in a playlist with an out-of-mux
			// asynchronous secondary video sub-path, a NotSeamless connection logs PLAYITEMSEAMG3
			// naming this item and the one before it.
			try
			{
				if (p > 0 && myPList.IsSubPathType(SubPathType.Out_of_mux_and_AsyncSecondaryVideo) && myPItem.ConnectionCondition == BDEditor.Project.PlayLists.ConnectionCondition.NotSeamless)
				{
                    if (logCompilation != null)
                        logCompilation(3, SpecError.PLAYITEMSEAMG3 +
                                " playlist " + myPList.PlayListID + " playlist item " +
                                myPList.PlayItems[p - 1].PlayItemID + " playlist item " + myPItem.PlayItemID, 200, 0, 0, false, true);
				}
			}
			catch (Exception e)
			{
                if (logCompilation != null)
                    logCompilation(3, LogError.PLINTERNAL4 + myPList.PlayListID + " : " + e.Message, 200, 0, 0, false, true);
			}
			#endregion
			#region Errors PLAYITEMSTNSEC2
			try
			{
				// The fourth check applies to every item in a playlist with an out-of-mux
				// asynchronous secondary video sub-path. A missing STN table, a missing or empty
				// secondary video list, and no enabled entry are tested in that order, and sstnerr
				// reports only the first of them.
				if (myPList.IsSubPathType(SubPathType.Out_of_mux_and_AsyncSecondaryVideo))
				{
					bool sstnerr = false;
					if (myPItem.STNTable == null)
					{
                        if (logCompilation != null)
                            logCompilation(3, SpecError.PLAYITEMSTNSEC2 +
                                    " playlist " + myPList.PlayListID + " playlist item " +
                                    myPItem.PlayItemID, 200, 0, 0, false, true);
						sstnerr = true;
					}
					if (!sstnerr && myPItem.STNTable.SecVideo == null)
					{
                        if (logCompilation != null)
                            logCompilation(3, SpecError.PLAYITEMSTNSEC2 +
                                    " playlist " + myPList.PlayListID + " playlist item " +
                                    myPItem.PlayItemID, 200, 0, 0, false, true);
						sstnerr = true;
					}
					if (!sstnerr && myPItem.STNTable.SecVideo.Length == 0)
					{
                        if (logCompilation != null)
                            logCompilation(3, SpecError.PLAYITEMSTNSEC2 +
                                    " playlist " +
                                    myPList.PlayListID + " playlist item " + myPItem.PlayItemID, 200, 0, 0, false, true);
						sstnerr = true;
					}
					if (!sstnerr && myPItem.STNTable.GetEnabledStreams(myPItem.STNTable.SecVideo) == 0)
					{
                        if (logCompilation != null)
                            logCompilation(3, SpecError.PLAYITEMSTNSEC2 +
                                    " playlist " +
                                    myPList.PlayListID + " playlist item " + myPItem.PlayItemID, 200, 0, 0, false, true);
						sstnerr = true;
					}

					// Only when those pass must each such sub-path be referenced by an enabled
					// Type2 secondary video stream; one message is logged per sub-path with no
					// match, so two unmatched sub-paths give two messages.
					if (!sstnerr)
					{
						STNStream[] sav = myPItem.STNTable.GetEnabledStreamsArr(myPItem.STNTable.SecVideo);
						for (int s = 0; s < myPList.SubPaths.Length; s++)
						{
							if (myPList.SubPaths[s].SubPathType == SubPathType.Out_of_mux_and_AsyncSecondaryVideo)
							{
								bool issubok = false;
								for (int x = 0; x < sav.Length; x++)
								{
									// Matching is by the sub-path's SubPathID property, not by its
									// position s in the array.
									if (sav[x].Enabled && sav[x].EntryType == STNStreamType.Type2 && sav[x].SubPathID == myPList.SubPaths[s].SubPathID)
									{
										issubok = true;
										break;
									}
								}
								if (!issubok)
								{
                                    if (logCompilation != null)
                                        logCompilation(3, SpecError.PLAYITEMSTNSEC2 +
                                            " playlist " +
                                            myPList.PlayListID + " playlist item " + myPItem.PlayItemID, 200, 0, 0, false, true);
								}
							}
						}
					}
				}
			}
			catch (Exception e)
			{

                if (logCompilation != null)
                    logCompilation(3, LogError.PLINTERNAL5 + myPList.PlayListID + " : " + e.Message, 200, 0, 0, false, true);
			}
			#endregion
		}
		#endregion
	}
}
