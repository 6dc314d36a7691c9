/*
 * Builds the editor's project model from a Scenarist authoring database. fillAssets rebuilds the
 * Assets collection from the folder, video, audio, IG and PG asset blocks, creating or reading MES
 * sidecar files to get durations and picture sizes. fillClips then rebuilds Clips, looking up each
 * clip stream by asset ID in that Assets collection, so it depends on fillAssets having run first.
 * Both methods pass every ID they read to ProjectInfo.SetMaxID. ScenUOPtoUOP unpacks a hex
 * user-operation mask into per-operation flags. The get* helpers are linear searches by ID over
 * database blocks, and ScenaristPTStoPTS and getVideoStartTimeScenarist convert Scenarist time
 * values.
 */
using BDEditor.Constants;
using BDEditor.Project.Clips;
using BDEditor.Project.Data;
using BDEditor.Project.UOP;
using BDEditor.Utils;
using MESManager;
using Muxer.TransportStream;
using Scenarist.AuthoringDBFile.ClipInfoBlock;
using System;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace BDEditor.Project
{
    public partial class BBProject
    {
        /// <summary>
        /// Fills Assets in a fixed order: folders, video, audio, IG, then PG. It returns false only
        /// when the asset block is missing and true otherwise. fillClips resolves stream references
        /// through the collection built here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool fillAssets(Scenarist5.AuthoringDBFile.AuthoringDBFile scenarist, ObraRel.FormSTMMain mainForm)
        {
            // Assets is replaced before the null check, so a database without an asset block
            // leaves an empty collection rather than the previous project's assets.
            Assets = new Assets();

            //deal with nothing
            if (scenarist.Disc.Asset_Block == null)
                return false;

            // lastid starts at the current MaxID and is overwritten only by PG IDs below. If there
            // are no PG entries, the closing SetMaxID call receives this starting value again.
            var lastid = ProjectInfo.MaxID;

            //get folder data
            if (scenarist.Folder_Block.DataEditor != null &&
                scenarist.Folder_Block.DataEditor.Folders != null)
            {
                for (int a = 0; a < scenarist.Folder_Block.DataEditor.Folders.Length; ++a)
                {
                    var resultBDIndex = 0;
                    this.Assets.AddFolder(
                        scenarist.Folder_Block.DataEditor.Folders[a].ID,
                        scenarist.Folder_Block.DataEditor.Folders[a].Name,
                        out resultBDIndex);

                    // Folder IDs share the same ID space as assets, so each one is passed to
                    // SetMaxID too.
                    this.ProjectInfo.SetMaxID(scenarist.Folder_Block.DataEditor.Folders[a].ID);
                }
            }

            //get order video info
            if (scenarist.Disc.Asset_Block.VideoInfo != null &&
                scenarist.Disc.Asset_Block.VideoInfo.Video != null)
            {

                for (int a = 0; a < scenarist.Disc.Asset_Block.VideoInfo.Video.Length; ++a)
                {
                    // Videos without an EsFilePath are skipped entirely: they are not added, and
                    // their IDs never reach SetMaxID.
                    if (scenarist.Disc.Asset_Block.VideoInfo.Video[a].EsFilePathList.EsFilePath != null)
                    {
                        this.ProjectInfo.SetMaxID(scenarist.Disc.Asset_Block.VideoInfo.Video[a].ID);
                        var file = scenarist.Disc.Asset_Block.VideoInfo.Video[a].EsFilePathList.EsFilePath;

                        // AddVideo returns the new entry. Its Duration, Width and Height are
                        // filled in below only if an MES file can be found.
                        var n  = this.Assets.AddVideo(
                            scenarist.Disc.Asset_Block.VideoInfo.Video[a].ID,
                            scenarist.Disc.Asset_Block.VideoInfo.Video[a].Name,
                            file,
                            scenarist.Disc.Asset_Block.VideoInfo.Video[a].ParentFolderID,
                            0);

                        var mes = MESManager.MESManager.GetMESFileName(file);
                        var mom = MESManager.MESManager.GetMOMFileName(file);

                        // When no MES file exists, generateMOM is asked to create one and the name
                        // is resolved again. If it is still missing, the video stays in Assets
                        // without duration or size, and the loop moves on.
                        if (!File.Exists(mes))
                        {
                            mainForm.generateMOM(file);
                            mes = MESManager.MESManager.GetMESFileName(file);

                            if (!File.Exists(mes))
                                continue;
                        }

                        // Duration is computed from the elementary stream path, while width and
                        // height come from the MES file opened next.
                        n.Duration = Utils.Times.GetMesDurationVideoV2(scenarist.Disc.Asset_Block.VideoInfo.Video[a].EsFilePathList.EsFilePath);
                        VesReader ves = new Muxer.TransportStream.VesReader(mes);
                        // int.Parse throws if the MES value is not an integer, and that exception
                        // leaves fillAssets with Assets only partly filled.
                        n.Width = int.Parse(ves.GetValue("Width"));
                        n.Height = int.Parse(ves.GetValue("Height"));
                        ves = null;
                    }
                }
            }

            if (scenarist.Disc.Asset_Block.AudioInfo != null &&
               scenarist.Disc.Asset_Block.AudioInfo.Audio != null)
            {
                for (int a = 0; a < scenarist.Disc.Asset_Block.AudioInfo.Audio.Length; ++a)
                {
                    if (scenarist.Disc.Asset_Block.AudioInfo.Audio[a].EsFilePath != null)
                    {
                        var file = scenarist.Disc.Asset_Block.AudioInfo.Audio[a].EsFilePath;

                        // For audio carrying MLP sub-streams, the first SubMLPFilePath replaces
                        // EsFilePath. The MES lookup and the file name stored in Assets both use
                        // that replacement.
                        if (scenarist.Disc.Asset_Block.AudioInfo.Audio[a].AC3Info != null &&
                            scenarist.Disc.Asset_Block.AudioInfo.Audio[a].AC3Info.MLPStreamInfo != null &&
                            scenarist.Disc.Asset_Block.AudioInfo.Audio[a].AC3Info.MLPStreamInfo.SubMLPFilePaths.SubMLPFilePath != null &&
                            scenarist.Disc.Asset_Block.AudioInfo.Audio[a].AC3Info.MLPStreamInfo.SubMLPFilePaths.SubMLPFilePath.Length > 0)
                        {
                            file = scenarist.Disc.Asset_Block.AudioInfo.Audio[a].AC3Info.MLPStreamInfo.SubMLPFilePaths.SubMLPFilePath[0];
                        }

                        var mes = MESManager.MESManager.GetMESFileName(file);
                        var mom = MESManager.MESManager.GetMOMFileName(file);

                        // Unlike video, audio is added whether or not an MES file exists
                        // afterwards. No duration is read here; fillClips reads it from the MES
                        // file when it builds clip audio.
                        if (!File.Exists(mes))
                            mainForm.generateMOM(file);

                        this.Assets.AddAudio(
                            scenarist.Disc.Asset_Block.AudioInfo.Audio[a].ID,
                            scenarist.Disc.Asset_Block.AudioInfo.Audio[a].Name,
                            file,
                            scenarist.Disc.Asset_Block.AudioInfo.Audio[a].ParentFolderID,
                            0,
                            scenarist.Disc.Asset_Block.AudioInfo.Audio[a].LanguageCode);

                        this.ProjectInfo.SetMaxID(scenarist.Disc.Asset_Block.AudioInfo.Audio[a].ID);
                    }
                }
            }

            // IGInfo itself is null-checked, like VideoInfo and AudioInfo, so a missing
            // IGInfo block is skipped.
            if (scenarist.Disc.Asset_Block.IGInfo != null &&
                scenarist.Disc.Asset_Block.IGInfo.IG != null)
            {
                for (int a = 0; a < scenarist.Disc.Asset_Block.IGInfo.IG.Length; ++a)
                {
                    // Each IG file is passed to UpdateIESFile before its size is read for AddIES.
                    mainForm.UpdateIESFile(scenarist.Disc.Asset_Block.IGInfo.IG[a].FilePath, true);

                    this.Assets.AddIES(
                        scenarist.Disc.Asset_Block.IGInfo.IG[a].ID,
                        scenarist.Disc.Asset_Block.IGInfo.IG[a].Name,
                        scenarist.Disc.Asset_Block.IGInfo.IG[a].FilePath,
                        Utils.FileUtils.FileSize(scenarist.Disc.Asset_Block.IGInfo.IG[a].FilePath),
                        scenarist.Disc.Asset_Block.IGInfo.IG[a].ParentFolderID,
                        0,
                        0,
                        scenarist.Disc.Asset_Block.IGInfo.IG[a].LanguageCode);

                    this.ProjectInfo.SetMaxID(scenarist.Disc.Asset_Block.IGInfo.IG[a].ID);
                }
            }


            if (scenarist.Disc.Asset_Block.PGInfo != null &&
                scenarist.Disc.Asset_Block.PGInfo.PG != null)
            {
                for (int a = 0; a < scenarist.Disc.Asset_Block.PGInfo.PG.Length; ++a)
                {
                    // The unit list beside the PG stream is named after it with ".mui" added; its
                    // MOM/MES pair is assigned under the stream's path, which the lookup below uses.
                    mainForm.MUItoMOM_MES(scenarist.Disc.Asset_Block.PGInfo.PG[a].FilePath + ".mui");

                    // Duration stays 0 when no MES file exists for the PG stream. fillClips later
                    // uses this asset duration for clip PG entries.
                    long duration = 0; 
                    var mes = MESManager.MESManager.GetMESFileName(scenarist.Disc.Asset_Block.PGInfo.PG[a].FilePath);
                    if (File.Exists(mes))
                    {
                        VesReader myVes = new Muxer.TransportStream.VesReader(mes);
                        duration = Utils.Times.GetMesDuration(mes);
                    }
                     

                    this.Assets.AddPES(
                        scenarist.Disc.Asset_Block.PGInfo.PG[a].ID,
                        scenarist.Disc.Asset_Block.PGInfo.PG[a].Name,
                        scenarist.Disc.Asset_Block.PGInfo.PG[a].FilePath,
                        Utils.FileUtils.FileSize(scenarist.Disc.Asset_Block.PGInfo.PG[a].FilePath),
                        scenarist.Disc.Asset_Block.PGInfo.PG[a].ParentFolderID,
                        duration,
                        0,
                        scenarist.Disc.Asset_Block.PGInfo.PG[a].LanguageCode);

                    // The assignment inside the call leaves lastid holding the ID of the last PG
                    // entry processed.
                    this.ProjectInfo.SetMaxID(lastid = scenarist.Disc.Asset_Block.PGInfo.PG[a].ID);

                }
            }

            // SetMaxID is called once more with lastid: either the last PG ID or the MaxID read at
            // the start.
            ProjectInfo.SetMaxID(lastid);
            return true;
        }

        /// <summary>
        /// Builds Clips from the clip info block. It adds one clip per ClipInfo, then attaches its
        /// video, secondary video, primary audio, secondary audio, IG and PG streams. Streams whose
        /// asset ID is not in Assets are skipped. It returns false only when the block or its
        /// ClipInfo array is missing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool fillClips(Scenarist5.AuthoringDBFile.AuthoringDBFile scenarist)
        {
            // As in fillAssets, the collection is reset first, so an early false return leaves an
            // empty Clips.
            Clips = new BDEditor.Project.Clips.Clips();

            //deal with nothing
            if (scenarist.Disc.ClipInfo_Block == null)
                return false;

            if (scenarist.Disc.ClipInfo_Block.ClipInfo == null)
                return false;


            for (int a = 0; a < scenarist.Disc.ClipInfo_Block.ClipInfo.Length; a++)
            {
                // The stream file name is the BDID padded to five digits, so BDID 12 gives
                // "00012.m2ts".
                Clips.AddClip(
                    scenarist.Disc.ClipInfo_Block.ClipInfo[a].ID,
                    scenarist.Disc.ClipInfo_Block.ClipInfo[a].BDID,
                    scenarist.Disc.ClipInfo_Block.ClipInfo[a].ApplicationType,
                    1,
                    scenarist.Disc.ClipInfo_Block.ClipInfo[a].Name,
                    scenarist.Disc.ClipInfo_Block.ClipInfo[a].BDID.ToString("00000") + ".m2ts");


                //Add Video
                this.ProjectInfo.SetMaxID(scenarist.Disc.ClipInfo_Block.ClipInfo[a].ID);

                // Only the first ClipStreamInfo of the primary video loop is used; any further
                // entries are ignored.
                VideoFile video = null;
                if (scenarist.Disc.ClipInfo_Block.ClipInfo[a].Loop_VideoStream != null &&
                    scenarist.Disc.ClipInfo_Block.ClipInfo[a].Loop_VideoStream.ClipStreamInfo != null &&
                    scenarist.Disc.ClipInfo_Block.ClipInfo[a].Loop_VideoStream.ClipStreamInfo.Length > 0)
                {
                    video = Assets.GetVideo(scenarist.Disc.ClipInfo_Block.ClipInfo[a].Loop_VideoStream.ClipStreamInfo[0].StreamAssetID);
                    if (video != null)
                    {
                        // The stream index defaults to 0x1011 and becomes 0x1012 when
                        // ApplicationType is 8 or Extension.IsMVC accepts the video file name.
                        var streamIndex = 0x1011;
                        if (scenarist.Disc.ClipInfo_Block.ClipInfo[a].ApplicationType == 8 ||
                            BDEditor.Constants.Extension.IsMVC(video.FileName))
                        {
                            streamIndex = 0x1012;
                        }

                        // Offset and duration are halved here and doubled again inside
                        // ScenaristPTStoPTS, so the integer division drops odd values to even.
                        // Example: Offset 90001 becomes 45000, then 90000; at frame rate code 4 it
                        // becomes 90090.
                        Clips.AddVideo(
                            scenarist.Disc.ClipInfo_Block.ClipInfo[a].Loop_VideoStream.ClipStreamInfo[0].StreamAssetID,
                            scenarist.Disc.ClipInfo_Block.ClipInfo[a].Loop_VideoStream.ClipStreamInfo[0].StreamAssetID,
                            video.Name,
                            streamIndex,
                            (long)ScenaristPTStoPTS(scenarist.Disc.ClipInfo_Block.ClipInfo[a].Loop_VideoStream.ClipStreamInfo[0].StreamTimeInfo.Offset / 2, video.GetFrameRate()),
                            (long)ScenaristPTStoPTS(scenarist.Disc.ClipInfo_Block.ClipInfo[a].Loop_VideoStream.ClipStreamInfo[0].StreamTimeInfo.Duration / 2, video.GetFrameRate()),
                            this,
                            video.GetFrameRate());
                    }
                }

                //Add Sec Video
                if (scenarist.Disc.ClipInfo_Block.ClipInfo[a].LoopSecondaryVideoStream != null &&
                   scenarist.Disc.ClipInfo_Block.ClipInfo[a].LoopSecondaryVideoStream.ClipStreamInfo != null)
                {
                    // Every secondary video entry is added, with index 0x1B00 plus its position b.
                    // Offset and duration are passed as stored, without the ScenaristPTStoPTS
                    // conversion applied to primary video.
                    for (int b = 0; b < scenarist.Disc.ClipInfo_Block.ClipInfo[a].LoopSecondaryVideoStream.ClipStreamInfo.Length; b++)
                    {
                        var vid = Assets.GetVideo(scenarist.Disc.ClipInfo_Block.ClipInfo[a].LoopSecondaryVideoStream.ClipStreamInfo[b].StreamAssetID);
                        if (vid != null)
                        {
                            Clips.AddSecVideo(
                                scenarist.Disc.ClipInfo_Block.ClipInfo[a].LoopSecondaryVideoStream.ClipStreamInfo[b].StreamAssetID,
                                scenarist.Disc.ClipInfo_Block.ClipInfo[a].LoopSecondaryVideoStream.ClipStreamInfo[b].StreamAssetID,
                                vid.Name,
                                0x1B00 + b,
                                scenarist.Disc.ClipInfo_Block.ClipInfo[a].LoopSecondaryVideoStream.ClipStreamInfo[b].StreamTimeInfo.Offset,
                                (long)scenarist.Disc.ClipInfo_Block.ClipInfo[a].LoopSecondaryVideoStream.ClipStreamInfo[b].StreamTimeInfo.Duration,
                                this);
                        }
                    }
                }


                //Add Audio
                if (scenarist.Disc.ClipInfo_Block.ClipInfo[a].LoopPrimaryAudioStream != null &&
                    scenarist.Disc.ClipInfo_Block.ClipInfo[a].LoopPrimaryAudioStream.ClipStreamInfo != null)
                {
                    // Primary audio uses index 0x1100 plus b, so the third entry gets 0x1102.
                    for (int b = 0; b < scenarist.Disc.ClipInfo_Block.ClipInfo[a].LoopPrimaryAudioStream.ClipStreamInfo.Length; b++)
                    {
                        var aud = Assets.GetAudio(scenarist.Disc.ClipInfo_Block.ClipInfo[a].LoopPrimaryAudioStream.ClipStreamInfo[b].StreamAssetID);
                        if (aud != null)
                        {
                            // The offset comes from OffsetFromVideo, unlike the other stream
                            // kinds, which use Offset.
                            long offset = (long)scenarist.Disc.ClipInfo_Block.ClipInfo[a].LoopPrimaryAudioStream.ClipStreamInfo[b].StreamTimeInfo.OffsetFromVideo;
                            long duration = (long)scenarist.Disc.ClipInfo_Block.ClipInfo[a].LoopPrimaryAudioStream.ClipStreamInfo[b].StreamTimeInfo.Duration;

                            var mesFile = MESManager.MESManager.GetMESFileName(aud.FileName);
                            // When the asset's MES file exists, its duration replaces the clip's
                            // stored Duration and is also written back onto the shared audio
                            // asset. Otherwise the clip info duration is kept.
                            if (File.Exists(mesFile))
                            {
                                VesReader ves = new VesReader(mesFile);
                                aud.Duration = Utils.Times.GetMesDuration(mesFile);
                                duration = Utils.Times.GetMesDuration(mesFile);
                            }
                            // The asset ID is passed for both of the first two arguments, as with
                            // the other stream kinds.
                            Clips.AddAudio(
                                aud.ID,
                                aud.ID,
                                aud.Name,
                                0x1100 + b,
                                offset,
                                duration,
                                aud.Language,
                                this);
                        }
                    }
                }

                //Add Seconday Audio
                if (scenarist.Disc.ClipInfo_Block.ClipInfo[a].LoopSecondaryAudioStream != null &&
                    scenarist.Disc.ClipInfo_Block.ClipInfo[a].LoopSecondaryAudioStream.ClipStreamInfo != null)
                {
                    for (int b = 0; b < scenarist.Disc.ClipInfo_Block.ClipInfo[a].LoopSecondaryAudioStream.ClipStreamInfo.Length; b++)
                    {
                        var aud = Assets.GetAudio(scenarist.Disc.ClipInfo_Block.ClipInfo[a].LoopSecondaryAudioStream.ClipStreamInfo[b].StreamAssetID);
                        if (aud != null)
                        {
                            Clips.AddSecAudio(
                                aud.ID,
                                aud.ID,
                                aud.Name,
                                0x1A00 + b,
                                scenarist.Disc.ClipInfo_Block.ClipInfo[a].LoopSecondaryAudioStream.ClipStreamInfo[b].StreamTimeInfo.Offset,
                                (long)scenarist.Disc.ClipInfo_Block.ClipInfo[a].LoopSecondaryAudioStream.ClipStreamInfo[b].StreamTimeInfo.Duration,
                                aud.Language,
                                this);
                        }
                    }
                }

                //Add Ig
                if (scenarist.Disc.ClipInfo_Block.ClipInfo[a].LoopIGStream != null &&
                   scenarist.Disc.ClipInfo_Block.ClipInfo[a].LoopIGStream.ClipStreamInfo != null)
                {
                    for (int b = 0; b < scenarist.Disc.ClipInfo_Block.ClipInfo[a].LoopIGStream.ClipStreamInfo.Length; b++)
                    {
                        var ies = Assets.GetIES(scenarist.Disc.ClipInfo_Block.ClipInfo[a].LoopIGStream.ClipStreamInfo[b].StreamAssetID);
                        if (ies != null)
                        {
                            Clips.AddIES(
                                ies.ID,
                                ies.ID,
                                ies.Name,
                                0x1400 + b,
                                scenarist.Disc.ClipInfo_Block.ClipInfo[a].LoopIGStream.ClipStreamInfo[b].StreamTimeInfo.Offset,
                                (long)scenarist.Disc.ClipInfo_Block.ClipInfo[a].LoopIGStream.ClipStreamInfo[b].StreamTimeInfo.Duration,
                                ies.Language,
                                this);
                        }
                    }
                }

                //Add Pg
                if (scenarist.Disc.ClipInfo_Block.ClipInfo[a].LoopPGStream != null &&
                    scenarist.Disc.ClipInfo_Block.ClipInfo[a].LoopPGStream.ClipStreamInfo != null)
                {
                    // PG entries use index 0x1200 plus b. The asset's Duration from fillAssets is
                    // used instead of the clip's StreamTimeInfo.Duration.
                    for (int b = 0; b < scenarist.Disc.ClipInfo_Block.ClipInfo[a].LoopPGStream.ClipStreamInfo.Length; b++)
                    {
                        var pes = Assets.GetPES(scenarist.Disc.ClipInfo_Block.ClipInfo[a].LoopPGStream.ClipStreamInfo[b].StreamAssetID);

                        // The HDR check reads the last entry of Clips.clips and runs for every PG
                        // entry, even when the asset is missing. With HDR and b = 2, the index is
                        // 0x1200 + 2 + 160 = 0x12A2.
                        int nb3D = 0;
                        if (Clips.clips[Clips.clips.Length - 1].IsHDR(this))
                        {
                            nb3D = 160;
                        }

                        if (pes != null)
                        {
                            Clips.AddPES(
                                pes.ID,
                                pes.ID,
                                pes.Name,
                                0x1200 + b + nb3D,
                                scenarist.Disc.ClipInfo_Block.ClipInfo[a].LoopPGStream.ClipStreamInfo[b].StreamTimeInfo.Offset,
                                pes.Duration,
                                pes.Language,
                                this);
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Turns a Scenarist UO mask into a UserOperations. A null mask, or one shorter than 16
        /// characters, yields a default UserOperations. Characters beyond the first 16 are ignored.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private UserOperations ScenUOPtoUOP(Scenarist.AuthoringDBFile.UOmasktableBlock.UO_mask_tableType uop)
        {
            UserOperations userp = new UserOperations();
            if (uop == null)
                return userp;

            if (uop.UOMaskTableValue.Length < 16)
                return userp;

            // Each pair of hex characters forms one byte, with the high nibble first, so "3F"
            // gives 0x3F. A non-hex character makes int.Parse throw.
            byte[] arr = new byte[8];
            for (int a = 0; a < 8; a++)
            {
                arr[a] = (byte)((int.Parse(uop.UOMaskTableValue[(a * 2)].ToString(), System.Globalization.NumberStyles.AllowHexSpecifier) << 4) | (int.Parse(uop.UOMaskTableValue[(a * 2) + 1].ToString(), System.Globalization.NumberStyles.AllowHexSpecifier)));
            }

            // Fields are read in sequence from the 8-byte buffer. Reserved widths plus flags total
            // 2+4+1+2+1+12+1+9+1+1+30 = 64 bits. Each single bit is cast to UOPType, so reordering
            // or dropping a read shifts every later flag.
            BDEditor.BitStream.BitStream stream = new BDEditor.BitStream.BitStream(arr, 8, 0);
            stream.GetBits(2); // reserved_for_future_use
            userp.chapter_search = (UOPType)(int)stream.GetBits(1);//chapter_search
            userp.time_search = (UOPType)(int)stream.GetBits(1);//time_search
            userp.skip_to_next_point = (UOPType)(int)stream.GetBits(1);//skip_to_next_point
            userp.skip_back_to_previous_point = (UOPType)(int)stream.GetBits(1);//skip_back_to_previous_point
            stream.GetBits(1); //reserved_for_future_use
            userp.stop = (UOPType)(int)stream.GetBits(1);//stop
            userp.pause_on = (UOPType)(int)stream.GetBits(1);//pause_on
            stream.GetBits(1); //reserved_for_future_use
            userp.still_off = (UOPType)(int)stream.GetBits(1);//still_off
            userp.forward_play = (UOPType)(int)stream.GetBits(1);//forward_play
            userp.backward_play = (UOPType)(int)stream.GetBits(1);//backward_play
            userp.resume = (UOPType)(int)stream.GetBits(1);//resume
            userp.move_up_selected_button = (UOPType)(int)stream.GetBits(1);//move_up_selected_button
            userp.move_down_selected_button = (UOPType)(int)stream.GetBits(1);//move_down_selected_button
            userp.move_left_selected_button = (UOPType)(int)stream.GetBits(1);//move_left_selected_button
            userp.move_right_selected_button = (UOPType)(int)stream.GetBits(1);//move_right_selected_button
            userp.select_button = (UOPType)(int)stream.GetBits(1);//select_button
            userp.activate_button = (UOPType)(int)stream.GetBits(1);//activate_button
            userp.select_button_and_activate = (UOPType)(int)stream.GetBits(1);//select_button_and_activate
            userp.primary_audio_stream_number_change = (UOPType)(int)stream.GetBits(1);//primary_audio_stream_number_change
            stream.GetBits(1); //reserved_for_future_use
            userp.angle_number_change = (UOPType)(int)stream.GetBits(1);//angle_number_change
            userp.popup_on = (UOPType)(int)stream.GetBits(1);//popup_on
            userp.popup_off = (UOPType)(int)stream.GetBits(1);//popup_off
            userp.PG_textST_enable_disable = (UOPType)(int)stream.GetBits(1);//PG_textST_enable_disable
            userp.PG_textST_stream_number_change = (UOPType)(int)stream.GetBits(1);//PG_textST_stream_number_change
            userp.secondary_video_enable_disable = (UOPType)(int)stream.GetBits(1);//secondary_video_enable_disable
            userp.secondary_video_stream_number_change = (UOPType)(int)stream.GetBits(1);//secondary_video_stream_number_change
            userp.secondary_audio_enable_disable = (UOPType)(int)stream.GetBits(1);//secondary_audio_enable_disable
            userp.secondary_audio_stream_number_change = (UOPType)(int)stream.GetBits(1);//secondary_audio_stream_number_change
            stream.GetBits(1); //reserved_for_future_use
            userp.PiP_PG_textST_stream_number_change = (UOPType)(int)stream.GetBits(1);//PiP_PG_textST_stream_number_change
            // These last 30 reserved bits bring the total read to exactly 64, the full buffer.
            stream.GetBits(30); //reserved_for_future_use


            return userp;
        }

        /// <summary>
        /// Returns the first UO mask table whose ID matches, or null when the block is absent or
        /// nothing matches. ScenUOPtoUOP accepts that null and returns a default UserOperations.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Scenarist.AuthoringDBFile.UOmasktableBlock.UO_mask_tableType getUOP(Scenarist5.AuthoringDBFile.AuthoringDBFile scenarist, int ID)
        {
            if (scenarist.Disc.UO_mask_table_Block == null)
                return null;

            for (int a = 0; a < scenarist.Disc.UO_mask_table_Block.UO_mask_table.Length; a++)
            {
                if (scenarist.Disc.UO_mask_table_Block.UO_mask_table[a].ID == ID)
                    return scenarist.Disc.UO_mask_table_Block.UO_mask_table[a];
            }

            return null;
        }

        /// <summary>
        /// Returns the first play item with a matching ID. It returns null when the database or
        /// PlayItem array is null, or when no item matches.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Scenarist.AuthoringDBFile.PlayItemBlock.PlayItemType getPlayItemByID(Scenarist5.AuthoringDBFile.AuthoringDBFile scenarist, int ID)
        {
            if (scenarist == null)
                return null;

            if (scenarist.Disc.PlayItem_Block.PlayItem == null)
                return null;

            for (int a = 0; a < scenarist.Disc.PlayItem_Block.PlayItem.Length; a++)
            {
                if (scenarist.Disc.PlayItem_Block.PlayItem[a].ID == ID)
                    return scenarist.Disc.PlayItem_Block.PlayItem[a];
            }

            return null;
        }

        /// <summary>
        /// Same search pattern as getPlayItemByID, applied to ClipInfo entries.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Scenarist.AuthoringDBFile.ClipInfoBlock.ClipInfoType getClipByID(Scenarist5.AuthoringDBFile.AuthoringDBFile scenarist, int ID)
        {
            if (scenarist == null)
                return null;

            if (scenarist.Disc.ClipInfo_Block.ClipInfo == null)
                return null;

            for (int a = 0; a < scenarist.Disc.ClipInfo_Block.ClipInfo.Length; a++)
            {
                if (scenarist.Disc.ClipInfo_Block.ClipInfo[a].ID == ID)
                    return scenarist.Disc.ClipInfo_Block.ClipInfo[a];
            }

            return null;
        }

        /// <summary>
        /// Unlike the null-returning lookups, this returns a new, default-initialised PL_MarkType
        /// when nothing is found. Callers therefore cannot use null to detect a missing mark.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Scenarist.AuthoringDBFile.PLMarkBlock.PL_MarkType getTimeMark(Scenarist5.AuthoringDBFile.AuthoringDBFile scenarist, int ID)
        {
            if (scenarist == null)
                return new Scenarist.AuthoringDBFile.PLMarkBlock.PL_MarkType();

            if (scenarist.Disc.PL_Mark_Block.PL_Mark == null)
                return new Scenarist.AuthoringDBFile.PLMarkBlock.PL_MarkType();

            for (int a = 0; a < scenarist.Disc.PL_Mark_Block.PL_Mark.Length; a++)
            {
                if (scenarist.Disc.PL_Mark_Block.PL_Mark[a].ID == ID)
                    return scenarist.Disc.PL_Mark_Block.PL_Mark[a];
            }

            return new Scenarist.AuthoringDBFile.PLMarkBlock.PL_MarkType();
        }

        /// <summary>
        /// Returns a new, default MovieObjectType when the database, the MovieObject block or its
        /// array is missing, or when no ID matches.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Scenarist.AuthoringDBFile.IndexBlock.MovieObjectType getMovieObject(Scenarist5.AuthoringDBFile.AuthoringDBFile scenarist, int ID)
        {
            if (scenarist == null)
                return new Scenarist.AuthoringDBFile.IndexBlock.MovieObjectType();

            if (scenarist.Disc.Index_Block.MovieObject_Block == null)
                return new Scenarist.AuthoringDBFile.IndexBlock.MovieObjectType();

            if (scenarist.Disc.Index_Block.MovieObject_Block.MovieObject == null)
                return new Scenarist.AuthoringDBFile.IndexBlock.MovieObjectType();

            for (int a = 0; a < scenarist.Disc.Index_Block.MovieObject_Block.MovieObject.Length; a++)
            {
                if (scenarist.Disc.Index_Block.MovieObject_Block.MovieObject[a].ID == ID)
                    return scenarist.Disc.Index_Block.MovieObject_Block.MovieObject[a];
            }

            return new Scenarist.AuthoringDBFile.IndexBlock.MovieObjectType();
        }

        /// <summary>
        /// Returns the BDID of a matching BD-J object, or 0 when none is found. A real BDID of 0
        /// looks the same as not found.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int getJavaObject(Scenarist5.AuthoringDBFile.AuthoringDBFile scenarist, int ID)
        {
            if (scenarist.Disc.BDJava_Block == null)
                return 0;

            if (scenarist.Disc.BDJava_Block.BDJObject_Block == null)
                return 0;

            if (scenarist.Disc.BDJava_Block.BDJObject_Block.BDJO == null)
                return 0;

            for (int a = 0; a < scenarist.Disc.BDJava_Block.BDJObject_Block.BDJO.Length; a++)
            {
                // Only entries whose file extension is ".bdjo", compared after ToLower so case
                // does not matter, are checked for an ID match.
                if (Path.GetExtension(scenarist.Disc.BDJava_Block.BDJObject_Block.BDJO[a].FilePath).ToLower() == ".bdjo")
                {
                    if (scenarist.Disc.BDJava_Block.BDJObject_Block.BDJO[a].ID == ID)
                        return scenarist.Disc.BDJava_Block.BDJObject_Block.BDJO[a].BDID;
                }
            }

            return 0;
        }


        /// <summary>
        /// Returns the first SubPath with a matching ID, or null when the block, its array, or a
        /// match is missing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Scenarist.AuthoringDBFile.SubPathBlock.SubPathType getSubPath(Scenarist5.AuthoringDBFile.AuthoringDBFile scenarist, int ID)
        {
            if (scenarist.Disc.SubPath_Block == null)
                return null;
            if (scenarist.Disc.SubPath_Block.SubPath == null)
                return null;

            for (int a = 0; a < scenarist.Disc.SubPath_Block.SubPath.Length; a++)
            {
                if (scenarist.Disc.SubPath_Block.SubPath[a].ID == ID)
                    return scenarist.Disc.SubPath_Block.SubPath[a];
            }

            return null;
        }

        /// <summary>
        /// Same pattern as getSubPath, for SubPlayItem entries.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Scenarist.AuthoringDBFile.SubPlayItemBlock.SubPlayItemType getSubPlayItem(Scenarist5.AuthoringDBFile.AuthoringDBFile scenarist, int ID)
        {
            if (scenarist.Disc.SubPlayItem_Block == null)
                return null;

            if (scenarist.Disc.SubPlayItem_Block.SubPlayItem == null)
                return null;

            for (int a = 0; a < scenarist.Disc.SubPlayItem_Block.SubPlayItem.Length; a++)
            {
                if (scenarist.Disc.SubPlayItem_Block.SubPlayItem[a].ID == ID)
                    return scenarist.Disc.SubPlayItem_Block.SubPlayItem[a];
            }

            return null;
        }

        /// <summary>
        /// Doubles a Scenarist time value. For frame rate codes 1, 4 and 7 it also adds 0.1%,
        /// computed in double and truncated. Example: 45000 at code 1 gives 90000 + 90 = 90090; any
        /// other code gives 90000.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private ulong ScenaristPTStoPTS(ulong value, int frameRate)
        {
            ulong scenaristPTS = value * 2;

            // A frame rate of 0, which getFrameRate returns on failure, takes the plain doubling
            // path.
            if (frameRate == 4 || frameRate == 1 || frameRate == 7)
            {
                scenaristPTS = (ulong)(scenaristPTS + scenaristPTS * 0.001);
            }
            return scenaristPTS;
        }

        /// <summary>
        /// Returns the frame rate code of the video asset named by the play item's first video
        /// stream entry. It returns 0 when the play item is null, has no video stream entry, or
        /// refers to no known video asset.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int getFrameRate(Scenarist5.AuthoringDBFile.AuthoringDBFile scenarist, Scenarist.AuthoringDBFile.PlayItemBlock.PlayItemType pi)
        {
            if (pi == null)
                return 0;

            // STN_table_Block itself is dereferenced without a check; only the loop and its array
            // are null-tested.
            if (pi.STN_table_Block.Loop_VideoStream != null &&
            pi.STN_table_Block.Loop_VideoStream.PlayItemStreamInf != null &&
            pi.STN_table_Block.Loop_VideoStream.PlayItemStreamInf.Length > 0)
            {
                var videoStreamId = pi.STN_table_Block.Loop_VideoStream.PlayItemStreamInf[0].StreamObjectID;

                if (scenarist.Disc.Asset_Block.VideoInfo != null &&
                    scenarist.Disc.Asset_Block.VideoInfo.Video != null)
                {
                    for (int i = 0; i < scenarist.Disc.Asset_Block.VideoInfo.Video.Length; i++)
                    {
                        if (scenarist.Disc.Asset_Block.VideoInfo.Video[i].ID == videoStreamId)
                        {
                            return scenarist.Disc.Asset_Block.VideoInfo.Video[i].FrameRate;
                        }
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Returns a video asset's DataStartTime as a value from TimeUtils.TimeCodeToPTS, using
        /// that asset's frame rate and drop-frame flag, then halved. This matches the halving
        /// fillClips applies to offsets before ScenaristPTStoPTS.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private ulong getVideoStartTimeScenarist(Scenarist5.AuthoringDBFile.AuthoringDBFile scenarist, int videoAssetID)
        {
            if (scenarist.Disc.Asset_Block == null) return 0;
            if (scenarist.Disc.Asset_Block.VideoInfo == null) return 0;
            if (scenarist.Disc.Asset_Block.VideoInfo.Video == null) return 0;

            for (int i = 0; i < scenarist.Disc.Asset_Block.VideoInfo.Video.Length; i++)
            {
                if (scenarist.Disc.Asset_Block.VideoInfo.Video[i].ID == videoAssetID)
                {
                    // Each timecode component is cast to byte before conversion, so values above
                    // 255 wrap.
                    return BDEditor.Utils.TimeUtils.TimeCodeToPTS(new BDEditor.Utils.TDVDTime()
                    {
                        Hour = (byte)scenarist.Disc.Asset_Block.VideoInfo.Video[i].DataStartTime.Hours,
                        Minute = (byte)scenarist.Disc.Asset_Block.VideoInfo.Video[i].DataStartTime.Minutes,
                        Second = (byte)scenarist.Disc.Asset_Block.VideoInfo.Video[i].DataStartTime.Seconds,
                        Frame = (byte)scenarist.Disc.Asset_Block.VideoInfo.Video[i].DataStartTime.Frames,
                    },
                       scenarist.Disc.Asset_Block.VideoInfo.Video[i].FrameRate,
                       scenarist.Disc.Asset_Block.VideoInfo.Video[i].IsDropFrames) / 2;
                }
            }

            // A missing asset block, video list or matching ID returns 0, which looks the same as
            // a start time of zero.
            return 0;
        }
    }
}
