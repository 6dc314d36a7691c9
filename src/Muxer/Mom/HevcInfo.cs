/*
 * Parses HEVC NAL units and the SEI messages read from them, and keeps per-picture state in
 * frame_info. A nal_unit is built from a byte array that begins with a three- or four-byte start
 * code. It splits off the two header bytes, drops emulation-prevention 0x03 bytes and exposes the
 * rest through one BitArrayReader, rbsp_byte. Each SEI-level parser reads from that same reader in
 * field order, so the order of reads is part of the format. Within one SEI message a parser may
 * stop early, because sei_message.Parse then moves the reader to the declared payload end.
 * sei_rbsp gathers the messages of one SEI unit, and frame_info answers metadata queries by
 * searching its list of those units and falling back to the last slice header.
 */
using System;
using System.Collections.Generic;

namespace Muxer.Mom
{
    public partial class Hevc : MediaFile
    {
        private partial class video_sequence
        {
            /// <summary>The HEVC NAL unit types that the parser tells apart (ITU-T H.265, table 7-1).</summary>
            public enum NalUnitType : byte
            {
                /// <summary>
                /// Values 0 to 9 are the trailing and leading picture types and 16 to 21 the IRAP
                /// types; 10 to 15 and 22 are not declared. In this file RSV_IRAP_VCL23 appears
                /// only as the upper bound of the range test in SkipHeader.
                /// </summary>
                TRAIL_N = 0, TRAIL_R = 1, TSA_N = 2, TSA_R = 3, STSA_N = 4, STSA_R = 5, RADL_N = 6, RADL_R = 7, RASL_N = 8, RASL_R = 9,
                BLA_W_LP = 16, BLA_W_RADL = 17, BLA_N_LP = 18, IDR_W_RADL = 19, IDR_N_LP = 20, CRA_NUT = 21, RSV_IRAP_VCL23 = 23
            }

            /// <summary>
            /// One NAL unit: its header fields, taken from the two bytes after the start code, and
            /// a reader over the payload bytes that follow them.
            /// </summary>
            public class nal_unit
            {
                public byte nal_unit_type;
                /// <summary>
                /// Only the upper five bits of the second header byte go into this field; the first
                /// header byte does not add to it.
                /// </summary>
                public byte nuh_layer_id;
                /// <summary>
                /// The low three bits of the second header byte. For a type-36 unit this byte is
                /// not read, so the field stays 0.
                /// </summary>
                public byte nuh_temporal_id_plus1;
                /// <summary>
                /// This is start - 1: 2 after a three-byte start code and 3 after a four-byte one.
                /// </summary>
                public byte nal_unit_header_bytes;
                /// <summary>
                /// Shared by every parser that takes this nal_unit, so its position carries over
                /// from one parse to the next.
                /// </summary>
                public BitArrayReader rbsp_byte;
                public bool error = false;
                public long n0;
                public bool slice_header_parsed;

                /// <summary>
                /// True for the 16 declared types 0 to 9 and 16 to 21. RSV_IRAP_VCL23, the
                /// undeclared reserved types 10 to 15 and 22, and every type from 24 upward give
                /// false. For example TRAIL_R (1) gives true, and 35 gives false.
                /// </summary>
                public bool VcL()
                {
                    if (nal_unit_type == (byte)NalUnitType.TRAIL_N ||
                        nal_unit_type == (byte)NalUnitType.TRAIL_R ||
                        nal_unit_type == (byte)NalUnitType.TSA_N ||
                        nal_unit_type == (byte)NalUnitType.TSA_R ||
                        nal_unit_type == (byte)NalUnitType.STSA_N ||
                        nal_unit_type == (byte)NalUnitType.STSA_R ||
                        nal_unit_type == (byte)NalUnitType.RADL_N ||
                        nal_unit_type == (byte)NalUnitType.RADL_R ||
                        nal_unit_type == (byte)NalUnitType.RASL_N ||
                        nal_unit_type == (byte)NalUnitType.RASL_R ||
                        nal_unit_type == (byte)NalUnitType.BLA_W_LP ||
                        nal_unit_type == (byte)NalUnitType.BLA_W_RADL ||
                        nal_unit_type == (byte)NalUnitType.BLA_N_LP ||
                        nal_unit_type == (byte)NalUnitType.IDR_W_RADL ||
                        nal_unit_type == (byte)NalUnitType.IDR_N_LP ||
                        nal_unit_type == (byte)NalUnitType.CRA_NUT)
                    {
                        return true;
                    }
                    else
                        return false;
                }

                /// <summary>
                /// ピクチャの最初のnal_unitかを判定する。
                /// </summary>
                public bool FirstVcLNalUnitOfPicture
                {
                    get
                    {
                        // Tests the top bit of the first payload byte, which for a slice segment
                        // is first_slice_segment_in_pic_flag. It reads the buffer directly, so the
                        // reader's position does not matter. A first byte of 0xA0 gives true and
                        // 0x40 gives false, and a null or empty buffer gives false.
                        return rbsp_byte.buffer != null && rbsp_byte.buffer.Length != 0 && (rbsp_byte.buffer[0] >> 7) != 0;
                    }
                }

                /// <summary>
                /// Ceiling of the base-2 logarithm: 5 gives 3 (log2 5 ≈ 2.32) and 1 gives 0. x must
                /// be positive, because a logarithm of zero or of a negative number yields no
                /// usable integer.
                /// </summary>
                private int Log2Ceil(int x)
                {
                    return (int)Math.Ceiling(Math.Log(x, 2));
                }

