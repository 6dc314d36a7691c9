/*
 * Holds the attributes of one stream entry in a play item's STN_table and writes them as a
 * size-prefixed StreamAttributes block. The stream_coding_type value decides which of the other
 * properties apply. The DynamicPropertyFilter attributes show only the matching group in the
 * property editor, and Mux writes only that same group. Mux reserves a one-byte size, writes the
 * coding type byte and then the group's fields, and finally has the writer fill in the size. Each
 * language code setter accepts only a 3-character string.
 */
using static Muxer.ClipInfo.StreamCodingInfo;
using Muxer.ObjectEditorAttributes;
using Muxer.Utils;
using System;
using System.ComponentModel;

namespace Muxer.Playlist
{
    [global::System.ComponentModel.TypeConverter(typeof(PropertySorter))]
    public class MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_attributes : FilterablePropertyBase
    {
        #region private
        /// <summary>
        /// Selects which attribute group Mux writes after it. A value that appears in none of Mux's
        /// groups produces a block holding only this byte.
        /// </summary>
        private StreamCodingType streamCodingType;
        private VideoFormat videoFormat;
        private FrameRate frameRate;
        /// <summary>
        /// Used only for coding type x24. Mux writes this field and hdr10PlusFlag as single bits,
        /// and dynamicRangeType and colorSpace as 4-bit fields. None of the four is range-checked
        /// here.
        /// </summary>
        private int criPresentFlag;
        private int dynamicRangeType;
        private int colorSpace;
        private int hdr10PlusFlag;
        private AudioPresentationType audioPresentationType;
        private SamplingFrequency samplingFrequency;
        /// <summary>
        /// Each code field is written by Mux only for its own coding type, so a code that was set
        /// stays in the object even when the current type does not use it.
        /// </summary>
        private string audioLanguageCode;
        private string pgLanguageCode;
        private string igLanguageCode;
        private CharacterCode characterCode;
        private string textSTLanguageCode;
        #endregion

        public MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_attributes()
        {
            // With these defaults a new object muxes as an x02 video stream, using the format and
            // frame rate set here, until stream_coding_type is changed.
            streamCodingType = StreamCodingType.x02;
            videoFormat = VideoFormat.vf480i;
            frameRate = FrameRate.fr23_97;
            audioPresentationType = AudioPresentationType.apt1;
            samplingFrequency = SamplingFrequency.sf1;
            // The language codes start empty even though their setters reject anything that is not
            // exactly 3 characters, so an untouched code is padded to 3 zero bytes when it is
            // muxed.
            audioLanguageCode = "";
            pgLanguageCode = "";
            igLanguageCode = "";
            characterCode = CharacterCode.cc01;
            textSTLanguageCode = "";
        }

