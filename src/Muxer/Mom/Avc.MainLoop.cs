/*
 * Scans an AVC stream group by group, writing an index record for each frame and logging
 * conformance problems. Run pulls frame groups from GOPsMaker. The first group fixes format, size,
 * frame rate, aspect, profile and rate limits from its SPS and VUI, and each later group is
 * checked against the one before it. Each frame gets a DTS and PTS, moved by an offset that an
 * optional SpiReader changes after closed groups, and becomes a 25-byte record plus optional text
 * rows. Reordering deeper than expected triggers a one-time in-place rewrite of earlier DTS
 * values. An end record, Length and a hand-off of Errors to OnProgress finish the run.
 */
using System;
using System.IO;
using Muxer.Utils;

namespace Muxer.Mom
{
    public partial class Avc : MediaFile
    {
        private partial class video_sequence
        {
            // Stream facts the main loop keeps between groups.
            public long gop_count, frame_count;
            /// <summary>
            /// max_frames_in_gop is the largest group length seen so far, counted in frames.
            /// video_width and video_height are the cropped picture size, computed once from the
            /// first group's SPS. video_format and aspect_ratio hold the codes chosen by the
            /// switches in Run; every path through the format switch leaves video_format at one of
            /// 1 to 7.
            /// </summary>
            public int max_frames_in_gop, video_format, aspect_ratio, video_width, video_height;
            /// <summary>
            /// The *_correct flags and atuM4F698I start true and Run only ever clears them, so a
            /// single failed check leaves the flag false for the rest of the stream. progressive
            /// copies frame_mbs_only_flag from the first SPS. atuM4F698I is cleared only for the
            /// progressive 720-wide cases with heights of 30 and 36 map units.
            /// </summary>
            public bool video_format_detected, frame_mbs_only_flag, mb_adaptive_frame_field_flag, frame_cropping_flag, progressive, video_format_correct = true, atuM4F698I = true, frame_rate_correct = true, entropy_coding_mode_flag;
            public bool constraint_set0_flag, constraint_set1_flag, constraint_set2_flag, constraint_set3_flag, timing_info_present_flag, fixed_frame_rate_flag, colour_description_present_flag, last_gop_closed;
            /// <summary>
            /// Each flag is cleared by one check. bit_rate_correct is cleared when MaxBitrate is
            /// above 40,000,000 and cpb_size_correct when cpb_size is above 30,000,000.
            /// gop_length_correct is cleared by the per-group length table, and b_frames_correct
            /// when any frame's Fov_fix is above 3.
            /// </summary>
            public bool bit_rate_correct = true, cpb_size_correct = true, aspect_ratio_correct = true, gop_length_correct = true, b_frames_correct = true;
            /// <summary>
            /// The chroma and crop fields are copied from the first SPS and feed the width and
            /// height arithmetic. cpb_size comes from Get_cpb_size. dts_shift stays 0 until the
            /// one-time rewrite sets it to FramesToClock(2); from then on a nonzero value sends
            /// every later frame down the shifted DTS branch.
            /// </summary>
            public ulong chroma_format_idc, pic_width_in_mbs_minus1, pic_height_in_map_units_minus1, frame_crop_left_offset, frame_crop_right_offset, frame_crop_top_offset, frame_crop_bottom_offset, cpb_size, dts_shift;
            /// <summary>
            /// Holds the converted DTS of at most the first 5000 frames, grown one slot per frame.
            /// The in-place rewrite walks only this array, so it can reach only the records of
            /// those frames.
            /// </summary>
            public ulong[] frame_dts = new ulong[0];
            /// <summary>
            /// Copied from the first SPS's VUI when a VUI object exists. Run itself computes timing
            /// from the local VUI values rather than from these fields.
            /// </summary>
            public uint num_units_in_tick, time_scale;
            public byte pic_struct, transfer_characteristics, bit_rate_scale, cpb_size_scale;
            /// <summary>
            /// Set only when the first SPS has aspect_ratio_info_present_flag. Otherwise they keep
            /// their default of 0.
            /// </summary>
            public ushort sar_width, sar_height;
            /// <summary>
            /// The running maximum of Fov_fix across every frame of every group. It is this
            /// maximum, not the current frame's value, that goes into the B-frame log item.
            /// </summary>
            public double max_b_frame_run;

