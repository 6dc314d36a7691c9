/*
 * Converts a loaded authoring database (SonicXML) into a muxer project. GenerateMuxerXMLProject
 * walks its clip, playlist, movie object, index and BD-J blocks in that order and fills the
 * matching parts of a new MuxerProject. Clips are handled in two passes over the same ClipInfo
 * array, so project.ClipInfos[clipIndex] and the Clip built for clipIndex describe the same entry.
 * The second pass finds each stream's asset, makes a clip item with a PID and appends a stream
 * entry to that clip's program sequence, either through AddVideoStreamInfo and AddAudioStreamInfo
 * (which read coding details from the asset's MES file) or inline; every stream entry gets
 * placeholder ISRC data from AddIsrcDataToStreamInfo. Along the way it writes one XML file per
 * clip, may call MESManager.AssignMOM, and deletes side files next to IG assets; JAR and BDJO
 * files to copy are collected last into OtherFiles.
 */
using System;
using STM.Constants;

namespace STM.ToMuxer
{
    /// <summary>
    /// Class for converting session manager info to muxer project
    /// </summary>
    public static class ToMuxer
    {
        #region converting SIssion manager to muxer project

        /// <summary>
        /// Add to stream info iSRC data (dummy data)
        /// </summary>
        /// <param name="codingInfo">StreamCodingInfo</param>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void AddIsrcDataToStreamInfo(Muxer.ClipInfo.StreamCodingInfo codingInfo)
        {
            // Makes a new ISRC on each call, replacing any earlier one on this coding info, so
            // calling it twice on the same entry leaves only the second set of values.
            codingInfo.isrc = new Muxer.ClipInfo.ISRC();
            // The four fields come from fixed GXRNFAoi8iN calls rather than from the stream, so
            // every stream entry built in this class gets identical values; country_code and
            // recording_year use the same argument, 182.
            codingInfo.isrc.copyright_holder = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(202);
            codingInfo.isrc.country_code = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(182);
            codingInfo.isrc.recording_number = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(788);
            codingInfo.isrc.recording_year = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(182);
        }

        /// <summary>
        /// Add stream info from mes file to clpi
        /// </summary>
        /// <param name="streams">streams_in_ps</param>
        /// <param name="pid">int pid</param>
        /// <param name="mesFile">string path to mes file</param>
        /// <returns>yje stream info</returns>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static Muxer.ClipInfo.streams_in_ps[] AddVideoStreamInfo(Muxer.ClipInfo.streams_in_ps[] streams, int pid, string mesFile)
        {
            // Array.Resize on the ref parameter makes a new array one longer with the old entries
            // copied in; the caller's own array is not changed, so the caller must store the
            // returned array, as GenerateMuxerXMLProject does. With 2 entries in, 3 come out and
            // the new entry sits at index 2.
            System.Array.Resize(ref streams, streams.Length + 1);
            streams[streams.Length - 1] = new Muxer.ClipInfo.streams_in_ps();
            // The PID is narrowed to ushort; the values passed in by GenerateMuxerXMLProject
            // (0x1011, 0x1012 and 0x1B00 plus an index) fit in 16 bits.
            streams[streams.Length - 1].stream_PID = (ushort)pid;
            // The reader is opened on the path exactly as given; both callers have already checked
            // with File.Exists that this MES file is present.
            Muxer.TransportStream.MesReader reader = new global::Muxer.TransportStream.MesReader(mesFile);
            streams[streams.Length - 1].stream_coding_info = new Muxer.ClipInfo.StreamCodingInfo();
            // Each field is read as an int and cast straight to its enum, so a number with no
            // matching enum member is kept as it is rather than rejected.
            streams[streams.Length - 1].stream_coding_info.stream_coding_type = (global::Muxer.ClipInfo.StreamCodingInfo.StreamCodingType)reader.GetInt(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(802));
            // A coding type of x2B is stored as x20; every other value is kept as read.
            if (streams[streams.Length - 1].stream_coding_info.stream_coding_type == Muxer.ClipInfo.StreamCodingInfo.StreamCodingType.x2B)
            {
                streams[streams.Length - 1].stream_coding_info.stream_coding_type = Muxer.ClipInfo.StreamCodingInfo.StreamCodingType.x20;
            }
            streams[streams.Length - 1].stream_coding_info.video_format = (global::Muxer.ClipInfo.StreamCodingInfo.VideoFormat)reader.GetInt(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(820));
            streams[streams.Length - 1].stream_coding_info.frame_rate = (global::Muxer.ClipInfo.StreamCodingInfo.FrameRate)reader.GetInt(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(232));
            streams[streams.Length - 1].stream_coding_info.aspect_ration = (global::Muxer.ClipInfo.StreamCodingInfo.AspectRatio)reader.GetInt(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(848));
            // ISRC data is attached only after all coding fields are set, on the same coding info
            // object.
            AddIsrcDataToStreamInfo(streams[streams.Length - 1].stream_coding_info);
            reader = null;
            return streams;
        }

