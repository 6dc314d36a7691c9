/*
 * Describes the coding attributes of one stream as editable properties and serializes them in a
 * layout chosen by stream_coding_type. Mux writes the type as the first byte. One of five branches
 * (video, audio, presentation graphics, interactive graphics or text subtitle) then writes only
 * the properties tied to that type. Each branch ends with the nested ISRC record and four zero
 * bytes. The DynamicPropertyFilter lists on the properties name the same type values as the branch
 * conditions in Mux, so keep the two in step. The whole record sits between ReserveSize and
 * WriteSize under the key "StreamCodingInfo".
 */
using Muxer.ObjectEditorAttributes;
using Muxer.Utils;
using System;
using System.ComponentModel;

namespace Muxer.ClipInfo
{
    [TypeConverter(typeof(PropertySorter))]
    public class StreamCodingInfo : FilterablePropertyBase, IMuxer
    {
        /// <summary>
        /// The default x02 selects the video branch of Mux, so a fresh object writes video_format,
        /// frame_rate and aspect_ration.
        /// </summary>
        [TypeConverter(typeof(EnumTypeConverter))]
        [PropertyOrder(10)]
        public StreamCodingType stream_coding_type { get; set; } = StreamCodingType.x02;
        /// <summary>
        /// Written as 4 bits; every VideoFormat value, 1 to 8, fits in that width.
        /// </summary>
        [PropertyOrder(20)]
        [DynamicPropertyFilter(nameof(stream_coding_type), "0x02,0x1B,0xEA,0x24,0x20")]
        [TypeConverter(typeof(EnumTypeConverter))]
        public VideoFormat video_format { get; set; } = VideoFormat.vf480i;
        /// <summary>
        /// Written as 4 bits; FrameRate values run from 0 to 8, skipping 5, and all fit in 4 bits.
        /// </summary>
        [PropertyOrder(30)]
        [TypeConverter(typeof(EnumTypeConverter))]
        [DynamicPropertyFilter(nameof(stream_coding_type), "0x02,0x1B,0xEA,0x24,0x20")]
        public FrameRate frame_rate { get; set; } = FrameRate.fr23_97;
        /// <summary>
        /// Written as 4 bits, holding 2 or 3.
        /// </summary>
        [PropertyOrder(40)]
        [TypeConverter(typeof(EnumTypeConverter))]
        [DynamicPropertyFilter(nameof(stream_coding_type), "0x02,0x1B,0xEA,0x24,0x20")]
        public AspectRatio aspect_ration { get; set; } = AspectRatio.ar4_3;
        /// <summary>
        /// Written as a single bit, 1 for true and 0 for false.
        /// </summary>
        [PropertyOrder(50)]
        [DynamicPropertyFilter(nameof(stream_coding_type), "0x02,0x1B,0xEA,0x24,0x20")]
        public bool cc_flag { get; set; } = false;
        /// <summary>
        /// The four HDR-related ints are written into 1, 4, 4 and 1 bits, and only for type x24.
        /// Other video types write 17 zero bits in their place.
        /// </summary>
        [PropertyOrder(53)]
        [DynamicPropertyFilter(nameof(stream_coding_type), "0x24")]
        public int cri_present_flag { get; set; } = 0;
        [PropertyOrder(55)]
        [DynamicPropertyFilter(nameof(stream_coding_type), "0x24")]
        public int dynamic_range_type { get; set; } = 0;
        [PropertyOrder(55)]
        [DynamicPropertyFilter(nameof(stream_coding_type), "0x24")]
        public int color_space { get; set; } = 0;
        [PropertyOrder(55)]
        [DynamicPropertyFilter(nameof(stream_coding_type), "0x24")]
        public int HDR10plus_present_flag { get; set; } = 0;
        [PropertyOrder(58)]
        [DynamicPropertyFilter("number_of_offset_sequences", "0x20")]
        public int number_of_offset_sequences { get; set; } = 0;
        [PropertyOrder(60)]
        [TypeConverter(typeof(EnumTypeConverter))]
        [DynamicPropertyFilter(nameof(stream_coding_type), "0x80,0x81,0x82,0x83,0x84,0x85,0x86,0xA1,0xA2")]
        public AudioPresentationType audio_presentation_type { get; set; } = AudioPresentationType.apt1;
        [PropertyOrder(70)]
        [TypeConverter(typeof(EnumTypeConverter))]
        [DynamicPropertyFilter(nameof(stream_coding_type), "0x80,0x81,0x82,0x83,0x84,0x85,0x86,0xA1,0xA2")]
        public SamplingFrequency sampling_frequency { get; set; } = SamplingFrequency.sf1;
        /// <summary>
        /// Starts as three NUL characters so the setter's exactly-three-characters rule holds
        /// before anything is assigned. The PG, IG and text subtitle codes below follow the same
        /// pattern.
        /// </summary>
        string _audio_language_code = "\0\0\0";
        [PropertyOrder(80)]
        [DynamicPropertyFilter(nameof(stream_coding_type), "0x80,0x81,0x82,0x83,0x84,0x85,0x86,0xA1,0xA2")]
        public string audio_language_code { get => _audio_language_code; set { if (value.Length != 3) throw new ArgumentOutOfRangeException(nameof(audio_language_code), "language code should be 3 bytes long"); _audio_language_code = value; } }
        string _PG_language_code = "\0\0\0";
        [PropertyOrder(90)]
        [DynamicPropertyFilter(nameof(stream_coding_type), "0x90")]
        public string PG_language_code { get => _PG_language_code; set { if (value.Length != 3) throw new ArgumentOutOfRangeException(nameof(PG_language_code), "language code should be 3 bytes long"); _PG_language_code = value; } }
        string _IG_language_code = "\0\0\0";
        [PropertyOrder(100)]
        [DynamicPropertyFilter(nameof(stream_coding_type), "0x91")]
        public string IG_language_code { get => _IG_language_code; set { if (value.Length != 3) throw new ArgumentOutOfRangeException(nameof(IG_language_code), "language code should be 3 bytes long"); _IG_language_code = value; } }
        /// <summary>
        /// Written as a full byte ahead of textST_language_code; the listed values run from 1 to 7.
        /// </summary>
        [PropertyOrder(110)]
        [TypeConverter(typeof(EnumTypeConverter))]
        [DynamicPropertyFilter(nameof(stream_coding_type), "0x92")]
        public CharacterCode character_code { get; set; } = CharacterCode.cc01;
        string _textST_language_code = "\0\0\0";
        [PropertyOrder(120)]
        [DynamicPropertyFilter(nameof(stream_coding_type), "0x92")]
        public string textST_language_code { get => _textST_language_code; set { if (value.Length != 3) throw new ArgumentOutOfRangeException(nameof(textST_language_code), "language code should be 3 bytes long"); _textST_language_code = value; } }
        /// <summary>
        /// Written by every branch of Mux. An ISRC that is blank in any part comes out as twelve
        /// zero bytes.
        /// </summary>
        ISRC _isrc = new ISRC();
        [PropertyOrder(130)]
        public ISRC isrc { get => _isrc; set => _isrc = value; }

