/*
 * Describes a stream built from MES data and produces its entries for the clip information and the
 * playlist stream table. Each entry holds the stream coding type and, for clip info, the PID. The
 * overloads taking a language code build the plain entry first and then store the code in
 * PG_language_code. The stream adds no HDMV descriptors, returns a fixed 4800 from GetRxMb and
 * exposes ZeroFrameTS read from the MES data.
 */
using Muxer.Playlist;
using Muxer.Utils;
using System;

namespace Muxer.TransportStream
{
    public class PesStreamInfo : MediaStreamInfo
    {
        public PesStreamInfo(MesReader mes)
            : base(mes, true)
        {

        }

        /// <summary>
        /// Read from the MES data on every access and not cached.
        /// </summary>
        public int ZeroFrameTS{ get { return MesReader.GetInt(41282); } }

        public override Muxer.ClipInfo.streams_in_ps GetClipInfo_streams_in_ps(UInt16 PID)
        {
            Muxer.ClipInfo.streams_in_ps res = new Muxer.ClipInfo.streams_in_ps();
            res.stream_PID = PID;
            res.stream_coding_info.stream_coding_type = StreamCodingType;
            return res;
        }
        public Muxer.ClipInfo.streams_in_ps GetClipInfo_streams_in_ps(UInt16 PID, string language_code)
        {
            var res = GetClipInfo_streams_in_ps(PID);
            res.stream_coding_info.PG_language_code = language_code;
            return res;
        }

        public override MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_attributes GetPlayListStreamAttributes()
        {
            var res = new MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_attributes();
            res.stream_coding_type = StreamCodingType;
            return res;
        }
        public MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_attributes GetPlayListStreamAttributes(string language_code)
        {
            var res = GetPlayListStreamAttributes();
            res.PG_language_code = language_code;
            return res;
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