        /// <summary>
        /// Add stream info from mes file to clpi
        /// </summary>
        /// <param name="streams">streams_in_ps</param>
        /// <param name="pid">PID</param>
        /// <param name="fileName">file path</param>
        /// <param name="languageCode">language code</param>
        /// <returns>streams_in_ps</returns>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static Muxer.ClipInfo.streams_in_ps[] AddAudioStreamInfo(Muxer.ClipInfo.streams_in_ps[] streams, int pid, string fileName, string languageCode)
        {
            // Grows and returns the array in the same way as AddVideoStreamInfo; the caller stores
            // the result only once this method has returned, so a throw here leaves the caller's
            // list unchanged.
            System.Array.Resize(ref streams, streams.Length + 1);
            streams[streams.Length - 1] = new Muxer.ClipInfo.streams_in_ps();
            streams[streams.Length - 1].stream_PID = (ushort)pid;
            // Unlike AddVideoStreamInfo, this takes the asset file name and derives the MES path
            // itself with GetMESFileName; fileName is still needed further down for its extension.
            global::Muxer.TransportStream.MesReader reader = new Muxer.TransportStream.MesReader(MESManager.MESManager.GetMESFileName(fileName));
            streams[streams.Length - 1].stream_coding_info = new Muxer.ClipInfo.StreamCodingInfo();
            streams[streams.Length - 1].stream_coding_info.stream_coding_type = (Muxer.ClipInfo.StreamCodingInfo.StreamCodingType)reader.GetInt(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(802));
            streams[streams.Length - 1].stream_coding_info.audio_presentation_type = (Muxer.ClipInfo.StreamCodingInfo.AudioPresentationType)reader.GetInt(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(876));
            streams[streams.Length - 1].stream_coding_info.sampling_frequency = (global::Muxer.ClipInfo.StreamCodingInfo.SamplingFrequency)reader.GetInt(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(926));
            // The language is the clip item's language, which the caller leaves unset when the
            // asset has no LanguageCode.
            streams[streams.Length - 1].stream_coding_info.audio_language_code = languageCode;
            // For coding type x86 the sampling frequency read above may be overridden by a second
            // value from the MES file.
            if (streams[streams.Length - 1].stream_coding_info.stream_coding_type == Muxer.ClipInfo.StreamCodingInfo.StreamCodingType.x86)
            {
                // sampleCode starts at 0 and any exception from the read is swallowed, so a
                // missing value leaves 0 and neither override below applies.
                int sampleCode = 0;
                try
                {
                    sampleCode = reader.GetInt(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(966));
                }
                catch { }
                // A code of 14 gives sf12 and 13 gives sf14; any other code keeps the frequency
                // read earlier.
                if (sampleCode == 14)
                {
                    streams[streams.Length - 1].stream_coding_info.sampling_frequency = Muxer.ClipInfo.StreamCodingInfo.SamplingFrequency.sf12;
                }
                if (sampleCode == 13)
                {
                    streams[streams.Length - 1].stream_coding_info.sampling_frequency = Muxer.ClipInfo.StreamCodingInfo.SamplingFrequency.sf14;
                }
            }
            // For files whose extension, lower-cased, equals the value from GXRNFAoi8iN(994), the
            // presentation type read above is replaced from a channel count; for example a name
            // ending in upper-case letters still matches once lowered.
            if (System.IO.Path.GetExtension(fileName).ToLower() == btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(994))
            {
                // This read is not wrapped in a try, so a failure here propagates to the caller,
                // whose catch then removes the audio item it just added.
                int channels = reader.GetInt(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(1006));
                // apt6 is the fallback for any count other than 1 or 2, so 6 channels, or 0, gives
                // apt6, while 1 gives apt1 and 2 gives apt3.
                streams[streams.Length - 1].stream_coding_info.audio_presentation_type = Muxer.ClipInfo.StreamCodingInfo.AudioPresentationType.apt6;
                if (channels == 1)
                {
                    streams[streams.Length - 1].stream_coding_info.audio_presentation_type = Muxer.ClipInfo.StreamCodingInfo.AudioPresentationType.apt1;
                }
                if (channels == 2)
                {
                    streams[streams.Length - 1].stream_coding_info.audio_presentation_type = Muxer.ClipInfo.StreamCodingInfo.AudioPresentationType.apt3;
                }
            }
            AddIsrcDataToStreamInfo(streams[streams.Length - 1].stream_coding_info);
            reader = null;
            return streams;
        }

