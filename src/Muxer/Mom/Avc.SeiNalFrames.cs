/*
 * Parses an H.264 Annex B byte stream into per-picture data. GOPsMaker reads the stream byte by
 * byte into a growing buffer until the next access unit delimiter start code. It then splits that
 * unit into nal_unit objects, whose payloads have emulation prevention bytes stripped. ParseFrame
 * turns each unit's NALs into a frame_info holding its first SPS, PPS, delimiter and slice header,
 * plus every SEI. The VUI of an SPS supplies the HRD field lengths and the pic_struct_present_flag
 * that buffering period and picture timing SEI parsing depend on, so a VUI must be available
 * before the SEI NALs are decoded. frame_info then derives pic_struct, field count, picture type,
 * DPB output delay and timecode from those parts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Muxer;


namespace Muxer.Mom
{
    public partial class Avc : MediaFile
    {
        private partial class video_sequence
        {
            private partial class seq_parameter_set_rbsp : rbsp
            {
                public partial class vui_parameters : rbsp
                {
                    /// <summary>
                    /// Reads the VUI fields strictly in bitstream order, each optional group gated
                    /// by the flag read just before it. Reading one field out of place or with the
                    /// wrong width shifts every later read, including the HRD and pic_struct values
                    /// that the SEI parsers rely on.
                    /// </summary>
                    [MethodImpl(MethodImplOptions.NoInlining)]
                    public override void Parse(nal_unit nal)
                    {
                        aspect_ratio_info_present_flag = nal.Reader.GetBits(1) == 1uL;
                        if (aspect_ratio_info_present_flag)
                        {
                            aspect_ratio_idc = (byte)nal.Reader.GetBits(8);
                            // In H.264, aspect_ratio_idc 255 means the aspect ratio is given
                            // explicitly, so two 16-bit values follow; any other idc has no extra
                            // bits.
                            if (aspect_ratio_idc == 0xff)
                            {
                                sar_width = (ushort)nal.Reader.GetBits(16);
                                sar_height = (ushort)nal.Reader.GetBits(16);
                            }
                        }
                        overscan_info_present_flag = nal.Reader.GetBits(1) == 1uL;
                        if (overscan_info_present_flag)
                            overscan_appropriate_flag = nal.Reader.GetBits(1) == 1uL;
                        video_signal_type_present_flag = nal.Reader.GetBits(1) == 1uL;

                        if (video_signal_type_present_flag)
                        {
                            video_format = (byte)nal.Reader.GetBits(3);
                            video_full_range_flag = nal.Reader.GetBits(1) == 1uL;
                            colour_description_present_flag = nal.Reader.GetBits(1) == 1uL;
                            if (colour_description_present_flag)
                            {
                                colour_primaries = (byte)nal.Reader.GetBits(8);
                                transfer_characteristics = (byte)nal.Reader.GetBits(8);
                                matrix_coeffs = (byte)nal.Reader.GetBits(8);
                            }
                        }
                        chroma_loc_info_present_flag = nal.Reader.GetBits(1) == 1uL;
                        if (chroma_loc_info_present_flag)
                        {
                            // These two fields are Exp-Golomb coded, so they have no fixed width
                            // and are read with GetUe.
                            chroma_sample_loc_type_top_field = (long)nal.Reader.GetUe();
                            chroma_sample_loc_type_bottom_field = (long)nal.Reader.GetUe();
                        }
                        timing_info_present_flag = nal.Reader.GetBits(1) == 1uL;
                        if (timing_info_present_flag)
                        {
                            // num_units_in_tick and time_scale are full 32-bit fields read as
                            // unsigned values.
                            num_units_in_tick = (uint)nal.Reader.GetBits(32);
                            time_scale = (uint)nal.Reader.GetBits(32);
                            fixed_frame_rate_flag = nal.Reader.GetBits(1) == 1uL;
                        }
                        // The hrd_parameters parsed here supply the delay and time offset bit
                        // lengths and cpb_cnt_minus1 that buffering_period, pic_timing and
                        // pic_timing_loop read through their Vui.
                        nal_hrd_parameters_present_flag = nal.Reader.GetBits(1) == 1uL;
                        if (nal_hrd_parameters_present_flag)
                            nal_hrd_parameters = new hrd_parameters(nal);
                        vcl_hrd_parameters_present_flag = nal.Reader.GetBits(1) == 1uL;
                        if (vcl_hrd_parameters_present_flag)
                            vcl_hrd_parameters = new hrd_parameters(nal);
                        // low_delay_hrd_flag is present only when at least one HRD block was read;
                        // otherwise no bit is consumed.
                        if (nal_hrd_parameters_present_flag || vcl_hrd_parameters_present_flag)
                            low_delay_hrd_flag = nal.Reader.GetBits(1) == 1uL;

                        // pic_struct_present_flag decides whether a pic_timing SEI carries a 4-bit
                        // pic_struct and clock timestamps.
                        pic_struct_present_flag = nal.Reader.GetBits(1) == 1uL;
                        bitstream_restriction_flag = nal.Reader.GetBits(1) == 1uL;
                        // When set, one flag is followed by six Exp-Golomb values in this fixed
                        // order.
                        if (bitstream_restriction_flag)
                        {
                            motion_vectors_over_pic_boundaries_flag = nal.Reader.GetBits(1) == 1uL;
                            max_bytes_per_pic_denom = nal.Reader.GetUe();
                            max_bits_per_mb_denom = nal.Reader.GetUe();
                            log2_max_mv_length_horizontal = nal.Reader.GetUe();
                            log2_max_mv_length_vertical = nal.Reader.GetUe();
                            max_num_reorder_frames = nal.Reader.GetUe();
                            max_dec_frame_buffering = nal.Reader.GetUe();
                        }
                    }

                }

            }
            /// <summary>
            /// Base for SEI structures that need the sequence VUI to know their field layout.
            /// Constructing an instance parses it, so each construction advances the shared reader
            /// of the nal_unit passed in.
            /// </summary>
            private abstract class rbsp_with_vui
            {
                protected seq_parameter_set_rbsp.vui_parameters Vui;

                /// <summary>
                /// Vui is assigned before Parse runs, so Parse can use it. Because Parse is called
                /// from this base constructor, derived field initializers run before parsing, but
                /// statements in a derived constructor body run only after Parse has finished.
                /// </summary>
                [MethodImpl(MethodImplOptions.NoInlining)]
                public rbsp_with_vui(nal_unit nal, seq_parameter_set_rbsp.vui_parameters vui)
                 { Vui = vui; Parse(nal); }

                public abstract void Parse(nal_unit nal);
            }
            /// <summary>
            /// Holds one SEI NAL: every message read from it, plus a copy of the picture timing
            /// values of the first message that carried them.
            /// </summary>
            private class sei_rbsp : rbsp_with_vui
            {
                /// <summary>
                /// These summary fields stay at their defaults (false or 0) when no message in this
                /// NAL has picture timing.
                /// </summary>
                public bool HasPicTiming;
                public bool CpbDpbDelaysPresent;
                public ulong CpbRemovalDelay;
                public ulong DpbOutputDelay;
                public byte PicStruct;
                public int NumClockTS;
                public List<sei_message> Messages;

                [MethodImpl(MethodImplOptions.NoInlining)]
                public sei_rbsp(nal_unit nal, seq_parameter_set_rbsp.vui_parameters vui)
                    : base(nal, vui)
                {
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                public override void Parse(nal_unit nal)
                {
                    // Messages is created before any reading, so it is non-null even when parsing
                    // throws on the first message.
                    this.Messages = new List<sei_message>();
                    bool isFirst = true;
                    // A UeofException stops parsing but keeps the messages already added; a
                    // message whose construction threw is not added.
                    try
                    {
                        do
                        {
                            sei_message message = new sei_message(nal, this.Vui);
                            // isFirst stays true until some message has picture timing, so the
                            // summary copies the first such message and later ones are kept only
                            // in Messages.
                            if (isFirst && message.PicTiming != null)
                            {
                                this.HasPicTiming = true;
                                this.CpbRemovalDelay = message.PicTiming.CpbRemovalDelay;
                                this.DpbOutputDelay = message.PicTiming.DpbOutputDelay;
                                this.CpbDpbDelaysPresent = message.PicTiming.CpbDpbDelaysPresent;
                                this.PicStruct = message.PicTiming.PicStruct;
                                this.NumClockTS = message.PicTiming.NumClockTS;
                                isFirst = false;
                            }
                            this.Messages.Add(message);
                            // Parsing stops once less than a full byte remains, since a message
                            // header needs at least one byte.
                            if (!nal.Reader.CanRead(8))
                                break;
                        } while (nal.Reader.MoreRbspData);
                    }
                    catch (UeofException)
                    {
                    }
                }

                /// <summary>
                /// One SEI message. Only payload types 0 (buffering period) and 1 (picture timing)
                /// are decoded; for any other type both fields stay null.
                /// </summary>
                public class sei_message : rbsp_with_vui
                {
                    public buffering_period BufferingPeriod;
                    public pic_timing PicTiming;

                    [MethodImpl(MethodImplOptions.NoInlining)]
                    public sei_message(nal_unit nal, seq_parameter_set_rbsp.vui_parameters vui)
                        : base(nal, vui)
                    {
                    }

                    [MethodImpl(MethodImplOptions.NoInlining)]
                    public override void Parse(nal_unit nal)
                    {

                        // Payload type and size are each coded as a run of bytes added together,
                        // where 0xFF means "add 255 and keep reading". For example, the bytes FF
                        // 05 give 255 + 5 = 260, and a single byte 06 gives 6.
                        byte i = 0;
                        int iPayloadType = 0;
                        do
                        {
                            // If the data runs out mid-header, the method returns without parsing
                            // a payload and without repositioning the reader.
                            if (!nal.Reader.CanRead(8))
                                return;
                            i = (byte)nal.Reader.GetBits(8);
                            iPayloadType += i;
                        } while (i == 0xFF);

                        int iPayloadSize = 0;
                        do
                        {
                            if (!nal.Reader.CanRead(8))
                                return;
                            i = (byte)nal.Reader.GetBits(8);
                            iPayloadSize += i;
                        } while (i == 0xFF);

                        // The end position is taken before the payload is parsed, because parsing
                        // moves the reader by however many bits the fields use.
                        int payloadEnd = nal.Reader.GetBufferPos() + iPayloadSize;
                        switch (iPayloadType)
                        {
                            case 0:
                                BufferingPeriod = new buffering_period(nal, Vui);
                                break;
                            case 1:
                                PicTiming = new pic_timing(nal, Vui);
                                break;
                            default:
                                // Unknown payloads are passed over by their declared size in bits;
                                // the SetPos below then puts the reader at the same end position.
                                nal.Reader.SkipBits((int)iPayloadSize * 8);
                                break;
                        }
                        // A parsed payload's alignment bits and any fields not read are passed
                        // over too: the next message header starts at the payload's end.
                        nal.Reader.SetPos(payloadEnd, 0);
                    }

                    /// <summary>
                    /// Buffering period payload: the SPS id, followed by initial CPB removal delays
                    /// and offsets for each HRD present in the VUI.
                    /// </summary>
                    public class buffering_period : rbsp_with_vui
                    {

                        public ulong seq_parameter_set_id;
                        public long[] initial_cpb_removal_delay;
                        public long[] initial_cpb_removal_delay_offset;

                        [MethodImpl(MethodImplOptions.NoInlining)]
                        public buffering_period(nal_unit nal, seq_parameter_set_rbsp.vui_parameters vui)
                            : base(nal, vui)
                        {
                        }

                        [MethodImpl(MethodImplOptions.NoInlining)]
                        public override void Parse(nal_unit nal)
                        {
                            // These locals shadow the array fields; the fields are assigned only
                            // at the end, and only for lists that were created.
                            List<long> initial_cpb_removal_delay = null;
                            List<long> initial_cpb_removal_delay_offset = null;
                            seq_parameter_set_id = nal.Reader.GetUe();
                            // Without a VUI only seq_parameter_set_id is read, and both array
                            // fields remain null.
                            if (Vui != null)
                            {
                                byte delayLength;
                                if (Vui.nal_hrd_parameters_present_flag)
                                {
                                    if (initial_cpb_removal_delay == null)
                                        initial_cpb_removal_delay = new List<long>();
                                    if (initial_cpb_removal_delay_offset == null)
                                        initial_cpb_removal_delay_offset = new List<long>();

                                    // The field width comes from the HRD: for example,
                                    // initial_cpb_removal_delay_length_minus1 = 23 gives 24-bit
                                    // values.
                                    delayLength = (byte)(Vui.nal_hrd_parameters.initial_cpb_removal_delay_length_minus1 + 1);

                                    // There are cpb_cnt_minus1 + 1 delay/offset pairs; for
                                    // example, cpb_cnt_minus1 = 1 reads two pairs, that is, four
                                    // fields.
                                    for (ulong SchedSelIdx = 0; SchedSelIdx <= Vui.nal_hrd_parameters.cpb_cnt_minus1; SchedSelIdx++)
                                    {
                                        initial_cpb_removal_delay.Add((long)nal.Reader.GetBits(delayLength));
                                        initial_cpb_removal_delay_offset.Add((long)nal.Reader.GetBits(delayLength));
                                    }
                                }
                                // VCL HRD entries are appended after the NAL HRD entries in the
                                // same lists. With both HRDs present and cpb_cnt_minus1 = 0 in
                                // each, each array ends up with two entries: index 0 from NAL and
                                // index 1 from VCL.
                                if (Vui.vcl_hrd_parameters_present_flag)
                                {
                                    if (initial_cpb_removal_delay == null)
                                        initial_cpb_removal_delay = new List<long>();
                                    if (initial_cpb_removal_delay_offset == null)
                                        initial_cpb_removal_delay_offset = new List<long>();

                                    delayLength = (byte)(Vui.vcl_hrd_parameters.initial_cpb_removal_delay_length_minus1 + 1);

                                    for (ulong SchedSelIdx = 0; SchedSelIdx <= Vui.vcl_hrd_parameters.cpb_cnt_minus1; SchedSelIdx++)
                                    {
                                        initial_cpb_removal_delay.Add((long)nal.Reader.GetBits(delayLength));
                                        initial_cpb_removal_delay_offset.Add((long)nal.Reader.GetBits(delayLength));
                                    }
                                }
                            }

                            if (initial_cpb_removal_delay != null)
                                this.initial_cpb_removal_delay = initial_cpb_removal_delay.ToArray();
                            if (initial_cpb_removal_delay_offset != null)
                                this.initial_cpb_removal_delay_offset = initial_cpb_removal_delay_offset.ToArray();
                        }
                    }

                    /// <summary>
                    /// Picture timing payload: optional CPB and DPB delays, followed by an optional
                    /// pic_struct with its clock timestamps.
                    /// </summary>
                    public class pic_timing : rbsp_with_vui
                    {
                        public ulong CpbRemovalDelay;
                        public ulong DpbOutputDelay;
                        public bool CpbDpbDelaysPresent;
                        public byte PicStruct;
                        public int NumClockTS;
                        public pic_timing_loop[] ClockTimestamps;

                        /// <summary>
                        /// Uses only the first clock timestamp and passes its hours_value,
                        /// minutes_value, seconds_value and n_frames to TimeWithFrames in that
                        /// order. It returns null when pic_struct was absent or mapped to zero
                        /// timestamps.
                        /// </summary>
                        [MethodImpl(MethodImplOptions.NoInlining)]
                        public TimeWithFrames GetTimeCode()
                        {

                            byte frames = 0;
                            byte field = 0;
                            byte frame = 0;
                            if (ClockTimestamps == null || ClockTimestamps.Length == 0)
                                return null;
                            else
                            {
                                byte sec = ClockTimestamps[0].hours_value;
                                frames = ClockTimestamps[0].minutes_value;
                                field = ClockTimestamps[0].seconds_value;
                                frame = ClockTimestamps[0].n_frames;

                                return new TimeWithFrames(sec, frames, field, frame);
                            }
                        }

                        /// <summary>
                        /// Maps pic_struct to the number of clock timestamps that follow. For
                        /// example, 0 to 2 give 1, 3, 4 and 7 give 2, 5, 6 and 8 give 3, and values
                        /// 9 to 15 give 0, so no timestamps are read.
                        /// </summary>
                        [MethodImpl(MethodImplOptions.NoInlining)]
                        private int GetNumClockTS(byte picStruct)
                        {
                            switch (picStruct)
                            {
                                case 0:
                                case 1:
                                case 2:
                                    return 1;
                                case 3:
                                case 4:
                                case 7:
                                    return 2;
                                case 5:
                                case 6:
                                case 8:
                                    return 3;
                                default:
                                    return 0;
                            }
                        }

                        [MethodImpl(MethodImplOptions.NoInlining)] 
                        public pic_timing(nal_unit nal, seq_parameter_set_rbsp.vui_parameters vui)
                            : base(nal, vui)
                        {
                            Vui = vui;
                        }

                        [MethodImpl(MethodImplOptions.NoInlining)]
                        public override void Parse(nal_unit nal)
                        {
                            // With no VUI nothing is read, so all fields keep their defaults and
                            // ClockTimestamps stays null.
                            if (Vui != null)
                            {
                                if (Vui.nal_hrd_parameters_present_flag || Vui.vcl_hrd_parameters_present_flag)
                                {
                                    // Each delay width comes from the NAL HRD when one is present,
                                    // otherwise from the VCL HRD; a stored value of 23 in either
                                    // gives a 24-bit read.
                                    byte cpbRemovalDelayLength = (byte)(Vui.nal_hrd_parameters_present_flag ?
                                        Vui.nal_hrd_parameters.cpb_removal_delay_length_minus1 + 1 : Vui.vcl_hrd_parameters_present_flag ?
                                        Vui.vcl_hrd_parameters.cpb_removal_delay_length_minus1 + 1 : 24);
                                    byte dpbOutputDelayLength = (byte)(Vui.nal_hrd_parameters_present_flag ?
                                        Vui.nal_hrd_parameters.dpb_output_delay_length_minus1 + 1 : Vui.vcl_hrd_parameters_present_flag ?
                                        Vui.vcl_hrd_parameters.dpb_output_delay_length_minus1 + 1 : 24);

                                    CpbRemovalDelay = nal.Reader.GetBits(cpbRemovalDelayLength);
                                    DpbOutputDelay = nal.Reader.GetBits(dpbOutputDelayLength);
                                    // CpbDpbDelaysPresent is set only on this path, which lets
                                    // callers tell delays of 0 apart from delays that were absent.
                                    CpbDpbDelaysPresent = true;
                                }

                                if (Vui.pic_struct_present_flag)
                                {
                                    // pic_struct is a 4-bit value. For example, 3 (a top-bottom
                                    // field pair) leads to two clock timestamp entries being read.
                                    PicStruct = (byte)nal.Reader.GetBits(4);
                                    NumClockTS = GetNumClockTS(PicStruct);
                                    ClockTimestamps = new pic_timing_loop[NumClockTS];
                                    for (int i = 0; i < NumClockTS; i++)
                                        ClockTimestamps[i] = new pic_timing_loop(nal, Vui);
                                }

                            }
                        }

                        /// <summary>
                        /// One clock timestamp entry. Each entry reads a 1-bit flag; all other
                        /// fields are present only when that flag is set.
                        /// </summary>
                        public class pic_timing_loop : rbsp_with_vui
                        {
                            /// <summary>
                            /// The private fields are only used during parsing; only n_frames and
                            /// the time values are read elsewhere.
                            /// </summary>
                            private bool clock_timestamp_flag;
                            private byte ct_type;
                            private bool nuit_field_based_flag;
                            private byte counting_type;
                            private bool full_timestamp_flag;
                            private bool discontinuity_flag;
                            private bool cnt_dropped_flag;
                            public byte n_frames;
                            public byte seconds_value;
                            public byte minutes_value;
                            public byte hours_value;
                            private bool seconds_flag;
                            private bool minutes_flag;
                            private bool hours_flag;
                            private byte time_offset_length;
                            private long time_offset;

                            [MethodImpl(MethodImplOptions.NoInlining)]
                            public pic_timing_loop(nal_unit nal, seq_parameter_set_rbsp.vui_parameters vui)
                                : base(nal, vui)
                            {
                                Vui = vui;
                            }

                            [MethodImpl(MethodImplOptions.NoInlining)]
                            public override void Parse(nal_unit nal)
                            {
                                // When clock_timestamp_flag is 0, nothing more is read for this
                                // entry and every value stays 0.
                                clock_timestamp_flag = nal.Reader.GetBits(1) == 1uL;
                                if (clock_timestamp_flag)
                                {
                                    ct_type = (byte)nal.Reader.GetBits(2);
                                    nuit_field_based_flag = nal.Reader.GetBits(1) == 1uL;
                                    counting_type = (byte)nal.Reader.GetBits(5);
                                    full_timestamp_flag = nal.Reader.GetBits(1) == 1uL;
                                    discontinuity_flag = nal.Reader.GetBits(1) == 1uL;
                                    cnt_dropped_flag = nal.Reader.GetBits(1) == 1uL;
                                    n_frames = (byte)nal.Reader.GetBits(8);
                                    // With full_timestamp_flag set, seconds, minutes and hours are
                                    // all read at fixed widths of 6, 6 and 5 bits.
                                    if (full_timestamp_flag)
                                    {
                                        seconds_value = (byte)nal.Reader.GetBits(6);
                                        minutes_value = (byte)nal.Reader.GetBits(6);
                                        hours_value = (byte)nal.Reader.GetBits(5);
                                    }
                                    else
                                    {
                                        // Without a full timestamp, each part is optional and
                                        // nested: minutes can be present only if seconds are, and
                                        // hours only if minutes are. Any part left out stays 0.
                                        seconds_flag = nal.Reader.GetBits(1) == 1uL;
                                        if (seconds_flag)
                                        {
                                            seconds_value = (byte)nal.Reader.GetBits(6);
                                            minutes_flag = nal.Reader.GetBits(1) == 1uL;
                                            if (minutes_flag)
                                            {
                                                minutes_value = (byte)nal.Reader.GetBits(6);
                                                hours_flag = nal.Reader.GetBits(1) == 1uL;
                                                if (hours_flag)
                                                    hours_value = (byte)nal.Reader.GetBits(5);
                                            }
                                        }
                                    }
                                    // The first HRD's time_offset_length takes priority; with no
                                    // HRD the length is inferred as 24 bits.
                                    time_offset_length = Vui.nal_hrd_parameters_present_flag ?
                                        Vui.nal_hrd_parameters.time_offset_length : Vui.vcl_hrd_parameters_present_flag ?
                                        Vui.vcl_hrd_parameters.time_offset_length : (byte)24;
                                    // A time_offset_length of 0 means no offset field exists, so
                                    // time_offset stays 0.
                                    if (time_offset_length > 0)
                                    {
                                        time_offset = (long)nal.Reader.GetBits(time_offset_length);
                                        // time_offset is a two's-complement value of
                                        // time_offset_length bits. For example, with length 5 the
                                        // raw value 30 (binary 11110) has its top bit set, so ~30
                                        // & 31 = 1, plus 1 gives 2, and the result is -2.
                                        if ((time_offset & 1 << time_offset_length - 1) != 0)
                                            time_offset = -((~time_offset & (1 << time_offset_length) - 1) + 1);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// One NAL unit taken from an Annex B buffer, which still starts with its start code.
            /// It exposes the header fields and a bit reader over the payload, positioned after the
            /// one-byte header.
            /// </summary>
            public class nal_unit
            {
                public byte nal_ref_idc;
                public byte nal_unit_type;
                /// <summary>
                /// This is 2 for a three-byte start code and 3 for a four-byte one, that is, the
                /// number of zero bytes before the 0x01.
                /// </summary>
                public byte leading_zero_bytes;
                public BitArrayReader Reader;

                /// <summary>
                /// Copies data from start onward, dropping each 0x03 byte that directly follows two
                /// 0x00 bytes. The result array is first sized to the whole input and then trimmed
                /// to the number of bytes kept.
                /// </summary>
                [MethodImpl(MethodImplOptions.NoInlining)]
                private byte[] RemoveEmulationPreventionBytes(byte[] data, int start)
                {
                    byte[] result = new byte[data.Length];
                    int i = 0;
                    // The test looks at the input array, not the output, so the two zeros before a
                    // dropped 0x03 are the original bytes. start is at least 4, so index - 2 never
                    // goes below 0.
                    for (int index = start; index < data.Length; index++)
                        if (!(data[index] == 3 && data[index - 1] == 0 && data[index - 2] == 0))
                            result[i++] = data[index];

                    Array.Resize(ref result, i);

                    return result;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                public nal_unit(byte[] data)
                {
                    // A 0x01 at index 2 means the start code is 00 00 01 and the header byte is at
                    // index 3; otherwise a four-byte 00 00 00 01 is assumed and the header byte is
                    // at index 4.
                    int headerOffset = (data.Length > 2 && data[2] == 1) ? 3 : 4;
                    leading_zero_bytes = (byte)(headerOffset - 1);
                    // Input too short to hold a header byte yields an empty reader, and
                    // nal_ref_idc and nal_unit_type stay 0.
                    if (headerOffset >= data.Length)
                    {
                        Reader = new BitArrayReader(new byte[0]);
                        return;
                    }
                    // The header byte holds nal_ref_idc in bits 5 to 6 and the type in bits 0 to
                    // 4. For example, 0x65 gives ref_idc 3 and type 5, and 0x09 gives ref_idc 0
                    // and type 9.
                    nal_ref_idc = (byte)((data[headerOffset] >> 5) & 0x03);
                    nal_unit_type = (byte)(data[headerOffset] & 0x1f);
                    Reader = new BitArrayReader(RemoveEmulationPreventionBytes(data, headerOffset + 1));
                }
            }
            /// <summary>
            /// Per-picture data collected from one access unit by ParseFrame, together with values
            /// derived from its SEI and slice header.
            /// </summary>
            private class frame_info
            {
                public access_unit_delimiter_rbsp AccessUnitDelimiter;
                public seq_parameter_set_rbsp Sps;
                public pic_parameter_set_rbsp Pps;
                public slice_header SliceHeader;
                public List<sei_rbsp> SeiList;
                public long StartPosition;
                public long EndPosition;
                public long Pts;
                public long Dts;
                public double Duration;
                public int FrameIndex;
                public bool IsKeyFrame;
                public bool IsGopStart;
                public long Size;
                public bool closed_gop;
                public bool IsEndSequence, PtsSwapped;
                public int NoSHPb;
                public double Fov_fix;

                // The display order of the picture within its group: its pic_order_cnt_lsb.
                public long GetPTS() { return SliceHeader == null ? 0 : (long)SliceHeader.pic_order_cnt_lsb; }

                // A picture lasts as many clock ticks as it has fields.
                public long FrameDuration() { return GetFieldCount(); }


                /// <summary>
                /// Returns the DPB output delay from the first SEI NAL that had picture timing, or
                /// 0 when there is no such SEI.
                /// </summary>
                [MethodImpl(MethodImplOptions.NoInlining)]
                [SpecialName]
                public ulong GetDpbOutputDelay()
                {
                    if (this.SeiList != null)
                        foreach (sei_rbsp sei in this.SeiList)
                            if (sei.HasPicTiming)
                                return sei.DpbOutputDelay;

                    return 0;
                }

                /// <summary>
                /// pic_struct is taken from the first SEI NAL that has picture timing. Without that
                /// it falls back to the slice header's field_pic_flag (1 for a field, 0 for a
                /// frame), and 255 when neither exists. The SEI list is rescanned on every access.
                /// </summary>
                public byte pic_struct
                {
                    [MethodImpl(MethodImplOptions.NoInlining)]
                    get
                    {
                        if (SeiList != null)
                            foreach (sei_rbsp sei in SeiList)
                                if (sei.HasPicTiming)
                                    return sei.PicStruct;
                        if (SliceHeader != null)
                            return (byte)(SliceHeader.field_pic_flag ? 1 : 0);
                        return 255;
                    }
                }

                /// <summary>
                /// Maps pic_struct to the number of fields the picture covers. For example, a
                /// single field (1 or 2) gives 1, 5 or 6 give 3, frame doubling (7) gives 4, frame
                /// tripling (8) gives 6, and 255 or any other unlisted value falls to 2.
                /// </summary>
                [MethodImpl(MethodImplOptions.NoInlining)]
                [SpecialName]
                public byte GetFieldCount()
                {
                    switch (pic_struct)
                    {
                        case 1:
                        case 2:
                            return 1;
                        case 0:
                        case 3:
                        case 4:
                            return 2;
                        case 5:
                        case 6:
                            return 3;
                        case 7:
                            return 4;
                        case 8:
                            return 6;
                        default:
                            return 2;
                    }
                }

                /// <summary>
                /// Requires AccessUnitDelimiter to be set. Field pictures are numbered from
                /// primary_pic_type * 2 + pic_struct + 3, so type 0 with pic_struct 1 gives 4 and
                /// with pic_struct 2 gives 5. Frames get primary_pic_type + 1, so type 0 gives 1.
                /// </summary>
                [MethodImpl(MethodImplOptions.NoInlining)]
                [SpecialName]
                public byte GetPictureType()
                {
                    if (pic_struct == 1 || pic_struct == 2)
                        return (byte)(this.AccessUnitDelimiter.primary_pic_type * 2 + pic_struct + 3);
                    return (byte)(this.AccessUnitDelimiter.primary_pic_type + 1);
                }

                /// <summary>
                /// Searches every message of every SEI NAL and returns the first non-null picture
                /// timing timecode. When there is none, it returns an empty TimeWithFrames rather
                /// than null.
                /// </summary>
                [MethodImpl(MethodImplOptions.NoInlining)]
                [SpecialName]
                public TimeWithFrames GetTimeCode()
                {
                    if (this.SeiList != null)
                        foreach (sei_rbsp sei in SeiList)
                            if (sei.Messages != null)
                                foreach (var message in sei.Messages)
                                    if (message.PicTiming != null)
                                    {
                                        TimeWithFrames time = message.PicTiming.GetTimeCode();

                                        if (time != null)
                                            return time;
                                    }
                    return new TimeWithFrames();
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                public frame_info()
                {
                }
            }
            private partial class GOPsMaker
            {
                /// <summary>
                /// Current capacity of bufferQueue; it grows when the fill position reaches it.
                /// </summary>
                private int currentQueueLength; //currentQueueLength
                private byte[] bufferQueue; //BufferQueue
                /// <summary>
                /// Fill count of bufferQueue and the index the next stream byte is written to; it
                /// carries over between calls.
                /// </summary>
                private int bufferDelimiterPosition; //bufferDelimiterPosition
                private long queueStartPosition; //queueStartPosition
                private int chunkSize; //chunkSize
                private BufferedStream videoFileStream; //videoFileStream
                private FrameNals currentFrameNals;
                private List<FrameNals> frameNalsList;
                private seq_parameter_set_rbsp.vui_parameters vui;

                /// <summary>
                /// Appends stream bytes to bufferQueue until the five bytes 00 00 00 01 09 (a
                /// four-byte start code followed by an access unit delimiter header) end at the
                /// current index. It returns false if the stream ends first.
                /// </summary>
                [MethodImpl(MethodImplOptions.NoInlining)]
                private bool ReadUntilNextDelimiter(BufferedStream stream, out long startPosition, out long length)
                {
                    long position = stream.Position;
                    long streamLength = stream.Length;
                    // startPosition is the stream offset that corresponds to buffer index 0. After
                    // a reset to 5, that is the offset of the delimiter found by the previous
                    // call.
                    startPosition = position - bufferDelimiterPosition; 
                    while (position < streamLength)
                    {
                        // When the buffer is full it grows by 100 KiB, so a unit larger than the
                        // buffer costs repeated resizes.
                        if (bufferDelimiterPosition == currentQueueLength)
                        {
                            currentQueueLength += 1024 * 100;
                            Array.Resize(ref bufferQueue, currentQueueLength);
                        }
                        bufferQueue[bufferDelimiterPosition] = (byte)stream.ReadByte();
                        position++;
                        // The > 4 test means a delimiter ending at index 4, at the very start of
                        // the buffer, does not count as the end of a unit.
                        if (bufferDelimiterPosition > 4 && bufferQueue[bufferDelimiterPosition - 4] == 0 && bufferQueue[bufferDelimiterPosition - 3] == 0 &&
                            bufferQueue[bufferDelimiterPosition - 2] == 0 && bufferQueue[bufferDelimiterPosition - 1] == 1 && bufferQueue[bufferDelimiterPosition] == 9)
                        {
                            bufferDelimiterPosition++;
                            // length covers the bytes from startPosition up to the new delimiter,
                            // excluding its five bytes. For example, if the previous delimiter is
                            // at offset 0 and the next one is at offsets 100 to 104, the stream is
                            // at 105 and length = 105 - 0 - 5 = 100.
                            length = stream.Position - startPosition - 5;
                            return true;
                        }
                        bufferDelimiterPosition++;
                    }
                    // At the end of the stream, length covers everything read from startPosition.
                    length = stream.Position - startPosition;
                    return false;
                }

                /// <summary>
                /// Reads one access unit and slices the buffered bytes into NALs at each 00 00 01,
                /// with every slice keeping its own start code. bufferQueue and
                /// bufferDelimiterPosition are carried across calls, so calls must be made in
                /// stream order.
                /// </summary>
                [MethodImpl(MethodImplOptions.NoInlining)]
                private bool ReadNextAccessUnit(BufferedStream stream, out List<nal_unit> nals, out long startPosition, out long length)
                {
                    bool found = ReadUntilNextDelimiter(stream, out startPosition, out length);

                    nals = new List<nal_unit>();

                    int nalStart = 0;
                    int nalEnd = 0;
                    int nalSize = 0;
                    byte[] nalBytes;
                    // Scanning starts at index 5, so start codes in the first five slots do not
                    // split off a NAL. The upper bound still lets the 00 00 01 of the closing
                    // delimiter be found, which ends the unit's last NAL just before that
                    // delimiter.
                    for (int index = 5; index < bufferDelimiterPosition - 3; index++)
                    {
                        if (bufferQueue[index] == 0 && bufferQueue[index + 1] == 0 && bufferQueue[index + 2] == 1)
                        {
                            // A zero just before 00 00 01 belongs to a four-byte start code, so
                            // the cut moves one byte earlier and that zero goes to the next NAL.
                            if (bufferQueue[index - 1] == 0)
                                nalEnd = index - 1;
                            else
                                nalEnd = index;
                            nalSize = nalEnd - nalStart;
                            nalBytes = new byte[nalSize];
                            Array.Copy(bufferQueue, nalStart, nalBytes, 0, nalSize);
                            nals.Add(new nal_unit(nalBytes));
                            // The next NAL begins at this cut, so it includes its start code,
                            // which is what nal_unit uses to find its header byte.
                            nalStart = nalEnd;
                        }
                    }
                    // Only at the end of the stream is the tail after the last cut emitted as a
                    // NAL. When a delimiter was found, its bytes are not emitted here.
                    if (!found && nalStart < bufferDelimiterPosition)
                    {
                        nalSize = bufferDelimiterPosition - nalStart;
                        nalBytes = new byte[nalSize];
                        Array.Copy(bufferQueue, nalStart, nalBytes, 0, nalSize);
                        nals.Add(new nal_unit(nalBytes));
                    }
                    // Resetting to 5 keeps slots 0 to 4 in place and writes the next unit's bytes
                    // after them, matching the startPosition arithmetic in ReadUntilNextDelimiter.
                    if (found)
                        bufferDelimiterPosition = 5;
                    return found;
                }

                /// <summary>
                /// Builds a frame_info from one access unit's NALs in their order. Only the first
                /// SPS, PPS, delimiter and slice header are kept, while every SEI NAL is added to
                /// SeiList.
                /// </summary>
                [MethodImpl(MethodImplOptions.NoInlining)]
                private frame_info ParseFrame(List<nal_unit> nals, seq_parameter_set_rbsp.vui_parameters vuiParameters, ref int pendingCount, bool resetPending)
                {
                    frame_info frame = new frame_info();
                    foreach (nal_unit nal in nals)
                    {
                        byte nalType = nal.nal_unit_type;
                        switch (nal.nal_unit_type)
                        {
                            case 6:
                                {
                                    if (frame.SeiList == null)
                                        frame.SeiList = new List<sei_rbsp>();
                                    // An explicit VUI argument takes priority. Otherwise the VUI
                                    // of an SPS seen earlier in this same unit is used, so an SEI
                                    // that comes before the SPS gets a null VUI and reads no
                                    // HRD-dependent fields.
                                    seq_parameter_set_rbsp.vui_parameters seiVui = vuiParameters;
                                    if (seiVui == null && frame.Sps != null)
                                        seiVui = frame.Sps.vui;
                                    frame.SeiList.Add(new sei_rbsp(nal, seiVui));
                                    // When resetPending is true, an SEI or slice NAL clears the
                                    // caller's pendingCount.
                                    if (resetPending && pendingCount != 0)
                                        pendingCount = 0;
                                    break;
                                }
                            // Types 7 and 15 are both parsed as seq_parameter_set_rbsp, and the
                            // first one in the unit wins.
                            case 15:
                            case 7:
                                if (frame.Sps == null)
                                    frame.Sps = new seq_parameter_set_rbsp(nal);
                                break;
                            case 8:
                                if (frame.Pps == null)
                                    frame.Pps = new pic_parameter_set_rbsp(nal);
                                break;
                            case 9:
                                if (frame.AccessUnitDelimiter == null)
                                    frame.AccessUnitDelimiter = new access_unit_delimiter_rbsp(nal);
                                break;
                            // Types 1, 5, 19 and 20 are slice NALs. A header is parsed only while
                            // the slice header or the delimiter is still missing, using whatever
                            // SPS this unit has so far, which may be null.
                            case 20:
                            case 19:
                            case 5:
                            case 1:
                                {
                                    if (resetPending && pendingCount != 0)
                                        pendingCount = 0;

                                    if (frame.AccessUnitDelimiter == null || frame.SliceHeader == null)
                                    {
                                        slice_header header = new slice_header(nal, frame.Sps);
                                        if (frame.SliceHeader == null)
                                            frame.SliceHeader = header;
                                        // When the unit had no delimiter NAL before its first
                                        // slice, a delimiter is derived from the slice header,
                                        // which GetPictureType needs.
                                        if (frame.AccessUnitDelimiter == null)
                                            frame.AccessUnitDelimiter = header.ToAccessUnitDelimiter();
                                    }
                                }
                                break;
                            case 2:
                            case 3:
                            case 4:
                            default:
                                break;
                        }
                    }
                    return frame;
                }

                /// <summary>
                /// Starts with a 1 MiB buffer whose capacity matches currentQueueLength; the fill
                /// position starts at 0.
                /// </summary>
                [MethodImpl(MethodImplOptions.NoInlining)]
                public GOPsMaker(BufferedStream stream)
                {
                    currentQueueLength = 1024 * 1024;
                    bufferQueue = new byte[1024 * 1024];
                    videoFileStream = stream;
                }

            }
        }
    }
}
