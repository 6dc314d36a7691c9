/*
 * Builds the muxer's playlist structures from the editor's playlists and checks them against disc
 * rules along the way. The methods read the editor model (Clips, ProjectInfo, ProjectSettings) and
 * write into the MuxerProject, clip info and MoviePlayListFileMPLS objects passed in by the
 * caller. fillAngles writes into the last element of the muxer play item array, while mark and PiP
 * timestamps look entries up in that array by play item ID, so the array must already hold the
 * built items. The seamless methods link each clip to the clip of the previous play item, which
 * also stops those clips from muxing in a thread. Problems go to the optional logCompilation
 * callback, and every call to it is guarded against null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Xml.Serialization;
using BDEditor.Constants;
using BDEditor.Languages;
using BDEditor.Utils;
using Muxer.ClipInfo;
using Muxer.Playlist;
using Muxer.Project;
using Muxer.TransportStream;
using BDEditor.Project.Clips;
using BDEditor.Project.PlayLists;
using PlayList = BDEditor.Project.PlayLists.PlayList;
using PlayItem = BDEditor.Project.PlayLists.PlayItem;

namespace BDEditor.Project
{

    //Main project class for BD 
    public partial class BBProject
    {

        //***********************************************************************************************************
        //*** UHD Spec checker ************************************************************************************
        //***********************************************************************************************************
        #region UHD

        //here we have fills the clips limitation +splayitem limitation
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void checkUHDBDSpecLimitationsForPlayList(OnLogOutputEvent logCompilation,PlayList myPList)
        {
            // One try covers all three passes, so an exception (for example int.Parse on a
            // non-numeric ClipID) stops every check that remains and only the single PLINTERNAL6
            // message is logged.
            try
            {
                //Note, that we cant use muxerProject.GetClipM2TSByID here due to playItems clips may be unmuxed
                if (myPList.PlayItems != null)
                {
                    // Main path clips are looked up in the editor's Clips model by BD ID; a clip
                    // that is not found is skipped without any message.
                    for (int i = 0; i < myPList.PlayItems.Length; i++)
                    {
                        // int.Parse throws on an empty or non-numeric ClipID, which jumps to the
                        // catch below and skips the subpath checks.
                        BDEditor.Project.Clips.Clip clipp = Clips.GetClipByBDID((int)int.Parse(myPList.PlayItems[i].ClipID));
                        // Each offending play item is logged separately, so a clip used by several
                        // play items gives several identical errors.
                        if ((clipp != null) && (!clipp.IsUHDAllowed()))
                        {
                            if (logCompilation != null)
                            {
                                // The message carries the clip's ApplicationType as a number, the
                                // clip ID and the playlist ID.
                                logCompilation(global::Muxer.Project.LogOutputSeverity.Error, SpecError.CLIPTYPEERR + " " +
                                    ((int)clipp.ApplicationType).ToString() + " (clip " + clipp.ClipID + ") used in playlist " + myPList.PlayListID.ToString(), 200, 0, 0, false, true);
                            }

                        }

                    }
                }
                //here we need check both PL and PLC Subpaths. As result, we has all subpath clips are UHD and doesnt contain illegal calculations
                if (myPList.SubPaths != null)
                {
                    // Second pass: every sub play item of every subpath gets the same clip-type
                    // check as the main path.
                    for (int j = 0; j < myPList.SubPaths.Length; j++)
                    {
                        // Subpaths with no sub play items are allowed and simply skipped.
                        if (myPList.SubPaths[j].SubPlayItems != null)
                        {
                            for (int m = 0; m < myPList.SubPaths[j].SubPlayItems.Length; m++)
                            {
                                BDEditor.Project.Clips.Clip clip = Clips.GetClipByBDID((int)int.Parse(myPList.SubPaths[j].SubPlayItems[m].ClipID));
                                if ((clip != null) && (!clip.IsUHDAllowed()))
                                {
                                    if (logCompilation != null)
                                    {
                                        logCompilation(global::Muxer.Project.LogOutputSeverity.Error, SpecError.CLIPTYPEERR + " " +
                                            ((int)clip.ApplicationType).ToString() + " (clip " + clip.ClipID + ") used in playlist " + myPList.PlayListID.ToString(), 200, 0, 0, false, true);
                                    }
                                }

                            }
                        }
                    }
                }


                // Third pass checks the subpath itself (its SubPathType) rather than the clips it
                // refers to.
                if (myPList.SubPaths != null)
                {
                    for (int k = 0; k < myPList.SubPaths.Length; k++)
                    {
                        // Failure is decided by the subpath's own IsUHDAllowed; the log shows the
                        // numeric SubPathType.
                        if (!myPList.SubPaths[k].IsUHDAllowed())
                        {
                            if (logCompilation != null)
                            {
                                logCompilation(global::Muxer.Project.LogOutputSeverity.Error,Constants.SpecError.SUBPATHTYPE+" "+
                                    ((int)myPList.SubPaths[k].SubPathType).ToString()+" used in playlist "+myPList.PlayListID.ToString(), 200, 0, 0, false, true);
                            }
                        }

                    }
                }

            }
            catch (Exception ex)
            {
                // The exception message is appended to the playlist ID, so the log shows which
                // playlist failed the check.
                if (logCompilation != null)
                {
                    logCompilation(Muxer.Project.LogOutputSeverity.Error, BDEditor.Constants.LogError.PLINTERNAL6 + myPList.PlayListID.ToString() + ": " + ex.Message, 200, 0, 0, false, true);
                }
            }
        }


        /// <summary>
        /// Static metadata is added only when ProjectInfo.BDVersion parses to 300 or more; for
        /// lower versions nothing is done or logged. subres records how far the lookup got: 1 means
        /// no muxer clip, 2 no primary video, 3 the MES file is missing, 4 the codec index matched
        /// neither branch. Otherwise it holds the value returned by the add routine, and any value
        /// other than 0 is logged as an error.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void setStaticMetadataUHDOnly(MuxerProject muxerProject, PlayItem myPItem, PlayList myPList, MoviePlayListFileMPLS muxPList, OnLogOutputEvent logCompilation)
        {
            // int.Parse throws if BDVersion is not numeric; this method has no catch, so the
            // exception goes to the caller.
            if (int.Parse(ProjectInfo.BDVersion) >= 300)
            {

                // Starts at 1 so that a failed muxer clip lookup is reported as result 1.
                int subres = 1;
                // The lookup uses the muxer project's clips, which are keyed by file_index, so the
                // ClipID must match a clip that is being muxed.
                Muxer.Project.Clip muxClip = muxerProject.GetClipM2TSByID(uint.Parse(myPItem.ClipID));
                //UHD only! static metadata
                if (muxClip != null)
                {
                    // Each nested check raises subres before it tests the next condition, so the
                    // logged value shows the first step that failed.
                    subres = 2;
                    if (muxClip.primary_video != null)
                    {
                        subres = 3;
                        // The MES file path comes from the primary video stream; the metadata
                        // values are read from that file and not from the stream itself.
                        if (File.Exists(muxClip.primary_video.mes_file_name))
                        {
                            // Set before the codec test, so a CodecIndex other than 36 or 27
                            // leaves result 4.
                            subres = 4;

                            MesReader mesReader = new MesReader(muxClip.primary_video.mes_file_name);

                            // CodecIndex 36 uses the HEVC routine, which also gets the clip's
                            // file_index. Its return value replaces subres, so it must return 0 on
                            // success.
                            if (mesReader.GetInt("CodecIndex") == 36)
                            {
                                subres = addStaticMetadataHevc(muxPList, mesReader, (int)muxClip.file_index);
                            }


                            // The codec index is read from the file a second time; only one of the
                            // two values can match, so at most one add routine runs.
                            if (mesReader.GetInt("CodecIndex") == 27)
                            {
                                // CodecIndex 27 uses the AVC routine, which gets no clip index.
                                subres = addStaticMetadataAvc(muxPList, mesReader);
                            }
                        }
                    }

                }

                // Any result other than 0 is logged with the playlist ID and the numeric result.
                if (subres != 0)
                {
                    if (logCompilation != null)
                    {
                        logCompilation(global::Muxer.Project.LogOutputSeverity.Error, LogError.PLSTATIC + myPList.PlayListID.ToString() + ", res: " + subres.ToString(), 200, 0, 0, true, true);
                    }
                    // Only a failed clip lookup gets extra detail: the play item and clip ID,
                    // followed by a list of the file indexes the muxer knows.
                    if (subres == 1)
                    {
                        if (logCompilation != null)
                        {
                            logCompilation(global::Muxer.Project.LogOutputSeverity.Error, LogError.PLSTATIC3 + myPItem.PlayItemID.ToString() + ", clipid: " + myPItem.ClipID, 200, 0, 0, true, true);
                        }
                        try
                        {
                            // Example: muxer clips with file_index 1 and 5 give "Known clips:
                            // 1;5;".
                            string logtxt = "Known clips: ";
                            // The empty catch below means a failure while building or logging this
                            // text never stops compilation.
                            if (muxerProject.Clips != null)
                            {
                                for (int i = 0; i < muxerProject.Clips.Length; i++)
                                {
                                    logtxt = logtxt + muxerProject.Clips[i].file_index.ToString() + ";";
                                }
                            }
                            if (logCompilation != null)
                            {
                                logCompilation(global::Muxer.Project.LogOutputSeverity.Error, "Static metadata lookup. " + logtxt, 200, 0, 0, true, true);
                            }
                        }
                        catch
                        {
                        }
                    }


                }
            }
        }
        #endregion

        /// <summary>
        /// Copies the playlist's timeline marks into a new PlayListMark, replacing any existing
        /// one, and keeps each mark inside the IN/OUT range of the play item it refers to. If the
        /// playlist has no TimeMarks, muxPList.PlayListMark is left unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void fillTimeMarks(PlayList myPList, MoviePlayListFileMPLS muxPList, MoviePlayListFileMPLSPlayListPlayItem[] muxPItems, OnLogOutputEvent logCompilation)
        {
            //timemarks

            if (myPList.TimeMarks != null)
            {
                // The mark array has one slot per editor time mark, in the same order, so mark t
                // in the log is the editor's mark t.
                muxPList.PlayListMark = new MoviePlayListFileMPLSPlayListMark();
                muxPList.PlayListMark.Loop_PL_Mark = new MoviePlayListFileMPLSPlayListMarkPL_Mark[myPList.TimeMarks.Length];
                for (int t = 0; t < myPList.TimeMarks.Length; t++)
                {
                    muxPList.PlayListMark.Loop_PL_Mark[t] = new MoviePlayListFileMPLSPlayListMarkPL_Mark();
                    muxPList.PlayListMark.Loop_PL_Mark[t].mark_type = (MoviePlayListFileMPLSPlayListMarkPL_Mark.MarkType)myPList.TimeMarks[t].MarkType;
                    // RefToPI is cast to ushort without a range check; an index outside muxPItems
                    // is handled by the try below.
                    muxPList.PlayListMark.Loop_PL_Mark[t].ref_to_PlayItem_id = (ushort)myPList.TimeMarks[t].RefToPI;
                    // The presentation start offset is added first and the sum is halved. Example:
                    // TimePTS 180000 with PresentationStartTime 0 gives mark_time_stamp 90000. The
                    // IN/OUT times it is compared with below must use the same halved scale.
                    muxPList.PlayListMark.Loop_PL_Mark[t].mark_time_stamp = (uint)((myPList.TimeMarks[t].TimePTS + ProjectSettings.PresentationStartTime) / 2);
                    muxPList.PlayListMark.Loop_PL_Mark[t].entry_ES_PID = 0xFFFF;
                    muxPList.PlayListMark.Loop_PL_Mark[t].duration = 0;

                    // playItem stays null when ref_to_PlayItem_id is outside muxPItems, because
                    // the empty catch swallows the index exception.
                    MoviePlayListFileMPLSPlayListPlayItem playItem = null;
                    try
                    {
                        playItem = muxPItems[muxPList.PlayListMark.Loop_PL_Mark[t].ref_to_PlayItem_id];
                    }
                    catch { }

                    BDEditor.Project.Clips.Clip clip = null;
                    // When playItem is null, the dereference throws and the empty catch leaves
                    // clip null. A clip name that is not numeric also leaves it null.
                    try
                    {
                        clip = Clips.GetClipByBDID(int.Parse(playItem.Clip_Information_file_name));
                    }
                    catch { }
                    // A mark whose play item cannot be found is written as computed, with no range
                    // check, no clamping and no log message.
                    if (playItem != null)
                    {
                        if (clip != null)
                        {
                            // The tolerance is one frame in the same halved scale, plus one.
                            // Example: if FramesToPTS returns 3754 for one frame, 3754/2 + 1 =
                            // 1878, so a mark up to 1878 past OUT_time is clamped without an
                            // error.
                            int allowableOffset = (int)Times.FramesToPTS(1, clip.GetFrameRate(this)) / 2 + 1; //1 frame +1pts
                            // The subtraction is done only after the greater-than test, so the
                            // unsigned difference cannot wrap around.
                            if (muxPList.PlayListMark.Loop_PL_Mark[t].mark_time_stamp > playItem.OUT_time)
                            {                                
                                // Only marks beyond the tolerance are logged. Smaller overruns are
                                // clamped silently below.
                                if (muxPList.PlayListMark.Loop_PL_Mark[t].mark_time_stamp - playItem.OUT_time > allowableOffset)
                                {
                                    if (logCompilation != null)
                                    {
                                        logCompilation(global::Muxer.Project.LogOutputSeverity.Error, "Timeline Mark error: playlist " + myPList.PlayListID.ToString() + ", mark " + t.ToString() + " has timestamp bigger than PlayItem OUT timestamp ", 200, 0, 0, false, false);
                                    }
                                }
                            }

                            // Mirror of the OUT check: IN_time minus the mark is computed only
                            // when the mark is smaller, so this subtraction cannot wrap either.
                            if (muxPList.PlayListMark.Loop_PL_Mark[t].mark_time_stamp < playItem.IN_time)
                            {
                                if (playItem.IN_time - muxPList.PlayListMark.Loop_PL_Mark[t].mark_time_stamp > allowableOffset)
                                {
                                    if (logCompilation != null)
                                    {
                                        logCompilation(global::Muxer.Project.LogOutputSeverity.Error, "Timeline Mark error: playlist " + myPList.PlayListID.ToString() + ", mark " + t.ToString() + " has timestamp smaller than PlayItem IN timestamp ", 200, 0, 0, false, false);
                                    }
                                }
                            }
                        }

                        // Clamping runs whether or not the clip was found or an error was logged,
                        // so every mark with a known play item ends up inside [IN_time, OUT_time].
                        if (muxPList.PlayListMark.Loop_PL_Mark[t].mark_time_stamp > playItem.OUT_time)
                        {
                            muxPList.PlayListMark.Loop_PL_Mark[t].mark_time_stamp = playItem.OUT_time;
                        }

                        if (muxPList.PlayListMark.Loop_PL_Mark[t].mark_time_stamp < playItem.IN_time)
                        {
                            muxPList.PlayListMark.Loop_PL_Mark[t].mark_time_stamp = playItem.IN_time;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds one PiP metadata block to the playlist's extension data for each PiPData item of
        /// this play item that has entries. Blocks build up across calls, so calling it for several
        /// play items of the same playlist appends all their blocks. Any exception is logged with
        /// the playlist's file_index and ends processing of the rest of this play item's PiP data.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void setPiPMetadataRegularBDOnly(PlayItem myPItem, MoviePlayListFileMPLS muxPList, 
            MoviePlayListFileMPLSPlayListPlayItem[] muxPItems, OnLogOutputEvent logCompilation)
        {
            //PiP
            //        It is mandatory that at most only two
            //entries have mpls_first_play flag set to "1" and they shall be
            //PiP PlayItem{1...255} and PiP PlayItem{0} respectively                 
            try
            {
            if (myPItem.PiPData != null)
            {//3.*
                // The extension data containers are created inside the loop, so they exist once
                // any PiPData item is present, even if no block is added.
                for (int i = 0; i < myPItem.PiPData.Length; i++)
                {//3.0



                    // Existing ExtensionData and pip_metadata are kept, so blocks from earlier
                    // play items remain.
                    if (muxPList.ExtensionData == null)
                    {
                        muxPList.ExtensionData = new MoviePlayListFileMPLSExtensionData();
                    }


                    if (muxPList.ExtensionData.pip_metadata == null)
                    {
                        muxPList.ExtensionData.pip_metadata = new PipMetadata();
                    }

                    if (muxPList.ExtensionData.pip_metadata.metadata_block_entries == null)
                    {
                        // Starting from an empty array lets the Resize below grow it without a
                        // null case.
                        muxPList.ExtensionData.pip_metadata.metadata_block_entries = new metadata_block_entrie[0];
                    }
                    if (myPItem.PiPData[i].PiPEntries != null)
                    {//pip pl entries>0
                        // The block is built in a local copy of the array. It is stored back only
                        // at the end of the branch, so an exception before then leaves the
                        // playlist's block list as it was.
                        metadata_block_entrie[] entries = muxPList.ExtensionData.pip_metadata.metadata_block_entries;
                        //add
                        Array.Resize<metadata_block_entrie>(ref entries, entries.Length + 1);
                        entries[entries.Length - 1] = new metadata_block_entrie();

                        entries[entries.Length - 1].is_luma_key = myPItem.PiPData[i].IsLumaKey;
                        entries[entries.Length - 1].pip_timeline_type = (byte)myPItem.PiPData[i].PiPType;
                        entries[entries.Length - 1].ref_to_PlayItem_id = (ushort)myPItem.PiPData[i].RefToPlayItemID;
                        entries[entries.Length - 1].ref_to_secondary_video_stream_id = (byte)myPItem.PiPData[i].RefToVideoStream;
                        entries[entries.Length - 1].trick_playing_flag = myPItem.PiPData[i].TrickPlaying;
                        entries[entries.Length - 1].upper_limit_luma_key = myPItem.PiPData[i].LumaKeyValue;

                        //PiP entries processing
                        pip_metadata_entrie[] pmdEnt = entries[entries.Length - 1].pip_metadata_entries;
                        // A new block's pip_metadata_entries starts null; Array.Resize on null
                        // creates a new array with one slot per PiP entry.
                        Array.Resize<pip_metadata_entrie>(ref pmdEnt, myPItem.PiPData[i].PiPEntries.Length);
                        entries[entries.Length - 1].pip_metadata_entries = pmdEnt;
                        for (int k = 0; k < myPItem.PiPData[i].PiPEntries.Length; k++)
                        {
                            entries[entries.Length - 1].pip_metadata_entries[k] = new pip_metadata_entrie();
                            entries[entries.Length - 1].pip_metadata_entries[k].pip_horizontal_position = (ushort)myPItem.PiPData[i].PiPEntries[k].HPos;
                            // The cast to uint happens before the division, so the value is halved
                            // in unsigned arithmetic. Example: m_timeStamp 180000 gives 90000.
                            entries[entries.Length - 1].pip_metadata_entries[k].pip_metadata_time_stamp = (uint)myPItem.PiPData[i].PiPEntries[k].m_timeStamp / 2;
                            try
                            {
                                // Then it is offset by the IN_time of the play item the block
                                // refers to. Example: 90000 + IN_time 45000 = 135000. If
                                // RefToPlayItemID is outside muxPItems, the empty catch keeps the
                                // value without the offset.
                                entries[entries.Length - 1].pip_metadata_entries[k].pip_metadata_time_stamp +=
                                    muxPItems[myPItem.PiPData[i].RefToPlayItemID].IN_time;
                            }
                            catch
                            {

                            }

                            entries[entries.Length - 1].pip_metadata_entries[k].pip_scale = (byte)myPItem.PiPData[i].PiPEntries[k].Scale;
                            entries[entries.Length - 1].pip_metadata_entries[k].pip_vertical_position = (ushort)myPItem.PiPData[i].PiPEntries[k].VPos;

                        }



                        // Writing the grown array back makes the new block part of the playlist.
                        muxPList.ExtensionData.pip_metadata.metadata_block_entries = entries;
                    }//pip pl entries
                }//3.0
            }//PiP
            }
            catch (Exception ex)
              {
                if (logCompilation != null)
                {
                    logCompilation(global::Muxer.Project.LogOutputSeverity.Error, LogError.PLPIPERR+muxPList.file_index.ToString()+": " + ex.Message, 200, 0, 0, true, true);
                }
            }
        }

        /// <summary>
        /// Copies this play item's angle clips into the multi-clip entries of the last muxer play
        /// item. The caller must have appended this play item's muxer entry before calling, or the
        /// angles land on the wrong item. An empty array throws IndexOutOfRange, and nothing here
        /// catches it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void fillAngles(PlayItem myPItem, MoviePlayListFileMPLSPlayListPlayItem[] muxPItems)
        {
            //angles
            if (myPItem.Angles != null)
            {
                if (myPItem.Angles.Angles != null)
                {
                    // A non-null but empty angle list leaves the muxer play item unchanged,
                    // including is_multi_angle.
                    if (myPItem.Angles.Angles.Length > 0)
                    {
                        // is_multi_angle comes from the play item's own flag and not from the
                        // angle count.
                        muxPItems[muxPItems.Length - 1].is_multi_angle = myPItem.IsMultiAngle;
                        muxPItems[muxPItems.Length - 1].multi_clip_entries = new MoviePlayListFileMPLSPlayListPlayItemMulti_clip_entries();
                        muxPItems[muxPItems.Length - 1].multi_clip_entries.is_different_audios = myPItem.Angles.IsDifferentAudios; //that has marked now as if same angle = muxed
                        muxPItems[muxPItems.Length - 1].multi_clip_entries.is_seamless_angle_change = myPItem.Angles.IsSeamlessAngleChange;
                        muxPItems[muxPItems.Length - 1].multi_clip_entries.Loop_angle = new
                            MoviePlayListFileMPLSPlayListPlayItemSelect_is_multi_angleMulti_clip_entriesAngle[myPItem.Angles.Angles.Length];
                        for (int l = 0; l < myPItem.Angles.Angles.Length; l++)
                        {
                            muxPItems[muxPItems.Length - 1].multi_clip_entries.Loop_angle[l] = new
                            MoviePlayListFileMPLSPlayListPlayItemSelect_is_multi_angleMulti_clip_entriesAngle();
                            // The clip name is the numeric ClipID padded to five digits, for
                            // example "7" becomes "00007". int.Parse throws on a non-numeric ID.
                            muxPItems[muxPItems.Length - 1].multi_clip_entries.Loop_angle[l].Clip_Information_file_name =
                                int.Parse(myPItem.Angles.Angles[l].ClipID).ToString("00000");
                            // Every angle entry refers to STC sequence 0.
                            muxPItems[muxPItems.Length - 1].multi_clip_entries.Loop_angle[l].ref_to_STC_id = 0;
                        }

                    }
                }
            }
        }


        //*************************************************************************************
        //*** Seamless ************************************************************************
        //*************************************************************************************
        #region Seamless

        /* Notice, that FillSeamlessInfoForPrevClip MAY ALSO return result FALSE, if clip doesnt known or has ERROR. Which case is causing here, i dont know
* Still unclear if it makes sense here to be so strict. Unfortunately, FillSeamlessInfoForPrevClip doesnt return enough info in results, so we cant spot
* correct place where error occur. 
* 
* From authoring view we have more restricted conditions which has to be met in FullAuth project to get seamless compiled, but not allow checking here, so MUX error is never come due to seamless
* For TMD1 it may make sense to have a bit more strict conditions until authoring app code err-checking become more strict to get UDF importers functional
* 2015.08.18 very unclear, unfortunately. Cant find case when it returns false and compilation doesnt show any warning.
*/ 
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool fillSeamlessInfoForPrevClip(MuxerProject muxerProject,int prevClipID,Muxer.Project.Clip clip,string currentClipID, OnLogOutputEvent logCompilation)
        {
            // Marks the previous clip as seamless and records it in the current clip's
            // PrevClipBDID, then points the previous clip's info at the current clip through an
            // ATC delta entry. Returns false only when the clip info exists but the previous clip,
            // its primary video or that video's file is missing. If the clip info is not found, it
            // returns true even when the previous clip is missing too.
            Muxer.Project.Clip prevClip = muxerProject.GetClipM2TSByID((uint)prevClipID);
            if (prevClip != null)
            {
                // A seamless clip is excluded from threaded muxing; the current clip gets the same
                // treatment in fillSeamlessConnection.
                prevClip.AllowMuxInThread = false;
                prevClip.IsSeamless = true;
                if (clip != null)
                {
                    if (clip.PrevClipBDID == null)
                    {
                        clip.PrevClipBDID = new List<int>();
                    }
                    // The Contains check keeps each previous clip's file_index once, even when
                    // several play items or angles lead to the same current clip.
                    if (!clip.PrevClipBDID.Contains((int)prevClip.file_index))
                    {
                        clip.PrevClipBDID.Add((int)prevClip.file_index);
                    }
                }
            }
                   
            Muxer.ClipInfo.Clpi prevclpi = muxerProject.GetClipInfoByID((uint)prevClipID);
            if (prevclpi != null)
            {
                // The ATC delta array is replaced with a single entry, so a previous clip links to
                // only the last following clip written here. This is set before the checks below,
                // so it stays even when false is returned.
                prevclpi.clip_info.is_ATC_delta = true;
                prevclpi.clip_info.atc_delta_entries = new ATC_delta[1];
                prevclpi.clip_info.atc_delta_entries[0] = new ATC_delta();
                prevclpi.clip_info.atc_delta_entries[0].following_Clip_Information_file_name = currentClipID;
                // The || chain stops at the first true test, so prevClip.primary_video is never
                // read when prevClip is null.
                if ((prevClip == null) || (prevClip.primary_video == null) || !File.Exists(prevClip.primary_video.file_name))
                {
                    if (logCompilation != null)
                    {
                        logCompilation(global::Muxer.Project.LogOutputSeverity.Error, LogError.PLINTERNAL7 + prevClipID.ToString() + ", skipping", 200, 0, 0, true, true);
                    }
                    return false;
                }
                // The seamless duration is 131070 plus the primary video's duration in PTS, and is
                // set only after all checks pass.
                prevClip.SeamlessDurationPTS = 131070L + prevClip.primary_video.GetDurationPTS();
            }
            return true;
        }



        /// <summary>
        /// Applies seamless connection settings for the play item at index p when its
        /// ConnectionCondition is Seamless; any other condition returns true without changes. It
        /// returns false as soon as one link fails, leaving the links made before it in place. A
        /// non-numeric ClipID makes int.Parse or uint.Parse throw, and the exception reaches the
        /// caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool fillSeamlessConnection(MuxerProject muxerProject,PlayItem myPItem, PlayList myPList, OnLogOutputEvent logCompilation,int p)
        {
            if (myPItem.ConnectionCondition == BDEditor.Project.PlayLists.ConnectionCondition.Seamless)
            {
                //- enable attributes for this clip
                Muxer.Project.Clip thisClip1 = muxerProject.GetClipM2TSByID(uint.Parse(myPItem.ClipID));
                // A clip that is not found is skipped here. It is then passed on as null, so the
                // previous clip is still marked but PrevClipBDID is not updated.
                if (thisClip1 != null)
                {
                    thisClip1.AllowMuxInThread = false;
                    thisClip1.IsSeamless = true;
                }
                //- enable seamless for next clips
                if (p > 0)
                {
                    // The first play item (p = 0) has no predecessor, so only its own clip is
                    // marked. For later items the main clip of play item p - 1 is linked first.
                    if (fillSeamlessInfoForPrevClip(muxerProject, int.Parse(myPList.PlayItems[p - 1].ClipID), thisClip1, myPItem.ClipID, logCompilation) ==false)
                    {
                        return false;
                    }
                    //subprevclips - angle
                    if (myPList.PlayItems[p - 1].Angles != null)
                    {
                        if (myPList.PlayItems[p - 1].Angles.Angles != null)
                        {
                            // Each angle clip of the previous play item is also linked to this
                            // play item's main clip.
                            for (int a = 0; a < myPList.PlayItems[p - 1].Angles.Angles.Length; a++)
                            {
                                if (fillSeamlessInfoForPrevClip(muxerProject, int.Parse(myPList.PlayItems[p - 1].Angles.Angles[a].ClipID), thisClip1, myPItem.ClipID, logCompilation) == false)
                                {
                                    return false;
                                }
                            }
                        }
                    }

                    //subprevclips =  angle
                    //- enable seamless for this clip's angles

                    if (myPItem.Angles != null)
                    {
                        if (myPItem.Angles.Angles != null)
                        {
                            for (int a = 0; a < myPItem.Angles.Angles.Length; a++)
                            {
                                // Each angle clip of this play item is marked seamless and linked
                                // to the previous play item's main clip, with its own ClipID as
                                // the following clip name. Because each call replaces the single
                                // ATC delta entry, the previous clip's info ends up naming the
                                // last angle processed.
                                Muxer.Project.Clip clipA = muxerProject.GetClipM2TSByID(uint.Parse(myPItem.Angles.Angles[a].ClipID));
                                if (clipA != null)
                                {
                                    clipA.AllowMuxInThread = false;
                                    clipA.IsSeamless = true;
                                }
                                if (fillSeamlessInfoForPrevClip(muxerProject, int.Parse(myPList.PlayItems[p - 1].ClipID), clipA, myPItem.Angles.Angles[a].ClipID, logCompilation) == false)
                                {
                                    return false;
                                }

                            }
                        }
                    }//angles
                }
            }
            // Reached when the item is not seamless or when every link succeeded.
            return true;

        }


        #endregion

    }
}
