/*
 * Decodes parts of an HEVC sequence parameter set from a NAL unit's RBSP bit reader: profile, tier
 * and level, scaling lists, HRD timing, short-term reference picture sets, VUI and the range and
 * multilayer extensions. Each class reads its fields straight from nal.rbsp_byte in bitstream
 * order, using GetBits for fixed-width fields and GetUe/GetSe for Exp-Golomb codes, so a skipped
 * or extra read shifts every field after it. Some classes read in Parse; others read from their
 * constructor and leave Parse empty. vui_parameters builds hrd_parameters, which builds
 * sub_layer_hrd_parameters, and st_ref_pic_set predicts from sets already stored on the sequence
 * parameter set.
 */
using System;

namespace Muxer.Mom {
	/* HEVC parsing class. */
	public partial class Hevc : MediaFile {
		private partial class video_sequence {
			public partial class profile_tier_level : video_sequence.rbsp {
				// Level limits of ITU-T H.265 tables A.8 and A.9 (general_level_idc is 30 times the level):
				// maximum luma sample rate, and the Main/High tier maximum bit rate and CPB size in 1000s.
				private static readonly int[] LevelIdcs = { 30, 60, 63, 90, 93, 120, 123, 150, 153, 156, 180, 183, 186 };
				/// <summary>
				/// The five limit arrays are parallel to LevelIdcs, so one index picks a column
				/// from all of them; entries must stay aligned when a level is added.
				/// </summary>
				private static readonly ulong[] MaxLumaSr = { 552960, 3686400, 7372800, 16588800, 33177600, 66846720, 133693440, 267386880, 534773760, 1069547520, 1069547520, 2139095040, 4278190080 };
				private static readonly ulong[] MaxBrMain = { 128, 1500, 3000, 6000, 10000, 12000, 20000, 25000, 40000, 60000, 60000, 120000, 240000 };
				private static readonly ulong[] MaxBrHigh = { 128, 1500, 3000, 6000, 10000, 30000, 50000, 100000, 160000, 240000, 240000, 480000, 800000 };
				private static readonly ulong[] MaxCpbMain = { 350, 1500, 3000, 6000, 10000, 12000, 20000, 25000, 40000, 60000, 60000, 120000, 240000 };
				private static readonly ulong[] MaxCpbHigh = { 350, 1500, 3000, 6000, 10000, 30000, 50000, 100000, 160000, 240000, 240000, 480000, 800000 };

				/// <summary>
				/// Position of general_level_idc in LevelIdcs. An unlisted value, including 0 when
				/// the level was never parsed, falls back to the last and highest entry, 186, so
				/// the limits err toward the largest level rather than throwing. Example: 120 gives
				/// index 5.
				/// </summary>
				private int LevelIndex {
					get {
						int i = System.Array.IndexOf(LevelIdcs, (int)this.general_level_idc);
						return i < 0 ? LevelIdcs.Length - 1 : i;
					}
				}

				/// <summary>
				/// Looked up only by level; tier does not affect the luma sample rate. Example:
				/// level_idc 120 gives index 5 and 66846720 samples per second.
				/// </summary>
				public ulong max_luma_sample_rate { get { return MaxLumaSr[LevelIndex]; } }
				/// <summary>
				/// general_tier_flag 1 picks the High tier table and 0 picks Main; the table holds
				/// thousands, so it is scaled by 1000. Example: level_idc 123 with tier 1 gives
				/// index 6 and 50000 * 1000 = 50,000,000. The tier flag stays at its default of 0
				/// when the profile part was not present.
				/// </summary>
				public ulong max_bit_rate { get { return 1000 * (this.general_tier_flag != 0 ? MaxBrHigh : MaxBrMain)[LevelIndex]; } }
				/// <summary>
				/// Same tier and level choice as max_bit_rate, applied to the CPB size tables.
				/// Example: level_idc 93 on Main gives index 4 and 10000 * 1000 = 10,000,000.
				/// </summary>
				public ulong cpb_size { get { return 1000 * (this.general_tier_flag != 0 ? MaxCpbHigh : MaxCpbMain)[LevelIndex]; } }