        /// <summary>
        /// ビデオストリームやオーディオストリームなどのストリーム符号化種別
        /// </summary>
        [TypeConverter(typeof(EnumTypeConverter))]
        [PropertyOrder(10)]
        public StreamCodingType stream_coding_type
        {
            get { return streamCodingType; }
            set { streamCodingType = value; }
        }
        /// <summary>
        /// ビデオのフォーマット
        /// </summary>
        [TypeConverter(typeof(EnumTypeConverter))]
        [DynamicPropertyFilter("stream_coding_type", "0x02,0x1B,0xEA,0x20,0x24")]
        [PropertyOrder(20)]
        public VideoFormat video_format
        {
            get { return videoFormat; }
            set { videoFormat = value; }
        }
        /// <summary>
        /// ビデオのフレームレート
        /// </summary>
        [TypeConverter(typeof(EnumTypeConverter))]
        [DynamicPropertyFilter("stream_coding_type", "0x02,0x1B,0xEA,0x20,0x24")]
        [PropertyOrder(30)]
        public FrameRate frame_rate
        {
            get { return frameRate; }
            set { frameRate = value; }
        }
        /// <summary>
        /// CRI有効フラグ
        /// </summary>
        [DynamicPropertyFilter("stream_coding_type", "0x24")]
        [PropertyOrder(53)]
        public int cri_present_flag
        {
            get { return criPresentFlag; }
            set { criPresentFlag = value; }
        }
        /// <summary>
        /// ダイナミックレンジの種別
        /// </summary>
        [DynamicPropertyFilter("stream_coding_type", "0x24")]
        [PropertyOrder(55)]
        public int dynamic_range_type
        {
            get { return dynamicRangeType; }
            set { dynamicRangeType = value; }
        }
        /// <summary>
        /// 色空間
        /// </summary>
        [PropertyOrder(55)]
        [DynamicPropertyFilter("stream_coding_type", "0x24")]
        public int color_space
        {
            get { return colorSpace; }
            set { colorSpace = value; }
        }
        /// <summary>
        /// HDR10+のマスタリングアノテーションをSEIの中に含んでいるか？1bit
        /// </summary>
        [DynamicPropertyFilter("stream_coding_type", "0x24")]
        [PropertyOrder(56)]
        public int HDR10plus_flag
        {
            get { return hdr10PlusFlag; }
            set { hdr10PlusFlag = value; }
        }
        /// <summary>
        /// オーディオのフォーマット
        /// </summary>
        [PropertyOrder(60)]
        [TypeConverter(typeof(EnumTypeConverter))]
        [DynamicPropertyFilter("stream_coding_type", "0x80,0x81,0x82,0x83,0x84,0x85,0x86,0xA1,0xA2")]
        public AudioPresentationType audio_presentation_type
        {
            get { return audioPresentationType; }
            set { audioPresentationType = value; }
        }
        /// <summary>
        /// オーディオのサンプリングレート
        /// </summary>
        [TypeConverter(typeof(EnumTypeConverter))]
        [DynamicPropertyFilter("stream_coding_type", "0x80,0x81,0x82,0x83,0x84,0x85,0x86,0xA1,0xA2")]
        [PropertyOrder(70)]
        public SamplingFrequency sampling_frequency
        {
            get { return samplingFrequency; }
            set { samplingFrequency = value; }
        }
        /// <summary>
        /// オーディオストリームの言語コード
        /// </summary>
        [DynamicPropertyFilter("stream_coding_type", "0x80,0x81,0x82,0x83,0x84,0x85,0x86,0xA1,0xA2")]
        [PropertyOrder(80)]
        public string audio_language_code
        {
            get
            { return audioLanguageCode; }
            set
            {
                // Any other length throws before the field is assigned, so the previous code is
                // kept. A null value fails at the Length access instead of reaching this check.
                if (value.Length != 3)
                {
                    throw new ArgumentOutOfRangeException("audio_language_code", "3文字の長さが必要です");
                }
                audioLanguageCode = value;
            }
        }
        /// <summary>
        /// PGストリームの言語コード
        /// </summary>
        [DynamicPropertyFilter("stream_coding_type", "0x90")]
        [PropertyOrder(90)]
        public string PG_language_code
        {
            get
            { return pgLanguageCode; }
            set
            {
                // Same 3-character rule as the audio code. The rejected value leaves
                // pgLanguageCode unchanged.
                if (value.Length != 3)
                {
                    throw new ArgumentOutOfRangeException("PG_language_code", "3文字の長さが必要です");
                }
                pgLanguageCode = value;
            }
        }
        /// <summary>
        /// IGストリームの言語コード
        /// </summary>
        [DynamicPropertyFilter("stream_coding_type", "0x91")]
        [PropertyOrder(100)]
        public string IG_language_code
        {
            get
            { return igLanguageCode; }
            set
            {
                // Same 3-character rule as the other language codes. The rejected value leaves
                // igLanguageCode unchanged.
                if (value.Length != 3)
                {
                    throw new ArgumentOutOfRangeException("IG_language_code", "3文字の長さが必要です");
                }
                igLanguageCode = value;
            }
        }
        /// <summary>
        /// 文字コードの種別
        /// </summary>
        [DynamicPropertyFilter("stream_coding_type", "0x92")]
        [TypeConverter(typeof(EnumTypeConverter))]
        [PropertyOrder(110)]
        public CharacterCode character_code
        {
            get { return characterCode; }
            set { characterCode = value; }
        }
        /// <summary>
        /// textSTストリームの言語コード
        /// </summary>
        [PropertyOrder(120)]
        [DynamicPropertyFilter("stream_coding_type", "0x92")]
        public string textST_language_code
        {
            get
            { return textSTLanguageCode; }
            set
            {
                // Same 3-character rule. It is checked independently of character_code, which is
                // stored and written as a separate byte.
                if (value.Length != 3)
                {
                    throw new ArgumentOutOfRangeException("textST_language_code", "3文字の長さが必要です");
                }
                textSTLanguageCode = value;
            }
        }

