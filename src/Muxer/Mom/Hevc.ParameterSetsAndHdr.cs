/*
 * Parses HEVC video and sequence parameter sets, the SPS 3D extension and HDR metadata payloads by
 * reading fields in bitstream order straight from a nal_unit's rbsp_byte reader. Every read
 * consumes bits, so the order of reads is what keeps each parser aligned. Nested structures such
 * as profile_tier_level, st_ref_pic_set, vui_parameters, hrd_parameters and the SPS extensions are
 * constructed in the middle of parsing, so each one takes its bits at the point where it sits in
 * the stream. The SPS also derives CTB picture dimensions after parsing and gives callers HRD
 * field lengths, bit rate and CPB size, with defaults when no HRD data was parsed.
 */
using System.IO;
using System.Runtime.CompilerServices;

namespace Muxer.Mom
{
	public partial class Hevc : MediaFile
	{
		private partial class video_sequence
		{
			
			/// <summary>
			/// Holds the flags of the SPS 3D extension, read as two passes (index 0 and 1) that
			/// read different field sets.
			/// </summary>
			public class sps_3d_extension : rbsp
			{
				/// <summary>
				/// Each array has one slot per pass, but most flags are written by only one pass,
				/// so the other slot stays 0.
				/// </summary>
				public byte[] iv_di_mc_enabled_flag = new byte[2];

				public byte[] iv_mv_scal_enabled_flag = new byte[2];

				public ulong[] log2_ivmc_sub_pb_size_minus3 = new ulong[2];

				public byte[] iv_res_pred_enabled_flag = new byte[2];

				public byte[] depth_ref_enabled_flag = new byte[2];

				public byte[] vsp_mc_enabled_flag = new byte[2];

				public byte[] dbbp_enabled_flag = new byte[2];

				public byte[] tex_mc_enabled_flag = new byte[2];

				public ulong[] log2_texmc_sub_pb_size_minus3 = new ulong[2];

				public byte[] intra_contour_enabled_flag = new byte[2];

				public byte[] intra_dc_only_wedge_enabled_flag = new byte[2];

				public byte[] cqt_cu_part_pred_enabled_flag = new byte[2];

				public byte[] inter_dc_only_enabled_flag = new byte[2];

				public byte[] skip_intra_enabled_flag = new byte[2];

				[MethodImpl(MethodImplOptions.NoInlining)]
				public sps_3d_extension(nal_unit nal)
					: base(nal)
				{
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				public override void Parse(nal_unit nal)
				{
					// Pass 0 reads the inter-view fields and pass 1 reads the texture and
					// depth-coding fields; both passes start with the same two flags.
					for (int i = 0; i <= 1; i++)
					{
						iv_di_mc_enabled_flag[i] = (byte)nal.rbsp_byte.GetBits(1);
						iv_mv_scal_enabled_flag[i] = (byte)nal.rbsp_byte.GetBits(1);
						if (i == 0)
						{
							log2_ivmc_sub_pb_size_minus3[i] = nal.rbsp_byte.GetUe();
							iv_res_pred_enabled_flag[i] = (byte)nal.rbsp_byte.GetBits(1);
							depth_ref_enabled_flag[i] = (byte)nal.rbsp_byte.GetBits(1);
							vsp_mc_enabled_flag[i] = (byte)nal.rbsp_byte.GetBits(1);
							dbbp_enabled_flag[i] = (byte)nal.rbsp_byte.GetBits(1);
						}
						else
						{
							tex_mc_enabled_flag[i] = (byte)nal.rbsp_byte.GetBits(1);
							log2_texmc_sub_pb_size_minus3[i] = nal.rbsp_byte.GetUe();
							intra_contour_enabled_flag[i] = (byte)nal.rbsp_byte.GetBits(1);
							intra_dc_only_wedge_enabled_flag[i] = (byte)nal.rbsp_byte.GetBits(1);
							cqt_cu_part_pred_enabled_flag[i] = (byte)nal.rbsp_byte.GetBits(1);
							inter_dc_only_enabled_flag[i] = (byte)nal.rbsp_byte.GetBits(1);
							skip_intra_enabled_flag[i] = (byte)nal.rbsp_byte.GetBits(1);
						}
					}
				}
			}

			/// <summary>
			/// Parses a sequence parameter set and keeps both the raw syntax values and a few
			/// derived CTB dimensions.
			/// </summary>
			public class seq_parameter_set_rbsp : rbsp
			{
				public byte sps_video_parameter_set_id;

				public byte sps_max_sub_layers_minus1;

				public byte sps_temporal_id_nesting_flag;

				public profile_tier_level profile_tier_level_data;

				public ulong sps_seq_parameter_set_id;

				public ulong chroma_format_idc;

				public byte separate_colour_plane_flag;

				public ulong pic_width_in_luma_samples;

