/*
 * Parses HEVC slice segment headers and picture parameter sets from NAL unit payloads, and defines
 * small holders for timecodes, reference picture sets and related syntax, all nested in
 * video_sequence. Each syntax class reads its fields in bitstream order from nal.rbsp_byte, so
 * every read moves the position for the next one, and a skipped or extra read corrupts everything
 * after it. slice_header takes an SPS and PPS chosen by the caller plus the parent video_sequence,
 * whose pic_order_cnt_val and prev_tid0_pic_order_cnt it both reads and overwrites. Slices
 * therefore have to be parsed in decoding order for picture order counts to come out right. A
 * parsed slice type can also be turned into an access unit delimiter.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Muxer.Mom;

namespace Muxer.Mom
{
    public partial class Hevc : MediaFile
    {
        private partial class video_sequence : object
        {
            /// <summary>
            /// Holds an hours, minutes, seconds and frames value as four bytes with no range
            /// checks; ToString is its only logic.
            /// </summary>
            public class TimeWithFrames : object
            {
                private byte hours;

                private byte minutes;

                private byte seconds;

                private byte frames;

                [MethodImpl(MethodImplOptions.NoInlining)]
                public byte GetHours()
                {
                    return this.hours;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                public void SetHours(byte value)
                {
                    this.hours = value;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                public byte GetMinutes()
                {
                    return this.minutes;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                public void SetMinutes(byte value)
                {
                    this.minutes = value;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                public byte GetSeconds()
                {
                    return this.seconds;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                public void SetSeconds(byte value)
                {
                    this.seconds = value;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                public byte GetFrames()
                {
                    return this.frames;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                public void SetFrames(byte value)
                {
                    this.frames = value;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                public TimeWithFrames()
                {
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                public TimeWithFrames(byte hours, byte minutes, byte seconds, byte frames)
                {
                    this.SetHours(hours);
                    this.SetMinutes(minutes);
                    this.SetSeconds(seconds);
                    this.SetFrames(frames);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                public override string ToString()
                {
                    // Each of the four parts is formatted with the same StringTable format string,
                    // and the parts are joined by a second StringTable string in the order hours,
                    // minutes, seconds, frames.
                    return this.GetHours().ToString(StringTable.GetString(182)) + StringTable.GetString(190) + this.GetMinutes().ToString(StringTable.GetString(182))
                           + StringTable.GetString(190) + this.GetSeconds().ToString(StringTable.GetString(182)) + StringTable.GetString(190)
                           + this.GetFrames().ToString(StringTable.GetString(182));
                }
            }

            /// <summary>
            /// Base for syntax structures read from a NAL unit. The constructor that takes a nal
            /// calls the virtual Parse, so a derived Parse runs before the derived constructor body
            /// and cannot rely on anything that body sets. The parameterless constructor reads
            /// nothing.
            /// </summary>
            public abstract class rbsp : object
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                public rbsp()
                {
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                public rbsp(Hevc.video_sequence.nal_unit nal)
                {
                    this.Parse(nal);
                }

                public abstract void Parse(Hevc.video_sequence.nal_unit nal);
            }

            /// <summary>
            /// Holds the 3-bit pic_type of an access unit delimiter, either read from a NAL unit or
            /// supplied directly by CreateAccessUnitDelimiter.
            /// </summary>
            private class access_unit_delimiter_rbsp : Hevc.video_sequence.rbsp
            {
                public byte pic_type;

                [MethodImpl(MethodImplOptions.NoInlining)]
                public access_unit_delimiter_rbsp(Hevc.video_sequence.nal_unit nal)
                    : base(nal)
                {
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                public access_unit_delimiter_rbsp(byte primary_pic_type)
                {
                    this.pic_type = primary_pic_type;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                public override void Parse(Hevc.video_sequence.nal_unit nal)
                {
                    // Only the 3-bit field is consumed; any later bits of the payload are left
                    // unread.
                    this.pic_type = (byte)nal.rbsp_byte.GetBits(3);
                }
            }

            /// <summary>
            /// Long-term reference pictures of one slice. Both arrays have a fixed capacity of 32,
            /// and ParseLongTermRefPicSet checks the signalled counts against that capacity before
            /// filling them.
            /// </summary>
            private class Long_term_ref_pic_set
            {
                public uint num_long_term;

                /// <summary>
                /// After parsing, an entry holds a full picture order count when an MSB cycle was
                /// signalled for it, and otherwise only the LSB value.
                /// </summary>
                public int[] poc_lt;

                public uint[] used_by_curr_pic_lt_flag;

                [MethodImpl(MethodImplOptions.NoInlining)]
                public Long_term_ref_pic_set()
                {
                    this.poc_lt = new int[32];
                    this.used_by_curr_pic_lt_flag = new uint[32];
                }
            }

            /// <summary>
            /// Plain holder with no logic; its arrays start null and must be allocated by whoever
            /// fills them.
            /// </summary>
            public class Pred_weight_table
            {
                public byte[] luma_weight_flag;

                public int delta_chroma_log2_weight_denom;

                public int[,] delta_chroma_weight;

                public int[,] delta_chroma_offset;

                public int[] delta_luma_weight;

                public uint luma_log2_weight_denom;

                public int[] luma_offset;

                public byte[] chroma_weight_flag;

                [MethodImpl(MethodImplOptions.NoInlining)]
                public Pred_weight_table()
                {
                }
            }

            /// <summary>
            /// Plain holder with no logic; both entry arrays start null.
            /// </summary>
            public class Ref_pic_lists_modification
            {
                public uint[] list_entry_l0;

                public uint[] list_entry_l1;

                public byte ref_pic_list_modification_flag_l0;

                public byte ref_pic_list_modification_flag_l1;

                [MethodImpl(MethodImplOptions.NoInlining)]
                public Ref_pic_lists_modification()
                {
                }
            }

            /// <summary>
            /// One slice segment header plus the parameter sets and parent sequence it was parsed
            /// against. Parsing it also advances the sequence's picture order count state.
            /// </summary>
            private class slice_header
            {
                /// <summary>
                /// These are the parameter sets passed to Parse, not sets looked up through
                /// slice_pic_parameter_set_id.
                /// </summary>
                public Hevc.video_sequence.seq_parameter_set_rbsp sps;

                public Hevc.video_sequence.pic_parameter_set_rbsp pps;

                /// <summary>
                /// Parent sequence whose POC state Parse and ParseLongTermRefPicSet read and
                /// update.
                /// </summary>
                public Hevc.video_sequence sequence;

                public byte nal_unit_type;

                public byte colour_plane_id;

                public byte dependent_slice_segment_flag;

                public byte first_slice_segment_in_pic_flag;

                public Hevc.video_sequence.Long_term_ref_pic_set long_term_ref_pic_set;

                public byte no_output_of_prior_pics_flag;

                public byte pic_output_flag;

                /// <summary>
                /// Either a set parsed from this slice or an entry taken from
                /// sps.short_term_ref_pic_sets. It is null for IDR slices, and it also stays null
                /// when the SPS flag is set but the SPS holds no sets.
                /// </summary>
                public Hevc.video_sequence.st_ref_pic_set short_term_ref_pic_set;

                public byte short_term_ref_pic_set_sps_flag;

                /// <summary>
                /// Not read for IDR slices, so it keeps its prior value, which is 0 for a newly
                /// constructed header.
                /// </summary>
                public uint slice_pic_order_cnt_lsb;

                public uint slice_pic_parameter_set_id;

                public uint slice_segment_address;

                public byte slice_temporal_mvp_enabled_flag;

                public byte slice_type;

                public byte field_pic_flag;

                public bool FirstSliceSegmentInPic()
                {
                    return this.first_slice_segment_in_pic_flag != 0;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                public slice_header(
                    Hevc.video_sequence.nal_unit nal,
                    Hevc.video_sequence.seq_parameter_set_rbsp sps,
                    Hevc.video_sequence.pic_parameter_set_rbsp pps,
                    Hevc.video_sequence parent)
                {
                    // nal_unit_type is stored before Parse runs so that IsIdr can use it; Parse
                    // itself reads the type from nal directly.
                    this.nal_unit_type = nal.nal_unit_type;
                    this.Parse(nal, sps, pps, parent);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                public bool IsIdr()
                {
                    // In H.265, types 19 and 20 are the two IDR NAL unit types.
                    return this.nal_unit_type == 19 || this.nal_unit_type == 20;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                private int CeilLog2(int value)
                {
                    // Bit width needed to index value entries, computed through a floating-point
                    // logarithm. For example, 5 gives 3, 8 gives 3 and 1 gives 0.
                    return (int)Math.Ceiling(Math.Log((double)value, 2.0));
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                private int DecodePicOrderCnt(Hevc.video_sequence.nal_unit nal, int PicOrderCntLsb)
                {
                    // Shift binds more loosely than addition, so this is 1 <<
                    // (log2_max_pic_order_cnt_lsb_minus4 + 4). A stored 4 gives 256.
                    int maxPicOrderCntLsb = 1 << (int)this.sps.log2_max_pic_order_cnt_lsb_minus4 + 4;
                    // Splits the previous temporal-layer-0 picture's POC into its LSB and MSB
                    // parts.
                    int prevPicOrderCntLsb = this.sequence.prev_tid0_pic_order_cnt % maxPicOrderCntLsb;
                    int prevPicOrderCntMsb = this.sequence.prev_tid0_pic_order_cnt - prevPicOrderCntLsb;

                    int result;
                    // Chooses the MSB by assuming the smaller wrap. Example with max 256 and
                    // previous POC 250 (LSB 250, MSB 0): LSB 4 lies 246 below 250, which is at
                    // least 128, so it counts as a forward wrap and gives 0 + 256 + 4 = 260. LSB
                    // 200 differs by only 50 and falls through to 200.
                    if (PicOrderCntLsb < prevPicOrderCntLsb && prevPicOrderCntLsb - PicOrderCntLsb >= maxPicOrderCntLsb / 2)
                    {
                        result = prevPicOrderCntMsb + maxPicOrderCntLsb + PicOrderCntLsb;
                    }
                    else if (PicOrderCntLsb > prevPicOrderCntLsb && PicOrderCntLsb - prevPicOrderCntLsb > maxPicOrderCntLsb / 2)
                    {
                        // An LSB more than half the range above the previous one counts as a
                        // backward wrap. Previous 10 and LSB 250 with max 256 give 0 - 256 + 250 =
                        // -6.
                        result = prevPicOrderCntMsb - maxPicOrderCntLsb + PicOrderCntLsb;
                    }
                    else
                    {
                        result = prevPicOrderCntMsb + PicOrderCntLsb;
                    }

                    // Types 16 to 18 are BLA pictures; for them the MSB is taken as 0 whatever the
                    // previous picture was.
                    if (nal.nal_unit_type == 16 || nal.nal_unit_type == 17 || nal.nal_unit_type == 18)
                    {
                        result = PicOrderCntLsb;
                    }

                    return result;
                }

                /// <summary>
                /// Reads the long-term reference part of the slice header. The first numLongTermSps
                /// entries are picked by index from candidates stored in the SPS, and the rest are
                /// coded in the slice itself. Any entry may then get a delta POC MSB cycle that
                /// turns its LSB into a full POC. This method needs this.sps,
                /// this.sequence.pic_order_cnt_val and this.slice_pic_order_cnt_lsb to be set by
                /// Parse first.
                /// </summary>
                [MethodImpl(MethodImplOptions.NoInlining)]
                private Hevc.video_sequence.Long_term_ref_pic_set ParseLongTermRefPicSet(Hevc.video_sequence.nal_unit nal)
                {
                    Hevc.video_sequence.Long_term_ref_pic_set longTermRefPicSet = new Hevc.video_sequence.Long_term_ref_pic_set();
                    int maxPicOrderCntLsb = 1 << (int)this.sps.log2_max_pic_order_cnt_lsb_minus4 + 4;
                    int prevDeltaPocMsbCycle = 0;
                    uint numLongTermSps = 0u;
                    // The SPS candidate count is in the bitstream only when the SPS defines
                    // candidates; otherwise it stays 0 and nothing is read.
                    if (this.sps.num_long_term_ref_pics_sps > 0uL)
                    {
                        numLongTermSps = (uint)nal.rbsp_byte.GetUe();
                    }

                    uint numLongTermPics = (uint)nal.rbsp_byte.GetUe();
                    // Rejects totals larger than the 32-entry arrays. The second test subtracts
                    // rather than adding the two uints, so a huge value cannot wrap the sum below
                    // the limit. For example, 30 from the SPS plus 3 in the slice throws.
                    if (numLongTermSps > longTermRefPicSet.poc_lt.Length
                        || numLongTermPics > longTermRefPicSet.poc_lt.Length - numLongTermSps)
                    {
                        throw new InvalidDataException();
                    }

                    longTermRefPicSet.num_long_term = numLongTermSps + numLongTermPics;

                    for (int i = 0; i < longTermRefPicSet.num_long_term; i++)
                    {
                        if (i < numLongTermSps)
                        {
                            uint ltIdxSps = 0u;
                            // With one SPS candidate the index is not coded and stays 0. Otherwise
                            // it takes CeilLog2(count) bits, so 5 candidates need 3 bits.
                            if (this.sps.num_long_term_ref_pics_sps > 1uL)
                            {
                                ltIdxSps = (uint)nal.rbsp_byte.GetBits((byte)this.CeilLog2((int)this.sps.num_long_term_ref_pics_sps));
                            }

                            longTermRefPicSet.poc_lt[i] = (int)this.sps.lt_ref_pic_poc_lsb_sps[(int)ltIdxSps];
                            longTermRefPicSet.used_by_curr_pic_lt_flag[i] = this.sps.used_by_curr_pic_lt_sps_flag[(int)ltIdxSps];
                        }
                        else
                        {
                            // A slice-coded entry carries its LSB in the same bit width as
                            // slice_pic_order_cnt_lsb, followed by its own used-by-current flag.
                            longTermRefPicSet.poc_lt[i] = (int)nal.rbsp_byte.GetBits((byte)(this.sps.log2_max_pic_order_cnt_lsb_minus4 + 4uL));
                            longTermRefPicSet.used_by_curr_pic_lt_flag[i] = (byte)nal.rbsp_byte.GetBits(1);
                        }

                        if ((uint)nal.rbsp_byte.GetBits(1) != 0u)
                        {
                            int deltaPocMsbCycle = (int)nal.rbsp_byte.GetUe();
                            // Cycles are coded as differences within each group. They add onto the
                            // previous entry's cycle except at entry 0 and at the first
                            // slice-coded entry, where the running sum restarts.
                            if (i != 0 && i != (long)numLongTermSps)
                            {
                                deltaPocMsbCycle += prevDeltaPocMsbCycle;
                            }

                            // Turns the LSB into a full POC relative to the current picture:
                            // poc_lt += PicOrderCntVal - cycle * max - slice LSB. With current POC
                            // 300, max 256, slice LSB 44, entry LSB 10 and cycle 1, this gives 10
                            // + 300 - 256 - 44 = 10.
                            longTermRefPicSet.poc_lt[i] += this.sequence.pic_order_cnt_val - deltaPocMsbCycle * maxPicOrderCntLsb - (int)this.slice_pic_order_cnt_lsb;
                            // Updated only when a cycle is present, so an entry without one leaves
                            // the earlier running value in place for the next entry.
                            prevDeltaPocMsbCycle = deltaPocMsbCycle;
                        }
                    }

                    return longTermRefPicSet;
                }

                /// <summary>
                /// Reads the slice segment header fields in H.265 order up to
                /// slice_temporal_mvp_enabled_flag and updates the parent sequence's POC state. A
                /// dependent slice segment reads only the leading fields and leaves the rest at
                /// their defaults. IDR slices reset the sequence POC to 0 instead of decoding one.
                /// </summary>
                [MethodImpl(MethodImplOptions.NoInlining)]
                public void Parse(
                    Hevc.video_sequence.nal_unit nal,
                    Hevc.video_sequence.seq_parameter_set_rbsp sps,
                    Hevc.video_sequence.pic_parameter_set_rbsp pps,
                    Hevc.video_sequence parent)
                {
                    this.sps = sps;
                    this.pps = pps;
                    this.sequence = parent;
                    this.first_slice_segment_in_pic_flag = (byte)nal.rbsp_byte.GetBits(1);
                    this.no_output_of_prior_pics_flag = 0;
                    // Types 16 to 23 are IRAP pictures, the only ones that code
                    // no_output_of_prior_pics_flag.
                    if (nal.nal_unit_type >= 16 && nal.nal_unit_type <= 23)
                    {
                        this.no_output_of_prior_pics_flag = (byte)nal.rbsp_byte.GetBits(1);
                    }

                    this.slice_pic_parameter_set_id = (uint)nal.rbsp_byte.GetUe();

                    // The first segment of a picture starts at address 0, so its address and
                    // dependent flag are not coded and keep their default of 0.
                    if (this.first_slice_segment_in_pic_flag == 0)
                    {
                        if (pps.dependent_slice_segments_enabled_flag != 0)
                        {
                            this.dependent_slice_segment_flag = (byte)nal.rbsp_byte.GetBits(1);
                        }

                        // The address width comes from the picture size in CTBs; 510 CTBs give 9
                        // bits.
                        int addressBits = this.CeilLog2(sps.PicSizeInCtbsY);
                        this.slice_segment_address = (uint)nal.rbsp_byte.GetBits((byte)addressBits);
                    }

                    if (this.dependent_slice_segment_flag == 0)
                    {
                        // Extra header bits declared by the PPS are read and discarded so that the
                        // read position stays aligned.
                        for (int i = 0; i < pps.num_extra_slice_header_bits; i++)
                        {
                            nal.rbsp_byte.GetBits(1);
                        }

                        this.slice_type = (byte)nal.rbsp_byte.GetUe();
                        // Defaults to 1 when the PPS does not code the flag.
                        this.pic_output_flag = 1;
                        if (pps.output_flag_present_flag != 0)
                        {
                            this.pic_output_flag = (byte)nal.rbsp_byte.GetBits(1);
                        }

                        // colour_plane_id is coded only when the SPS flag equals exactly 1.
                        if (sps.separate_colour_plane_flag == 1)
                        {
                            this.colour_plane_id = (byte)nal.rbsp_byte.GetBits(2);
                        }

                        // IDR slices (types 19 and 20) carry no POC LSB and no reference picture
                        // sets.
                        if (nal.nal_unit_type != 20 && nal.nal_unit_type != 19)
                        {
                            this.slice_pic_order_cnt_lsb = (uint)nal.rbsp_byte.GetBits((byte)(sps.log2_max_pic_order_cnt_lsb_minus4 + 4uL));
                            int poc = this.DecodePicOrderCnt(nal, (int)this.slice_pic_order_cnt_lsb);
                            // All segments of one picture share one POC. A later segment therefore
                            // takes the value set by the picture's first segment rather than its
                            // own decoded result.
                            if (this.first_slice_segment_in_pic_flag == 0 && poc != this.sequence.pic_order_cnt_val)
                            {
                                poc = this.sequence.pic_order_cnt_val;
                            }

                            // Stored on the shared sequence so that later segments,
                            // ParseLongTermRefPicSet and the next picture's decoding can see it.
                            this.sequence.pic_order_cnt_val = poc;

                            this.short_term_ref_pic_set_sps_flag = (byte)nal.rbsp_byte.GetBits(1);
                            // Flag 0 means the set is coded in this slice. The SPS set count is
                            // passed as its index, which places it after the sets stored in the
                            // SPS.
                            if (this.short_term_ref_pic_set_sps_flag == 0)
                            {
                                this.short_term_ref_pic_set = new Hevc.video_sequence.st_ref_pic_set(
                                    nal,
                                    sps.short_term_ref_pic_sets.Length,
                                    sps);
                            }
                            else if (sps.num_short_term_ref_pic_sets > 0uL)
                            {
                                int idxBits = this.CeilLog2((int)sps.num_short_term_ref_pic_sets);
                                // With one SPS set no index bits are coded and set 0 is used; 6
                                // sets would take 3 bits.
                                int idx = (idxBits > 0) ? ((int)nal.rbsp_byte.GetBits((byte)idxBits)) : 0;
                                this.short_term_ref_pic_set = sps.short_term_ref_pic_sets[idx];
                            }

                            // Must run after pic_order_cnt_val is updated above, because long-term
                            // POCs are computed from it.
                            if (sps.long_term_ref_pics_present_flag != 0)
                            {
                                Hevc.video_sequence.Long_term_ref_pic_set longTermRefPicSet = this.ParseLongTermRefPicSet(nal);
                                this.long_term_ref_pic_set = longTermRefPicSet;
                            }

                            if (sps.sps_temporal_mvp_enabled_flag != 0)
                            {
                                this.slice_temporal_mvp_enabled_flag = (byte)nal.rbsp_byte.GetBits(1);
                            }
                            else
                            {
                                this.slice_temporal_mvp_enabled_flag = 0;
                            }
                        }
                        else
                        {
                            // For IDR, there is no short-term set and the POC resets to 0. The
                            // check below then copies that 0 into prev_tid0_pic_order_cnt when the
                            // picture is at temporal layer 0.
                            this.short_term_ref_pic_set = null;
                            this.sequence.pic_order_cnt_val = 0;
                        }

                        // This runs for non-dependent segments only. Only pictures at temporal id
                        // 0 whose type is not 0, 2, 4, 6, 7, 8 or 9 become the reference for the
                        // next DecodePicOrderCnt. In H.265 those numbers cover sub-layer
                        // non-reference trailing pictures and RADL or RASL leading pictures.
                        if (nal.nuh_temporal_id_plus1 == 1 && nal.nal_unit_type != 0 && nal.nal_unit_type != 2 && nal.nal_unit_type != 4 && nal.nal_unit_type != 6 && nal.nal_unit_type != 8 && nal.nal_unit_type != 7 && nal.nal_unit_type != 9)
                        {
                            this.sequence.prev_tid0_pic_order_cnt = this.sequence.pic_order_cnt_val;
                        }
                    }
                }

                /// <summary>
                /// Maps slice_type to the delimiter's pic_type. H.265 slice types 0 (B), 1 (P) and
                /// 2 (I) become 2, 1 and 0, each being the pic_type whose allowed slice set
                /// includes that type. Any other slice_type keeps pic_type 0.
                /// </summary>
                [MethodImpl(MethodImplOptions.NoInlining)]
                public Hevc.video_sequence.access_unit_delimiter_rbsp CreateAccessUnitDelimiter()
                {
                    byte primary_pic_type = 0;

                    switch (this.slice_type)
                    {
                        case 0:
                            primary_pic_type = 2;
                            break;
                        case 1:
                            primary_pic_type = 1;
                            break;
                        case 2:
                            primary_pic_type = 0;
                            break;
                    }

                    return new Hevc.video_sequence.access_unit_delimiter_rbsp(primary_pic_type);
                }
            }

            /// <summary>
            /// Picture parameter set. The base constructor runs Parse, which reads the fields in
            /// H.265 order. Fields behind a cleared flag are not read and keep their default 0 or
            /// null, so readers must check the flag first.
            /// </summary>
            public class pic_parameter_set_rbsp : Hevc.video_sequence.rbsp
            {
                public ulong pps_pic_parameter_set_id;

                public ulong pps_seq_parameter_set_id;

                public byte dependent_slice_segments_enabled_flag;

                public byte output_flag_present_flag;

                public byte num_extra_slice_header_bits;

                public byte sign_data_hiding_enabled_flag;

                public byte cabac_init_present_flag;

                public ulong num_ref_idx_l0_default_active_minus1;

                public ulong num_ref_idx_l1_default_active_minus1;

                public long init_qp_minus26;

                public byte constrained_intra_pred_flag;

                public byte transform_skip_enabled_flag;

                public byte cu_qp_delta_enabled_flag;

                public ulong diff_cu_qp_delta_depth;

                public long pps_cb_qp_offset;

                public long pps_cr_qp_offset;

                public byte pps_slice_chroma_qp_offsets_present_flag;

                public byte weighted_pred_flag;

                public byte weighted_bipred_flag;

                public byte transquant_bypass_enabled_flag;

                public byte tiles_enabled_flag;

                public byte entropy_coding_sync_enabled_flag;

                public ulong num_tile_columns_minus1;

                public ulong num_tile_rows_minus1;

                public byte uniform_spacing_flag;

                public ulong[] column_width_minus1;

                public ulong[] row_height_minus1;

                public byte loop_filter_across_tiles_enabled_flag;

                public byte pps_loop_filter_across_slices_enabled_flag;

                public byte deblocking_filter_control_present_flag;

                public byte deblocking_filter_override_enabled_flag;

                public byte pps_deblocking_filter_disabled_flag;

                public long pps_beta_offset_div2;

                public long pps_tc_offset_div2;

                public byte pps_scaling_list_data_present_flag;

                public Hevc.video_sequence.scaling_list_data scaling_list_data;

                public byte lists_modification_present_flag;

                public ulong log2_parallel_merge_level_minus2;

                public byte slice_segment_header_extension_present_flag;

                public byte pps_extension_present_flag;

                public byte pps_range_extension_flag;

                public byte pps_multilayer_extension_flag;

                public byte pps_3d_extension_flag;

                public byte pps_extension_5bits;

                [MethodImpl(MethodImplOptions.NoInlining)]
                public pic_parameter_set_rbsp(Hevc.video_sequence.nal_unit nal)
                    : base(nal)
                {
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                public override void Parse(Hevc.video_sequence.nal_unit nal)
                {
                    this.pps_pic_parameter_set_id = nal.rbsp_byte.GetUe();
                    this.pps_seq_parameter_set_id = nal.rbsp_byte.GetUe();
                    this.dependent_slice_segments_enabled_flag = (byte)nal.rbsp_byte.GetBits(1);
                    this.output_flag_present_flag = (byte)nal.rbsp_byte.GetBits(1);
                    this.num_extra_slice_header_bits = (byte)nal.rbsp_byte.GetBits(3);
                    this.sign_data_hiding_enabled_flag = (byte)nal.rbsp_byte.GetBits(1);
                    this.cabac_init_present_flag = (byte)nal.rbsp_byte.GetBits(1);
                    this.num_ref_idx_l0_default_active_minus1 = nal.rbsp_byte.GetUe();
                    this.num_ref_idx_l1_default_active_minus1 = nal.rbsp_byte.GetUe();
                    this.init_qp_minus26 = nal.rbsp_byte.GetSe();
                    this.constrained_intra_pred_flag = (byte)nal.rbsp_byte.GetBits(1);
                    this.transform_skip_enabled_flag = (byte)nal.rbsp_byte.GetBits(1);
                    this.cu_qp_delta_enabled_flag = (byte)nal.rbsp_byte.GetBits(1);
                    // diff_cu_qp_delta_depth is coded only when CU QP deltas are enabled;
                    // otherwise it stays 0.
                    if (this.cu_qp_delta_enabled_flag != 0)
                    {
                        this.diff_cu_qp_delta_depth = nal.rbsp_byte.GetUe();
                    }

                    this.pps_cb_qp_offset = nal.rbsp_byte.GetSe();
                    this.pps_cr_qp_offset = nal.rbsp_byte.GetSe();
                    this.pps_slice_chroma_qp_offsets_present_flag = (byte)nal.rbsp_byte.GetBits(1);
                    this.weighted_pred_flag = (byte)nal.rbsp_byte.GetBits(1);
                    this.weighted_bipred_flag = (byte)nal.rbsp_byte.GetBits(1);
                    this.transquant_bypass_enabled_flag = (byte)nal.rbsp_byte.GetBits(1);
                    this.tiles_enabled_flag = (byte)nal.rbsp_byte.GetBits(1);
                    this.entropy_coding_sync_enabled_flag = (byte)nal.rbsp_byte.GetBits(1);
                    if (this.tiles_enabled_flag != 0)
                    {
                        this.num_tile_columns_minus1 = nal.rbsp_byte.GetUe();
                        this.num_tile_rows_minus1 = nal.rbsp_byte.GetUe();
                        this.uniform_spacing_flag = (byte)nal.rbsp_byte.GetBits(1);
                        // With uniform spacing no widths or heights are coded, and both arrays
                        // stay null. Otherwise each array has minus1 entries, because the size of
                        // the last column and row is implied; 4 columns give 3 coded widths.
                        if (this.uniform_spacing_flag == 0)
                        {
                            this.column_width_minus1 = new ulong[this.num_tile_columns_minus1];
                            for (int i = 0; i < (int)this.num_tile_columns_minus1; i++)
                            {
                                this.column_width_minus1[i] = nal.rbsp_byte.GetUe();
                            }

                            this.row_height_minus1 = new ulong[this.num_tile_rows_minus1];
                            for (int j = 0; j < (int)this.num_tile_rows_minus1; j++)
                            {
                                this.row_height_minus1[j] = nal.rbsp_byte.GetUe();
                            }
                        }

                        // Read only when tiles are enabled, whether or not spacing is uniform.
                        this.loop_filter_across_tiles_enabled_flag = (byte)nal.rbsp_byte.GetBits(1);
                    }

                    this.pps_loop_filter_across_slices_enabled_flag = (byte)nal.rbsp_byte.GetBits(1);
                    this.deblocking_filter_control_present_flag = (byte)nal.rbsp_byte.GetBits(1);
                    if (this.deblocking_filter_control_present_flag != 0)
                    {
                        this.deblocking_filter_override_enabled_flag = (byte)nal.rbsp_byte.GetBits(1);
                        this.pps_deblocking_filter_disabled_flag = (byte)nal.rbsp_byte.GetBits(1);
                        // The beta and tc offsets are present only when the PPS does not disable
                        // deblocking; otherwise they stay 0.
                        if (this.pps_deblocking_filter_disabled_flag == 0)
                        {
                            this.pps_beta_offset_div2 = nal.rbsp_byte.GetSe();
                            this.pps_tc_offset_div2 = nal.rbsp_byte.GetSe();
                        }
                    }

                    this.pps_scaling_list_data_present_flag = (byte)nal.rbsp_byte.GetBits(1);
                    if (this.pps_scaling_list_data_present_flag != 0)
                    {
                        // The scaling_list_data constructor consumes its bits from the same
                        // reader, so it must run at exactly this point.
                        this.scaling_list_data = new Hevc.video_sequence.scaling_list_data(nal);
                    }

                    this.lists_modification_present_flag = (byte)nal.rbsp_byte.GetBits(1);
                    this.log2_parallel_merge_level_minus2 = nal.rbsp_byte.GetUe();
                    this.slice_segment_header_extension_present_flag = (byte)nal.rbsp_byte.GetBits(1);
                    this.pps_extension_present_flag = (byte)nal.rbsp_byte.GetBits(1);
                    // Only the four extension presence fields are read; parsing ends after
                    // pps_extension_5bits.
                    if (this.pps_extension_present_flag != 0)
                    {
                        this.pps_range_extension_flag = (byte)nal.rbsp_byte.GetBits(1);
                        this.pps_multilayer_extension_flag = (byte)nal.rbsp_byte.GetBits(1);
                        this.pps_3d_extension_flag = (byte)nal.rbsp_byte.GetBits(1);
                        this.pps_extension_5bits = (byte)nal.rbsp_byte.GetBits(5);
                    }
                }
            }

            public partial class profile_tier_level : Hevc.video_sequence.rbsp
            {
                public byte general_profile_space;

                public byte general_tier_flag;

                public byte general_profile_idc;

                public byte[] general_profile_compatibility_flag;

                public byte general_progressive_source_flag;

                public byte general_interlaced_source_flag;

                public byte general_non_packed_constraint_flag;

                public byte general_frame_only_constraint_flag;

                public byte general_max_12bit_constraint_flag;

                public byte general_max_10bit_constraint_flag;

                public byte general_max_8bit_constraint_flag;

                public byte general_max_422chroma_constraint_flag;

                public byte general_max_420chroma_constraint_flag;

                public byte general_max_monochrome_constraint_flag;

                public byte general_intra_constraint_flag;

                public byte general_one_picture_only_constraint_flag;

                public byte general_lower_bit_rate_constraint_flag;

                public ulong general_reserved_zero_34bits;

                public ulong general_reserved_zero_43bits;

                public byte general_inbld_flag;

                public byte general_reserved_zero_bit;

                public byte general_level_idc;

                public byte[] sub_layer_profile_present_flag;

                public byte[] sub_layer_level_present_flag;

                public byte[] sub_layer_profile_space;

                public byte[] sub_layer_tier_flag;

                public byte[] sub_layer_profile_idc;

                public byte[,] sub_layer_profile_compatibility_flag;

                public byte[] sub_layer_progressive_source_flag;

                public byte[] sub_layer_interlaced_source_flag;

                public byte[] sub_layer_non_packed_constraint_flag;

                public byte[] sub_layer_frame_only_constraint_flag;

                public byte[] sub_layer_max_12bit_constraint_flag;

                public byte[] sub_layer_max_10bit_constraint_flag;

                public byte[] sub_layer_max_8bit_constraint_flag;

                public byte[] sub_layer_max_422chroma_constraint_flag;

                public byte[] sub_layer_max_420chroma_constraint_flag;

                public byte[] sub_layer_max_monochrome_constraint_flag;

                public byte[] sub_layer_intra_constraint_flag;

                public byte[] sub_layer_one_picture_only_constraint_flag;

                public byte[] sub_layer_lower_bit_rate_constraint_flag;

                public byte[] sub_layer_inbld_flag;

                public byte[] sub_layer_reserved_zero_bit;

                public byte[] sub_layer_level_idc;

                [MethodImpl(MethodImplOptions.NoInlining)]
                public profile_tier_level(Hevc.video_sequence.nal_unit nal, byte profilePresentFlag, byte maxNumSubLayersMinus1)
                {
                    // Allocates the 32 compatibility flags before reading. This constructor does
                    // not pass nal to the base, so Parse is never invoked, and
                    // ReadProfileTierLevel does the reading instead.
                    this.general_profile_compatibility_flag = new byte[32];

                    this.ReadProfileTierLevel(nal, profilePresentFlag, maxNumSubLayersMinus1);
                }

                /// <summary>
                /// Empty, because reading goes through ReadProfileTierLevel from the constructor.
                /// </summary>
                [MethodImpl(MethodImplOptions.NoInlining)]
                public override void Parse(Hevc.video_sequence.nal_unit nal)
                {
                }
            }
        }
    }
}
