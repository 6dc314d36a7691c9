/*
 * Base for audio stream descriptions: presentation type and sampling frequency are read from
 * MesReader on every access. The same two values plus the coding type feed both the clip-info
 * stream entry and the playlist stream attributes. Each builder has an overload that takes a
 * language code, calls the single-argument builder first and then sets the audio language code on
 * its result.
 */
using Muxer.ClipInfo;
using static Muxer.ClipInfo.StreamCodingInfo;
using Muxer.Playlist;

namespace Muxer.TransportStream
{
    public abstract class AudioStreamInfo : MediaStreamInfo
    {
        public override bool IsAudio()
        {
            return true;
        }

        public AudioStreamInfo(MesReader mes, bool isPrimary)
            : base(mes, isPrimary)
        {
        }

        /// <summary>
        /// The integer is cast straight to the enum with no range check, so a value with no named
        /// member still comes back as that number.
        /// </summary>
        protected AudioPresentationType GetAudioPresentationType()
        {
            return (AudioPresentationType)this.MesReader.GetInt("audio_presentation_type");
        }

        public AudioPresentationType AudioPresentationType
        {
            get
            {
                return this.GetAudioPresentationType();
            }
        }

        protected SamplingFrequency GetSamplingFrequency()
        {
            return (SamplingFrequency)this.MesReader.GetInt("sampling_frequency");
        }

        public SamplingFrequency SamplingFrequency
        {
            get
            {
                return this.GetSamplingFrequency();
            }
        }

        public override streams_in_ps GetClipInfo_streams_in_ps(ushort PID)
        {
            // The nested initializer without new sets members on the stream_coding_info object
            // that streams_in_ps already holds instead of assigning a fresh one.
            return new streams_in_ps()
            {
                stream_PID = PID,
                stream_coding_info =
                {
                    stream_coding_type = this.StreamCodingType,
                    audio_presentation_type = this.AudioPresentationType,
                    sampling_frequency = this.SamplingFrequency
                }
            };
        }

        public streams_in_ps GetClipInfo_streams_in_ps(ushort PID, string language_code)
        {
            // Because the one-argument builder is virtual, a subclass override is what runs here
            // before the language code is added.
            var value = GetClipInfo_streams_in_ps(PID);
            value.stream_coding_info.audio_language_code = language_code;
            return value;
        }

        public override MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_attributes GetPlayListStreamAttributes()
        {
            return new MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_attributes()
            {
                stream_coding_type = this.StreamCodingType,
                audio_presentation_type = this.AudioPresentationType,
                sampling_frequency = this.SamplingFrequency
            };
        }

        public MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_attributes GetPlayListStreamAttributes(string language_code)
        {
            var value = GetPlayListStreamAttributes();
            value.audio_language_code = language_code;
            return value;
        }
    }
}
