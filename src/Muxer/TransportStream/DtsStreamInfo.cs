/*
 * Describes a DTS audio stream that contributes no HDMV descriptors, returning an empty array
 * rather than null, and reports a fixed GetRxMb value of 500.
 */
using Muxer.ClipInfo;
using static Muxer.ClipInfo.StreamCodingInfo;

namespace Muxer.TransportStream
{
    public class DtsStreamInfo : AudioStreamInfo
    {
        public DtsStreamInfo(MesReader mes, bool isPrimary)
            : base(mes, isPrimary)
        {
        }

        protected override HDMV_descriptor[] GetHDMVDescriptors()
        {
            return new HDMV_descriptor[0];
        }

        public override int GetRxMb()
        {
            return 500;
        }
    }
}