        /// <summary>
        /// Generate muxer project file from session manager
        /// </summary>
        /// <param name="SonicXML">AuthoringDBFile</param>
        /// <param name="projectPath">string</param>
        /// <returns>MuxerProject</returns>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static global::Muxer.Project.MuxerProject GenerateMuxerXMLProject(Scenarist.AuthoringDBFile.AuthoringDBFile SonicXML, string projectPath)
        {
            // The project is filled section by section; most sections set their properties only
            // when the matching source block is present, so otherwise those properties keep
            // whatever the MuxerProject constructor gave them.
            global::Muxer.Project.MuxerProject project = new Muxer.Project.MuxerProject();
            // clipInfos and playLists start empty and grow by one per entry with Array.Resize;
            // clipInfos is also handed to every playlist's GetMuxerData later and stays empty when
            // there are no clip entries.
            global::Muxer.ClipInfo.Clpi[] clipInfos = new global::Muxer.ClipInfo.Clpi[0];
            global::Muxer.Playlist.MoviePlayListFileMPLS[] playLists = new global::Muxer.Playlist.MoviePlayListFileMPLS[0];
            // fill CLPIs info
            global::Muxer.Project.Clip[] clips = new global::Muxer.Project.Clip[0];
            // otherFiles is only assigned in the last region, starting from project.OtherFiles.
            global::Muxer.Project.FilesForCopy[] otherFiles;
            // First pass builds project.ClipInfos in the order of SonicXML's ClipInfo array. It
            // must run before the second pass, which indexes project.ClipInfos by the same
            // clipIndex and appends to the stream arrays cleared here.
            if (SonicXML.ClipInfo_Block.ClipInfo != null)
            {
                for (int clipIndex = 0; clipIndex < SonicXML.ClipInfo_Block.ClipInfo.Length; clipIndex++)
                {
                    // The path is projectPath, the fixed part from GXRNFAoi8iN(1020), the BDID
                    // formatted with GXRNFAoi8iN(788), then FileExtensions.XML.
                    string clipXmlPath = projectPath + btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(1020) + SonicXML.ClipInfo_Block.ClipInfo[clipIndex].BDID.ToString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(788)) + FileExtensions.XML;
                    // One XML file is written per clip, before the clip's muxer_Clip is read on
                    // the lines below.
                    SonicXML.ClipInfo_Block.ClipInfo[clipIndex].SaveToXML(clipXmlPath, SonicXML);
                    System.Array.Resize(ref clipInfos, clipInfos.Length + 1);
                    // The Clpi is taken from the clip entry in SonicXML rather than built here;
                    // the file_index and stream changes on the next two lines are made through
                    // this array element.
                    clipInfos[clipInfos.Length - 1] = SonicXML.ClipInfo_Block.ClipInfo[clipIndex].muxer_Clip;
                    // file_index is the clip's BDID cast to uint, the same cast the second pass
                    // uses for the Clip item, which ties the two together.
                    clipInfos[clipInfos.Length - 1].file_index = (uint)SonicXML.ClipInfo_Block.ClipInfo[clipIndex].BDID;
                    // The first program sequence's streams are reset to an empty array, so the
                    // second pass starts every clip from zero stream entries; this needs
                    // program_info to hold at least one sequence.
                    clipInfos[clipInfos.Length - 1].program_info.program_sequences[0].streams = new global::Muxer.ClipInfo.streams_in_ps[0];
                }
                // From here clipInfos and project.ClipInfos refer to the same array, so writes
                // through either name are seen by both, which the end-time code in the second pass
                // depends on.
                project.ClipInfos = clipInfos;
            }
            // fill playItems & streams for PlayItems
            if (SonicXML.ClipInfo_Block.ClipInfo != null)
            {
                // Second pass makes one Clip per ClipInfo entry, adding streams in a fixed order:
                // primary video, secondary video, primary audio, IG, then PG. That order is also
                // the order of entries in each Clpi's stream list.
                for (int clipIndex = 0; clipIndex < SonicXML.ClipInfo_Block.ClipInfo.Length; clipIndex++)
                {
                    global::Muxer.Project.Clip clip = new global::Muxer.Project.Clip();
                    clip.file_index = (uint)SonicXML.ClipInfo_Block.ClipInfo[clipIndex].BDID;
                    // default times
                    long arrivalTime = 54000000;
                    // arrivalTime and startPts are fixed at 54000000 for every clip;
                    // first_arrival_time_stamp is set only when the new Clip reports 0 there,
                    // while start_pts is set unconditionally.
                    long startPts = 54000000;
                    int videoOffset = 0;
                    if (clip.first_arrival_time_stamp == 0)
                    {
                        clip.first_arrival_time_stamp = (uint)arrivalTime;
                    }
                    clip.start_pts = startPts;
                    // copy permission indicator
                    if (videoOffset == 0)
                    {
                        // videoOffset is set to 0 above and not changed afterwards, so this
                        // branch, cpi0, is the one taken.
                        clip.copy_permision_indicator = global::Muxer.Project.Clip.Copy_permision_indicator.cpi0;
                    }
                    else
                    {
                        clip.copy_permision_indicator = global::Muxer.Project.Clip.Copy_permision_indicator.cpi3;
                    }

                    // mesFile is shared by all stream sections of this clip. After the two video
                    // sections it holds the MES path of the last video or secondary video asset
                    // found, whether or not that MES file existed, and the end-time code reads it.
                    string mesFile = "";
                    // primary video
                    if (SonicXML.ClipInfo_Block.ClipInfo[clipIndex].Loop_VideoStream != null)
                    {
                        // Every listed video stream is visited and a missing asset or MES file
                        // skips that entry. All entries write into the one primary_video item, so
                        // the last one found sets its file, offset and PID, while each adds its
                        // own stream entry.
                        for (int videoIndex = 0; videoIndex < SonicXML.ClipInfo_Block.ClipInfo[clipIndex].Loop_VideoStream.ClipStreamInfo.Length; videoIndex++)
                        {
                            Scenarist.AuthoringDBFile.AssetBlock.VideoAsset videoAsset = SonicXML.Asset_Block.VideoInfo.GetAsset(SonicXML.ClipInfo_Block.ClipInfo[clipIndex].Loop_VideoStream.ClipStreamInfo[videoIndex].StreamAssetID);
                            if (videoAsset != null)
                            {
                                mesFile = MESManager.MESManager.GetMESFileName(videoAsset.FileName);
                                if (System.IO.File.Exists(mesFile))
                                {
                                    // primary_video is created on the first video found and reused
                                    // for any later ones.
                                    if (clip.primary_video == null)
                                        clip.primary_video = new global::Muxer.Project.VideoClipItem();
                                    clip.primary_video.file_name = videoAsset.FileName;
                                    // The offset is OffsetFromVideo divided by 90 and cast to
                                    // long, so an offset of 900 gives 10.
                                    clip.primary_video.offset_ms = (long)(videoAsset.OffsetFromVideo / 90);
                                    // EncodeType 57 or 58 gives PID 0x1012 and any other type
                                    // gives 0x1011; the PID then decides where the stream entry is
                                    // stored.
                                    if (videoAsset.EncodeType == 57 || videoAsset.EncodeType == 58)
                                    {
                                        clip.primary_video.PID = 0x1012;
                                    }
                                    else
                                    {
                                        clip.primary_video.PID = 0x1011;
                                    }
                                    if (clip.primary_video.PID != 0x1012)
                                    {
                                        // PID 0x1011 goes into the Clpi's main first program
                                        // sequence, and the grown array returned by
                                        // AddVideoStreamInfo is stored back over it.
                                        project.ClipInfos[clipIndex].program_info.program_sequences[0].streams = AddVideoStreamInfo(project.ClipInfos[clipIndex].program_info.program_sequences[0].streams, clip.primary_video.PID, mesFile);
                                    }
                                    else
                                    {
                                        // PID 0x1012 goes into extensionData instead.
                                        // ExtensionData is created only if absent, but its
                                        // ProgramInfo is replaced with a new one holding one
                                        // sequence with program_map_PID 0x0100, so any stream
                                        // entries stored there earlier are dropped.
                                        if (project.ClipInfos[clipIndex].extensionData == null)
                                        {
                                            project.ClipInfos[clipIndex].extensionData = new global::Muxer.ClipInfo.ExtensionData();
                                        }
                                        project.ClipInfos[clipIndex].extensionData.ProgramInfo = new global::Muxer.ClipInfo.ProgramInfo();
                                        project.ClipInfos[clipIndex].extensionData.ProgramInfo.program_sequences = new Muxer.ClipInfo.program_sequence[1];
                                        project.ClipInfos[clipIndex].extensionData.ProgramInfo.program_sequences[0] = new Muxer.ClipInfo.program_sequence();
                                        project.ClipInfos[clipIndex].extensionData.ProgramInfo.program_sequences[0].program_map_PID = 0x0100;
                                        project.ClipInfos[clipIndex].extensionData.ProgramInfo.program_sequences[0].streams = new Muxer.ClipInfo.streams_in_ps[0];
                                        // The sequence's streams were just set to empty, so after
                                        // this call it holds exactly this one video entry.
                                        project.ClipInfos[clipIndex].extensionData.ProgramInfo.program_sequences[0].streams = AddVideoStreamInfo(project.ClipInfos[clipIndex].extensionData.ProgramInfo.program_sequences[0].streams, clip.primary_video.PID, mesFile);
                                    }
                                }
                            }
                        }
                    }
                    // secondary video
                    if (SonicXML.ClipInfo_Block.ClipInfo[clipIndex].LoopSecondaryVideoStream != null)
                    {
                        // Secondary video follows the primary video pattern, but appends a new
                        // SecondaryVideoClipItem for every asset found instead of overwriting a
                        // single item.
                        for (int secondaryIndex = 0; secondaryIndex < SonicXML.ClipInfo_Block.ClipInfo[clipIndex].LoopSecondaryVideoStream.ClipStreamInfo.Length; secondaryIndex++)
                        {
                            Scenarist.AuthoringDBFile.AssetBlock.VideoAsset secondaryAsset = SonicXML.Asset_Block.VideoInfo.GetAsset(SonicXML.ClipInfo_Block.ClipInfo[clipIndex].LoopSecondaryVideoStream.ClipStreamInfo[secondaryIndex].StreamAssetID);
                            if (secondaryAsset != null)
                            {
                                mesFile = MESManager.MESManager.GetMESFileName(secondaryAsset.FileName);
                                if (System.IO.File.Exists(mesFile))
                                {
                                    // Each asset found is appended to the clip's secondary video
                                    // items. As with audio and PG, the PID follows the loop index,
                                    // so index 1 gives 0x1B01.
                                    global::Muxer.Project.SecondaryVideoClipItem[] secondaryItems = clip.secondary_video;
                                    // clip.secondary_video is resized without a null check, so
                                    // this relies on the new Clip already holding an array there.
                                    System.Array.Resize(ref secondaryItems, secondaryItems.Length + 1);
                                    clip.secondary_video = secondaryItems;
                                    clip.secondary_video[clip.secondary_video.Length - 1] = new global::Muxer.Project.SecondaryVideoClipItem();
                                    clip.secondary_video[clip.secondary_video.Length - 1].file_name = secondaryAsset.FileName;
                                    // Same offset rule as primary video: OffsetFromVideo divided
                                    // by 90, so 450 gives 5.
                                    clip.secondary_video[clip.secondary_video.Length - 1].offset_ms = (long)(secondaryAsset.OffsetFromVideo / 90);
                                    clip.secondary_video[clip.secondary_video.Length - 1].PID = 0x1B00 + secondaryIndex;
                                    // The PID is compared against 0x1012 in the same way as for
                                    // primary video, choosing between the main program sequence
                                    // and extensionData.
                                    if (clip.secondary_video[clip.secondary_video.Length - 1].PID != 0x1012)
                                    {
                                        project.ClipInfos[clipIndex].program_info.program_sequences[0].streams = AddVideoStreamInfo(project.ClipInfos[clipIndex].program_info.program_sequences[0].streams, clip.secondary_video[clip.secondary_video.Length - 1].PID, mesFile);
                                    }
                                    else
                                    {
                                        if (project.ClipInfos[clipIndex].extensionData == null)
                                        {
                                            project.ClipInfos[clipIndex].extensionData = new global::Muxer.ClipInfo.ExtensionData();
                                        }
                                        project.ClipInfos[clipIndex].extensionData.ProgramInfo = new global::Muxer.ClipInfo.ProgramInfo();
                                        project.ClipInfos[clipIndex].extensionData.ProgramInfo.program_sequences = new Muxer.ClipInfo.program_sequence[1];
                                        project.ClipInfos[clipIndex].extensionData.ProgramInfo.program_sequences[0] = new Muxer.ClipInfo.program_sequence();
                                        project.ClipInfos[clipIndex].extensionData.ProgramInfo.program_sequences[0].program_map_PID = 0x0100;
                                        project.ClipInfos[clipIndex].extensionData.ProgramInfo.program_sequences[0].streams = new Muxer.ClipInfo.streams_in_ps[0];
                                        project.ClipInfos[clipIndex].extensionData.ProgramInfo.program_sequences[0].streams = AddVideoStreamInfo(project.ClipInfos[clipIndex].extensionData.ProgramInfo.program_sequences[0].streams, clip.secondary_video[clip.secondary_video.Length - 1].PID, mesFile);
                                    }
                                }
                            }
                        }
                    }
                    // set pts end for each clpi playitem
                    try
                    {
                        // End time is the first STC sequence's start time plus half the MES
                        // duration, with the duration cast to uint before halving: a start of 1000
                        // and a duration of 5001 give 1000 + 2500 = 3500. The write goes through
                        // clipInfos, the same array as project.ClipInfos; any exception is
                        // swallowed and the end time is then left as it was.
                        clipInfos[clipIndex].sequence_info.ATC_sequences[0].STC_sequences[0].presentation_end_time = clipInfos[clipIndex].sequence_info.ATC_sequences[0].STC_sequences[0].presentation_start_time + ((uint)BDEditor.Utils.Times.GetMesDuration(mesFile)) / 2;
                    }
                    catch { }
                    // primary audio
                    if (SonicXML.ClipInfo_Block.ClipInfo[clipIndex].LoopPrimaryAudioStream != null)
                    {
                        // audioItems replaces clip.primary_audio once the loop ends, even if it
                        // stays empty, whenever the clip has a primary audio loop.
                        global::Muxer.Project.AudioClipItem[] audioItems = new global::Muxer.Project.AudioClipItem[0];
                        for (int audioIndex = 0; audioIndex < SonicXML.ClipInfo_Block.ClipInfo[clipIndex].LoopPrimaryAudioStream.ClipStreamInfo.Length; audioIndex++)
                        {
                            Scenarist.AuthoringDBFile.AssetBlock.AudioAsset audioAsset = SonicXML.Asset_Block.AudioInfo.GetAsset(SonicXML.ClipInfo_Block.ClipInfo[clipIndex].LoopPrimaryAudioStream.ClipStreamInfo[audioIndex].StreamAssetID);
                            if (audioAsset != null)
                            {
                                #region change BS file path
                                // EncodeType 16 points the asset at a different file built from
                                // the same directory and base name with the fixed parts from
                                // GXRNFAoi8iN(1032) and (1038) around the name. The FileName of
                                // the asset object returned by GetAsset is overwritten, so the MES
                                // lookup and the clip item below use the new path.
                                if (audioAsset.EncodeType == 16)
                                {
                                    string bsacPath = System.IO.Path.GetDirectoryName(audioAsset.FileName) +
                                        btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(1032) +
                                        System.IO.Path.GetFileNameWithoutExtension(audioAsset.FileName) +
                                        btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(1038);
                                    audioAsset.FileName = bsacPath;

                                }
                                #endregion
                                mesFile = MESManager.MESManager.GetMESFileName(audioAsset.FileName);
                                if (System.IO.File.Exists(mesFile))
                                {
                                    // Item creation and the stream entry share one try: on any
                                    // failure the catch shrinks audioItems by one to drop the
                                    // item. The Clpi's stream list is replaced only after
                                    // AddAudioStreamInfo returns, so a failure leaves its earlier
                                    // entries in place.
                                    try
                                    {
                                        System.Array.Resize(ref audioItems, audioItems.Length + 1);
                                        audioItems[audioItems.Length - 1] = new global::Muxer.Project.AudioClipItem();
                                        audioItems[audioItems.Length - 1].file_name = audioAsset.FileName;
                                        audioItems[audioItems.Length - 1].offset_ms = (long)(audioAsset.OffsetFromVideo / 90);
                                        if (audioAsset.LanguageCode != null)
                                            audioItems[audioItems.Length - 1].language = audioAsset.LanguageCode;
                                        // The PID is 0x1100 plus the loop index, and the index
                                        // also counts skipped entries: if entry 0 has no asset,
                                        // the first item found, at index 1, gets 0x1101.
                                        audioItems[audioItems.Length - 1].PID = 0x1100 + audioIndex;
                                        // The item's file name and language are passed on, so
                                        // AddAudioStreamInfo derives the MES path from the
                                        // possibly redirected file name.
                                        project.ClipInfos[clipIndex].program_info.program_sequences[0].streams = AddAudioStreamInfo(project.ClipInfos[clipIndex].program_info.program_sequences[0].streams, audioItems[audioItems.Length - 1].PID, audioItems[audioItems.Length - 1].file_name, audioItems[audioItems.Length - 1].language);
                                    }
                                    catch
                                    {
                                        System.Array.Resize(ref audioItems, audioItems.Length - 1);
                                    }
                                }
                            }
                        }
                        clip.primary_audio = audioItems;
                    }
                    // IG
                    if (SonicXML.ClipInfo_Block.ClipInfo[clipIndex].LoopIGStream != null)
                    {
                        // IG items are collected here and replace clip.interactive_graphics after
                        // the loop, even if none were added.
                        global::Muxer.Project.InteractiveGraphicsClipItem[] igItems = new global::Muxer.Project.InteractiveGraphicsClipItem[0];
                        for (int igIndex = 0; igIndex < SonicXML.ClipInfo_Block.ClipInfo[clipIndex].LoopIGStream.ClipStreamInfo.Length; igIndex++)
                        {
                            Scenarist.AuthoringDBFile.AssetBlock.IGAsset igAsset = SonicXML.Asset_Block.IGInfo.GetAsset(SonicXML.ClipInfo_Block.ClipInfo[clipIndex].LoopIGStream.ClipStreamInfo[igIndex].StreamAssetID);
                            // An IG asset is used only if its FilePath exists and, just below, the
                            // file at FilePath plus the GXRNFAoi8iN(1050) suffix exists as well.
                            if (igAsset != null && System.IO.File.Exists(igAsset.FilePath))
                            {
                                // check inner IG mom
                                mesFile = igAsset.FilePath + btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(1050);
                                if (System.IO.File.Exists(mesFile))
                                {
                                    // The MES name is derived from FilePath; when that file is
                                    // missing, AssignMOM is called with FilePath plus the (1062)
                                    // suffix, FilePath plus the (1050) suffix, and FilePath
                                    // itself, and the name is derived again.
                                    mesFile = MESManager.MESManager.GetMESFileName(igAsset.FilePath);
                                    if (!System.IO.File.Exists(mesFile))
                                    {
                                        MESManager.MESManager.AssignMOM(igAsset.FilePath + btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(1062), igAsset.FilePath + btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(1050), igAsset.FilePath);
                                        mesFile = MESManager.MESManager.GetMESFileName(igAsset.FilePath);
                                    }
                                    // The three side files with the (1062), (1050) and (1074)
                                    // suffixes are deleted if present, after AssignMOM has run.
                                    // The (1050) file checked above is among them, so a later call
                                    // for the same asset skips it unless that file is written
                                    // again.
                                    if (System.IO.File.Exists(igAsset.FilePath + btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(1062)))
                                    {
                                        System.IO.File.Delete(igAsset.FilePath + btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(1062));
                                    }
                                    if (System.IO.File.Exists(igAsset.FilePath + btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(1050)))
                                    {
                                        System.IO.File.Delete(igAsset.FilePath + btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(1050));
                                    }
                                    if (System.IO.File.Exists(igAsset.FilePath + btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(1074)))
                                    {
                                        System.IO.File.Delete(igAsset.FilePath + btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(1074));
                                    }
                                    // Unlike PG, the IG item is appended without checking the MES
                                    // file after AssignMOM. As with audio, the catch drops the
                                    // item on failure, and the Clpi's streams are replaced only as
                                    // the last step.
                                    try
                                    {
                                        System.Array.Resize(ref igItems, igItems.Length + 1);
                                        igItems[igItems.Length - 1] = new global::Muxer.Project.InteractiveGraphicsClipItem();
                                        igItems[igItems.Length - 1].file_name = igAsset.FilePath;
                                        // The offset is m_startTimeToVideo divided by 90 and cast
                                        // to long, so 900 gives 10.
                                        igItems[igItems.Length - 1].offset_ms = (long)(igAsset.m_startTimeToVideo / 90UL);
                                        if (igAsset.LanguageCode != null)
                                            igItems[igItems.Length - 1].language = igAsset.LanguageCode;
                                        // Every IG item gets PID 0x1400 whatever its index, so
                                        // several IG assets in one clip all carry the same PID.
                                        igItems[igItems.Length - 1].PID = 0x1400;
                                        // The IG stream entry is built inline rather than through
                                        // a helper: coding type x91, the item's language and ISRC
                                        // data, with no values read from the MES file.
                                        Muxer.ClipInfo.streams_in_ps[] igStreams = project.ClipInfos[clipIndex].program_info.program_sequences[0].streams;
                                        System.Array.Resize(ref igStreams, igStreams.Length + 1);
                                        igStreams[igStreams.Length - 1] = new Muxer.ClipInfo.streams_in_ps();
                                        igStreams[igStreams.Length - 1].stream_PID = (ushort)igItems[igItems.Length - 1].PID;
                                        igStreams[igStreams.Length - 1].stream_coding_info = new Muxer.ClipInfo.StreamCodingInfo();
                                        igStreams[igStreams.Length - 1].stream_coding_info.stream_coding_type = Muxer.ClipInfo.StreamCodingInfo.StreamCodingType.x91;
                                        igStreams[igStreams.Length - 1].stream_coding_info.IG_language_code = igItems[igItems.Length - 1].language;
                                        AddIsrcDataToStreamInfo(igStreams[igStreams.Length - 1].stream_coding_info);
                                        project.ClipInfos[clipIndex].program_info.program_sequences[0].streams = igStreams;
                                    }
                                    catch
                                    {
                                        System.Array.Resize(ref igItems, igItems.Length - 1);
                                    }
                                }
                            }
                        }
                        clip.interactive_graphics = igItems;
                    }
                    // PG
                    if (SonicXML.ClipInfo_Block.ClipInfo[clipIndex].LoopPGStream != null)
                    {
                        // PG follows the IG shape with PID 0x1200 plus the loop index, coding type
                        // x90 and offset 0. Unlike IG, no side files are deleted and an item is
                        // added only if the MES file exists after AssignMOM.
                        global::Muxer.Project.PresentationGraphicsClipItem[] pgItems = new global::Muxer.Project.PresentationGraphicsClipItem[0];
                        for (int pgIndex = 0; pgIndex < SonicXML.ClipInfo_Block.ClipInfo[clipIndex].LoopPGStream.ClipStreamInfo.Length; pgIndex++)
                        {
                            Scenarist.AuthoringDBFile.AssetBlock.PGAsset pgAsset = SonicXML.Asset_Block.PGInfo.GetAsset(SonicXML.ClipInfo_Block.ClipInfo[clipIndex].LoopPGStream.ClipStreamInfo[pgIndex].StreamAssetID);
                            if (pgAsset != null && System.IO.File.Exists(pgAsset.FilePath))
                            {
                                mesFile = pgAsset.FilePath + btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(1050);
                                mesFile = MESManager.MESManager.GetMESFileName(pgAsset.FilePath);
                                // When the MES file is missing, AssignMOM is called with the same
                                // three paths as for IG, without first checking that the (1050)
                                // file exists.
                                if (!System.IO.File.Exists(mesFile))
                                {
                                    MESManager.MESManager.AssignMOM(pgAsset.FilePath + btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(1062), pgAsset.FilePath + btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(1050), pgAsset.FilePath);
                                    mesFile = MESManager.MESManager.GetMESFileName(pgAsset.FilePath);
                                }
                                if (System.IO.File.Exists(mesFile))
                                {
                                    System.Array.Resize(ref pgItems, pgItems.Length + 1);
                                    pgItems[pgItems.Length - 1] = new global::Muxer.Project.PresentationGraphicsClipItem();
                                    pgItems[pgItems.Length - 1].file_name = pgAsset.FilePath;
                                    pgItems[pgItems.Length - 1].offset_ms = 0;
                                    if (pgAsset.LanguageCode != null)
                                        pgItems[pgItems.Length - 1].language = pgAsset.LanguageCode;
                                    // As with audio, skipped entries still use up an index: if PG
                                    // entry 1 is skipped, entry 2 gets 0x1202.
                                    pgItems[pgItems.Length - 1].PID = 0x1200 + pgIndex;
                                    Muxer.ClipInfo.streams_in_ps[] pgStreams = project.ClipInfos[clipIndex].program_info.program_sequences[0].streams;
                                    System.Array.Resize(ref pgStreams, pgStreams.Length + 1);
                                    pgStreams[pgStreams.Length - 1] = new Muxer.ClipInfo.streams_in_ps();
                                    pgStreams[pgStreams.Length - 1].stream_PID = (ushort)pgItems[pgItems.Length - 1].PID;
                                    pgStreams[pgStreams.Length - 1].stream_coding_info = new Muxer.ClipInfo.StreamCodingInfo();
                                    pgStreams[pgStreams.Length - 1].stream_coding_info.stream_coding_type = Muxer.ClipInfo.StreamCodingInfo.StreamCodingType.x90;
                                    pgStreams[pgStreams.Length - 1].stream_coding_info.PG_language_code = pgItems[pgItems.Length - 1].language;
                                    AddIsrcDataToStreamInfo(pgStreams[pgStreams.Length - 1].stream_coding_info);
                                    project.ClipInfos[clipIndex].program_info.program_sequences[0].streams = pgStreams;
                                }
                            }
                        }
                        clip.presentation_graphics = pgItems;
                    }
                    // Every ClipInfo entry yields one Clip, even when none of its streams were
                    // found, so project.Clips lines up index by index with project.ClipInfos.
                    Array.Resize(ref clips, clips.Length + 1);
                    clips[clips.Length-1] = clip;
                }
                project.Clips = clips;
            }

