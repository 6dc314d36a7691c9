/*
 * Describes an AC-3 audio stream by reading header fields by name from the stream's MesReader.
 * GetHDMVDescriptors packs those fields into a registration descriptor followed by an AC-3 audio
 * descriptor, and GetRxMb reports a fixed value of 200.
 */
using Muxer.ClipInfo;
using static Muxer.ClipInfo.StreamCodingInfo;

namespace Muxer.TransportStream
{
    public class Ac3StreamInfo : AudioStreamInfo
    {
        public Ac3StreamInfo(MesReader mes, bool isPrimary)
            : base(mes, isPrimary)
        {
        }

        public byte FrameSizeCode
        {
            get
            {
                return this.MesReader.GetByte("frame_size_code");
            }
        }

        public byte AudioCodingMode
        {
            get
            {
                return this.MesReader.GetByte("audio_coding_mode");
            }
        }

        public byte BitStreamIdentification
        {
            get
            {
                return this.MesReader.GetByte("bsid");
            }
        }

        /// <summary>
        /// Optional field: when langcod is absent, or checking or reading it throws, the catch
        /// swallows the exception and 0 is returned instead.
        /// </summary>
        public byte LangCod
        {
            get
            {
                try
                {
                    if (this.MesReader.Exists("langcod"))
                    {
                        return this.MesReader.GetByte("langcod");
                    }
                }
                catch { }

                return 0;
            }
        }

        /// <summary>
        /// Same fallback as LangCod: 0 when bsmod is missing or cannot be read.
        /// </summary>
        public byte BSMode
        {
            get
            {
                try
                {
                    if (this.MesReader.Exists("bsmod"))
                    {
                        return this.MesReader.GetByte("bsmod");
                    }
                }
                catch { }

                return 0;
            }
        }

        protected override HDMV_descriptor[] GetHDMVDescriptors()
        {
            // The descriptor arguments go in positional order bsid, frame size code, bsmod, coding
            // mode, langcod, which differs from the order the properties are declared in.
            return new HDMV_descriptor[]
            {
                new AC_3_registration_descriptor(),
                new AC_3_audio_descriptor(
                    BitStreamIdentification,
                    FrameSizeCode,
                    BSMode,
                    AudioCodingMode,
                    LangCod
                )
            };
        }

        public override int GetRxMb()
        {
            return 200;
        }
    }
}
