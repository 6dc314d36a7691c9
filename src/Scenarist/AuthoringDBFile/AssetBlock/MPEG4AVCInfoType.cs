/*
 * Holds stream parameter fields, with a constructor that presets ProfileIdc to 100. Two Assign
 * overloads copy every field declared here from this object into the argument. Both subclasses
 * inherit the fields and the preset, since their constructors chain here, so Assign fills a
 * subclass instance from a base one.
 */
using System.Runtime.CompilerServices;

namespace Scenarist.AuthoringDBFile.AssetBlock
{
	public class MPEG4AVCInfoType
	{
		public int ProfileIdc;
		public int LevelIdc;
		public bool FrameMbsOnlyFlag;
		public bool LongGOP;
		public bool IsContain3_2PullDown;
		public int Pic_width_in_mbs_minus1;
		public int Pic_height_in_map_units_minus1;
		public int Aspect_ratio_idc;
		public bool Entropy_coding_mode_flag;
		public int Bit_rate_scale;
		public int Cpb_size_scale;
		public long Cpb_size;
		public AVCVideoDescriptorType AVCVideoDescriptor;
		public AVCTimingAndHRDDescriptorType AVCTimingAndHRDDescriptor;
		[MethodImpl(MethodImplOptions.NoInlining)]
		public MPEG4AVCInfoType()
		{
			this.ProfileIdc = 100;
		}
		/// <summary>
		/// Data flows from this object into newValue, not the reverse, and newValue must be
		/// non-null. Fields that only MVCDataEntryInfoType adds, such as MVCDepViewInfo, are left
		/// unchanged.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Assign(MVCDataEntryInfoType newValue)
		{
			newValue.ProfileIdc = this.ProfileIdc;
			newValue.LevelIdc = this.LevelIdc;
			newValue.FrameMbsOnlyFlag = this.FrameMbsOnlyFlag;
			newValue.LongGOP = this.LongGOP;
			newValue.IsContain3_2PullDown = this.IsContain3_2PullDown;
			newValue.Pic_width_in_mbs_minus1 = this.Pic_width_in_mbs_minus1;
			newValue.Pic_height_in_map_units_minus1 = this.Pic_height_in_map_units_minus1;
			newValue.Aspect_ratio_idc = this.Aspect_ratio_idc;
			newValue.Entropy_coding_mode_flag = this.Entropy_coding_mode_flag;
			newValue.Bit_rate_scale = this.Bit_rate_scale;
			newValue.Cpb_size_scale = this.Cpb_size_scale;
			newValue.Cpb_size = this.Cpb_size;
			newValue.AVCVideoDescriptor = this.AVCVideoDescriptor;
			newValue.AVCTimingAndHRDDescriptor = this.AVCTimingAndHRDDescriptor;
		}
		/// <summary>
		/// Same body as the other overload. C# picks the overload by the argument's static type,
		/// and a null newValue throws NullReferenceException.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Assign(MVCDepViewInfoType newValue)
		{
			newValue.ProfileIdc = this.ProfileIdc;
			newValue.LevelIdc = this.LevelIdc;
			newValue.FrameMbsOnlyFlag = this.FrameMbsOnlyFlag;
			newValue.LongGOP = this.LongGOP;
			newValue.IsContain3_2PullDown = this.IsContain3_2PullDown;
			newValue.Pic_width_in_mbs_minus1 = this.Pic_width_in_mbs_minus1;
			newValue.Pic_height_in_map_units_minus1 = this.Pic_height_in_map_units_minus1;
			newValue.Aspect_ratio_idc = this.Aspect_ratio_idc;
			newValue.Entropy_coding_mode_flag = this.Entropy_coding_mode_flag;
			newValue.Bit_rate_scale = this.Bit_rate_scale;
			newValue.Cpb_size_scale = this.Cpb_size_scale;
			newValue.Cpb_size = this.Cpb_size;
			newValue.AVCVideoDescriptor = this.AVCVideoDescriptor;
			newValue.AVCTimingAndHRDDescriptor = this.AVCTimingAndHRDDescriptor;
		}
	}
}
