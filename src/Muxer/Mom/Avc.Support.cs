/*
 * Reads H.264 syntax structures (access unit delimiter, slice header, picture and sequence
 * parameter sets, HRD parameters) from a NAL unit's bit reader and turns a slice header into an
 * access unit delimiter. Every structure that derives from rbsp fills itself from inside its
 * constructor, and each field is read from c.Reader in stream order, so reordering or skipping a
 * read shifts every later field. slice_header cannot size frame_num or pic_order_cnt_lsb without
 * the active sequence parameter set, so that set must be parsed first and passed in. The sequence
 * parameter set also derives bit rate and coded picture buffer size, taking them from its VUI HRD
 * parameters when present and otherwise from per-level and per-profile tables.
 */
using System;

namespace Muxer.Mom
{
public partial class Avc : MediaFile
{
    private partial class video_sequence
    {
        /// <summary>
        /// Holds a timecode as hours, minutes, seconds and a frame count, each a byte with no range
        /// check, so values such as 75 minutes are kept as given.
        /// </summary>
        public class TimeWithFrames
        {
            private byte hours, minutes, seconds, n_frames;

            public byte get_hours() { return hours; }
            public void set_hours(byte c) { hours = c; }
            public byte get_minutes() { return minutes; }
            public void set_minutes(byte c) { minutes = c; }
            public byte get_seconds() { return seconds; }
            public void set_seconds(byte c) { seconds = c; }
            public byte get_n_frames() { return n_frames; }
            public void set_n_frames(byte c) { n_frames = c; }

            public TimeWithFrames()
            {
            }

            public TimeWithFrames(byte h, byte m, byte s, byte n)
            {
                set_hours(h);
                set_minutes(m);
                set_seconds(s);
                set_n_frames(n);
            }


            /// <summary>
            /// Each part is padded to at least two digits, so (1, 2, 3, 4) gives "01:02:03:04"; a
            /// part of 100 or more prints with three digits and the string gets longer.
            /// </summary>
            public override string ToString()
            {
                return get_hours().ToString("00") + ":" + get_minutes().ToString("00") + ":" + get_seconds().ToString("00") + ":" + get_n_frames().ToString("00");
            }

        }


        /// <summary>
        /// Base for the syntax structures; a subclass supplies Parse, which reads its fields from
        /// the nal_unit's Reader.
        /// </summary>
        public abstract class rbsp
        {
            public abstract void Parse(nal_unit c);

            public rbsp()
            {
            }

            /// <summary>
            /// Parse is a virtual call made from the base constructor, so it runs before the body
            /// of the subclass constructor; the subclass constructors here have empty bodies, and
            /// any assignment added to one would overwrite the parsed value.
            /// </summary>
            public rbsp(nal_unit c)
            {
                Parse(c);
            }

        }

        private class access_unit_delimiter_rbsp : rbsp
        {
            /// <summary>
            /// Set either from a three-bit field in the stream or, when built from a slice, by
            /// ToAccessUnitDelimiter (0, 1 or 2).
            /// </summary>
            public byte primary_pic_type;
            public access_unit_delimiter_rbsp(nal_unit c) : base(c)
            {
            }
            /// <summary>
            /// Builds a delimiter without reading a stream, for callers that need to write one
            /// rather than parse one.
            /// </summary>
            public access_unit_delimiter_rbsp(byte type)
            {
                primary_pic_type = type;
            }
            public override void Parse(nal_unit c)
            {
                primary_pic_type = (byte)c.Reader.GetBits(3);
            }
        }

        /// <summary>
        /// Keeps only the first slice header fields up to pic_order_cnt_lsb; later header fields
        /// stay in the Reader unread.
        /// </summary>
        private class slice_header
        {
            public seq_parameter_set_rbsp sps;
            public ulong first_mb_in_slice;
            public ulong slice_type;
            public ulong pic_parameter_set_id;
            public byte colour_plane_id;
            public ulong frame_num;
            public bool field_pic_flag;
            public ulong pic_order_cnt_lsb;

            /// <summary>
            /// active_sps may be null, in which case only the first three fields are filled.
            /// </summary>
            public slice_header(nal_unit c, seq_parameter_set_rbsp active_sps)
            {
                Parse(c, active_sps);
            }

