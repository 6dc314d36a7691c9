/*
 * Describes an LPCM audio stream and rearranges its sample bytes for muxing. Sample size,
 * sampling-frequency code, channel assignment and channel count come from fixed MES offsets, and
 * an odd channel count is rounded up to even. The constructor builds a byte map once: it reverses
 * the byte order of every sample and, for channel assignments 9 to 11, moves one channel to the
 * end of the frame. ScrambleBuffer then applies that map frame by frame. Header builds the 32-bit
 * LPCM frame header from the same properties, and GetHDMVDescriptors builds the matching
 * registration descriptor.
 */
using System;
using System.IO;
using Muxer.Playlist;
using Muxer.Utils;

namespace Muxer.TransportStream
{
    public class WavStreamInfo: AudioStreamInfo
    {
        /// <summary>
        /// One source byte index for each mapped output byte of a frame, built by
        /// InitTransformTable.
        /// </summary>
        private int[] _TransformationTable;
        /// <summary>
        /// Input frame size: the real channel count times the sample size.
        /// </summary>
        private int _BytesToTransform;
        /// <summary>
        /// Output frame size: the even-rounded channel count times the sample size, one sample
        /// larger than the input frame when the raw count is odd.
        /// </summary>
        private int _TotalBytesPerFrame;
        /// <summary>
        /// Output array reused between ScrambleBuffer calls and reallocated only when the needed
        /// length changes.
        /// </summary>
        private byte[] _Buffer;
        private byte _BytesPerSample;
        private byte _NumberOfChannels;
        private bool _XChanelPresent;

        /// <summary>
        /// InitTransformTable overwrites both sizes set here with values derived from the MES data.
        /// </summary>
        public WavStreamInfo(MesReader mes, bool isPrimary)
            : base(mes, isPrimary)
        {
            _BytesToTransform = 1;
            _TotalBytesPerFrame = 1;
            _Buffer = new byte[0];

            InitTransformTable();
        }

        public byte BitsPerSample
        {
            get
            {
                return MesReader.GetByte(80424);
            }
        }
        /// <summary>
        /// 20-bit samples take 3 bytes, as 24-bit ones do; any depth other than 16 gives 3.
        /// </summary>
        public byte SampleSizeInBytes
        {
            get
            {
                return (byte)(BitsPerSample == 16 ? 2 : 3);
            }
        }

        /// <summary>
        /// Exactly one LPCM registration descriptor. The depth code is 1, 2 or 3 for 16, 20 or 24
        /// bits, and 0 for any other depth.
        /// </summary>
        protected override HDMV_descriptor[] GetHDMVDescriptors()
        {
            HDMV_descriptor[] res = new HDMV_descriptor[1];

            byte bitsPerSamples = 0;
            switch (BitsPerSample)
            {
                case 16: bitsPerSamples = 1; break;
                case 20: bitsPerSamples = 2; break;
                case 24: bitsPerSamples = 3; break;
            }

            res[0] = new HDMV_LPCM_registration_descriptor((byte)AudioPresentationType, (byte)SamplingFrequency, bitsPerSamples);

            return res;
        }

        public byte SampleFrequency
        {
            get
            {
                return MesReader.GetByte(926);
            }
        }

        public byte ChannelAssign
        {
            get
            {
                return MesReader.GetByte(65232);
            }
        }

        /// <summary>
        /// Odd raw counts are padded up by one, so 5 becomes 6 and 3 becomes 4.
        /// </summary>
        public byte NumberOfChannels
        {
            get
            {
                var nof = MesReader.GetByte(80454);
                if (nof % 2 == 1)
                    nof += 1;
                return nof;
            }
        }

        /// <summary>
        /// Reads the same byte as NumberOfChannels, so it is true exactly when that property padded
        /// the count.
        /// </summary>
        public bool XChanelPresent
        {
            get
            {
                return (MesReader.GetByte(80454) % 2 == 1);
            }
        }

        /// <summary>
        /// Each length entry equals NumberOfChannels times SampleSizeInBytes times 240, 480 or 960
        /// for frequency code 1, 4 or 5; 6 channels of 24-bit at code 1 give 6 × 3 × 240 = 4320.
        /// Unlisted combinations, such as 8 channels at code 5 or an unknown code, leave the length
        /// at 0. The fields are written in order: 16-bit length, 4-bit assignment, 4-bit frequency
        /// code, 2-bit depth code and 6 zero bits.
        /// </summary>
        public byte[] Header
        {
            get
            {
                ushort lpcm_length = 0;

                var fs = SampleFrequency;
                switch (fs)
                {
                    case 1: // 48кГц
                        switch (BitsPerSample)
                        {
                            case 16:
                                switch (NumberOfChannels)
                                {
                                    case 2: lpcm_length = 0x03C0; break; // 960
                                    case 4: lpcm_length = 0x0780; break; // 1920 
                                    case 6: lpcm_length = 0x0B40; break; // 2880
                                    case 8: lpcm_length = 0x0F00; break; // 3840
                                }
                                break;
                            case 20:
                            case 24:
                                switch (NumberOfChannels)
                                {
                                    case 2: lpcm_length = 0x05A0; break; // 1440
                                    case 4: lpcm_length = 0x0B40; break; // 2880
                                    case 6: lpcm_length = 0x10E0; break; // 4320
                                    case 8: lpcm_length = 0x1680; break; // 5760
                                }
                                break;
                        }
                        break;
                    case 4: // 96кГц
                        switch (BitsPerSample)
                        {
                            case 16:
                                switch (NumberOfChannels)
                                {
                                    case 2: lpcm_length = 0x0780; break; // 1920
                                    case 4: lpcm_length = 0x0F00; break; // 3840
                                    case 6: lpcm_length = 0x1680; break; // 5760
                                    case 8: lpcm_length = 0x1E00; break; // 7680
                                }
                                break;
                            case 20:
                            case 24:
                                switch (NumberOfChannels)
                                {
                                    case 2: lpcm_length = 0x0B40; break; // 2880
                                    case 4: lpcm_length = 0x1680; break; // 5760
                                    case 6: lpcm_length = 0x21C0; break; // 8640
                                    case 8: lpcm_length = 0x2D00; break; // 11520
                                }
                                break;
                        }
                        break;
                    case 5: // 192 кГц
                        switch (BitsPerSample)
                        {
                            case 16:
                                switch (NumberOfChannels)
                                {
                                    case 2: lpcm_length = 0x0F00; break; // 3840
                                    case 4: lpcm_length = 0x1E00; break; // 7680
                                    case 6: lpcm_length = 0x2D00; break; // 11520
                                }
                                break;
                            case 20:
                            case 24:
                                switch (NumberOfChannels)
                                {
                                    case 2: lpcm_length = 0x1680; break; // 5760
                                    case 4: lpcm_length = 0x2D00; break; // 11520
                                    case 6: lpcm_length = 0x4380; break; // 17280
                                }
                                break;
                        }
                        break;
                }

                byte bitsPerSamples = 0;
                switch (BitsPerSample)
                {
                        case 16: bitsPerSamples = 1; break;
                        case 20: bitsPerSamples = 2; break;
                        case 24: bitsPerSamples = 3; break;
                }

                var bw = new MyBitWriter();

                bw.SetBits(lpcm_length, 16);
                bw.SetBits(ChannelAssign, 4);   //  0
                bw.SetBits(fs, 4);              //  6
                bw.SetBits(bitsPerSamples, 2);  // 12
                bw.SetBits(0, 6);               // 14

                return bw.GetBuffer();
            }
        }

