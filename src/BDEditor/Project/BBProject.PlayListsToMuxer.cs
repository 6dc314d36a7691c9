/*
 * Converts the project's playlists and Java files into the muxer's object model.
 * fillPlayListsToMuxer walks the playlists in order and calls fillPlayList for each one. It stores
 * the results on the muxer project only when every playlist converts, and passes the UHD, HDR and
 * HEVC flags by ref so they build up across all playlists. fillPlayList copies the playlist and
 * play-item settings and builds each play item's stream table through projectSTNtoMuxer and
 * projectSTNAttrToMuxer. It reads per-clip metadata files for colour and dynamic-range values,
 * then hands the finished play-item array to the sub-path, time-mark and limit-check helpers.
 * fillJava separately appends Java object, JAR and meta files to the muxer's copy list.
 */
using System;
using System.Xml.Serialization;
using System.Xml.Schema;
using BDEditor.Constants;
using BDEditor.Project;
using BDEditor.Project.Clips;
using BDEditor.Project.PlayLists;
using BDEditor.Project.STNTable;
using BDEditor.Project.Java;
using btFy13pd5uf4WC4h18;

namespace BDEditor.Project
{
    public partial class BBProject
    {
        /// <summary>
        /// Builds one muxer playlist from a project playlist, or returns null when a seamless
        /// connection cannot be set up. It fills the playlist-level fields first, then appends and
        /// fills each play item in order: timing, user-operation masks, seamless and UHD metadata,
        /// the stream table, angles, PiP metadata and limit checks. The three ref flags are only
        /// raised here, never cleared, so the caller sees whether any playlist handled so far had
        /// such content. Exceptions are not caught here and pass to fillPlayListsToMuxer.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private Muxer.Playlist.MoviePlayListFileMPLS fillPlayList(Muxer.Project.MuxerProject muxerProject, PlayList myPList, ref byte UHD_content_exist_flag, ref int HDR_content_exist_flags, ref byte HEVC_content_exists_flag, Muxer.Project.OnLogOutputEvent logCompilation)
        {
            // The PlayList part is created up front because the play-item loop below reads its
            // Loop_PlayItem before adding anything.
            Muxer.Playlist.MoviePlayListFileMPLS completePlaylist = new Muxer.Playlist.MoviePlayListFileMPLS();
            completePlaylist.PlayList = new Muxer.Playlist.MoviePlayListFileMPLSPlayList();

            // A version of "300" becomes "0300", and strings of four or more characters pass
            // unchanged. The same string is parsed with Int32.Parse below, so a nonnumeric version
            // throws and the caller logs it as an internal error for this playlist.
            completePlaylist.version_number = ProjectInfo.BDVersion.PadLeft(4, '0');

            completePlaylist.file_index = (uint)myPList.PlayListID;

            completePlaylist.AppInfoPlayList = new Muxer.Playlist.MoviePlayListFileMPLSAppInfoPlayList();
            completePlaylist.AppInfoPlayList.audio_mix_app_flag = myPList.AudioMix;
            completePlaylist.AppInfoPlayList.lossless_may_bypass_mixer_flag = myPList.LosslessMayBypassMixed;
            // Enum fields are copied by numeric value, and PlayBackCount keeps only its low 16
            // bits in the ushort cast.
            completePlaylist.AppInfoPlayList.PlayList_playback_type = (Muxer.Playlist.MoviePlayListFileMPLSAppInfoPlayList.PlayListPlaybackType)myPList.PlayBackType;
            completePlaylist.AppInfoPlayList.playback_count = (ushort)myPList.PlayBackCount;
            completePlaylist.AppInfoPlayList.PlayList_random_access_flag = myPList.RandomAccess;
            // The playlist-wide mask is built from the playlist's own user operations together
            // with the parsed numeric version.
            completePlaylist.AppInfoPlayList.UO_mask_table = this.UOPtoMuxer(myPList.UserOperations, Int32.Parse(ProjectInfo.BDVersion));

            // Local handle on the play-item array. Each Array.Resize below yields a new array, so
            // the field is updated from this local only after the loop ends.
            var myPlay_loop_PlayItem = completePlaylist.PlayList.Loop_PlayItem;
            if (myPList.PlayItems != null)
            {
                for (int j = 0; j < myPList.PlayItems.Length; j++)
                {
                    PlayItem currentPlayItem = myPList.PlayItems[j];

                    if (completePlaylist.PlayList.Loop_PlayItem == null)
                        completePlaylist.PlayList.Loop_PlayItem = new Muxer.Playlist.MoviePlayListFileMPLSPlayListPlayItem[0];

                    // Grows the array by one per play item, so the item built in this pass is
                    // always the last element, which the following lines address as Length - 1.
                    Array.Resize(ref myPlay_loop_PlayItem, myPlay_loop_PlayItem.Length + 1);
                    myPlay_loop_PlayItem[myPlay_loop_PlayItem.Length - 1] = new Muxer.Playlist.MoviePlayListFileMPLSPlayListPlayItem();
                    myPlay_loop_PlayItem[myPlay_loop_PlayItem.Length - 1].Clip_Information_file_name = currentPlayItem.ClipID;
                    myPlay_loop_PlayItem[myPlay_loop_PlayItem.Length - 1].connection_condition = (Muxer.Playlist.ConnectionCondition)currentPlayItem.ConnectionCondition;

                    // The play item time plus the project's presentation start time is halved with
                    // integer division, which drops any remainder. For example, an IN time of 1001
                    // with a start time of 0 gives 500. OUT_time is derived the same way.
                    myPlay_loop_PlayItem[myPlay_loop_PlayItem.Length - 1].IN_time = (uint)((currentPlayItem.INTime + ProjectSettings.PresentationStartTime) / 2);
                    myPlay_loop_PlayItem[myPlay_loop_PlayItem.Length - 1].OUT_time = (uint)((currentPlayItem.OUTTime + ProjectSettings.PresentationStartTime) / 2);

                    // Any nonzero random-access value becomes true, and zero becomes false.
                    myPlay_loop_PlayItem[myPlay_loop_PlayItem.Length - 1].PlayItem_random_access_flag = (uint)currentPlayItem.RandomAccess != 0;
                    myPlay_loop_PlayItem[myPlay_loop_PlayItem.Length - 1].still_mode = (Muxer.Playlist.MoviePlayListFileMPLSPlayListPlayItem.StillMode)currentPlayItem.StillMode;
                    
                    // StillTime keeps only its low 16 bits in the ushort cast.
                    myPlay_loop_PlayItem[myPlay_loop_PlayItem.Length - 1].still_time = (ushort)currentPlayItem.StillTime;

                    // Each play item gets its own mask from its own user operations, built with
                    // the same numeric version as the playlist mask.
                    myPlay_loop_PlayItem[myPlay_loop_PlayItem.Length - 1].UO_mask_table = this.UOPtoMuxer(currentPlayItem.UserOperations, Int32.Parse(ProjectInfo.BDVersion));

                    // A failed seamless setup aborts the whole playlist. Returning null makes
                    // fillPlayListsToMuxer return false, and the play items already built here are
                    // discarded.
                    if (currentPlayItem.ConnectionCondition == ConnectionCondition.Seamless)
                    {
                        if (!this.fillSeamlessConnection(muxerProject, currentPlayItem, myPList, logCompilation, j))
                            return null;
                    }

                    // Static UHD metadata is set per play item only for versions of 300 and above.
                    // Lower versions skip it.
                    if (Int32.Parse(ProjectInfo.BDVersion) >= 300)
                    {
                        this.setStaticMetadataUHDOnly(muxerProject, currentPlayItem, myPList, completePlaylist, logCompilation);
                    }

                    #region STN Table

                    // Without a stream table the play item gets no STN_table and all stream
                    // sections are skipped, but angles, PiP metadata and the limit checks below
                    // still run.
                    if (myPList.PlayItems[j].STNTable != null)
                    {
                        myPlay_loop_PlayItem[myPlay_loop_PlayItem.Length - 1].STN_table = new Muxer.Playlist.MoviePlayListFileMPLSPlayListPlayItemSTN_table();

                        //Video
                        if (myPList.PlayItems[j].STNTable.Video != null)
                        {
                            // The count returned here is not used for video. The loop below
                            // filters entries by their Enabled flag instead.
                            myPList.PlayItems[j].STNTable.GetEnabledStreams(myPList.PlayItems[j].STNTable.Video);

                            for (int i = 0; i < myPList.PlayItems[j].STNTable.Video.Length; i++)
                            {
                                if (myPList.PlayItems[j].STNTable.Video[i].Enabled)
                                {
                                    // Video with coding type x20 goes to the extension-data table
                                    // at this play item's index, not to the play item's own stream
                                    // table.
                                    if (myPList.PlayItems[j].STNTable.Video[i].StreamCodingType == STNTable.StreamCodingTypeType.x20)
                                    {
                                        if (completePlaylist.ExtensionData == null)
                                            completePlaylist.ExtensionData = new Muxer.Playlist.MoviePlayListFileMPLSExtensionData();

                                        if (completePlaylist.ExtensionData.STNTable == null)
                                            completePlaylist.ExtensionData.STNTable = new Muxer.Playlist.STN_table_SS[0];

                                        Muxer.Playlist.STN_table_SS[] stn_tableSS = completePlaylist.ExtensionData.STNTable;
                                        // Sizing to j + 1 lines the extension table up with
                                        // play-item positions. Earlier play items that had no such
                                        // stream leave null slots, and the slot at j is replaced
                                        // with a new table here.
                                        Array.Resize(ref stn_tableSS, j + 1);

                                        stn_tableSS[j] = new Muxer.Playlist.STN_table_SS();

                                        completePlaylist.ExtensionData.STNTable = stn_tableSS;

                                        var structure = completePlaylist.ExtensionData.STNTable[j].Loop_primary_video_stream;
                                        if (structure == null)
                                            structure = new Muxer.Playlist.MoviePlayListFileMPLSPlayListPlayItemSTN_tablePrimary_video_stream[0];

                                        Array.Resize(ref structure, structure.Length + 1);
                                        Muxer.Playlist.MoviePlayListFileMPLSPlayListPlayItemSTN_tablePrimary_video_stream ps = new Muxer.Playlist.MoviePlayListFileMPLSPlayListPlayItemSTN_tablePrimary_video_stream();
                                        ps.stream_entry = this.projectSTNtoMuxer(myPList.PlayItems[j].STNTable.Video[i]);
                                        ps.stream_attributes = this.projectSTNAttrToMuxer(myPList.PlayItems[j].STNTable.Video[i]);

                                        // The value 32 is kept when the metadata file lacks the
                                        // entry, or when any step of locating or reading the file
                                        // throws, because the empty catch block swallows every
                                        // exception.
                                        ps.number_of_offset_sequences = 32;
                                        try
                                        {
                                            // The metadata file is found from the video asset of
                                            // the clip that this stream entry references.
                                            Muxer.TransportStream.MesReader mes = new Muxer.TransportStream.MesReader(MESManager.MESManager.GetMESFileName(this.Clips.GetClipByBDID(myPList.PlayItems[j].STNTable.Video[i].ClipID).Video.Asset.FileName));
                                            if (mes.Exists(kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(65062)))
                                            {
                                                // The byte cast keeps only the low eight bits of the
                                                // stored integer.
                                                ps.number_of_offset_sequences = (byte)mes.GetInt(kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(65062));
                                            }
                                            mes = null;
                                        }
                                        catch
                                        {
                                        }
                                        structure[structure.Length - 1] = ps;
                                        completePlaylist.ExtensionData.STNTable[j].Loop_primary_video_stream = structure;

                                    }
                                    else
                                    {
                                        // Other video coding types are appended to the play item's
                                        // own primary-video loop, one slot per enabled stream, in
                                        // table order.
                                        var v0 = myPlay_loop_PlayItem[myPlay_loop_PlayItem.Length - 1].STN_table.Loop_primary_video_stream;
                                        if (v0 == null)
                                            v0 = new Muxer.Playlist.MoviePlayListFileMPLSPlayListPlayItemSTN_tablePrimary_video_stream[0];

                                        Array.Resize(ref v0, v0.Length + 1);
                                        Muxer.Playlist.MoviePlayListFileMPLSPlayListPlayItemSTN_tablePrimary_video_stream p = new Muxer.Playlist.MoviePlayListFileMPLSPlayListPlayItemSTN_tablePrimary_video_stream();
                                        p.stream_entry = this.projectSTNtoMuxer(myPList.PlayItems[j].STNTable.Video[i]);
                                        p.stream_attributes = this.projectSTNAttrToMuxer(myPList.PlayItems[j].STNTable.Video[i]);
                                        // A 2160p format raises the shared UHD flag whatever the
                                        // coding type.
                                        if (p.stream_attributes.video_format == Muxer.ClipInfo.StreamCodingInfo.VideoFormat.vf2160p)
                                        {
                                            UHD_content_exist_flag = 1;
                                        }
                                        // For x24 video, the clip's metadata file supplies colour
                                        // and dynamic-range values. If reading fails part-way, the
                                        // fields already set stay, and the stream is still added
                                        // below.
                                        if (p.stream_attributes.stream_coding_type == Muxer.ClipInfo.StreamCodingInfo.StreamCodingType.x24)
                                        {
                                            try
                                            {
                                                // The HEVC flag is raised before the file is read,
                                                // so it stays at 1 even if reading the metadata
                                                // throws.
                                                HEVC_content_exists_flag = 1;
                                                Muxer.TransportStream.MesReader mes = new Muxer.TransportStream.MesReader(MESManager.MESManager.GetMESFileName(this.Clips.GetClipByBDID(myPList.PlayItems[j].STNTable.Video[i].ClipID).Video.Asset.FileName));
                                                int ColorPrim = mes.GetInt(kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(14944));
                                                // Only ColorPrim values 1 and 9 change color_space,
                                                // to 1 and 2. Any other value leaves color_space as
                                                // it was.
                                                if (ColorPrim == 1)
                                                {
                                                    p.stream_attributes.color_space = 1;
                                                }
                                                if (ColorPrim == 9)
                                                {
                                                    p.stream_attributes.color_space = 2;
                                                }
                                                int TransChar = mes.GetInt(kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(14980));
                                                // A TransChar of 16 gives dynamic_range_type 1, and
                                                // 1 or 14 gives 0. Any other value leaves the field
                                                // unchanged.
                                                if (TransChar == 16)
                                                {
                                                    p.stream_attributes.dynamic_range_type = 1;
                                                }
                                                if (TransChar == 1 || TransChar == 14)
                                                {
                                                    p.stream_attributes.dynamic_range_type = 0;
                                                }
                                                // When the metadata has no such entry, the HDR10plus
                                                // flag is written as 0.
                                                int HDR10plus = 0;
                                                if (mes.Exists(kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(65118)))
                                                {
                                                    HDR10plus = mes.GetInt(kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(65118));
                                                }
                                                p.stream_attributes.HDR10plus_flag = HDR10plus;
                                                // Each dynamic_range_type from 0 to 3 selects one
                                                // bit, from 0x1 to 0x8, and any other value adds no
                                                // bit. For example, type 1 with HDR10plus set to 1
                                                // adds 0x2 and then 0x10, giving 0x12 in the shared
                                                // flags.
                                                int tmpHDRflags = 0;
                                                if (p.stream_attributes.dynamic_range_type == 0)
                                                {
                                                    tmpHDRflags = 0x0001;
                                                }
                                                if (p.stream_attributes.dynamic_range_type == 1)
                                                {
                                                    tmpHDRflags = 0x0002;
                                                }
                                                if (p.stream_attributes.dynamic_range_type == 2)
                                                {
                                                    tmpHDRflags = 0x0004;
                                                }
                                                if (p.stream_attributes.dynamic_range_type == 3)
                                                {
                                                    tmpHDRflags = 0x0008;
                                                }
                                                // OR keeps the bits already set by earlier streams,
                                                // play items and playlists.
                                                HDR_content_exist_flags |= tmpHDRflags;
                                                if (p.stream_attributes.HDR10plus_flag == 1)
                                                {
                                                    HDR_content_exist_flags |= 0x0010;
                                                }
                                                mes = null;
                                            }
                                            catch
                                            {
                                            }
                                        }
                                        // The grown array must be stored back, because
                                        // Array.Resize produced a new one and the field still
                                        // points to the old one.
                                        v0[v0.Length - 1] = p;
                                        myPlay_loop_PlayItem[myPlay_loop_PlayItem.Length - 1].STN_table.Loop_primary_video_stream = v0;
                                    }
                                }
                            }
                        }
                        //Audio
                        if (myPList.PlayItems[j].STNTable.Audio != null)
                        {
                            // The array is sized from this count and then filled only at enabled
                            // entries. The count must therefore equal the number of entries whose
                            // Enabled is set; a larger enabled set overflows the array, and the
                            // exception fails the playlist in the caller.
                            int howMany = myPList.PlayItems[j].STNTable.GetEnabledStreams(myPList.PlayItems[j].STNTable.Audio);

                            myPlay_loop_PlayItem[myPlay_loop_PlayItem.Length - 1].STN_table.Loop_primary_audio_stream = new Muxer.Playlist.MoviePlayListFileMPLSPlayListPlayItemSTN_tablePrimary_audio_stream[howMany];

                            int counter = 0;
                            for (int i = 0; i < myPList.PlayItems[j].STNTable.Audio.Length; i++)
                            {
                                if (myPList.PlayItems[j].STNTable.Audio[i].Enabled)
                                {
                                    Muxer.Playlist.MoviePlayListFileMPLSPlayListPlayItemSTN_tablePrimary_audio_stream p = new Muxer.Playlist.MoviePlayListFileMPLSPlayListPlayItemSTN_tablePrimary_audio_stream();
                                    p.stream_entry = this.projectSTNtoMuxer(myPList.PlayItems[j].STNTable.Audio[i]);
                                    p.stream_attributes = this.projectSTNAttrToMuxer(myPList.PlayItems[j].STNTable.Audio[i]);

                                    // counter compacts the array so disabled entries leave no
                                    // gaps. With entries 0 and 2 enabled, entry 2 lands at index
                                    // 1.
                                    myPlay_loop_PlayItem[myPlay_loop_PlayItem.Length - 1].STN_table.Loop_primary_audio_stream[counter] = p;
                                    counter++;

                                    // For Type1 entries, the language set in the playlist is
                                    // compared with the language the clip reports for the
                                    // main-clip PID. A mismatch is logged as an error, but the
                                    // stream is kept and the conversion goes on.
                                    if (myPList.PlayItems[j].STNTable.Audio[i].EntryType == STNStreamType.Type1)
                                    {
                                        // ClipID is parsed as a long here, so a nonnumeric ID
                                        // throws and fails the whole playlist through the caller's
                                        // catch. A clip that is not found skips the check.
                                        Clip clip = this.Clips.GetClipByBDID(long.Parse(currentPlayItem.ClipID));
                                        if (clip != null)
                                        {
                                            if (clip.GetPrimaryAudioLanguage(myPList.PlayItems[j].STNTable.Audio[i].StreamPIDofmainClip) != myPList.PlayItems[j].STNTable.Audio[i].Attr.Language)
                                            {
                                                if (logCompilation != null)
                                                    logCompilation(Muxer.Project.LogType.Error, LogError.PLAUDIOL + myPList.PlayListID.ToString() + kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(67126) + currentPlayItem.PlayItemID.ToString() + kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(65562) + currentPlayItem.ClipID.ToString(), 200, 0, 0, false, true);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        //SubPic
                        if (myPList.PlayItems[j].STNTable.Subtitles != null)
                        {
                            // Subtitle streams use the same count-then-compact scheme as audio, so
                            // the same count rule applies.
                            int howMany = myPList.PlayItems[j].STNTable.GetEnabledStreams(myPList.PlayItems[j].STNTable.Subtitles);

                            myPlay_loop_PlayItem[myPlay_loop_PlayItem.Length - 1].STN_table.Loop_PG_textST_stream = new Muxer.Playlist.MoviePlayListFileMPLSPlayListPlayItemSTN_tablePG_textST_stream[howMany];

                            int counter = 0;
                            for (int i = 0; i < myPList.PlayItems[j].STNTable.Subtitles.Length; i++)
                            {
                                if (myPList.PlayItems[j].STNTable.Subtitles[i].Enabled)
                                {
                                    Muxer.Playlist.MoviePlayListFileMPLSPlayListPlayItemSTN_tablePG_textST_stream p = new Muxer.Playlist.MoviePlayListFileMPLSPlayListPlayItemSTN_tablePG_textST_stream();
                                    p.stream_entry = this.projectSTNtoMuxer(myPList.PlayItems[j].STNTable.Subtitles[i]);
                                    p.stream_attributes = this.projectSTNAttrToMuxer(myPList.PlayItems[j].STNTable.Subtitles[i]);
                                    // The offset sequence id keeps only its low eight bits in the
                                    // byte cast.
                                    p.offset_sequence_id_ref = (byte)myPList.PlayItems[j].STNTable.Subtitles[i].Offset_seq_id;

                                    myPlay_loop_PlayItem[myPlay_loop_PlayItem.Length - 1].STN_table.Loop_PG_textST_stream[counter] = p;
                                    counter++;
                                }
                            }
                        }
                        //Menus
                        if (myPList.PlayItems[j].STNTable.Menu != null)
                        {
                            // Menu streams follow the same compacted layout. Each entry also
                            // carries its ClipID beside the stream entry.
                            int howMany = myPList.PlayItems[j].STNTable.GetEnabledStreams(myPList.PlayItems[j].STNTable.Menu);

                            myPlay_loop_PlayItem[myPlay_loop_PlayItem.Length - 1].STN_table.Loop_IG_stream = new Muxer.Playlist.MoviePlayListFileMPLSPlayListPlayItemSTN_tableIG_stream[howMany];

                            int counter = 0;
                            for (int i = 0; i < myPList.PlayItems[j].STNTable.Menu.Length; i++)
                            {
                                if (myPList.PlayItems[j].STNTable.Menu[i].Enabled)
                                {
                                    Muxer.Playlist.MoviePlayListFileMPLSPlayListPlayItemSTN_tableIG_stream p = new Muxer.Playlist.MoviePlayListFileMPLSPlayListPlayItemSTN_tableIG_stream();

                                    p.ClipID = myPList.PlayItems[j].STNTable.Menu[i].ClipID;

                                    p.stream_entry = this.projectSTNtoMuxer(myPList.PlayItems[j].STNTable.Menu[i]);
                                    p.stream_attributes = this.projectSTNAttrToMuxer(myPList.PlayItems[j].STNTable.Menu[i]);
                                    p.offset_sequence_id_ref = (byte)myPList.PlayItems[j].STNTable.Menu[i].Offset_seq_id;

                                    myPlay_loop_PlayItem[myPlay_loop_PlayItem.Length - 1].STN_table.Loop_IG_stream[counter] = p;
                                    counter++;
                                }
                            }
                        }

                        #region Secondary => PiP

                        if (myPList.PlayItems[j].STNTable.SecAudio != null)
                        {
                            // Secondary audio is compacted the same way. The references built for
                            // secondary video below assume this same order of enabled entries.
                            int howMany = myPList.PlayItems[j].STNTable.GetEnabledStreams(myPList.PlayItems[j].STNTable.SecAudio);

                            myPlay_loop_PlayItem[myPlay_loop_PlayItem.Length - 1].STN_table.Loop_secondary_audio_stream = new Muxer.Playlist.MoviePlayListFileMPLSPlayListPlayItemSTN_tableSecondary_audio_stream[howMany];

                            int counter = 0;
                            for (int i = 0; i < myPList.PlayItems[j].STNTable.SecAudio.Length; i++)
                            {
                                if (myPList.PlayItems[j].STNTable.SecAudio[i].Enabled)
                                {
                                    Muxer.Playlist.MoviePlayListFileMPLSPlayListPlayItemSTN_tableSecondary_audio_stream p = new Muxer.Playlist.MoviePlayListFileMPLSPlayListPlayItemSTN_tableSecondary_audio_stream();
                                    p.stream_entry = this.projectSTNtoMuxer(myPList.PlayItems[j].STNTable.SecAudio[i]);
                                    p.stream_attributes = this.projectSTNAttrToMuxer(myPList.PlayItems[j].STNTable.SecAudio[i]);

                                    myPlay_loop_PlayItem[myPlay_loop_PlayItem.Length - 1].STN_table.Loop_secondary_audio_stream[counter] = p;
                                    counter++;
                                }
                            }
                        }

                        if (myPList.PlayItems[j].STNTable.SecVideo != null)
                        {
                            int howMany = myPList.PlayItems[j].STNTable.GetEnabledStreams(myPList.PlayItems[j].STNTable.SecVideo);

                            //DEPENDENT VIEW
                            if (howMany >= 1 && myPList.PlayItems[j].STNTable.SecVideo[0].EntryType == STNStreamType.Type4)
                            {                               
                                myPlay_loop_PlayItem[myPlay_loop_PlayItem.Length - 1].STN_table.Loop_enhancement_layer_video_stream = new Muxer.Playlist.MoviePlayListFileMPLSPlayListPlayItemSTN_tablePrimary_video_stream[howMany];

                                int counter = 0;

                                for (int i = 0; i < myPList.PlayItems[j].STNTable.SecVideo.Length; i++)
                                {
                                    if (myPList.PlayItems[j].STNTable.SecVideo[i].Enabled)
                                    {
                                        Muxer.Playlist.MoviePlayListFileMPLSPlayListPlayItemSTN_tablePrimary_video_stream p = new Muxer.Playlist.MoviePlayListFileMPLSPlayListPlayItemSTN_tablePrimary_video_stream();
                                        p.stream_entry = this.projectSTNtoMuxer(myPList.PlayItems[j].STNTable.SecVideo[i]);
                                        p.stream_attributes = this.projectSTNAttrToMuxer(myPList.PlayItems[j].STNTable.SecVideo[i]);
                                        // Metadata comes from the first secondary-video asset of
                                        // the referenced clip, not from its main video asset. Here
                                        // a TransChar of 16 gives dynamic_range_type 2, values 1
                                        // and 14 are not mapped, and only the HDR bits are raised,
                                        // not the UHD or HEVC flags.
                                        if (p.stream_attributes.stream_coding_type == Muxer.ClipInfo.StreamCodingInfo.StreamCodingType.x24)
                                        {
                                            try
                                            {
                                                Muxer.TransportStream.MesReader mes = new Muxer.TransportStream.MesReader(MESManager.MESManager.GetMESFileName(this.Clips.GetClipByBDID(myPList.PlayItems[j].STNTable.SecVideo[i].ClipID).SecVideo[0].Asset.FileName));
                                                int ColorPrim = mes.GetInt(kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(14944));
                                                if (ColorPrim == 1)
                                                {
                                                    p.stream_attributes.color_space = 1;
                                                }
                                                if (ColorPrim == 9)
                                                {
                                                    p.stream_attributes.color_space = 2;
                                                }
                                                int TransChar = mes.GetInt(kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(14980));
                                                if (TransChar == 16)
                                                {
                                                    p.stream_attributes.dynamic_range_type = 2;
                                                }
                                                int HDR10plus = 0;
                                                if (mes.Exists(kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(65118)))
                                                {
                                                    HDR10plus = mes.GetInt(kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(65118));
                                                }
                                                p.stream_attributes.HDR10plus_flag = HDR10plus;
                                                int tmpHDRflags = 0;
                                                if (p.stream_attributes.dynamic_range_type == 0)
                                                {
                                                    tmpHDRflags = 0x0001;
                                                }
                                                if (p.stream_attributes.dynamic_range_type == 1)
                                                {
                                                    tmpHDRflags = 0x0002;
                                                }
                                                if (p.stream_attributes.dynamic_range_type == 2)
                                                {
                                                    tmpHDRflags = 0x0004;
                                                }
                                                if (p.stream_attributes.dynamic_range_type == 3)
                                                {
                                                    tmpHDRflags = 0x0008;
                                                }
                                                HDR_content_exist_flags |= tmpHDRflags;
                                                if (p.stream_attributes.HDR10plus_flag == 1)
                                                {
                                                    HDR_content_exist_flags |= 0x0010;
                                                }
                                                mes = null;
                                            }
                                            catch
                                            {
                                            }
                                        }
                                        myPlay_loop_PlayItem[myPlay_loop_PlayItem.Length - 1].STN_table.Loop_enhancement_layer_video_stream[counter] = p;
                                        counter++;
                                    }
                                }
                            }
                            else
                            {
                                //MAIN VIEW
                                myPlay_loop_PlayItem[myPlay_loop_PlayItem.Length - 1].STN_table.Loop_secondary_video_stream = new Muxer.Playlist.MoviePlayListFileMPLSPlayListPlayItemSTN_tableSecondary_video_stream[howMany];

                                int counter = 0;
                                for (int i = 0; i < myPList.PlayItems[j].STNTable.SecVideo.Length; i++)
                                {
                                    if (myPList.PlayItems[j].STNTable.SecVideo[i].Enabled)
                                    {
                                        Muxer.Playlist.MoviePlayListFileMPLSPlayListPlayItemSTN_tableSecondary_video_stream p = new Muxer.Playlist.MoviePlayListFileMPLSPlayListPlayItemSTN_tableSecondary_video_stream();
                                        p.stream_entry = this.projectSTNtoMuxer(myPList.PlayItems[j].STNTable.SecVideo[i]);
                                        p.stream_attributes = this.projectSTNAttrToMuxer(myPList.PlayItems[j].STNTable.SecVideo[i]);
                                        // Any exception while building the references is
                                        // swallowed, and the stream is still added with whatever
                                        // references were already set.
                                        try
                                        {
                                            if (myPList.PlayItems[j].STNTable.SecAudio != null)
                                            {
                                                // Every secondary video stream gets the same list,
                                                // one reference per enabled secondary audio stream.
                                                // With three secondary audio entries and the middle
                                                // one disabled, each list is {0, 1}.
                                                int howMany2 = myPList.PlayItems[j].STNTable.GetEnabledStreams(myPList.PlayItems[j].STNTable.SecAudio);
                                                p.secondary_audio_stream_id_ref = new byte[howMany2];
                                                int counter2 = 0;

                                                for (int i2 = 0; i2 < myPList.PlayItems[j].STNTable.SecAudio.Length; i2++)
                                                {
                                                    if (myPList.PlayItems[j].STNTable.SecAudio[i2].Enabled)
                                                    {
                                                        // This stores the compacted position used in
                                                        // Loop_secondary_audio_stream, skipping disabled
                                                        // entries. For example, with entry 0 disabled and
                                                        // entry 1 enabled, the reference is 0, the slot
                                                        // where that stream sits.
                                                        p.secondary_audio_stream_id_ref[counter2] = (byte)counter2;
                                                        counter2++;
                                                    }
                                                }
                                            }
                                        }
                                        catch
                                        {
                                        }

                                        myPlay_loop_PlayItem[myPlay_loop_PlayItem.Length - 1].STN_table.Loop_secondary_video_stream[counter] = p;
                                        counter++;
                                    }
                                }
                            }
                        }

                        #endregion
                    }
                    #endregion

                    // Angles, PiP metadata and the per-item checks run for every play item, with
                    // or without a stream table. They receive the local array, whose last element
                    // is the current item.
                    this.fillAngles(currentPlayItem, myPlay_loop_PlayItem);

                    //BD flags needed for PiP
                    this.setPiPMetadataRegularBDOnly(currentPlayItem, completePlaylist, myPlay_loop_PlayItem, logCompilation);

                    //BD Spec limitations
                    this.checkBDSpecLimitationsForPlayItem(logCompilation, myPList, currentPlayItem, j);
                }
            }
            // Stores the final array. Without this the field would still hold an array from before
            // the resizes.
            completePlaylist.PlayList.Loop_PlayItem = myPlay_loop_PlayItem;

            // Sub-paths and time marks run once per playlist, after every play item has been
            // built.
            this.fillPlayListsSubPathsToMuxer(muxerProject, completePlaylist, myPList, myPlay_loop_PlayItem);
            this.fillTimeMarks(myPList, completePlaylist, myPlay_loop_PlayItem, logCompilation);

            //BD Spec limitations
            if (Int32.Parse(ProjectInfo.BDVersion) >= 300)
                this.checkUHDBDSpecLimitationsForPlayList(logCompilation, myPList);

            return completePlaylist;
        }

        /// <summary>
        /// Converts the playlists in order and stores them on the muxer project only if every one
        /// succeeds. The out flags are set to 0 first and then built up across all playlists. With
        /// no playlists it returns true and leaves MoviePlayLists untouched. A null result or any
        /// exception stops at that playlist and returns false, leaving MoviePlayLists as it was;
        /// exceptions are logged with the playlist ID and message, while null results are not
        /// logged here.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool fillPlayListsToMuxer(Muxer.Project.MuxerProject muxerProject, out byte UHD_content_exist_flag, out int HDR_content_exist_flags, out byte HEVC_content_exists_flag, Muxer.Project.OnLogOutputEvent logCompilation)
        {
            UHD_content_exist_flag = 0;
            HDR_content_exist_flags = 0;
            HEVC_content_exists_flag = 0;
            if (this.PlayLists == null) return true;
            if (this.PlayLists.PList == null) return true;
            // Starts empty and grows by one for each playlist that converts.
            Muxer.Playlist.MoviePlayListFileMPLS[] mpls = new Muxer.Playlist.MoviePlayListFileMPLS[0];
            for (int i = 0; i < this.PlayLists.PList.Length; i++)
            {
                try
                {
                    Muxer.Playlist.MoviePlayListFileMPLS temp = this.fillPlayList(muxerProject, this.PlayLists.PList[i], ref UHD_content_exist_flag, ref HDR_content_exist_flags, ref HEVC_content_exists_flag, logCompilation);
                    if (temp != null)
                    {
                        // Array.Resize gives a new array in mpls, which is assigned to the muxer
                        // project only after the loop.
                        Array.Resize(ref mpls, mpls.Length + 1);
                        mpls[mpls.Length - 1] = temp;
                    }
                    else
                    {
                        return false;
                    }
                }
                catch (Exception Err)
                {
                    // The error text joins the internal-error prefix, the failing playlist's ID
                    // and the exception message, so the log shows which playlist stopped the
                    // conversion.
                    if (logCompilation != null)
                        logCompilation(Muxer.Project.LogType.Error, LogError.PLINTERNAL8 + this.PlayLists.PList[i].PlayListID.ToString() + kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(14096) + Err.Message, 200, 0, 0, false, true);
                    return false;
                }
            }
            muxerProject.MoviePlayLists = mpls;
            return true;
        }

        /// <summary>
        /// Copies the reference fields of a project stream into a muxer stream entry. The casts
        /// truncate: PIDs keep their low 16 bits, and the sub-clip entry and sub-path IDs keep
        /// their low 8, so a sub-path ID of 256 becomes 0. The entry type is converted by numeric
        /// value, so both enums need matching numbers.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private Muxer.Playlist.MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_entry projectSTNtoMuxer(STNStream STNItem)
        {
            return new Muxer.Playlist.MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_entry()
            {
                type = (Muxer.Playlist.MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_entry.StreamEntryType)STNItem.EntryType,
                ref_to_stream_PID_of_mainClip = (ushort)STNItem.StreamPIDofmainClip,
                ref_to_stream_PID_of_subClip = (ushort)STNItem.StreamPIDofsubClip,
                ref_to_subClip_entry_id = (byte)STNItem.SubClipEntryID,
                ref_to_SubPath_id = (byte)STNItem.SubPathID,
            };
        }

        /// <summary>
        /// Builds stream attributes by numeric enum casts, filling the video, audio and sampling
        /// fields whatever kind of stream this is. One Language string is written to the audio, IG
        /// and PG language codes; when it is null those three keep their defaults. Colour space,
        /// dynamic range and the HDR10plus flag are not set here; fillPlayList sets them afterwards
        /// for x24 video.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private Muxer.Playlist.MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_attributes projectSTNAttrToMuxer(STNStream STNStream)
        {
            Muxer.Playlist.MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_attributes out_attributes = new Muxer.Playlist.MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_attributes();
            out_attributes.stream_coding_type = (Muxer.ClipInfo.StreamCodingInfo.StreamCodingType)STNStream.Attr.StreamCodingType;
            out_attributes.video_format = (Muxer.ClipInfo.StreamCodingInfo.VideoFormat)STNStream.Attr.VideoFormat;
            out_attributes.frame_rate = (Muxer.ClipInfo.StreamCodingInfo.FrameRate)STNStream.Attr.FrameRate;
            out_attributes.audio_presentation_type = (Muxer.ClipInfo.StreamCodingInfo.AudioPresentationType)STNStream.Attr.AudioPresentationType;
            if (STNStream.Attr.Language != null)
                out_attributes.audio_language_code = STNStream.Attr.Language;
            out_attributes.sampling_frequency = (Muxer.ClipInfo.StreamCodingInfo.SamplingFrequency)STNStream.Attr.SamplingFrequency;
            if (STNStream.Attr.Language != null)
                out_attributes.IG_language_code = STNStream.Attr.Language;
            if (STNStream.Attr.Language != null)
                out_attributes.PG_language_code = STNStream.Attr.Language;

            return out_attributes;
        }

        /// <summary>
        /// Appends one copy entry to the muxer's OtherFiles for each Java object, then each JAR
        /// file, then each meta file, after any entries already there. It does nothing when the
        /// muxer project or the Java section is null. Each destination is the item's Folder joined
        /// to the source file name by plain concatenation, so a Folder of "dir\" with a source of
        /// "c:\src\a.jar" gives "dir\a.jar", while a Folder without a trailing separator runs
        /// straight into the name.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void fillJava(Muxer.Project.MuxerProject muxerProject)
        {
            if (muxerProject == null) return;

            if (this.Java != null)
            {
                if (this.Java.BDJObjects != null)
                {
                    for (int i = 0; i < this.Java.BDJObjects.Length; i++)
                    {
                        // OtherFiles is created only when there is an item to add, so a project
                        // with no items in these lists keeps its previous value, even null.
                        if (muxerProject.OtherFiles == null)
                            muxerProject.OtherFiles = new Muxer.Project.FilesForCopy[0];

                        {
                            Muxer.Project.FilesForCopy[] temp = muxerProject.OtherFiles;
                            // Array.Resize puts a new, longer array in temp, so the result is
                            // written back to OtherFiles at the end of the block.
                            Array.Resize(ref temp, temp.Length + 1);

                            temp[temp.Length - 1] = new Muxer.Project.FilesForCopy();
                            temp[temp.Length - 1].SourceFile = this.Java.BDJObjects[i].FileName;
                            temp[temp.Length - 1].DestinationFile = this.Java.BDJObjects[i].Folder + System.IO.Path.GetFileName(this.Java.BDJObjects[i].FileName);

                            muxerProject.OtherFiles = temp;
                        }                        
                    }
                }

                if (this.Java.JARFiles != null)
                {
                    for (int i = 0; i < this.Java.JARFiles.Length; i++)
                    {
                        if (muxerProject.OtherFiles == null)
                            muxerProject.OtherFiles = new Muxer.Project.FilesForCopy[0];

                        {
                            Muxer.Project.FilesForCopy[] temp = muxerProject.OtherFiles;
                            Array.Resize(ref temp, temp.Length + 1);

                            temp[temp.Length - 1] = new Muxer.Project.FilesForCopy();
                            temp[temp.Length - 1].SourceFile = this.Java.JARFiles[i].FileName;
                            temp[temp.Length - 1].DestinationFile = this.Java.JARFiles[i].Folder + System.IO.Path.GetFileName(this.Java.JARFiles[i].FileName);

                            muxerProject.OtherFiles = temp;
                        }
                    }
                }

                if (this.Java.MetaFiles != null)
                {
                    for (int i = 0; i < this.Java.MetaFiles.Length; i++)
                    {
                        if (muxerProject.OtherFiles == null)
                            muxerProject.OtherFiles = new Muxer.Project.FilesForCopy[0];

                        {
                            Muxer.Project.FilesForCopy[] temp = muxerProject.OtherFiles;
                            Array.Resize(ref temp, temp.Length + 1);

                            temp[temp.Length - 1] = new Muxer.Project.FilesForCopy();
                            temp[temp.Length - 1].SourceFile = this.Java.MetaFiles[i].FileName;
                            temp[temp.Length - 1].DestinationFile = this.Java.MetaFiles[i].Folder + System.IO.Path.GetFileName(this.Java.MetaFiles[i].FileName);
                            //Destination doesn't start with \\ (Windows network path), but only one \
                            if (temp[temp.Length - 1].DestinationFile.Length > 1 && temp[temp.Length - 1].DestinationFile[0] != '\\')
                                temp[temp.Length - 1].DestinationFile = kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(1032) + temp[temp.Length - 1].DestinationFile;

                            muxerProject.OtherFiles = temp;
                        }
                    }
                }
            }
        }
    }
}