            #region fill PL file
            // Playlists are built after all clips, and each GetMuxerData call receives SonicXML,
            // clipInfos and the project with ClipInfos and Clips already set. With no clip
            // entries, clipInfos is empty and project.Clips was never assigned.
            if (SonicXML.PlayList_Block.PlayList != null)
            {
                for (int playListIndex = 0; playListIndex < SonicXML.PlayList_Block.PlayList.Length; playListIndex++)
                {
                    string playListXmlPath = projectPath + btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(1094) + SonicXML.PlayList_Block.PlayList[playListIndex].BDID.ToString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(788)) + FileExtensions.XML;
                    Array.Resize(ref playLists, playLists.Length + 1);
                    playLists[playLists.Length - 1] = SonicXML.PlayList_Block.PlayList[playListIndex].GetMuxerData(SonicXML, clipInfos, project);
                    // file_index is set from the playlist's BDID after GetMuxerData returns, so it
                    // overrides whatever GetMuxerData put there.
                    playLists[playLists.Length - 1].file_index = (uint)SonicXML.PlayList_Block.PlayList[playListIndex].BDID;
                }
                project.MoviePlayLists = playLists;
            }
            #endregion

            #region fill MovieObject
            // The movie object block is read before the index block below; both are skipped
            // when Index_Block is null.
            if (SonicXML.Index_Block != null && SonicXML.Index_Block.MovieObject_Block != null)
            {
                string movieObjectXmlPath = projectPath + btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(1114);
                // The movie object comes from the block under Index_Block, so it is filled before
                // the index table that follows.
                project.MovieObject = SonicXML.Index_Block.MovieObject_Block.GetMuxerData(SonicXML);
            }
            #endregion

