/*
 * Emits VC-1 video frames as PES packets, one item per NextBuffer call, reading payloads in
 * sequence from the input stream. PTS is reported to the base class on every GOP start, DTS is
 * written when the item requests it, and each GOP start also advances a progress counter.
 */
using System;

namespace Muxer.TransportStream
{
    public class Vc1MediaStream : MediaStream
    {
        #region 公開メソッド
        /// <summary>
        /// The primary stream always gets 0x1011. Secondary streams get 0x1B00 plus the stream
        /// number's low five bits, so stream number 1 gives 0x1B01.
        /// </summary>
        public override UInt16 GetPID()
        {
            if (is_primary)
            {
                return (UInt16)0x1011;
            }
            else
            {
                return (UInt16)(0x1B00 | (stream_number & 0x1F));
            }
        }

        public Vc1MediaStream(UInt32 presentationStartTime, MediaStreamInfo mediaStreamInfo, bool isPrimary, Project.ClipItem clipItem, byte streamNumber)
            : base(presentationStartTime, mediaStreamInfo, isPrimary, clipItem, streamNumber)
        {
        }
        #endregion


        #region 実装
        #region 実装：オーバーライド
        /// <summary>
        /// GOP-start counter passed to progress. The first GOP start reports 0.
        /// </summary>
        int cnt = 0;
        protected override byte[] NextBuffer(out long PTS, out long frameSize, out long PES_data_size)
        {
            PTS = -1;
            frameSize = 0;
            long size = 0;
            bool tmp_need_dts = false;
            PES_data_size = 0;

            if (nextMomItem.IsLastLine)
            {
                LastPacket((uint)(nextMomItem.pts + PTS_DTS_offset));
                mms.Close();
                return null;
            }

            size = (long)nextMomItem.size;
            frameSize = size;
            tmp_need_dts = nextMomItem.need_dts;

            // Unlike the HEVC stream, PTS is reported on every GOP start whether or not this is
            // the main stream.
            PTS = nextMomItem.IsGopStart ? nextMomItem.pts + PTS_DTS_offset : -1;
            // DTS is written only when the item's need_dts flag is set, and the final argument is
            // fixed at 0x55.
            PES_packet PES = new PES_packet((byte)0xFD
                                            , (uint)(nextMomItem.pts + PTS_DTS_offset)
                                            , (uint)(nextMomItem.dts + PTS_DTS_offset)
                                            , tmp_need_dts
                                            , (int)size
                                            , 0x55);

            byte[] buffer1 = PES.ToArray();
            int PES_size = buffer1.Length;
            PES_data_size = PES_size;
            byte[] buffer = new byte[PES_size + size];
            Array.Copy(buffer1, buffer, PES_size);

            m_InFilePosition += mms.Read(buffer, PES_size, (int)size);

            // The counter advances only while a progress callback is set, so GOP starts that occur
            // without one are not counted.
            if (progress != null && nextMomItem.IsGopStart)
            {
                progress(cnt++);
            }

            return buffer;
        }
        #endregion
        #endregion
    }
}
