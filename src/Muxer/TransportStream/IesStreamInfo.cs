/*
 * Describes a stream built from MES data and produces its entries for the clip information and the
 * playlist stream table. Each entry carries the stream coding type and, for clip info, the given
 * PID. The overloads taking a language code build the plain entry first and then set
 * PG_language_code on it. The stream adds no HDMV descriptors and returns a fixed 4800 from
 * GetRxMb.
 */
using System;
using Muxer.Playlist;
using Muxer.Utils;

namespace Muxer.TransportStream
{
    public class IesStreamInfo : MediaStreamInfo
    {
        public IesStreamInfo(MesReader mes)
            : base(mes, true)
        {

        }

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
        /// <summary>
        /// An empty array rather than null, so callers iterate over no descriptors.
        /// </summary>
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
