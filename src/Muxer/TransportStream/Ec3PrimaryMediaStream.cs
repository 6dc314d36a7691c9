/*
 * Packages E-AC-3 frames, including items tagged with different stream ids, into PES packets. The
 * payload is taken from each item's offset after discarding any gap in the input. The stream id of
 * the item last passed to NextBuffer is exposed as the default priority, and it also selects the
 * final PES_packet argument. PID, clip-info and playlist attributes follow the shared audio rules.
 */
using System;
using Muxer.ClipInfo;
using Muxer.Playlist;
using Muxer.Project;

namespace Muxer.TransportStream
{
    public class Ec3PrimaryMediaStream : MediaStream
    {
        /// <summary>
        /// Holds 1 from construction until the first item, then the stream_id of the item most
        /// recently handled by NextBuffer. It is returned as the default priority.
        /// </summary>
        private byte m_streamID;

        #region 公開メソッド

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

        public override byte GetDefaultPriority()
        {
            return m_streamID;
        }
        public Ec3PrimaryMediaStream(UInt32 presentationStartTime, MediaStreamInfo mediaStreamInfo, bool isPrimary, ClipItem clipItem, byte streamNumber)
            : base(presentationStartTime, mediaStreamInfo, isPrimary, clipItem, streamNumber)
        {
            m_streamID = (byte)0x01;
        }
        #endregion
        #region 実装

        #region 実装：オーバーライド
        protected override byte[] NextBuffer(out long PTS, out long frameSize, out long PES_data_size)
        {

            PTS = -1;

            // Updated before the end-item check, so even the end item sets the reported priority.
            m_streamID = nextMomItem.stream_id;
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
            // Items with stream_id 1 get final argument 0x71, and any other id gets 0x72.
            PES_packet PES = new PES_packet(0xfd, (uint)(nextMomItem.pts + PTS_DTS_offset), 0, false, (int)size, (nextMomItem.stream_id == 1 ? (byte)0x71 : (byte)0x72));

            byte[] buffer1 = PES.ToArray();
            int PES_size = buffer1.Length;
            PES_data_size = PES_size;
            byte[] buffer = new byte[PES_size + size];
            Array.Copy(buffer1, buffer, PES_size);

            // Discards bytes up to the item offset through the reusable garbage_buffer. For
            // example, position 4000 and offset 4096 discard 96 bytes. When the position already
            // reaches the offset, nothing is discarded and reading continues from where it is.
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