				/// <summary>
				/// Reads profile_tier_level in syntax order. With profilePresentFlag 0 the general
				/// profile block is skipped entirely and the level byte is read first.
				/// general_profile_compatibility_flag must already hold 32 entries, because it is
				/// indexed up to 31 here and is not allocated in this method.
				/// </summary>
				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				public void ReadProfileTierLevel(video_sequence.nal_unit nal, byte profilePresentFlag, byte maxNumSubLayersMinus1) {
					if (profilePresentFlag != 0) {
						this.general_profile_space = (byte)nal.rbsp_byte.GetBits(2);
						this.general_tier_flag = (byte)nal.rbsp_byte.GetBits(1);
						this.general_profile_idc = (byte)nal.rbsp_byte.GetBits(5);
						// One compatibility bit per profile index 0 to 31, most significant bit
						// first as they arrive.
						for (int i = 0; i < 32; i++) {
							this.general_profile_compatibility_flag[i] = (byte)nal.rbsp_byte.GetBits(1);
						}
						this.general_progressive_source_flag = (byte)nal.rbsp_byte.GetBits(1);
						this.general_interlaced_source_flag = (byte)nal.rbsp_byte.GetBits(1);
						this.general_non_packed_constraint_flag = (byte)nal.rbsp_byte.GetBits(1);
						this.general_frame_only_constraint_flag = (byte)nal.rbsp_byte.GetBits(1);
						// Profiles 4 to 7 carry nine constraint flags followed by 34 reserved
						// bits. Every other profile has 43 reserved bits. Both branches consume
						// exactly 43 bits, which keeps general_level_idc at the same bit offset.
						if (this.general_profile_idc == 4 || (this.general_profile_compatibility_flag[4] != 0) || this.general_profile_idc == 5 || (this.general_profile_compatibility_flag[5] != 0) || this.general_profile_idc == 6 || (this.general_profile_compatibility_flag[6] != 0) || this.general_profile_idc == 7 || (this.general_profile_compatibility_flag[7] != 0)) {
							this.general_max_12bit_constraint_flag = (byte)nal.rbsp_byte.GetBits(1);
							this.general_max_10bit_constraint_flag = (byte)nal.rbsp_byte.GetBits(1);
							this.general_max_8bit_constraint_flag = (byte)nal.rbsp_byte.GetBits(1);
							this.general_max_422chroma_constraint_flag = (byte)nal.rbsp_byte.GetBits(1);
							this.general_max_420chroma_constraint_flag = (byte)nal.rbsp_byte.GetBits(1);
							this.general_max_monochrome_constraint_flag = (byte)nal.rbsp_byte.GetBits(1);
							this.general_intra_constraint_flag = (byte)nal.rbsp_byte.GetBits(1);
							this.general_one_picture_only_constraint_flag = (byte)nal.rbsp_byte.GetBits(1);
							this.general_lower_bit_rate_constraint_flag = (byte)nal.rbsp_byte.GetBits(1);
							this.general_reserved_zero_34bits = nal.rbsp_byte.GetBits(34);
						} else {
							this.general_reserved_zero_43bits = nal.rbsp_byte.GetBits(43);
						}
						// Profiles 1 to 5 use this bit as general_inbld_flag; others read it as a
						// reserved bit. Either way one bit is consumed.
						if ((this.general_profile_idc >= 1 && this.general_profile_idc <= 5) || (this.general_profile_compatibility_flag[1] != 0) || (this.general_profile_compatibility_flag[2] != 0) || (this.general_profile_compatibility_flag[3] != 0) || (this.general_profile_compatibility_flag[4] != 0) || (this.general_profile_compatibility_flag[5] != 0)) {
							this.general_inbld_flag = (byte)nal.rbsp_byte.GetBits(1);
						} else {
							this.general_reserved_zero_bit = (byte)nal.rbsp_byte.GetBits(1);
						}
					}
					this.general_level_idc = (byte)nal.rbsp_byte.GetBits(8);
					// Both flag arrays have one entry per sub-layer below the highest, so with
					// maxNumSubLayersMinus1 0 they are empty and nothing is read.
					this.sub_layer_profile_present_flag = new byte[(int)maxNumSubLayersMinus1];
					this.sub_layer_level_present_flag = new byte[(int)maxNumSubLayersMinus1];
					for (int i = 0; i < maxNumSubLayersMinus1; i++) {
						this.sub_layer_profile_present_flag[i] = (byte)nal.rbsp_byte.GetBits(1);
						this.sub_layer_level_present_flag[i] = (byte)nal.rbsp_byte.GetBits(1);
					}
					// Pads the sub-layer flag block to eight two-bit slots, so it always spans 16
					// bits when any sub-layers exist. Example: maxNumSubLayersMinus1 2 reads 2
					// pairs of flags (4 bits) and then skips 6 slots (12 bits).
					if (maxNumSubLayersMinus1 > 0) {
						for (int i = maxNumSubLayersMinus1; i < 8; i++) {
							nal.rbsp_byte.GetBits(2);
						}
					}
					// These arrays are only allocated when sub-layers exist. With none, the loop
					// below does not run and never touches them. Entries for absent profile or
					// level data stay 0.
					if (maxNumSubLayersMinus1 > 0) {
						this.sub_layer_profile_space = new byte[(int)maxNumSubLayersMinus1];
						this.sub_layer_tier_flag = new byte[(int)maxNumSubLayersMinus1];
						this.sub_layer_profile_idc = new byte[(int)maxNumSubLayersMinus1];
						this.sub_layer_profile_compatibility_flag = new byte[(int)maxNumSubLayersMinus1, 32];
						this.sub_layer_progressive_source_flag = new byte[(int)maxNumSubLayersMinus1];
						this.sub_layer_interlaced_source_flag = new byte[(int)maxNumSubLayersMinus1];
						this.sub_layer_non_packed_constraint_flag = new byte[(int)maxNumSubLayersMinus1];
						this.sub_layer_frame_only_constraint_flag = new byte[(int)maxNumSubLayersMinus1];
						this.sub_layer_max_12bit_constraint_flag = new byte[(int)maxNumSubLayersMinus1];
						this.sub_layer_max_10bit_constraint_flag = new byte[(int)maxNumSubLayersMinus1];
						this.sub_layer_max_8bit_constraint_flag = new byte[(int)maxNumSubLayersMinus1];
						this.sub_layer_max_422chroma_constraint_flag = new byte[(int)maxNumSubLayersMinus1];
						this.sub_layer_max_420chroma_constraint_flag = new byte[(int)maxNumSubLayersMinus1];
						this.sub_layer_max_monochrome_constraint_flag = new byte[(int)maxNumSubLayersMinus1];
						this.sub_layer_intra_constraint_flag = new byte[(int)maxNumSubLayersMinus1];
						this.sub_layer_one_picture_only_constraint_flag = new byte[(int)maxNumSubLayersMinus1];
						this.sub_layer_lower_bit_rate_constraint_flag = new byte[(int)maxNumSubLayersMinus1];
						this.sub_layer_inbld_flag = new byte[(int)maxNumSubLayersMinus1];
						this.sub_layer_reserved_zero_bit = new byte[(int)maxNumSubLayersMinus1];
						this.sub_layer_level_idc = new byte[(int)maxNumSubLayersMinus1];
					}
					// Mirrors the general block per sub-layer, but the 34 or 43 reserved bits are
					// read and discarded instead of stored. The profile part is read only when
					// that sub-layer's profile flag is set, and the level byte only when its level
					// flag is set.
					for (int i = 0; i < maxNumSubLayersMinus1; i++) {
						if (this.sub_layer_profile_present_flag[i] != 0) {
							this.sub_layer_profile_space[i] = (byte)nal.rbsp_byte.GetBits(2);
							this.sub_layer_tier_flag[i] = (byte)nal.rbsp_byte.GetBits(1);
							this.sub_layer_profile_idc[i] = (byte)nal.rbsp_byte.GetBits(5);
							for (int j = 0; j < 32; j++) {
								this.sub_layer_profile_compatibility_flag[i, j] = (byte)nal.rbsp_byte.GetBits(1);
							}
							this.sub_layer_progressive_source_flag[i] = (byte)nal.rbsp_byte.GetBits(1);
							this.sub_layer_interlaced_source_flag[i] = (byte)nal.rbsp_byte.GetBits(1);
							this.sub_layer_non_packed_constraint_flag[i] = (byte)nal.rbsp_byte.GetBits(1);
							this.sub_layer_frame_only_constraint_flag[i] = (byte)nal.rbsp_byte.GetBits(1);
							if (this.sub_layer_profile_idc[i] == 4 || (this.sub_layer_profile_compatibility_flag[i, 4] != 0) || this.sub_layer_profile_idc[i] == 5 || (this.sub_layer_profile_compatibility_flag[i, 5] != 0) || this.sub_layer_profile_idc[i] == 6 || (this.sub_layer_profile_compatibility_flag[i, 6] != 0) || this.sub_layer_profile_idc[i] == 7 || (this.sub_layer_profile_compatibility_flag[i, 7] != 0)) {
								this.sub_layer_max_12bit_constraint_flag[i] = (byte)nal.rbsp_byte.GetBits(1);
								this.sub_layer_max_10bit_constraint_flag[i] = (byte)nal.rbsp_byte.GetBits(1);
								this.sub_layer_max_8bit_constraint_flag[i] = (byte)nal.rbsp_byte.GetBits(1);
								this.sub_layer_max_422chroma_constraint_flag[i] = (byte)nal.rbsp_byte.GetBits(1);
								this.sub_layer_max_420chroma_constraint_flag[i] = (byte)nal.rbsp_byte.GetBits(1);
								this.sub_layer_max_monochrome_constraint_flag[i] = (byte)nal.rbsp_byte.GetBits(1);
								this.sub_layer_intra_constraint_flag[i] = (byte)nal.rbsp_byte.GetBits(1);
								this.sub_layer_one_picture_only_constraint_flag[i] = (byte)nal.rbsp_byte.GetBits(1);
								this.sub_layer_lower_bit_rate_constraint_flag[i] = (byte)nal.rbsp_byte.GetBits(1);
								nal.rbsp_byte.GetBits(34);
							} else {
								nal.rbsp_byte.GetBits(43);
							}
							if ((this.sub_layer_profile_idc[i] >= 1 && this.sub_layer_profile_idc[i] <= 5) || (this.sub_layer_profile_compatibility_flag[i, 1] != 0) || (this.sub_layer_profile_compatibility_flag[i, 2] != 0) || (this.sub_layer_profile_compatibility_flag[i, 3] != 0) || (this.sub_layer_profile_compatibility_flag[i, 4] != 0) || (this.sub_layer_profile_compatibility_flag[i, 5] != 0)) {
								this.sub_layer_inbld_flag[i] = (byte)nal.rbsp_byte.GetBits(1);
							} else {
								this.sub_layer_reserved_zero_bit[i] = (byte)nal.rbsp_byte.GetBits(1);
							}
						}
						if (this.sub_layer_level_present_flag[i] != 0) {
							this.sub_layer_level_idc[i] = (byte)nal.rbsp_byte.GetBits(8);
						}
					}
				}
			}
			/// <summary>
			/// Holds the explicitly coded scaling matrices. scaling_list is indexed by size id 0 to
			/// 3, matrix id 0 to 5, and coefficient 0 to 63. scaling_list_dc_coef_minus8 only uses
			/// its first two rows, for size ids 2 and 3.
			/// </summary>
			public class scaling_list_data : video_sequence.rbsp {
				public byte[,] scaling_list_pred_mode_flag;