				public ulong pic_height_in_luma_samples;

				public byte conformance_window_flag;

				public ulong conf_win_left_offset;

				public ulong conf_win_right_offset;

				public ulong conf_win_top_offset;

				public ulong conf_win_bottom_offset;

				public ulong bit_depth_luma_minus8;

				public ulong bit_depth_chroma_minus8;

				public ulong log2_max_pic_order_cnt_lsb_minus4;

				public byte sps_sub_layer_ordering_info_present_flag;

				public ulong[] sps_max_dec_pic_buffering_minus1;

				public ulong[] sps_max_num_reorder_pics;

				public ulong[] sps_max_latency_increase_plus1;

				public ulong log2_min_luma_coding_block_size_minus3;

				public ulong log2_diff_max_min_luma_coding_block_size;

				public ulong log2_min_luma_transform_block_size_minus2;

				public ulong log2_diff_max_min_luma_transform_block_size;

				public ulong max_transform_hierarchy_depth_inter;

				public ulong max_transform_hierarchy_depth_intra;

				public byte scaling_list_enabled_flag;

				public byte sps_scaling_list_data_present_flag;

				public scaling_list_data scaling_list;

				public byte amp_enabled_flag;

				public byte sample_adaptive_offset_enabled_flag;

				public byte pcm_enabled_flag;

				public byte pcm_sample_bit_depth_luma_minus1;

				public byte pcm_sample_bit_depth_chroma_minus1;

				public ulong log2_min_pcm_luma_coding_block_size_minus3;

				public ulong log2_diff_max_min_pcm_luma_coding_block_size;

				public byte pcm_loop_filter_disabled_flag;

				public ulong num_short_term_ref_pic_sets;

				public st_ref_pic_set[] short_term_ref_pic_sets;

				public byte long_term_ref_pics_present_flag;

				public ulong num_long_term_ref_pics_sps;

				public ulong[] lt_ref_pic_poc_lsb_sps;

				public byte[] used_by_curr_pic_lt_sps_flag;

				public byte sps_temporal_mvp_enabled_flag;

				public byte strong_intra_smoothing_enabled_flag;

				public byte vui_parameters_present_flag;

				public vui_parameters vui;

				public byte sps_extension_present_flag;

				public byte sps_range_extension_flag;

				public byte sps_multilayer_extension_flag;

				public byte sps_3d_extension_flag;

				public byte sps_extension_5bits;

				public sps_range_extension range_extension;

				public sps_multilayer_extension multilayer_extension;

				public sps_3d_extension extension_3d;

				/// <summary>
				/// Sized 65, one more than the largest num_short_term_ref_pic_sets that Parse
				/// accepts (64), so an entry exists for every valid index up to that count.
				/// </summary>
				public int[] num_delta_pocs = new int[65];

				public ulong[] num_negative_pics = new ulong[65];

				public ulong[] num_positive_pics = new ulong[65];

				/// <summary>
				/// These four derived values are filled at the end of Parse and stay 0 until it has
				/// run.
				/// </summary>
				public int PicHeightInCtbsY;

				public int PicSizeInCtbsY;

				public int PicWidthInCtbsY;

				public int CtbLog2SizeY;