            #region fill index
            if (SonicXML.Index_Block != null)
            {
                string indexXmlPath = projectPath + btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(1148);
                // GetMuxerData receives the project's current IndexTable and its result replaces
                // it; with no Index_Block the constructor's IndexTable stays.
                project.IndexTable = SonicXML.Index_Block.GetMuxerData(SonicXML, project.IndexTable);
            }
            #endregion

            #region BDJava
            // Each BDJO in the object block becomes one Muxer BDJO appended to project.Bdjos. The
            // BDJO array itself is read without a null check, unlike the Entry, ApplicationID,
            // ProfileID, ApplicationNameID and Parameter lists below.
            if (SonicXML.BDJava_Block != null)
            {
                if (SonicXML.BDJava_Block.BDJObject_Block != null)
                {
                    for (int bdjoIndex = 0; bdjoIndex < SonicXML.BDJava_Block.BDJObject_Block.BDJO.Length; bdjoIndex++)
                    {
                        // Bdjos is created empty on the first BDJO, and only if the project has
                        // none, so with zero BDJOs it keeps its constructor value.
                        if (project.Bdjos == null)
                            project.Bdjos = new Muxer.BDJO.BDJO[0];

                        global::Muxer.BDJO.BDJO bdjo = new Muxer.BDJO.BDJO();
                        // file_index is the BDID cast to uint; the same BDID also names the BDJO
                        // files collected at the end of this method.
                        bdjo.file_index = (uint)SonicXML.BDJava_Block.BDJObject_Block.BDJO[bdjoIndex].BDID;
                        bdjo.FileAccessInfo_directory_paths = SonicXML.BDJava_Block.BDJObject_Block.BDJO[bdjoIndex].FileAccessInfo;
                        bdjo.TerminalInfo = new Muxer.BDJO.TerminalInfo();
                        // Font name, HAVi configuration and the two masks come from the source,
                        // with the HAVi id narrowed to byte.
                        bdjo.TerminalInfo.default_font_file_name = SonicXML.BDJava_Block.BDJObject_Block.BDJO[bdjoIndex].TerminalInfo.DefaultFontFileName;
                        bdjo.TerminalInfo.initial_HAVi_configuration_id = (byte)SonicXML.BDJava_Block.BDJObject_Block.BDJO[bdjoIndex].TerminalInfo.InitialHAViConfigurationID;
                        bdjo.TerminalInfo.menu_call_mask = SonicXML.BDJava_Block.BDJObject_Block.BDJO[bdjoIndex].TerminalInfo.MenuCallMask;
                        bdjo.TerminalInfo.Title_search_mask = SonicXML.BDJava_Block.BDJObject_Block.BDJO[bdjoIndex].TerminalInfo.TitleSearchMask;
                        // Mouse support, mouse interest, output mode and frame rate are fixed here
                        // to false, false, om2D and NotSet, whatever the source holds.
                        bdjo.TerminalInfo.mouse_supported = false;
                        bdjo.TerminalInfo.mouse_interest = false;
                        bdjo.TerminalInfo.initial_output_mode = global::Muxer.BDJO.TerminalInfo.OutputMode.om2D;
                        bdjo.TerminalInfo.initial_frame_rate = global::Muxer.ClipInfo.StreamCodingInfo.FrameRate.NotSet;
                        // Entry list
                        if (SonicXML.BDJava_Block.BDJObject_Block.BDJO[bdjoIndex].EntryList.Entry != null)
                        {
                            for (int entryIndex = 0; entryIndex < SonicXML.BDJava_Block.BDJObject_Block.BDJO[bdjoIndex].EntryList.Entry.Length; entryIndex++)
                            {
                                if (bdjo.AppCacheInfo == null)
                                {
                                    bdjo.AppCacheInfo = new Muxer.BDJO.AppCacheInfo();
                                    bdjo.AppCacheInfo.entrys = new Muxer.BDJO.AppCacheInfoEntry[0];
                                }
                                Muxer.BDJO.AppCacheInfoEntry[] entries = bdjo.AppCacheInfo.entrys;
                                Array.Resize(ref entries, entries.Length + 1);
                                entries[entries.Length - 1] = new Muxer.BDJO.AppCacheInfoEntry();
                                // EntryType is narrowed to byte; in an unchecked context a value
                                // of 0x102 would become 0x02.
                                entries[entries.Length - 1].entry_type = (byte)SonicXML.BDJava_Block.BDJObject_Block.BDJO[bdjoIndex].EntryList.Entry[entryIndex].EntryType;
                                entries[entries.Length - 1].ref_to_name = SonicXML.BDJava_Block.BDJObject_Block.BDJO[bdjoIndex].EntryList.Entry[entryIndex].RefToName;
                                entries[entries.Length - 1].language_code = SonicXML.BDJava_Block.BDJObject_Block.BDJO[bdjoIndex].EntryList.Entry[entryIndex].LanguageCode;
                                bdjo.AppCacheInfo.entrys = entries;
                            }
                        }
                        bdjo.TableOfAccessiblePlayLists = new Muxer.BDJO.TableOfAccessiblePlayLists();
                        // Both playlist access flags are copied from the source as they are.
                        bdjo.TableOfAccessiblePlayLists.access_to_all_flag = SonicXML.BDJava_Block.BDJObject_Block.BDJO[bdjoIndex].TableOfAccessiblePlayLists.AccessToAllFlag;
                        bdjo.TableOfAccessiblePlayLists.autostart_first_PlayList_flag = SonicXML.BDJava_Block.BDJObject_Block.BDJO[bdjoIndex].TableOfAccessiblePlayLists.AutostartFirstPlayListFlag;
                        // Each application ID is resolved through GetApplication, and IDs reported
                        // with appFound false are skipped without error.
                        if (SonicXML.BDJava_Block.BDJObject_Block.BDJO[bdjoIndex].ApplicationIDList.ApplicationID != null)
                        {
                            for (int appIndex = 0; appIndex < SonicXML.BDJava_Block.BDJObject_Block.BDJO[bdjoIndex].ApplicationIDList.ApplicationID.Length; appIndex++)
                            {
                                bool appFound = false;
                                Scenarist.AuthoringDBFile.BDJavaBlock.ApplicationEntry application = SonicXML.BDJava_Block.BDJApplication_Block.GetApplication(SonicXML.BDJava_Block.BDJObject_Block.BDJO[bdjoIndex].ApplicationIDList.ApplicationID[appIndex], out appFound);
                                if (appFound)
                                {
                                    // ApplicationManagementTable and its applications array are
                                    // created on first use, so a BDJO whose IDs all fail to
                                    // resolve gets no table here.
                                    if (bdjo.ApplicationManagementTable == null)
                                    {
                                        bdjo.ApplicationManagementTable = new Muxer.BDJO.ApplicationManagementTable();
                                    }
                                    Muxer.BDJO.MTApplication[] applications = bdjo.ApplicationManagementTable.applications;
                                    if (applications == null)
                                        applications = new Muxer.BDJO.MTApplication[0];
                                    // The array is grown first, and the new slot is filled only
                                    // once mtApplication is complete, further down.
                                    System.Array.Resize(ref applications, applications.Length + 1);
                                    global::Muxer.BDJO.MTApplication mtApplication = new Muxer.BDJO.MTApplication();
                                    // Identifier, control code and type are narrowing casts:
                                    // application ID to ushort, organization ID to uint, control
                                    // code and type to byte.
                                    mtApplication.application_id = (ushort)application.ApplicationIdentifier.ApplicationID;
                                    mtApplication.xlet_organization_id = (uint)application.ApplicationIdentifier.OrganizationID;
                                    mtApplication.application_control_code = (byte)application.ApplicationControlCode;
                                    mtApplication.application_type = (byte)application.ApplicationType;
                                    mtApplication.application_descriptor = new Muxer.BDJO.ApplicationDescriptor();
                                    mtApplication.application_descriptor.descriptor_tag = (byte)application.ApplicationDescriptor.DescriptorTag;
                                    global::Muxer.BDJO.ApplicationProfile[] profiles = new Muxer.BDJO.ApplicationProfile[0];
                                    // Profiles, names and parameters are each copied into fresh
                                    // arrays; a null or empty source list leaves the array empty
                                    // rather than null, and profile or name IDs that do not
                                    // resolve are left out.
                                    if (application.ApplicationDescriptor.BDJProfileIDList.ProfileID != null && application.ApplicationDescriptor.BDJProfileIDList.ProfileID.Length != 0)
                                    {
                                        for (int profileIndex = 0; profileIndex < application.ApplicationDescriptor.BDJProfileIDList.ProfileID.Length; profileIndex++)
                                        {
                                            bool profileFound = false;
                                            Scenarist.AuthoringDBFile.BDJavaBlock.BDJProfileType profile = SonicXML.BDJava_Block.BDJProfile_Block.GetProfile(application.ApplicationDescriptor.BDJProfileIDList.ProfileID[profileIndex], out profileFound);
                                            if (profileFound)
                                            {
                                                System.Array.Resize(ref profiles, profiles.Length + 1);
                                                profiles[profiles.Length - 1] = new Muxer.BDJO.ApplicationProfile();
                                                profiles[profiles.Length - 1].application_profile = (ushort)profile.ApplicationProfile;
                                                // The three version parts are each narrowed to byte;
                                                // the minor and micro fields are set in the reverse
                                                // of their usual reading order, which does not
                                                // change their values.
                                                profiles[profiles.Length - 1].version_major = (byte)profile.VersionMajor;
                                                profiles[profiles.Length - 1].version_micro = (byte)profile.VersionMicro;
                                                profiles[profiles.Length - 1].version_minor = (byte)profile.VersionMinor;
                                            }
                                        }
                                    }
                                    mtApplication.application_descriptor.Application_profiles = profiles;
                                    mtApplication.application_descriptor.application_priority = (byte)application.ApplicationDescriptor.ApplicationPriority;
                                    mtApplication.application_descriptor.application_binding = (byte)application.ApplicationDescriptor.ApplicationBinding;
                                    mtApplication.application_descriptor.visibility = (byte)application.ApplicationDescriptor.Visibility;
                                    global::Muxer.BDJO.ApplicationNameBytes[] appNames = new Muxer.BDJO.ApplicationNameBytes[0];
                                    if (application.ApplicationDescriptor.ApplicationNameIDList.ApplicationNameID != null
                                        && application.ApplicationDescriptor.ApplicationNameIDList.ApplicationNameID.Length != 0)
                                    {
                                        for (int nameIndex = 0; nameIndex < application.ApplicationDescriptor.ApplicationNameIDList.ApplicationNameID.Length; nameIndex++)
                                        {
                                            bool nameFound = false;
                                            Scenarist.AuthoringDBFile.BDJavaBlock.BDJApplicationNameType appName = SonicXML.BDJava_Block.BDJApplicationName_Block.GetAppName(application.ApplicationDescriptor.ApplicationNameIDList.ApplicationNameID[nameIndex], out nameFound);
                                            if (nameFound)
                                            {
                                                System.Array.Resize(ref appNames, appNames.Length + 1);
                                                appNames[appNames.Length - 1] = new Muxer.BDJO.ApplicationNameBytes();
                                                appNames[appNames.Length - 1].application_language_code = appName.ApplicationLanguageCode;
                                                appNames[appNames.Length - 1].application_name = appName.ApplicationName;
                                            }
                                        }
                                    }
                                    mtApplication.application_descriptor.Application_name_bytes = appNames;
                                    // Icon flags are narrowed to ushort; base directory, class
                                    // path extension and initial class name are copied as they
                                    // are.
                                    mtApplication.application_descriptor.application_icon_flags = (ushort)application.ApplicationDescriptor.ApplicationIconFlags;
                                    mtApplication.application_descriptor.base_directory = application.ApplicationDescriptor.BaseDirectory;
                                    mtApplication.application_descriptor.classpath_extension = application.ApplicationDescriptor.ClasspathExtension;
                                    mtApplication.application_descriptor.initial_class_name = application.ApplicationDescriptor.InitialClassName;
                                    string[] parameters = new string[0];
                                    if (application.ApplicationDescriptor.ParameterList.Parameter != null && application.ApplicationDescriptor.ParameterList.Parameter.Length != 0)
                                    {
                                        for (int parameterIndex = 0; parameterIndex < application.ApplicationDescriptor.ParameterList.Parameter.Length; parameterIndex++)
                                        {
                                            // Parameters grow by one per item, so their order
                                            // matches the source list.
                                            System.Array.Resize(ref parameters, parameters.Length + 1);
                                            parameters[parameters.Length - 1] = application.ApplicationDescriptor.ParameterList.Parameter[parameterIndex];
                                        }
                                    }
                                    mtApplication.application_descriptor.parameter_bytes = parameters;
                                    // The new slot is filled and the grown array stored back on
                                    // the table, because Array.Resize made a new array rather than
                                    // growing the old one.
                                    applications[applications.Length - 1] = mtApplication;
                                    bdjo.ApplicationManagementTable.applications = applications;
                                }
                            }
                        }
                        // project.Bdjos cannot be null here, since the check at the start of this
                        // loop body created it when needed.
                        global::Muxer.BDJO.BDJO[] bdjos = project.Bdjos;
                        Array.Resize(ref bdjos, bdjos.Length + 1);
                        bdjos[bdjos.Length - 1] = bdjo;
                        project.Bdjos = bdjos;
                    }
                }
            }
            #endregion