                /// <summary>
                /// スライスヘッダからslice_typeを読み取り、読み込み位置を先頭に戻す。
                /// </summary>
                public int SkipHeader()
                {
                    // The read order must match the slice header: one flag bit, then a second flag
                    // bit only for types in the range BLA_W_LP to RSV_IRAP_VCL23, then the skipped
                    // parameter set id, then the slice type of a picture's first slice segment.
                    rbsp_byte.GetBits(1);
                    // Types 16 to 23 carry one more flag bit. IDR_W_RADL (19) therefore reads two
                    // flag bits before the parameter set id, while TRAIL_R (1) reads one.
                    if (nal_unit_type >= (byte)NalUnitType.BLA_W_LP && nal_unit_type <= (byte)NalUnitType.RSV_IRAP_VCL23)
                    {
                        rbsp_byte.GetBits(1);
                    }
                    // The exp-Golomb parameter set id is read only to move past it; its value is
                    // dropped.
                    rbsp_byte.GetUe();
                    var slice_type = (int)rbsp_byte.GetUe();
                    // Without this rewind, any later read of this unit, such as a full slice
                    // header parse, would start partway through the header. Callers can therefore
                    // ask for the slice type first.
                    rbsp_byte.Reset();
                    return slice_type;
                }

                /// <summary>
                /// Maps 0 to 2, 1 to 1 and 2 to 0. Any other input also gives 0, because location
                /// keeps its starting value when no case matches; for example, 3 gives 0.
                /// </summary>
                public int TimingLocation(int x)
                {
                    int location = 0;
                    switch (x)
                    {
                        case 0:
                            location = 2;
                            break;
                        case 1:
                            location = 1;
                            break;
                        case 2:
                            location = 0;
                            break;
                    }
                    return location;
                }

                /// <summary>
                /// Copies the bytes from start to the end of the array and leaves out each 0x03
                /// that directly follows two zero bytes. The test looks at the input array, not the
                /// output, so 00 00 03 01 becomes 00 00 01. The output array is first sized to the
                /// whole input and then trimmed to the count of bytes kept. Because of the
                /// lookback, start must be at least 2; the constructor always passes an index past
                /// the header.
                /// </summary>
                private byte[] ep_to_sodb(byte[] rbsp, int start)
                {
                    var sodb = new byte[rbsp.Length];
                    var index = 0;
                    for (int i = start; i < rbsp.Length; i++)
                    {
                        if (rbsp[i] == 3 && rbsp[i - 1] == 0 && rbsp[i - 2] == 0)
                        { } //0x000003は削除する
                        else
                        {
                            sodb[index++] = rbsp[i];
                        }
                    }
                    Array.Resize(ref sodb, index);
                    return sodb;
                }

                /// <summary>
                /// The input must begin with a start code. Without one, the header offset and every
                /// field after it are read from the wrong bytes.
                /// </summary>
                public nal_unit(byte[] input)
                {
                    // A 1 at index 2 means a 00 00 01 prefix, so the header starts at index 3. Any
                    // other byte there is taken as a four-byte 00 00 00 01 prefix, so the header
                    // starts at index 4.
                    int start = input[2] == 1 ? 3 : 4;
                    nal_unit_header_bytes = (byte)(start - 1);
                    // The six-bit type sits above the lowest bit of the first header byte. For
                    // example 0x40 gives 32 and 0x46 gives 35. A set top bit would also pass into
                    // the result.
                    nal_unit_type = (byte)(input[start] >> 1);
                    // A type-35 unit whose array ends at or before start + 2 gets two bytes added.
                    // Then 1 is written as its second header byte and 16 as its first payload
                    // byte, so that the header split and the reader below have bytes to read. A
                    // unit of length start + 2 ends with one trailing zero byte after this.
                    if (input.Length - 1 <= start + 1 && nal_unit_type == 35)
                    {//aud_dummyのとき
                        Array.Resize(ref input, input.Length + 2);
                        input[start + 1] = 1;
                        input[start + 2] = 16;
                    }
                    // 36 is the end-of-sequence type in H.265. For it the second header byte is
                    // not read at all.
                    if (nal_unit_type != 36)
                    {
                        nuh_layer_id = (byte)(input[start + 1] >> 3);
                        nuh_temporal_id_plus1 = (byte)(input[start + 1] & 7);
                    }
                    // The payload starts two bytes past the header start. For a unit that ends
                    // there, the reader gets an empty buffer.
                    rbsp_byte = new BitArrayReader(ep_to_sodb(input, start + 2));
                }
            }

            private partial class frame_info
            {
                public access_unit_delimiter_rbsp aud;
                public seq_parameter_set_rbsp sps;
                public video_parameter_set_rbsp vps;
                public pic_parameter_set_rbsp pps;

                /// <summary>
                /// The slice header most recently recorded for this picture. FirstVcLNalUnit, the
                /// pic_struct fallback, GetPTS and IsIdr all read it, and null means no slice has
                /// been seen yet.
                /// </summary>
                public slice_header lastVclUnit;
                /// <summary>
                /// Searched in list order by MasterDisplay, ContentLightInfo, Udata and pic_struct;
                /// the first SEI unit that matches wins.
                /// </summary>
                public List<sei_rbsp> seis;

                public long start = 0;
                public long end = 0;
                public long decodingStart = 0;
                public long decodingEnd = 0;
                public double tOutput = 0;

                public int pic_struct_value = 0;

                public bool hasVui = false;
                public bool hasAud = false;
                public bool hasSps = false;
                public bool hasVps = false;
                public bool hasPps = false;
                public bool hasSlice = false;
                public bool hasHevcSeI = false;
                public bool hasSeiUdata = false;