        /// <summary>
        /// For x02 the output is the type byte (1), then 4+4+4+2+1+17 = 32 bits (4 bytes), the ISRC
        /// (12) and the zero pad (4), 21 bytes in all. Counting each language code character as one
        /// byte, the audio (1+1+3+12+4), graphics (1+3+1+12+4) and text (1+1+3+12+4) branches also
        /// reach 21.
        /// </summary>
        public void Mux(MyBitWriter bw)
        {
            // Opens a size reservation keyed by the class name. WriteSize with the same key at the
            // end closes it, after whichever branch has written.
            bw.ReserveSize(nameof(StreamCodingInfo), 1);
            bw.SetBits((int)stream_coding_type, 8);

            // These are the same five values as in the video properties' DynamicPropertyFilter
            // lists.
            if (stream_coding_type == StreamCodingType.x02 || stream_coding_type == StreamCodingType.x1B || stream_coding_type == StreamCodingType.xEA || stream_coding_type == StreamCodingType.x24 || stream_coding_type == StreamCodingType.x20)
            {
                bw.SetBits((int)video_format, 4);
                bw.SetBits((int)frame_rate, 4);
                bw.SetBits((int)aspect_ration, 4);
                // These two zero bits and the 17 bits after cc_flag round the video attributes to
                // 4+4+4+2+1+17 = 32 bits. That puts the ISRC on a byte boundary.
                bw.SetBits(0, 2);
                bw.SetBits(cc_flag ? 1 : 0, 1);

                if (stream_coding_type == StreamCodingType.x24)
                {
                    // The HDR fields take 1+4+4+1+7 = 17 bits, the same width as the zero run in
                    // the else branch, so both video layouts have equal length.
                    bw.SetBits(cri_present_flag, 1);
                    bw.SetBits(dynamic_range_type, 4);
                    bw.SetBits(color_space, 4);
                    bw.SetBits(HDR10plus_present_flag, 1);
                    bw.SetBits(0, 7);
                }
                else
                {
                    bw.SetBits(0, 17);
                }

                isrc.Mux(bw);
                // Four zero bytes after the ISRC close every branch.
                bw.FillByByte(0, 4);
            }

            if (stream_coding_type == StreamCodingType.x80 || stream_coding_type == StreamCodingType.x81 || stream_coding_type == StreamCodingType.x82 || stream_coding_type == StreamCodingType.x83 || stream_coding_type == StreamCodingType.x84 || stream_coding_type == StreamCodingType.x85 || stream_coding_type == StreamCodingType.x86 || stream_coding_type == StreamCodingType.xA1 || stream_coding_type == StreamCodingType.xA2)
            {
                // The two 4-bit fields fill one byte; even the largest listed values, apt12 and
                // sf14, fit in 4 bits.
                bw.SetBits((int)audio_presentation_type, 4);
                bw.SetBits((int)sampling_frequency, 4);

                bw.WriteASCIIString(audio_language_code);
                isrc.Mux(bw);
                bw.FillByByte(0, 4);
            }

            if (stream_coding_type == StreamCodingType.x90)
            {
                // Graphics branches have no attribute bits, so one zero byte after the
                // three-character code takes their place and keeps the record at 21 bytes.
                bw.WriteASCIIString(PG_language_code);
                bw.FillByByte(0, 1);
                isrc.Mux(bw);
                bw.FillByByte(0, 4);
            }

            if (stream_coding_type == StreamCodingType.x91)
            {
                bw.WriteASCIIString(IG_language_code);
                bw.FillByByte(0, 1);
                isrc.Mux(bw);
                bw.FillByByte(0, 4);
            }

            if (stream_coding_type == StreamCodingType.x92)
            {
                // The character code takes a whole byte before the language code, where the
                // graphics branches put their zero byte after it.
                bw.SetBits((int)character_code, 8);
                bw.WriteASCIIString(textST_language_code);
                isrc.Mux(bw);
                bw.FillByByte(0, 4);
            }

            // Closes the reservation opened by ReserveSize, using the same key.
            bw.WriteSize(nameof(StreamCodingInfo));
        }

