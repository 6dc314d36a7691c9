/*
 * Builds the muxer's per-clip input from the editor project. For each selected project clip it
 * creates a Clpi clip-information record and a muxer Clip, then fills timing, program streams and
 * per-stream source items from the project assets. Both arrays are then stored on the
 * MuxerProject. fillClipsToMuxer reads Assets, Clips, ProjectInfo and ProjectSettings, reports
 * problems through the addLog callback and advances an optional progress bar as streams are
 * processed. UOPtoMuxer turns the project's user-operation flags into the playlist UO mask table,
 * and addStaticMetadataAvc makes sure a playlist carries an extension-data static-metadata block.
 */
using System;
using System.IO;
using System.Windows.Forms;

using BDEditor.Project.Data;
using BDEditor.Project.Clips;
using BDEditor.Utils;
using Muxer.Project;
using MESManager;
using Muxer;
using System.Xml.Serialization;
using Muxer.TransportStream;
using BDEditor.Project.UOP;
using Muxer.ClipInfo;
using Muxer.Playlist;
using BDEditor.Constants;
using System.Runtime.CompilerServices;
using Clip = Muxer.Project.Clip;

namespace BDEditor.Project
{
    public partial class BBProject
    {
        /// <summary>
        /// Replaces muxerProject.ClipInfos and muxerProject.Clips with arrays built from
        /// this.Clips, in project order. A clip is handled only when NeedToMuxClip accepts its
        /// ClipID for muxClips; other clips add nothing to either array. progressBar and addLog may
        /// be null, and every use of them is guarded. Timing, stream lists and source files are
        /// taken from the asset records that each clip stream links to by LinkDataID.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void fillClipsToMuxer(MuxerProject muxerProject, ProgressBar progressBar, OnLogOutputEvent addLog, int[] muxClips)
        {
            // The bar's Maximum is the total number of audio, video, PES and IES assets in the
            // project. A null asset array adds nothing, and a null bar skips all progress work.
            if (progressBar != null)
            {
                progressBar.Value = 0;
                progressBar.Maximum = 0;

                if (this.Assets.Audio != null)
                {
                    progressBar.Maximum += this.Assets.Audio.Length;
                }
                if (this.Assets.Video != null)
                {
                    progressBar.Maximum += this.Assets.Video.Length;
                }
                if (this.Assets.PES != null)
                {
                    progressBar.Maximum += this.Assets.PES.Length;
                }
                if (this.Assets.IES != null)
                {
                    progressBar.Maximum += this.Assets.IES.Length;
                }
            }

            // Both result arrays start empty and grow by one element through Array.Resize. With no
            // clips they reach the muxer project as empty arrays, not null.
            Clpi[] clipInfos = new Clpi[0];
            Clip[] clips = new Clip[0];

            if (this.Clips != null && this.Clips.clips != null)
            {
                for(int i = 0; i < this.Clips.clips.Length; i++)
                {
                    Clpi newClip = new Clpi();
                    // The BD version string is left-padded with zeros to four characters, so "300"
                    // becomes "0300". A string that is already four or more characters long is
                    // kept as it is.
                    newClip.version_number = ProjectInfo.BDVersion.PadLeft(4, '0');
                    Clip newMuxClip = new Clip();
                    // The muxer clip gets the project's underflow, unrecognized-stream and
                    // TS-packet handlers, so events raised while muxing this clip reach this
                    // project.
                    newMuxClip.OnBufferUnderflow = this.OnBufferUnderflow;
                    newMuxClip.OnUnrecognizedStream = this.OnUnrecognizedStream;
                    newMuxClip.OnWriteTSPack = this.OnWriteTSPack;

                    newClip.file_index = (uint)this.Clips.clips[i].ClipID;
                    newClip.clip_info.application_type = (byte)this.Clips.clips[i].ApplicationType;
                    if (this.Clips.clips[i].ApplicationType != ClipApplicationType.Type5)
                    {
                        // Type5 clips keep the default recording rate here. For clips that are
                        // muxed, this value is replaced below by getTSRecordingRate.
                        newClip.clip_info.TS_recording_rate = muxerProject.TS_recording_rate;
                    }
                    newClip.clip_info.number_of_source_packets = 0;

                    // Everything that follows, including appending to clipInfos, happens only for
                    // clips that NeedToMuxClip accepts.
                    if (NeedToMuxClip(muxClips, (int)newClip.file_index))
                    {
                        // Each clip gets exactly one ATC sequence holding exactly one STC
                        // sequence, with the PCR PID fixed at 0x1001.
                        newClip.sequence_info = new SequenceInfo();
                        newClip.sequence_info.ATC_sequences = new ATC_sequence[1];
                        newClip.sequence_info.ATC_sequences[0] = new ATC_sequence();
                        newClip.sequence_info.ATC_sequences[0].STC_sequences = new STC_sequence[1];
                        newClip.sequence_info.ATC_sequences[0].STC_sequences[0] = new STC_sequence();
                        newClip.sequence_info.ATC_sequences[0].STC_sequences[0].PCR_PID = 0x1001;
                        // Start and end times are the project values halved. For example,
                        // PresentationStartTime 54000000 gives a start of 27000000, and
                        // DurationPTS 900000 then gives an end of 27000000 + 450000 = 27450000.
                        // Several application types below overwrite this end time.
                        newClip.sequence_info.ATC_sequences[0].STC_sequences[0].presentation_start_time = (uint)(this.ProjectSettings.PresentationStartTime / (long)2);
                        newClip.sequence_info.ATC_sequences[0].STC_sequences[0].presentation_end_time = newClip.sequence_info.ATC_sequences[0].STC_sequences[0].presentation_start_time + (uint)(this.Clips.clips[i].DurationPTS / 2);

                        // The video asset linked to the clip's primary video. It is null when the
                        // clip has no video or when the LinkDataID matches no asset. It is also
                        // used later as the primary video source.
                        VideoFile videoForIG = null;
                        if (this.Clips.clips[i].Video != null)
                        {
                            videoForIG = this.Assets.GetVideo(this.Clips.clips[i].Video.LinkDataID);
                        }

                        if (this.Clips.clips[i].ApplicationType == ClipApplicationType.Type1)
                        {
                            // For Type1 clips, the end time is shortened to the span of the last
                            // IG segment in the video's MOM file when the clip is longer than that
                            // span. Any exception is swallowed, and the end time then stays
                            // duration-based.
                            try
                            {
                                if (this.Clips.clips[i].Video != null && videoForIG != null)
                                {
                                    Int64 igStartPTS = 0;
                                    Int64 igEndPTS = Times.GetIGLastSegmentPTS(MESManager.MESManager.GetMOMFileName(videoForIG.FileName), out igStartPTS);

                                    Int64 igDurationPTS = igEndPTS - igStartPTS;

                                    // Example: DurationPTS 1000000 and an IG span of 800000 give
                                    // end = start + 400000. When the clip is not longer than the
                                    // span, the end time is left alone.
                                    if (this.Clips.clips[i].DurationPTS > igDurationPTS)
                                    {
                                        newClip.sequence_info.ATC_sequences[0].STC_sequences[0].presentation_end_time = newClip.sequence_info.ATC_sequences[0].STC_sequences[0].presentation_start_time + (uint)(igDurationPTS / 2);
                                    }
                                }
                            }
                            catch
                            {
                            }
                        }

                        // getTSRecordingRate receives the partly built Clpi and can log through
                        // addLog. Its result overrides the rate set from muxerProject above.
                        newClip.clip_info.TS_recording_rate = getTSRecordingRate(this.Clips.clips[i], newClip, addLog);

                        this.checkAudio(this.Clips.clips[i], addLog);

                        // Int32.Parse throws on a BDVersion that is not numeric, and nothing here
                        // catches that exception. Type5 clips never get the fixed first arrival
                        // time stamp.
                        if (Int32.Parse(this.ProjectInfo.BDVersion) >= 300 && this.Clips.clips[i].ApplicationType != ClipApplicationType.Type5)
                        {
                            newMuxClip.first_arrival_time_stamp = 71147595;

                            // Only UHD types 4 through 7 can switch to the second stamp, and only
                            // when the primary video asset is found.
                            if (this.ProjectInfo.UHDType == 4 || this.ProjectInfo.UHDType == 5 || this.ProjectInfo.UHDType == 6 || this.ProjectInfo.UHDType == 7)
                            {
                                if (videoForIG != null)
                                {
                                    // Bitrate and frame rate are read from the video's MES file.
                                    // The second stamp is used only when the bitrate is above
                                    // 60000000 and fps is below 6. For example, 80000000 with fps
                                    // 5 switches the stamp, while fps 24 keeps the first one.
                                    MesReader videoMesReader = new MesReader(MESManager.MESManager.GetMESFileName(videoForIG.FileName));
                                    Int64 bitrate = videoMesReader.GetInt64(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(14076));
                                    Int32 fps = videoMesReader.GetInt(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(232));

                                    if (bitrate > 60000000 && fps < 6)
                                    {
                                        newMuxClip.first_arrival_time_stamp = 64775595;
                                    }
                                }
                            }
                        }
                        // Type3 clips always get end = start + DurationPTS/2, whatever was set
                        // before.
                        if (this.Clips.clips[i].ApplicationType == ClipApplicationType.Type3)
                        {
                            newClip.sequence_info.ATC_sequences[0].STC_sequences[0].presentation_end_time = newClip.sequence_info.ATC_sequences[0].STC_sequences[0].presentation_start_time + (uint)(this.Clips.clips[i].DurationPTS / 2);
                        }

                        // For Type5 clips with IES streams, the first IES asset's MOM file sets a
                        // minimum end time. The end time is raised to PresentationStartTime/2 +
                        // igDuration/2 if it is lower, and never lowered.
                        if (this.Clips.clips[i].ApplicationType == ClipApplicationType.Type5)
                        {
                            if (this.Clips.clips[i].IES != null && this.Clips.clips[i].IES.Length > 0)
                            {
                                Int64 igStartPTS = 0;
                                Int64 igEndPTS = Times.GetIGLastSegmentPTS(MESManager.MESManager.GetMOMFileName(this.Clips.clips[i].IES[0].Asset.FileName), out igStartPTS);
                                Int64 igDurationPTS = igEndPTS - igStartPTS;

                                // Example: PresentationStartTime 54000000 and an IG span of
                                // 2000000 give 27000000 + 1000000 = 28000000. An end time of
                                // 27450000 would be raised to 28000000.
                                Int64 psetFromIG = (this.ProjectSettings.PresentationStartTime / 2) + (igDurationPTS / 2);

                                if ((Int64)newClip.sequence_info.ATC_sequences[0].STC_sequences[0].presentation_end_time < psetFromIG)
                                {
                                    newClip.sequence_info.ATC_sequences[0].STC_sequences[0].presentation_end_time = (uint)psetFromIG;
                                }

                                // Only the first IES stream feeds the timing above. Any extra IES
                                // streams trigger a log entry that uses the clip ID, but they are
                                // still muxed below.
                                if (this.Clips.clips[i].IES.Length > 1)
                                {
                                    addLog?.Invoke(3, LogError.IESCLIP5 + btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(65412) + this.Clips.clips[i].ClipID.ToString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(65404)), 200, 0, 0, false, true);
                                }
                            }
                        }

                        // For Type7 clips, the end time is set unconditionally to start + half the
                        // IG span taken from a related MOM file. A matching secondary video is
                        // preferred, then the primary video, then the first audio stream.
                        if (this.Clips.clips[i].ApplicationType == Project.Clips.ClipApplicationType.Type7)
                        {
                            bool found = false;
                            try
                            {
                                VideoFile videoForPIP = null;
                                if (this.Clips.clips[i].Video != null)
                                {
                                    videoForPIP = this.Assets.GetVideo(this.Clips.clips[i].Video.LinkDataID);
                                }
                                // This assignment runs after the primary-video lookup, so a
                                // secondary video overrides it. If the secondary LinkDataID
                                // matches no asset, videoForPIP becomes null even when a primary
                                // video was found.
                                if (this.Clips.clips[i].SecVideo != null && this.Clips.clips[i].SecVideo.Length > 0)
                                {
                                    videoForPIP = this.Assets.GetVideo(this.Clips.clips[i].SecVideo[0].LinkDataID);
                                }

                                if (videoForPIP != null)
                                {
                                    Int64 igStartPTS = 0;
                                    Int64 igEndPTS = Times.GetIGLastSegmentPTS(MESManager.MESManager.GetMOMFileName(videoForPIP.FileName), out igStartPTS);

                                    Int64 igDurationPTS = igEndPTS - igStartPTS;

                                    // found is set only after the end time is written. An
                                    // exception thrown by the MOM read therefore leaves found
                                    // false and lets the audio fallback run.
                                    newClip.sequence_info.ATC_sequences[0].STC_sequences[0].presentation_end_time = newClip.sequence_info.ATC_sequences[0].STC_sequences[0].presentation_start_time + (uint)(igDurationPTS / 2);

                                    found = true;
                                }
                            }
                            catch (Exception ex)
                            {
                                if (addLog != null)
                                {
                                    addLog(Muxer.Constants.LogState.Error, Constants.LogError.PIPINTERNAL2 + this.Clips.clips[i].ClipID.ToString() + ": " + ex.Message, 255, 0, 0, false, true);
                                }
                            }
                            // The audio fallback runs only when no video MOM file was used. Its
                            // errors are logged under a separate code, and the end time is then
                            // left at its earlier value.
                            try
                            {
                                if (!found)
                                {
                                    AudioFile audioForSubtitle = null;
                                    if (this.Clips.clips[i].Audio != null && this.Clips.clips[i].Audio.Length > 0)
                                    {
                                        audioForSubtitle = this.Assets.GetAudio(this.Clips.clips[i].Audio[0].LinkDataID);
                                    }
                                    if (audioForSubtitle != null)
                                    {
                                        Int64 igStartPTS = 0;
                                        Int64 igEndPTS = Times.GetIGLastSegmentPTS(MESManager.MESManager.GetMOMFileName(audioForSubtitle.FileName), out igStartPTS);

                                        Int64 igDurationPTS = igEndPTS - igStartPTS;

                                        newClip.sequence_info.ATC_sequences[0].STC_sequences[0].presentation_end_time = newClip.sequence_info.ATC_sequences[0].STC_sequences[0].presentation_start_time + (uint)(igDurationPTS / 2);

                                        found = true;
                                    }
                                }
                            }
                            catch(Exception ex)
                            {
                                if (addLog != null)
                                {
                                    addLog(Muxer.Constants.LogState.Error, Constants.LogError.CLIPINTERNAL8 + this.Clips.clips[i].ClipID.ToString() + ": " + ex.Message, 255, 0, 0, false, true);
                                }
                            }
                        }

                        // Each clip gets one program sequence with program map PID 0x100. Its
                        // stream list starts empty and grows as video, audio, IG, PG and secondary
                        // streams are added below, in that order.
                        newClip.program_info = new ProgramInfo();
                        newClip.program_info.program_sequences = new program_sequence[1];
                        newClip.program_info.program_sequences[0] = new program_sequence();
                        newClip.program_info.program_sequences[0].program_map_PID = 0x100;
                        newClip.program_info.program_sequences[0].streams = new streams_in_ps[0];

                        // The muxer clip carries the same index as the Clpi record, the project
                        // ClipID.
                        newMuxClip.file_index = (uint)this.Clips.clips[i].ClipID;
                        if (this.Clips.clips[i].Video != null && videoForIG != null)
                        {
                            // A primary video item is created only when both the clip's video link
                            // and its asset exist. Otherwise primary_video is left unset and no
                            // video stream is listed.
                            newMuxClip.primary_video = new VideoClipItem();
                            newMuxClip.primary_video.file_name = videoForIG.FileName;
                            newMuxClip.primary_video.PID = this.Clips.clips[i].Video.PID;

                            // The video duration is passed to the item only for Type1 and Type8
                            // clips.
                            if (this.Clips.clips[i].ApplicationType == ClipApplicationType.Type1 || this.Clips.clips[i].ApplicationType == ClipApplicationType.Type8) // for PIP
                            {
                                newMuxClip.primary_video.SetDuration(this.Clips.clips[i].Video.DurationPTS);
                            }

                            // A primary video on PID 0x1012 takes the asset's offset sequences.
                            // Its stream entry goes into the Clpi extension data instead of the
                            // main program info.
                            if (this.Clips.clips[i].Video.PID == 0x1012)
                            {
                                newMuxClip.MVCOffsetSequences = videoForIG.OffsetSequence;
                            }

                            if (newMuxClip.primary_video.PID != 0x1012)
                            {
                                newClip.program_info.program_sequences[0].streams = fillVideoStreamInClipProgramSeq(newClip.program_info.program_sequences[0].streams, this.Clips.clips[i].Video.PID, newMuxClip.primary_video.mes_file_name);
                            }
                            else
                            {
                                // The extension ProgramInfo is rebuilt here with one sequence on
                                // PMT PID 0x100. It holds only this video stream, while the main
                                // program sequence gets no video entry.
                                if (newClip.extensionData == null)
                                {
                                    newClip.extensionData = new ExtensionData();
                                }
                                newClip.extensionData.ProgramInfo = new ProgramInfo();
                                newClip.extensionData.ProgramInfo.program_sequences = new program_sequence[1];
                                newClip.extensionData.ProgramInfo.program_sequences[0] = new program_sequence();
                                newClip.extensionData.ProgramInfo.program_sequences[0].program_map_PID = 0x100;
                                newClip.extensionData.ProgramInfo.program_sequences[0].streams = new streams_in_ps[0];
                                newClip.extensionData.ProgramInfo.program_sequences[0].streams = fillVideoStreamInClipProgramSeq(newClip.extensionData.ProgramInfo.program_sequences[0].streams, this.Clips.clips[i].Video.PID, newMuxClip.primary_video.mes_file_name);
                            }

                            // The progress step for the primary video is taken only when a video
                            // item was actually built.
                            incProgress(progressBar);
                        }

                        // Unlike IG, PG and secondary video, an audio item is appended for every
                        // audio link, even when its asset is missing.
                        newMuxClip.primary_audio = new AudioClipItem[0];
                        if (this.Clips.clips[i].Audio != null)
                        {
                            for (int j = 0; j < this.Clips.clips[i].Audio.Length; j++)
                            {
                                AudioFile audioFile = this.Assets.GetAudio(this.Clips.clips[i].Audio[j].LinkDataID);

                                { var items = newMuxClip.primary_audio; Array.Resize(ref items, items.Length + 1); newMuxClip.primary_audio = items; }
                                newMuxClip.primary_audio[newMuxClip.primary_audio.Length - 1] = new AudioClipItem();
                                newMuxClip.primary_audio[newMuxClip.primary_audio.Length - 1].PID = this.Clips.clips[i].Audio[j].PID;
                                newMuxClip.primary_audio[newMuxClip.primary_audio.Length - 1].language = this.Clips.clips[i].Audio[j].Language;

                                // Type4 clips never get an audio offset, and negative offsets are
                                // ignored for all types. Offsets are divided by 90 with integer
                                // truncation, so 180000 gives 2000 and 179 gives 1.
                                if (this.Clips.clips[i].ApplicationType != ClipApplicationType.Type4)
                                {
                                    if (this.Clips.clips[i].Audio[j].Offset > 0)
                                    {
                                        newMuxClip.primary_audio[newMuxClip.primary_audio.Length - 1].offset_ms = this.Clips.clips[i].Audio[j].Offset / 90;
                                    }
                                }

                                if (audioFile != null)
                                {
                                    // Any exception while assigning file_name is logged with the
                                    // asset's file name. The item is then filled by fillAudioEmpty
                                    // instead, as it is when the asset is missing.
                                    try
                                    {
                                        newMuxClip.primary_audio[newMuxClip.primary_audio.Length - 1].file_name = audioFile.FileName;
                                    }
                                    catch (Exception ex)
                                    {
                                        addLog?.Invoke(3, LogError.AudioMux + audioFile.FileName + btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(65454) + ex.Message, 200, 0, 0, true, true);
                                        fillAudioEmpty(ref newMuxClip.primary_audio[newMuxClip.primary_audio.Length - 1]);
                                    }
                                }
                                else
                                {
                                    fillAudioEmpty(ref newMuxClip.primary_audio[newMuxClip.primary_audio.Length - 1]);
                                }

                                // The stream entry uses the item's current file_name, so a missing
                                // or failed asset is described from whatever fillAudioEmpty put
                                // there.
                                newClip.program_info.program_sequences[0].streams = fillAudioStreamInClipProgramSeq(newClip.program_info.program_sequences[0].streams, this.Clips.clips[i].Audio[j].PID, newMuxClip.primary_audio[newMuxClip.primary_audio.Length - 1].file_name, this.Clips.clips[i].Audio[j].Language, addLog);

                                // The duration comes from the clip's audio link, not from the
                                // asset, and is set even on items filled by fillAudioEmpty.
                                newMuxClip.primary_audio[newMuxClip.primary_audio.Length - 1].SetDuration(this.Clips.clips[i].Audio[j].DurationPTS);

                                incProgress(progressBar);
                            }
                        }

                        // An IG item and its stream entry are added only when the IES asset is
                        // found.
                        newMuxClip.interactive_graphics = new InteractiveGraphicsClipItem[0];
                        if (this.Clips.clips[i].IES != null)
                        {
                            for (int j = 0; j < this.Clips.clips[i].IES.Length; j++)
                            {
                                var assetsIES = this.Assets.GetIES(this.Clips.clips[i].IES[j].LinkDataID);

                                if (assetsIES != null)
                                {
                                    // STATIC CHECK
                                    if (this.Clips.clips[i].ApplicationType == ClipApplicationType.Type1)
                                    {
                                        // For Type1 clips only, an IG PID that does not match the
                                        // clip's HDR state is logged. The stream is still added
                                        // with that PID.
                                        if (this.Clips.clips[i].IsHDR())
                                        {
                                            if (!StreamID.IsInteractiveHDR(this.Clips.clips[i].IES[j].PID))
                                            {
                                                addLog?.Invoke(3, LogError.IESPIDHDRERR2 + " to Clip: " + this.Clips.clips[i].ClipID.ToString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(788)) + " PID: " + this.Clips.clips[i].IES[j].PID.ToString(), 200, 0, 0, false, false);
                                            }
                                        }
                                        else
                                        {
                                            if (StreamID.IsInteractiveHDR(this.Clips.clips[i].IES[j].PID))
                                            {
                                                addLog?.Invoke(3, LogError.IESPIDHDRERR1 + " to Clip: " + this.Clips.clips[i].ClipID.ToString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(788)) + " PID: " + this.Clips.clips[i].IES[j].PID.ToString(), 200, 0, 0, false, false);
                                            }
                                        }
                                    }

                                    { var items = newMuxClip.interactive_graphics; Array.Resize(ref items, items.Length + 1); newMuxClip.interactive_graphics = items; }
                                    newMuxClip.interactive_graphics[newMuxClip.interactive_graphics.Length - 1] = new InteractiveGraphicsClipItem();
                                    newMuxClip.interactive_graphics[newMuxClip.interactive_graphics.Length - 1].file_name = assetsIES.FileName;
                                    newMuxClip.interactive_graphics[newMuxClip.interactive_graphics.Length - 1].PID = this.Clips.clips[i].IES[j].PID;
                                    newMuxClip.interactive_graphics[newMuxClip.interactive_graphics.Length - 1].language = this.Clips.clips[i].IES[j].Language;
                                    // The IG offset is divided by 90 with no sign check, so
                                    // negative offsets pass through, unlike primary audio.
                                    newMuxClip.interactive_graphics[newMuxClip.interactive_graphics.Length - 1].offset_ms = this.Clips.clips[i].IES[j].Offset / 90;

                                    // The IG stream entry is appended by hand with coding type x91
                                    // and the IG language. fillISRC then completes the coding info
                                    // before the extended list is stored back.
                                    streams_in_ps[] newStreams = newClip.program_info.program_sequences[0].streams;
                                    Array.Resize(ref newStreams, newStreams.Length + 1);
                                    newStreams[newStreams.Length - 1] = new streams_in_ps();
                                    newStreams[newStreams.Length - 1].stream_PID = (ushort)this.Clips.clips[i].IES[j].PID;
                                    newStreams[newStreams.Length - 1].stream_coding_info = new StreamCodingInfo();
                                    newStreams[newStreams.Length - 1].stream_coding_info.stream_coding_type = StreamCodingInfo.StreamCodingType.x91;// 145; //x91
                                    newStreams[newStreams.Length - 1].stream_coding_info.IG_language_code = this.Clips.clips[i].IES[j].Language;

                                    this.fillISRC(newStreams[newStreams.Length - 1].stream_coding_info);

                                    newClip.program_info.program_sequences[0].streams = newStreams;
                                }
                                // The progress step is taken for each IES link, even when its
                                // asset was not found.
                                incProgress(progressBar);
                            }
                        }

                        newMuxClip.presentation_graphics = new PresentationGraphicsClipItem[0];
                        if (this.Clips.clips[i].PES != null)
                        {
                            for (int j = 0; j < this.Clips.clips[i].PES.Length; j++)
                            {
                                var assetsPES = this.Assets.GetPES(this.Clips.clips[i].PES[j].LinkDataID);

                                if (assetsPES != null)
                                {
                                    // STATIC CHECK
                                    if (this.Clips.clips[i].IsHDR())
                                    {
                                        // Every PG stream, whatever the application type, is
                                        // checked against the clip's HDR state. A mismatch is
                                        // logged, but the stream is still added.
                                        if (!StreamID.IsPresentationHDR(this.Clips.clips[i].PES[j].PID))
                                        {
                                            addLog?.Invoke(3, LogError.SUBPIDHDRERR2 + " to Clip: " + this.Clips.clips[i].ClipID.ToString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(788)) + " PID: " + this.Clips.clips[i].PES[j].PID.ToString(), 200, 0, 0, false, false);
                                        }
                                    }
                                    else
                                    {
                                        if (StreamID.IsPresentationHDR(this.Clips.clips[i].PES[j].PID))
                                        {
                                            addLog?.Invoke(3, LogError.SUBPIDHDRERR1 + " to Clip: " + this.Clips.clips[i].ClipID.ToString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(788)) + " PID: " + this.Clips.clips[i].PES[j].PID.ToString(), 200, 0, 0, false, false);
                                        }
                                    }

                                    { var items = newMuxClip.presentation_graphics; Array.Resize(ref items, items.Length + 1); newMuxClip.presentation_graphics = items; }
                                    newMuxClip.presentation_graphics[newMuxClip.presentation_graphics.Length - 1] = new PresentationGraphicsClipItem();
                                    newMuxClip.presentation_graphics[newMuxClip.presentation_graphics.Length - 1].file_name = assetsPES.FileName;
                                    newMuxClip.presentation_graphics[newMuxClip.presentation_graphics.Length - 1].PID = this.Clips.clips[i].PES[j].PID;
                                    newMuxClip.presentation_graphics[newMuxClip.presentation_graphics.Length - 1].language = this.Clips.clips[i].PES[j].Language;
                                    // Same divide-by-90 rule as IG, with negative offsets passed
                                    // through.
                                    newMuxClip.presentation_graphics[newMuxClip.presentation_graphics.Length - 1].offset_ms = this.Clips.clips[i].PES[j].Offset / 90;

                                    streams_in_ps[] newStreams = newClip.program_info.program_sequences[0].streams;
                                    Array.Resize(ref newStreams, newStreams.Length + 1);
                                    newStreams[newStreams.Length - 1] = new streams_in_ps();
                                    newStreams[newStreams.Length - 1].stream_PID = (ushort)this.Clips.clips[i].PES[j].PID;
                                    newStreams[newStreams.Length - 1].stream_coding_info = new StreamCodingInfo();
                                    // PG entries use coding type x90 and carry the PG language,
                                    // followed by the same fillISRC step as IG.
                                    newStreams[newStreams.Length - 1].stream_coding_info.stream_coding_type = Muxer.ClipInfo.StreamCodingInfo.StreamCodingType.x90;// 144; //x90
                                    newStreams[newStreams.Length - 1].stream_coding_info.PG_language_code = this.Clips.clips[i].PES[j].Language;

                                    this.fillISRC(newStreams[newStreams.Length - 1].stream_coding_info);

                                    newClip.program_info.program_sequences[0].streams = newStreams;
                                }

                                // As with IG, progress advances for each PES link, whether or not
                                // its asset exists.
                                incProgress(progressBar);
                            }
                        }

