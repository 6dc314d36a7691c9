/*
 * Parses one video stream entry and classifies it as UHD-only or HD-only. Read builds the object
 * and calls ReadAttributes, which always consumes four bytes: a packed format/rate byte, two
 * coding-dependent bytes and a trailing byte. IsUhdOnly and IsHdOnly combine the base class coding
 * with the parsed format and rate, so their answers depend on ReadAttributes having run.
 */
using static BlbObjects.Blb;
using TelleRia;

namespace BlbObjects
{
    internal class BlbPlayitemVideoStream: BlbPlayitemStream
    {
        VideoFormat videoFormat;
        VideoRate videoRate;
        bool crFlag;
        DynamicRange dynamicRange;
        uint colorSpace;

        internal VideoFormat GetVideoFormat()
            => videoFormat;
        void SetVideoFormat(VideoFormat c)
            => videoFormat=c;

        internal VideoRate GetVideoRate()
            => videoRate;
        void SetVideoRate(VideoRate c)
            => videoRate=c;

        internal bool GetCrFlag()
            => crFlag;
        void SetCrFlag(bool c)
            => crFlag=c;

        internal DynamicRange GetDynamicRange()
            => dynamicRange;
        void SetDynamicRange(DynamicRange c)
            => dynamicRange=c;

        internal uint GetColorSpace()
            => colorSpace;
        void SetColorSpace(uint c)
            => colorSpace=c;

        /// <summary>
        /// Returns true as soon as any one of HEVC coding, P2160 format or Fps60 rate matches,
        /// otherwise false.
        /// </summary>
        protected internal override bool IsUhdOnly()
        {
            if (GetStreamCoding()==StreamCoding.HEVC)
                return true;
            if (GetVideoFormat()==VideoFormat.P2160)
                return true;
            if (GetVideoRate()==VideoRate.Fps60)
                return true;
           return false;
        }

        /// <summary>
        /// Each group is tested on its own: MPEG-2 or VC-1 coding, one of the listed formats, or
        /// the Fps2997 rate alone suffices, so a stream can satisfy this and IsUhdOnly together.
        /// </summary>
        protected internal override bool IsHdOnly()
        {
            if (GetStreamCoding()==StreamCoding.Mpeg2
                || GetStreamCoding()==StreamCoding.VC1)
                return true;
            if (GetVideoFormat()==VideoFormat.I480
                || GetVideoFormat()==VideoFormat.I576
                || GetVideoFormat()==VideoFormat.I1080)
                return true;
            if (GetVideoFormat()==VideoFormat.P480
                || GetVideoFormat()==VideoFormat.P574
                || GetVideoFormat()==VideoFormat.P720)
                return true;
            if (GetVideoRate()==VideoRate.Fps2997)
                return true;
            return false;
        }

        internal BlbPlayitemVideoStream(StreamInfo c)
            : base(c)
        {

        }
        protected BlbPlayitemVideoStream ReadAttributes(IBigReader c)
        {
            c.Fill(4);

            byte e=c.ReadByte();
            // The high nibble is the format and the low nibble the rate, so byte 0x61 gives format
            // 6 and rate 1.
            SetVideoFormat((VideoFormat)((e>>4)&0xF));
            SetVideoRate((VideoRate)(e&0xF));

            // Only HEVC streams carry dynamic range, color space and the flag in bit 7 of the
            // third byte. Other codings skip both bytes and get SDR, color space 0 and a false
            // flag.
            if (GetStreamCoding()==StreamCoding.HEVC)
            {
                e=c.ReadByte();
                SetDynamicRange((DynamicRange)((e>>4)&0XF));
                SetColorSpace((uint)(e&0xF));

                e=c.ReadByte();
                SetCrFlag(((e>>7)&0x1)!=0);
            }
            else
            {
                c.ReadByte();
                c.ReadByte();
                SetCrFlag(false);
                SetDynamicRange(DynamicRange.SDR);
                SetColorSpace(0);
            }

            c.ReadByte();

            return this;
        }

        internal static BlbPlayitemVideoStream Read(IBigReader c, StreamInfo e)
            => new BlbPlayitemVideoStream(e).ReadAttributes(c);
    }
}