        #region Other methods

        /// <summary>
        /// PlayItemのSTN_tableのStreamAttributesをmuxする
        /// </summary>
        /// <param name="bw"></param>
        public void Mux(MyBitWriter bw)
        {
            // Everything written between this call and WriteSize counts toward the one-byte size.
            // The coding type lists in the if statements below mirror the DynamicPropertyFilter
            // values on the properties. A type added to only one of them would either be editable
            // but never written, or written with its default values while hidden in the editor.
            bw.ReserveSize("StreamAttributes", (byte)1);
            //StreamCodingType
            bw.SetBits((int)stream_coding_type, 8);
            //--Video--//
            if (stream_coding_type == StreamCodingType.x02 ||
                stream_coding_type == StreamCodingType.x1B ||
                stream_coding_type == StreamCodingType.xEA ||
                stream_coding_type == StreamCodingType.x24 ||
                stream_coding_type == StreamCodingType.x20)
            {
                // Format and frame rate share one byte, 4 bits each, format first. Enum values
                // above 15 have no room in these fields.
                bw.SetBits((int)video_format, 4);
                bw.SetBits((int)frame_rate, 4);
                // Only x24 takes the extended branch. The other four video types go to the zero
                // fill below.
                if (stream_coding_type == StreamCodingType.x24)
                {
                    // The 8 bits of format and rate, plus these 4+4+1+1 bits and 14 zero bits,
                    // make 32 bits. Every video type therefore writes the same four bytes, x24
                    // through its fields and the others through the three zero bytes below.
                    bw.SetBits(dynamic_range_type, 4);
                    bw.SetBits(color_space, 4);
                    bw.SetBits(cri_present_flag, 1);
                    bw.SetBits(HDR10plus_flag, 1);
                    bw.SetBits(0, 14);
                }
                else
                {
                    // One byte of format and rate plus these three zero bytes gives non-x24 video
                    // the same 4-byte size as x24.
                    bw.FillByByte(value: 0, bytenum: 3);
                }
            }
            //--Audio--//
            if (stream_coding_type == StreamCodingType.x80 ||
                stream_coding_type == StreamCodingType.x81 ||
                stream_coding_type == StreamCodingType.x82 ||
                stream_coding_type == StreamCodingType.x83 ||
                stream_coding_type == StreamCodingType.x84 ||
                stream_coding_type == StreamCodingType.x85 ||
                stream_coding_type == StreamCodingType.x86 ||
                stream_coding_type == StreamCodingType.xA1 ||
                stream_coding_type == StreamCodingType.xA2)
            {
                // The audio attributes are one byte of presentation type and sampling frequency, 4
                // bits each, followed by the three-character language code.
                bw.SetBits((int)audio_presentation_type, 4);
                bw.SetBits((int)sampling_frequency, 4);
                bw.WriteASCIIString(audio_language_code.PadRight(3, '\0'));
            }
            //--PG--//
            if (stream_coding_type == StreamCodingType.x90)
            {
                bw.WriteASCIIString(PG_language_code.PadRight(3, '\0'));
                // PG and IG attributes carry only the three-character code, followed by this
                // single zero byte.
                bw.FillByByte(value: 0, bytenum: 1);
            }
            //--IG--//
            if (stream_coding_type == StreamCodingType.x91)
            {
                bw.WriteASCIIString(IG_language_code.PadRight(3, '\0'));
                // The IG layout matches PG exactly: the code, then one zero byte. textST below
                // writes its character code byte ahead of the code instead.
                bw.FillByByte(value: 0, bytenum: 1);
            }
            //--textSUBTITLE--//
            if (stream_coding_type == StreamCodingType.x92)
            {
                //character_code
                bw.SetBits((int)character_code, 8);
                //textST_language_code
                bw.WriteASCIIString(textST_language_code.PadRight(3, '\0'));
            }
            //StreamCodingAttrSize
            bw.WriteSize("StreamAttributes");
        }
        #endregion
    }
}
