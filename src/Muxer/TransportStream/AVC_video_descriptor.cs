/*
 * Builds an AVC video descriptor with tag 0x28 whose body is exactly 32 bits: profile, six
 * constraint flags, two compatibility bits, level, three single-bit flags and five trailing
 * reserved bits. The constructor sets the profile, the level and the first four constraint flags,
 * and forces the still-present and frame-packing-SEI-not-present flags to 1. constraint_set4/5,
 * AVC_compatible_flags and the 24-hour flag keep their default of zero.
 */
using Muxer.Utils;
using System.Runtime.CompilerServices;

namespace Muxer.TransportStream
{
    public class AVC_video_descriptor : HDMV_descriptor
    {
        byte profile_idc;
        byte constraint_set0_flag;
        byte constraint_set1_flag;
        byte constraint_set2_flag;
        byte constraint_set3_flag;
        byte constraint_set4_flag;
        byte constraint_set5_flag;
        byte AVC_compatible_flags;
        byte level_idc;
        byte AVC_still_present;
        byte AVC_24_hour_picture_flag;
        byte Frame_Packing_SEI_not_present_flag;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override byte descriptor_tag()
        {
            return 0x28;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AVC_video_descriptor(int profile_idc, int level_idc, byte set0, byte set1, byte set2, byte set3)
        {
            this.AVC_still_present = 1;
            this.Frame_Packing_SEI_not_present_flag = 1;

            // Under default unchecked arithmetic the casts keep only the low 8 bits, so a level of
            // 41 passes through unchanged but 300 would become 44.
            this.profile_idc = (byte)profile_idc;
            this.level_idc = (byte)level_idc;
            this.constraint_set0_flag = set0;
            this.constraint_set1_flag = set1;
            this.constraint_set2_flag = set2;
            this.constraint_set3_flag = set3;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void DoWriteToBitstream(MyBitWriter bw)
        {
            bw.SetBits(profile_idc, 8);
            // Each flag gets one bit, so the flag bytes are expected to hold only 0 or 1.
            bw.SetBits(constraint_set0_flag, 1);
            bw.SetBits(constraint_set1_flag, 1);
            bw.SetBits(constraint_set2_flag, 1);
            bw.SetBits(constraint_set3_flag, 1);
            bw.SetBits(constraint_set4_flag, 1);
            bw.SetBits(constraint_set5_flag, 1);
            bw.SetBits(AVC_compatible_flags, 2);
            bw.SetBits(level_idc, 8);
            bw.SetBits(AVC_still_present, 1);
            bw.SetBits(AVC_24_hour_picture_flag, 1);
            bw.SetBits(Frame_Packing_SEI_not_present_flag, 1);
            // Five reserved bits bring the body to 32 bits, keeping it byte aligned.
            bw.SetBits(0xFF, 5);
        }


    }
}