                /// <summary>
                /// With no slice recorded yet, the next VCL unit is taken as the first of the
                /// picture. Otherwise the answer comes from the last slice header's own test.
                /// </summary>
                public bool FirstVcLNalUnit()
                {
                    if (lastVclUnit == null)
                    {
                        return true;
                    }
                    else
                    {
                        return lastVclUnit.FirstSliceSegmentInPic();
                    }
                }

                /// <summary>
                /// The first SEI unit in the list that holds mastering display data supplies it.
                /// Within one unit, sei_rbsp.Parse keeps the last such message, so the first unit
                /// wins across units and the last message wins within a unit. The result is null
                /// when seis is null, empty or has no match.
                /// </summary>
                public mastering_display_colour_volume MasterDisplay
                {
                    get
                    {
                        if (seis != null)
                        {
                            foreach (var sei in seis)
                            {
                                if (sei.m_masterDisplay != null)
                                {
                                    return sei.m_masterDisplay;
                                }
                            }
                        }
                        return null;
                    }
                }

                /// <summary>
                /// Found in the same way as MasterDisplay: the first unit in list order, and within
                /// that unit its last content light message.
                /// </summary>
                public content_light_info ContentLightInfo
                {
                    get
                    {
                        if (seis != null)
                        {
                            foreach (var sei in seis)
                            {
                                if (sei.m_contentLightInfo != null)
                                {
                                    return sei.m_contentLightInfo;
                                }
                            }
                        }
                        return null;
                    }
                }

                /// <summary>
                /// Follows the same search order as MasterDisplay. The result is the T.35 header
                /// data even when no ST 2094-40 payload was recognised in it.
                /// </summary>
                public user_data_registered_itu_t_t35 Udata
                {
                    get
                    {
                        if (seis != null)
                        {
                            foreach (var sei in seis)
                            {
                                if (sei.m_udata != null)
                                {
                                    return sei.m_udata;
                                }
                            }
                        }
                        return null;
                    }
                }

                /// <summary>
                /// <para>pic_timing()に含まれる、pic_structを取得する。</para>
                /// <para>見つからない場合は、(byte)0xFFを返す</para>
                /// </summary>
                public byte pic_struct
                {
                    // Checks three sources in turn: the first SEI unit that recorded a pic_timing
                    // message, then the last slice header, and only when both are missing the 0xFF
                    // marker.
                    get
                    {
                        if (seis != null)
                        {
                            foreach (var sei in seis)
                            {
                                if (sei.ptFlag)
                                {
                                    return sei.pic_struct;
                                }
                            }
                        }
                        if (lastVclUnit != null)
                        {
                            // A frame picture is 0 (two fields), a field picture 1, as for AVC.
                            if (lastVclUnit.field_pic_flag == 0)
                            {
                                return 0;
                            }
                            else
                            {
                                return 1;
                            }
                        }
                        return (byte)0xFF;
                    }
                }

                // Times in field ticks, set by GOPsMaker.ReadGop; as the main loop names them, pts
                // follows decode order and dts the presentation.
                public long pts, dts;
                public long size, offset;
                public double time_offset;
                public int following_frames;
                public bool stream_end, split_found, single_gop, dts_swapped;
                public bool key_frame, closed_gop, open_gop, aud_missing, pic_type_not_same;
                /// <summary>
                /// Raw RPU bytes for the picture. The rpu property returns them as they are, and
                /// GetDoviRpu only tests whether they are present.
                /// </summary>
                public byte[] dovi_rpu;

                // The display order of the picture within its group.
                public long GetPTS()
                {
                    // Returns only the slice's picture order count LSB field. It wraps around at a
                    // power of two set by the SPS, so comparing values across a wrap needs care.
                    // With no slice the result is 0.
                    return lastVclUnit == null ? 0 : lastVclUnit.slice_pic_order_cnt_lsb;
                }

                // An IDR picture starts its picture order count afresh.
                public bool IsIdr()
                {
                    // False when no slice has been recorded, even if the picture turns out to be
                    // an IDR later.
                    return lastVclUnit != null && lastVclUnit.IsIdr();
                }

                // A picture lasts as many clock ticks as it has fields.
                public long FrameDuration()
                {
                    return GetFieldCount();
                }

                // HDR10+ dynamic metadata (ST 2094-40) carried in registered user data.
                public ST2094_40_data GetHdrMetadata()
                {
                    // Null when no SEI unit has registered user data. Also null when the first one
                    // found did not pass the header test in the user_data_registered_itu_t_t35
                    // constructor.
                    return Udata == null ? null : Udata.ST2094_40_data;
                }

                // Dolby display-management metadata (ST 2094-10) carried in registered user data.
                public ST2094_10_data GetDove()
                {
                    return Udata == null ? null : Udata.ST2094_10_data;
                }

                // The Dolby Vision RPU unit (NAL type 62) of the picture, when it has one.
                public frame_info GetDoviRpu()
                {
                    // Returns the frame itself rather than the bytes. The result is non-null
                    // exactly when dovi_rpu is set, and the bytes are then read through rpu.
                    return dovi_rpu == null ? null : this;
                }

                public byte[] rpu
                {
                    get { return dovi_rpu; }
                }

                // Decoded picture buffer size the SPS asks for, at its highest sub-layer.
                public int GetFrameBuffer()
                {
                    // Uses the entry for the highest sub-layer and adds 1. For example, with
                    // sps_max_sub_layers_minus1 = 0 and entry 0 = 4, the result is 5. The result
                    // is 0 when there is no SPS or no such array.
                    return sps == null || sps.sps_max_dec_pic_buffering_minus1 == null ? 0 : (int)sps.sps_max_dec_pic_buffering_minus1[sps.sps_max_sub_layers_minus1] + 1;
                }
            }

