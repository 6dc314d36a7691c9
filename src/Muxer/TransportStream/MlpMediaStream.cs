/*
 * Muxes an MLP audio stream whose items come from two sources. Items with stream_id 0 are read
 * from the base input stream, and all other items are read from a companion file opened in the
 * constructor. Each source keeps its own read position so that gaps can be skipped independently.
 * The stream id of the item last handled becomes the default priority. The reported input length
 * is the sum of both sources.
 */
using System;
using System.IO;
using Muxer.ClipInfo;
using Muxer.Playlist;
using Muxer.Project;

namespace Muxer.TransportStream
{
    public class MlpMediaStream : MediaStream
    {
        /// <summary>
        /// Companion file opened in the constructor and read through bs. Closing bs at the end item
        /// closes this stream too.
        /// </summary>
        private FileStream fs;
        /// <summary>
        /// Buffered reader over fs with a 64 KiB buffer. It serves every item whose stream_id is
        /// not 0.
        /// </summary>
        private BufferedStream bs;
        /// <summary>
        /// Reported by GetDefaultPriority. It starts at 1 and then takes the stream_id of each item
        /// passed to NextBuffer.
        /// </summary>
        private byte m_needStreamID = 1;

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
            return m_needStreamID;
        }

        public MlpMediaStream(UInt32 presentationStartTime, MediaStreamInfo mediaStreamInfo, bool isPrimary, ClipItem clipItem, byte streamNumber)
            : base(presentationStartTime, mediaStreamInfo, isPrimary, clipItem, streamNumber)
        {

            m_needStreamID = 1;

            // First tries the clip file name with its extension replaced by the value returned by
            // GXRNFAoi8iN(994).
            string fileName = Path.ChangeExtension(clipItem.file_name, btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(994));

            // If that file is missing, the companion is looked for in the clip's directory under a
            // name taken from MesReader. Opening it throws if that file is also absent.
            if (File.Exists(fileName) == false)
            {
                string directory = Path.GetDirectoryName(clipItem.file_name);

                fileName = directory +
                    Path.DirectorySeparatorChar.ToString() +
                    mediaStreamInfo.MesReader.GetValue(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(79984));
            }

            this.fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
            bs = new BufferedStream(fs, 65536);
        }


        /// <summary>
        /// Sums the lengths of the base input and the companion file, and returns -1 if either
        /// stream is null.
        /// </summary>
        public override long InFileLength
        {
            get
            {
                if (mms != null && bs != null)
                {
                    return mms.Length + bs.Length;
                }
                else
                {
                    return -1;
                }
            }
        }
        #endregion

        #region 実装
        #region 実装：オーバーライド
        protected override byte[] NextBuffer(out long PTS, out long frameSize, out long PES_data_size)
        {
            // Updated before the end check, so the end item also changes the reported priority.
            m_needStreamID = nextMomItem.stream_id;

            PTS = -1;
            frameSize = nextMomItem.size;
            long size = 0;
            PES_data_size = 0;

            // Both sources are closed here, since the end item comes after all reads from either
            // file.
            if (nextMomItem.IsLastLine)
            {
                LastPacket((uint)(nextMomItem.pts + PTS_DTS_offset));
                mms.Close();
                bs.Close();
                return null;
            }

            size = (long)nextMomItem.size;

            // PTS is always -1, so this stream never reports a PTS. The final PES_packet argument
            // is 0x76 for stream_id 1 and 0x72 otherwise.
            PTS = -1;
            PES_packet PES = new PES_packet(0xFD, (uint)(nextMomItem.pts + PTS_DTS_offset), 0, false, (int)size, nextMomItem.stream_id == 1 ? (byte)0x76 : (byte)0x72);

            byte[] buffer1 = PES.ToArray();
            int PES_size = buffer1.Length;
            PES_data_size = PES_size;
            byte[] buffer = new byte[PES_size + size];
            Array.Copy(buffer1, buffer, PES_size);

            // stream_id 0 reads from mms and tracks m_InFilePosition. Any other id reads from bs
            // and tracks m_InFilePosition1. Offsets are taken relative to the chosen source.
            if (nextMomItem.stream_id == 0)
            {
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
            }
            else
            {
                // Same gap skipping as above but on the companion file. For example,
                // m_InFilePosition1 at 500 and offset 520 discard 20 bytes before the payload.
                if (m_InFilePosition1 < nextMomItem.offset)
                {
                    int tmpsize = (int)(nextMomItem.offset - m_InFilePosition1);//データを読む
                    if (garbage_buffer.Length < tmpsize)
                    {
                        garbage_buffer = new byte[tmpsize];
                    }
                    bs.Read(garbage_buffer, 0, tmpsize);
                    m_InFilePosition1 = nextMomItem.offset;
                }
                m_InFilePosition1 += bs.Read(buffer, PES_size, (int)size);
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

        /// <summary>
        /// Read position in the companion file, kept separately from m_InFilePosition so that each
        /// source skips its own gaps.
        /// </summary>
        protected long m_InFilePosition1 = 0;

        #endregion
    }
}