				public ulong[,] scaling_list_pred_matrix_id_delta;

				public long[,] scaling_list_dc_coef_minus8;

				/// <summary>
				/// Holds only the most recently read delta; each coefficient is accumulated into
				/// scaling_list as it is read.
				/// </summary>
				public long scaling_list_delta_coef;

				public int[,,] scaling_list;

				/// <summary>
				/// Allocates the full 4 by 6 tables up front, so Parse can write any size and
				/// matrix id without allocating. Entries that are never coded stay 0.
				/// </summary>
				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				public scaling_list_data(video_sequence.nal_unit nal) : base(nal) {
					this.scaling_list_pred_mode_flag = new byte[4, 6];
					this.scaling_list_pred_matrix_id_delta = new ulong[4, 6];
					this.scaling_list_dc_coef_minus8 = new long[4, 6];
					this.scaling_list = new int[4, 6, 64];
				}

				/// <summary>
				/// Reads scaling_list_data. A matrix with pred_mode_flag 0 stores only the
				/// Exp-Golomb reference delta and leaves its scaling_list entries at 0. A matrix
				/// with the flag set reads its coefficients as signed differences.
				/// </summary>
				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				public override void Parse(video_sequence.nal_unit nal) {
					for (int sizeId = 0; sizeId < 4; sizeId++) {
						int matrixId = 0;
						while (matrixId < 6) {
							this.scaling_list_pred_mode_flag[sizeId, matrixId] = (byte)nal.rbsp_byte.GetBits(1);
							if (this.scaling_list_pred_mode_flag[sizeId, matrixId] == 0) {
								this.scaling_list_pred_matrix_id_delta[sizeId, matrixId] = nal.rbsp_byte.GetUe();
							} else {
								long nextCoef = 8L;
								// Addition binds tighter than shift, so this is 1 << (4 + 2 *
								// sizeId): 16 coefficients for size 0, and 64, 256 and 1024 for
								// sizes 1 to 3, capped at 64 because larger sizes are coded as an
								// 8x8 list.
								long coefNum = System.Math.Min(64, 1 << 4 + (sizeId << 1));
								// Size ids 2 and 3 start from a coded DC value instead of 8.
								// Example: dc_coef_minus8 of 8 starts the chain at 16.
								if (sizeId > 1) {
									this.scaling_list_dc_coef_minus8[sizeId - 2, matrixId] = nal.rbsp_byte.GetSe();
									nextCoef = this.scaling_list_dc_coef_minus8[sizeId - 2, matrixId] + 8L;
								}
								for (int i = 0; i < coefNum; i++) {
									this.scaling_list_delta_coef = nal.rbsp_byte.GetSe();
									// Adding 256 before the modulo keeps the result in 0 to 255
									// when a negative delta takes the sum below zero. Example:
									// nextCoef 8 with delta -10 gives (8 - 10 + 256) % 256 = 254.
									nextCoef = (nextCoef + this.scaling_list_delta_coef + 256L) % 256L;
									this.scaling_list[sizeId, matrixId, i] = (int)nextCoef;
								}
							}
							// Size id 3 steps by 3, so only matrix ids 0 and 3 are read there; for
							// the other sizes all six are read.
							matrixId += ((sizeId == 3) ? 3 : 1);
						}
					}
				}
			}
			/// <summary>
			/// Per-CPB bit rate and buffer size values of one sub-layer. All reading happens in the
			/// constructor, so Parse is empty.
			/// </summary>
			public class sub_layer_hrd_parameters : video_sequence.rbsp {
				public ulong[] bit_rate_value_minus1;

