/*
 * Makes one pass over an HEVC stream. GOPsMaker returns one GOP of frame_info records per call,
 * and the first GOP sets the stream facts: sizes, timing, frame-rate code, aspect ratio, bit depth
 * and HDR data. Every frame then gets a PTS and DTS, with the DTS optionally rebuilt from its
 * picture order count, and is written as a binary record to fout and as a text line to fmc. When a
 * deeper B-pyramid is found, the PTS values already written are rewritten in place, once per run.
 * After closed GOPs the SpiReader adds to the timing, and progress, cancellation and errors go out
 * through OnProgress and ErrorList.
 */
#pragma warning disable 612

using System;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Muxer.Mom
{
    public partial class Hevc : MediaFile
    {
        #region Classes

        private partial class video_sequence
        {
            // Stream facts the main loop gathers from the first GOP and over the run.
            public int video_format, aspect_ratio_idc;
            /// <summary>
            /// video_width and video_height are int copies of the first SPS picture size, used by
            /// the aspect-ratio checks. frame_buffer holds the first frame's GetFrameBuffer()
            /// result.
            /// </summary>
            private int video_width, video_height, sar_idc, frame_buffer;
            /// <summary>
            /// first_sequence_segment starts false and is set at the end of the first-GOP block, so
            /// that block runs only once. aspect_ratio_correct and frame_rate_correct start true
            /// and are cleared when a value cannot be mapped.
            /// </summary>
            private bool video_format_detected, aspect_ratio_correct = true, frame_rate_correct = true, interlaced_source, first_sequence_segment;
            /// <summary>
            /// pts_shift is 0 until a B-pyramid shift is applied. It is first set to the tick
            /// amount subtracted during the rewrite and then to max_diff + 1, the value later
            /// passed to GetDtsLimit.
            /// </summary>
            private ulong pic_width, pic_height, chroma_format_idc, max_dec_frame_buffering, max_num_reorder_frames, max_bit_rate, max_MB_Processing_rate, pts_shift;
            private ushort sar_width, sar_height;
            private byte pic_struct, initial_cpb_removal_delay_length_minus1, cpb_removal_delay_length_minus1, dpb_output_delay_length_minus1, time_offset_length;
            private double max_time_offset;
            /// <summary>
            /// pts_shift_written makes sure the in-place PTS rewrite runs at most once.
            /// GOP_closed_gop is cleared when an open-GOP frame with slice_type 0 is promoted to a
            /// key frame.
            /// </summary>
            private bool pts_shift_written, correct_mpeg4_mux = true, GOP_was_first_time = true, GOP_closed_gop = true, All_sequences_closed_gop;
            private bool dove_exist, dovirpu_exist;
            private ST2094_10_data dove;
            private byte[] dovirpu;
            /// <summary>
            /// Holds the computed PTS of the first 5000 frames in output order. The in-place
            /// rewrite walks this array and subtracts pts_shift from each entry.
            /// </summary>
            private ulong[] HEVC_Frame_Info_curr_PTS = new ulong[0];
            private int pic_order_cnt_val, prev_tid0_pic_order_cnt;

            /// <summary>
            /// Reads GOPs until GOPsMaker reports no more data and writes one record per frame,
            /// then one end record carrying the end DTS. fs is always closed in the finally block.
            /// fout and fmc may each be null, which skips the binary or text output. Spi may be
            /// null only when no GOP is closed, because timing from it is needed after every closed
            /// GOP.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Parse(BufferedStream fs, BinaryWriter fout, StreamWriter fmc, Options pm, String display_order_file, SpiReader Spi)
            {
                FileStream f_dump = null;
                StreamWriter sw_dump = null;

                // The dump file is opened only when a text listing is asked for. Every later
                // sw_dump use is guarded by the same fmc != null test.
                if (fmc != null)
                {
                    f_dump = new FileStream(FileRoot + StringDecoder.Get(89902), FileMode.Create, FileAccess.Write, FileShare.Read);
                    sw_dump = new StreamWriter(new BufferedStream(f_dump, 65536));
                    sw_dump.WriteLine(StringDecoder.Get(102194));
                }
                long gop_index = 0;
                UInt64 pts, dts;
                FramesFIFO frames_buffer = null;
                // The GOP reader takes this object as well as the stream, so it can reach the
                // parser state it needs.
                GOPsMaker gm = new GOPsMaker(fs, this);

                try
                {
                    bool more_data;
                    frame_info[] fi;
                    // prev_gop_closed and prev_pts carry facts about the previous GOP into the
                    // next pass. pts_diff builds up the extra timing taken from Spi and is added
                    // to every PTS and DTS.
                    bool prev_gop_closed = false;
                    long prev_pts = 0;
                    long pts_diff = 0;
                    int number_of_gop_with_closed_gop = 0;
                    float rate = 0;
                    int last_frame_index;
                    long max_dts;
                    int number_of_sequence_in_current_segment;
                    long filesize;
                    seq_parameter_set_rbsp current_sps;
                    byte prev_sub_gop_type, next_sub_gop_type, type_of_sub_gop;

                    do
                    {
                        // The body assumes each GOP holds at least one frame, since it indexes
                        // fi[fi.Length - 1] at once. more_data is false for the last GOP.
                        fi = gm.ReadGop(out more_data);

                        // gopCounter counts GOPs read. It is raised once more for each open-GOP
                        // frame that is promoted to a key frame further down.
                        gopCounter++;

                        if (fi[fi.Length - 1].closed_gop)
                            number_of_gop_with_closed_gop++;

                        // FrameSize sums the frame counts of all GOPs. GopSize keeps the largest
                        // frame count seen in any one GOP.
                        FrameSize += fi.Length;
                        if (fi.Length > GopSize)
                            GopSize = fi.Length;

                        number_of_sequence_in_current_segment = 0;

                        // Only the first GOP's first frame sets the stream-wide parameter sets,
                        // start time, picture size, HDR/Dolby Vision data and timing. Later GOPs
                        // do not change them.
                        if (!first_sequence_segment)
                        {
                            activeSps = fi[0].sps;
                            activePps = fi[0].pps;
                            StartTimeCode = fi[0].GetTime();
                            chroma_format_idc = fi[0].sps.chroma_format_idc;
                            pic_width = fi[0].sps.pic_width_in_luma_samples;
                            pic_height = fi[0].sps.pic_height_in_luma_samples;
                            pic_struct = fi[0].pic_struct;
                            if (fi[0].GetHdrMetadata() != null)
                            {
                                HDR10PlusDetected = true;
                                HDR10PlusData = fi[0].GetHdrMetadata();
                            }
                            if (fi[0].GetDove() != null)
                            {
                                dove_exist = true;
                                dove = fi[0].GetDove();
                            }
                            if (fi[0].GetDoviRpu() != null && fi[0].GetDoviRpu().rpu != null)
                            {
                                dovirpu_exist = true;
                                dovirpu = fi[0].GetDoviRpu().rpu;
                            }
                            // Logged when neither VUI timing nor a VPS is there to supply the
                            // frame rate.
                            if (fi[0].sps.vui_parameters_present_flag == 0 && fi[0].vps == null)
                            {
                                ErrorList.Add(new FieldNotPresentButNeedForCalculateLogItem(StringDecoder.Get(104212)));
                            }
                            // Gives the SPS an empty VUI object so the many fi[0].sps.vui reads
                            // below do not hit a null reference.
                            if (fi[0].sps.vui == null)
                            {
                                fi[0].sps.vui = new video_sequence.vui_parameters(null, 0);
                            }
                            // SPS VUI timing is used first, and the VPS only when that leaves
                            // frameRateUnits at 0. For example, num_units_in_tick 1001 and
                            // time_scale 24000 give frameRateTicks 90,090,000 and frameRateUnits
                            // 48,000.
                            if (fi[0].sps.vui_parameters_present_flag != 0)
                            {
                                frameRateTicks = fi[0].sps.vui.vui_num_units_in_tick * 90000;
                                frameRateUnits = fi[0].sps.vui.vui_time_scale * 2;
                            }
                            if (frameRateUnits == 0 && fi[0].vps != null)
                            {
                                frameRateTicks = fi[0].vps.vps_num_units_in_tick * 90000;
                                frameRateUnits = fi[0].vps.vps_time_scale * 2;
                            }
                            // Keeps frameRateUnits non-zero when neither the SPS nor the VPS
                            // provides timing, so it can be used as a divisor.
                            if (frameRateUnits == 0)
                                frameRateUnits = 1;
                            firstPts = fi[0].dts;
                            frame_buffer = fi[0].GetFrameBuffer();
                            if (fi[0].sps.vui_parameters_present_flag != 0 && fi[0].sps.vui != null)
                            {
                                max_dec_frame_buffering = fi[0].sps.vui.max_dec_frame_buffering;
                                max_num_reorder_frames = fi[0].sps.vui.max_num_reorder_frames;
                            }
                            // For example, bit_depth_luma_minus8 = 2 gives OutputBitDepth 10.
                            OutputBitDepth = (int)fi[0].sps.bit_depth_luma_minus8 + 8;
                            // The result is progressive unless the interlaced flag is set and the
                            // progressive flag is clear.
                            ProgressiveSequence = fi[0].sps.profile_tier_level_data.general_progressive_source_flag != 0;
                            interlaced_source = fi[0].sps.profile_tier_level_data.general_interlaced_source_flag != 0;
                            if (interlaced_source == false)
                                ProgressiveSequence = true;
                            // A format code is set only if none was set before and the stream is
                            // progressive. Only the heights 2160 and 1080 are recognised here.
                            if (video_format == 0 && pic_height == 2160 && ProgressiveSequence == true)
                            {
                                video_format = 8;
                                video_format_detected = true;
                            }
                            if (video_format == 0 && pic_height == 1080 && ProgressiveSequence == true)
                            {
                                video_format = 6;
                                video_format_detected = true;
                            }
                            video_width = (int)pic_width;
                            video_height = (int)pic_height;
                            // The VPS values replace the VUI values only when the SPS has no VUI
                            // and a VPS exists. If numUnitsInTick is 0, rate stays 0; the
                            // frame-rate code then falls to the else branch here, and rate is set
                            // to 23.976 in the frame loop.
                            int timeScale = (int)fi[0].sps.vui.vui_time_scale;
                            int numUnitsInTick = (int)fi[0].sps.vui.vui_num_units_in_tick;
                            if (fi[0].sps.vui_parameters_present_flag == 0 && fi[0].vps != null)
                            {
                                timeScale = (int)fi[0].vps.vps_time_scale;
                                numUnitsInTick = (int)fi[0].vps.vps_num_units_in_tick;
                            }
                            if (numUnitsInTick != 0)
                                rate = (float)timeScale / numUnitsInTick;
                            // Each branch accepts a narrow window around one common rate and maps
                            // it to a code from 1 to 10. For example, 24000/1001 ≈ 23.976 gives
                            // code 1, and 50/1 gives code 6.
                            if (rate > 23.975024627685546 && rate < 23.977024627685548)
                            {
                                FrameRate = 1;
                            }
                            else if (rate > 23.999 && rate < 24.001)
                            {
                                FrameRate = 2;
                            }
                            else if (rate > 24.999 && rate < 25.001)
                            {
                                FrameRate = 3;
                            }
                            else if (rate > 29.969029830932616 && rate < 29.97102983093262)
                            {
                                FrameRate = 4;
                            }
                            else if (rate > 29.999 && rate < 30.001)
                            {
                                FrameRate = 5;
                            }
                            else if (rate > 49.999 && rate < 50.001)
                            {
                                FrameRate = 6;
                            }
                            else if (rate > 59.93905966186524 && rate < 59.94105966186523)
                            {
                                FrameRate = 7;
                            }
                            else if (rate > 59.999 && rate < 60.001)
                            {
                                FrameRate = 8;
                            }
                            else if (rate > 99.999 && rate < 100.001)
                            {
                                FrameRate = 9;
                            }
                            else if (rate > 119.999 && rate < 120.001)
                            {
                                FrameRate = 10;
                            }
                            else
                            {
                                FrameRate = 1;
                                frame_rate_correct = false;
                                ErrorList.Add(new IndefiniteValueForFieldLogItem(pm.HEVCOptions.IndefiniteValueForField.frame_rate, StringDecoder.Get(232), FrameRateText(FrameRate), 1,
                                    new NameValue(StringDecoder.Get(102788), fi[0].sps.vui.vui_time_scale),
                                    new NameValue(StringDecoder.Get(102840), fi[0].sps.vui.vui_num_units_in_tick)));
                            }
                            // When aspect info is present, aspect_ratio_idc starts at 2 for SAR
                            // indices 2 or 3 and at 3 otherwise. The switch below may then change
                            // it for the detected format.
                            if (fi[0].sps.vui.aspect_ratio_info_present_flag)
                            {
                                aspect_ratio_idc = fi[0].sps.vui.aspect_ratio_idc == 2 || fi[0].sps.vui.aspect_ratio_idc == 3 ? 2 : 3;
                                sar_idc = fi[0].sps.vui.aspect_ratio_idc;
                                sar_width = fi[0].sps.vui.sar_width;
                                sar_height = fi[0].sps.vui.sar_height;
                            }
                            else
                                aspect_ratio_idc = 3;

                            if (fi[0].sps.vui.aspect_ratio_info_present_flag)
                            {
                                // Each video_format allows only certain SAR indices. Any other
                                // index gets 3, is marked incorrect and is logged. Format codes
                                // with no case here, such as 8, keep the value set just above.
                                switch (video_format)
                                {
                                    case 1:
                                    case 3:
                                        switch (fi[0].sps.vui.aspect_ratio_idc)
                                        {
                                            case 3:
                                                {
                                                    aspect_ratio_idc = 2;
                                                    break;
                                                }
                                            case 5:
                                                {
                                                    aspect_ratio_idc = 3;
                                                    break;
                                                }
                                            default:
                                                {
                                                    aspect_ratio_idc = 3;
                                                    aspect_ratio_correct = false;
                                                    ErrorList.Add(new IndefiniteValueForFieldLogItem(pm.AVCOptions.IndefiniteValueForField.aspect_ration, StringDecoder.Get(102906), AspectRatioText(aspect_ratio_idc), 1,
                                                        new NameValue(StringDecoder.Get(820), VideoFormatText(video_format)),
                                                        new NameValue(StringDecoder.Get(102936), fi[0].sps.vui.aspect_ratio_idc)));
                                                    break;
                                                }
                                        }
                                        break;
                                    case 2:
                                    case 7:
                                        switch (fi[0].sps.vui.aspect_ratio_idc)
                                        {
                                            case 2:
                                                {
                                                    aspect_ratio_idc = 2;
                                                    break;
                                                }
                                            case 4:
                                                {
                                                    aspect_ratio_idc = 3;
                                                    break;
                                                }
                                            default:
                                                {
                                                    aspect_ratio_idc = 3;
                                                    aspect_ratio_correct = false;
                                                    ErrorList.Add(new IndefiniteValueForFieldLogItem(pm.AVCOptions.IndefiniteValueForField.aspect_ration, StringDecoder.Get(102906), AspectRatioText(aspect_ratio_idc), 1,
                                                        new NameValue(StringDecoder.Get(820), VideoFormatText(video_format)),
                                                        new NameValue(StringDecoder.Get(102936), fi[0].sps.vui.aspect_ratio_idc)));
                                                    break;
                                                }
                                        }
                                        break;
                                    case 5:
                                        if (fi[0].sps.vui.aspect_ratio_idc == 1)
                                        {
                                            aspect_ratio_idc = 3;
                                        }
                                        else
                                        {
                                            aspect_ratio_idc = 3;
                                            aspect_ratio_correct = false;
                                            ErrorList.Add(new IndefiniteValueForFieldLogItem(pm.AVCOptions.IndefiniteValueForField.aspect_ration, StringDecoder.Get(102906), AspectRatioText(aspect_ratio_idc), 1,
                                                new NameValue(StringDecoder.Get(820), VideoFormatText(video_format)),
                                                new NameValue(StringDecoder.Get(102936), fi[0].sps.vui.aspect_ratio_idc)));
                                        }
                                        break;
                                    case 4:
                                    case 6:
                                        // For formats 4 and 6, a 1920-wide picture needs SAR index
                                        // 1. Other widths must use 14 or 255.
                                        if (video_width == 1920)
                                        {
                                            if (fi[0].sps.vui.aspect_ratio_idc == 1)
                                            {
                                                aspect_ratio_idc = 3;
                                            }
                                            else
                                            {
                                                aspect_ratio_idc = 3;
                                                aspect_ratio_correct = false;
                                                ErrorList.Add(new IndefiniteValueForFieldLogItem(pm.AVCOptions.IndefiniteValueForField.aspect_ration, StringDecoder.Get(848), AspectRatioText(aspect_ratio_idc), 1,
                                                    new NameValue(StringDecoder.Get(820), VideoFormatText(video_format)),
                                                    new NameValue(StringDecoder.Get(102936), fi[0].sps.vui.aspect_ratio_idc)));
                                            }
                                        }
                                        else
                                        {
                                            if (fi[0].sps.vui.aspect_ratio_idc == 14 || fi[0].sps.vui.aspect_ratio_idc == 255)
                                            {
                                                aspect_ratio_idc = 3;
                                            }
                                            else
                                            {
                                                aspect_ratio_idc = 3;
                                                aspect_ratio_correct = false;
                                                ErrorList.Add(new IndefiniteValueForFieldLogItem(pm.AVCOptions.IndefiniteValueForField.aspect_ration, StringDecoder.Get(848), AspectRatioText(aspect_ratio_idc), 1,
                                                    new NameValue(StringDecoder.Get(820), VideoFormatText(video_format)),
                                                    new NameValue(StringDecoder.Get(102936), fi[0].sps.vui.aspect_ratio_idc)));
                                            }
                                        }
                                        break;
                                }
                            }
                            else
                            {
                                // With no aspect info, the picture itself must be 16:9. For
                                // example, 1920/1080 gives 1.7777778f, which matches, and
                                // 1440/1080 gives 1.3333334f, which is logged as missing. A zero
                                // size is logged here as well.
                                if (video_width == 0 || video_height == 0)
                                {
                                    ErrorList.Add(new AspectRatioMissingLogItem(false, gop_index));
                                    aspect_ratio_idc = 3;
                                    aspect_ratio_correct = false;
                                }
                                if ((float)video_width / video_height == 1.777777777777777777777777778f)
                                {
                                    aspect_ratio_idc = 3;
                                }
                                else
                                {
                                    ErrorList.Add(new AspectRatioMissingLogItem(false, gop_index));
                                    aspect_ratio_idc = 3;
                                    aspect_ratio_correct = false;
                                }
                            }
                            if (fi[0].sps.profile_tier_level_data != null)
                            {
                                max_bit_rate = fi[0].sps.profile_tier_level_data.max_bit_rate;
                                CpbSize = fi[0].sps.profile_tier_level_data.cpb_size;
                                max_MB_Processing_rate = fi[0].sps.profile_tier_level_data.max_luma_sample_rate;
                            }
                            // Fills the four HRD field lengths from the SPS.
                            fi[0].sps.GetHrdDelayLengths(out initial_cpb_removal_delay_length_minus1, out cpb_removal_delay_length_minus1, out dpb_output_delay_length_minus1, out time_offset_length);
                            first_sequence_segment = true;
                        }

                        filesize = 0;

                        // After a closed GOP, the next Spi value (doubled) is added to pts_diff,
                        // minus the PTS step from the previous GOP's last frame to this GOP's
                        // first frame. For example, an Spi value 3000 and a step of 4000 add 2000.
                        // If Spi has no values left, parsing stops with an exception.
                        if (prev_gop_closed)
                        {
                            if (Spi.Finish)
                            {
                                throw new Exception(string.Format(StringDecoder.Get(103744), Spi.Count));
                            }
                            pts_diff += 2 * Spi.GetCurrentAndJumpToNext() - (fi[0].pts - prev_pts);
                        }

                        current_sps = null;

                        // Neighbour slice types are reset for each GOP. The first frame sees a
                        // previous type 0. The last frame keeps the next type set on the iteration
                        // before, which is its own slice type, or 0 in a one-frame GOP.
                        prev_sub_gop_type = 0;
                        next_sub_gop_type = 0;
                        type_of_sub_gop = 1;

                        for (int i = 0; i < fi.Length; i++)
                        {
                            frame_info current = fi[i];

                            if (i != fi.Length - 1)
                                next_sub_gop_type = fi[i + 1].lastVclUnit.slice_type;

                            if (i != 0)
                                prev_sub_gop_type = fi[i - 1].lastVclUnit.slice_type;

                            // With the B-pyramid option, the DTS is rebuilt from the picture order
                            // count as (POC + 1) × frame duration. For example, POC 3 with
                            // duration 1000 gives 4000. Before the first key frame has supplied an
                            // SPS, Last is instead worked back from the existing DTS by the
                            // inverse formula.
                            if (pm.HEVCOptions.ShiftDTSForBPyramides)
                            {
                                if (current.key_frame)
                                    current_sps = current.sps;

                                if (current_sps != null)
                                {
                                    bPyrDetection.Last = CalculatePoc(current, (int)(current_sps.log2_max_pic_order_cnt_lsb_minus4 + 4));
                                    current.dts = bPyrDetection.Last * current.FrameDuration() + current.FrameDuration();
                                }
                                else
                                    bPyrDetection.Last = current.dts / current.FrameDuration() - 1;
                            }

                            // Each of these warnings is added only once while its type is still in
                            // the current ErrorList. After the list is swapped at a progress
                            // report, it can appear again.
                            if (current.pic_type_not_same && !ErrorList.IsInList(typeof(PicTypeNotSameLogItem)))
                                ErrorList.Add(new PicTypeNotSameLogItem(false, gop_index));

                            if (current.aud_missing && !ErrorList.IsInList(typeof(AUDUnitMissingLogItem)))
                                ErrorList.Add(new AUDUnitMissingLogItem(false, gop_index));

                            if (current.open_gop && !ErrorList.IsInList(typeof(OpenGOPLogItem)))
                                ErrorList.Add(new OpenGOPLogItem(false, gop_index));

                            if (rate == 0 && !ErrorList.IsInList(typeof(FrameRateMissingLogItem)))
                            {
                                rate = 23.976f;
                                ErrorList.Add(new FrameRateMissingLogItem(false, gop_index));
                            }

                            // max_time_offset keeps the largest time offset of any frame. Any
                            // offset above 3.0 clears correct_mpeg4_mux.
                            if (current.time_offset > max_time_offset)
                                max_time_offset = current.time_offset;
                            if (current.time_offset > 3.0)
                                correct_mpeg4_mux = false;

                            // frameRateUnits equals 1 here only when it was forced to 1 above.
                            // With frameRateTicks also 0, fixed default values are used.
                            if (frameRateTicks == 0 && frameRateUnits == 1)
                            {
                                frameRateTicks = 24000000000;
                                frameRateUnits = 12787213;
                            }

                            GOP_was_first_time = false;

                            // Once a shift has been applied, pts_shift (max_diff + 1) is passed to
                            // GetDtsLimit; before that, 1 is passed.
                            // number_of_sequence_in_current_segment is reset to 0 for each GOP and
                            // is not changed in this method.
                            if (pts_shift > 0)
                                pts = GetDtsLimit(current.pts + number_of_sequence_in_current_segment + pts_diff, (long)pts_shift);
                            else
                                pts = GetDtsLimit(current.pts + number_of_sequence_in_current_segment + pts_diff, 1);

                            // After the loop, prev_pts holds the last frame's PTS, which the
                            // pts_diff step of the next closed GOP uses.
                            prev_pts = current.pts;
                            dts = GetDtsLimit(current.dts + pts_diff);

                            // The array grows by one element per frame, up to 5000 frames. The
                            // in-place rewrite can only reach frames held here.
                            if (HEVC_Frame_Info_curr_PTS.Length < 5000)
                            {
                                Array.Resize(ref HEVC_Frame_Info_curr_PTS, HEVC_Frame_Info_curr_PTS.Length + 1);
                                HEVC_Frame_Info_curr_PTS[HEVC_Frame_Info_curr_PTS.Length - 1] = pts;
                            }

                            // filesize is reset for each GOP and adds up the frame sizes in it.
                            filesize += current.size;

                            type_of_sub_gop = DeriveFlag(current.lastVclUnit.slice_type, prev_sub_gop_type, next_sub_gop_type);

                            // Frames whose DTS differs from their PTS are always typed 1, whatever
                            // DeriveFlag returned.
                            if (dts != pts)
                                type_of_sub_gop = 1;

                            // From here on, only fout.Write calls on a stream that moves forward
                            // give the record layout that the rewrite's 25-byte stride relies on.
                            if (fout != null)
                            {
                                // The FIFO is created once, sized by the rounded frame rate (for
                                // example, 24 for 23.976). BitRate holds the largest Size()
                                // seen over the run.
                                if (frames_buffer == null)
                                    frames_buffer = new FramesFIFO((int)Math.Round(rate));

                                frames_buffer.Add((ulong)current.size);
                                var frames_size = frames_buffer.Size();
                                if (frames_size > BitRate)
                                    BitRate = frames_size;

                                // An open-GOP frame with slice_type 0 is promoted to a key frame.
                                // This counts as an extra GOP and marks the stream as not all
                                // closed.
                                if (current.open_gop && current.lastVclUnit.slice_type == 0)
                                {
                                    current.key_frame = true;
                                    gopCounter++;
                                    GOP_closed_gop = false;
                                }

                                // The flag byte holds the key-frame bit in bit 4 and the sub-GOP
                                // type in the low bits. For example, a key frame of type 1 gives
                                // 0x11.
                                fout.Write((byte)(((current.key_frame ? 1 : 0) << 4) | type_of_sub_gop));
                                // Size, PTS and DTS are each written as one high byte (bits 32–39)
                                // followed by the low 32 bits. For example, a size of
                                // 5,000,000,000 is written as 1 and then 705,032,704.
                                fout.Write((byte)(current.size >> 32));
                                fout.Write((UInt32)current.size);

                                // Negative offsets are written as 0.
                                if (current.offset < 0)
                                    current.offset = 0;

                                fout.Write(current.offset);
                                fout.Write((byte)(pts >> 32));
                                fout.Write((UInt32)pts);
                                fout.Write((byte)(dts >> 32));
                                fout.Write((UInt32)dts);
                                fout.Write((byte)0);
                            }

                            if (fmc != null)
                            {
                                // real_pts inverts the DTS formula above and gives the frame's
                                // position in display order; with duration 1000, DTS 4000 gives 3.
                                long real_pts = current.dts / current.FrameDuration() - 1;

                                fmc.WriteLine((current.sps != null ? StringDecoder.Get(103976) : StringDecoder.Get(103968)) + type_of_sub_gop + StringDecoder.Get(3008) + current.size.ToString().PadLeft(13) + StringDecoder.Get(3008) + current.offset.ToString().PadLeft(20) + StringDecoder.Get(3008) + pts.ToString().PadLeft(13) + StringDecoder.Get(85580) + pts.ToString(StringDecoder.Get(85592)) + StringDecoder.Get(85602) + dts.ToString().PadLeft(12) + StringDecoder.Get(85580) + dts.ToString(StringDecoder.Get(85592)) + StringDecoder.Get(85612) + (current.closed_gop ? StringDecoder.Get(4206) : StringDecoder.Get(404)));

                                // The dump gets one token per frame, whose prefix depends on
                                // slice_type 0, 1 or 2, followed by real_pts. A blank line is
                                // written after each GOP.
                                string add_type = StringDecoder.Get(104282) + real_pts.ToString() + StringDecoder.Get(104290);
                                if (current.lastVclUnit.slice_type == 1)
                                    add_type = StringDecoder.Get(104298) + real_pts.ToString() + StringDecoder.Get(104290);
                                if (current.lastVclUnit.slice_type == 2)
                                    add_type = StringDecoder.Get(104306) + real_pts.ToString() + StringDecoder.Get(104290);

                                sw_dump.Write(add_type);

                                // GopStats copies the text line's fields so the listing can be
                                // written again with shifted PTS values. It is filled only until
                                // the shift is applied, so that its indexes match
                                // HEVC_Frame_Info_curr_PTS.
                                if (!pts_shift_written && pm.HEVCOptions.ShiftDTSForBPyramides)
                                {
                                    Array.Resize(ref GopStats, GopStats.Length + 1);
                                    GopStats[GopStats.Length - 1].has_sps = current.sps != null;
                                    GopStats[GopStats.Length - 1].slice_type = current.lastVclUnit.slice_type;
                                    GopStats[GopStats.Length - 1].sub_gop_type = type_of_sub_gop;
                                    GopStats[GopStats.Length - 1].size = current.size;
                                    GopStats[GopStats.Length - 1].offset = current.offset;
                                    GopStats[GopStats.Length - 1].pts = pts;
                                    GopStats[GopStats.Length - 1].dts = dts;
                                    GopStats[GopStats.Length - 1].closed_gop = current.closed_gop;
                                }
                            }

                            if (fout != null && pm.HEVCOptions.ShiftDTSForBPyramides)
                            {
                                // Start counts frames in decode order and Last is the current
                                // frame's display position. Their difference, capped at 3, is how
                                // far display order trails decode order. For example, Start 5 and
                                // Last 3 give 2.
                                long max_diff = bPyrDetection.Start - bPyrDetection.Last;

                                if (max_diff > 3)
                                    max_diff = 3;

                                // The shift is applied only when the depth exceeds what is already
                                // recorded in bPyrDetection.Level, and only once.
                                if (max_diff > bPyrDetection.Level && !pts_shift_written)
                                {
                                    // The text listing is rewound to its start, and each earlier
                                    // line is written again with the shifted PTS.
                                    if (fmc != null)
                                    {
                                        fmc.Flush();
                                        fmc.BaseStream.Position = 0;
                                        fmc.WriteLine(StringDecoder.Get(85620));
                                    }

                                    // The current position is saved so that writing can resume at
                                    // the end after jumping back through earlier records.
                                    var cur_pos = fout.BaseStream.Position;

                                    // Each step seeks to the PTS field of record j, at 21 + 25 ×
                                    // j, and overwrites its five bytes. The current frame's
                                    // record, already written, is rewritten as well.
                                    long fout_pos = 21;

                                    pts_shift = FramesToTicks((int)max_diff);

                                    for (long j = 0; j < HEVC_Frame_Info_curr_PTS.Length; j++)
                                    {
                                        UInt64 shifted_pts = HEVC_Frame_Info_curr_PTS[j] - pts_shift;
                                        fout.BaseStream.Position = fout_pos;
                                        fout.Write((Byte)(shifted_pts >> 32));
                                        fout.Write((UInt32)shifted_pts);
                                        fout_pos += 25;

                                        if (fmc != null)
                                        {
                                            fmc.WriteLine((GopStats[j].has_sps ? StringDecoder.Get(103976) : StringDecoder.Get(103968)) + GopStats[j].sub_gop_type + StringDecoder.Get(3008) + GopStats[j].size.ToString().PadLeft(13) + StringDecoder.Get(3008) + GopStats[j].offset.ToString().PadLeft(20) + StringDecoder.Get(3008) + shifted_pts.ToString().PadLeft(13) + StringDecoder.Get(85580) + shifted_pts.ToString(StringDecoder.Get(85592)) + StringDecoder.Get(85602) + GopStats[j].dts.ToString().PadLeft(12) + StringDecoder.Get(85580) + GopStats[j].dts.ToString(StringDecoder.Get(85592)) + StringDecoder.Get(85612) + (GopStats[j].closed_gop ? StringDecoder.Get(4206) : StringDecoder.Get(404)));
                                        }
                                    }

                                    fout.BaseStream.Position = cur_pos;
                                    // From here on, GetDtsLimit gets max_diff + 1 for new
                                    // frames. pts_shift_written makes the rewrite happen at most
                                    // once per run.
                                    pts_shift = (UInt64)max_diff + 1;
                                    pts_shift_written = true;
                                }
                            }

                            // Start advances once for every frame, whether or not the option is
                            // on.
                            bPyrDetection.Start++;
                        }

                        if (fmc != null)
                            sw_dump.WriteLine("");

                        pts = GetDtsLimit(fi[0].pts + pts_diff);
                        dts = GetDtsLimit(fi[0].dts + pts_diff);

                        // A closed GOP triggers the Spi step at the start of the next GOP, but
                        // only when a SpiReader was given.
                        prev_gop_closed = Spi != null && fi[fi.Length - 1].closed_gop;

                        // The callback gets the read position in MiB, for example 52,428,800 bytes
                        // as 50, together with the errors gathered so far. A new list then
                        // replaces ErrorList, so each report carries only new entries. A cancel
                        // returns at once, and fs is still closed by the finally block.
                        if (OnProgress != null)
                        {
                            bool cancel;
                            OnProgress((int)(fs.Position >> 20), out cancel, ErrorList);
                            ErrorList = new ErrorWarningList();
                            if (cancel)
                                return;
                        }

                        // Lets the Windows Forms message loop run, so the UI stays responsive
                        // during the long parse.
                        Application.DoEvents();
                        gop_index++;
                    }
                    while (more_data);

                    // fi now holds the last GOP. The frame with the largest DTS is found, the
                    // first one if several share it, and the stream's end time is that DTS plus
                    // the frame's duration.
                    last_frame_index = 0;
                    max_dts = fi[0].dts;

                    for (int i = 0; i < fi.Length; i++)
                    {
                        if (fi[i].dts > max_dts)
                        {
                            last_frame_index = i;
                            max_dts = fi[i].dts;
                        }
                    }

                    // Adds one to the count when the last GOP ends open. The total is shown in the
                    // error raised below if Spi still has values left.
                    if (!fi[fi.Length - 1].closed_gop)
                        number_of_gop_with_closed_gop++;

                    // Every Spi value must have been used by the end. The end DTS also includes
                    // pts_diff only when Spi is present.
                    if (Spi != null)
                    {
                        if (!Spi.Finish)
                        {
                            throw new Exception(string.Format(StringDecoder.Get(104008), Spi.Count, number_of_gop_with_closed_gop));
                        }
                        dts = GetDtsLimit(fi[last_frame_index].dts + fi[last_frame_index].FrameDuration() + pts_diff);
                    }
                    else
                        dts = GetDtsLimit(fi[last_frame_index].dts + fi[last_frame_index].FrameDuration());

                    // dts less 131070, times 1000/9, gives the TimeSpan tick count.
                    FrameDuration = new TimeSpan((long)((dts - 131070) * 1000) / 9);

                    All_sequences_closed_gop = fi[fi.Length - 1].closed_gop;

                    // The end record uses the same 25-byte layout as the frame records. Its flag
                    // byte is 32 (2 in the high nibble), and only its DTS field holds data.
                    if (fout != null)
                    {
                        fout.Write((byte)32);
                        fout.Write((byte)0);
                        fout.Write((UInt32)0);
                        fout.Write((UInt64)0);
                        fout.Write((byte)0);
                        fout.Write((UInt32)0);
                        fout.Write((byte)(dts >> 32));
                        fout.Write((UInt32)dts);
                        fout.Write((byte)0);
                    }

                    if (fmc != null)
                    {
                        fmc.WriteLine(StringDecoder.Get(101684) + 0.ToString().PadLeft(13) + StringDecoder.Get(3008) + 0.ToString().PadLeft(20) + StringDecoder.Get(3008) + 0.ToString().PadLeft(13) + StringDecoder.Get(85580) + 0.ToString(StringDecoder.Get(85592)) + StringDecoder.Get(85602) + dts.ToString().PadLeft(13) + StringDecoder.Get(85580) + dts.ToString(StringDecoder.Get(85592)) + StringDecoder.Get(101674));
                    }

                    // The dump is closed only on normal completion here and in the general
                    // exception handler.
                    if (fmc != null)
                    {
                        sw_dump.Close();
                        f_dump.Close();
                    }
                }
                catch (UeofException ex)
                {
                    ErrorList.Add(new ExceptionLogItem(false, ex));
                }
                catch (System.Exception ex)
                {
                    ErrorList.Add(new ExceptionLogItem(true, ex));
                    ErrorList.Add(new ExceptionLogItem(false, ex));

                    if (fmc != null)
                    {
                        sw_dump.Close();
                        f_dump.Close();
                    }
                    Invalid = true;
                }
                finally
                {
                    fs.Close();
                }

                // The final report sends position 0 together with any errors logged since the last
                // report.
                if (OnProgress != null)
                {
                    bool cancel;
                    OnProgress(0, out cancel, ErrorList);
                    ErrorList = new ErrorWarningList();
                    if (cancel)
                        return;
                }
                Application.DoEvents();
            }
        }

        #endregion
    }
}