				/// <summary>The HRD field lengths of the VUI (HEVC has no time offset field, so its length is 0).</summary>
				public void GetHrdDelayLengths(out byte initialCpbRemovalDelayLengthMinus1, out byte cpbRemovalDelayLengthMinus1, out byte dpbOutputDelayLengthMinus1, out byte timeOffsetLength)
				{
					// Falls back to 23 (a 24-bit field) for each length when either the VUI or its
					// HRD block is absent.
					hrd_parameters hrd = vui == null ? null : vui.vui_hrd_parameters;
					initialCpbRemovalDelayLengthMinus1 = hrd == null ? (byte)23 : hrd.initial_cpb_removal_delay_length_minus1;
					cpbRemovalDelayLengthMinus1 = hrd == null ? (byte)23 : hrd.au_cpb_removal_delay_length_minus1;
					dpbOutputDelayLengthMinus1 = hrd == null ? (byte)23 : hrd.dpb_output_delay_length_minus1;
					timeOffsetLength = 0;
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				public void GetBitRateAndCpbSize(out ulong bitRate, out ulong cpbSize, out byte bitRateScale, out byte cpbSizeScale)
				{
					// With no VUI or HRD, both value-minus-1 terms and both scales stay 0, so the
					// results below reduce to the minimum sizes.
					ulong bitRateValueMinus1 = 0uL;
					ulong cpbSizeValueMinus1 = 0uL;
					bitRateScale = 0;
					cpbSizeScale = 0;
					if (vui != null && vui.vui_hrd_parameters != null)
					{
						bitRateScale = vui.vui_hrd_parameters.bit_rate_scale;
						// Only entry 0 of the NAL sub-layer HRD arrays is used.
						bitRateValueMinus1 = vui.vui_hrd_parameters.nal_sub_layer_hrd_parameters.bit_rate_value_minus1[0];
						cpbSizeScale = vui.vui_hrd_parameters.cpb_size_scale;
						cpbSizeValueMinus1 = vui.vui_hrd_parameters.nal_sub_layer_hrd_parameters.cpb_size_value_minus1[0];
					}
					// C# binds + tighter than <<, so this is (1 + value) << (6 + scale). With
					// value 15624 and scale 4: 15625 << 10 = 16,000,000. With no HRD: 1 << 6 = 64.
					bitRate = 1 + bitRateValueMinus1 << 6 + bitRateScale;
					// Same form with a base shift of 4: with no HRD the result is 1 << 4 = 16;
					// value 999 with scale 2 gives 1000 << 6 = 64,000.
					cpbSize = 1 + cpbSizeValueMinus1 << 4 + cpbSizeScale;
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				public seq_parameter_set_rbsp(nal_unit nal)
					: base(nal)
				{
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				public override void Parse(nal_unit nal)
				{
					// The first three fields take a fixed 4, 3 and 1 bits.
					sps_video_parameter_set_id = (byte)nal.rbsp_byte.GetBits(4);
					sps_max_sub_layers_minus1 = (byte)nal.rbsp_byte.GetBits(3);
					sps_temporal_id_nesting_flag = (byte)nal.rbsp_byte.GetBits(1);
					// Built here so it consumes its bits before the SPS id is read.
					profile_tier_level_data = new profile_tier_level(nal, 1, sps_max_sub_layers_minus1);
					sps_seq_parameter_set_id = nal.rbsp_byte.GetUe();
					chroma_format_idc = nal.rbsp_byte.GetUe();
					// The separate-colour-plane flag exists only for chroma_format_idc 3;
					// otherwise it stays 0.
					if (chroma_format_idc == 3)
					{
						separate_colour_plane_flag = (byte)nal.rbsp_byte.GetBits(1);
					}
					pic_width_in_luma_samples = nal.rbsp_byte.GetUe();
					pic_height_in_luma_samples = nal.rbsp_byte.GetUe();
					conformance_window_flag = (byte)nal.rbsp_byte.GetBits(1);
					// When the window flag is 0, all four offsets stay 0.
					if (conformance_window_flag != 0)
					{
						conf_win_left_offset = nal.rbsp_byte.GetUe();
						conf_win_right_offset = nal.rbsp_byte.GetUe();
						conf_win_top_offset = nal.rbsp_byte.GetUe();
						conf_win_bottom_offset = nal.rbsp_byte.GetUe();
					}
					bit_depth_luma_minus8 = nal.rbsp_byte.GetUe();
					bit_depth_chroma_minus8 = nal.rbsp_byte.GetUe();
					log2_max_pic_order_cnt_lsb_minus4 = nal.rbsp_byte.GetUe();
					sps_sub_layer_ordering_info_present_flag = (byte)nal.rbsp_byte.GetBits(1);
					// One slot per temporal sub-layer, indexed 0 to sps_max_sub_layers_minus1.
					sps_max_dec_pic_buffering_minus1 = new ulong[sps_max_sub_layers_minus1 + 1];
					sps_max_num_reorder_pics = new ulong[sps_max_sub_layers_minus1 + 1];
					sps_max_latency_increase_plus1 = new ulong[sps_max_sub_layers_minus1 + 1];
					int num;
					// When ordering info is absent, only the highest sub-layer's entry is in the
					// stream. For example, with sps_max_sub_layers_minus1 = 2 and the flag 0, the
					// loop reads only i = 2, and entries 0 and 1 stay 0.
					if (sps_sub_layer_ordering_info_present_flag == 0)
					{
						num = sps_max_sub_layers_minus1;
					}
					else
					{
						num = 0;
					}
					for (int i = num; i <= sps_max_sub_layers_minus1; i++)
					{
						sps_max_dec_pic_buffering_minus1[i] = nal.rbsp_byte.GetUe();
						sps_max_num_reorder_pics[i] = nal.rbsp_byte.GetUe();
						sps_max_latency_increase_plus1[i] = nal.rbsp_byte.GetUe();
					}
					log2_min_luma_coding_block_size_minus3 = nal.rbsp_byte.GetUe();
					log2_diff_max_min_luma_coding_block_size = nal.rbsp_byte.GetUe();
					log2_min_luma_transform_block_size_minus2 = nal.rbsp_byte.GetUe();
					log2_diff_max_min_luma_transform_block_size = nal.rbsp_byte.GetUe();
					max_transform_hierarchy_depth_inter = nal.rbsp_byte.GetUe();
					max_transform_hierarchy_depth_intra = nal.rbsp_byte.GetUe();
					scaling_list_enabled_flag = (byte)nal.rbsp_byte.GetBits(1);
					// The scaling list is parsed only when both the enable flag and the
					// data-present flag are set.
					if (scaling_list_enabled_flag != 0)
					{
						sps_scaling_list_data_present_flag = (byte)nal.rbsp_byte.GetBits(1);
						if (sps_scaling_list_data_present_flag != 0)
						{
							scaling_list = new scaling_list_data(nal);
						}
					}
					amp_enabled_flag = (byte)nal.rbsp_byte.GetBits(1);
					sample_adaptive_offset_enabled_flag = (byte)nal.rbsp_byte.GetBits(1);
					pcm_enabled_flag = (byte)nal.rbsp_byte.GetBits(1);
					// Without PCM, these five fields stay 0; the two bit depths are fixed 4-bit
					// fields.
					if (pcm_enabled_flag != 0)
					{
						pcm_sample_bit_depth_luma_minus1 = (byte)nal.rbsp_byte.GetBits(4);
						pcm_sample_bit_depth_chroma_minus1 = (byte)nal.rbsp_byte.GetBits(4);
						log2_min_pcm_luma_coding_block_size_minus3 = nal.rbsp_byte.GetUe();
						log2_diff_max_min_pcm_luma_coding_block_size = nal.rbsp_byte.GetUe();
						pcm_loop_filter_disabled_flag = (byte)nal.rbsp_byte.GetBits(1);
					}
					num_short_term_ref_pic_sets = nal.rbsp_byte.GetUe();
					// Rejects counts above 64 with InvalidDataException before any array is sized
					// from the value.
					if (num_short_term_ref_pic_sets > 64)
					{
						throw new InvalidDataException("num_short_term_ref_pic_sets out of range");
					}
					short_term_ref_pic_sets = new st_ref_pic_set[num_short_term_ref_pic_sets];
					for (int j = 0; j < (int)num_short_term_ref_pic_sets; j++)
					{
						// Each set gets its index and this SPS, so it can work with the per-set
						// counts held in the fields above.
						short_term_ref_pic_sets[j] = new st_ref_pic_set(nal, j, this);
					}
					long_term_ref_pics_present_flag = (byte)nal.rbsp_byte.GetBits(1);
					if (long_term_ref_pics_present_flag != 0)
					{
						num_long_term_ref_pics_sps = nal.rbsp_byte.GetUe();
						// Counts above 32 throw before the two arrays are allocated.
						if (num_long_term_ref_pics_sps > 32)
						{
							throw new InvalidDataException("num_long_term_ref_pics_sps out of range");
						}
						lt_ref_pic_poc_lsb_sps = new ulong[num_long_term_ref_pics_sps];
						used_by_curr_pic_lt_sps_flag = new byte[num_long_term_ref_pics_sps];
						for (int k = 0; k < (int)num_long_term_ref_pics_sps; k++)
						{
							// Each LSB is log2_max_pic_order_cnt_lsb_minus4 + 4 bits wide; for
							// example, a stored 4 gives 8-bit values.
							lt_ref_pic_poc_lsb_sps[k] = (byte)nal.rbsp_byte.GetBits((byte)(log2_max_pic_order_cnt_lsb_minus4 + 4));
							used_by_curr_pic_lt_sps_flag[k] = (byte)nal.rbsp_byte.GetBits(1);
						}
					}
					sps_temporal_mvp_enabled_flag = (byte)nal.rbsp_byte.GetBits(1);
					strong_intra_smoothing_enabled_flag = (byte)nal.rbsp_byte.GetBits(1);
					vui_parameters_present_flag = (byte)nal.rbsp_byte.GetBits(1);
					if (vui_parameters_present_flag != 0)
					{
						// The loop above always fills the entry at index
						// sps_max_sub_layers_minus1, whichever way the ordering flag is set, so
						// the two copies below take parsed values.
						vui = new vui_parameters(nal, sps_max_sub_layers_minus1);
						// HEVC keeps the reorder and buffer sizes in the SPS, at its highest sub-layer.
						vui.max_dec_frame_buffering = sps_max_dec_pic_buffering_minus1[sps_max_sub_layers_minus1] + 1;
						vui.max_num_reorder_frames = sps_max_num_reorder_pics[sps_max_sub_layers_minus1];
					}
					// The extension flags total 1 + 1 + 1 + 5 = 8 bits; when they are absent, all
					// stay 0 and no extension is parsed.
					sps_extension_present_flag = (byte)nal.rbsp_byte.GetBits(1);
					if (sps_extension_present_flag != 0)
					{
						sps_range_extension_flag = (byte)nal.rbsp_byte.GetBits(1);
						sps_multilayer_extension_flag = (byte)nal.rbsp_byte.GetBits(1);
						sps_3d_extension_flag = (byte)nal.rbsp_byte.GetBits(1);
						sps_extension_5bits = (byte)nal.rbsp_byte.GetBits(5);
					}
					// The CTB size is the minimum coding block size plus the max-min difference.
					// For example, minus3 = 0 and diff = 3 give 6, a 64x64 CTB.
					CtbLog2SizeY = (int)(log2_min_luma_coding_block_size_minus3 + 3 + log2_diff_max_min_luma_coding_block_size);
					// Rounds up to whole CTBs: width 1920 with CtbLog2SizeY 6 gives (1920 + 63) >>
					// 6 = 30, and height 1080 gives 1143 >> 6 = 17, so PicSizeInCtbsY is 510.
					PicWidthInCtbsY = (int)((int)pic_width_in_luma_samples + (1 << (CtbLog2SizeY & 0x1F)) - 1) >> CtbLog2SizeY;
					PicHeightInCtbsY = (int)((int)pic_height_in_luma_samples + (1 << (CtbLog2SizeY & 0x1F)) - 1) >> CtbLog2SizeY;
					PicSizeInCtbsY = PicWidthInCtbsY * PicHeightInCtbsY;
					// The extensions are read in the order range, multilayer, 3D, because each
					// consumes its bits in turn from the same reader.
					if (sps_range_extension_flag != 0)
					{
						range_extension = new sps_range_extension(nal);
					}
					if (sps_multilayer_extension_flag != 0)
					{
						multilayer_extension = new sps_multilayer_extension(nal);
					}
					if (sps_3d_extension_flag != 0)
					{
						extension_3d = new sps_3d_extension(nal);
					}
				}
			}

			/// <summary>
			/// Parses a video parameter set, including layer-set membership and optional timing and
			/// HRD data.
			/// </summary>
			private class video_parameter_set_rbsp : rbsp
			{
				public byte vps_video_parameter_set_id;

				public byte vps_base_layer_internal_flag;

				public byte vps_base_layer_available_flag;

				public byte vps_max_layers_minus1;

				public byte vps_max_sub_layers_minus1;

				public byte vps_temporal_id_nesting_flag;

				public int vps_reserved_0xffff_16bits;

				public profile_tier_level profile_tier_level_data;

				public byte vps_sub_layer_ordering_info_present_flag;

				public ulong[] vps_max_dec_pic_buffering_minus1;

				public ulong[] vps_max_num_reorder_pics;

				public ulong[] vps_max_latency_increase_plus1;

				public byte vps_max_layer_id;

				public ulong vps_num_layer_sets_minus1;

				public byte[,] layer_id_included_flag;

				public byte vps_timing_info_present_flag;

				public uint vps_num_units_in_tick;

				public uint vps_time_scale;

				public byte vps_poc_proportional_to_timing_flag;

				public ulong vps_num_ticks_poc_diff_one_minus1;

				public ulong vps_num_hrd_parameters;

				public ulong[] hrd_layer_set_idx;

				public byte[] cprms_present_flag;

				public hrd_parameters[] hrd_params;

				public byte vps_extension_flag;

				[MethodImpl(MethodImplOptions.NoInlining)]
				public video_parameter_set_rbsp(nal_unit nal)
					: base(nal)
				{
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				public override void Parse(nal_unit nal)
				{
					// The header is fixed width: 4 + 1 + 1 + 6 + 3 + 1 + 16 = 32 bits, and the 16
					// reserved bits are stored without any check.
					vps_video_parameter_set_id = (byte)nal.rbsp_byte.GetBits(4);
					vps_base_layer_internal_flag = (byte)nal.rbsp_byte.GetBits(1);
					vps_base_layer_available_flag = (byte)nal.rbsp_byte.GetBits(1);
					vps_max_layers_minus1 = (byte)nal.rbsp_byte.GetBits(6);
					vps_max_sub_layers_minus1 = (byte)nal.rbsp_byte.GetBits(3);
					vps_temporal_id_nesting_flag = (byte)nal.rbsp_byte.GetBits(1);
					vps_reserved_0xffff_16bits = (int)nal.rbsp_byte.GetBits(16);
					profile_tier_level_data = new profile_tier_level(nal, 1, vps_max_sub_layers_minus1);
					vps_sub_layer_ordering_info_present_flag = (byte)nal.rbsp_byte.GetBits(1);
					vps_max_dec_pic_buffering_minus1 = new ulong[vps_max_sub_layers_minus1 + 1];
					vps_max_num_reorder_pics = new ulong[vps_max_sub_layers_minus1 + 1];
					vps_max_latency_increase_plus1 = new ulong[vps_max_sub_layers_minus1 + 1];
					int num;
					// Same rule as in the SPS: with the flag 0, only the highest sub-layer entry
					// is read and the lower ones stay 0.
					if (vps_sub_layer_ordering_info_present_flag == 0)
					{
						num = vps_max_sub_layers_minus1;
					}
					else
					{
						num = 0;
					}
					for (int i = num; i <= vps_max_sub_layers_minus1; i++)
					{
						vps_max_dec_pic_buffering_minus1[i] = nal.rbsp_byte.GetUe();
						vps_max_num_reorder_pics[i] = nal.rbsp_byte.GetUe();
						vps_max_latency_increase_plus1[i] = nal.rbsp_byte.GetUe();
					}
					vps_max_layer_id = (byte)nal.rbsp_byte.GetBits(6);
					vps_num_layer_sets_minus1 = nal.rbsp_byte.GetUe();
					// Counts above 1023 throw before allocation. Since vps_max_layer_id is 6 bits,
					// the flag array is at most 1024 x 64.
					if (vps_num_layer_sets_minus1 > 1023)
					{
						throw new InvalidDataException("vps_num_layer_sets_minus1 out of range");
					}
					layer_id_included_flag = new byte[vps_num_layer_sets_minus1 + 1, vps_max_layer_id + 1];
					// Row 0 is never read and stays all zeros; rows 1 to vps_num_layer_sets_minus1
					// come from the stream.
					for (int j = 1; j <= (int)vps_num_layer_sets_minus1; j++)
					{
						for (int k = 0; k <= vps_max_layer_id; k++)
						{
							layer_id_included_flag[j, k] = (byte)nal.rbsp_byte.GetBits(1);
						}
					}
					vps_timing_info_present_flag = (byte)nal.rbsp_byte.GetBits(1);
					// The tick fields are full 32-bit values; the POC tick count is read only when
					// the proportional flag is set.
					if (vps_timing_info_present_flag != 0)
					{
						vps_num_units_in_tick = (uint)nal.rbsp_byte.GetBits(32);
						vps_time_scale = (uint)nal.rbsp_byte.GetBits(32);
						vps_poc_proportional_to_timing_flag = (byte)nal.rbsp_byte.GetBits(1);
						if (vps_poc_proportional_to_timing_flag != 0)
						{
							vps_num_ticks_poc_diff_one_minus1 = nal.rbsp_byte.GetUe();
						}
						vps_num_hrd_parameters = nal.rbsp_byte.GetUe();
						// More HRD structures than layer sets throws before the three arrays are
						// sized.
						if (vps_num_hrd_parameters > vps_num_layer_sets_minus1 + 1)
						{
							throw new InvalidDataException("vps_num_hrd_parameters out of range");
						}
						hrd_layer_set_idx = new ulong[vps_num_hrd_parameters];
						cprms_present_flag = new byte[vps_num_hrd_parameters];
						hrd_params = new hrd_parameters[vps_num_hrd_parameters];
						for (int l = 0; l < (int)vps_num_hrd_parameters; l++)
						{
							hrd_layer_set_idx[l] = nal.rbsp_byte.GetUe();
							// Only entries after the first carry a common-parameters flag in the
							// stream; entry 0 is always treated as 1.
							if (l > 0)
							{
								cprms_present_flag[l] = (byte)nal.rbsp_byte.GetBits(1);
							}
							else
							{
								cprms_present_flag[l] = 1;
							}
							hrd_params[l] = new hrd_parameters(nal, cprms_present_flag[l], vps_max_sub_layers_minus1);
						}
					}
					// This flag is the last field Parse reads.
					vps_extension_flag = (byte)nal.rbsp_byte.GetBits(1);
				}
			}

			/// <summary>
			/// A base for structures that need a VUI while parsing: the VUI is stored before the
			/// abstract Parse runs, so overrides can read it. Derived constructor bodies run only
			/// after Parse returns.
			/// </summary>
			private abstract class rbsp_with_vui
			{
				protected vui_parameters vui;

				[MethodImpl(MethodImplOptions.NoInlining)]
				public rbsp_with_vui(nal_unit nal, vui_parameters vuiParameters)
				{
					vui = vuiParameters;
					Parse(nal);
				}

				public abstract void Parse(nal_unit nal);
			}

			/// <summary>
			/// Holds mastering display colour volume values, either given directly or read from the
			/// stream.
			/// </summary>
			public class mastering_display_colour_volume : rbsp
			{
				public uint[] display_primaries_x;

				public uint[] display_primaries_y;

				public uint white_point_x;

				public uint white_point_y;

				public uint max_display_mastering_luminance;

				public uint min_display_mastering_luminance;

				public mastering_display_colour_volume(uint primaryX, uint primaryY, uint whitePointX, uint whitePointY, uint maxLuminance, uint minLuminance)
				{
					// This constructor repeats the single given primary x and y value across all
					// three primaries.
					display_primaries_x = new uint[] { primaryX, primaryX, primaryX };
					display_primaries_y = new uint[] { primaryY, primaryY, primaryY };
					white_point_x = whitePointX;
					white_point_y = whitePointY;
					max_display_mastering_luminance = maxLuminance;
					min_display_mastering_luminance = minLuminance;
				}

				/// <summary>
				/// Reads three 16-bit x/y primary pairs, a 16-bit white point and two 32-bit
				/// luminance values, all in the constructor; Parse below is empty.
				/// </summary>
				[MethodImpl(MethodImplOptions.NoInlining)]
				public mastering_display_colour_volume(nal_unit nal)
				{
					display_primaries_x = new uint[3];
					display_primaries_y = new uint[3];
					for (int i = 0; i < 3; i++)
					{
						display_primaries_x[i] = (uint)nal.rbsp_byte.GetBits(16);
						display_primaries_y[i] = (uint)nal.rbsp_byte.GetBits(16);
					}
					white_point_x = (uint)nal.rbsp_byte.GetBits(16);
					white_point_y = (uint)nal.rbsp_byte.GetBits(16);
					max_display_mastering_luminance = (uint)nal.rbsp_byte.GetBits(32);
					min_display_mastering_luminance = (uint)nal.rbsp_byte.GetBits(32);
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				public override void Parse(nal_unit nal)
				{
				}
			}

			/// <summary>
			/// Reads one extension block's payload, choosing the field set by level and then
			/// skipping any bits left in the block, so the next block starts on its boundary.
			/// </summary>
			public class ext_dm_data_block
			{
				public int min_PQ;

				public int max_PQ;

				public int avg_PQ;

				public int target_max_PQ;

				public int trim_slope;

				public int trim_offset;

				public int trim_power;

				public int trim_chroma_weight;

				public int trim_saturation_gain;

				public int ms_weight;

				public int active_area_left_offset;

				public int active_area_right_offset;

				public int active_area_top_offset;

				public int active_area_bottom_offset;

				[MethodImpl(MethodImplOptions.NoInlining)]
				public ext_dm_data_block(nal_unit nal, ulong ext_block_length, int ext_block_level)
				{
					// The block length counts bytes, so the budget is in bits: length 5 gives 40.
					int blockBits = 8 * (int)ext_block_length;
					int bitsRead = 0;
					if (ext_block_level == 1)
					{
						min_PQ = (int)nal.rbsp_byte.GetBits(12);
						max_PQ = (int)nal.rbsp_byte.GetBits(12);
						avg_PQ = (int)nal.rbsp_byte.GetBits(12);
						bitsRead += 36;
					}
					if (ext_block_level == 2)
					{
						target_max_PQ = (int)nal.rbsp_byte.GetBits(12);
						trim_slope = (int)nal.rbsp_byte.GetBits(12);
						trim_offset = (int)nal.rbsp_byte.GetBits(12);
						trim_power = (int)nal.rbsp_byte.GetBits(12);
						trim_chroma_weight = (int)nal.rbsp_byte.GetBits(12);
						trim_saturation_gain = (int)nal.rbsp_byte.GetBits(12);
						ms_weight = (int)nal.rbsp_byte.GetBits(13);
						// Six 12-bit fields plus one 13-bit field make 85 bits.
						bitsRead += 85;
					}
					if (ext_block_level == 5)
					{
						active_area_left_offset = (int)nal.rbsp_byte.GetBits(13);
						active_area_right_offset = (int)nal.rbsp_byte.GetBits(13);
						active_area_top_offset = (int)nal.rbsp_byte.GetBits(13);
						active_area_bottom_offset = (int)nal.rbsp_byte.GetBits(13);
						bitsRead += 52;
					}
					// Skips exactly blockBits - bitsRead single bits. For example, level 1 with
					// length 5 reads 36 bits and skips 4. Levels other than 1, 2 and 5 skip the
					// whole block, and if more bits were read than the budget, nothing is skipped.
					while (bitsRead++ < blockBits)
					{
						nal.rbsp_byte.GetBits(1);
					}
				}
			}

			/// <summary>
			/// Each block starts with a ue(v) byte length and an 8-bit level, then hands both to
			/// the payload parser.
			/// </summary>
			public class ext_dm_metadata_block
			{
				public ulong ext_block_length;

				public int ext_block_level;

				public ext_dm_data_block data;

				[MethodImpl(MethodImplOptions.NoInlining)]
				public ext_dm_metadata_block(nal_unit nal)
				{
					ext_block_length = nal.rbsp_byte.GetUe();
					ext_block_level = (byte)nal.rbsp_byte.GetBits(8);
					data = new ext_dm_data_block(nal, ext_block_length, ext_block_level);
				}
			}

			/// <summary>
			/// Reads the ST2094_10 payload header and, when metadata refresh is set, that many
			/// extension blocks.
			/// </summary>
			public class ST2094_10_data
			{
				public ulong app_identifier;

				public ulong app_version;

				public byte metadata_refresh_flag;

				public ulong num_ext_blocks;

				public byte ext_dm_alignment_zero_bit;

				public ext_dm_metadata_block[] ext_blocks;

				[MethodImpl(MethodImplOptions.NoInlining)]
				public ST2094_10_data(nal_unit nal)
				{
					app_identifier = nal.rbsp_byte.GetUe();
					app_version = nal.rbsp_byte.GetUe();
					metadata_refresh_flag = (byte)nal.rbsp_byte.GetBits(1);
					if (metadata_refresh_flag != 0)
					{
						num_ext_blocks = nal.rbsp_byte.GetUe();
						if (num_ext_blocks != 0)
						{
							// Discards single bits until GetBufferPosAdditional returns 0, before
							// the first block is read.
							while (nal.rbsp_byte.GetBufferPosAdditional() != 0)
							{
								nal.rbsp_byte.GetBits(1);
							}
							// Each block parser consumes exactly its declared length, so the
							// blocks are read back to back.
							ext_blocks = new ext_dm_metadata_block[num_ext_blocks];
							for (int i = 0; i < (int)num_ext_blocks; i++)
							{
								ext_blocks[i] = new ext_dm_metadata_block(nal);
							}
						}
					}
					// The same bit skipping runs once more after the blocks, or straight after the
					// header when there are none.
					while (nal.rbsp_byte.GetBufferPosAdditional() != 0)
					{
						nal.rbsp_byte.GetBits(1);
					}
				}
			}

			/// <summary>
			/// Reads one window's geometry: six 16-bit fields, an 8-bit angle, three 16-bit axes
			/// and a 1-bit option, 153 bits in all.
			/// </summary>
			public class HDR10PlusWindow
			{
				public int window_upper_left_corner_x;

				public int window_upper_left_corner_y;

				public int window_lower_right_corner_x;

				public int window_lower_right_corner_y;

				public int center_of_ellipse_x;

				public int center_of_ellipse_y;

				public int rotation_angle;

				public int semimajor_axis_internal_ellipse;

				public int semimajor_axis_external_ellipse;

				public int semiminor_axis_external_ellipse;

				public int overlap_process_option;

				[MethodImpl(MethodImplOptions.NoInlining)]
				public HDR10PlusWindow(nal_unit nal)
				{
					window_upper_left_corner_x = (int)nal.rbsp_byte.GetBits(16);
					window_upper_left_corner_y = (int)nal.rbsp_byte.GetBits(16);
					window_lower_right_corner_x = (int)nal.rbsp_byte.GetBits(16);
					window_lower_right_corner_y = (int)nal.rbsp_byte.GetBits(16);
					center_of_ellipse_x = (int)nal.rbsp_byte.GetBits(16);
					center_of_ellipse_y = (int)nal.rbsp_byte.GetBits(16);
					rotation_angle = (int)nal.rbsp_byte.GetBits(8);
					semimajor_axis_internal_ellipse = (int)nal.rbsp_byte.GetBits(16);
					semimajor_axis_external_ellipse = (int)nal.rbsp_byte.GetBits(16);
					semiminor_axis_external_ellipse = (int)nal.rbsp_byte.GetBits(16);
					overlap_process_option = (int)nal.rbsp_byte.GetBits(1);
				}
			}

			public partial class ST2094_40_data
			{
				public byte application_identifier;

				public byte application_version;

				public byte num_windows;

				public HDR10PlusWindow[] windows;

				public int targeted_system_display_maximum_luminance;

				public int targeted_system_display_actual_peak_luminance_flag;

				public int num_rows_targeted_system_display_actual_peak_luminance;

				public int num_cols_targeted_system_display_actual_peak_luminance;

				public int[,] targeted_system_display_actual_peak_luminance;

				public int[,] maxscl;

				public int[] average_maxrgb;

				public int[] num_distribution_maxrgb_percentiles;

				public int[,] distribution_maxrgb_percentages;

				public int[,] distribution_maxrgb_percentiles;

				public int[] fraction_bright_pixels;

				public byte mastering_display_actual_peak_luminance_flag;

				public byte num_rows_mastering_display_actual_peak_luminance;

				public byte num_cols_mastering_display_actual_peak_luminance;

				public byte[,] mastering_display_actual_peak_luminance;

				public byte[] tone_mapping_flag;

				public int[] knee_point_x;

				public int[] knee_point_y;

				public int[] num_bezier_curve_anchors;

				public int[,] bezier_curve_anchors;

				public byte[] color_saturation_mapping_flag;

				public byte[] color_saturation_weight;
			}
		}
	}
}
