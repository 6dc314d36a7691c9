/*
 * Builds PES packets for DTS-HD frames, one item per NextBuffer call, reading payloads in sequence
 * from the input stream. A priority field is refreshed from each item's GOP-start flag and is
 * exposed through GetDefaultPriority. Clip-info and playlist attributes are delegated to the audio
 * stream info, using this stream's PID and the audio clip's language.
 */
using System;
using Muxer.ClipInfo;
using Muxer.Playlist;
using Muxer.Project;

namespace Muxer.TransportStream
{
    public class DtsHDXLLMediaStream : MediaStream
    {
        /// <summary>
        /// Priority reported to the base class: 1 until the first item is handled, then 1 for
        /// GOP-start items and 0 otherwise.
        /// </summary>
        private byte need = 0x01;
        #region 公開メソッド
        /// <summary>
        /// Returns 0x1100 plus the low five bits of the stream number for primary audio, and 0x1A00
        /// plus them for secondary audio. For example, stream number 2 gives 0x1102 or 0x1A02.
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
            return need;
        }
        public DtsHDXLLMediaStream(UInt32 presentationStartTime, MediaStreamInfo mediaStreamInfo, bool isPrimary, ClipItem clipItem, byte streamNumber)
            : base(presentationStartTime, mediaStreamInfo, isPrimary, clipItem, streamNumber)
        {
            need = 0x01;
        }
        #endregion

        #region 実装

        #region 実装：オーバーライド
        protected override byte[] NextBuffer(out long PTS, out long frameSize, out long PES_data_size)
        {
            // Refreshed before the end-item check, so the end item's flag decides the final
            // reported priority.
            need = nextMomItem.IsGopStart ? (byte)1 : (byte)0;
            PTS = -1;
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
            // The last argument distinguishes GOP-start items (0x71) from the rest (0x72). The PTS
            // field is always filled, even when the returned PTS is -1.
            PES_packet PES = new PES_packet(0xFD, (uint)(nextMomItem.pts + PTS_DTS_offset), 0, false, (int)size, nextMomItem.IsGopStart ? (byte)0x71 : (byte)0x72);

            byte[] buffer1 = PES.ToArray();
            int PES_size = buffer1.Length;
            PES_data_size = PES_size;
            byte[] buffer = new byte[PES_size + size];
            Array.Copy(buffer1, buffer, PES_size);

            // No offset skipping is done, so the payload is taken from wherever the previous read
            // stopped.
            m_InFilePosition += mms.Read(buffer, PES_size, (int)size);



            return buffer;
        }


        #endregion

        public override streams_in_ps GetClipInfo_streams_in_ps()
        {
            return ((AudioStreamInfo)mediaStreamInfo).GetClipInfo_streams_in_ps(GetPID(), ((AudioClipItem)clipItem).language);
        }
        public override MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_attributes GetPlayListStreamAttributes()
        {
            return ((AudioStreamInfo)mediaStreamInfo).GetPlayListStreamAttributes(((AudioClipItem)clipItem).language);
        }

        #endregion
    }
}