        /// <summary>
        /// Each numeric value is the byte Mux writes first, and also what the hex strings in the
        /// DynamicPropertyFilter attributes refer to.
        /// </summary>
        public enum StreamCodingType
        {
            [Description("0x02 (MPEG-2 video stream for Primary / Secondary video)")]
            x02 = 0x02,
            [Description("0x1B (MPEG-4 AVC video stream for Primary / Secondary video)")]
            x1B = 0x1B,
            [Description("0x20 (MPEG-4 MVC stereo video stream for Primary / Secondary video)")]
            x20 = 0x20,
            [Description("0x24 (HEVC video stream for Primary video / enhancement layer video stream of Dolby Vision)")]
            x24 = 0x24,
            /// <summary>
            /// x2B appears in none of the branch conditions of Mux, so for this value only the type
            /// byte is written.
            /// </summary>
            [Description("0x2B (MPEG-4 MVC dependent-view video stream, recorded in the clip info as 0x20)")]
            x2B = 0x2B,
            [Description("0xEA (SMPTE VC-1 video stream for Primary / Secondary video)")]
            xEA = 0xEA,
            [Description("0x80 (HDMV LPCM audio stream for Primary audio)")]
            x80 = 0x80,
            [Description("0x81 (Dolby Digital (AC-3) audio stream for Primary audio)")]
            x81 = 0x81,
            [Description("0x82 (DTS audio stream for Primary audio)")]
            x82 = 0x82,
            [Description("0x83 (Dolby Lossless audio stream for Primary audio)")]
            x83 = 0x83,
            [Description("0x84 (Dolby Digital Plus audio stream for Primary audio)")]
            x84 = 0x84,
            [Description("0x85 (DTS-HD audio stream except XLL for Primary audio)")]
            x85 = 0x85,
            [Description("0x86 (DTS-HD audio stream XLL for Primary audio)")]
            x86 = 0x86,
            [Description("0xA1 (Dolby Digital Plus audio stream for Secondary audio)")]
            xA1 = 0xA1,
            [Description("0xA2 (DTS-HD audio stream for Secondary audio stream)")]
            xA2 = 0xA2,
            [Description("0x90 (Presentation Graphics stream)")]
            x90 = 0x90,
            [Description("0x91 (Interactive Graphics stream)")]
            x91 = 0x91,
            [Description("0x92 (Text subtitle stream)")]
            x92 = 0x92
        }