            public void Parse(nal_unit c, seq_parameter_set_rbsp active_sps)
            {
                // For NAL unit types 16 and 20, 24 bits are skipped before the slice fields begin;
                // for other types the reading starts at first_mb_in_slice.
                if (c.nal_unit_type == 16 || c.nal_unit_type == 20)
                    c.Reader.GetBits(24);

                sps = active_sps;

                first_mb_in_slice = c.Reader.GetUe();
                slice_type = c.Reader.GetUe();
                pic_parameter_set_id = c.Reader.GetUe();
                // Without an active set the widths of the following fields are unknown, so parsing
                // stops and frame_num, field_pic_flag and pic_order_cnt_lsb keep their default
                // zero and false values.
                if (active_sps == null)
                    return;

                if (active_sps.separate_colour_plane_flag)
                    colour_plane_id = (byte)c.Reader.GetBits(2); // 2 bits
                // The width comes from the active set: log2_max_frame_num_minus4 of 0 gives a
                // 4-bit frame_num, and 12 gives 16 bits.
                frame_num = c.Reader.GetBits((byte)(active_sps.log2_max_frame_num_minus4 + 4));
                if (!active_sps.frame_mbs_only_flag)
                    field_pic_flag = c.Reader.GetBits(1) == 1;
                // bottom_field_flag and idr_pic_id are passed over to reach the picture order count.
                if (field_pic_flag)
                    c.Reader.GetBits(1);
                // Type 5 slices carry an extra Exp-Golomb value here, which must be consumed
                // before the picture order count can be read.
                if (c.nal_unit_type == 5)
                    c.Reader.GetUe();
                // Only picture order count type 0 has an lsb field; for types 1 and 2
                // pic_order_cnt_lsb stays 0.
                if (active_sps.pic_order_cnt_type == 0)
                    pic_order_cnt_lsb = c.Reader.GetBits((byte)(active_sps.log2_max_pic_order_cnt_lsb_minus4 + 4));
            }

            public access_unit_delimiter_rbsp ToAccessUnitDelimiter()
            {
                byte primary_pic_type = 0;
                // A slice_type outside 0 to 9 matches no case and leaves primary_pic_type at 0,
                // the same as I.
                switch (slice_type)
                {
                    case 2:
                    case 4:
                    case 7:
                    case 9: // I
                        primary_pic_type = 0;
                        break;
                    case 0:
                    case 3:
                    case 5:
                    case 8: // P
                        primary_pic_type = 1;
                        break;
                    case 1:
                    case 6: // B
                        primary_pic_type = 2;
                        break;
                }
                return new access_unit_delimiter_rbsp(primary_pic_type);
            }

        }

        /// <summary>
        /// Parses the picture parameter set fields up to redundant_pic_cnt_present_flag; the slice
        /// group arrays are only allocated for the map type that uses them and stay null otherwise.
        /// </summary>
        private class pic_parameter_set_rbsp : rbsp
        {
            public ulong pic_parameter_set_id;
            public ulong seq_parameter_set_id;

            public bool entropy_coding_mode_flag;
            public bool pic_order_present_flag;
            public ulong num_slice_groups_minus1;

            public ulong slice_group_map_type;
            public ulong[] run_lenth_minus1;
            public ulong[] top_left;
            public ulong[] bottom_right;
            public bool slice_group_change_direction_flag;
            public ulong slice_group_change_rate_minus1;
            public ulong pic_size_in_map_units_minus1;
            public ulong[] slice_group_id;

            public ulong num_ref_idx_l0_default_active_minus1;
            public ulong num_ref_idx_l1_default_active_minus1;
            public bool weighted_pred_flag;
            public byte weighted_bipred_idc;

            public long pic_init_qp_minus26;
            public long pic_init_qs_minus26;
            public long chroma_qp_index_offset;

