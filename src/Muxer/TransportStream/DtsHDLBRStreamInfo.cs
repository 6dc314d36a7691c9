/*
 * Describes an audio stream built from MES data that supplies an empty HDMV descriptor list and
 * returns a fixed 200 from GetRxMb.
 */
using Muxer.Utils;
using Muxer.Playlist;

namespace Muxer.TransportStream
{
    public class DtsHDLBRStreamInfo : AudioStreamInfo
    {
        public DtsHDLBRStreamInfo(MesReader mes, bool isPrimary)
            : base(mes, isPrimary)
        {
        }

        protected override HDMV_descriptor[] GetHDMVDescriptors()
        {
            return new HDMV_descriptor[0];
        }

        public override int GetRxMb()
        {
            return 200;
        }
    }
}