        public enum VideoFormat
        {
            [Description("1 (480i)")]
            vf480i = 1,
            [Description("2 (576i)")]
            vf576i = 2,
            [Description("3 (480p)")]
            vf480p = 3,
            [Description("4 (1080i)")]
            vf1080i = 4,
            [Description("5 (720p)")]
            vf720p = 5,
            [Description("6 (1080p)")]
            vf1080p = 6,
            [Description("7 (576p)")]
            vf576p = 7,
            [Description("8 (2160p)")]
            vf2160p = 8
        }

        public enum FrameRate
        {
            [Description("Not set")]
            NotSet = 0,
            [Description("1 (24 000/1001 (23.976...) Hz)")]
            fr23_97 = 1,
            [Description("2 (24 Hz)")]
            fr24 = 2,
            [Description("3 (25 Hz)")]
            fr25 = 3,
            [Description("4 (30 000/1001 (29.97...) Hz)")]
            fr29_97 = 4,
            [Description("6 (50 Hz)")]
            fr50 = 6,
            [Description("7 (60 000/1001 (59.94...) Hz)")]
            fr59_94 = 7,
            [Description("8 (60 Hz)")]
            fr60 = 8
        }

        public enum AspectRatio
        {
            [Description("2 (4:3 display aspect ratio)")]
            ar4_3 = 2,
            [Description("3 (16:9 display aspect ratio)")]
            ar16_9 = 3
        }

        public enum AudioPresentationType
        {
            [Description("1 (mono)")]
            apt1 = 1,
            [Description("3 (stereo)")]
            apt3 = 3,
            [Description("6 (multi-chanel)")]
            apt6 = 6,
            [Description("12 (stereo or multi-chanel)")]
            apt12 = 12
        }

        public enum SamplingFrequency
        {
            [Description("1 (48 kH)")]
            sf1 = 1,
            [Description("4 (96 kH)")]
            sf4 = 4,
            [Description("5 (192 kH)")]
            sf5 = 5,
            [Description("12 (48/96 and 192 kH)")]
            sf12 = 12,
            [Description("14 (48 and 96 kH)")]
            sf14 = 14
        }

        public enum CharacterCode
        {
            [Description("0x01 (Unicode 2.0 ISO 10646-1 UTF8)")]
            cc01 = 1,
            [Description("0x02 (Unicode 2.0 ISO 10646-1 UTF16 Big Endian)")]
            cc02 = 2,
            [Description("0x03 (Shift JIS Japanese)")]
            cc03 = 3,
            [Description("0x04 (KSC 5601-1987 Korean)")]
            cc04 = 4,
            [Description("0x05 (GB18030-2000 Chinese)")]
            cc05 = 5,
            [Description("0x06 (GB2312 Chinese)")]
            cc06 = 6,
            [Description("0x07 (BIG5 Chinese)")]
            cc07 = 7
        }
    }
}