                        // A secondary audio item is appended before its asset is checked, so the
                        // rejection path below must shrink the array again.
                        newMuxClip.secondary_audio = new SecondaryAudioClipItem[0];
                        if (this.Clips.clips[i].SecAudio != null)
                        {
                            for (int j = 0; j < this.Clips.clips[i].SecAudio.Length; j++)
                            {
                                var assetsAudio = this.Assets.GetAudio(this.Clips.clips[i].SecAudio[j].LinkDataID);

                                { var items = newMuxClip.secondary_audio; Array.Resize(ref items, items.Length + 1); newMuxClip.secondary_audio = items; }
                                newMuxClip.secondary_audio[newMuxClip.secondary_audio.Length - 1] = new SecondaryAudioClipItem();
                                newMuxClip.secondary_audio[newMuxClip.secondary_audio.Length - 1].PID = this.Clips.clips[i].SecAudio[j].PID;
                                newMuxClip.secondary_audio[newMuxClip.secondary_audio.Length - 1].language = this.Clips.clips[i].SecAudio[j].Language;
                                // Only positive offsets are applied, again divided by 90.
                                if (this.Clips.clips[i].SecAudio[j].Offset > 0)
                                {
                                    newMuxClip.secondary_audio[newMuxClip.secondary_audio.Length - 1].offset_ms = this.Clips.clips[i].SecAudio[j].Offset / 90;
                                }
                                if (assetsAudio != null)
                                {
                                    // The asset's MES file is read. The boolean read next decides
                                    // whether this audio may be used as secondary audio.
                                    MesReader audioMesReader = new MesReader(MESManager.MESManager.GetMESFileName(assetsAudio.FileName));

                                    byte audio_index = audioMesReader.GetByte(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(13734));
                                    bool isSupportedLFEType = audioMesReader.GetBool(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(65526));
                                    // A rejected asset is logged, and the item just appended is
                                    // removed by shrinking the array by one. continue then skips
                                    // both the stream entry and the progress step for it.
                                    if (isSupportedLFEType == false)
                                    {
                                        addLog?.Invoke(3, SpecError.AUDICANTBESEC + assetsAudio.FileName + " can not be used in PG Textst PID: " + this.Clips.clips[i].ClipID.ToString(), 255, 0, 0, false, true);
                                        { var items = newMuxClip.secondary_audio; Array.Resize(ref items, items.Length - 1); newMuxClip.secondary_audio = items; }
                                        continue;
                                    }

                                    newMuxClip.secondary_audio[newMuxClip.secondary_audio.Length - 1].file_name = assetsAudio.FileName;

                                    newClip.program_info.program_sequences[0].streams = fillAudioStreamInClipProgramSeq(newClip.program_info.program_sequences[0].streams, this.Clips.clips[i].SecAudio[j].PID, assetsAudio.FileName, this.Clips.clips[i].SecAudio[j].Language, addLog);
                                }
                                else
                                {
                                    // Without an asset, the item points at the bundled one-second
                                    // WAV and its MES file next to the executable, with start and
                                    // end blocks set to 0.
                                    newMuxClip.secondary_audio[newMuxClip.secondary_audio.Length - 1].file_name = Path.GetDirectoryName(Application.ExecutablePath) + (@"\Resources\Sound1s.wav");
                                    newMuxClip.secondary_audio[newMuxClip.secondary_audio.Length - 1].mes_file_name = Path.GetDirectoryName(Application.ExecutablePath) + (@"\mes\sound1s.wav.mes");
                                    newMuxClip.secondary_audio[newMuxClip.secondary_audio.Length - 1].start_block = 0;
                                    newMuxClip.secondary_audio[newMuxClip.secondary_audio.Length - 1].end_block = 0;

                                    // The stream entry for the placeholder uses PID 0x1A00 plus
                                    // the loop index, so index 1 gives 0x1A01. The mux item keeps
                                    // the PID from the clip link.
                                    newClip.program_info.program_sequences[0].streams = fillAudioStreamInClipProgramSeq(newClip.program_info.program_sequences[0].streams, 0x1A00 + j, newMuxClip.secondary_audio[newMuxClip.secondary_audio.Length - 1].file_name, this.Clips.clips[i].SecAudio[j].Language, addLog);
                                }

                                incProgress(progressBar);
                            }
                        }