            public bool deblocking_filter_control_present_flag;
            public bool constrained_intra_pred_flag;
            public bool redundant_pic_cnt_present_flag;
            public pic_parameter_set_rbsp(nal_unit c) : base(c)
            {
            }
            public override void Parse(nal_unit c)
            {
                pic_parameter_set_id = c.Reader.GetUe();
                seq_parameter_set_id = c.Reader.GetUe();
                entropy_coding_mode_flag = c.Reader.GetBits(1) == 1;
                pic_order_present_flag = c.Reader.GetBits(1) == 1;
                // The range check comes before any array allocation, so a corrupt value cannot
                // size the slice group arrays beyond eight entries.
                num_slice_groups_minus1 = c.Reader.GetUe();
                // num_slice_groups_minus1 shall be in the range of 0 to 7, inclusive
                if (num_slice_groups_minus1 > 7)
                    throw new FormatException("Invalid num_slice_groups_minus1 in picture parameter set.");

                // With a single slice group there is no map type in the stream and the slice group
                // fields keep their defaults.
                if (num_slice_groups_minus1 > 0)
                {
                    slice_group_map_type = c.Reader.GetUe();
                    switch (slice_group_map_type)
                    {
                        case 0:
                            run_lenth_minus1 = new ulong[num_slice_groups_minus1 + 1];
                            for (ulong i = 0; i <= num_slice_groups_minus1; i++)
                                run_lenth_minus1[i] = c.Reader.GetUe();
                            break;

                        case 2:
                            top_left = new ulong[num_slice_groups_minus1 + 1];
                            bottom_right = new ulong[num_slice_groups_minus1 + 1];
                            // The arrays hold one entry per group, but only
                            // num_slice_groups_minus1 pairs are read, so the last entry of
                            // top_left and bottom_right stays 0; with 3 groups, two pairs are
                            // read.
                            for (ulong i = 0; i < num_slice_groups_minus1; i++)
                            {
                                top_left[i] = c.Reader.GetUe();
                                bottom_right[i] = c.Reader.GetUe();
                            }
                            break;

                        case 3:
                        case 4:
                        case 5:
                            slice_group_change_direction_flag = c.Reader.GetBits(1) == 1;
                            slice_group_change_rate_minus1 = c.Reader.GetUe();
                            break;

                        // Types 1 and any value above 6 read nothing further here; parsing goes
                        // straight on to the reference index counts.
                        case 6:
                            pic_size_in_map_units_minus1 = c.Reader.GetUe();
                            // a picture never holds more map units than the largest MaxFS of any level (139264 macroblocks)
                            if (pic_size_in_map_units_minus1 >= 139264)
                                throw new FormatException("Invalid pic_size_in_map_units_minus1 in picture parameter set.");

                            // Each slice_group_id takes just enough bits to number every group: 5
                            // groups (minus1 = 4) give ceil(log2 5) = 3 bits, and 2 groups give 1
                            // bit.
                            byte no_bits = (byte)Math.Ceiling(Math.Log(num_slice_groups_minus1 + 1, 2));
                            slice_group_id = new ulong[pic_size_in_map_units_minus1 + 1];
                            for (ulong i = 0; i <= pic_size_in_map_units_minus1; i++)
                                slice_group_id[i] = c.Reader.GetBits(no_bits);
                            break;
                    }
                }

                // These fields follow the slice group data for every map type, so they are only
                // correct if the branch above consumed exactly its own bits.
                num_ref_idx_l0_default_active_minus1 = c.Reader.GetUe();
                num_ref_idx_l1_default_active_minus1 = c.Reader.GetUe();
                weighted_pred_flag = c.Reader.GetBits(1) == 1;
                weighted_bipred_idc = (byte)c.Reader.GetBits(2);
                pic_init_qp_minus26 = c.Reader.GetSe();
                pic_init_qs_minus26 = c.Reader.GetSe();
                chroma_qp_index_offset = c.Reader.GetSe();

                deblocking_filter_control_present_flag = c.Reader.GetBits(1) == 1;
                constrained_intra_pred_flag = c.Reader.GetBits(1) == 1;
                redundant_pic_cnt_present_flag = c.Reader.GetBits(1) == 1;
            }
        }

        private partial class seq_parameter_set_rbsp : rbsp
        {
            public byte profile_idc;
            public bool constraint_set0_flag;
            public bool constraint_set1_flag;
            public bool constraint_set2_flag;
            public bool constraint_set3_flag;
            public byte level_idc;
            public ulong seq_parameter_set_id;

            public ulong chroma_format_idc;
            public bool separate_colour_plane_flag;
            public ulong bit_depth_luma_minus8;
            public ulong bit_depth_chroma_minus8;
            public bool qpprime_y_zero_transform_bypass_flag;
            public bool seq_scaling_matrix_present_flag;

            public ulong log2_max_frame_num_minus4;
            public ulong pic_order_cnt_type;

