/*
 * Copies playlists, play items, marks, sub-paths, picture-in-picture metadata, movie objects and
 * index titles from a parsed Scenarist authoring database into this project's model. fillPlayLists
 * walks each playlist and resolves its id references through lookup helpers. It shifts each time
 * value by the start time of the clip's first video stream before converting it, and keeps those
 * shifts in arrays that the mark and sub-path passes later index by play item position.
 * fillIndexTitlesAndMovieObjects builds movie objects, with their commands turned to text by
 * commandsToString, and then the titles, first playback and top menu. Every imported object raises
 * ProjectInfo.MaxID to the highest ID seen so far.
 */
using System.Xml.Serialization;
using BDEditor.Project.Clips;
using BDEditor.Project.PlayLists;
using System;
using BDEditor.Project.UOP;
using System.Security.Cryptography;
using System.Text;
using BDEditor.Project.Index;
using System.Runtime.CompilerServices;

namespace BDEditor.Project
{
    public partial class BBProject
    {
        /// <summary>
        /// Rebuilds PlayLists from the Scenarist playlist block. It returns false only when there
        /// is no block or no playlist array, and true otherwise, even when that array is empty.
        /// Stream tables are filled from clips looked up in Clips by BDID, so the results depend on
        /// what Clips already holds.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool fillPlayLists(Scenarist5.AuthoringDBFile.AuthoringDBFile scenarist)
        {
            // PlayLists is replaced before the null checks, so a false return still leaves an
            // empty collection behind rather than the old one.
            PlayLists = new BDEditor.Project.PlayLists.PlayLists();
            if (scenarist.Disc.PlayList_Block == null) return false;
            if (scenarist.Disc.PlayList_Block.PlayList == null) return false;
            for (int scenPlayList = 0; scenPlayList < scenarist.Disc.PlayList_Block.PlayList.Length; scenPlayList++)
            {
                // The playlist's user-operation mask is found by its table id through getUOP and
                // then converted to the project's UserOperations type.
                BDEditor.Project.UOP.UserOperations RPL_UOp = ScenUOPtoUOP(getUOP(scenarist, scenarist.Disc.PlayList_Block.PlayList[scenPlayList].AppInfoPlayList.UO_mask_table_id_ref));
                PlayList pL = PlayLists.Add(scenarist.Disc.PlayList_Block.PlayList[scenPlayList].ID,
                    scenarist.Disc.PlayList_Block.PlayList[scenPlayList].Name,
                    scenarist.Disc.PlayList_Block.PlayList[scenPlayList].BDID,
                    scenarist.Disc.PlayList_Block.PlayList[scenPlayList].AppInfoPlayList.PlayList_audio_mix_app_flag,
                    scenarist.Disc.PlayList_Block.PlayList[scenPlayList].AppInfoPlayList.PlayList_lossless_may_bypass_mixer_flag,
                    (PLPlaybackType)scenarist.Disc.PlayList_Block.PlayList[scenPlayList].AppInfoPlayList.PlayList_playback_type,
                    scenarist.Disc.PlayList_Block.PlayList[scenPlayList].AppInfoPlayList.playback_count,
                    scenarist.Disc.PlayList_Block.PlayList[scenPlayList].AppInfoPlayList.PlayList_random_access_flag,
                    RPL_UOp, this);
                // ProjectInfo.MaxID is raised here and after every later lookup, so that it ends
                // as the largest ID across playlists, play items, marks, sub-paths and sub play
                // items.
                if (pL.ID > ProjectInfo.MaxID) ProjectInfo.MaxID = pL.ID;

                // These three arrays are indexed by play item position in the playlist.
                // playItemsReferences grows for every resolved Scenarist play item, but playItems
                // and playItems_offsets grow only once a clip is found and AddPlayItem returns an
                // item.
                Scenarist.AuthoringDBFile.PlayItemBlock.PlayItemType[] playItemsReferences = new Scenarist.AuthoringDBFile.PlayItemBlock.PlayItemType[0];
                PlayItem[] playItems = new PlayItem[0];
                UInt64[] playItems_offsets = new UInt64[0];

                if (scenarist.Disc.PlayList_Block.PlayList[scenPlayList].PlayItemIDList.PlayItem_id_ref != null)
                {
                    // Each id in PlayItem_id_ref is resolved in list order, so array positions
                    // follow the playlist's own play item order.
                    for (int scenarist_playitemID = 0; scenarist_playitemID < scenarist.Disc.PlayList_Block.PlayList[scenPlayList].PlayItemIDList.PlayItem_id_ref.Length; scenarist_playitemID++)
                    {
                        // Ids that resolve to null are skipped and add nothing to any of the three
                        // arrays.
                        Scenarist.AuthoringDBFile.PlayItemBlock.PlayItemType play = getPlayItemByID(scenarist, scenarist.Disc.PlayList_Block.PlayList[scenPlayList].PlayItemIDList.PlayItem_id_ref[scenarist_playitemID]);
                        if (play != null)
                        {
                            if (play.ID > ProjectInfo.MaxID)
                                ProjectInfo.MaxID = play.ID;
                            Array.Resize(ref playItemsReferences, playItemsReferences.Length + 1);
                            playItemsReferences[playItemsReferences.Length - 1] = play;
                            Scenarist.AuthoringDBFile.ClipInfoBlock.ClipInfoType clip = getClipByID(scenarist, play.clip_info_id_ref);
                            if (clip != null)
                            {
                                UserOperations RPL_UOp_PI = ScenUOPtoUOP(getUOP(scenarist, play.UO_mask_table_id_ref));
                                // Holds the start time of the clip's first video stream. It stays
                                // 0 when the clip has no video stream loop or no stream info, in
                                // which case IN and OUT times are used unshifted.
                                ulong firstSourcePacketValue = 0;
                                if (clip.Loop_VideoStream != null)
                                {
                                    if (clip.Loop_VideoStream.ClipStreamInfo != null)
                                    {
                                        if (clip.Loop_VideoStream.ClipStreamInfo.Length > 0)
                                        {
                                            firstSourcePacketValue = getVideoStartTimeScenarist(scenarist, clip.Loop_VideoStream.ClipStreamInfo[0].StreamAssetID);
                                        }
                                    }
                                }
                                // IN and OUT are made relative to the clip start before
                                // conversion: for example IN_time 1000 with a start value of 400
                                // gives 600, which ScenaristPTStoPTS then converts using the play
                                // item's frame rate. still_mode is a string, and int.Parse throws
                                // on text that is not a plain integer, which ends the whole
                                // import.
                                PlayItem pli = pL.AddPlayItem(play.Name,
                                    (long)play.ID,
                                    clip.BDID,
                                    play.is_multi_angle,
                                    (byte)play.connection_condition,
                                    (long)ScenaristPTStoPTS(play.IN_time - firstSourcePacketValue, getFrameRate(scenarist, play)),
                                    (long)ScenaristPTStoPTS(play.OUT_time - firstSourcePacketValue, getFrameRate(scenarist, play)),
                                    RPL_UOp_PI,
                                    play.PlayItem_random_access_flag,
                                    int.Parse(play.still_mode),
                                    (int)play.still_time, this);
                                if (pli != null)
                                {
                                    // The stream number table is filled from the project clip with
                                    // the same BDID, using the playlist as context.
                                    pli.STNTable.FromClip(Clips.GetClipByBDID(clip.BDID), pL);
                                    Array.Resize(ref playItems, playItems.Length + 1);
                                    playItems[playItems.Length - 1] = pli;
                                    Array.Resize(ref playItems_offsets, playItems_offsets.Length + 1);
                                    // Each offset is stored at the same index as its PlayItem, so
                                    // that marks and sub play items that refer to this position
                                    // can subtract the same start value.
                                    playItems_offsets[playItems_offsets.Length - 1] = firstSourcePacketValue;
                                    // Picture-in-picture metadata is gathered by the playlist ID,
                                    // not by the play item. assignPiPtoPlayItem then keeps only
                                    // the headers whose play item reference matches this item.
                                    Scenarist.AuthoringDBFile.PiPMetadataBlock.PiPMetadataType[] ss = getPiP(scenarist.Disc.PlayList_Block.PlayList[scenPlayList].ID, scenarist);
                                    if (ss != null)
                                    {
                                        assignPiPtoPlayItem(ss, pli);
                                    }
                                }
                            }
                        }
                    }
                }
                // Marks are resolved after all play items so that their play item index can be
                // looked up in playItems_offsets.
                if (scenarist.Disc.PlayList_Block.PlayList[scenPlayList].PlayListMarkIDList.PL_Mark_id_ref != null)
                {
                    for (int scenarist_plmarkID = 0; scenarist_plmarkID < scenarist.Disc.PlayList_Block.PlayList[scenPlayList].PlayListMarkIDList.PL_Mark_id_ref.Length; scenarist_plmarkID++)
                    {
                        Scenarist.AuthoringDBFile.PLMarkBlock.PL_MarkType mark = getTimeMark(scenarist, scenarist.Disc.PlayList_Block.PlayList[scenPlayList].PlayListMarkIDList.PL_Mark_id_ref[scenarist_plmarkID]);
                        // A mark with ID 0 is skipped, and this is how the lookup's not-found
                        // result is told apart from a real mark.
                        if (mark.ID != 0)
                        {
                            if (mark.ID > ProjectInfo.MaxID) ProjectInfo.MaxID = mark.ID;
                            Scenarist.AuthoringDBFile.PlayItemBlock.PlayItemType pI = null;
                            ulong frameRate = 0;
                            // The mark's ref_to_PlayItem_id indexes both the playlist's id list
                            // and playItems_offsets. An out-of-range index throws, and the empty
                            // catch swallows it, so the mark is still added with whatever pI and
                            // offset were set before the throw, starting from null and 0.
                            try
                            {
                                pI = getPlayItemByID(scenarist, scenarist.Disc.PlayList_Block.PlayList[scenPlayList].PlayItemIDList.PlayItem_id_ref[mark.ref_to_PlayItem_id]);
                                // Despite its name, frameRate holds the play item's start offset
                                // and not a rate. It is subtracted from the mark time in the same
                                // way as for IN and OUT times.
                                frameRate = playItems_offsets[mark.ref_to_PlayItem_id];
                            }
                            catch { }
                            // mark_type is parsed as an integer, and the mark keeps its raw play
                            // item index together with an empty string argument.
                            pL.AddTimeMark((long)ScenaristPTStoPTS(mark.mark_time_stamp - frameRate, getFrameRate(scenarist, pI)),
                                int.Parse(mark.mark_type),
                                mark.ref_to_PlayItem_id,
                                this, "");
                        }
                    }
                }
                // Sub-paths are read last because their sub play items sync to play items by
                // position in the arrays built above.
                if (scenarist.Disc.PlayList_Block.PlayList[scenPlayList].SubPathIDList != null)
                {
                    if (scenarist.Disc.PlayList_Block.PlayList[scenPlayList].SubPathIDList.SubPath_id_ref != null)
                    {
                        for (int scenarist_subpathID = 0; scenarist_subpathID < scenarist.Disc.PlayList_Block.PlayList[scenPlayList].SubPathIDList.SubPath_id_ref.Length; scenarist_subpathID++)
                        {
                            Scenarist.AuthoringDBFile.SubPathBlock.SubPathType spT = getSubPath(scenarist, scenarist.Disc.PlayList_Block.PlayList[scenPlayList].SubPathIDList.SubPath_id_ref[scenarist_subpathID]);
                            if (spT != null)
                            {
                                if (spT.ID > ProjectInfo.MaxID)
                                    ProjectInfo.MaxID = spT.ID;
                                // The sub-path is created before its items and keeps the Scenarist
                                // ID, name, type and repeat flag.
                                SubPath out_subPath = pL.AddSubPath(spT.ID, spT.Name, spT.SubPath_type, spT.is_repeat_SubPath);
                                if (spT.SubPlayItemIDList.SubPlayItemIDRef != null)
                                {
                                    for (int scenarist_subpartitemID = 0; scenarist_subpartitemID < spT.SubPlayItemIDList.SubPlayItemIDRef.Length; scenarist_subpartitemID++)
                                    {
                                        Scenarist.AuthoringDBFile.SubPlayItemBlock.SubPlayItemType spiT = getSubPlayItem(scenarist, spT.SubPlayItemIDList.SubPlayItemIDRef[scenarist_subpartitemID]);
                                        if (spiT != null)
                                        {
                                            if (spiT.ID > ProjectInfo.MaxID)
                                                ProjectInfo.MaxID = spiT.ID;
                                            Scenarist.AuthoringDBFile.ClipInfoBlock.ClipInfoType spi_clip = getClipByID(scenarist, spiT.clip_info_id_ref);
                                            if (spi_clip != null)
                                            {
                                                Scenarist.AuthoringDBFile.PlayItemBlock.PlayItemType pI = null;

                                                // sync_PlayItem_id is a position in this playlist's
                                                // play item list. When it is past the end of
                                                // playItemsReferences, pI stays null and the sub
                                                // play item is skipped entirely.
                                                if (playItemsReferences.Length > spiT.sync_PlayItem_id)
                                                {
                                                    pI = playItemsReferences[spiT.sync_PlayItem_id];
                                                }
                                                if (pI != null)
                                                {
                                                    // The offset falls back to 0 when playItems_offsets
                                                    // is shorter than playItemsReferences, which happens
                                                    // when a play item had no clip.
                                                    ulong firstSourcePacketValue = playItems_offsets.Length > spiT.sync_PlayItem_id ? playItems_offsets[spiT.sync_PlayItem_id] : 0;

                                                    // The sub play item window is shifted by the synced
                                                    // main play item's offset and converted with that
                                                    // main item's frame rate, not the sub clip's.
                                                    long outTimePTS = (long)ScenaristPTStoPTS(spiT.SubPlayItem_OUT_time - firstSourcePacketValue, getFrameRate(scenarist, pI));
                                                    long inTimePTS = (long)ScenaristPTStoPTS(spiT.SubPlayItem_IN_time - firstSourcePacketValue, getFrameRate(scenarist, pI));
                                                    // For a sub clip with ApplicationType 5 that exists
                                                    // in Clips, the converted window is thrown away and
                                                    // the whole clip is used instead, from 0 to its
                                                    // DurationPTS.
                                                    if (spi_clip.ApplicationType == 5)
                                                    {
                                                        Clips.Clip clp = Clips.GetClipByBDID(spi_clip.BDID);
                                                        if (clp != null)
                                                        {
                                                            inTimePTS = 0;
                                                            outTimePTS = clp.DurationPTS;
                                                        }
                                                    }
                                                    // The sync start is clamped so it never comes before
                                                    // the IN time: for example a sync start of 100 with
                                                    // an IN time of 300 becomes 300.
                                                    long SyncStartPts = (long)ScenaristPTStoPTS((ulong)spiT.sync_start_PTS_of_PlayItem, getFrameRate(scenarist, pI));
                                                    if (SyncStartPts < inTimePTS) SyncStartPts = inTimePTS;
                                                    SubPlayItem spi = out_subPath.AddItem((long)spiT.ID,
                                                        spiT.Name,
                                                        spi_clip.BDID,
                                                        spiT.is_multi_Clip_entries,
                                                        (byte)spiT.sp_connection_condition,
                                                        inTimePTS,
                                                        outTimePTS,
                                                        spiT.sync_PlayItem_id,
                                                        SyncStartPts, this);
                                                    // The second index check uses playItems, which can
                                                    // be shorter than playItemsReferences. The stream
                                                    // and time copying below is skipped when the sync
                                                    // position has no built PlayItem.
                                                    if (spi != null && playItems.Length > spi.SyncPlayItemID)
                                                    {
                                                        PlayItem item = playItems[spi.SyncPlayItemID];
                                                        // For sub-path type 0x08 the sub play item's IN and
                                                        // OUT times are overwritten with those of the synced
                                                        // main play item.
                                                        if (spT.SubPath_type == 0x08)
                                                        {
                                                            spi.INTime = item.INTime;
                                                            spi.OUTTime = item.OUTTime;
                                                        }
                                                        // The sub clip's streams are added to the synced
                                                        // play item's stream table, under this sub-path.
                                                        // ClipID is held as a string, so it is parsed back
                                                        // to a number for the clip lookup.
                                                        item.STNTable.Project = this;
                                                        item.STNTable.AddFromClip(Clips.GetClipByBDID(long.Parse(spi.ClipID)), out_subPath, pL);
                                                        // For an interactive menu sub-path, the same streams
                                                        // are also added to other play items. The loop
                                                        // starts at index 1, so the first play item receives
                                                        // them only when it is itself the synced item.
                                                        if (out_subPath.SubPathType == SubPathType.InteractiveMenu)
                                                        {
                                                            for (int menuitem = 1; menuitem < playItems.Length; menuitem++)
                                                            {
                                                                playItems[menuitem].Project = this;
                                                                playItems[menuitem].STNTable.AddFromClip(Clips.GetClipByBDID(long.Parse(spi.ClipID)), out_subPath, pL);
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Appends one PiPData to the play item for each metadata header whose RefToPlayItemId
        /// equals the item's PlayItemID, copying luma key, timeline type, secondary video stream
        /// and trick-play settings. Each header's data blocks become PiPEntries with position,
        /// scale and timestamp. Any exception is swallowed, which keeps whatever was appended
        /// before it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void assignPiPtoPlayItem(Scenarist.AuthoringDBFile.PiPMetadataBlock.PiPMetadataType[] pip, PlayItem pi)
        {
            if (pip == null) return;
            if (pi == null) return;
            try
            {
                for (int pipID = 0; pipID < pip.Length; pipID++)
                {
                    for (int pipHeaderID = 0; pipHeaderID < pip[pipID].LoopPiPMetadataBlockHeader.PiPMetadataBlockHeader.Length; pipHeaderID++)
                    {
                        if (pi.PlayItemID == pip[pipID].LoopPiPMetadataBlockHeader.PiPMetadataBlockHeader[pipHeaderID].RefToPlayItemId)
                        {
                            //PiP Data
                            if (pi.PiPData == null)
                                pi.PiPData = new PiPData[0];
                            // PiPData grows one slot at a time, so entries from several metadata
                            // blocks and headers build up on the same item in encounter order.
                            Array.Resize(ref pi.PiPData, pi.PiPData.Length + 1);
                            pi.PiPData[pi.PiPData.Length - 1] = new PiPData();
                            pi.PiPData[pi.PiPData.Length - 1].IsLumaKey = pip[pipID].LoopPiPMetadataBlockHeader.PiPMetadataBlockHeader[pipHeaderID].IsLumaKey;
                            pi.PiPData[pi.PiPData.Length - 1].LumaKeyValue = (byte)pip[pipID].LoopPiPMetadataBlockHeader.PiPMetadataBlockHeader[pipHeaderID].UpperLimitLumaKey;
                            pi.PiPData[pi.PiPData.Length - 1].PiPType = (PiPTypeType)pip[pipID].LoopPiPMetadataBlockHeader.PiPMetadataBlockHeader[pipHeaderID].PiPTimeLineType;
                            pi.PiPData[pi.PiPData.Length - 1].RefToPlayItemID = pip[pipID].LoopPiPMetadataBlockHeader.PiPMetadataBlockHeader[pipHeaderID].RefToPlayItemId;
                            pi.PiPData[pi.PiPData.Length - 1].RefToVideoStream = pip[pipID].LoopPiPMetadataBlockHeader.PiPMetadataBlockHeader[pipHeaderID].RefToSecVideoStreamId;
                            pi.PiPData[pi.PiPData.Length - 1].TrickPlaying = pip[pipID].LoopPiPMetadataBlockHeader.PiPMetadataBlockHeader[pipHeaderID].TrickPlayingFlag;
                            if (pip[pipID].LoopPiPMetadataBlockHeader.PiPMetadataBlockHeader[pipHeaderID].PiPMetadataBlockData != null)
                            {
                                for (int pipMetadataBlockData = 0; pipMetadataBlockData < pip[pipID].LoopPiPMetadataBlockHeader.PiPMetadataBlockHeader[pipHeaderID].PiPMetadataBlockData.Length; pipMetadataBlockData++)
                                {
                                    if (pi.PiPData[pi.PiPData.Length - 1].PiPEntries == null)
                                        pi.PiPData[pi.PiPData.Length - 1].PiPEntries = new PiPEntry[0];
                                    PiPEntry[] entries = pi.PiPData[pi.PiPData.Length - 1].PiPEntries;
                                    // Array.Resize replaces the array rather than growing it in
                                    // place, so the resized copy has to be stored back into
                                    // PiPEntries once the new entry is filled in.
                                    Array.Resize(ref entries, entries.Length + 1);
                                    entries[entries.Length - 1] = new PiPEntry();
                                    entries[entries.Length - 1].HPos = pip[pipID].LoopPiPMetadataBlockHeader.PiPMetadataBlockHeader[pipHeaderID].PiPMetadataBlockData[pipMetadataBlockData].PiPHorizontalPosition;
                                    entries[entries.Length - 1].VPos = pip[pipID].LoopPiPMetadataBlockHeader.PiPMetadataBlockHeader[pipHeaderID].PiPMetadataBlockData[pipMetadataBlockData].PiPVerticalPosition;
                                    entries[entries.Length - 1].m_timeStamp = (long)pip[pipID].LoopPiPMetadataBlockHeader.PiPMetadataBlockHeader[pipHeaderID].PiPMetadataBlockData[pipMetadataBlockData].PiPMetadataTimeStamp;
                                    entries[entries.Length - 1].Scale = (PiPScaleType)pip[pipID].LoopPiPMetadataBlockHeader.PiPMetadataBlockHeader[pipHeaderID].PiPMetadataBlockData[pipMetadataBlockData].PiPScaleType;
                                    pi.PiPData[pi.PiPData.Length - 1].PiPEntries = entries;
                                }
                            }
                        }
                    }
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// Collects every PiPMetadata entry whose ParentObjectID equals the playlist ID, keeping
        /// the block's order. It returns null rather than an empty array when the block is missing
        /// or nothing matches, and fillPlayLists checks for that null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Scenarist.AuthoringDBFile.PiPMetadataBlock.PiPMetadataType[] getPiP(int playListID, Scenarist5.AuthoringDBFile.AuthoringDBFile project)
        {
            Scenarist.AuthoringDBFile.PiPMetadataBlock.PiPMetadataType[] pip = null;
            if (project.Disc.PiPMetadata_Block != null)
            {
                if (project.Disc.PiPMetadata_Block.PiPMetadata != null)
                {
                    for (int pipId = 0; pipId < project.Disc.PiPMetadata_Block.PiPMetadata.Length; pipId++)
                    {
                        if (project.Disc.PiPMetadata_Block.PiPMetadata[pipId].ParentObjectID == playListID)
                        {
                            if (pip == null)
                                pip = new Scenarist.AuthoringDBFile.PiPMetadataBlock.PiPMetadataType[0];
                            Array.Resize(ref pip, pip.Length + 1);
                            pip[pip.Length - 1] = project.Disc.PiPMetadata_Block.PiPMetadata[pipId];
                        }
                    }
                }
            }
            return pip;
        }
        /// <summary>
        /// Turns the command list with the given ID into text. The first CmdList whose ID matches
        /// is used, and the result is an empty string when there is no block, no match, or no
        /// CmdInfo or Cmd array.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string commandsToString(Scenarist5.AuthoringDBFile.AuthoringDBFile scenarist, int ID)
        {
            if (scenarist.Disc.CmdList_Block == null) return "";
            for (int cmd = 0; cmd < scenarist.Disc.CmdList_Block.CmdList.Length; cmd++)
            {
                if (scenarist.Disc.CmdList_Block.CmdList[cmd].ID == ID)
                {
                    if (scenarist.Disc.CmdList_Block.CmdList[cmd].CmdInfo != null)
                    {
                        if (scenarist.Disc.CmdList_Block.CmdList[cmd].CmdInfo.Cmd != null)
                        {
                            // Each command takes three 32-bit words, so for example three commands
                            // give a buffer of nine uints.
                            uint[] buffer = new uint[scenarist.Disc.CmdList_Block.CmdList[cmd].CmdInfo.Cmd.Length * 3];
                            for (int cod = 0; cod < scenarist.Disc.CmdList_Block.CmdList[cmd].CmdInfo.Cmd.Length; cod++)
                            {
                                // operation_code is read as three 8-character hex fields at
                                // offsets 0, 8 and 16, so it must hold at least 24 hex digits, or
                                // Substring or uint.Parse throws.
                                uint code0 = uint.Parse(scenarist.Disc.CmdList_Block.CmdList[cmd].CmdInfo.Cmd[cod].operation_code.Substring(0, 8), System.Globalization.NumberStyles.AllowHexSpecifier);
                                uint code1 = uint.Parse(scenarist.Disc.CmdList_Block.CmdList[cmd].CmdInfo.Cmd[cod].operation_code.Substring(8, 8), System.Globalization.NumberStyles.AllowHexSpecifier);
                                uint code2 = uint.Parse(scenarist.Disc.CmdList_Block.CmdList[cmd].CmdInfo.Cmd[cod].operation_code.Substring(16, 8), System.Globalization.NumberStyles.AllowHexSpecifier);
                                buffer[cod * 3] = code0;
                                buffer[cod * 3 + 1] = code1;
                                buffer[cod * 3 + 2] = code2;
                            }
                            return Muxer.BdcCompiler.HDMVDecompiler.Decompile(buffer);
                        }
                    }
                }
            }
            return "";
        }
        /// <summary>
        /// Fills MovieObjects, then the index titles, then first playback and top menu from the
        /// Scenarist index block. It returns early, changing nothing, when the database or its
        /// index block is null. MovieObjects and IndexFile.Titles are replaced only when their
        /// source arrays exist; otherwise they keep their earlier values.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void fillIndexTitlesAndMovieObjects(Scenarist5.AuthoringDBFile.AuthoringDBFile scenarist)
        {
            if (scenarist == null) return;
            if (scenarist.Disc.Index_Block == null) return;
            if (scenarist.Disc.Index_Block.MovieObject_Block != null)
            {
                if (scenarist.Disc.Index_Block.MovieObject_Block.MovieObject != null)
                {
                    // MovieObjects is sized to the source array and filled by position, so each
                    // movie object keeps its index in the source.
                    MovieObjects = new MovieObject[scenarist.Disc.Index_Block.MovieObject_Block.MovieObject.Length];
                    for (int jtItem = 0; jtItem < scenarist.Disc.Index_Block.MovieObject_Block.MovieObject.Length; jtItem++)
                    {
                        if (scenarist.Disc.Index_Block.MovieObject_Block.MovieObject[jtItem].ID > ProjectInfo.MaxID)
                            ProjectInfo.MaxID = scenarist.Disc.Index_Block.MovieObject_Block.MovieObject[jtItem].ID;

                        MovieObjects[jtItem] = new MovieObject();
                        MovieObjects[jtItem].BDID = scenarist.Disc.Index_Block.MovieObject_Block.MovieObject[jtItem].BDID;
                        MovieObjects[jtItem].Name = scenarist.Disc.Index_Block.MovieObject_Block.MovieObject[jtItem].Name;
                        MovieObjects[jtItem].ID = scenarist.Disc.Index_Block.MovieObject_Block.MovieObject[jtItem].ID;
                        // The three flags are only ever set to their restricted value here. When a
                        // Scenarist flag is false, the field keeps whatever a new MovieObject
                        // starts with.
                        if (scenarist.Disc.Index_Block.MovieObject_Block.MovieObject[jtItem].menu_call_mask)
                            MovieObjects[jtItem].MenuCall = MOFlags.Disabled;
                        if (scenarist.Disc.Index_Block.MovieObject_Block.MovieObject[jtItem].resume_intention_flag)
                            MovieObjects[jtItem].ResumeIntention = MOResumeFlags.Suspended;
                        if (scenarist.Disc.Index_Block.MovieObject_Block.MovieObject[jtItem].title_search_mask)
                            MovieObjects[jtItem].TitleSearch = MOFlags.Disabled;
                        MovieObjects[jtItem].Commands = commandsToString(scenarist, scenarist.Disc.Index_Block.MovieObject_Block.MovieObject[jtItem].CmdList_id_ref);
                    }
                }
            }
            if (scenarist.Disc.Index_Block.Title_Block.Title != null)
            {
                // Titles are rebuilt by position from the title block, and the Scenarist BDID
                // becomes TitleNumber.
                IndexFile.Titles = new IndexTitle[scenarist.Disc.Index_Block.Title_Block.Title.Length];
                for (int ttlitem = 0; ttlitem < scenarist.Disc.Index_Block.Title_Block.Title.Length; ttlitem++)
                {

                    if (scenarist.Disc.Index_Block.Title_Block.Title[ttlitem].ID > ProjectInfo.MaxID)
                        ProjectInfo.MaxID = scenarist.Disc.Index_Block.Title_Block.Title[ttlitem].ID;

                    IndexFile.Titles[ttlitem] = new IndexTitle();
                    IndexFile.Titles[ttlitem].Name = scenarist.Disc.Index_Block.Title_Block.Title[ttlitem].Name;
                    IndexFile.Titles[ttlitem].ID = scenarist.Disc.Index_Block.Title_Block.Title[ttlitem].ID;
                    IndexFile.Titles[ttlitem].PlaybackType = (PlaybackType)scenarist.Disc.Index_Block.Title_Block.Title[ttlitem].Title_playback_type;
                    IndexFile.Titles[ttlitem].ObjectType = (ObjectType)scenarist.Disc.Index_Block.Title_Block.Title[ttlitem].Title_object_type;
                    // Title_access_type is a string and is parsed as an integer before the cast,
                    // so non-numeric text throws.
                    IndexFile.Titles[ttlitem].AccessFlag = (TitleAccessFlag)int.Parse(scenarist.Disc.Index_Block.Title_Block.Title[ttlitem].Title_access_type);
                    IndexFile.Titles[ttlitem].TitleNumber = scenarist.Disc.Index_Block.Title_Block.Title[ttlitem].BDID;
                    // Any playback type other than Interactive or the enum default is forced to
                    // Interactive. For Java titles this is corrected again below from the raw
                    // value.
                    if (IndexFile.Titles[ttlitem].PlaybackType != PlaybackType.Interactive && IndexFile.Titles[ttlitem].PlaybackType != default(PlaybackType))
                        IndexFile.Titles[ttlitem].PlaybackType = PlaybackType.Interactive;
                    // Title_obj_id_ref is first tried as a movie object. A result with ID 0 means
                    // no match, and Object is then left as it was.
                    Scenarist.AuthoringDBFile.IndexBlock.MovieObjectType movieObj = getMovieObject(scenarist, scenarist.Disc.Index_Block.Title_Block.Title[ttlitem].Title_obj_id_ref);
                    if (movieObj.ID != 0)
                    {
                        IndexFile.Titles[ttlitem].Object = movieObj.BDID;
                    }
                    // For Java titles, Object is overwritten with the getJavaObject result, and
                    // the raw playback values 2 and 3 choose Movie and Interactive. Other values
                    // keep the earlier type.
                    if (IndexFile.Titles[ttlitem].ObjectType == ObjectType.JavaObject)
                    {
                        IndexFile.Titles[ttlitem].Object = getJavaObject(scenarist, scenarist.Disc.Index_Block.Title_Block.Title[ttlitem].Title_obj_id_ref);
                        if (scenarist.Disc.Index_Block.Title_Block.Title[ttlitem].Title_playback_type == 2)
                            IndexFile.Titles[ttlitem].PlaybackType = PlaybackType.Movie;
                        if (scenarist.Disc.Index_Block.Title_Block.Title[ttlitem].Title_playback_type == 3)
                            IndexFile.Titles[ttlitem].PlaybackType = PlaybackType.Interactive;
                    }
                }
            }
            //FIRST PLAYBACK
            if (scenarist.Disc.Index_Block.FirstPlayback_Block.FirstPlayback.ID > ProjectInfo.MaxID)
                ProjectInfo.MaxID = scenarist.Disc.Index_Block.FirstPlayback_Block.FirstPlayback.ID;
            // The first playback title's name comes from the localized resource string rather than
            // from the database.
            IndexFile.FirstPlay.Name = Properties.Resources.ResourceManager.GetString("firstPlaybackTitle");
            IndexFile.FirstPlay.ID = scenarist.Disc.Index_Block.FirstPlayback_Block.FirstPlayback.ID;
            // HDMV_Title_playback_type sets the type first. For Java objects,
            // BD_J_Title_playback_type values 2 and 3 override it below.
            IndexFile.FirstPlay.PlaybackType = (PlaybackType)scenarist.Disc.Index_Block.FirstPlayback_Block.FirstPlayback.HDMV_Title_playback_type;
            IndexFile.FirstPlay.ObjectType = (ObjectType)scenarist.Disc.Index_Block.FirstPlayback_Block.FirstPlayback.FirstPlayback_object_type;
            IndexFile.FirstPlay.TitleNumber = scenarist.Disc.Index_Block.FirstPlayback_Block.FirstPlayback.BDID;
            // The first playback object is resolved as a movie object first and, for Java objects,
            // replaced with the getJavaObject result, in the same way as for titles.
            Scenarist.AuthoringDBFile.IndexBlock.MovieObjectType movieObj0 = getMovieObject(scenarist, scenarist.Disc.Index_Block.FirstPlayback_Block.FirstPlayback.FirstPlayback_obj_id_ref);
            if (movieObj0.ID != 0)
            {
                IndexFile.FirstPlay.Object = movieObj0.BDID;
            }
            if (IndexFile.FirstPlay.ObjectType == ObjectType.JavaObject)
            {
                IndexFile.FirstPlay.Object = getJavaObject(scenarist, scenarist.Disc.Index_Block.FirstPlayback_Block.FirstPlayback.FirstPlayback_obj_id_ref);
                if (scenarist.Disc.Index_Block.FirstPlayback_Block.FirstPlayback.BD_J_Title_playback_type == 2)
                    IndexFile.FirstPlay.PlaybackType = PlaybackType.Movie;
                if (scenarist.Disc.Index_Block.FirstPlayback_Block.FirstPlayback.BD_J_Title_playback_type == 3)
                    IndexFile.FirstPlay.PlaybackType = PlaybackType.Interactive;
            }
            //END FIRST PLAYBACK
            //TOP MENU
            if (scenarist.Disc.Index_Block.TopMenu_Block.TopMenu.ID > ProjectInfo.MaxID)
                ProjectInfo.MaxID = scenarist.Disc.Index_Block.TopMenu_Block.TopMenu.ID;
            // The top menu follows the same steps as first playback: a resource name, the HDMV
            // type, a movie object lookup, then a Java object override.
            IndexFile.TopMenu.Name = Properties.Resources.ResourceManager.GetString("topMenuTitle");
            IndexFile.TopMenu.ID = scenarist.Disc.Index_Block.TopMenu_Block.TopMenu.ID;
            IndexFile.TopMenu.PlaybackType = (PlaybackType)scenarist.Disc.Index_Block.TopMenu_Block.TopMenu.HDMV_Title_playback_type;
            IndexFile.TopMenu.ObjectType = (ObjectType)scenarist.Disc.Index_Block.TopMenu_Block.TopMenu.TopMenu_object_type;
            IndexFile.TopMenu.TitleNumber = scenarist.Disc.Index_Block.TopMenu_Block.TopMenu.BDID;
            // A movie object with ID 0 counts as not found, and TopMenu.Object is then left
            // unchanged.
            Scenarist.AuthoringDBFile.IndexBlock.MovieObjectType movieObj1 = getMovieObject(scenarist, scenarist.Disc.Index_Block.TopMenu_Block.TopMenu.TopMenu_obj_id_ref);
            if (movieObj1.ID != 0)
            {
                IndexFile.TopMenu.Object = movieObj1.BDID;
            }
            if (IndexFile.TopMenu.ObjectType == ObjectType.JavaObject)
            {
                // For a Java top menu, the object comes from getJavaObject. Only
                // BD_J_Title_playback_type values 2 and 3 change the HDMV-derived type.
                IndexFile.TopMenu.Object = getJavaObject(scenarist, scenarist.Disc.Index_Block.TopMenu_Block.TopMenu.TopMenu_obj_id_ref);
                if (scenarist.Disc.Index_Block.TopMenu_Block.TopMenu.BD_J_Title_playback_type == 2)
                    IndexFile.TopMenu.PlaybackType = PlaybackType.Movie;
                if (scenarist.Disc.Index_Block.TopMenu_Block.TopMenu.BD_J_Title_playback_type == 3)
                    IndexFile.TopMenu.PlaybackType = PlaybackType.Interactive;
            }
            //END TOP MENU
        }
    }
}