            /// <summary>
            /// Reads the T.35 header fields and parses a payload further only when they match the
            /// ST 2094-40 pattern tested below.
            /// </summary>
            public class user_data_registered_itu_t_t35
            {
                public byte itu_t_t35_country_code;
                public uint itu_t_t35_provider_code;
                public int user_identifier;
                public byte user_data_type_code;
                public ST2094_10_data ST2094_10_data;
                public ST2094_40_data ST2094_40_data;
                public byte cc_count;

                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                public user_data_registered_itu_t_t35(nal_unit c)
                {
                    // The read order is 8 bits of country code, 16 bits of provider code, then 16
                    // bits of user identifier. It must stay in this order, because the reader is
                    // shared with the payload parser that follows.
                    itu_t_t35_country_code = (byte)c.rbsp_byte.GetBits(8);
                    itu_t_t35_provider_code = (uint)c.rbsp_byte.GetBits(16);
                    user_identifier = (int)c.rbsp_byte.GetBits(16);
                    // This byte is used for the test below. ST2094_40_data then starts its own
                    // read with application_identifier, which the test expects to equal 4.
                    var next8 = (int)c.rbsp_byte.NextBits(8);
                    // All four values must match. For any other user data only the three header
                    // fields are kept and both metadata references stay null; sei_message.Parse
                    // then moves the reader past the rest of the payload.
                    if (itu_t_t35_country_code == 0xB5 && itu_t_t35_provider_code == 60 && user_identifier == 1 && next8 == 0x04)
                    {
                        ST2094_40_data = new ST2094_40_data(c);
                    }
                }
            }