            public ulong log2_max_pic_order_cnt_lsb_minus4;
            public bool delta_pic_order_always_zero_flag;
            public long offset_for_non_ref_pic;
            public long offset_for_top_to_bottom_field;
            public ulong num_ref_frames_in_pic_order_cnt_cycle;

            public ulong num_ref_frames;
            public bool gaps_in_frame_num_value_allowed_flag;

            public ulong pic_width_in_mbs_minus1;
            public ulong pic_height_in_map_units_minus1;
            public bool frame_mbs_only_flag;
            public bool mb_adaptive_frame_field_flag;
            public bool direct_8x8_inference_flag;
            public bool frame_cropping_flag;

            public ulong frame_crop_left_offset;
            public ulong frame_crop_right_offset;
            public ulong frame_crop_top_offset;
            public ulong frame_crop_bottom_offset;
            public bool vui_parameters_present_flag;
            /// <summary>
            /// Stays null unless vui_parameters_present_flag is set; Get_cpb_size checks for null
            /// before using it.
            /// </summary>
            public vui_parameters vui;


            /// <summary>
            /// Returns a per-level multiplier for the bit rate; level 11 depends on
            /// constraint_set3_flag, and level 51 and any level not listed give 240000.
            /// </summary>
            public ulong Get_bit_rate_scale()
            {
                switch (level_idc)
                {
                    case 10: return 64;
                    case 11: return (constraint_set3_flag) ? 128ul : 192ul;
                    case 12: return 384;
                    case 13: return 768;
                    case 20: return 2000;
                    case 21: return 4000;
                    case 22: return 4000;
                    case 30: return 10000;
                    case 31: return 14000;
                    case 32: return 20000;
                    case 40: return 20000;
                    case 41: return 50000;
                    case 42: return 50000;
                    case 50: return 135000;
                    case 51:
                    default:
                        return 240000;
                }
            }

            /// <summary>
            /// Same shape as Get_bit_rate_scale but with the buffer size values per level; unknown
            /// levels also fall to 240000.
            /// </summary>
            public ulong Get_cpb_size_scale()
            {
                switch (level_idc)
                {
                    case 10: return 175;
                    case 11: return (constraint_set3_flag) ? 350ul : 500ul;
                    case 12: return 1000;
                    case 13: return 2000;
                    case 20: return 2000;
                    case 21: return 4000;
                    case 22: return 4000;
                    case 30: return 10000;
                    case 31: return 14000;
                    case 32: return 20000;
                    case 40: return 25000;
                    case 41: return 62500;
                    case 42: return 62500;
                    case 50: return 135000;
                    case 51:
                    default:
                        return 240000;
                }
            }
            /// <summary>
            /// Returns a per-profile multiplier of 1200 by default, 1500 for profile 100, 3600 for
            /// 110 and 4800 for 122 and 144; both bit rate and buffer size below are this times the
            /// level value.
            /// </summary>
            public ulong Get_SubWidthC()
            {
                switch (profile_idc)
                {
                    case 100: return 1500; // high
                    case 110: return 3600; // high 10
                    case 122: return 4800; // high 422
                    case 144: return 4800; // high 444
                    default:
                        return 1200;
                }
            }

            /// <summary>
            /// Derives rate and buffer values from profile and level only, then splits each into an
            /// odd mantissa minus one and a shift count; Get_cpb_size passes out parameters in a
            /// different order, so check both places before changing either.
            /// </summary>
            public void Compute_seq_parameter_set_derived_values(out byte cpb_cnt, out byte bit_rate_scale, out ulong bit_rate, out ulong cpb_size, out ulong initial_cpb_removal_delay_length_minus1)
            {
                // Example for profile 100 at level 40: 1500 × 20000 = 30,000,000, below the
                // 40,000,000 cap, so it is kept.
                bit_rate = Get_SubWidthC() * Get_bit_rate_scale();

                if (bit_rate > 40000000)
                    bit_rate = 40000000;

                // Drops the six low bits that the rate shift of 6 adds back later: 30,000,000 >> 6
                // = 468750.
                bit_rate >>= 6;

                // Example continued: 1500 × 25000 = 37,500,000 exceeds 30,000,000 and is clamped,
                // then >> 4 gives 1,875,000.
                cpb_size = Get_SubWidthC() * Get_cpb_size_scale();

                if (cpb_size > 30000000)
                    cpb_size = 30000000;

                cpb_size >>= 4;

                // Shifts both values back to full units before dividing: 90000 × 30,000,000 /
                // 30,000,000 = 90000 in the example.
                initial_cpb_removal_delay_length_minus1 = (90000 * (cpb_size << 4)) / (bit_rate << 6);

                // Counts and strips trailing zero bits of the rate so it becomes an odd mantissa:
                // 468750 loses one bit, leaving 234375 and a count of 1.
                cpb_cnt = 0;
                while ((bit_rate & 1) == 0)
                {
                    cpb_cnt++;
                    bit_rate >>= 1;
                }

                // The mantissa is stored minus one, as the HRD value_minus1 fields are: 234374.
                bit_rate -= 1;

                // Strips trailing zeros of the buffer size the same way: 1,875,000 halves three
                // times to 234375, giving a count of 3 and a stored value of 234374.
                bit_rate_scale = 0;
                while ((cpb_size & 1) == 0)
                {
                    bit_rate_scale++;
                    cpb_size >>= 1;
                }

                cpb_size -= 1;
            }

