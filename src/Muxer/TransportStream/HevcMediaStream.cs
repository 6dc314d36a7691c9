/*
 * Emits HEVC video access units as PES packets, one item per NextBuffer call. Depending on a byte
 * read from MesReader, an item may be joined with the following item into one payload. PTS is
 * reported to the base class only on GOP starts, DTS is written when the item asks for it, and a
 * progress callback fires once per GOP start.
 */
using System;

namespace Muxer.TransportStream
{
    public class HevcMediaStream : MediaStream
    {
        #region 公開メソッド

        /// <summary>
        /// The primary stream always gets 0x1011. Other streams get 0x1015 ORed with the stream
        /// number's low five bits, so stream number 2 gives 0x1017, while 0 and 4 both give 0x1015.
        /// </summary>
        public override UInt16 GetPID()
        {
            if (is_primary)
            {
                return (UInt16)0x1011;
            }
            else
            {
                return (UInt16)(0x1015 | (stream_number & 0x1F));
            }
        }

        public HevcMediaStream(UInt32 presentationStartTime, MediaStreamInfo mediaStreamInfo, bool isPrimary, Project.ClipItem clipItem, byte streamNumber)
            : base(presentationStartTime, mediaStreamInfo, isPrimary, clipItem, streamNumber)
        {
        }
        #endregion


        #region 実装
        #region 実装：オーバーライド
        /// <summary>
        /// Counts GOP starts. It is passed to progress before incrementing, so the first GOP start
        /// reports 0.
        /// </summary>
        int cnt = 0;
        protected override byte[] NextBuffer(out long PTS, out long frameSize, out long PES_data_size)
        {
            // When the byte returned by MesReader.GetByte is 1 or 2, each frame covers two items.
            byte tmp_NAL_start_code = mediaStreamInfo.MesReader.GetByte(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(79960));
            bool tmp_is_SPU = tmp_NAL_start_code == 1 || tmp_NAL_start_code == 2;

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

            // Pulls the following item from mom and adds its size, so a single read covers both
            // items. Header timestamps still come from the first item. For example, sizes 1200 and
            // 300 give one 1500-byte payload.
            if (tmp_is_SPU)
            {
                MomItem tmp_momItem = mom.GetNextMomItem();
                size += (long)tmp_momItem.size;
                frameSize = size;
            }

            // PTS is returned only for GOP starts of the main stream, and is -1 otherwise.
            PTS = nextMomItem.IsGopStart && isMain ? nextMomItem.pts + PTS_DTS_offset : -1;
            // Non-primary streams whose PID comes out as exactly 0x1015 (for example, stream
            // number 0 or 4) also report PTS on GOP starts, even when they are not the main
            // stream.
            if (nextMomItem.IsGopStart && GetPID() == 0x1015)
            {
                PTS = nextMomItem.pts + PTS_DTS_offset;
            }
            // Because & binds tighter than |, the stream id is (stream_number & 0x0F) | 0xE1.
            // Stream number 0 or 1 gives 0xE1, and 2 gives 0xE3.
            PES_packet PES = new PES_packet((byte)(stream_number & 0x0F | 0xE1)
                                           , (uint)(nextMomItem.pts + PTS_DTS_offset)
                                           , (uint)(nextMomItem.dts + PTS_DTS_offset)
                                           , tmp_need_dts
                                           , (int)size
                                           , 0);

            byte[] buffer1 = PES.ToArray();
            int PES_size = buffer1.Length;
            PES_data_size = PES_size;
            byte[] buffer = new byte[PES_size + size];
            Array.Copy(buffer1, buffer, PES_size);

            m_InFilePosition += mms.Read(buffer, PES_size, (int)size);

            // Progress is reported only when a callback is set, and only on GOP starts.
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