            public partial class ST2094_40_data
            {
                /// <summary>
                /// Reads the fields in their bit order from the shared reader. Each array is sized
                /// by a count read just before it, so a wrong width anywhere shifts every later
                /// field.
                /// </summary>
                public ST2094_40_data(nal_unit c)
                {
                    application_identifier = (byte)c.rbsp_byte.GetBits(8);
                    application_version = (byte)c.rbsp_byte.GetBits(8);
                    // A two-bit count, so 0 to 3 windows. Each HDR10PlusWindow reads its own
                    // fields from the same reader before the luminance fields below are read.
                    num_windows = (byte)c.rbsp_byte.GetBits(2);
                    windows = new HDR10PlusWindow[num_windows];
                    for (int w = 0; w < num_windows; w++)
                    {
                        windows[w] = new HDR10PlusWindow(c);
                    }
                    targeted_system_display_maximum_luminance = (int)c.rbsp_byte.GetBits(27);
                    targeted_system_display_actual_peak_luminance_flag = (int)c.rbsp_byte.GetBits(1);
                    if (targeted_system_display_actual_peak_luminance_flag != 0)
                    {
                        num_rows_targeted_system_display_actual_peak_luminance = (int)c.rbsp_byte.GetBits(5);
                        num_cols_targeted_system_display_actual_peak_luminance = (int)c.rbsp_byte.GetBits(5);
                        // Rows and columns are five bits each, so 0 to 31 of each. With 2 rows and
                        // 3 columns, 6 values of 4 bits are read, which is 24 bits.
                        targeted_system_display_actual_peak_luminance = new int[num_rows_targeted_system_display_actual_peak_luminance, num_cols_targeted_system_display_actual_peak_luminance];
                        for (int i = 0; i < num_rows_targeted_system_display_actual_peak_luminance; i++)
                        {
                            for (int j = 0; j < num_cols_targeted_system_display_actual_peak_luminance; j++)
                            {
                                targeted_system_display_actual_peak_luminance[i, j] = (int)c.rbsp_byte.GetBits(4);
                            }
                        }
                        // This per-window block is read only inside the actual-peak-luminance
                        // branch. When that flag is 0 these arrays stay null, and the next read is
                        // the mastering flag.
                        maxscl = new int[num_windows, 3];
                        average_maxrgb = new int[num_windows];
                        num_distribution_maxrgb_percentiles = new int[num_windows];
                        // The second dimension of 16 holds every index the loop below can reach,
                        // because the count that bounds it is only 4 bits wide (0 to 15).
                        distribution_maxrgb_percentages = new int[num_windows, 16];
                        distribution_maxrgb_percentiles = new int[num_windows, 16];
                        fraction_bright_pixels = new int[num_windows];
                        for (int w = 0; w < num_windows; w++)
                        {
                            for (int i = 0; i < 3; i++)
                            {
                                maxscl[w, i] = (int)c.rbsp_byte.GetBits(17);
                            }
                            average_maxrgb[w] = (int)c.rbsp_byte.GetBits(17);
                            num_distribution_maxrgb_percentiles[w] = (int)c.rbsp_byte.GetBits(4);
                            // Each percentile reads 7 bits of percentage and then 17 bits of
                            // value, so 3 percentiles take 72 bits.
                            for (int i = 0; i < num_distribution_maxrgb_percentiles[w]; i++)
                            {
                                distribution_maxrgb_percentages[w, i] = (int)c.rbsp_byte.GetBits(7);
                                distribution_maxrgb_percentiles[w, i] = (int)c.rbsp_byte.GetBits(17);
                            }
                            fraction_bright_pixels[w] = (int)c.rbsp_byte.GetBits(10);
                        }
                    }
                    mastering_display_actual_peak_luminance_flag = (byte)c.rbsp_byte.GetBits(1);
                    if (mastering_display_actual_peak_luminance_flag != 0)
                    {
                        num_rows_mastering_display_actual_peak_luminance = (byte)c.rbsp_byte.GetBits(5);
                        num_cols_mastering_display_actual_peak_luminance = (byte)c.rbsp_byte.GetBits(5);
                        // A byte matrix is wide enough, because each entry is read as 4 bits.
                        mastering_display_actual_peak_luminance = new byte[num_rows_mastering_display_actual_peak_luminance, num_cols_mastering_display_actual_peak_luminance];
                        for (int i = 0; i < num_rows_mastering_display_actual_peak_luminance; i++)
                        {
                            for (int j = 0; j < num_cols_mastering_display_actual_peak_luminance; j++)
                            {
                                mastering_display_actual_peak_luminance[i, j] = (byte)c.rbsp_byte.GetBits(4);
                            }
                        }
                        tone_mapping_flag = new byte[num_windows];
                        knee_point_x = new int[num_windows];
                        knee_point_y = new int[num_windows];
                        num_bezier_curve_anchors = new int[num_windows];
                        // Sixteen slots are enough for the anchor loop, because
                        // num_bezier_curve_anchors is read as 4 bits (at most 15).
                        bezier_curve_anchors = new int[num_windows, 16];
                        color_saturation_mapping_flag = new byte[num_windows];
                        color_saturation_weight = new byte[num_windows];
                        for (int w = 0; w < num_windows; w++)
                        {
                            // Each window reads its tone mapping block and then its colour
                            // saturation block before the next window starts. With num_windows 0
                            // all arrays are empty and nothing is read.
                            tone_mapping_flag[w] = (byte)c.rbsp_byte.GetBits(1);
                            if (tone_mapping_flag[w] != 0)
                            {
                                knee_point_x[w] = (int)c.rbsp_byte.GetBits(12);
                                knee_point_y[w] = (int)c.rbsp_byte.GetBits(12);
                                num_bezier_curve_anchors[w] = (int)c.rbsp_byte.GetBits(4);
                                for (int i = 0; i < num_bezier_curve_anchors[w]; i++)
                                {
                                    bezier_curve_anchors[w, i] = (int)c.rbsp_byte.GetBits(10);
                                }
                            }
                            color_saturation_mapping_flag[w] = (byte)c.rbsp_byte.GetBits(1);
                            if (color_saturation_mapping_flag[w] != 0)
                            {
                                color_saturation_weight[w] = (byte)c.rbsp_byte.GetBits(6);
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Holds the maximum content light level and maximum frame-average light level. It can
            /// be built from given values or from two 16-bit fields of the reader.
            /// </summary>
            public class content_light_info : rbsp
            {
                public int max_content_light_level;
                public int max_pic_average_light_level;
                public long FirstByteOffset, MessageSize;

                public content_light_info(int maxContentLightLevel, int maxPicAverageLightLevel)
                {
                    max_content_light_level = maxContentLightLevel;
                    max_pic_average_light_level = maxPicAverageLightLevel;
                }

                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                public content_light_info(nal_unit c)
                {
                    // Read in this order: first the 16-bit maximum content light level, then the
                    // 16-bit maximum frame-average level.
                    max_content_light_level = (int)c.rbsp_byte.GetBits(16);
                    max_pic_average_light_level = (int)c.rbsp_byte.GetBits(16);
                }

                /// <summary>
                /// All reading is done in the constructor, so calling Parse consumes no bits.
                /// </summary>
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                public override void Parse(nal_unit c)
                {

                }
            }

            /// <summary>
            /// One SEI NAL unit. It keeps a list of its messages plus copies of the timing fields
            /// and metadata pulled out of them.
            /// </summary>
            private class sei_rbsp : rbsp_with_vui
            {
                public mastering_display_colour_volume m_masterDisplay;

                public content_light_info m_contentLightInfo;

                public user_data_registered_itu_t_t35 m_udata;

                /// <summary>
                /// Set only when this unit contained a pic_timing message; the pic_struct property
                /// of frame_info checks it first.
                /// </summary>
                public bool ptFlag;

                public bool cpb_dpb_delays_present_flag;

                public ulong au_cpb_removal_delay;

                public ulong pic_dpb_output_delay;

                public byte pic_struct;

                public List<sei_message> messages;

                public sei_rbsp(nal_unit c, vui_parameters v)
                    : base(c, v)
                {

                }

                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                public override void Parse(nal_unit c)
                {
                    // With nothing left to read, messages stays null rather than becoming an empty
                    // list.
                    if (!c.rbsp_byte.CanRead()) return;
                    messages = new List<sei_message>();
                    // Cleared only once a pic_timing message is found. The timing fields therefore
                    // come from the earliest pic_timing message in the unit, and any later one is
                    // ignored.
                    bool first = true;
                    // A UeofException from any reader call ends the parse without an error.
                    // Messages already added are kept, the message being built is dropped, and the
                    // collected fields keep what the earlier messages set.
                    try
                    {
                        do
                        {
                            // Each message is read from the shared reader in sequence, and
                            // leaves it at its payload's end, where the next message starts.
                            var s = new sei_message(c, vui);
                            if (first && s.m_pt != null)
                            {
                                ptFlag = true;
                                // Stored as coded value + 1; a coded 0 gives 1.
                                au_cpb_removal_delay = s.m_pt.au_cpb_removal_delay_minus1 + 1;
                                pic_dpb_output_delay = s.m_pt.pic_dpb_output_delay;
                                cpb_dpb_delays_present_flag = s.m_pt.cpb_dpb_delays_present_flag;
                                pic_struct = s.m_pt.pic_struct;
                                first = false;
                            }
                            // Each later message of the same kind overwrites the earlier one, so
                            // the last one in the unit is kept.
                            if (s.m_masterDisplay != null)
                            {
                                m_masterDisplay = s.m_masterDisplay;
                            }
                            if (s.m_contentLightInfo != null)
                            {
                                m_contentLightInfo = s.m_contentLightInfo;
                            }
                            if (s.m_udata != null)
                            {
                                m_udata = s.m_udata;
                            }
                            messages.Add(s);
                            // Fewer than 8 bits left cannot hold another message header, so the
                            // loop stops there.
                            if (!c.rbsp_byte.CanRead(8)) return;
                        } while (c.rbsp_byte.MoreRbspData);
                    }
                    catch (UeofException)
                    {

                    }
                }

                /// <summary>
                /// One SEI message: a header with type and size, then a payload that is either
                /// parsed into one of the typed fields or skipped.
                /// </summary>
                public class sei_message : rbsp_with_vui
                {
                    public buffering_period m_bp;
                    public pic_timing m_pt;
                    public mastering_display_colour_volume m_masterDisplay;
                    public content_light_info m_contentLightInfo;
                    public user_data_registered_itu_t_t35 m_udata;

                    public sei_message(nal_unit c, vui_parameters v)
                        : base(c, v)
                    {

                    }

                    public override void Parse(nal_unit c)
                    {
                        byte ff_byte;
                        // Each 0xFF byte adds 255 and continues the count, and the first other
                        // byte ends it. For example, 0x89 alone gives 137, and FF 89 gives 392.
                        int payloadType = 0;
                        do
                        {
                            // If the header is cut short, the method returns before the payload
                            // and leaves every typed field null.
                            if (!c.rbsp_byte.CanRead(8)) return;
                            ff_byte = (byte)c.rbsp_byte.GetBits(8);
                            payloadType += ff_byte;
                        } while (ff_byte == 0xFF);
                        int payloadSize = 0;
                        do
                        {
                            if (!c.rbsp_byte.CanRead(8)) return;
                            ff_byte = (byte)c.rbsp_byte.GetBits(8);
                            payloadSize += ff_byte;
                        } while (ff_byte == 0xFF);
                        // Taken in bytes after the header, which is made of whole bytes. A payload
                        // of 24 bytes starting at byte 10 ends at byte 34.
                        int payloadEnd = c.rbsp_byte.GetBufferPos() + payloadSize;
                        // In H.265, 1 is pic timing, 4 registered T.35 user data, 137 mastering
                        // display colour volume and 144 content light level.
                        switch (payloadType)
                        {
                            // Types 0 and default are skipped by their declared byte size. Parsed
                            // types are read as far as their own fields go; the reader is then
                            // set to the payload's end, where the next message header starts.
                            case 0:
                                c.rbsp_byte.SkipBits(payloadSize * 8);
                                break;
                            case 1:
                                m_pt = new pic_timing(c, vui);
                                break;
                            case 4:
                                m_udata = new user_data_registered_itu_t_t35(c);
                                break;
                            case 137:
                                m_masterDisplay = new mastering_display_colour_volume(c);
                                break;
                            case 144:
                                m_contentLightInfo = new content_light_info(c);
                                break;
                            default:
                                c.rbsp_byte.SkipBits(payloadSize * 8);
                                break;
                        }
                        // The reader is placed at byte payloadEnd with bit offset 0, whether the
                        // parser stopped before the declared size or went past it.
                        c.rbsp_byte.SetPos(payloadEnd, 0);
                    }

                    /// <summary>
                    /// A buffering period payload. Its field widths and array sizes come from the
                    /// HRD parameters of the VUI passed in.
                    /// </summary>
                    public class buffering_period : rbsp_with_vui
                    {
                        public ulong bp_seq_parameter_set_id;
                        public byte irap_cpb_params_present_flag;
                        public ulong cpb_delay_offset;
                        public ulong dpb_delay_offset;
                        public byte concatenation_flag;
                        public ulong au_cpb_removal_delay_delta_minus1;
                        public ulong[] nal_initial_cpb_removal_delay;
                        public ulong[] nal_initial_cpb_removal_offset;
                        public ulong[] nal_initial_alt_cpb_removal_delay;
                        public ulong[] nal_initial_alt_cpb_removal_offset;
                        public ulong[] vcl_initial_cpb_removal_delay;
                        public ulong[] vcl_initial_cpb_removal_offset;
                        public ulong[] vcl_initial_alt_cpb_removal_delay;
                        public ulong[] vcl_initial_alt_cpb_removal_offset;
                        private byte cpb_removal_delay_length_minus1;

                        public buffering_period(nal_unit c, vui_parameters v)
                            : base(c, v)
                        {

                        }

                        public override void Parse(nal_unit c)
                        {
                            byte length_size = 0;
                            byte offset_size = 0;
                            bp_seq_parameter_set_id = c.rbsp_byte.GetUe();
                            // The IRAP flag is present only without sub-picture HRD parameters.
                            // Otherwise it stays 0, and the delay and offset fields below are not
                            // read.
                            if (vui.vui_hrd_parameters.sub_pic_hrd_params_present_flag == 0)
                            {
                                irap_cpb_params_present_flag = (byte)c.rbsp_byte.GetBits(1);
                            }
                            if (irap_cpb_params_present_flag != 0)
                            {
                                if (vui.vui_hrd_parameters != null)
                                {
                                    // The width is the HRD length field + 1; for example, 23 gives
                                    // 24-bit fields.
                                    length_size = (byte)(vui.vui_hrd_parameters.au_cpb_removal_delay_length_minus1 + 1);
                                }
                                cpb_delay_offset = c.rbsp_byte.GetBits(length_size);
                                if (vui.vui_hrd_parameters != null)
                                {
                                    offset_size = (byte)(vui.vui_hrd_parameters.dpb_output_delay_length_minus1 + 1);
                                }
                                dpb_delay_offset = c.rbsp_byte.GetBits(offset_size);
                            }
                            concatenation_flag = (byte)c.rbsp_byte.GetBits(1);
                            au_cpb_removal_delay_delta_minus1 = c.rbsp_byte.GetBits(length_size);
                            byte size = 0;
                            if (vui.vui_hrd_parameters != null)
                            {
                                // One width, initial_cpb_removal_delay_length_minus1 + 1, serves
                                // all four per-CPB fields. It is 0 when there are no HRD
                                // parameters.
                                size = (byte)(vui.vui_hrd_parameters.initial_cpb_removal_delay_length_minus1 + 1);
                            }
                            // Sub-layer 0's count decides the size, and every array gets cpbCnt +
                            // 1 entries; a count of 0 gives one entry each.
                            int cpbCnt = (int)vui.vui_hrd_parameters.cpb_cnt_minus1[0];
                            if (vui.vui_hrd_parameters.nal_hrd_parameters_present_flag != 0)
                            {
                                nal_initial_cpb_removal_delay = new ulong[cpbCnt + 1];
                                nal_initial_cpb_removal_offset = new ulong[cpbCnt + 1];
                                nal_initial_alt_cpb_removal_delay = new ulong[cpbCnt + 1];
                                nal_initial_alt_cpb_removal_offset = new ulong[cpbCnt + 1];
                                for (int i = 0; i <= cpbCnt; i++)
                                {
                                    nal_initial_cpb_removal_delay[i] = c.rbsp_byte.GetBits(size);
                                    nal_initial_cpb_removal_offset[i] = c.rbsp_byte.GetBits(size);
                                    // The alternative delay and offset are read only with
                                    // sub-picture parameters or the IRAP flag. Otherwise they stay
                                    // 0 in their arrays.
                                    if (vui.vui_hrd_parameters.sub_pic_hrd_params_present_flag != 0 || irap_cpb_params_present_flag != 0)
                                    {
                                        nal_initial_alt_cpb_removal_delay[i] = c.rbsp_byte.GetBits(size);
                                        nal_initial_alt_cpb_removal_offset[i] = c.rbsp_byte.GetBits(size);
                                    }
                                }
                            }
                            // The VCL set is read after the NAL set, in the same layout.
                            if (vui.vui_hrd_parameters.vcl_hrd_parameters_present_flag != 0)
                            {
                                vcl_initial_cpb_removal_delay = new ulong[cpbCnt + 1];
                                vcl_initial_cpb_removal_offset = new ulong[cpbCnt + 1];
                                vcl_initial_alt_cpb_removal_delay = new ulong[cpbCnt + 1];
                                vcl_initial_alt_cpb_removal_offset = new ulong[cpbCnt + 1];
                                for (int i = 0; i <= cpbCnt; i++)
                                {
                                    vcl_initial_cpb_removal_delay[i] = c.rbsp_byte.GetBits(size);
                                    vcl_initial_cpb_removal_offset[i] = c.rbsp_byte.GetBits(size);
                                    if (vui.vui_hrd_parameters.sub_pic_hrd_params_present_flag != 0 || irap_cpb_params_present_flag != 0)
                                    {
                                        vcl_initial_alt_cpb_removal_delay[i] = c.rbsp_byte.GetBits(size);
                                        vcl_initial_alt_cpb_removal_offset[i] = c.rbsp_byte.GetBits(size);
                                    }
                                }
                            }
                        }
                    }

                    /// <summary>
                    /// A pic_timing payload. Which fields it holds, and how wide each one is,
                    /// depend on the flags and lengths in the VUI and its HRD parameters.
                    /// </summary>
                    public class pic_timing : rbsp_with_vui
                    {
                        public bool cpb_dpb_delays_present_flag;
                        public byte pic_struct;
                        public byte source_scan_type;
                        public byte duplicate_flag;
                        public ulong au_cpb_removal_delay_minus1;
                        public ulong pic_dpb_output_delay;
                        public ulong pic_dpb_output_du_delay;
                        public ulong num_decoding_units_minus1;
                        public byte du_common_cpb_removal_delay_flag;
                        public ulong du_common_cpb_removal_delay_increment_minus1;
                        public ulong[] num_nalus_in_du_minus1;
                        public ulong[] du_cpb_removal_delay_increment_minus1;
                        public int num_clock_ts;
                        public pic_timing_loop[] pt_loops;

                        /// <summary>
                        /// Only the first loop entry is used, and the result is null when there are
                        /// no entries.
                        /// </summary>
                        public TimeWithFrames getTime()
                        {
                            byte minutes_value = 0;
                            byte seconds_value = 0;
                            byte n_frames = 0;
                            if (pt_loops == null || pt_loops.Length == 0)
                            {
                                return null;
                            }
                            else
                            {
                                byte hours_value = pt_loops[0].hours_value;
                                minutes_value = pt_loops[0].minutes_value;
                                seconds_value = pt_loops[0].seconds_value;
                                n_frames = pt_loops[0].n_frames;
                                return new TimeWithFrames(hours_value, minutes_value, seconds_value, n_frames);
                            }
                        }

                        public pic_timing(nal_unit c, vui_parameters v)
                            : base(c, v)
                        {
                            vui = v;
                        }

                        public override void Parse(nal_unit c)
                        {
                            // This gate covers seven bits: 4 for pic_struct, 2 for scan type and 1
                            // for the duplicate flag. Without the flag, pic_struct stays 0.
                            if (vui.frame_field_info_present_flag != 0)
                            {
                                pic_struct = (byte)c.rbsp_byte.GetBits(4);
                                source_scan_type = (byte)c.rbsp_byte.GetBits(2);
                                duplicate_flag = (byte)c.rbsp_byte.GetBits(1);
                            }
                            bool cpbDpbDelaysFlag = false;
                            // The delay fields are present only when the VUI has HRD parameters
                            // and at least one of the NAL and VCL HRD flags is set.
                            if (vui.vui_hrd_parameters_present_flag != 0)
                            {
                                cpbDpbDelaysFlag = vui.vui_hrd_parameters.nal_hrd_parameters_present_flag != 0 || vui.vui_hrd_parameters.vcl_hrd_parameters_present_flag != 0;
                            }
                            if (cpbDpbDelaysFlag)
                            {
                                cpb_dpb_delays_present_flag = true;
                                // The widths come from the HRD length fields + 1; a length_minus1
                                // of 23 reads 24 bits.
                                au_cpb_removal_delay_minus1 = c.rbsp_byte.GetBits((byte)(vui.vui_hrd_parameters.au_cpb_removal_delay_length_minus1 + 1));
                                pic_dpb_output_delay = c.rbsp_byte.GetBits((byte)(vui.vui_hrd_parameters.dpb_output_delay_length_minus1 + 1));
                                if (vui.vui_hrd_parameters.sub_pic_hrd_params_present_flag != 0)
                                {
                                    pic_dpb_output_du_delay = c.rbsp_byte.GetBits((byte)(vui.vui_hrd_parameters.dpb_output_delay_du_length_minus1 + 1));
                                }
                                // Decoding-unit data is read only when sub-picture parameters
                                // exist and are signalled in pic timing SEI.
                                if (vui.vui_hrd_parameters.sub_pic_hrd_params_present_flag != 0 && vui.vui_hrd_parameters.sub_pic_cpb_params_in_pic_timing_sei_flag != 0)
                                {
                                    num_decoding_units_minus1 = c.rbsp_byte.GetUe();
                                    du_common_cpb_removal_delay_flag = (byte)c.rbsp_byte.GetBits(1);
                                    if (du_common_cpb_removal_delay_flag != 0)
                                    {
                                        du_common_cpb_removal_delay_increment_minus1 = c.rbsp_byte.GetBits((byte)(vui.vui_hrd_parameters.du_cpb_removal_delay_increment_length_minus1 + 1));
                                    }
                                    // 各デコーディングユニットは少なくとも1ビットを読むため、残りのビット数を超えることはない
                                    if (num_decoding_units_minus1 >= int.MaxValue || !c.rbsp_byte.CanRead((int)num_decoding_units_minus1 + 1))
                                    {
                                        // Returning here leaves both per-unit arrays null.
                                        // num_decoding_units_minus1 and the common-delay fields
                                        // keep the values already read.
                                        return;
                                    }
                                    // Both arrays hold count + 1 entries;
                                    // num_decoding_units_minus1 = 2 gives 3 entries each.
                                    num_nalus_in_du_minus1 = new ulong[num_decoding_units_minus1 + 1];
                                    du_cpb_removal_delay_increment_minus1 = new ulong[num_decoding_units_minus1 + 1];
                                    for (int i = 0; i <= (int)num_decoding_units_minus1; i++)
                                    {
                                        num_nalus_in_du_minus1[i] = c.rbsp_byte.GetUe();
                                        // The last unit reads no increment of its own. With 3
                                        // units and no common delay, indices 0 and 1 are read and
                                        // index 2 stays 0.
                                        if (du_common_cpb_removal_delay_flag == 0 && i < (int)num_decoding_units_minus1)
                                        {
                                            du_cpb_removal_delay_increment_minus1[i] = c.rbsp_byte.GetBits((byte)(vui.vui_hrd_parameters.du_cpb_removal_delay_increment_length_minus1 + 1));
                                        }
                                    }
                                }
                            }
                        }

                        /// <summary>
                        /// Holds one clock timestamp set. getTime copies its hour, minute, second
                        /// and frame fields without changes.
                        /// </summary>
                        public class pic_timing_loop : rbsp_with_vui
                        {
                            private bool clock_timestamp_flag;
                            private byte units_field_based_flag;
                            private bool full_timestamp_flag;
                            private byte counting_type;
                            private bool discontinuity_flag;
                            private bool cnt_dropped_flag;
                            private bool nuit_field_based_flag;
                            public byte n_frames;
                            public byte seconds_value;
                            public byte minutes_value;
                            public byte hours_value;
                            private bool seconds_flag;
                            private bool minutes_flag;
                            private bool hours_flag;
                            private byte time_offset_length;
                            private long time_offset_value;

                            public pic_timing_loop(nal_unit c, vui_parameters v)
                                : base(c, v)
                            {
                                vui = v;
                            }

                            /// <summary>
                            /// Consumes no bits from the reader, so the fields keep whatever values
                            /// they already hold.
                            /// </summary>
                            public override void Parse(nal_unit c)
                            {
                            }
                        }
                    }
                }
            }
        }
    }
}
