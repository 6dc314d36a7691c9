/*
 * Wraps one AC-3 audio stream for the muxer. The base class calls NextBuffer once per frame item,
 * and each call returns a PES header followed by that frame's bytes, read from the input stream
 * after skipping any gap before the item's offset. Frames stored with byte-swapped 16-bit words
 * are put back into normal byte order. PID, clip-info and playlist attributes come from the
 * primary flag, the stream number and the audio clip's language.
 */
using System;
using Muxer.ClipInfo;
using Muxer.Playlist;
using Muxer.Project;

namespace Muxer.TransportStream
{
    public class Ac3MediaStream : MediaStream
    {
        #region 公開メソッド

        /// <summary>
        /// Primary audio uses the 0x11xx range and secondary audio the 0x1Axx range. Only the low
        /// five bits of the stream number are kept, so stream number 3 gives 0x1103, and 35 (0x23)
        /// also gives 0x1103.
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
        public Ac3MediaStream(UInt32 presentationStartTime, MediaStreamInfo mediaStreamInfo, bool isPrimary, ClipItem clipItem, byte streamNumber)
            : base(presentationStartTime, mediaStreamInfo, isPrimary, clipItem, streamNumber)
        {
        }
        #endregion
        #region 実装

        #region 実装：オーバーライド
        /// <summary>
        /// At the end item this emits the last packet, closes the input and returns null. Otherwise
        /// PES_data_size is the PES header length, and PTS stays -1 unless this is the main stream.
        /// </summary>
        protected override byte[] NextBuffer(out long PTS, out long frameSize, out long PES_data_size)
        {
            PTS = -1;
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
            PES_packet PES = new PES_packet(0xfd, (uint)(nextMomItem.pts + PTS_DTS_offset), 0, false, (int)size, 0x71);

            byte[] buffer1 = PES.ToArray();
            int PES_size = buffer1.Length;
            PES_data_size = PES_size;
            byte[] buffer = new byte[PES_size + size];
            Array.Copy(buffer1, buffer, PES_size);

            // Reads and discards the gap between the input position and the item offset, reusing
            // garbage_buffer and enlarging it only for a bigger gap. For example, position 992 and
            // offset 1000 discard 8 bytes. Nothing is skipped when the position is already at or
            // past the offset.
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

            // A payload that starts 77 0B is the AC-3 sync word 0x0B77 with its bytes swapped, so
            // every byte pair of the payload is exchanged. An odd trailing byte stays in place.
            if (buffer[PES_size] == 0x77 && buffer[PES_size + 1] == 0x0B)
            {
                //16bit入れ替え
                for (int i = 0; i < (buffer.Length - PES_size) / 2; i++)
                {
                    byte tmp = buffer[i * 2 + PES_size];
                    buffer[i * 2 + PES_size] = buffer[i * 2 + 1 + PES_size];
                    buffer[i * 2 + 1 + PES_size] = tmp;
                }
            }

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