            /// <summary>
            /// The attribute tells the JIT never to inline Run into its caller.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public void Run(BufferedStream stream, BinaryWriter momWriter, StreamWriter logWriter, Options options, string name, SpiReader spiReader)
            {
                FileStream dtsLogStream = null;
                StreamWriter dtsLogWriter = null;
                // The DTS log file exists only when a text log is requested. FileMode.Create
                // truncates an earlier file of the same name, and FileShare.Read lets other
                // readers open it while it is being written. The writer sits on a 64 KiB
                // BufferedStream.
                if (logWriter != null)
                {
                    dtsLogStream = new FileStream(OutMomSuffix + "MUXER_DTS_LOG_FILENAME", FileMode.Create, FileAccess.Write, FileShare.Read);
                    dtsLogWriter = new StreamWriter(new BufferedStream(dtsLogStream, 65536));
                    dtsLogWriter.WriteLine("MUXER_DTS_LOG_HEADER");
                }

                // A zero-based group counter. Every log item for a later group passes gopIndex +
                // 1, the one-based group number, while items raised in the detection block pass a
                // literal 1.
                long gopIndex = 0L;
                ulong dts;
                ulong pts;
                // GOPsMaker reads groups from stream. The try below covers everything from the
                // first MakeGOPs call onward, including the final end record.
                GOPsMaker gopsMaker = new GOPsMaker(stream);
                try
                {
                    bool hasMoreGops;
                    frame_info[] frames;
                    // These locals hold the previous group's values and are refreshed at the end
                    // of every pass, so the later checks compare consecutive groups rather than
                    // each group with the first. For example, profiles A, B, B log one item, at
                    // group 2; profiles A, B, A log items at groups 2 and 3. Their zero starting
                    // values are never compared, because the first pass takes the detection
                    // branch.
                    byte profileIdc = 0;
                    byte levelIdc = 0;
                    ulong picWidth = 0uL;
                    ulong picHeight = 0uL;
                    byte aspectRatioIdc = 0;
                    int frameRateNumerator = 0;
                    int frameRateDenominator = 0;
                    ulong bitRate = 0uL;
                    ulong cpbSize = 0uL;
                    bool frameMbsOnlyFlag = false;
                    bool entropyCodingModeFlag = false;
                    // spiJumpPending is set at the end of a pass when spiReader exists and the
                    // group ended closed, and it is consumed at the start of the next group.
                    // lastDecodeTime keeps the raw Dts of the last frame processed. timeOffset is
                    // the running offset added to every raw DTS and PTS before conversion.
                    bool spiJumpPending = false;
                    long lastDecodeTime = 0L;
                    long timeOffset = 0L;
                    // Counts groups whose last frame is closed_gop, plus one more after the loop
                    // if the final group is not closed. It is used only in the message of the
                    // leftover-SPI exception.
                    int markedGopCount = 0;
                    // The do-while calls MakeGOPs at least once and stops after processing the
                    // group for which hasMoreGops came back false. Every use of frames[0] and
                    // frames[frames.Length - 1] assumes a non-empty group. An empty array would
                    // throw IndexOutOfRangeException, which the general catch logs.
                    do
                    {
                        frames = gopsMaker.MakeGOPs(out hasMoreGops);
                        gop_count++;
                        // Whether a group counts as closed is decided only by its last frame's
                        // closed_gop flag.
                        if (frames[frames.Length - 1].closed_gop)
                        {
                            markedGopCount++;
                        }

                        frame_count += frames.Length;
                        if (frames.Length > max_frames_in_gop)
                        {
                            max_frames_in_gop = frames.Length;
                        }

                        // The detection block runs for the first group only; video_format_detected
                        // is set true at its end. Everything it stores becomes the stream-wide
                        // reference for the later checks.
                        if (!video_format_detected)
                        {
                            chroma_format_idc = frames[0].Sps.chroma_format_idc;
                            pic_width_in_mbs_minus1 = frames[0].Sps.pic_width_in_mbs_minus1;
                            pic_height_in_map_units_minus1 = frames[0].Sps.pic_height_in_map_units_minus1;
                            frame_mbs_only_flag = frames[0].Sps.frame_mbs_only_flag;
                            mb_adaptive_frame_field_flag = frames[0].Sps.mb_adaptive_frame_field_flag;
                            pic_struct = frames[0].pic_struct;
                            frame_cropping_flag = frames[0].Sps.frame_cropping_flag;
                            frame_crop_left_offset = frames[0].Sps.frame_crop_left_offset;
                            frame_crop_right_offset = frames[0].Sps.frame_crop_right_offset;
                            frame_crop_top_offset = frames[0].Sps.frame_crop_top_offset;
                            frame_crop_bottom_offset = frames[0].Sps.frame_crop_bottom_offset;
                            // Without VUI or timing info, neither the time scale nor the frame
                            // rate can be computed. The item is logged and NotExistValueException
                            // ends the run through the catch blocks below. A clear
                            // fixed_frame_rate_flag or a set gaps_in_frame_num_value_allowed_flag
                            // only logs an item, and detection goes on.
                            if (!frames[0].Sps.vui_parameters_present_flag)
                            {
                                Errors.Add(new FieldNotPresentButNeedForCalculateLogItem("fixed_frame_rate_flag"));
                                throw new NotExistValueException("fixed_frame_rate_flag");
                            }

                            if (!frames[0].Sps.vui.timing_info_present_flag)
                            {
                                Errors.Add(new FieldNotPresentButNeedForCalculateLogItem("num_units_in_tick"));
                                throw new NotExistValueException("num_units_in_tick");
                            }

                            if (!frames[0].Sps.vui.fixed_frame_rate_flag)
                            {
                                Errors.Add(new FieldValueNotCoincideWithSpecificationLogItem(options.AVCOptions.FieldValueNotCoincideWithSpecification.fixed_frame_rate_flag, "fixed_frame_rate_flag", 0, 1));
                            }

                            if (frames[0].Sps.gaps_in_frame_num_value_allowed_flag)
                            {
                                Errors.Add(new FieldValueNotCoincideWithSpecificationLogItem(options.AVCOptions.FieldValueNotCoincideWithSpecification.gaps_in_frame_num_value_allowed_flag, "gaps_in_frame_num_value_allowed_flag", 1, 0));
                            }

                            // The low_delay_hrd_flag item is raised from the pair of conditions
                            // tested here: NAL HRD parameters are present and
                            // fixed_frame_rate_flag is clear.
                            if (frames[0].Sps.vui.nal_hrd_parameters_present_flag && !frames[0].Sps.vui.fixed_frame_rate_flag)
                            {
                                Errors.Add(new FieldValueNotCoincideWithSpecificationLogItem(options.AVCOptions.FieldValueNotCoincideWithSpecification.low_delay_hrd_flag, "low_delay_hrd_flag", 0, 1));
                            }

                            // These are set once from the first group, before any frame timestamp
                            // below is converted. With num_units_in_tick 1001 and time_scale
                            // 60000, the numerator is 90,090,000 and the denominator 60000.
                            // FirstTimestamp and FramesNumber come from the first frame of that
                            // group.
                            TimeScaleNumerator = (long)frames[0].Sps.vui.num_units_in_tick * 90000L;
                            TimeScaleDenominator = frames[0].Sps.vui.time_scale;
                            FirstTimestamp = frames[0].Pts;
                            FramesNumber = frames[0].GetTimeCode();
                            progressive = frames[0].Sps.frame_mbs_only_flag;
                            // Picks the format code from the width in macroblocks minus 1 first,
                            // then from the height in map units minus 1 and progressive. Each
                            // known pair picks a code. A mismatched interlacing or an unknown size
                            // still gets a code but clears video_format_correct and logs an
                            // IndefiniteValueForField item. Width case 44 is (44 + 1) × 16 = 720
                            // pixels.
                            switch (frames[0].Sps.pic_width_in_mbs_minus1)
                            {
                                case 44uL:
                                    switch (frames[0].Sps.pic_height_in_map_units_minus1)
                                    {
                                        // Height 14 is 15 map units × 16, doubled for interlaced
                                        // coding, which gives 480 lines. Code 1 expects
                                        // interlaced, so a progressive stream of this size still
                                        // gets code 1 but is flagged.
                                        case 14uL:
                                            if (!progressive)
                                            {
                                                video_format = 1;
                                                break;
                                            }

                                            video_format = 1;
                                            video_format_correct = false;
                                            Errors.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.video_format, "video_format", MediaFile.VideoFormatText(video_format), 1, new NameValue("mb_width", frames[0].Sps.pic_width_in_mbs_minus1), new NameValue("mb_height", frames[0].Sps.pic_height_in_map_units_minus1), new NameValue("interlacing", progressive)));
                                            break;
                                        // Height 17 is 18 × 16 × 2 = 576 interlaced lines, which
                                        // gives code 2; a progressive stream of this size is
                                        // flagged.
                                        case 17uL:
                                            if (!progressive)
                                            {
                                                video_format = 2;
                                                break;
                                            }

                                            video_format = 2;
                                            video_format_correct = false;
                                            Errors.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.video_format, "video_format", MediaFile.VideoFormatText(video_format), 1, new NameValue("mb_width", frames[0].Sps.pic_width_in_mbs_minus1), new NameValue("mb_height", frames[0].Sps.pic_height_in_map_units_minus1), new NameValue("interlacing", progressive)));
                                            break;
                                        // Height 29 is 30 × 16 = 480 progressive lines, which
                                        // gives code 3. This is one of the two matches that also
                                        // clear atuM4F698I; an interlaced stream is flagged
                                        // instead.
                                        case 29uL:
                                            if (progressive)
                                            {
                                                video_format = 3;
                                                atuM4F698I = false;
                                                break;
                                            }

                                            video_format = 3;
                                            video_format_correct = false;
                                            Errors.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.video_format, "video_format", MediaFile.VideoFormatText(video_format), 1, new NameValue("mb_width", frames[0].Sps.pic_width_in_mbs_minus1), new NameValue("mb_height", frames[0].Sps.pic_height_in_map_units_minus1), new NameValue("interlacing", progressive)));
                                            break;
                                        // Height 35 is 36 × 16 = 576 progressive lines, which
                                        // gives code 7 and also clears atuM4F698I; an interlaced
                                        // stream is flagged.
                                        case 35uL:
                                            if (progressive)
                                            {
                                                video_format = 7;
                                                atuM4F698I = false;
                                                break;
                                            }

                                            video_format = 7;
                                            video_format_correct = false;
                                            Errors.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.video_format, "video_format", MediaFile.VideoFormatText(video_format), 1, new NameValue("mb_width", frames[0].Sps.pic_width_in_mbs_minus1), new NameValue("mb_height", frames[0].Sps.pic_height_in_map_units_minus1), new NameValue("interlacing", progressive)));
                                            break;
                                        // Any other height at 720 pixels wide falls back to code 3
                                        // when progressive and to code 1 otherwise, and is always
                                        // flagged.
                                        default:
                                            if (progressive)
                                            {
                                                video_format = 3;
                                            }
                                            else
                                            {
                                                video_format = 1;
                                            }

