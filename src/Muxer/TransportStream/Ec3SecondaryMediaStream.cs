/*
 * Packages E-AC-3 frames for a stream whose items all get the same final PES_packet argument and a
 * fixed priority of 1. Each NextBuffer call skips forward to the item offset, reads one frame, and
 * returns it behind its PES header. At the end item it emits the last packet and closes the input
 * instead.
 */
using System;
using Muxer.ClipInfo;
using Muxer.Playlist;
using Muxer.Project;

namespace Muxer.TransportStream
{
    public class Ec3SecondaryMediaStream : MediaStream
    {
        #region 公開メソッド

        /// <summary>
        /// Primary audio uses 0x1100 and secondary audio uses 0x1A00, each combined with the stream
        /// number's low five bits. Stream number 5 gives 0x1105 or 0x1A05.
        /// </summary>
        public override UInt16 GetPID()
        {
            if (is_primary)
            {
                return (UInt16)(0x1100 | (stream_number & 0x1F));
            }
            else
            {
                return (UInt16)(0x1A00 | (stream_number & 0x1F));
            }
        }

        /// <summary>
        /// Unlike the primary E-AC-3 stream, the priority does not follow item stream ids here.
        /// </summary>
        public override byte GetDefaultPriority()
        {
            return (byte)1;
        }
        public Ec3SecondaryMediaStream(UInt32 presentationStartTime, MediaStreamInfo mediaStreamInfo, bool isPrimary, ClipItem clipItem, byte streamNumber)
            : base(presentationStartTime, mediaStreamInfo, isPrimary, clipItem, streamNumber)
        {
        }
        #endregion
        #region 実装

        #region 実装：オーバーライド
        protected override byte[] NextBuffer(out long PTS, out long frameSize, out long PES_data_size)
        {

            PTS = -1;
            frameSize = nextMomItem.size;
            long size = 0;
            PES_data_size = 0;


            if (nextMomItem.IsLastLine)
            {
                LastPacket((uint)(nextMomItem.pts + PTS_DTS_offset));
                mms.Close();
                return null;
            }



            size = (long)nextMomItem.size;

            PTS = isMain ? nextMomItem.pts + PTS_DTS_offset : -1;
            // Every frame uses final argument 0x72, whereas the primary E-AC-3 stream uses 0x71
            // for stream_id 1.
            PES_packet PES = new PES_packet(0xfd, (uint)(nextMomItem.pts + PTS_DTS_offset), 0, false, (int)size, 0x72);

            byte[] buffer1 = PES.ToArray();
            int PES_size = buffer1.Length;
            PES_data_size = PES_size;
            byte[] buffer = new byte[PES_size + size];
            Array.Copy(buffer1, buffer, PES_size);

            // Any gap between the current position and the item offset is read into garbage_buffer
            // and dropped. The buffer grows only when a larger gap appears, and the position then
            // jumps to the offset.
            if (m_InFilePosition < nextMomItem.offset)
            {
                int tmpsize = (int)(nextMomItem.offset - m_InFilePosition);//データを読む
                if (garbage_buffer.Length < tmpsize)
                {
                    garbage_buffer = new byte[tmpsize];
                }
                mms.Read(garbage_buffer, 0, tmpsize);
                m_InFilePosition = nextMomItem.offset;
            }
            m_InFilePosition += mms.Read(buffer, PES_size, (int)size);

            return buffer;
        }

        public override streams_in_ps GetClipInfo_streams_in_ps()
        {
            return ((AudioStreamInfo)mediaStreamInfo).GetClipInfo_streams_in_ps(GetPID(), ((AudioClipItem)clipItem).language);
        }
        public override MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_attributes GetPlayListStreamAttributes()
        {
            return ((AudioStreamInfo)mediaStreamInfo).GetPlayListStreamAttributes(((AudioClipItem)clipItem).language);
        }

        #endregion
        #endregion
    }
}
