/*
 * Builds an audio descriptor with tag 0x81 whose body, written by DoWriteToBitstream, is exactly
 * 32 bits (3+5+6+2+3+4+1+8). The constructor sets only five of the eight fields.
 * component_type_flag, surround_mode and full_svc are never assigned, so they are always written
 * as zero.
 */
using Muxer.Utils;
using System.Runtime.CompilerServices;

namespace Muxer.TransportStream
{
    public class AC_3_audio_descriptor : HDMV_descriptor
    {
        byte component_type_flag = 0;
        byte bsid = 0;
        byte bit_rate_code = 0;
        byte surround_mode = 0;
        byte bsmod = 0;
        byte num_channels = 0;
        byte full_svc = 0;
        byte langcod = 0;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override byte descriptor_tag()
        {
            return 0x81;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AC_3_audio_descriptor(byte bsid, byte bit_rate_code, byte bsmod, byte num_channels, byte langcod)
        {
            this.bsid = bsid;
            this.bit_rate_code = bit_rate_code;
            this.bsmod = bsmod;
            this.num_channels = num_channels;
            this.langcod = langcod;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void DoWriteToBitstream(MyBitWriter bw)
        {
            // Call order and bit widths fix the byte layout, so reordering or resizing any call
            // shifts every later field.
            bw.SetBits(component_type_flag, 3);
            bw.SetBits(bsid, 5);
            bw.SetBits(bit_rate_code, 6);
            bw.SetBits(surround_mode, 2);
            bw.SetBits(bsmod, 3);
            bw.SetBits(num_channels, 4);
            bw.SetBits(full_svc, 1);
            bw.SetBits(langcod, 8);
        }

    }
}