        /// <summary>
        /// Starts from an identity buffer 0..n-1. Each channel's sample bytes are read, reversed
        /// and written in order, except that for assignment 9, 10 or 11 the channel at index 3, 4
        /// or 3 is held back and appended last. With 5 raw channels, 16-bit samples and assignment
        /// 9, the input frame is 10 bytes, the output 12, and the table is 1,0,3,2,5,4,9,8,7,6.
        /// </summary>
        private void InitTransformTable()
        {
            _BytesPerSample = SampleSizeInBytes;
            _NumberOfChannels = NumberOfChannels;
            _XChanelPresent = XChanelPresent;
            _TotalBytesPerFrame = _BytesPerSample * _NumberOfChannels;

            // From here on _NumberOfChannels is the real count, so the padding channel gets no
            // table entries.
            if (_XChanelPresent)
                _NumberOfChannels -= 1;

            _BytesToTransform = _BytesPerSample * _NumberOfChannels;

            byte[] buffer = new byte[_NumberOfChannels * _BytesPerSample];
            for (int i = 0; i < buffer.Length; i++)
                buffer[i] = (byte)i;

            MemoryStream ms = new MemoryStream(buffer);
            MemoryStream mss = new MemoryStream();
            byte[] tmp = new byte[(int)_BytesPerSample];
            byte[] XTrack = new byte[(int)_BytesPerSample];

            for (int i = 0; i < _NumberOfChannels; i++)
            {
                if ( ((ChannelAssign == 9) && (i == 3)) ||
                    ((ChannelAssign == 10) && (i == 4)) ||
                    ((ChannelAssign == 11) && (i == 3)) )
                {
                    // exclude X track from mux stream
                    ms.Read(XTrack, 0, (int)_BytesPerSample);

                    // X track reverser

                    Array.Reverse(XTrack);

                }
                else
                {
                    ms.Read(tmp, 0, (int)_BytesPerSample);

                    Array.Reverse(tmp);

                    mss.Write(tmp, 0, (int)_BytesPerSample);
                }
            }

            // The held-back channel goes after all the others; the copy below keeps only as many
            // entries as the input frame has bytes.
            if ((ChannelAssign == 9) || (ChannelAssign == 10) || (ChannelAssign == 11))
                mss.Write(XTrack, 0, (int)_BytesPerSample);

            var transTabel = mss.ToArray();

            _TransformationTable = new int[transTabel.Length];
            for (int i = 0; i < buffer.Length; i++)
                _TransformationTable[i] = transTabel[i];
        }

        /// <summary>
        /// Maps whole input frames of _BytesToTransform bytes into output frames of
        /// _TotalBytesPerFrame bytes, so the input must hold at least one whole frame. Output bytes
        /// past the table length in each frame are not written here. The return value is the shared
        /// _Buffer, which the next call overwrites.
        /// </summary>
        public byte[] ScrambleBuffer(byte[] buffer)
        {
            // Scales the length by output over input frame size: with the 10-to-12 layout, 20
            // input bytes give 20 × 12 / 10 = 24 output bytes, filled in two passes.
            var destLength = (buffer.Length * _TotalBytesPerFrame) / _BytesToTransform;
            if (_Buffer.Length != destLength)
                _Buffer = new byte[destLength];

            int i = 0, j = 0;
            do
            {
                for (int k = 0; k < _TransformationTable.Length; k++)
                    _Buffer[j + k] = buffer[i + _TransformationTable[k]];

                i += _BytesToTransform;
                j += _TotalBytesPerFrame;

            } while (j < destLength);

            return _Buffer;
        }
        /// <summary>
        /// Any frequency code other than 1, 4 or 5 falls back to the AudioStreamInfo value.
        /// </summary>
        public override int GetRxMb()
        {
            switch(SampleFrequency)
            {
                case 0x01: return 2000;
                case 0x04: return 2000;
                case 0x05: return 3000;
                default:
                    return base.GetRxMb();
            }
        }
    }
}