            /// <summary>
            /// Produces the bit rate and buffer size in bits plus their scale counts, preferring
            /// the NAL HRD parameters from the VUI and otherwise deriving them.
            /// </summary>
            public void Get_cpb_size(out ulong bit_rate, out ulong cpb_size, out byte bit_rate_scale, out byte cpb_size_scale)
            {
                ulong bit_rate_value_minus1;
                ulong cpb_size_value_minus1;
                // Only schedule 0 of the HRD arrays is used; those arrays always hold at least one
                // entry after hrd_parameters parses.
                if (vui != null && vui.nal_hrd_parameters != null)
                {
                    bit_rate_scale = vui.nal_hrd_parameters.bit_rate_scale;
                    bit_rate_value_minus1 = vui.nal_hrd_parameters.bit_rate_value_minus1[0];
                    cpb_size_scale = vui.nal_hrd_parameters.cpb_size_scale;
                    cpb_size_value_minus1 = vui.nal_hrd_parameters.cpb_size_value_minus1[0];
                }
                else
                {
                    ulong initial_cpb_removal_delay;
                    // Positional outs: the rate's trailing-zero count lands in bit_rate_scale, the
                    // buffer's in cpb_size_scale, and the two mantissas in the value_minus1
                    // locals.
                    Compute_seq_parameter_set_derived_values(out bit_rate_scale, out cpb_size_scale, out bit_rate_value_minus1, out cpb_size_value_minus1, out initial_cpb_removal_delay);
                }

                // Rebuilds the full values; in the profile 100, level 40 example, (234374 + 1) <<
                // (6 + 1) and (234374 + 1) << (4 + 3) both give 30,000,000, matching the clamped
                // inputs.
                bit_rate = (bit_rate_value_minus1 + 1) << (6 + bit_rate_scale);
                cpb_size = (cpb_size_value_minus1 + 1) << (4 + cpb_size_scale);
            }
            /// <summary>
            /// Consumes one scaling list from the stream without storing it, so that the fields
            /// after it are read from the right bit position.
            /// </summary>
            private void scaling_list(BitArrayReader bits, byte scalingListSize)
            {
                byte lastScale = 8;
                byte nextScale = 8;

                for (byte j = 0; j < scalingListSize; j++)
                {
                    // Once nextScale is 0 no more deltas are read, so the list ends early in the
                    // stream and the remaining entries would repeat lastScale.
                    if (nextScale != 0)
                    {
                        long delta_scale = bits.GetSe();
                        // Adding 256 keeps the sum positive before the modulo: lastScale 8 with
                        // delta -8 gives 256 % 256 = 0, and delta 10 gives 18.
                        nextScale = (byte)((lastScale + delta_scale + 256) % 256);
                    }
                    // A zero nextScale is not taken as the new last value, so lastScale keeps the
                    // last non-zero entry.
                    lastScale = nextScale == 0 ? lastScale : nextScale;
                }
            }

            public seq_parameter_set_rbsp(nal_unit c) : base(c)
            {
            }