				public ulong[] cpb_size_value_minus1;

				public ulong[] cpb_size_du_value_minus1;

				public ulong[] bit_rate_du_value_minus1;

				public byte[] cbr_flag;

				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				public sub_layer_hrd_parameters(video_sequence.nal_unit nal, int subLayerId, int cpbCntMinus1, bool subPicHrdParamsPresent) {
					this.ReadSubLayerHrdParameters(nal, subLayerId, cpbCntMinus1, subPicHrdParamsPresent);
				}

				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				public override void Parse(video_sequence.nal_unit nal) {
				}

				/// <summary>
				/// Allocates cpbCntMinus1 + 1 entries per array and reads one record per CPB: two
				/// Exp-Golomb values, two more only when sub-picture HRD parameters are present,
				/// then the CBR bit. Without sub-picture parameters the du arrays stay 0.
				/// </summary>
				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				public void ReadSubLayerHrdParameters(video_sequence.nal_unit nal, int subLayerId, int cpbCntMinus1, bool subPicHrdParamsPresent) {
					this.bit_rate_value_minus1 = new ulong[cpbCntMinus1 + 1];
					this.cpb_size_value_minus1 = new ulong[cpbCntMinus1 + 1];
					this.cpb_size_du_value_minus1 = new ulong[cpbCntMinus1 + 1];
					this.bit_rate_du_value_minus1 = new ulong[cpbCntMinus1 + 1];
					this.cbr_flag = new byte[cpbCntMinus1 + 1];
					for (int i = 0; i <= cpbCntMinus1; i++) {
						this.bit_rate_value_minus1[i] = nal.rbsp_byte.GetUe();
						this.cpb_size_value_minus1[i] = nal.rbsp_byte.GetUe();
						if (subPicHrdParamsPresent) {
							this.cpb_size_du_value_minus1[i] = nal.rbsp_byte.GetUe();
							this.bit_rate_du_value_minus1[i] = nal.rbsp_byte.GetUe();
						}
						this.cbr_flag[i] = (byte)nal.rbsp_byte.GetBits(1);
					}
				}
			}
			/// <summary>
			/// A short-term reference picture set. delta_poc holds POC offsets, with negative
			/// entries first, ordered nearest first, and then positive entries ascending.
			/// used_by_curr_pic_flag runs parallel to it.
			/// </summary>
			public class st_ref_pic_set : video_sequence.rbsp {
				public int[] delta_poc;

				public uint num_delta_pocs;

				public uint num_negative_pics;

				public uint[] used_by_curr_pic_flag;

				/// <summary>
				/// The fixed 32-entry arrays bound how many delta POCs a set can hold. Parsing runs
				/// immediately, so the set is complete when the constructor returns.
				/// </summary>
				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				public st_ref_pic_set(video_sequence.nal_unit nal, int stRpsIdx, video_sequence.seq_parameter_set_rbsp sps) {
					this.delta_poc = new int[32];
					this.used_by_curr_pic_flag = new uint[32];
					this.ReadShortTermRefPicSet(nal, stRpsIdx, sps);
				}

				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				public override void Parse(video_sequence.nal_unit nal) {
				}