                        newMuxClip.secondary_video = new SecondaryVideoClipItem[0];
                        if (this.Clips.clips[i].SecVideo != null)
                        {
                            for (int j = 0; j < this.Clips.clips[i].SecVideo.Length; j++)
                            {
                                var assetsVideo = this.Assets.GetVideo(this.Clips.clips[i].SecVideo[j].LinkDataID);
                                UInt16 secPID = (UInt16)this.Clips.clips[i].SecVideo[j].PID;

                                // A secondary video item and its stream entry are added only when
                                // the asset is found, and secondary video offsets are not
                                // sign-checked.
                                if (assetsVideo != null)
                                {
                                    { var items = newMuxClip.secondary_video; Array.Resize(ref items, items.Length + 1); newMuxClip.secondary_video = items; }
                                    newMuxClip.secondary_video[newMuxClip.secondary_video.Length - 1] = new SecondaryVideoClipItem();
                                    newMuxClip.secondary_video[newMuxClip.secondary_video.Length - 1].file_name = assetsVideo.FileName;
                                    newMuxClip.secondary_video[newMuxClip.secondary_video.Length - 1].PID = this.Clips.clips[i].SecVideo[j].PID;
                                    newMuxClip.secondary_video[newMuxClip.secondary_video.Length - 1].offset_ms = this.Clips.clips[i].SecVideo[j].Offset / 90;

                                    newClip.program_info.program_sequences[0].streams = fillVideoStreamInClipProgramSeq(newClip.program_info.program_sequences[0].streams, this.Clips.clips[i].SecVideo[j].PID, newMuxClip.secondary_video[newMuxClip.secondary_video.Length - 1].mes_file_name);
                                }

                                // Progress advances for each secondary video link, found or not.
                                incProgress(progressBar);
                            }
                        }

