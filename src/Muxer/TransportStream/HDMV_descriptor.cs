/*
 * Writes HDMV-related transport-stream descriptors into a MyBitWriter. The abstract base fixes the
 * framing: an 8-bit tag, a one-byte length slot, the subclass body, then the length filled in, and
 * it returns the size difference measured by the base helpers. Subclasses supply only the tag and
 * the body. The registration descriptors all use tag 5 and differ in the 32-bit identifier and the
 * fields after it.
 */
using Muxer.Utils;

namespace Muxer.TransportStream
{
    public abstract class HDMV_descriptor : Transport_stream_member
    {
        public abstract byte descriptor_tag();
        protected abstract void DoWriteToBitstream(MyBitWriter bw);

        public override uint WriteToBitstream(MyBitWriter bw)
        {
            // Saved before the tag, so the difference returned at the end spans the whole
            // descriptor.
            SaveBwLength(bw);
            bw.SetBits(descriptor_tag(), 8);
            // The slot is reserved before the body and filled after it, so subclasses never
            // compute their own length; the length field is one byte wide.
            bw.ReserveSize("descriptor_length", 1);
            DoWriteToBitstream(bw);
            bw.WriteSize("descriptor_length");
            return GetBwLengthDifferents(bw);
        }

        /// <summary>
        /// This overload writes nothing and returns 0.
        /// </summary>
        public override uint WriteToBitstream(MyBitWriter bw, bool ignore_PES_packet_length)
        {
            return 0;
        }
    }

    public class HDMV_registration_descriptor : HDMV_descriptor
    {
        public override byte descriptor_tag()
        {
            return 5;
        }

        protected override void DoWriteToBitstream(MyBitWriter bw)
        {
            bw.SetBits(0x48444D56, 32);     // "HDMV"
        }
    }

    /// <summary>
    /// Reuses the base identifier, then adds 32 more bits: reserved byte, coding type (8), format
    /// (4), frame rate (4), aspect ratio (4) and reserved (4), for an 8-byte body.
    /// </summary>
    public class HDMV_video_registration_descriptor : HDMV_registration_descriptor
    {
        private byte stream_coding_type;
        private byte video_format;
        private byte frame_rate;
        private byte aspect_ratio;

        public HDMV_video_registration_descriptor(byte stream_coding_type, byte video_format, byte frame_rate, byte aspect_ratio)
        {
            this.stream_coding_type = stream_coding_type;
            this.video_format = video_format;
            this.frame_rate = frame_rate;
            this.aspect_ratio = aspect_ratio;
        }

        protected override void DoWriteToBitstream(MyBitWriter bw)
        {
            // Called first so the identifier precedes the video fields.
            base.DoWriteToBitstream(bw);
            bw.SetBits(0xFF, 8);        // reserved_for_future_use

            bw.SetBits(this.stream_coding_type, 8);
            bw.SetBits(this.video_format, 4);
            bw.SetBits(this.frame_rate, 4);
            bw.SetBits(this.aspect_ratio, 4);
            bw.SetBits(0xFF, 4);        // reserved_for_future_use
        }
    }


    /// <summary>
    /// The body is two fixed 16-bit words, 4 bytes in all.
    /// </summary>
    public class HDMV_copy_control_descriptor : HDMV_descriptor
    {
        public override byte descriptor_tag()
        {
            return 136;
        }

        protected override void DoWriteToBitstream(MyBitWriter bw)
        {
            bw.SetBits(0x0FFF, 16);
            bw.SetBits(0xFFFC, 16);
        }
    }

    public class AC_3_registration_descriptor : HDMV_descriptor
    {
        public override byte descriptor_tag()
        {
            return ((byte)0x05);
        }

        protected override void DoWriteToBitstream(MyBitWriter bw)
        {
            bw.SetBits(0x41432D33, 32);     // "AC-3"
        }
    }

    public class VC_1_registration_descriptor : HDMV_descriptor
    {
        private int VC1Value;

        /// <summary>
        /// Maps profile and level to the 16-bit value written after the identifier. Profile 3 with
        /// level 0, 1, 2 or 4 gives 401, 402, 403 or 405. Any other pair, such as profile 3 with
        /// level 3 or profile 2 with any level, keeps 404.
        /// </summary>
        public VC_1_registration_descriptor(int profile, int level)
        {
            VC1Value = 404;
            if (profile == 3 && level == 0)
            {
                VC1Value = 401;
            }
            if (profile == 3 && level == 1)
            {
                VC1Value = 402;
            }
            if (profile == 3 && level == 2)
            {
                VC1Value = 403;
            }
            if (profile == 3 && level == 4)
            {
                VC1Value = 405;
            }
        }

        public override byte descriptor_tag()
        {
            return ((byte)0x05);
        }

        protected override void DoWriteToBitstream(MyBitWriter bw)
        {
            bw.SetBits(0x56432D31, 32);     // "VC-1"
            bw.SetBits(this.VC1Value, 16);             //  format_identifier_value
        }
    }

    /// <summary>
    /// Writes its identifier directly instead of calling a base body. 32 + 8 + 8 + 4 + 4 + 2 + 6 =
    /// 64 bits gives an 8-byte body.
    /// </summary>
    public class HDMV_LPCM_registration_descriptor : HDMV_descriptor
    {
        private byte audio_presentation_type;
        private byte sampling_frequency;
        private byte bits_per_sample;

        public override byte descriptor_tag()
        {
            return ((byte)0x05);
        }

        public HDMV_LPCM_registration_descriptor(
            byte audio_presentation_type,
            byte sampling_frequency,
            byte bits_per_sample)
        {
            this.audio_presentation_type = audio_presentation_type;
            this.sampling_frequency = sampling_frequency;
            this.bits_per_sample = bits_per_sample;
        }

        protected override void DoWriteToBitstream(MyBitWriter bw)
        {
            bw.SetBits(0x48444D56, 32);     //  format_identifier
            bw.SetBits(0xFF, 8);        // reserved_for_future_use
            bw.SetBits(0x80, 8);        // stream_coding_tyhpe

            bw.SetBits(this.audio_presentation_type, 4);
            bw.SetBits(this.sampling_frequency, 4);
            bw.SetBits(this.bits_per_sample, 2);
            bw.SetBits(0xFF, 6);        // reserved_for_future_use
        }
    }
}
