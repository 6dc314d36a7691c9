/*
 * Describes a secondary E-AC-3 audio stream, building the AC-3 registration and audio descriptors
 * from header fields read by name, and reports a fixed GetRxMb value of 200.
 */
using Muxer.ClipInfo;
using static Muxer.ClipInfo.StreamCodingInfo;

namespace Muxer.TransportStream
{
    public class Ec3SecondaryStreamInfo : AudioStreamInfo
    {
        public Ec3SecondaryStreamInfo(MesReader mes, bool isPrimary)
            : base(mes, isPrimary)
        {
        }

        public byte FrameSizeCode
        {
            get
            {
                // The int-to-byte cast keeps only the low eight bits in the default unchecked
                // context.
                return (byte)this.MesReader.GetInt("frame_size_code");
            }
        }

        public byte AudioCodingMode
        {
            get
            {
                // Unlike the primary E-AC-3 class, coding mode and bsid are always read directly,
                // with no substream check and no exception handling.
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
        /// langcod and bsmod are optional: absence or any exception while reading yields 0.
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
            // Arguments go in positional order: bsid, frame size code, bsmod, coding mode,
            // langcod.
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