                                            video_format_correct = false;
                                            Errors.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.video_format, "video_format", MediaFile.VideoFormatText(video_format), 1, new NameValue("mb_width", frames[0].Sps.pic_width_in_mbs_minus1), new NameValue("mb_height", frames[0].Sps.pic_height_in_map_units_minus1), new NameValue("interlacing", progressive)));
                                            break;
                                    }

                                    break;
                                // Width 79 is 80 × 16 = 1280 pixels. Only height 44 (45 × 16 = 720
                                // lines) when progressive is accepted; every other combination
                                // still gets code 5 but is flagged.
                                case 79uL:
                                    if (frames[0].Sps.pic_height_in_map_units_minus1 == 44uL && progressive)
                                    {
                                        video_format = 5;
                                        break;
                                    }

                                    video_format = 5;
                                    video_format_correct = false;
                                    Errors.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.video_format, "video_format", MediaFile.VideoFormatText(video_format), 1, new NameValue("mb_width", frames[0].Sps.pic_width_in_mbs_minus1), new NameValue("mb_height", frames[0].Sps.pic_height_in_map_units_minus1), new NameValue("interlacing", progressive)));
                                    break;
                                // Widths 89 (1440 pixels) and 119 (1920 pixels) share one height
                                // table. Height 33 is 34 × 16 × 2 = 1088 interlaced lines, which
                                // gives code 4. Height 67 is 68 × 16 = 1088 progressive lines,
                                // which gives code 6. Cropping later trims these coded heights.
                                case 89uL:
                                case 119uL:
                                    switch (frames[0].Sps.pic_height_in_map_units_minus1)
                                    {
                                        case 33uL:
                                            if (!progressive)
                                            {
                                                video_format = 4;
                                                break;
                                            }

                                            video_format = 4;
                                            video_format_correct = false;
                                            Errors.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.video_format, "video_format", MediaFile.VideoFormatText(video_format), 1, new NameValue("mb_width", frames[0].Sps.pic_width_in_mbs_minus1), new NameValue("mb_height", frames[0].Sps.pic_height_in_map_units_minus1), new NameValue("interlacing", progressive)));
                                            break;
                                        case 67uL:
                                            if (progressive)
                                            {
                                                video_format = 6;
                                                break;
                                            }

                                            video_format = 6;
                                            video_format_correct = false;
                                            Errors.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.video_format, "video_format", MediaFile.VideoFormatText(video_format), 1, new NameValue("mb_width", frames[0].Sps.pic_width_in_mbs_minus1), new NameValue("mb_height", frames[0].Sps.pic_height_in_map_units_minus1), new NameValue("interlacing", progressive)));
                                            break;
                                        default:
                                            if (progressive)
                                            {
                                                video_format = 6;
                                            }
                                            else
                                            {
                                                video_format = 4;
                                            }

                                            video_format_correct = false;
                                            Errors.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.video_format, "video_format", MediaFile.VideoFormatText(video_format), 1, new NameValue("mb_width", frames[0].Sps.pic_width_in_mbs_minus1), new NameValue("mb_height", frames[0].Sps.pic_height_in_map_units_minus1), new NameValue("interlacing", progressive)));
                                            break;
                                    }

                                    break;
                                // Width 239 is 240 × 16 = 3840 pixels. It uses the same table, and
                                // also accepts height 134, which is 135 × 16 = 2160 progressive
                                // lines, as code 6.
                                case 239uL:
                                    switch (frames[0].Sps.pic_height_in_map_units_minus1)
                                    {
                                        case 33uL:
                                            if (!progressive)
                                            {
                                                video_format = 4;
                                                break;
                                            }

                                            video_format = 4;
                                            video_format_correct = false;
                                            Errors.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.video_format, "video_format", MediaFile.VideoFormatText(video_format), 1, new NameValue("mb_width", frames[0].Sps.pic_width_in_mbs_minus1), new NameValue("mb_height", frames[0].Sps.pic_height_in_map_units_minus1), new NameValue("interlacing", progressive)));
                                            break;
                                        case 67uL:
                                        case 134uL:
                                            if (progressive)
                                            {
                                                video_format = 6;
                                                break;
                                            }

                                            video_format = 6;
                                            video_format_correct = false;
                                            Errors.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.video_format, "video_format", MediaFile.VideoFormatText(video_format), 1, new NameValue("mb_width", frames[0].Sps.pic_width_in_mbs_minus1), new NameValue("mb_height", frames[0].Sps.pic_height_in_map_units_minus1), new NameValue("interlacing", progressive)));
                                            break;
                                        default:
                                            if (progressive)
                                            {
                                                video_format = 6;
                                            }
                                            else
                                            {
                                                video_format = 4;
                                            }

                                            video_format_correct = false;
                                            Errors.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.video_format, "video_format", MediaFile.VideoFormatText(video_format), 1, new NameValue("mb_width", frames[0].Sps.pic_width_in_mbs_minus1), new NameValue("mb_height", frames[0].Sps.pic_height_in_map_units_minus1), new NameValue("interlacing", progressive)));
                                            break;
                                    }

                                    break;
                                // Every other width falls back to code 3 or code 1 by
                                // frame_mbs_only_flag and is flagged.
                                default:
                                    if (frames[0].Sps.frame_mbs_only_flag)
                                    {
                                        video_format = 3;
                                    }
                                    else
                                    {
                                        video_format = 1;
                                    }

                                    video_format_correct = false;
                                    Errors.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.video_format, "video_format", MediaFile.VideoFormatText(video_format), 1, new NameValue("mb_width", frames[0].Sps.pic_width_in_mbs_minus1), new NameValue("mb_height", frames[0].Sps.pic_height_in_map_units_minus1), new NameValue("interlacing", progressive)));
                                    break;
                            }

                            // Crop units follow the H.264 CropUnitX and CropUnitY rules.
                            // Monochrome (chroma_format_idc 0) uses 1 horizontally and 2 −
                            // frame_mbs_only_flag vertically. Otherwise X is 2 unless
                            // chroma_format_idc is 3, and Y is 2 only for chroma_format_idc 1,
                            // multiplied by 2 − frame_mbs_only_flag. A 4:2:0 interlaced stream
                            // therefore gets X = 2 and Y = 4.
                            int frameMbsOnly = frame_mbs_only_flag ? 1 : 0;
                            byte cropUnitX;
                            byte cropUnitY;
                            if (chroma_format_idc == 0uL)
                            {
                                cropUnitX = 1;
                                cropUnitY = (byte)(2 - frameMbsOnly);
                            }
                            else
                            {
                                cropUnitX = (byte)(chroma_format_idc == 3uL ? 1 : 2);
                                cropUnitY = (byte)((chroma_format_idc == 1uL ? 2 : 1) * (2 - frameMbsOnly));
                            }

                            // Worked 4:2:0 progressive example: width 119 with no horizontal crop
                            // gives 1920; height 67 gives 1088, and a bottom crop of 4 × unit 2 =
                            // 8 leaves 1080. For interlaced input, height 33 gives 2 × 34 × 16 =
                            // 1088, and a bottom crop of 2 × unit 4 leaves 1080.
                            video_width = (int)(pic_width_in_mbs_minus1 * 16uL + 16uL);
                            video_width -= (int)(frame_crop_left_offset + frame_crop_right_offset) * cropUnitX;
                            video_height = (2 - frameMbsOnly) * (int)(pic_height_in_map_units_minus1 * 16uL + 16uL);
                            video_height -= (int)(frame_crop_top_offset + frame_crop_bottom_offset) * cropUnitY;
                            // The frame rate is time_scale ÷ (2 × num_units_in_tick), computed in
                            // float. For example, 60000 ÷ 2002 ≈ 29.97 gives code 4, 50 ÷ 2 = 25
                            // gives code 3, and 48000 ÷ 2002 ≈ 23.976 gives code 1. Each band is
                            // about ±0.001 wide. A num_units_in_tick of 0 makes a float infinity
                            // or NaN, which matches no band and lands in the final else.
                            uint timeScale = frames[0].Sps.vui.time_scale;
                            int unitsInTick = (int)frames[0].Sps.vui.num_units_in_tick;
                            float frameRate = (float)(int)timeScale / (float)(unitsInTick * 2);
                            if (frameRate > 23.975024627685546 && frameRate < 23.977024627685548)
                            {
                                FrameRate = 1;
                            }
                            else if (frameRate > 23.999 && frameRate < 24.001)
                            {
                                FrameRate = 2;
                            }
                            else if (frameRate > 24.999 && frameRate < 25.001)
                            {
                                FrameRate = 3;
                            }
                            else if (frameRate > 29.969029830932616 && frameRate < 29.97102983093262)
                            {
                                FrameRate = 4;
                            }
                            else if (frameRate > 29.999 && frameRate < 30.001)
                            {
                                FrameRate = 5;
                            }
                            else if (frameRate > 49.999 && frameRate < 50.001)
                            {
                                FrameRate = 6;
                            }
                            else if (frameRate > 59.93905966186524 && frameRate < 59.94105966186523)
                            {
                                FrameRate = 7;
                            }
                            else if (frameRate > 59.999 && frameRate < 60.001)
                            {
                                FrameRate = 8;
                            }
                            else if (frameRate > 99.999 && frameRate < 100.001)
                            {
                                FrameRate = 9;
                            }
                            else if (frameRate > 119.999 && frameRate < 120.001)
                            {
                                FrameRate = 10;
                            }
                            else
                            {
                                // A rate outside every band defaults to code 1, clears
                                // frame_rate_correct and logs an item. The GOP length table below
                                // still uses that default code.
                                FrameRate = 1;
                                frame_rate_correct = false;
                                Errors.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.frame_rate, "frame_rate", MediaFile.FrameRateText(FrameRate), 1, new NameValue("num_units_in_tick", frames[0].Sps.vui.time_scale), new NameValue("time_scale", frames[0].Sps.vui.num_units_in_tick)));
                            }

                            // These are copied for readers of the fields. The per-group comparison
                            // uses its own locals, which are set at the end of each pass.
                            if (frames[0].Pps != null)
                            {
                                entropy_coding_mode_flag = frames[0].Pps.entropy_coding_mode_flag;
                            }

                            if (frames[0].Sps != null)
                            {
                                constraint_set0_flag = frames[0].Sps.constraint_set0_flag;
                                constraint_set1_flag = frames[0].Sps.constraint_set1_flag;
                                constraint_set2_flag = frames[0].Sps.constraint_set2_flag;
                                constraint_set3_flag = frames[0].Sps.constraint_set3_flag;
                                if (frames[0].Sps.vui != null)
                                {
                                    timing_info_present_flag = frames[0].Sps.vui.timing_info_present_flag;
                                    num_units_in_tick = frames[0].Sps.vui.num_units_in_tick;
                                    time_scale = frames[0].Sps.vui.time_scale;
                                    fixed_frame_rate_flag = frames[0].Sps.vui.fixed_frame_rate_flag;
                                    colour_description_present_flag = frames[0].Sps.vui.colour_description_present_flag;
                                    ColourPrimaries = frames[0].Sps.vui.colour_primaries;
                                    transfer_characteristics = frames[0].Sps.vui.transfer_characteristics;
                                    MatrixCoefficients = frames[0].Sps.vui.matrix_coeffs;
                                }
                            }

                            // The SAR values are stored only when the first SPS carries aspect
                            // information. The per-format switch below then settles aspect_ratio,
                            // so the value picked here matters only as a starting point.
                            if (frames[0].Sps.vui.aspect_ratio_info_present_flag)
                            {
                                aspect_ratio = (frames[0].Sps.vui.aspect_ratio_idc == 2 || frames[0].Sps.vui.aspect_ratio_idc == 3) ? 2 : 3;
                                AspectRatioIdc = frames[0].Sps.vui.aspect_ratio_idc;
                                sar_width = frames[0].Sps.vui.sar_width;
                                sar_height = frames[0].Sps.vui.sar_height;
                            }
                            else
                            {
                                aspect_ratio = 3;
                            }

                            if (frames[0].Sps.vui.aspect_ratio_info_present_flag)
                            {
                                // Each format code accepts its own aspect_ratio_idc values. Only
                                // idc 3 for codes 1 and 3, and idc 2 for codes 2 and 7, give
                                // aspect_ratio 2; every other branch gives 3. Without aspect
                                // information at all, the else below clears aspect_ratio_correct
                                // and logs the flag's value.
                                switch (video_format)
                                {
                                    case 1:
                                    case 3:
                                        switch (frames[0].Sps.vui.aspect_ratio_idc)
                                        {
                                            // Idc 3 gives 2 and idc 4 or 5 give 3. Idc 255
                                            // (Extended_SAR in H.264, whose sar_width and
                                            // sar_height were saved above) gives 3 and clears
                                            // aspect_ratio_correct without logging an item; any
                                            // other idc both clears the flag and logs.
                                            case 3:
                                                aspect_ratio = 2;
                                                break;
                                            case 4:
                                            case 5:
                                                aspect_ratio = 3;
                                                break;
                                            case 255:
                                                aspect_ratio = 3;
                                                aspect_ratio_correct = false;
                                                break;
                                            default:
                                                aspect_ratio = 3;
                                                aspect_ratio_correct = false;
                                                Errors.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.aspect_ration, "AspectRatioText", MediaFile.AspectRatioText(aspect_ratio), 1, new NameValue("video_format", MediaFile.VideoFormatText(video_format)), new NameValue("aspect_ratio_idc", frames[0].Sps.vui.aspect_ratio_idc)));
                                                break;
                                        }

                                        break;
                                    case 2:
                                    case 7:
                                        switch (frames[0].Sps.vui.aspect_ratio_idc)
                                        {
                                            // Codes 2 and 7 accept only idc 2 (giving 2) and idc 4
                                            // (giving 3); any other idc is flagged and logged.
                                            case 2:
                                                aspect_ratio = 2;
                                                break;
                                            case 4:
                                                aspect_ratio = 3;
                                                break;
                                            default:
                                                aspect_ratio = 3;
                                                aspect_ratio_correct = false;
                                                Errors.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.aspect_ration, "AspectRatioText", MediaFile.AspectRatioText(aspect_ratio), 1, new NameValue("video_format", MediaFile.VideoFormatText(video_format)), new NameValue("aspect_ratio_idc", frames[0].Sps.vui.aspect_ratio_idc)));
                                                break;
                                        }

                                        break;
                                    case 5:
                                        // Code 5 accepts only idc 1; anything else keeps
                                        // aspect_ratio 3 but is flagged and logged.
                                        if (frames[0].Sps.vui.aspect_ratio_idc == 1)
                                        {
                                            aspect_ratio = 3;
                                            break;
                                        }

                                        aspect_ratio = 3;
                                        aspect_ratio_correct = false;
                                        Errors.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.aspect_ration, "AspectRatioText", MediaFile.AspectRatioText(aspect_ratio), 1, new NameValue("video_format", MediaFile.VideoFormatText(video_format)), new NameValue("aspect_ratio_idc", frames[0].Sps.vui.aspect_ratio_idc)));
                                        break;
                                    case 4:
                                    case 6:
                                        // Codes 4 and 6 branch on the cropped video_width, so the
                                        // width arithmetic above must run before this switch. A
                                        // 1920-pixel picture must use idc 1; narrower pictures
                                        // accept idc 14 or 255.
                                        if (video_width == 1920)
                                        {
                                            if (frames[0].Sps.vui.aspect_ratio_idc == 1)
                                            {
                                                aspect_ratio = 3;
                                                break;
                                            }

                                            aspect_ratio = 3;
                                            aspect_ratio_correct = false;
                                            Errors.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.aspect_ration, "AspectRatioText", MediaFile.AspectRatioText(aspect_ratio), 1, new NameValue("video_format", MediaFile.VideoFormatText(video_format)), new NameValue("aspect_ratio_idc", frames[0].Sps.vui.aspect_ratio_idc)));
                                        }
                                        else if (frames[0].Sps.vui.aspect_ratio_idc == 14 || frames[0].Sps.vui.aspect_ratio_idc == 255)
                                        {
                                            aspect_ratio = 3;
                                        }
                                        else
                                        {
                                            aspect_ratio = 3;
                                            aspect_ratio_correct = false;
                                            Errors.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.aspect_ration, "AspectRatioText", MediaFile.AspectRatioText(aspect_ratio), 1, new NameValue("video_format", MediaFile.VideoFormatText(video_format)), new NameValue("aspect_ratio_idc", frames[0].Sps.vui.aspect_ratio_idc)));
                                        }

                                        break;
                                }
                            }
                            else
                            {
                                aspect_ratio_correct = false;
                                Errors.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.aspect_ration, "AspectRatioText", MediaFile.AspectRatioText(aspect_ratio), 1, new NameValue("video_format", MediaFile.VideoFormatText(video_format)), new NameValue("aspect_ratio_info_present_flag", frames[0].Sps.vui.aspect_ratio_info_present_flag)));
                            }

                            // Profile and level are stored, then checked. profile_idc must be 77
                            // or 100, and level_idc one of 30, 31, 32, 40 or 41. Codes 4, 5 and 6
                            // further need level 40 or 41. These checks only log items; the run
                            // continues.
                            Profile = frames[0].Sps.profile_idc;
                            ProfileLevel = frames[0].Sps.level_idc;
                            if (frames[0].Sps.profile_idc != 77 && frames[0].Sps.profile_idc != 100)
                            {
                                Errors.Add(new FieldValueNotCoincideWithSpecificationEnumLogItem(options.AVCOptions.FieldValueNotCoincideWithSpecification.Profile, "Profile", frames[0].Sps.profile_idc, 1, 77, 100));
                            }

                            if (frames[0].Sps.level_idc != 41 && frames[0].Sps.level_idc != 40 && frames[0].Sps.level_idc != 32 && frames[0].Sps.level_idc != 31 && frames[0].Sps.level_idc != 30)
                            {
                                Errors.Add(new FieldValueNotCoincideWithSpecificationEnumLogItem(options.AVCOptions.FieldValueNotCoincideWithSpecification.Level, "Level", frames[0].Sps.level_idc, 1, 41, 40, 32, 31, 30));
                            }

                            if ((video_format == 4 || video_format == 5 || video_format == 6) && ProfileLevel != 41 && ProfileLevel != 40)
                            {
                                Errors.Add(new CombinationIncorrectLogItem(options.AVCOptions.CombinationIncorrect.profile_level_video_format, new NameValue("profile_idc", Profile), new NameValue("level_idc", ProfileLevel), new NameValue("video_format", MediaFile.VideoFormatText(video_format))));
                            }

                            // Get_cpb_size fills MaxBitrate, cpb_size and both scales from the
                            // first SPS. MaxBitrate also selects which GOP length table applies to
                            // every group of the run.
                            frames[0].Sps.Get_cpb_size(out MaxBitrate, out cpb_size, out bit_rate_scale, out cpb_size_scale);
                            if (MaxBitrate > 40000000uL)
                            {
                                bit_rate_correct = false;
                                Errors.Add(new BigValueLogItem(options.AVCOptions.BigValue.bit_rate, "bit_rate", MaxBitrate, 1, 40000000));
                            }

                            if (cpb_size > 30000000uL)
                            {
                                cpb_size_correct = false;
                                Errors.Add(new BigValueLogItem(options.AVCOptions.BigValue.cpb_size, "cpb_size", cpb_size, 1, 30000000));
                            }

                            video_format_detected = true;
                        }
                        else
                        {
                            // For later groups, each field is compared with the previous group's
                            // saved value, and a change logs a HomogeneityError item carrying both
                            // values and the one-based group number.
                            if (profileIdc != frames[0].Sps.profile_idc)
                            {
                                Errors.Add(new HomogeneityErrorLogItem(options.AVCOptions.HomogeneityError.profile_idc, "profile_idc", frames[0].Sps.profile_idc, (int)gopIndex + 1, profileIdc));
                            }

                            if (levelIdc != frames[0].Sps.level_idc)
                            {
                                Errors.Add(new HomogeneityErrorLogItem(options.AVCOptions.HomogeneityError.level_idc, "level_idc", frames[0].Sps.level_idc, (int)gopIndex + 1, levelIdc));
                            }

                            if (picWidth != frames[0].Sps.pic_width_in_mbs_minus1)
                            {
                                Errors.Add(new HomogeneityErrorLogItem(options.AVCOptions.HomogeneityError.pic_width_in_mbs_minus1, "pic_width_in_mbs_minus1", frames[0].Sps.pic_width_in_mbs_minus1, (int)gopIndex + 1, picWidth));
                            }

                            if (picHeight != frames[0].Sps.pic_height_in_map_units_minus1)
                            {
                                Errors.Add(new HomogeneityErrorLogItem(options.AVCOptions.HomogeneityError.pic_height_in_map_units_minus1, "pic_height_in_map_units_minus1", frames[0].Sps.pic_height_in_map_units_minus1, (int)gopIndex + 1, picHeight));
                            }

                            if (frames[0].Sps.vui != null)
                            {
                                if (aspectRatioIdc != frames[0].Sps.vui.aspect_ratio_idc)
                                {
                                    Errors.Add(new HomogeneityErrorLogItem(options.AVCOptions.HomogeneityError.aspect_ratio_idc, "aspect_ratio_idc", frames[0].Sps.vui.aspect_ratio_idc, (int)gopIndex + 1, aspectRatioIdc));
                                }

                                // The frame rate is compared as a reduced fraction, so equivalent
                                // encodings do not trip the check: 50/2 and 25/1 both reduce to
                                // 25/1. The saved side is reduced the same way at the end of each
                                // pass. A group without VUI skips this check and leaves the saved
                                // values from an earlier group in place.
                                int numerator = (int)frames[0].Sps.vui.time_scale;
                                int denominator = (int)frames[0].Sps.vui.num_units_in_tick;
                                int divisor = Gcd(numerator, denominator);
                                numerator /= divisor;
                                denominator /= divisor;
                                if (frameRateNumerator != numerator || frameRateDenominator != denominator)
                                {
                                    Errors.Add(new HomogeneityErrorLogItem(options.AVCOptions.HomogeneityError.frame_rate, "frame_rate", numerator.ToString() + " / " + denominator.ToString(), (int)gopIndex + 1, frameRateNumerator.ToString() + " / " + frameRateDenominator.ToString()));
                                }
                            }

                            ulong currentBitRate;
                            ulong currentCpbSize;
                            // Only the rate and buffer size are compared here; the two scale
                            // outputs are discarded.
                            frames[0].Sps.Get_cpb_size(out currentBitRate, out currentCpbSize, out _, out _);
                            if (currentBitRate != bitRate)
                            {
                                Errors.Add(new HomogeneityErrorLogItem(options.AVCOptions.HomogeneityError.bit_rate, "bit_rate", currentBitRate, (int)gopIndex + 1, bitRate));
                            }

                            if (currentCpbSize != cpbSize)
                            {
                                Errors.Add(new HomogeneityErrorLogItem(options.AVCOptions.HomogeneityError.cpb_size, "cpb_size", currentCpbSize, (int)gopIndex + 1, cpbSize));
                            }

                            if (frameMbsOnlyFlag != frames[0].Sps.frame_mbs_only_flag)
                            {
                                Errors.Add(new HomogeneityErrorLogItem(options.AVCOptions.HomogeneityError.frame_mbs_only_flag, "frame_mbs_only_flag", frames[0].Sps.frame_mbs_only_flag, (int)gopIndex + 1, frameMbsOnlyFlag));
                            }

                            // Entropy coding is compared only when this group has a PPS; a group
                            // without one keeps the saved flag unchanged.
                            if (frames[0].Pps != null && entropyCodingModeFlag != frames[0].Pps.entropy_coding_mode_flag)
                            {
                                Errors.Add(new HomogeneityErrorLogItem(options.AVCOptions.HomogeneityError.entropy_coding_mode_flag, "entropy_coding_mode_flag", frames[0].Pps.entropy_coding_mode_flag, (int)gopIndex + 1, entropyCodingModeFlag));
                            }
                        }

                        // The GOP length limits run for every group, including the first. When
                        // MaxBitrate is above 15,000,000, the caps are 60, 50 or 24 frames;
                        // otherwise they double to 120, 100 or 48. Each cap belongs to a format
                        // and frame-rate pair. For example, code 4 at rate code 3 with 51 frames
                        // is logged and clears gop_length_correct at 20,000,000, but passes at
                        // 10,000,000.
                        if (MaxBitrate > 15000000uL)
                        {
                            switch (video_format)
                            {
                                // Code 1 allows only rate code 4. Any other rate logs a
                                // combination item for this group and clears gop_length_correct,
                                // so a stream with a bad pairing logs once per group.
                                case 1:
                                    switch (FrameRate)
                                    {
                                        case 4:
                                            if (frames.Length > 60)
                                            {
                                                Errors.Add(new BigValueLogItem(options.AVCOptions.BigValue.number_of_field_in_GOP, "NumberOfFieldsInGOPText", frames.Length, (int)gopIndex + 1, 60, new NameValue("video_format", MediaFile.VideoFormatText(video_format)), new NameValue("frame_rate", MediaFile.FrameRateText(FrameRate)), new NameValue("bit_rate", MaxBitrate)));
                                                gop_length_correct = false;
                                            }

                                            break;
                                        default:
                                            Errors.Add(new CombinationIncorrectLogItem(options.AVCOptions.CombinationIncorrect.video_format_frame_rate, new NameValue("video_format", MediaFile.VideoFormatText(video_format)), new NameValue("frame_rate", MediaFile.FrameRateText(FrameRate))));
                                            gop_length_correct = false;
                                            break;
                                    }

                                    break;
                                case 2:
                                    switch (FrameRate)
                                    {
                                        case 3:
                                            if (frames.Length > 50)
                                            {
                                                Errors.Add(new BigValueLogItem(options.AVCOptions.BigValue.number_of_field_in_GOP, "NumberOfFieldsInGOPText", frames.Length, (int)gopIndex + 1, 50, new NameValue("video_format", MediaFile.VideoFormatText(video_format)), new NameValue("frame_rate", MediaFile.FrameRateText(FrameRate)), new NameValue("bit_rate", MaxBitrate)));
                                                gop_length_correct = false;
                                            }

                                            break;
                                        default:
                                            Errors.Add(new CombinationIncorrectLogItem(options.AVCOptions.CombinationIncorrect.video_format_frame_rate, new NameValue("video_format", MediaFile.VideoFormatText(video_format)), new NameValue("frame_rate", MediaFile.FrameRateText(FrameRate))));
                                            gop_length_correct = false;
                                            break;
                                    }

                                    break;
                                // Codes 3 and 7 check only the rate pairing (rate codes 1, 2 or 4
                                // for code 3, and rate code 3 for code 7). They have no length cap
                                // and never clear gop_length_correct.
                                case 3:
                                    switch (FrameRate)
                                    {
                                        case 1:
                                        case 2:
                                        case 4:
                                            break;
                                        default:
                                            Errors.Add(new CombinationIncorrectLogItem(options.AVCOptions.CombinationIncorrect.video_format_frame_rate, new NameValue("video_format", MediaFile.VideoFormatText(video_format)), new NameValue("frame_rate", MediaFile.FrameRateText(FrameRate))));
                                            break;
                                    }

                                    break;
                                case 7:
                                    if (FrameRate != 3)
                                    {
                                        Errors.Add(new CombinationIncorrectLogItem(options.AVCOptions.CombinationIncorrect.video_format_frame_rate, new NameValue("video_format", MediaFile.VideoFormatText(video_format)), new NameValue("frame_rate", MediaFile.FrameRateText(FrameRate))));
                                    }

                                    break;
                                case 4:
                                    switch (FrameRate)
                                    {
                                        case 3:
                                            if (frames.Length > 50)
                                            {
                                                Errors.Add(new BigValueLogItem(options.AVCOptions.BigValue.number_of_field_in_GOP, "NumberOfFieldsInGOPText", frames.Length, (int)gopIndex + 1, 50, new NameValue("video_format", MediaFile.VideoFormatText(video_format)), new NameValue("frame_rate", MediaFile.FrameRateText(FrameRate)), new NameValue("bit_rate", MaxBitrate)));
                                                gop_length_correct = false;
                                            }

                                            break;
                                        case 4:
                                            if (frames.Length > 60)
                                            {
                                                Errors.Add(new BigValueLogItem(options.AVCOptions.BigValue.number_of_field_in_GOP, "NumberOfFieldsInGOPText", frames.Length, (int)gopIndex + 1, 60, new NameValue("video_format", MediaFile.VideoFormatText(video_format)), new NameValue("frame_rate", MediaFile.FrameRateText(FrameRate)), new NameValue("bit_rate", MaxBitrate)));
                                                gop_length_correct = false;
                                            }

                                            break;
                                        default:
                                            Errors.Add(new CombinationIncorrectLogItem(options.AVCOptions.CombinationIncorrect.video_format_frame_rate, new NameValue("video_format", MediaFile.VideoFormatText(video_format)), new NameValue("frame_rate", MediaFile.FrameRateText(FrameRate))));
                                            gop_length_correct = false;
                                            break;
                                    }

                                    break;
                                case 6:
                                    switch (FrameRate)
                                    {
                                        case 1:
                                        case 2:
                                            if (frames.Length > 24)
                                            {
                                                Errors.Add(new BigValueLogItem(options.AVCOptions.BigValue.number_of_field_in_GOP, "NumberOfFieldsInGOPText", frames.Length, (int)gopIndex + 1, 24, new NameValue("video_format", MediaFile.VideoFormatText(video_format)), new NameValue("frame_rate", MediaFile.FrameRateText(FrameRate)), new NameValue("bit_rate", MaxBitrate)));
                                                gop_length_correct = false;
                                            }

                                            break;
                                        default:
                                            Errors.Add(new CombinationIncorrectLogItem(options.AVCOptions.CombinationIncorrect.video_format_frame_rate, new NameValue("video_format", MediaFile.VideoFormatText(video_format)), new NameValue("frame_rate", MediaFile.FrameRateText(FrameRate))));
                                            gop_length_correct = false;
                                            break;
                                    }

                                    break;
                                case 5:
                                    switch (FrameRate)
                                    {
                                        case 7:
                                            if (frames.Length > 60)
                                            {
                                                Errors.Add(new BigValueLogItem(options.AVCOptions.BigValue.number_of_field_in_GOP, "NumberOfFieldsInGOPText", frames.Length, (int)gopIndex + 1, 60, new NameValue("video_format", MediaFile.VideoFormatText(video_format)), new NameValue("frame_rate", MediaFile.FrameRateText(FrameRate)), new NameValue("bit_rate", MaxBitrate)));
                                                gop_length_correct = false;
                                            }

                                            break;
                                        case 6:
                                            if (frames.Length > 50)
                                            {
                                                Errors.Add(new BigValueLogItem(options.AVCOptions.BigValue.number_of_field_in_GOP, "NumberOfFieldsInGOPText", frames.Length, (int)gopIndex + 1, 50, new NameValue("video_format", MediaFile.VideoFormatText(video_format)), new NameValue("frame_rate", MediaFile.FrameRateText(FrameRate)), new NameValue("bit_rate", MaxBitrate)));
                                                gop_length_correct = false;
                                            }

                                            break;
                                        case 1:
                                        case 2:
                                            if (frames.Length > 24)
                                            {
                                                Errors.Add(new BigValueLogItem(options.AVCOptions.BigValue.number_of_field_in_GOP, "NumberOfFieldsInGOPText", frames.Length, (int)gopIndex + 1, 24, new NameValue("video_format", MediaFile.VideoFormatText(video_format)), new NameValue("frame_rate", MediaFile.FrameRateText(FrameRate)), new NameValue("bit_rate", MaxBitrate)));
                                                gop_length_correct = false;
                                            }

                                            break;
                                        default:
                                            Errors.Add(new CombinationIncorrectLogItem(options.AVCOptions.CombinationIncorrect.video_format_frame_rate, new NameValue("video_format", MediaFile.VideoFormatText(video_format)), new NameValue("frame_rate", MediaFile.FrameRateText(FrameRate))));
                                            gop_length_correct = false;
                                            break;
                                    }

                                    break;
                            }
                        }
                        else
                        {
                            // This is the same table as above with every cap doubled, used when
                            // MaxBitrate is 15,000,000 or less.
                            switch (video_format)
                            {
                                case 1:
                                    switch (FrameRate)
                                    {
                                        case 4:
                                            if (frames.Length > 120)
                                            {
                                                Errors.Add(new BigValueLogItem(options.AVCOptions.BigValue.number_of_field_in_GOP, "NumberOfFieldsInGOPText", frames.Length, (int)gopIndex + 1, 120, new NameValue("video_format", MediaFile.VideoFormatText(video_format)), new NameValue("frame_rate", MediaFile.FrameRateText(FrameRate)), new NameValue("bit_rate", MaxBitrate)));
                                                gop_length_correct = false;
                                            }

                                            break;
                                        default:
                                            Errors.Add(new CombinationIncorrectLogItem(options.AVCOptions.CombinationIncorrect.video_format_frame_rate, new NameValue("video_format", MediaFile.VideoFormatText(video_format)), new NameValue("frame_rate", MediaFile.FrameRateText(FrameRate))));
                                            gop_length_correct = false;
                                            break;
                                    }

                                    break;
                                case 2:
                                    switch (FrameRate)
                                    {
                                        case 3:
                                            if (frames.Length > 100)
                                            {
                                                Errors.Add(new BigValueLogItem(options.AVCOptions.BigValue.number_of_field_in_GOP, "NumberOfFieldsInGOPText", frames.Length, (int)gopIndex + 1, 100, new NameValue("video_format", MediaFile.VideoFormatText(video_format)), new NameValue("frame_rate", MediaFile.FrameRateText(FrameRate)), new NameValue("bit_rate", MaxBitrate)));
                                                gop_length_correct = false;
                                            }

                                            break;
                                        default:
                                            Errors.Add(new CombinationIncorrectLogItem(options.AVCOptions.CombinationIncorrect.video_format_frame_rate, new NameValue("video_format", MediaFile.VideoFormatText(video_format)), new NameValue("frame_rate", MediaFile.FrameRateText(FrameRate))));
                                            gop_length_correct = false;
                                            break;
                                    }

                                    break;
                                case 3:
                                    switch (FrameRate)
                                    {
                                        case 1:
                                        case 2:
                                        case 4:
                                            break;
                                        default:
                                            Errors.Add(new CombinationIncorrectLogItem(options.AVCOptions.CombinationIncorrect.video_format_frame_rate, new NameValue("video_format", MediaFile.VideoFormatText(video_format)), new NameValue("frame_rate", MediaFile.FrameRateText(FrameRate))));
                                            break;
                                    }

                                    break;
                                case 7:
                                    if (FrameRate != 3)
                                    {
                                        Errors.Add(new CombinationIncorrectLogItem(options.AVCOptions.CombinationIncorrect.video_format_frame_rate, new NameValue("video_format", MediaFile.VideoFormatText(video_format)), new NameValue("frame_rate", MediaFile.FrameRateText(FrameRate))));
                                    }

                                    break;
                                case 4:
                                    switch (FrameRate)
                                    {
                                        case 3:
                                            if (frames.Length > 100)
                                            {
                                                Errors.Add(new BigValueLogItem(options.AVCOptions.BigValue.number_of_field_in_GOP, "NumberOfFieldsInGOPText", frames.Length, (int)gopIndex + 1, 100, new NameValue("video_format", MediaFile.VideoFormatText(video_format)), new NameValue("frame_rate", MediaFile.FrameRateText(FrameRate)), new NameValue("bit_rate", MaxBitrate)));
                                                gop_length_correct = false;
                                            }

                                            break;
                                        case 4:
                                            if (frames.Length > 120)
                                            {
                                                Errors.Add(new BigValueLogItem(options.AVCOptions.BigValue.number_of_field_in_GOP, "NumberOfFieldsInGOPText", frames.Length, (int)gopIndex + 1, 120, new NameValue("video_format", MediaFile.VideoFormatText(video_format)), new NameValue("frame_rate", MediaFile.FrameRateText(FrameRate)), new NameValue("bit_rate", MaxBitrate)));
                                                gop_length_correct = false;
                                            }

                                            break;
                                        default:
                                            Errors.Add(new CombinationIncorrectLogItem(options.AVCOptions.CombinationIncorrect.video_format_frame_rate, new NameValue("video_format", MediaFile.VideoFormatText(video_format)), new NameValue("frame_rate", MediaFile.FrameRateText(FrameRate))));
                                            gop_length_correct = false;
                                            break;
                                    }

                                    break;
                                case 6:
                                    switch (FrameRate)
                                    {
                                        case 1:
                                        case 2:
                                            if (frames.Length > 48)
                                            {
                                                Errors.Add(new BigValueLogItem(options.AVCOptions.BigValue.number_of_field_in_GOP, "NumberOfFieldsInGOPText", frames.Length, (int)gopIndex + 1, 48, new NameValue("video_format", MediaFile.VideoFormatText(video_format)), new NameValue("frame_rate", MediaFile.FrameRateText(FrameRate)), new NameValue("bit_rate", MaxBitrate)));
                                                gop_length_correct = false;
                                            }

                                            break;
                                        default:
                                            Errors.Add(new CombinationIncorrectLogItem(options.AVCOptions.CombinationIncorrect.video_format_frame_rate, new NameValue("video_format", MediaFile.VideoFormatText(video_format)), new NameValue("frame_rate", MediaFile.FrameRateText(FrameRate))));
                                            gop_length_correct = false;
                                            break;
                                    }

                                    break;
                                case 5:
                                    switch (FrameRate)
                                    {
                                        case 7:
                                            if (frames.Length > 120)
                                            {
                                                Errors.Add(new BigValueLogItem(options.AVCOptions.BigValue.number_of_field_in_GOP, "NumberOfFieldsInGOPText", frames.Length, (int)gopIndex + 1, 120, new NameValue("video_format", MediaFile.VideoFormatText(video_format)), new NameValue("frame_rate", MediaFile.FrameRateText(FrameRate)), new NameValue("bit_rate", MaxBitrate)));
                                                gop_length_correct = false;
                                            }

                                            break;
                                        case 6:
                                            if (frames.Length > 100)
                                            {
                                                Errors.Add(new BigValueLogItem(options.AVCOptions.BigValue.number_of_field_in_GOP, "NumberOfFieldsInGOPText", frames.Length, (int)gopIndex + 1, 100, new NameValue("video_format", MediaFile.VideoFormatText(video_format)), new NameValue("frame_rate", MediaFile.FrameRateText(FrameRate)), new NameValue("bit_rate", MaxBitrate)));
                                                gop_length_correct = false;
                                            }

                                            break;
                                        case 1:
                                        case 2:
                                            if (frames.Length > 48)
                                            {
                                                Errors.Add(new BigValueLogItem(options.AVCOptions.BigValue.number_of_field_in_GOP, "NumberOfFieldsInGOPText", frames.Length, (int)gopIndex + 1, 48, new NameValue("video_format", MediaFile.VideoFormatText(video_format)), new NameValue("frame_rate", MediaFile.FrameRateText(FrameRate)), new NameValue("bit_rate", MaxBitrate)));
                                                gop_length_correct = false;
                                            }

                                            break;
                                        default:
                                            Errors.Add(new CombinationIncorrectLogItem(options.AVCOptions.CombinationIncorrect.video_format_frame_rate, new NameValue("video_format", MediaFile.VideoFormatText(video_format)), new NameValue("frame_rate", MediaFile.FrameRateText(FrameRate))));
                                            gop_length_correct = false;
                                            break;
                                    }

                                    break;
                            }
                        }

                        // Applies the SPI jump at the start of a group that follows a closed
                        // group. The reader must still hold an entry, or the run stops with an
                        // exception. The offset gains 2 × the reader's value, minus the real raw
                        // gap between this group's first DTS and the previous frame's DTS. For
                        // example, with the last frame at 1000, this one at 1003 and a reader
                        // value of 5, the offset grows by 7, making the adjusted gap 10.
                        if (spiJumpPending)
                        {
                            if (spiReader.Finish)
                            {
                                throw new Exception(string.Format("MPEG_SPI_ON_THE_END_ERROR {0}", spiReader.Count));
                            }

                            timeOffset += 2L * spiReader.GetCurrentAndJumpToNext() - (frames[0].Dts - lastDecodeTime);
                        }

                        // The steps inside this loop must stay in order. The detector's GOPNum is
                        // set first, then the B-run check, the timestamps, the frame_dts entry,
                        // the record and the text rows. The possible rewrite comes after those so
                        // that it includes the current frame, and FrameNum advances last.
                        foreach (frame_info frame in frames)
                        {
                            // Integer division: a Pts of 15015 with a FrameDuration of 3003 gives
                            // 5 − 1 = 4.
                            BPyrDetector.GOPNum = frame.Pts / frame.FrameDuration() - 1L;
                            if (frame.Fov_fix > max_b_frame_run)
                            {
                                max_b_frame_run = frame.Fov_fix;
                            }

                            // One item is logged for every frame whose Fov_fix is above 3, and the
                            // value reported is the running maximum.
                            if (frame.Fov_fix > 3.0)
                            {
                                Errors.Add(new BigValueLogItem(options.AVCOptions.BigValue.number_of_B_frames, "NumberOfBFramesInAContigousSequenceText", max_b_frame_run, (int)gopIndex + 1, 3));
                                b_frames_correct = false;
                            }

                            // Before the rewrite, DTS comes from the plain conversion (dts_shift
                            // is still 0). After it, the conversion takes off two of the stream's
                            // time units, the FramesToClock(2) taken off the records already
                            // written. Both branches add the SPI time offset.
                            if (dts_shift > 0uL)
                            {
                                dts = ToTimestampWithShift(frame.Dts + timeOffset, 2L);
                            }
                            else
                            {
                                dts = ToTimestamp(frame.Dts + timeOffset) - dts_shift;
                            }

                            // The raw Dts, without timeOffset, is kept because the SPI jump
                            // formula compares raw values.
                            lastDecodeTime = frame.Dts;
                            pts = ToTimestamp(frame.Pts + timeOffset);
                            // Only the first 5000 DTS values are kept. Frames after that are still
                            // written but are outside the reach of a later rewrite.
                            if (frame_dts.Length < 5000)
                            {
                                Array.Resize(ref frame_dts, frame_dts.Length + 1);
                                frame_dts[frame_dts.Length - 1] = dts;
                            }

                            // The record is 25 bytes. A flag byte (bit 4 when the frame carries an
                            // SPS, bit 0 for key frames) is followed by 40-bit size, an 8-byte
                            // start position, 40-bit DTS, 40-bit PTS and a trailing zero byte.
                            // Each 40-bit value is written as its bit 32–39 byte followed by a
                            // little-endian uint: 0x123456789 becomes 01 89 67 45 23. Bits above
                            // 40 are dropped.
                            if (momWriter != null)
                            {
                                // dtsShifted can be true only after the rewrite has turned on
                                // IsUsingBPyramide. From then on, any frame whose DTS differs from
                                // its PTS also gets bit 0.
                                bool dtsShifted = IsUsingBPyramide && dts != pts;
                                int spsFlag;
                                if (frame.Sps == null)
                                {
                                    spsFlag = 0;
                                }
                                else
                                {
                                    spsFlag = 1;
                                }

                                momWriter.Write((byte)((spsFlag << 4) | ((frame.AccessUnitDelimiter.primary_pic_type == 0 || frame.AccessUnitDelimiter.primary_pic_type == 1 || dtsShifted) ? 1 : 0)));
                                momWriter.Write((byte)(frame.Size >> 32));
                                momWriter.Write((uint)frame.Size);
                                momWriter.Write(frame.StartPosition);
                                momWriter.Write((byte)(dts >> 32));
                                momWriter.Write((uint)dts);
                                momWriter.Write((byte)(pts >> 32));
                                momWriter.Write((uint)pts);
                                momWriter.Write((byte)0);
                            }

                            if (logWriter != null)
                            {
                                bool dtsShifted = IsUsingBPyramide && dts != pts;
                                // Each row holds two flag digits, the size padded to 13, the
                                // offset padded to 20, the DTS in decimal and hex, the PTS padded
                                // to 12 and in hex, and a closed_gop digit. The rewrite below
                                // reprints rows in this same layout.
                                logWriter.WriteLine(((frame.Sps != null) ? "1" : "0") + ((frame.AccessUnitDelimiter.primary_pic_type == 0 || frame.AccessUnitDelimiter.primary_pic_type == 1 || dtsShifted) ? "1" : "0") + frame.Size.ToString().PadLeft(13) + " " + frame.StartPosition.ToString().PadLeft(20) + " " + dts.ToString().PadLeft(13) + "      " + dts.ToString("x") + "   " + pts.ToString().PadLeft(12) + "      " + pts.ToString("x") + "   " + (frame.closed_gop ? "1" : "0"));
                                // The DTS log gets one five-character marker per frame: "I-" for
                                // type 1, " P" for type 2, and dashes for every other type,
                                // including 0.
                                string frameTypeText = "-----";
                                if (frame.AccessUnitDelimiter.primary_pic_type == 1)
                                {
                                    frameTypeText = "I-   ";
                                }

                                if (frame.AccessUnitDelimiter.primary_pic_type == 2)
                                {
                                    frameTypeText = " P   ";
                                }

                                dtsLogWriter.Write(frameTypeText);
                                // Text items are saved only before the rewrite and only when
                                // shifting is enabled. They let the rewrite reprint every earlier
                                // row. Their indices line up with frame_dts, because both gain one
                                // entry per frame until then.
                                if (!IsUsingBPyramide && options.AVCOptions.ShiftDTSForBPyramides)
                                {
                                    Array.Resize(ref MomTxtItems, MomTxtItems.Length + 1);
                                    MomTxtItems[MomTxtItems.Length - 1].has_sps = frame.Sps != null;
                                    MomTxtItems[MomTxtItems.Length - 1].primary_pic_type = frame.AccessUnitDelimiter.primary_pic_type;
                                    MomTxtItems[MomTxtItems.Length - 1].size = frame.Size;
                                    MomTxtItems[MomTxtItems.Length - 1].offset = frame.StartPosition;
                                    MomTxtItems[MomTxtItems.Length - 1].dts = dts;
                                    MomTxtItems[MomTxtItems.Length - 1].pts = pts;
                                    MomTxtItems[MomTxtItems.Length - 1].closed_gop = frame.closed_gop;
                                }
                            }

                            // B-pyramid detection runs only when records are written and
                            // ShiftDTSForBPyramides is on. A frame whose SPS has
                            // pic_order_cnt_type 2 resets POCBase to 0.
                            if (momWriter != null && options.AVCOptions.ShiftDTSForBPyramides)
                            {
                                if (frame.Sps != null && frame.Sps.pic_order_cnt_type == 2uL)
                                {
                                    BPyrDetector.POCBase = 0L;
                                }

                                // reorderDepth is how far FrameNum runs ahead of the Pts-derived
                                // GOPNum, capped at 3. For example, FrameNum 11 and GOPNum 9 give
                                // 2, which triggers the rewrite when POCBase is below 2.
                                long reorderDepth = BPyrDetector.FrameNum - BPyrDetector.GOPNum;
                                if (reorderDepth > 3L)
                                {
                                    reorderDepth = 3L;
                                }

                                if (reorderDepth > BPyrDetector.POCBase && !IsUsingBPyramide)
                                {
                                    // The text log is flushed, then rewound to the start, so the
                                    // new header and the corrected rows overwrite the old ones;
                                    // later rows continue after them. The reprinted rows leave out
                                    // the dtsShifted term in bit 0, which matches how they were
                                    // first written while the mode was off.
                                    if (logWriter != null)
                                    {
                                        logWriter.Flush();
                                        logWriter.BaseStream.Position = 0L;
                                        logWriter.WriteLine("MUXER_DTS_LOG_HEADER_PTS_CORECTED");
                                    }

                                    // The write position is saved so the next record still appends
                                    // at the end of the stream once the in-place edits finish.
                                    long savedPosition = momWriter.BaseStream.Position;
                                    // dtsPosition starts at 21 and advances by 25, the record
                                    // length, so each pass lands on the next record's DTS field.
                                    // Every stored DTS loses dts_shift here, and later frames take
                                    // the shifted branch instead.
                                    long dtsPosition = 21L;
                                    dts_shift = FramesToClock(2);
                                    for (long index = 0L; index < frame_dts.Length; index++)
                                    {
                                        ulong correctedDts = frame_dts[index] - dts_shift;
                                        momWriter.BaseStream.Position = dtsPosition;
                                        momWriter.Write((byte)(correctedDts >> 32));
                                        momWriter.Write((uint)correctedDts);
                                        dtsPosition += 25L;
                                        if (logWriter != null)
                                        {
                                            logWriter.WriteLine((MomTxtItems[index].has_sps ? "1" : "0") + ((MomTxtItems[index].primary_pic_type == 0 || MomTxtItems[index].primary_pic_type == 1) ? "1" : "0") + MomTxtItems[index].size.ToString().PadLeft(13) + " " + MomTxtItems[index].offset.ToString().PadLeft(20) + " " + correctedDts.ToString().PadLeft(13) + "      " + correctedDts.ToString("x") + "   " + MomTxtItems[index].pts.ToString().PadLeft(12) + "      " + MomTxtItems[index].pts.ToString("x") + "   " + (MomTxtItems[index].closed_gop ? "1" : "0"));
                                        }
                                    }

                                    momWriter.BaseStream.Position = savedPosition;
                                    // Setting this flag makes the rewrite happen at most once per
                                    // run. It also stops MomTxtItems from growing and enables the
                                    // dtsShifted bit.
                                    IsUsingBPyramide = true;
                                }
                            }

                            BPyrDetector.FrameNum++;
                        }

                        if (logWriter != null)
                        {
                            // Ends each group's line in the DTS log, so every line lists one
                            // group's frame-type markers.
                            dtsLogWriter.WriteLine("");
                        }

                        dts = ToTimestamp(frames[0].Dts + timeOffset);
                        pts = ToTimestamp(frames[0].Pts + timeOffset);
                        // Arms the SPI jump for the next group, then saves this group's values as
                        // the baseline for the next group's comparisons.
                        spiJumpPending = spiReader != null && frames[frames.Length - 1].closed_gop;
                        profileIdc = frames[0].Sps.profile_idc;
                        levelIdc = frames[0].Sps.level_idc;
                        picWidth = frames[0].Sps.pic_width_in_mbs_minus1;
                        picHeight = frames[0].Sps.pic_height_in_map_units_minus1;
                        if (frames[0].Sps.vui != null)
                        {
                            aspectRatioIdc = frames[0].Sps.vui.aspect_ratio_idc;
                            frameRateNumerator = (int)frames[0].Sps.vui.time_scale;
                            frameRateDenominator = (int)frames[0].Sps.vui.num_units_in_tick;
                            // The saved rate is reduced by its GCD so that the comparison earlier
                            // in the loop sees it in the same lowest terms as the new value.
                            int divisor = Gcd(frameRateNumerator, frameRateDenominator);
                            frameRateNumerator /= divisor;
                            frameRateDenominator /= divisor;
                        }

                        frames[0].Sps.Get_cpb_size(out bitRate, out cpbSize, out _, out _);
                        frameMbsOnlyFlag = frames[0].Sps.frame_mbs_only_flag;
                        if (frames[0].Pps != null)
                        {
                            entropyCodingModeFlag = frames[0].Pps.entropy_coding_mode_flag;
                        }

                        // Progress is reported as whole MiB read: 3,145,728 bytes >> 20 = 3.
                        // Errors is handed over and then replaced, so each call sees only the
                        // items raised since the previous call. Cancelling returns from inside the
                        // try, so the finally block still closes the streams, but the end record,
                        // Length and the final progress call are skipped.
                        if (OnProgress != null)
                        {
                            bool cancel;
                            OnProgress((int)(stream.Position >> 20), out cancel, Errors);
                            Errors = new ErrorWarningList();
                            if (cancel)
                            {
                                return;
                            }
                        }

                        // Lets the Windows Forms message loop process pending messages between
                        // groups, on the calling thread.
                        System.Windows.Forms.Application.DoEvents();
                        gopIndex++;
                    }
                    while (hasMoreGops);

                    // After the loop, frames holds the last group. Its frame with the greatest Pts
                    // (the first one on ties) marks the end of presentation. The end PTS is that
                    // Pts plus one FrameDuration, with timeOffset added only when an SpiReader is
                    // in use.
                    int lastFrameIndex = 0;
                    long lastPts = frames[0].Pts;
                    for (int index = 0; index < frames.Length; index++)
                    {
                        if (frames[index].Pts > lastPts)
                        {
                            lastFrameIndex = index;
                            lastPts = frames[index].Pts;
                        }
                    }

                    if (!frames[frames.Length - 1].closed_gop)
                    {
                        markedGopCount++;
                    }

                    if (spiReader != null)
                    {
                        // The SPI entries must be used up exactly. Any left over stop the run with
                        // the reader's count and markedGopCount in the message.
                        if (!spiReader.Finish)
                        {
                            throw new Exception(string.Format("MPEG_SPI_WARN_AT_END_ERROR {0} {1}", spiReader.Count, markedGopCount));
                        }

                        pts = ToTimestamp(frames[lastFrameIndex].Pts + frames[lastFrameIndex].FrameDuration() + timeOffset);
                    }
                    else
                    {
                        pts = ToTimestamp(frames[lastFrameIndex].Pts + frames[lastFrameIndex].FrameDuration());
                    }

                    // TimeSpan ticks are 100 ns, so ×1000 ÷ 9 turns units of 1/90000 second into
                    // ticks. For example, 131070 + 900000 gives 900000 × 1000 ÷ 9 = 100,000,000
                    // ticks, which is 10 seconds.
                    Length = new TimeSpan((long)((pts - 131070uL) * 1000uL) / 9L);
                    last_gop_closed = frames[frames.Length - 1].closed_gop;
                    if (momWriter != null)
                    {
                        // The end record keeps the 25-byte layout but uses flag value 32 (bit 5,
                        // unlike the bits 0 and 4 used by frame records). Its size, offset and DTS
                        // are zero, and it carries the end PTS.
                        momWriter.Write((byte)32);
                        momWriter.Write((byte)0);
                        momWriter.Write(0u);
                        momWriter.Write(0L);
                        momWriter.Write((byte)0);
                        momWriter.Write(0u);
                        momWriter.Write((byte)(pts >> 32));
                        momWriter.Write((uint)pts);
                        momWriter.Write((byte)0);
                    }

                    if (logWriter != null)
                    {
                        // The closing text row leaves the flag digits blank and shows zeros for
                        // size, offset and DTS, followed by the end PTS.
                        logWriter.WriteLine("          " + 0.ToString().PadLeft(13) + " " + 0.ToString().PadLeft(20) + " " + 0.ToString().PadLeft(13) + "      " + 0.ToString("x") + "   " + pts.ToString().PadLeft(13) + "      " + pts.ToString("x"));
                    }

                    if (logWriter != null)
                    {
                        // The DTS log is closed here on normal completion. The finally block below
                        // closes it on every path.
                        dtsLogWriter.Close();
                        dtsLogStream.Close();
                    }
                }
                catch (UeofException ex)
                {
                    // A UeofException is logged with false, and any other exception with true.
                    // Both are swallowed, so Run returns normally and the caller learns of the
                    // failure only through Errors, which the final progress call below hands over.
                    Errors.Add(new ExceptionLogItem(false, ex));
                }
                catch (Exception ex2)
                {
                    Errors.Add(new ExceptionLogItem(true, ex2));
                }
                finally
                {
                    // Runs on every exit, including cancellation, so Run always closes the input
                    // stream. Closing the DTS writer and stream again after the normal close does
                    // nothing further in .NET.
                    stream.Close();
                    if (dtsLogWriter != null)
                    {
                        dtsLogWriter.Close();
                    }

                    if (dtsLogStream != null)
                    {
                        dtsLogStream.Close();
                    }
                }

                if (OnProgress != null)
                {
                    bool cancel;
                    // The final call passes position 0 together with the remaining Errors,
                    // including any exception items. A cancelled loop never reaches this call.
                    OnProgress(0, out cancel, Errors);
                    Errors = new ErrorWarningList();
                    if (cancel)
                    {
                        return;
                    }
                }

                // Pumps the Windows Forms message loop once more before Run returns.
                System.Windows.Forms.Application.DoEvents();
            }
        }
    }
}