				/// <summary>
				/// Reads one set, either coded explicitly or predicted from an earlier set in
				/// sps.short_term_ref_pic_sets. Prediction needs the referenced earlier set to be
				/// already parsed and stored there.
				/// </summary>
				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				public void ReadShortTermRefPicSet(video_sequence.nal_unit nal, int stRpsIdx, video_sequence.seq_parameter_set_rbsp sps) {
					int i;
					int deltaPoc;
					video_sequence.st_ref_pic_set[] sets = sps.short_term_ref_pic_sets;
					int count = 0;
					int negativeCount = 0;
					byte useDeltaFlag = 0;
					byte interRefPicSetPredictionFlag = 0;
					// The first set (index 0) cannot be predicted, so its prediction flag is not
					// coded and stays 0.
					if (stRpsIdx != 0) {
						interRefPicSetPredictionFlag = (byte)nal.rbsp_byte.GetBits(1);
					}
					if (interRefPicSetPredictionFlag != 0) {
						video_sequence.st_ref_pic_set refSet;
						// An index equal to the number of stored sets reads an extra delta to pick
						// the reference counting back from the end. Example: a delta code of 0
						// gives deltaIdx 1 and the last stored set. Any other index predicts from
						// the set right before it.
						if (stRpsIdx == sets.Length) {
							uint deltaIdx = (uint)nal.rbsp_byte.GetUe() + 1u;
							refSet = sets[(int)(sets.Length - deltaIdx)];
						} else {
							refSet = sets[stRpsIdx - 1];
						}
						uint deltaRpsSign = (uint)nal.rbsp_byte.GetBits(1);
						uint absDeltaRps = (uint)nal.rbsp_byte.GetUe() + 1u;
						// Maps the sign bit to +1 or -1. Example: sign 1 and a coded magnitude of
						// 2 gives absDeltaRps 3 and deltaRps -3.
						int deltaRps = (1 - ((int)deltaRpsSign << 1)) * (int)absDeltaRps;
						i = 0;
						// Runs refSet.num_delta_pocs + 1 times. The extra final pass stands for
						// the reference picture itself, whose offset is deltaRps alone.
						while (i <= (long)refSet.num_delta_pocs) {
							byte usedFlag = (byte)nal.rbsp_byte.GetBits(1);
							// The flag is written at the current output slot before it is known
							// whether the entry is kept. A dropped entry's slot is overwritten by
							// the next kept one, since count does not advance.
							this.used_by_curr_pic_flag[count] = usedFlag;
							if (usedFlag == 0) {
								useDeltaFlag = (byte)nal.rbsp_byte.GetBits(1);
							}
							// An entry is kept when it is used by the current picture, or when it
							// is unused but its use_delta bit is set. useDeltaFlag is only re-read
							// for unused entries, but used ones pass through the first test
							// regardless.
							if (usedFlag != 0 || useDeltaFlag != 0) {
								if (i < (long)refSet.num_delta_pocs) {
									deltaPoc = deltaRps + refSet.delta_poc[i];
								} else {
									deltaPoc = deltaRps;
								}
								this.delta_poc[count] = deltaPoc;
								if (deltaPoc < 0) {
									negativeCount++;
								}
								count++;
							}
							i++;
						}
						this.num_delta_pocs = (uint)count;
						this.num_negative_pics = (uint)negativeCount;
						// Insertion sort of the kept entries by delta_poc ascending, moving each
						// used flag along with its offset. The inner loop keeps stepping after the
						// insertion point but makes no further swaps, because the prefix is
						// already sorted.
						if (this.num_delta_pocs != 0u) {
							i = 1;
							while (i < (long)this.num_delta_pocs) {
								deltaPoc = this.delta_poc[i];
								uint used = this.used_by_curr_pic_flag[i];
								int j = i - 1;
								while (j >= 0) {
									int other = this.delta_poc[j];
									if (deltaPoc < other) {
										this.delta_poc[j + 1] = other;
										this.used_by_curr_pic_flag[j + 1] = this.used_by_curr_pic_flag[j];
										this.delta_poc[j] = deltaPoc;
										this.used_by_curr_pic_flag[j] = used;
									}
									j--;
								}
								i++;
							}
						}
						// Reverses the negative prefix so it runs nearest first. Example: sorted
						// {-3, -1, 1, 2} with two negatives becomes {-1, -3, 1, 2}. A single
						// negative needs no swap, which is why the test uses num_negative_pics >>
						// 1.
						if (this.num_negative_pics >> 1 != 0u) {
							int j = (int)(this.num_negative_pics - 1u);
							i = 0;
							while (i < (long)(this.num_negative_pics >> 1)) {
								deltaPoc = this.delta_poc[i];
								uint used = this.used_by_curr_pic_flag[i];
								this.delta_poc[i] = this.delta_poc[j];
								this.used_by_curr_pic_flag[i] = this.used_by_curr_pic_flag[j];
								this.delta_poc[j] = deltaPoc;
								this.used_by_curr_pic_flag[j] = used;
								j--;
								i++;
							}
						}
					} else {
						this.num_negative_pics = (uint)nal.rbsp_byte.GetUe();
						uint numPositivePics = (uint)nal.rbsp_byte.GetUe();
						// Counts of 16 or more end parsing early, which keeps the sum within the
						// 32-entry arrays. num_negative_pics keeps the read value and
						// num_delta_pocs stays at its prior value.
						if (this.num_negative_pics >= 16u || numPositivePics >= 16u) {
							return;
						}
						this.num_delta_pocs = this.num_negative_pics + numPositivePics;
						if (this.num_delta_pocs > 0u) {
							int poc = 0;
							i = 0;
							while (i < (long)this.num_negative_pics) {
								// Each coded value is a gap minus 1, accumulated away from zero.
								// Example: codes 0 and 1 give negatives -1 and -3; the positives
								// restart at 0 and are stored after the negatives.
								deltaPoc = (int)nal.rbsp_byte.GetUe() + 1;
								poc -= deltaPoc;
								this.delta_poc[i] = poc;
								this.used_by_curr_pic_flag[i] = (uint)nal.rbsp_byte.GetBits(1);
								i++;
							}
							poc = 0;
							i = 0;
							while (i < (long)numPositivePics) {
								deltaPoc = (int)nal.rbsp_byte.GetUe() + 1;
								poc += deltaPoc;
								this.delta_poc[(int)(this.num_negative_pics + i)] = poc;
								this.used_by_curr_pic_flag[(int)(this.num_negative_pics + i)] = (uint)nal.rbsp_byte.GetBits(1);
								i++;
							}
						}
					}
				}
			}
			/// <summary>
			/// HRD parameters for a sequence. The common part is decoded once, then the
			/// per-sub-layer part is decoded for sub-layers 0 to maxNumSubLayersMinus1.
			/// </summary>
			public class hrd_parameters : video_sequence.rbsp {
				public byte nal_hrd_parameters_present_flag;