                        // The Clpi record is appended only after all streams are listed, so the
                        // program info it carries is complete.
                        Array.Resize(ref clipInfos, clipInfos.Length + 1);
                        clipInfos[clipInfos.Length - 1] = newClip;

                        // The muxer clip is appended together with the project's hid and ip
                        // values.
                        if (NeedToMuxClip(muxClips, (int)newMuxClip.file_index))
                        {
                            newMuxClip.hid = this.hid;
                            newMuxClip.ip = this.ip;

                            Array.Resize(ref clips, clips.Length + 1);
                            clips[clips.Length - 1] = newMuxClip;
                        }
                    }
                }
            }

            // Both arrays replace whatever the muxer project held before. They are never null.
            muxerProject.ClipInfos = clipInfos;
            muxerProject.Clips = clips;
        }

        /// <summary>
        /// Builds a playlist UO mask table from the project's user operations. Each mask is true
        /// when the matching field is nonzero, so stop = 2 gives stop_mask = true and 0 gives
        /// false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Muxer.Playlist.MoviePlayListFileMPLSAppInfoPlayListUO_mask_table UOPtoMuxer(UserOperations uop, int bdVersion)
        {
            Muxer.Playlist.MoviePlayListFileMPLSAppInfoPlayListUO_mask_table mastTable = new Muxer.Playlist.MoviePlayListFileMPLSAppInfoPlayListUO_mask_table();

            mastTable.activate_button_mask = uop.activate_button != 0;
            mastTable.angle_number_change_mask = uop.angle_number_change != 0;
            mastTable.backward_play_mask = uop.backward_play != 0;
            mastTable.chapter_search_mask = uop.chapter_search != 0;
            mastTable.forward_play_mask = uop.forward_play != 0;
            mastTable.move_down_selected_button_mask = uop.move_down_selected_button != 0;
            mastTable.move_left_selected_button_mask = uop.move_left_selected_button != 0;
            mastTable.move_right_selected_button_mask = uop.move_right_selected_button != 0;
            mastTable.move_up_selected_button_mask = uop.move_up_selected_button != 0;
            mastTable.pause_on_mask = uop.pause_on != 0;
            mastTable.PG_textST_enable_disable_mask = uop.PG_textST_enable_disable != 0;
            mastTable.PG_textST_stream_number_change_mask = uop.PG_textST_stream_number_change != 0;
            mastTable.PiP_PG_textST_stream_number_change_mask = uop.PiP_PG_textST_stream_number_change != 0;
            mastTable.popup_off_mask = uop.popup_off != 0;
            mastTable.popup_on_mask = uop.popup_on != 0;
            mastTable.primary_audio_stream_number_change_mask = uop.primary_audio_stream_number_change != 0;
            mastTable.resume_mask = uop.resume != 0;
            mastTable.secondary_audio_enable_disable_mask = uop.secondary_audio_enable_disable != 0;
            mastTable.secondary_audio_stream_number_change_mask = uop.secondary_audio_stream_number_change != 0;
            mastTable.secondary_video_enable_disable_mask = uop.secondary_video_enable_disable != 0;
            mastTable.secondary_video_stream_number_change_mask = uop.secondary_video_stream_number_change != 0;
            mastTable.select_button_and_activate_mask = uop.select_button_and_activate != 0;
            mastTable.select_button_mask = uop.select_button != 0;
            mastTable.skip_back_to_previous_point_mask = uop.skip_back_to_previous_point != 0;
            mastTable.skip_to_next_point_mask = uop.skip_to_next_point != 0;
            mastTable.still_off_mask = uop.still_off != 0;
            mastTable.stop_mask = uop.stop != 0;
            mastTable.time_search_mask = uop.time_search != 0;

            // From BD version 300 upward, the five secondary video, secondary audio and PiP
            // PG/textST masks are forced true, whatever the uop fields hold.
            if (bdVersion >= 300) // Open UOP
            {
                mastTable.secondary_video_enable_disable_mask = true;
                mastTable.secondary_video_stream_number_change_mask = true;
                mastTable.secondary_audio_enable_disable_mask = true;
                mastTable.secondary_audio_stream_number_change_mask = true;
                mastTable.PiP_PG_textST_stream_number_change_mask = true;
            }

            return mastTable;
        }

        /// <summary>
        /// Makes sure the playlist has extension data with a static-metadata block, creating each
        /// part only when it is null. Existing entries are kept. The method returns 0 after this
        /// and 20 if an exception occurs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int addStaticMetadataAvc(MoviePlayListFileMPLS mPList, MesReader mReader)
        {
            int ret = 10;

            try
            {
                if (mPList.ExtensionData == null)
                {
                    mPList.ExtensionData = new MoviePlayListFileMPLSExtensionData();
                }
                // A newly created block starts with an empty entries array rather than null.
                if (mPList.ExtensionData.staticMetadata == null)
                {
                    mPList.ExtensionData.staticMetadata = new StaticMetadata();
                    mPList.ExtensionData.staticMetadata.entries = new StaticMetadataEntry[0];
                }
                ret = 0;
            }
            catch
            {
                ret = 20;
            }
            return ret;
        }
    }
}