            public override void Parse(nal_unit c)
            {
                // The profile byte comes first and decides below whether the chroma and scaling
                // fields are present.
                profile_idc = (byte)c.Reader.GetBits(8);

                constraint_set0_flag = c.Reader.GetBits(1) == 1;
                constraint_set1_flag = c.Reader.GetBits(1) == 1;
                constraint_set2_flag = c.Reader.GetBits(1) == 1;
                constraint_set3_flag = c.Reader.GetBits(1) == 1;
                // The four bits after the four constraint flags are discarded so level_idc is read
                // from the next byte.
                c.Reader.GetBits(4);

                level_idc = (byte)c.Reader.GetBits(8);
                seq_parameter_set_id = c.Reader.GetUe();
                // Only the listed profiles carry the chroma format, bit depth and scaling matrix
                // fields; for any other profile chroma_format_idc stays 0 and
                // separate_colour_plane_flag stays false.
                if (profile_idc == 100 || profile_idc == 110 || profile_idc == 122 || profile_idc == 244 || profile_idc == 44 || profile_idc == 83 || profile_idc == 86 || profile_idc == 118 || profile_idc == 128)
                {
                    chroma_format_idc = c.Reader.GetUe();
                    if (chroma_format_idc == 3)
                        separate_colour_plane_flag = c.Reader.GetBits(1) == 1;
                    bit_depth_luma_minus8 = c.Reader.GetUe();
                    bit_depth_chroma_minus8 = c.Reader.GetUe();
                    qpprime_y_zero_transform_bypass_flag = c.Reader.GetBits(1) == 1;

                    seq_scaling_matrix_present_flag = c.Reader.GetBits(1) == 1;
                    // Reads eight list flags, or twelve for chroma format 3: six 4x4 lists of 16
                    // entries followed by the 8x8 lists of 64 entries.
                    if (seq_scaling_matrix_present_flag)
                        for (int i = 0; i < ((chroma_format_idc != 3) ? 8 : 12); i++)
                        {
                            if (c.Reader.GetBits(1) == 1)
                                scaling_list(c.Reader, (byte)((i < 6) ? 16 : 64));
                        }
                }

                // From here the layout is the same for every profile; these two values give the
                // widths that slice_header uses for frame_num and pic_order_cnt_lsb.
                log2_max_frame_num_minus4 = c.Reader.GetUe();
                pic_order_cnt_type = c.Reader.GetUe();
                if (pic_order_cnt_type == 0)
                {
                    log2_max_pic_order_cnt_lsb_minus4 = c.Reader.GetUe();
                }
                else if (pic_order_cnt_type == 1)
                {
                    delta_pic_order_always_zero_flag = c.Reader.GetBits(1) == 1;
                    offset_for_non_ref_pic = c.Reader.GetSe();
                    offset_for_top_to_bottom_field = c.Reader.GetSe();
                    num_ref_frames_in_pic_order_cnt_cycle = c.Reader.GetUe();
                    // The per-frame offsets are read and dropped; the loop count comes straight
                    // from the stream and is not bounded.
                    for (ulong i = 0; i < num_ref_frames_in_pic_order_cnt_cycle; i++)
                        c.Reader.GetSe(); // offset_for_ref_frame[ i ]
                }

                num_ref_frames = c.Reader.GetUe();
                gaps_in_frame_num_value_allowed_flag = c.Reader.GetBits(1) == 1;

                pic_width_in_mbs_minus1 = c.Reader.GetUe();
                pic_height_in_map_units_minus1 = c.Reader.GetUe();
                frame_mbs_only_flag = c.Reader.GetBits(1) == 1;

                // mb_adaptive_frame_field_flag is present only when field coding is possible;
                // otherwise it stays false.
                if (!frame_mbs_only_flag)
                    mb_adaptive_frame_field_flag = c.Reader.GetBits(1) == 1;

                direct_8x8_inference_flag = c.Reader.GetBits(1) == 1;
                frame_cropping_flag = c.Reader.GetBits(1) == 1;

                if (frame_cropping_flag)
                {
                    frame_crop_left_offset = c.Reader.GetUe();
                    frame_crop_right_offset = c.Reader.GetUe();
                    frame_crop_top_offset = c.Reader.GetUe();
                    frame_crop_bottom_offset = c.Reader.GetUe();
                }

                // The VUI block is parsed last, and its HRD parameters feed Get_cpb_size.
                vui_parameters_present_flag = c.Reader.GetBits(1) == 1;
                if (vui_parameters_present_flag)
                {
                    vui = new vui_parameters(c);
                }
            }