				public byte vcl_hrd_parameters_present_flag;

				public byte sub_pic_hrd_params_present_flag;

				public byte tick_divisor_minus2;

				public byte du_cpb_removal_delay_increment_length_minus1;

				public byte sub_pic_cpb_params_in_pic_timing_sei_flag;

				public byte dpb_output_delay_du_length_minus1;

				public byte bit_rate_scale;

				public byte cpb_size_scale;

				public byte cpb_size_du_scale;

				public byte initial_cpb_removal_delay_length_minus1;

				public byte au_cpb_removal_delay_length_minus1;

				public byte dpb_output_delay_length_minus1;

				public byte[] fixed_pic_rate_general_flag;

				public byte[] fixed_pic_rate_within_cvs_flag;

				public ulong[] elemental_duration_in_tc_minus1;

				public byte[] low_delay_hrd_flag;

				public ulong[] cpb_cnt_minus1;

				public video_sequence.sub_layer_hrd_parameters nal_sub_layer_hrd_parameters;

				public video_sequence.sub_layer_hrd_parameters vcl_sub_layer_hrd_parameters;

				/// <summary>
				/// Decoding runs from the constructor, so Parse is empty.
				/// </summary>
				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				public hrd_parameters(video_sequence.nal_unit nal, int commonInfPresentFlag, int maxNumSubLayersMinus1) {
					this.ReadHrdParameters(nal, commonInfPresentFlag, maxNumSubLayersMinus1);
				}

				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				public override void Parse(video_sequence.nal_unit nal) {
				}

				/// <summary>
				/// With commonInfPresentFlag 0, or with both the NAL and VCL flags 0, the common
				/// timing fields are not read and stay 0. In that case no sub_layer_hrd_parameters
				/// are created below.
				/// </summary>
				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				public void ReadHrdParameters(video_sequence.nal_unit nal, int commonInfPresentFlag, int maxNumSubLayersMinus1) {
					if (commonInfPresentFlag != 0) {
						this.nal_hrd_parameters_present_flag = (byte)nal.rbsp_byte.GetBits(1);
						this.vcl_hrd_parameters_present_flag = (byte)nal.rbsp_byte.GetBits(1);
						if (this.nal_hrd_parameters_present_flag != 0 || this.vcl_hrd_parameters_present_flag != 0) {
							this.sub_pic_hrd_params_present_flag = (byte)nal.rbsp_byte.GetBits(1);
							if (this.sub_pic_hrd_params_present_flag != 0) {
								this.tick_divisor_minus2 = (byte)nal.rbsp_byte.GetBits(8);
								this.du_cpb_removal_delay_increment_length_minus1 = (byte)nal.rbsp_byte.GetBits(5);
								this.sub_pic_cpb_params_in_pic_timing_sei_flag = (byte)nal.rbsp_byte.GetBits(1);
								this.dpb_output_delay_du_length_minus1 = (byte)nal.rbsp_byte.GetBits(5);
							}
							this.bit_rate_scale = (byte)nal.rbsp_byte.GetBits(4);
							this.cpb_size_scale = (byte)nal.rbsp_byte.GetBits(4);
							if (this.sub_pic_hrd_params_present_flag != 0) {
								this.cpb_size_du_scale = (byte)nal.rbsp_byte.GetBits(4);
							}
							this.initial_cpb_removal_delay_length_minus1 = (byte)nal.rbsp_byte.GetBits(5);
							this.au_cpb_removal_delay_length_minus1 = (byte)nal.rbsp_byte.GetBits(5);
							this.dpb_output_delay_length_minus1 = (byte)nal.rbsp_byte.GetBits(5);
						}
					}
					// One entry per sub-layer, from 0 to maxNumSubLayersMinus1 inclusive, so even
					// a single-layer stream gets one entry.
					this.fixed_pic_rate_general_flag = new byte[maxNumSubLayersMinus1 + 1];
					this.fixed_pic_rate_within_cvs_flag = new byte[maxNumSubLayersMinus1 + 1];
					this.elemental_duration_in_tc_minus1 = new ulong[maxNumSubLayersMinus1 + 1];
					this.low_delay_hrd_flag = new byte[maxNumSubLayersMinus1 + 1];
					this.cpb_cnt_minus1 = new ulong[maxNumSubLayersMinus1 + 1];
					for (int i = 0; i <= maxNumSubLayersMinus1; i++) {
						this.fixed_pic_rate_general_flag[i] = (byte)nal.rbsp_byte.GetBits(1);
						// When the general fixed-rate flag is set, the within-CVS flag is not
						// coded and stays 0, so the next test checks both flags to treat it as
						// set.
						if (this.fixed_pic_rate_general_flag[i] == 0) {
							this.fixed_pic_rate_within_cvs_flag[i] = (byte)nal.rbsp_byte.GetBits(1);
						}
						// A fixed frame rate reads the elemental duration and leaves
						// low_delay_hrd_flag at 0. Otherwise the low-delay bit is read instead.
						if (this.fixed_pic_rate_general_flag[i] != 0 || this.fixed_pic_rate_within_cvs_flag[i] != 0) {
							this.elemental_duration_in_tc_minus1[i] = nal.rbsp_byte.GetUe();
						} else {
							this.low_delay_hrd_flag[i] = (byte)nal.rbsp_byte.GetBits(1);
						}
						// cpb_cnt_minus1 is coded only when low delay is off; otherwise it stays
						// 0, meaning one CPB. A value above 31 stops parsing at once, leaving
						// later sub-layers at their defaults.
						if (this.low_delay_hrd_flag[i] == 0) {
							this.cpb_cnt_minus1[i] = nal.rbsp_byte.GetUe();
							if (this.cpb_cnt_minus1[i] > 31uL) {
								return;
							}
						}
						// Each sub-layer assigns a new object to the same field, so after the loop
						// only the last sub-layer's NAL and VCL tables remain.
						if (this.nal_hrd_parameters_present_flag != 0) {
							this.nal_sub_layer_hrd_parameters = new video_sequence.sub_layer_hrd_parameters(nal, i, (int)this.cpb_cnt_minus1[i], this.sub_pic_hrd_params_present_flag != 0);
						}
						if (this.vcl_hrd_parameters_present_flag != 0) {
							this.vcl_sub_layer_hrd_parameters = new video_sequence.sub_layer_hrd_parameters(nal, i, (int)this.cpb_cnt_minus1[i], this.sub_pic_hrd_params_present_flag != 0);
						}
					}
				}
			}
			/// <summary>
			/// VUI parameters of a sequence parameter set. The optional groups are each read only
			/// when their presence flag is set, and absent groups keep their default values.
			/// </summary>
			public class vui_parameters : video_sequence.rbsp {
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

