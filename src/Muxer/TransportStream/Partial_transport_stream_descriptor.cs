/*
 * Builds a descriptor with tag 0x63 whose 64-bit body is three fields, each preceded by two
 * reserved bits. Only peak_rate depends on input. The smoothing rate and buffer stay at their
 * 22-bit and 14-bit maximum values.
 */
using Muxer.Utils;
using System.Runtime.CompilerServices;

namespace Muxer.TransportStream
{
    public class Partial_transport_stream_descriptor : HDMV_descriptor
    {
        uint peak_rate        = 0; // 22: 0..4194303
        uint minimum_overall_smoothing_rate = 4194303; // 22: 0..4194303
        ushort maximum_overall_smoothing_buffer = 16383; // 14: 0..16383

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override byte descriptor_tag()
        {
            return 0x63;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Partial_transport_stream_descriptor(uint TS_recording_rate)
        {
            // Integer division truncates: a rate of 48,000,000 gives 960,000, which is inside the
            // 22-bit range. A rate of 209,715,200 or more gives a value that no longer fits in 22
            // bits.
            peak_rate = TS_recording_rate / 50;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void DoWriteToBitstream(MyBitWriter bw)
        {
            bw.SetBits(0xFF, 2);
            bw.SetBits(peak_rate, 22); // 22: 0..4194303
            bw.SetBits(0xFF, 2);
            bw.SetBits(minimum_overall_smoothing_rate, 22); // 22: 0..4194303
            bw.SetBits(0xFF, 2);
            bw.SetBits(maximum_overall_smoothing_buffer, 14); // 14: 0..16383
        }

    }
}
