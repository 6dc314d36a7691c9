/*
 * Writes one elementary-stream entry of a program map section: the stream type, the PID between
 * reserved bits, a size field, then each attached descriptor in array order. WriteToBitstream
 * returns a length taken from GetBwLengthDifferents, measured against the point SaveBwLength
 * recorded on entry.
 */
using System;
using System.Runtime.CompilerServices;
using Muxer.Utils;
namespace Muxer.TransportStream
{
    public class TS_program_map_section_2nd_loop_descriptor : Transport_stream_member
    {
        byte stream_type = 0;
        ushort elementary_PID = 0;
        HDMV_descriptor[] HDMV_descriptors = null;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TS_program_map_section_2nd_loop_descriptor(byte stream_type, ushort elementary_PID, HDMV_descriptor[] HDMV_descriptors)
        {
            this.stream_type = stream_type;
            this.elementary_PID = elementary_PID;
            this.HDMV_descriptors = HDMV_descriptors;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override UInt32 WriteToBitstream(MyBitWriter bw)
        {
            SaveBwLength(bw);

            bw.SetBits(this.stream_type, 8);

            bw.SetBits(0xFF, 3);
            bw.SetBits(this.elementary_PID, 13);
            bw.SetBits(0xFF, 4);

            // The size field is reserved before the descriptors and filled by WriteSize
            // afterwards. Both calls take the same first argument, so the two values must stay
            // equal.
            bw.ReserveSize(13 * 6144 - 512, 2);

            // The array must not be null, since foreach over null throws. An empty array writes no
            // descriptors.
            foreach (HDMV_descriptor h in HDMV_descriptors)
            {
                h.WriteToBitstream(bw);
            }

            bw.WriteSize(13 * 6144 - 512);

            return GetBwLengthDifferents(bw);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override UInt32 WriteToBitstream(MyBitWriter bw, bool ignore_PES_packet_length)
        {
            return 0;
        }
    }
}