				public byte neutral_chroma_indication_flag;

				public byte field_seq_flag;

				public byte frame_field_info_present_flag;

				public byte default_display_window_flag;

				public ulong def_disp_win_left_offset;

				public ulong def_disp_win_right_offset;

				public ulong def_disp_win_top_offset;

				public ulong def_disp_win_bottom_offset;

				public bool vui_timing_info_present_flag;

				public uint vui_num_units_in_tick;

				public uint vui_time_scale;

				public byte vui_poc_proportional_to_timing_flag;

				public ulong vui_num_ticks_poc_diff_one_minus1;

				public byte vui_hrd_parameters_present_flag;

				public video_sequence.hrd_parameters vui_hrd_parameters;

				public byte bitstream_restriction_flag;

				public byte tiles_fixed_structure_flag;

				public byte motion_vectors_over_pic_boundaries_flag;

				public byte restricted_ref_pic_lists_flag;

				public ulong min_spatial_segmentation_idc;

				public ulong max_bytes_per_pic_denom;

				public ulong max_bits_per_min_cu_denom;

				public ulong log2_max_mv_length_horizontal;

				public ulong log2_max_mv_length_vertical;
				/// <summary>
				/// Neither field is assigned by ReadVuiParameters.
				/// </summary>
				public ulong max_dec_frame_buffering, max_num_reorder_frames;

				/// <summary>
				/// A null NAL unit gives an object with every field at its default instead of
				/// throwing.
				/// </summary>
				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				public vui_parameters(video_sequence.nal_unit nal, byte maxSubLayersMinus1) {
					if (nal == null) {
						return;
					}
					this.ReadVuiParameters(nal, maxSubLayersMinus1);
				}

				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				public override void Parse(video_sequence.nal_unit nal) {
				}

