/*
 * Turns one clip's configured elementary streams into MediaStream objects, builds the playlist STN
 * table entries for them, and then interleaves their source packets for output. The constructor
 * runs mpls_stn once per stream category. Each run appends every accepted stream to mediaStreams
 * in a fixed order, and each stream is then wrapped in a MediaStreamToSourcePacketsConverter that
 * shares one ArrivalTimeStamp with the others. The caller pulls packets through GetNextBuffer,
 * which asks GetNextSourceConverter or GetNextSourceConverterExceptVideo for the converter whose
 * next packet arrives first, and retires exhausted converters through RemoveMediaStream.
 * Verification buffers are seeded once through CreateVerificationBuffers and then updated per
 * packet through CalcVerificationBuffers, which shifts PTS and DTS by StartPTS before passing them
 * on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Muxer.Events;
using Muxer.ClipInfo;
using Muxer.Playlist;
using Muxer.Project;
using Muxer.Utils;
using StreamID = BDEditor.Constants.StreamID;

namespace Muxer.TransportStream
{
    /// <summary>
    /// Owns the clip's media streams and their converters for the whole mux. The order of
    /// mediaStreams and converters matters: the first entry is treated as the main stream, for its
    /// PID, its end time and its frame timing.
    /// </summary>
    public class MediaStreamsController
    {
        /// <summary>
        /// Selects which STN loop mpls_stn fills and which stream classes it may construct for a
        /// list of clip items.
        /// </summary>
        private enum MediaStreamType
        {
            video, audio, presentation, interactive
        }

        /// <summary>
        /// Receives progress in the same scale as GetProgressMax, which is summed stream positions
        /// shifted right by 20 bits.
        /// </summary>
        public delegate void OnProgressDelegate(int value);

        /// <summary>
        /// Counts buffers returned by GetNextBuffer. The count is used only to report progress on
        /// every 65536th call.
        /// </summary>
        private ulong timestamp = 0;
        /// <summary>
        /// Optional progress callback. When it is null, GetNextBuffer skips the position summing
        /// entirely.
        /// </summary>
        public MediaStreamsController.OnProgressDelegate progress;
        private OnStreamReadEvent _OnStreamRead;
        /// <summary>
        /// Setting this property also pushes the handler to every converter that already exists.
        /// Converters therefore pick up a handler assigned after construction.
        /// </summary>
        public OnStreamReadEvent OnStreamRead
        {
            get
            {
                return _OnStreamRead;
            }
            set
            {
                _OnStreamRead = value;
                if (converters != null)
                {
                    for (int i = 0; i < converters.Count; i++)
                    {
                        converters[i].OnStreamRead = _OnStreamRead;
                    }
                }
            }
        }

        /// <summary>
        /// Null-checked wrapper around the progress callback.
        /// </summary>
        private void run_progress(int value)
        {
            if (progress != null)
            {
                progress(value);
            }
        }

        public List<MediaStream> mediaStreams;
        public List<MediaStreamToSourcePacketsConverter> converters;
        public List<MediaStreamToSourcePacketsConverter> deletedConverters;

        /// <summary>
        /// Returns the PID of the first media stream, or 0 when there are no streams. Because of
        /// the constructor's call order, this is the primary video when one exists, and otherwise
        /// the first stream that was accepted.
        /// </summary>
        public ushort GetMainPID()
        {
            if (mediaStreams != null && mediaStreams.Count > 0)
            {
                return mediaStreams[0].GetPID();
            }
            return 0;
        }

        /// <summary>
        /// Sums InFileLength over all streams and shifts the total right by 20 bits, so that it
        /// matches the progress values reported from InFilePosition. For example, a total of
        /// 52,428,800 gives 50. The sum is kept in a long so that it cannot overflow before the
        /// shift.
        /// </summary>
        public int GetProgressMax()
        {
            long value = 0;
            foreach (MediaStream mediaStream in mediaStreams)
            {
                value += mediaStream.InFileLength;
            }
            return (int)(value >> 20);
        }

        /// <summary>
        /// STN table assembled in the constructor from one loop of each mpls_stn call.
        /// </summary>
        private MoviePlayListFileMPLSPlayListPlayItemSTN_table _STN_table;
        public MoviePlayListFileMPLSPlayListPlayItemSTN_table STN_table
        {
            get
            {
                return _STN_table;
            }
        }

        /// <summary>
        /// Per-category stream index counters. They are instance fields and are not reset between
        /// mpls_stn calls, so indices keep rising across calls. For example, three primary audio
        /// items receive indices 0, 1 and 2 in list order. Primary video never consumes a counter
        /// and always gets index 0.
        /// </summary>
        private byte secondaryVideoStreamIndex;
        private byte primaryAudioStreamIndex;
        private byte secondaryAudioStreamIndex;
        private byte graphicStreamIndex;
        private byte interactiveGraphicStreamIndex;

        /// <summary>
        /// Builds one MediaStream per usable item, appends it to mediaStreams as a side effect, and
        /// returns an STN table with all seven loops. Callers keep only the loop they asked for.
        /// Items whose coding type matches no case produce neither a stream nor an entry.
        /// </summary>
        private MoviePlayListFileMPLSPlayListPlayItemSTN_table mpls_stn(ClipItem[] items, MediaStreamType type, bool isPrimary, bool isEnhancement = false)
        {
            List<MoviePlayListFileMPLSPlayListPlayItemSTN_tablePrimary_video_stream> primary_videos = new List<MoviePlayListFileMPLSPlayListPlayItemSTN_tablePrimary_video_stream>();
            List<MoviePlayListFileMPLSPlayListPlayItemSTN_tablePrimary_audio_stream> primary_audios = new List<MoviePlayListFileMPLSPlayListPlayItemSTN_tablePrimary_audio_stream>();
            List<MoviePlayListFileMPLSPlayListPlayItemSTN_tableSecondary_video_stream> secondary_videos = new List<MoviePlayListFileMPLSPlayListPlayItemSTN_tableSecondary_video_stream>();
            List<MoviePlayListFileMPLSPlayListPlayItemSTN_tableSecondary_audio_stream> secondary_audios = new List<MoviePlayListFileMPLSPlayListPlayItemSTN_tableSecondary_audio_stream>();
            List<MoviePlayListFileMPLSPlayListPlayItemSTN_tablePG_textST_stream> presentations = new List<MoviePlayListFileMPLSPlayListPlayItemSTN_tablePG_textST_stream>();
            List<MoviePlayListFileMPLSPlayListPlayItemSTN_tableIG_stream> dynamics = new List<MoviePlayListFileMPLSPlayListPlayItemSTN_tableIG_stream>();
            List<MoviePlayListFileMPLSPlayListPlayItemSTN_tablePrimary_video_stream> enhancements = new List<MoviePlayListFileMPLSPlayListPlayItemSTN_tablePrimary_video_stream>();
            foreach (ClipItem item in items)
            {
                string filePathName = item.mes_file_name;
                long offset_ms = item.offset_ms;
                long start_block = item.start_block;
                long end_block = item.end_block;
                // The stream info is read once per item, on every call. Secondary video items pass
                // through here twice, once from each of the two secondary-video calls in the
                // constructor.
                MediaStreamInfo mediaStreamInfo = MediaStreamInfo.GetMediaStreamInfo(filePathName, isPrimary);
                MediaStream mediaStream = null;

                switch (type)
                {
                    case MediaStreamType.video:
                        switch (mediaStreamInfo.StreamCodingType)
                        {
                            case StreamCodingInfo.StreamCodingType.x02:
                                // The stream index is 0 for primary video and the next secondary
                                // video index otherwise. The post-increment happens as soon as a
                                // secondary stream is constructed, even if that stream is
                                // discarded later.
                                mediaStream = new M2vMediaStream(presentation_start_time, mediaStreamInfo, isPrimary, item, isPrimary ? (byte)0 : (byte)(secondaryVideoStreamIndex++));
                                break;
                            case StreamCodingInfo.StreamCodingType.x1B:
                                mediaStream = new AvcMediaStream(presentation_start_time, mediaStreamInfo, isPrimary, item, isPrimary ? (byte)0 : (byte)(secondaryVideoStreamIndex++));
                                break;
                            case StreamCodingInfo.StreamCodingType.xEA:
                                mediaStream = new Vc1MediaStream(presentation_start_time, mediaStreamInfo, isPrimary, item, isPrimary ? (byte)0 : (byte)(secondaryVideoStreamIndex++));
                                break;
                            case StreamCodingInfo.StreamCodingType.x20:
                                mediaStream = new MvcMediaStream(presentation_start_time, mediaStreamInfo, isPrimary, item, isPrimary ? (byte)0 : (byte)(secondaryVideoStreamIndex++));
                                break;
                            case StreamCodingInfo.StreamCodingType.x24:
                                mediaStream = new HevcMediaStream(presentation_start_time, mediaStreamInfo, isPrimary, item, isPrimary ? (byte)0 : (byte)(secondaryVideoStreamIndex++));
                                // In the non-enhancement secondary pass, an x24 stream is dropped
                                // here, so only the enhancement pass can keep it.
                                if (!isPrimary && !isEnhancement)
                                {
                                    mediaStream = null;
                                }
                                break;
                            default:
                                break;
                        }
                        if (mediaStream != null)
                        {
                            if (isPrimary)
                            {
                                MoviePlayListFileMPLSPlayListPlayItemSTN_tablePrimary_video_stream mpls_stn_primary_video_stream = new MoviePlayListFileMPLSPlayListPlayItemSTN_tablePrimary_video_stream();
                                mpls_stn_primary_video_stream.stream_entry = mediaStream.GetPlayListStremEntry();
                                mpls_stn_primary_video_stream.stream_attributes = mediaStream.GetPlayListStreamAttributes();
                                // A primary item with PID 0x1015 is listed in the enhancement loop
                                // instead of the primary video loop.
                                if (item.PID == 0x1015)
                                {
                                    enhancements.Add(mpls_stn_primary_video_stream);
                                }
                                else
                                {
                                    primary_videos.Add(mpls_stn_primary_video_stream);
                                }
                            }
                            else
                            {
                                MoviePlayListFileMPLSPlayListPlayItemSTN_tableSecondary_video_stream mpls_stn_secondary_video_stream = new MoviePlayListFileMPLSPlayListPlayItemSTN_tableSecondary_video_stream();
                                // In the secondary passes, an x24 stream goes to the enhancement
                                // loop, which only happens in the enhancement pass. Other coding
                                // types go to the secondary video loop in the normal pass and are
                                // discarded in the enhancement pass. Across the two passes, each
                                // secondary video file therefore yields at most one MediaStream.
                                if (mediaStreamInfo.StreamCodingType == StreamCodingInfo.StreamCodingType.x24)
                                {
                                    MoviePlayListFileMPLSPlayListPlayItemSTN_tablePrimary_video_stream mpls_stn_primary_video_stream = new MoviePlayListFileMPLSPlayListPlayItemSTN_tablePrimary_video_stream();
                                    mpls_stn_primary_video_stream.stream_entry = mediaStream.GetPlayListStremEntry();
                                    mpls_stn_primary_video_stream.stream_attributes = mediaStream.GetPlayListStreamAttributes();
                                    enhancements.Add(mpls_stn_primary_video_stream);
                                }
                                else if (!isEnhancement)
                                {
                                    mpls_stn_secondary_video_stream.stream_entry = mediaStream.GetPlayListStremEntry();
                                    mpls_stn_secondary_video_stream.stream_attributes = mediaStream.GetPlayListStreamAttributes();

                                    secondary_videos.Add(mpls_stn_secondary_video_stream);
                                }
                                else
                                {
                                    mediaStream = null;
                                }
                            }
                        }
                        break;
                    case MediaStreamType.audio:
                        switch (mediaStreamInfo.StreamCodingType)
                        {
                            case StreamCodingInfo.StreamCodingType.x80:
                                // Primary and secondary audio draw indices from separate counters.
                                // For example, a primary AC-3 item followed by a primary DTS item
                                // receives indices 0 and 1.
                                mediaStream = new WavMediaStream(presentation_start_time, mediaStreamInfo, isPrimary, item, isPrimary ? (byte)(primaryAudioStreamIndex++) : (byte)(secondaryAudioStreamIndex++));
                                break;
                            case StreamCodingInfo.StreamCodingType.x81:
                                mediaStream = new Ac3MediaStream(presentation_start_time, mediaStreamInfo, isPrimary, item, isPrimary ? (byte)(primaryAudioStreamIndex++) : (byte)(secondaryAudioStreamIndex++));
                                break;
                            case StreamCodingInfo.StreamCodingType.x82:
                                mediaStream = new DtsMediaStream(presentation_start_time, mediaStreamInfo, isPrimary, item, isPrimary ? (byte)(primaryAudioStreamIndex++) : (byte)(secondaryAudioStreamIndex++));
                                break;
                            case StreamCodingInfo.StreamCodingType.x83:
                                mediaStream = new MlpMediaStream(presentation_start_time, mediaStreamInfo, isPrimary, item, isPrimary ? (byte)(primaryAudioStreamIndex++) : (byte)(secondaryAudioStreamIndex++));
                                break;
                            case StreamCodingInfo.StreamCodingType.x84:
                                mediaStream = new Ec3PrimaryMediaStream(presentation_start_time, mediaStreamInfo, isPrimary, item, isPrimary ? (byte)(primaryAudioStreamIndex++) : (byte)(secondaryAudioStreamIndex++));
                                break;
                            case StreamCodingInfo.StreamCodingType.x85:
                                mediaStream = new DtsHDExceptXLLMediaStream(presentation_start_time, mediaStreamInfo, isPrimary, item, isPrimary ? (byte)(primaryAudioStreamIndex++) : (byte)(secondaryAudioStreamIndex++));
                                break;
                            case StreamCodingInfo.StreamCodingType.x86:
                                mediaStream = new DtsHDXLLMediaStream(presentation_start_time, mediaStreamInfo, isPrimary, item, isPrimary ? (byte)(primaryAudioStreamIndex++) : (byte)(secondaryAudioStreamIndex++));
                                break;
                            case StreamCodingInfo.StreamCodingType.xA1:
                                mediaStream = new Ec3SecondaryMediaStream(presentation_start_time, mediaStreamInfo, isPrimary, item, isPrimary ? (byte)(primaryAudioStreamIndex++) : (byte)(secondaryAudioStreamIndex++));
                                break;
                            case StreamCodingInfo.StreamCodingType.xA2:
                                mediaStream = new DtsHDLBRMediaStream(presentation_start_time, mediaStreamInfo, isPrimary, item, isPrimary ? (byte)(primaryAudioStreamIndex++) : (byte)(secondaryAudioStreamIndex++));
                                break;

                            default:
                                break;
                        }
                        if (mediaStream != null)
                        {
                            if (isPrimary)
                            {
                                MoviePlayListFileMPLSPlayListPlayItemSTN_tablePrimary_audio_stream mpls_stn_primary_audio_stream = new MoviePlayListFileMPLSPlayListPlayItemSTN_tablePrimary_audio_stream();
                                mpls_stn_primary_audio_stream.stream_entry = mediaStream.GetPlayListStremEntry();
                                mpls_stn_primary_audio_stream.stream_attributes = mediaStream.GetPlayListStreamAttributes();
                                primary_audios.Add(mpls_stn_primary_audio_stream);
                            }
                            else
                            {
                                MoviePlayListFileMPLSPlayListPlayItemSTN_tableSecondary_audio_stream mpls_stn_secondary_audio_stream = new MoviePlayListFileMPLSPlayListPlayItemSTN_tableSecondary_audio_stream();
                                mpls_stn_secondary_audio_stream.stream_entry = mediaStream.GetPlayListStremEntry();
                                mpls_stn_secondary_audio_stream.stream_attributes = mediaStream.GetPlayListStreamAttributes();
                                secondary_audios.Add(mpls_stn_secondary_audio_stream);
                            }
                        }
                        break;
                    case MediaStreamType.presentation:
                        // Presentation graphics have no coding-type filter, so every item produces
                        // a stream and an STN entry. The HDR flag is derived from the item's PID.
                        bool isPresentationHDR = StreamID.IsPresentationHDR(item.PID);
                        mediaStream = new PesMediaStream(presentation_start_time, mediaStreamInfo, item, graphicStreamIndex++, isPresentationHDR);
                        MoviePlayListFileMPLSPlayListPlayItemSTN_tablePG_textST_stream mpls_stn_PG_textST_stream = new MoviePlayListFileMPLSPlayListPlayItemSTN_tablePG_textST_stream();
                        mpls_stn_PG_textST_stream.stream_entry = mediaStream.GetPlayListStremEntry();
                        mpls_stn_PG_textST_stream.stream_attributes = mediaStream.GetPlayListStreamAttributes();
                        presentations.Add(mpls_stn_PG_textST_stream);
                        break;
                    case MediaStreamType.interactive:
                        // Interactive graphics follow the same rule as presentation graphics, with
                        // their own index counter and HDR check.
                        bool isInteractiveHDR = StreamID.IsInteractiveHDR(item.PID);
                        mediaStream = new IesMediaStream(presentation_start_time, mediaStreamInfo, item, interactiveGraphicStreamIndex++, isInteractiveHDR);
                        MoviePlayListFileMPLSPlayListPlayItemSTN_tableIG_stream mpls_stn_IG_stream = new MoviePlayListFileMPLSPlayListPlayItemSTN_tableIG_stream();
                        mpls_stn_IG_stream.stream_entry = mediaStream.GetPlayListStremEntry();
                        mpls_stn_IG_stream.stream_attributes = mediaStream.GetPlayListStreamAttributes();
                        dynamics.Add(mpls_stn_IG_stream);
                        break;
                }

                // Only streams that survived the filters above are added. The order of mpls_stn
                // calls therefore fixes the order of mediaStreams and of converters.
                if (mediaStream != null)
                {
                    mediaStreams.Add(mediaStream);
                }
            }
            // The returned table always carries all seven loops, including empty ones. The
            // constructor keeps only one loop per call.
            return new MoviePlayListFileMPLSPlayListPlayItemSTN_table
            {
                Loop_primary_video_stream = primary_videos.ToArray(),
                Loop_primary_audio_stream = primary_audios.ToArray(),
                Loop_secondary_video_stream = secondary_videos.ToArray(),
                Loop_secondary_audio_stream = secondary_audios.ToArray(),
                Loop_PG_textST_stream = presentations.ToArray(),
                Loop_IG_stream = dynamics.ToArray(),
                Loop_enhancement_layer_video_stream = enhancements.ToArray()
            };
        }

        /// <summary>
        /// Taken from the clip's start_pts in the constructor. Every MediaStream is constructed
        /// with this value, so it must be set before the first mpls_stn call.
        /// </summary>
        private uint _presentation_start_time;
        public uint presentation_start_time
        {
            get
            {
                return _presentation_start_time;
            }
        }

        /// <summary>
        /// Starts at 0 and only grows. It holds the largest time that the main stream reports
        /// through OnLastPacket.
        /// </summary>
        private uint _presentation_end_time;
        public uint presentation_end_time
        {
            get
            {
                return _presentation_end_time;
            }
        }

        /// <summary>
        /// Keeps the maximum time seen. For example, reports of 900, 1200 and then 1100 leave 1200.
        /// </summary>
        private void calulate_presentation_end_time(uint time)
        {
            if (time > _presentation_end_time)
            {
                _presentation_end_time = time;
            }
        }

        public MediaStreamToSourcePacketsConverter PMP;
        /// <summary>
        /// Sets up the streams, the STN table and one converter per stream, and returns through
        /// arrival_time_stamp the single ArrivalTimeStamp that all converters share.
        /// </summary>
        public MediaStreamsController(Clip clip, uint TS_Recording_rate, byte copy_permision_indicator, out ArrivalTimeStamp arrival_time_stamp, OnBufferUnderflow bufferUnderflow, OnUnrecognizedStream unrecognizedStream)
        {
            mediaStreams = new List<MediaStream>();
            converters = new List<MediaStreamToSourcePacketsConverter>();
            deletedConverters = new List<MediaStreamToSourcePacketsConverter>();

            int first_arrival_time_stamp = (int)clip.first_arrival_time_stamp;
            // Must come before the mpls_stn calls, because each MediaStream constructor reads
            // presentation_start_time.
            _presentation_start_time = (uint)clip.start_pts;

            // Integer division of 5076000000 by the recording rate. A rate of 0 throws
            // DivideByZeroException.
            uint packValue = (uint)(5076000000 / TS_Recording_rate);

            // For the listed rates, the override equals the quotient rounded up. For example,
            // 1875000 divides to 2707.2, which truncates to 2707 and is overridden to 2708. 250000
            // divides exactly to 20304, so its override changes nothing.
            if (TS_Recording_rate == 250000) packValue = 20304;
            if (TS_Recording_rate == 1875000) packValue = 2708;
            if (TS_Recording_rate == 4000000) packValue = 1269;
            if (TS_Recording_rate == 8000000) packValue = 635;
            if (TS_Recording_rate == 10212500) packValue = 498;
            if (TS_Recording_rate == 13625000) packValue = 373;
            if (TS_Recording_rate == 15987500) packValue = 318;

            // This one instance is passed to every converter, so all of them share arrival-time
            // state.
            arrival_time_stamp = new ArrivalTimeStamp((ulong)first_arrival_time_stamp, packValue, _presentation_start_time);
            _STN_table = new MoviePlayListFileMPLSPlayListPlayItemSTN_table();
            // Primary video is processed only when its file name is non-empty, so a clip without
            // one starts mediaStreams with its first primary audio or later stream.
            if (clip.primary_video.mes_file_name != "")
            {
                // Only the primary video loop of this call's result is kept in the STN table.
                _STN_table.Loop_primary_video_stream = mpls_stn(new ClipItem[] { clip.primary_video }, MediaStreamType.video, true, false).Loop_primary_video_stream;
            }
            _STN_table.Loop_primary_audio_stream = mpls_stn(clip.primary_audio, MediaStreamType.audio, true, false).Loop_primary_audio_stream;
            // The secondary video list is processed here in non-enhancement mode for the secondary
            // video loop, and again in enhancement mode below for the enhancement loop.
            _STN_table.Loop_secondary_video_stream = mpls_stn(clip.secondary_video, MediaStreamType.video, false, false).Loop_secondary_video_stream;
            _STN_table.Loop_secondary_audio_stream = mpls_stn(clip.secondary_audio, MediaStreamType.audio, false, false).Loop_secondary_audio_stream;
            _STN_table.Loop_PG_textST_stream = mpls_stn(clip.presentation_graphics, MediaStreamType.presentation, true, false).Loop_PG_textST_stream;
            _STN_table.Loop_IG_stream = mpls_stn(clip.interactive_graphics, MediaStreamType.interactive, true, false).Loop_IG_stream;
            _STN_table.Loop_enhancement_layer_video_stream = mpls_stn(clip.secondary_video, MediaStreamType.video, false, true).Loop_enhancement_layer_video_stream;


            // The first stream becomes the main stream. Its last-packet callback drives
            // presentation_end_time, and GetNextBuffer treats its converter as the reference for
            // frame timing.
            if (mediaStreams.Count > 0)
            {
                mediaStreams[0].OnLastPacket += new OnLastPES(calulate_presentation_end_time);
                mediaStreams[0].isMain = true;
            }
            foreach (MediaStream mediaStream in mediaStreams)
            {
                // One converter per stream, created in the same order as mediaStreams, so
                // converters[0] wraps the main stream.
                MediaStreamToSourcePacketsConverter converter = new MediaStreamToSourcePacketsConverter(mediaStream, copy_permision_indicator, arrival_time_stamp);
                // When the clip has a seamless duration, audio converters get it as LastPTS, and
                // every stream, audio or not, gets NeedSeqEnd set.
                if (clip.SeamlessDurationPTS > 0)
                {
                    if (converter.IsAudio())
                    {
                        converter.LastPTS = clip.SeamlessDurationPTS;
                    }
                    mediaStream.NeedSeqEnd = true;
                }
                // The underflow and unrecognized-stream callbacks are shared by all converters.
                converter.bufferUnderflow = bufferUnderflow;
                converter.unrecognizedStream = unrecognizedStream;
                converters.Add(converter);
            }
        }

        /// <summary>
        /// One descriptor per media stream, in mediaStreams order. Streams whose converters have
        /// been removed stay in mediaStreams and are still included.
        /// </summary>
        public TS_program_map_section_2nd_loop_descriptor[] GetTS_program_map_section_2nd_loop_descriptor()
        {
            List<TS_program_map_section_2nd_loop_descriptor> list = new List<TS_program_map_section_2nd_loop_descriptor>();
            foreach (MediaStream mediaStream in mediaStreams)
            {
                list.Add(mediaStream.GetTS_program_map_section_2nd_loop_descriptor());
            }
            return list.ToArray();
        }

        /// <summary>
        /// One streams_in_ps entry per media stream, in the same order, also including retired
        /// streams.
        /// </summary>
        public streams_in_ps[] Getstreams_in_ps()
        {
            List<streams_in_ps> list = new List<streams_in_ps>();
            foreach (MediaStream mediaStream in mediaStreams)
            {
                list.Add(mediaStream.GetClipInfo_streams_in_ps());
            }
            return list.ToArray();
        }


        /// <summary>
        /// Returns -1 when no converters remain. Otherwise it returns the next arrival of the
        /// converter that GetNextSourceConverter would choose, cast from ulong to long.
        /// </summary>
        public long GetNextArrival(ulong SPNCount)
        {
            if (converters.Count == 0)
            {
                return -1;
            }
            return (long)GetNextSourceConverter(SPNCount).GetNextArrival(SPNCount);
        }

        /// <summary>
        /// Seeds the verification state. It resets prevArrival2 to this arrival so that later
        /// CalcVerificationBuffers calls at or after it are accepted, sets each converter's
        /// previous arrival, and sends each converter an empty step with PID -1 and zero sizes and
        /// times. No StartPTS offset is applied here.
        /// </summary>
        public void CreateVerificationBuffers(ulong SPNCount, ulong arrival, ulong startArrival)
        {
            prevArrival2 = arrival;
            for (int i = 0; i < converters.Count; i++)
            {
                converters[i].SetPrevArrival(arrival, startArrival);
                converters[i].CalcVerificationBuffers(-1, false, 0, 0, 0, 0, arrival, SPNCount);
            }
        }

        /// <summary>
        /// Forwards one packet to every converter, not only to the one that owns the PID.
        /// </summary>
        public void CalcVerificationBuffers(int PID, bool frameStart, ulong currentPTS, ulong currentDTS, int dataSize, long PES_data_size, ulong arrival, ulong SPNCount)
        {
            // Calls whose arrival is earlier than the last accepted one are ignored entirely,
            // which keeps the arrivals fed to the buffers non-decreasing. An equal arrival is
            // accepted.
            if (arrival < prevArrival2)
            {
                return;
            }
            prevArrival2 = arrival;
            for (int i = 0; i < converters.Count; i++)
            {
                // PTS and DTS are shifted by StartPTS. For example, with a StartPTS of 90000, a
                // current PTS of 3003 is passed on as 93003.
                converters[i].CalcVerificationBuffers(PID, frameStart, currentPTS + StartPTS, currentDTS + StartPTS, dataSize, PES_data_size, arrival, SPNCount);
            }
        }

        /// <summary>
        /// Picks the converter whose next packet arrives first. A tie goes to the converter with
        /// the smaller main buffer, and ties among audio converters can be reordered by frame
        /// timing. Requires at least one converter, because converters[0] is read unconditionally.
        /// GetNextArrival and GetNextBuffer check the count before calling.
        /// </summary>
        public MediaStreamToSourcePacketsConverter GetNextSourceConverter(ulong SPNCount)
        {
            ulong arrival = converters[0].GetNextArrival(SPNCount);
            MediaStreamToSourcePacketsConverter minArrivalConverter = converters[0];
            long minBuffer = converters[0].GetMainBufferSize100();
            bool findAudioBestForVideo = false;

            // When the first converter is video and its EB1 holds fewer than two frames, the
            // buffer-size tie-break is switched off. A tie then stays with the earlier converter
            // in the list, which keeps the video converter when it is first.
            if (minArrivalConverter.IsVideo() && minArrivalConverter.videoBuffer != null && minArrivalConverter.videoBuffer.EB1.frames.Length < 2)
            {
                findAudioBestForVideo = true;
            }
            for (int i = 1; i < converters.Count; i++)
            {
                ulong compareArrival = converters[i].GetNextArrival(SPNCount);
                // A strictly earlier arrival always wins. After it is adopted, the tie test below
                // compares the same converter against its own buffer size and so cannot fire a
                // second time.
                if (compareArrival < arrival)
                {
                    arrival = compareArrival;
                    minArrivalConverter = converters[i];
                    minBuffer = converters[i].GetMainBufferSize100();
                }
                // On an equal arrival, the converter with the smaller GetMainBufferSize100 wins.
                // The SPN at which this happened is recorded in lastBufferChoiceSPN.
                if (!findAudioBestForVideo && compareArrival == arrival && converters[i].GetMainBufferSize100() < minBuffer)
                {
                    arrival = converters[i].GetNextArrival(SPNCount);
                    minArrivalConverter = converters[i];
                    minBuffer = converters[i].GetMainBufferSize100();
                    lastBufferChoiceSPN = SPNCount;
                }
            }
            // Among audio converters that share the chosen arrival and hold data in B4, the one
            // whose earliest frame ends first wins. For example, a chosen converter with a minimum
            // frame PTS of 1000 and a duration of 2880 ends at 3880, while a rival at 900 with a
            // duration of 2880 ends at 3780, so the rival is chosen.
            if (minArrivalConverter.IsAudio() && minArrivalConverter.audioBuffer != null)
            {
                long minFramePTS = minArrivalConverter.audioBuffer.B4.GetMinFramePTS();
                // The scan starts at index 1. The comparison end time is recomputed on every pass
                // using the current choice's duration, so a later rival is measured against
                // whichever converter won earlier in the loop.
                for (int i = 1; i < converters.Count; i++)
                {
                    if (converters[i].IsAudio() && converters[i] != minArrivalConverter && converters[i].GetNextArrival(SPNCount) == minArrivalConverter.GetNextArrival(SPNCount) && converters[i].audioBuffer.B4.GetSize() > 0)
                    {
                        long minFramePTSCompare = converters[i].audioBuffer.B4.GetMinFramePTS() + converters[i].audioBuffer.B4.GetDurationPTS();
                        long minFramePTSInFact = minFramePTS + minArrivalConverter.audioBuffer.B4.GetDurationPTS(); //cчитаем время окончания аудиофрейма
                        if (minFramePTSCompare < minFramePTSInFact)
                        {
                            minFramePTS = converters[i].audioBuffer.B4.GetMinFramePTS();
                            arrival = converters[i].GetNextArrival(SPNCount);
                            minArrivalConverter = converters[i];
                            minBuffer = converters[i].GetMainBufferSize100();
                        }
                    }
                }
            }
            return minArrivalConverter;
        }

        /// <summary>
        /// Same selection as GetNextSourceConverter, restricted to non-video converters and always
        /// using the buffer-size tie-break. It returns null with one or no converters, when every
        /// converter is video, or when the chosen converter has just run dry and been removed.
        /// </summary>
        public MediaStreamToSourcePacketsConverter GetNextSourceConverterExceptVideo(ulong SPNCount)
        {
            if (converters.Count <= 1)
            {
                return null;
            }
            ulong arrival = converters[0].GetNextArrival(SPNCount);
            MediaStreamToSourcePacketsConverter minArrivalConverter = converters[0];
            long minBuffer = converters[0].GetMainBufferSize100();
            int q = 0;
            // Skips leading video converters. When no non-video converter follows them, null is
            // returned.
            while (minArrivalConverter.IsVideo())
            {
                q++;
                if (q >= converters.Count)
                {
                    return null;
                }
                arrival = converters[q].GetNextArrival(SPNCount);
                minArrivalConverter = converters[q];
                minBuffer = converters[q].GetMainBufferSize100();
            }
            // Video converters after the first non-video one are skipped as well, so they never
            // become candidates.
            for (int i = q + 1; i < converters.Count; i++)
            {
                if (converters[i].IsVideo())
                {
                    continue;
                }
                ulong compareArrival = converters[i].GetNextArrival(SPNCount);
                if (compareArrival < arrival)
                {
                    arrival = compareArrival;
                    minArrivalConverter = converters[i];
                    minBuffer = converters[i].GetMainBufferSize100();
                }
                if (compareArrival == arrival && converters[i].GetMainBufferSize100() < minBuffer)
                {
                    arrival = converters[i].GetNextArrival(SPNCount);
                    minArrivalConverter = converters[i];
                    minBuffer = converters[i].GetMainBufferSize100();
                }
            }
            if (minArrivalConverter.IsAudio() && minArrivalConverter.audioBuffer != null)
            {
                long minFramePTS = minArrivalConverter.audioBuffer.B4.GetMinFramePTS();
                // The audio frame-end comparison only considers converters after the first
                // non-video one, which is always the initial choice here.
                for (int i = q + 1; i < converters.Count; i++)
                {
                    if (converters[i].IsAudio() && converters[i] != minArrivalConverter && converters[i].GetNextArrival(SPNCount) == minArrivalConverter.GetNextArrival(SPNCount) && converters[i].audioBuffer.B4.GetSize() > 0)
                    {
                        long minFramePTSCompare = converters[i].audioBuffer.B4.GetMinFramePTS() + converters[i].audioBuffer.B4.GetDurationPTS();
                        long minFramePTSInFact = minFramePTS + minArrivalConverter.audioBuffer.B4.GetDurationPTS(); //cчитаем время окончания аудиофрейма
                        if (minFramePTSCompare < minFramePTSInFact)
                        {
                            minFramePTS = converters[i].audioBuffer.B4.GetMinFramePTS();
                            arrival = converters[i].GetNextArrival(SPNCount);
                            minArrivalConverter = converters[i];
                            minBuffer = converters[i].GetMainBufferSize100();
                        }
                    }
                }
            }
            // A null read buffer means the chosen stream is exhausted. Its stream buffer is handed
            // back to the MediaStream with the same PID and the converter is retired. This call
            // still returns null, so the caller gets no packet this time, and the next call
            // chooses among the remaining converters.
            if (minArrivalConverter.GetReadBuffer() == null)
            {
                foreach (MediaStream mediaStream in mediaStreams)
                {
                    if (mediaStream.GetPID() == minArrivalConverter.GetPID())
                    {
                        mediaStream.StreamBuffer = minArrivalConverter.GetStreamBuffer();
                        deletedConverters.Add(minArrivalConverter);
                        break;
                    }
                }
                // The converter is removed even when no stream with a matching PID is found, in
                // which case it is not added to deletedConverters.
                converters.Remove(minArrivalConverter);
                return null;
            }
            return minArrivalConverter;
        }

        /// <summary>
        /// Retires a converter whose stream has ended. It gives that converter one final
        /// verification step, moves its stream buffer onto the matching MediaStream and records it
        /// in deletedConverters. The converter is then removed from converters in every case.
        /// </summary>
        public void RemoveMediaStream(MediaStreamToSourcePacketsConverter minArrivalConverter, int currentPID, long audioPTS, long currentDTS, int dataSize, long PES_data_size, ulong inFactArrival, ulong SPNCount)
        {
            foreach (MediaStream mediaStream in mediaStreams)
            {
                if (mediaStream.GetPID() == minArrivalConverter.GetPID())
                {
                    try
                    {
                        // frameStart is true only when audioPTS is positive. Both timestamps get
                        // the same StartPTS offset as in CalcVerificationBuffers. Any exception
                        // from this last step is discarded, so the buffer hand-off and the removal
                        // still take place.
                        minArrivalConverter.CalcVerificationBuffers(currentPID, audioPTS > 0, (ulong)(audioPTS + (long)StartPTS), (ulong)currentDTS + StartPTS, dataSize, PES_data_size, inFactArrival, SPNCount);
                    }
                    catch
                    {
                    }
                    mediaStream.StreamBuffer = minArrivalConverter.GetStreamBuffer();
                    deletedConverters.Add(minArrivalConverter);
                    break;
                }
            }
            converters.Remove(minArrivalConverter);
        }

        /// <summary>
        /// Returns the next packet in arrival order, or null with neutral out values when no
        /// converters remain or no converter could be selected.
        /// </summary>
        public byte[] GetNextBuffer(out long PTS, out long frameSize, out bool end_of_frame, out int I_fields_count, ulong SPNCount, out int currentPID, out long audioPTS, out long currentDTS, out ulong inFactArrival, out int dataSize, out long PES_data_size, int clipID, ref ulong arrivalSynchronizationVideo3D, out bool endOfGOP, bool exceptVideo)
        {
            // Defaults that the null path returns unchanged. When a converter is chosen, GetNext
            // overwrites most of them.
            I_fields_count = 1;
            PTS = -1;
            frameSize = 0;
            end_of_frame = false;
            endOfGOP = false;
            MediaStreamToSourcePacketsConverter minArrivalConverter = null;
            if (converters.Count != 0)
            {
                if (exceptVideo)
                {
                    minArrivalConverter = GetNextSourceConverterExceptVideo(SPNCount);
                }
                else
                {
                    minArrivalConverter = GetNextSourceConverter(SPNCount);
                }
            }
            bool removeStream = false;
            // With no converters left, or with exceptVideo set and no converter selected, null is
            // returned with neutral out values.
            if (minArrivalConverter == null)
            {
                currentPID = 0;
                audioPTS = -1;
                currentDTS = -1;
                inFactArrival = 0;
                dataSize = 0;
                PES_data_size = 0;
                return null;
            }
            // Records the PID of the converter about to be read, before GetNext runs.
            previousPID = minArrivalConverter.GetPID();
            byte[] returnBuffer = minArrivalConverter.GetNext(out removeStream, out PTS, out frameSize, out end_of_frame, SPNCount, out currentPID, out audioPTS, out currentDTS, out inFactArrival, out dataSize, out PES_data_size, ref arrivalSynchronizationVideo3D, out endOfGOP);
            I_fields_count = minArrivalConverter.I_fields_count();
            // Only the main converter, secondary video PIDs and PID 0x1015 report a PTS and
            // end-of-frame. Packets from any other converter have both cleared. This test runs
            // before any removal below, so converters[0] is still the converter that was first
            // when the packet was read.
            if (minArrivalConverter != converters[0] && !StreamID.IsSecondaryVideo(currentPID) && currentPID != 0x1015)
            {
                PTS = -1;
                end_of_frame = false;
            }
            // When the first remaining converter is not video, end-of-frame is never reported,
            // even for that converter's own packets.
            if (!converters[0].IsVideo())
            {
                end_of_frame = false;
            }
            // Removal happens after the checks above. Once the main converter is removed, the next
            // converter in list order becomes converters[0] for later calls.
            if (removeStream)
            {
                RemoveMediaStream(minArrivalConverter, currentPID, audioPTS, currentDTS, dataSize, PES_data_size, inFactArrival, SPNCount);
            }
            if (progress != null)
            {
                // Progress is reported when the low 16 bits of the counter are zero. This includes
                // the very first returned buffer, and then every 65536th one. The value is summed
                // InFilePosition shifted right by 20 bits, which matches the scale of
                // GetProgressMax.
                if ((timestamp & 0xFFFF) == 0)
                {
                    long value = 0;
                    foreach (MediaStream mediaStream in mediaStreams)
                    {
                        value += mediaStream.InFilePosition;
                    }
                    progress((int)(value >> 20));
                }
            }
            // Incremented only when a converter was chosen, so null returns do not advance the
            // progress cadence.
            timestamp++;
            return returnBuffer;
        }

        /// <summary>
        /// Last arrival accepted by CalcVerificationBuffers, or the arrival given to
        /// CreateVerificationBuffers. Earlier arrivals are rejected against it.
        /// </summary>
        public ulong prevArrival2 = 0;
        /// <summary>
        /// Offset added to PTS and DTS in CalcVerificationBuffers and RemoveMediaStream before they
        /// reach the converters' verification buffers.
        /// </summary>
        public ulong StartPTS = 0;
        /// <summary>
        /// SPN count at which GetNextSourceConverter last broke an arrival tie by buffer size.
        /// </summary>
        private ulong lastBufferChoiceSPN = 0;
        /// <summary>
        /// PID of the converter chosen by the most recent GetNextBuffer call that returned a
        /// buffer.
        /// </summary>
        public int previousPID;
    }
}