            #region add external files for BD + files
            // OtherFiles starts from what the project already holds, or an empty array, and is
            // stored back at the end in every case, even when nothing is added.
            otherFiles = project.OtherFiles;
            if (otherFiles == null)
            {
                otherFiles = new Muxer.Project.FilesForCopy[0];
            }
            // FileRecords is read without a null check. Each record whose extension, lower-cased,
            // equals FileExtensions.JAR is listed twice, to destinations built from the fixed
            // prefixes (1170) and (1194) plus the file name: a record lib\App.JAR gives two
            // entries with source lib\App.JAR, both ending in App.JAR.
            for (int recordIndex = 0; recordIndex < SonicXML.FileRecords.FileRecords.Length; recordIndex++)
            {
                if (System.IO.Path.GetExtension(SonicXML.FileRecords.FileRecords[recordIndex].FilePath).ToLower() == FileExtensions.JAR)
                {
                    global::Muxer.Project.FilesForCopy fileCopy = new Muxer.Project.FilesForCopy();
                    fileCopy.SourceFile = SonicXML.FileRecords.FileRecords[recordIndex].FilePath;
                    fileCopy.DestinationFile = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(1170) + System.IO.Path.GetFileName(SonicXML.FileRecords.FileRecords[recordIndex].FilePath);
                    System.Array.Resize(ref otherFiles, otherFiles.Length + 1);
                    otherFiles[otherFiles.Length - 1] = fileCopy;
                    // A new FilesForCopy is made for the second copy, so the entry already stored
                    // in the array keeps its first destination.
                    fileCopy = new Muxer.Project.FilesForCopy();
                    fileCopy.SourceFile = SonicXML.FileRecords.FileRecords[recordIndex].FilePath;
                    fileCopy.DestinationFile = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(1194) + System.IO.Path.GetFileName(SonicXML.FileRecords.FileRecords[recordIndex].FilePath);
                    System.Array.Resize(ref otherFiles, otherFiles.Length + 1);
                    otherFiles[otherFiles.Length - 1] = fileCopy;
                }
            }
            // One BDJO file is copied per object. Source and destination names are both built from
            // the BDID in the same way. As in the block above, BDJava_Block is null-checked
            // here.
            if (SonicXML.BDJava_Block != null && SonicXML.BDJava_Block.BDJObject_Block != null)
            {
                // Source is projectPath plus (1232), the BDID formatted with (788) and the (1258)
                // suffix; the destination uses (1272) with the same BDID and suffix, so only the
                // leading part differs.
                for (int bdjoFileIndex = 0; bdjoFileIndex < SonicXML.BDJava_Block.BDJObject_Block.BDJO.Length; bdjoFileIndex++)
                {
                    global::Muxer.Project.FilesForCopy bdjoFile = new Muxer.Project.FilesForCopy();
                    bdjoFile.SourceFile = projectPath + btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(1232) + SonicXML.BDJava_Block.BDJObject_Block.BDJO[bdjoFileIndex].BDID.ToString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(788)) + btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(1258);
                    bdjoFile.DestinationFile = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(1272) + SonicXML.BDJava_Block.BDJObject_Block.BDJO[bdjoFileIndex].BDID.ToString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(788)) + btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(1258);
                    System.Array.Resize(ref otherFiles, otherFiles.Length + 1);
                    otherFiles[otherFiles.Length - 1] = bdjoFile;
                }
            }
            // The collected list is stored back on the project, since Array.Resize replaced the
            // array the project held.
            project.OtherFiles = otherFiles;
            #endregion
            return project;
        }

        #endregion

    }
}
