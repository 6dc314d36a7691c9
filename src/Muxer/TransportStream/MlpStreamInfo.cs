/*
 * Describes an MLP audio stream using the same field reads and the same AC-3 registration and
 * audio descriptors as the AC-3 class, differing only in reporting a fixed GetRxMb value of 4800.
 */
using Muxer.ClipInfo;
using static Muxer.ClipInfo.StreamCodingInfo;

namespace Muxer.TransportStream
{
    public class MlpStreamInfo : AudioStreamInfo
    {
        public MlpStreamInfo(MesReader mes, bool isPrimary)
            : base(mes, isPrimary)
        {
        }

        public byte FrameSizeCode
        {
            get
            {
                // Required fields are read directly with no fallback, unlike langcod and bsmod
                // below.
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
        /// Returns 0 when langcod is missing or when checking or reading it throws.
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
        /// Same 0 fallback as LangCod, here for bsmod.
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
            // A fresh array is built on each call from values read at that moment.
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

        /// <summary>
        /// Fixed 4800, same as the primary E-AC-3 class.
        /// </summary>
        public override int GetRxMb()
        {
            return 4800;
        }
    }
}
