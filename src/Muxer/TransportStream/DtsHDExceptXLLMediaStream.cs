/*
 * Packages DTS-HD audio frames, one item per call, into PES packets, with the payload read
 * straight from the current input position without skipping to the item offset. NextBuffer updates
 * the priority field first, so GetDefaultPriority reports the state of the item most recently
 * handled. PID, clip-info and playlist attributes follow the same audio rules as the other audio
 * streams.
 */
using System;
using Muxer.ClipInfo;
using Muxer.Playlist;
using Muxer.Project;

namespace Muxer.TransportStream
{
    public class DtsHDExceptXLLMediaStream : MediaStream
    {
        /// <summary>
        /// Value returned by GetDefaultPriority: 1 at construction and for GOP-start items, 0 for
        /// other items.
        /// </summary>
        private byte need = 1;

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
            return need;
        }

        public DtsHDExceptXLLMediaStream(UInt32 presentationStartTime, MediaStreamInfo mediaStreamInfo, bool isPrimary, ClipItem clipItem, byte streamNumber)
            : base(presentationStartTime, mediaStreamInfo, isPrimary, clipItem, streamNumber)
        {
            need = (byte)1;

        }
        #endregion

        #region 実装

        #region 実装：オーバーライド
        protected override byte[] NextBuffer(out long PTS, out long frameSize, out long PES_data_size)
        {
            // This is set before the end-item check, so the end item also changes the reported
            // priority.
            need = nextMomItem.IsGopStart ? (byte)1 : (byte)0;
            PTS = -1;
            // frameSize stays 0 for the end item, whereas the AC-3 and DTS streams report the item
            // size there.
            frameSize = 0;
            long size = 0;
            PES_data_size = 0;

            if (nextMomItem.IsLastLine)
            {
                LastPacket((uint)(nextMomItem.pts + PTS_DTS_offset));
                mms.Close();
                return null;
            }

            size = (long)nextMomItem.size;
            frameSize = size;
            PTS = isMain ? nextMomItem.pts + PTS_DTS_offset : -1;
            // The last PES_packet argument is 0x71 for GOP-start items and 0x72 for all others, in
            // step with the priority set above.
            PES_packet PES = new PES_packet(0xFD, (uint)(nextMomItem.pts + PTS_DTS_offset), 0, false, (int)size, nextMomItem.IsGopStart ? (byte)0x71 : (byte)0x72);

            byte[] buffer1 = PES.ToArray();
            int PES_size = buffer1.Length;
            PES_data_size = PES_size;
            byte[] buffer = new byte[PES_size + size];
            Array.Copy(buffer1, buffer, PES_size);

            // Reads the payload straight from the current input position, so items are expected to
            // lie back to back with no gaps.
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
