/*
 * Describes a primary E-AC-3 audio stream with the same AC-3 registration and audio descriptors as
 * AC-3, but for one kind of substream the coding mode and bit stream identification come from
 * other fields. GetRxMb reports a fixed 4800.
 */
using Muxer.ClipInfo;
using static Muxer.ClipInfo.StreamCodingInfo;

namespace Muxer.TransportStream
{
    public class Ec3PrimaryStreamInfo : AudioStreamInfo
    {
        public Ec3PrimaryStreamInfo(MesReader mes, bool isPrimary)
            : base(mes, isPrimary)
        {
        }

        public byte FrameSizeCode
        {
            get
            {
                // Read as an int and cast to byte; in the default unchecked context only the low
                // eight bits survive, so 300 would become 44.
                return (byte)this.MesReader.GetInt("frame_size_code");
            }
        }

        public byte AudioCodingMode
        {
            get
            {
                try
                {
                    // Only when substreamid reads as 2 and stream_type's text is exactly "0D80" is
                    // chan_mode used; any exception from these reads is swallowed and the standard
                    // audio_coding_mode read below runs instead.
                    if (
                        this.MesReader.GetByte("substreamid") == 2 &&
                        this.MesReader.GetValue("stream_type") == "0D80"
                    )
                    {
                        return this.MesReader.GetByte("chan_mode");
                    }
                }
                catch { }

                return this.MesReader.GetByte("audio_coding_mode");
            }
        }

        public byte BitStreamIdentification
        {
            get
            {
                try
                {
                    // Same substream test as AudioCodingMode, here picking bo_four_active_chanmap
                    // over bsid; the two properties decide independently, each rereading both
                    // fields.
                    if (
                        this.MesReader.GetByte("substreamid") == 2 &&
                        this.MesReader.GetValue("stream_type") == "0D80"
                    )
                    {
                        return this.MesReader.GetByte("bo_four_active_chanmap");
                    }
                }
                catch { }

                return this.MesReader.GetByte("bsid");
            }
        }

        /// <summary>
        /// Optional: 0 when langcod is absent or reading it throws.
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
            return 4800;
        }
    }
}
