/*
 * Describes an audio stream built from MES data that supplies an empty HDMV descriptor list and
 * returns a fixed 4800 from GetRxMb.
 */
using Muxer.Playlist;
using Muxer.Utils;

namespace Muxer.TransportStream
{
    public class DtsHDXLLStreamInfo : AudioStreamInfo
    {
        public DtsHDXLLStreamInfo(MesReader mes, bool isPrimary)
            : base(mes, isPrimary)
        {
        }

        protected override HDMV_descriptor[] GetHDMVDescriptors()
        {
            return new HDMV_descriptor[0];
        }

        public override int GetRxMb()
        {
            return 4800;
        }
    }
}