				/// <summary>
				/// Reads the VUI syntax in order. Flags stored as bool compare the single bit to 1.
				/// </summary>
				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				public void ReadVuiParameters(video_sequence.nal_unit nal, byte maxSubLayersMinus1) {
					this.aspect_ratio_info_present_flag = (nal.rbsp_byte.GetBits(1) == 1uL);
					if (this.aspect_ratio_info_present_flag) {
						this.aspect_ratio_idc = (byte)nal.rbsp_byte.GetBits(8);
						// An aspect_ratio_idc of 255 means the sample aspect ratio is coded
						// explicitly as two 16-bit values; other values leave sar_width and
						// sar_height at 0.
						if (this.aspect_ratio_idc == 255) {
							this.sar_width = (ushort)nal.rbsp_byte.GetBits(16);
							this.sar_height = (ushort)nal.rbsp_byte.GetBits(16);
						}
					}
					this.overscan_info_present_flag = (nal.rbsp_byte.GetBits(1) == 1uL);
					if (this.overscan_info_present_flag) {
						this.overscan_appropriate_flag = (nal.rbsp_byte.GetBits(1) == 1uL);
					}
					this.video_signal_type_present_flag = (nal.rbsp_byte.GetBits(1) == 1uL);
					if (this.video_signal_type_present_flag) {
						this.video_format = (byte)nal.rbsp_byte.GetBits(3);
						this.video_full_range_flag = (nal.rbsp_byte.GetBits(1) == 1uL);
						this.colour_description_present_flag = (nal.rbsp_byte.GetBits(1) == 1uL);
						if (this.colour_description_present_flag) {
							this.colour_primaries = (byte)nal.rbsp_byte.GetBits(8);
							this.transfer_characteristics = (byte)nal.rbsp_byte.GetBits(8);
							this.matrix_coeffs = (byte)nal.rbsp_byte.GetBits(8);
						}
					}
					this.chroma_loc_info_present_flag = (nal.rbsp_byte.GetBits(1) == 1uL);
					if (this.chroma_loc_info_present_flag) {
						this.chroma_sample_loc_type_top_field = (long)nal.rbsp_byte.GetUe();
						this.chroma_sample_loc_type_bottom_field = (long)nal.rbsp_byte.GetUe();
					}
					this.neutral_chroma_indication_flag = (byte)nal.rbsp_byte.GetBits(1);
					this.field_seq_flag = (byte)nal.rbsp_byte.GetBits(1);
					this.frame_field_info_present_flag = (byte)nal.rbsp_byte.GetBits(1);
					this.default_display_window_flag = (byte)nal.rbsp_byte.GetBits(1);
					if (this.default_display_window_flag != 0) {
						this.def_disp_win_left_offset = nal.rbsp_byte.GetUe();
						this.def_disp_win_right_offset = nal.rbsp_byte.GetUe();
						this.def_disp_win_top_offset = nal.rbsp_byte.GetUe();
						this.def_disp_win_bottom_offset = nal.rbsp_byte.GetUe();
					}
					this.vui_timing_info_present_flag = (nal.rbsp_byte.GetBits(1) == 1uL);
					// HRD parameters are only reachable when timing info is present. They are
					// built with the common part enabled and with this layer's sub-layer count.
					if (this.vui_timing_info_present_flag) {
						this.vui_num_units_in_tick = (uint)nal.rbsp_byte.GetBits(32);
						this.vui_time_scale = (uint)nal.rbsp_byte.GetBits(32);
						this.vui_poc_proportional_to_timing_flag = (byte)nal.rbsp_byte.GetBits(1);
						if (this.vui_poc_proportional_to_timing_flag > 0) {
							this.vui_num_ticks_poc_diff_one_minus1 = nal.rbsp_byte.GetUe();
						}
						this.vui_hrd_parameters_present_flag = (byte)nal.rbsp_byte.GetBits(1);
						if (this.vui_hrd_parameters_present_flag > 0) {
							this.vui_hrd_parameters = new video_sequence.hrd_parameters(nal, 1, (int)maxSubLayersMinus1);
						}
					}
					this.bitstream_restriction_flag = (byte)nal.rbsp_byte.GetBits(1);
					// Without bitstream restrictions, none of these fields are read and all of
					// them stay 0.
					if (this.bitstream_restriction_flag != 0) {
						this.tiles_fixed_structure_flag = (byte)nal.rbsp_byte.GetBits(1);
						this.motion_vectors_over_pic_boundaries_flag = (byte)nal.rbsp_byte.GetBits(1);
						this.restricted_ref_pic_lists_flag = (byte)nal.rbsp_byte.GetBits(1);
						this.min_spatial_segmentation_idc = nal.rbsp_byte.GetUe();
						this.max_bytes_per_pic_denom = nal.rbsp_byte.GetUe();
						this.max_bits_per_min_cu_denom = nal.rbsp_byte.GetUe();
						this.log2_max_mv_length_horizontal = nal.rbsp_byte.GetUe();
						this.log2_max_mv_length_vertical = nal.rbsp_byte.GetUe();
					}
				}
			}
			/// <summary>
			/// Nine single-bit range extension flags, read by Parse in syntax order. The
			/// constructor only passes the NAL unit to the base class.
			/// </summary>
			public class sps_range_extension : video_sequence.rbsp {
				public byte transform_skip_rotation_enabled_flag;

				public byte transform_skip_context_enabled_flag;

				public byte implicit_rdpcm_enabled_flag;

				public byte explicit_rdpcm_enabled_flag;

				public byte extended_precision_processing_flag;

				public byte intra_smoothing_disabled_flag;

				public byte high_precision_offsets_enabled_flag;

				public byte persistent_rice_adaptation_enabled_flag;

				public byte cabac_bypass_alignment_enabled_flag;

				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				public sps_range_extension(video_sequence.nal_unit nal) : base(nal) {
				}

				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				public override void Parse(video_sequence.nal_unit nal) {
					this.transform_skip_rotation_enabled_flag = (byte)nal.rbsp_byte.GetBits(1);
					this.transform_skip_context_enabled_flag = (byte)nal.rbsp_byte.GetBits(1);
					this.implicit_rdpcm_enabled_flag = (byte)nal.rbsp_byte.GetBits(1);
					this.explicit_rdpcm_enabled_flag = (byte)nal.rbsp_byte.GetBits(1);
					this.extended_precision_processing_flag = (byte)nal.rbsp_byte.GetBits(1);
					this.intra_smoothing_disabled_flag = (byte)nal.rbsp_byte.GetBits(1);
					this.high_precision_offsets_enabled_flag = (byte)nal.rbsp_byte.GetBits(1);
					this.persistent_rice_adaptation_enabled_flag = (byte)nal.rbsp_byte.GetBits(1);
					this.cabac_bypass_alignment_enabled_flag = (byte)nal.rbsp_byte.GetBits(1);
				}
			}
			/// <summary>
			/// Holds the one-bit multilayer extension, read by Parse.
			/// </summary>
			public class sps_multilayer_extension : video_sequence.rbsp {
				public byte inter_view_mv_vert_constraint_flag;

				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				public sps_multilayer_extension(video_sequence.nal_unit nal) : base(nal) {
				}

				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				public override void Parse(video_sequence.nal_unit nal) {
					this.inter_view_mv_vert_constraint_flag = (byte)nal.rbsp_byte.GetBits(1);
				}
			}
		}
	}
}
