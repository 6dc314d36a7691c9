/*
 * Turns DTS audio frames into PES packets, one frame item per NextBuffer call. Each payload is
 * read from the current position of the input stream, and the PES header always carries the same
 * final argument. PID, priority, clip-info and playlist attributes match the fixed rules used by
 * the other audio streams.
 */
using System;
using Muxer.ClipInfo;
using Muxer.Playlist;
using Muxer.Project;

namespace Muxer.TransportStream
{
    public class DtsMediaStream : MediaStream
    {
        #region 公開メソッド

        /// <summary>
        /// The low five bits of the stream number are added to 0x1100 for primary audio or to
        /// 0x1A00 for secondary audio, so stream number 33 (0x21) gives 0x1101 or 0x1A01.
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
        public override byte GetDefaultPriority()
        {
            return (byte)1;
        }
        public DtsMediaStream(UInt32 presentationStartTime, MediaStreamInfo mediaStreamInfo, bool isPrimary, ClipItem clipItem, byte streamNumber)
            : base(presentationStartTime, mediaStreamInfo, isPrimary, clipItem, streamNumber)
        {
        }
        #endregion

        #region 実装

        #region 実装：オーバーライド
        protected override byte[] NextBuffer(out long PTS, out long frameSize, out long PES_data_size)
        {
            PTS = -1;
            // This is set from the item before the end check, so the end item also reports its own
            // size.
            frameSize = nextMomItem.size;


            PES_data_size = 0;

            long size = 0;


            if (nextMomItem.IsLastLine)
            {
                LastPacket((uint)(nextMomItem.pts + PTS_DTS_offset));
                mms.Close();
                return null;
            }



            size = (long)nextMomItem.size;

            PTS = isMain ? nextMomItem.pts + PTS_DTS_offset : -1;
            // Every frame uses final argument 0x71. The header's PTS is always written, while the
            // returned PTS is -1 unless this is the main stream.
            PES_packet PES = new PES_packet(0xFD, (uint)(nextMomItem.pts + PTS_DTS_offset), 0, false, (int)size, 0x71);

            byte[] buffer1 = PES.ToArray();
            int PES_size = buffer1.Length;
            PES_data_size = PES_size;
            byte[] buffer = new byte[PES_size + size];
            Array.Copy(buffer1, buffer, PES_size);

            // The payload is read without skipping to the item offset. m_InFilePosition advances
            // by the bytes actually read.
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