            /// <summary>
            /// One HRD parameter block with a rate, buffer size and CBR flag per schedule, all
            /// sized from cpb_cnt_minus1.
            /// </summary>
            public class hrd_parameters : rbsp
            {
                public ulong cpb_cnt_minus1;
                public byte bit_rate_scale;
                public byte cpb_size_scale;

                public ulong[] bit_rate_value_minus1;
                public ulong[] cpb_size_value_minus1;
                public bool[] cbr_flag;

                public byte initial_cpb_removal_delay_length_minus1;
                public byte cpb_removal_delay_length_minus1;
                public byte dpb_output_delay_length_minus1;
                public byte time_offset_length;

                public hrd_parameters(nal_unit c) : base(c)
                {
                }

                public override void Parse(nal_unit c)
                {
                    // Checked before the arrays are sized, so at most 32 schedules are allocated.
                    cpb_cnt_minus1 = c.Reader.GetUe();
                    // cpb_cnt_minus1 shall be in the range of 0 to 31, inclusive
                    if (cpb_cnt_minus1 > 31)
                        throw new FormatException("Invalid cpb_cnt_minus1 in HRD parameters.");
                    bit_rate_scale = (byte)c.Reader.GetBits(4);
                    cpb_size_scale = (byte)c.Reader.GetBits(4);
                    // Each array gets cpb_cnt_minus1 + 1 entries, so index 0 always exists;
                    // Get_cpb_size relies on that.
                    bit_rate_value_minus1 = new ulong[cpb_cnt_minus1 + 1];
                    cpb_size_value_minus1 = new ulong[cpb_cnt_minus1 + 1];
                    cbr_flag = new bool[cpb_cnt_minus1 + 1];
                    for (ulong schedSelIdx = 0; schedSelIdx <= cpb_cnt_minus1; schedSelIdx++)
                    {
                        bit_rate_value_minus1[schedSelIdx] = c.Reader.GetUe();
                        cpb_size_value_minus1[schedSelIdx] = c.Reader.GetUe();
                        cbr_flag[schedSelIdx] = c.Reader.GetBits(1) == 1;
                    }
                    // The four delay and offset lengths are fixed 5-bit fields read after all
                    // schedules.
                    initial_cpb_removal_delay_length_minus1 = (byte)c.Reader.GetBits(5);
                    cpb_removal_delay_length_minus1 = (byte)c.Reader.GetBits(5);
                    dpb_output_delay_length_minus1 = (byte)c.Reader.GetBits(5);
                    time_offset_length = (byte)c.Reader.GetBits(5);
                }
            }

            public partial class vui_parameters : rbsp
            {
                public bool aspect_ratio_info_present_flag;
                public byte aspect_ratio_idc;
                public ushort sar_width;
                public ushort sar_height;

                public bool overscan_info_present_flag;
                public bool overscan_appropriate_flag;

                public bool video_signal_type_present_flag;
                public byte video_format;
                public bool video_full_range_flag;
                public bool colour_description_present_flag;
                public byte colour_primaries;
                public byte transfer_characteristics;
                public byte matrix_coeffs;

                public bool chroma_loc_info_present_flag;
                public long chroma_sample_loc_type_top_field;
                public long chroma_sample_loc_type_bottom_field;

                public bool timing_info_present_flag;
                public uint num_units_in_tick;
                public uint time_scale;
                public bool fixed_frame_rate_flag;

                public bool nal_hrd_parameters_present_flag;
                /// <summary>
                /// Null when no NAL HRD parameters were parsed; Get_cpb_size then falls back to the
                /// derived values.
                /// </summary>
                public hrd_parameters nal_hrd_parameters;
                public bool vcl_hrd_parameters_present_flag;
                public hrd_parameters vcl_hrd_parameters;
                public bool low_delay_hrd_flag;
                public bool pic_struct_present_flag;

                public bool bitstream_restriction_flag;
                public bool motion_vectors_over_pic_boundaries_flag;
                public ulong max_bytes_per_pic_denom;
                public ulong max_bits_per_mb_denom;
                public ulong log2_max_mv_length_horizontal;
                public ulong log2_max_mv_length_vertical;
                public ulong max_num_reorder_frames;
                public ulong max_dec_frame_buffering;

                /// <summary>
                /// Parsing happens through the rbsp base constructor, like the other syntax
                /// structures.
                /// </summary>
                public vui_parameters(nal_unit c) : base(c)
                {
                }
            }
        }
    }
}
}
