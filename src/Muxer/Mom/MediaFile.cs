/*
 * Base class for media inputs: it holds the file name and a progress callback, and declares
 * MaxProgress and CreateMaps for each format. Its static helpers write stream descriptors as
 * name=value lines to a TextWriter. WriteVideoMes and WriteAudioMes each end with WriteMesKind,
 * and WriteLpcmMes builds on WriteAudioMes. WriteAc3Mes and Ac3PresentationType supply the AC-3
 * values. VideoFormatText, FrameRateText and AspectRatioText turn codes into display text and fall
 * back to the number.
 */
using System.Runtime.CompilerServices;
using btFy13pd5uf4WC4h18;

namespace Muxer.Mom
{
        public abstract class MediaFile
        {
                /// <summary>
                /// Set by the constructor. The static helpers below cannot read it.
                /// </summary>
                protected string FileName;

                [MethodImpl(MethodImplOptions.NoInlining)]
                public MediaFile(string FileName)
                {
                        this.FileName = FileName;
                }

                /// <summary>
                /// abort is an out parameter, so every handler assigned to progress must set it.
                /// </summary>
                public delegate void OnProgressDelegate(int value, out bool abort, ErrorWarningList ewl);

                /// <summary>
                /// A public field that stays null until a caller assigns a handler.
                /// </summary>
                public OnProgressDelegate progress;

                public abstract int MaxProgress();

                public abstract void CreateMaps(Options options, bool UseMESManager, string MESManagerDir);

                /// <summary>
                /// Writes, as name=value lines, what the muxer and the project read from a video MES
                /// (MediaStreamInfo, MediaStreamToSourcePacketsConverter, Times). The codes are the
                /// disc's: coding type 0x02, 0x1B, 0x20, 0x24 or 0xEA, video_format 1..8, frame_rate
                /// 1..8, aspect ratio 2 (4:3) or 3 (16:9); H.REAL_MUX_SIZE counts the GOPs of the MOM.
                /// </summary>
                protected static void WriteVideoMes(System.IO.TextWriter mes, int codingType, int videoFormat, int frameRate, int aspectRatio, bool progressive, long gops, long frames, int maxFieldsInGop, int profile, int level, int constraintFlags, long maxBitRate)
                {
                        // Values are written as passed; only Max_Frames_per_GOP and the width and
                        // height lookup derive anything. codingType and frameRate each appear
                        // under four keys, and level under three.
                        mes.WriteLine("H.STREAM_TYPE=" + codingType);
                        mes.WriteLine("stream_coding_type=" + codingType);
                        mes.WriteLine("H.VIDEO_FORMAT=" + videoFormat);
                        mes.WriteLine("H.FRAME_RATE=" + frameRate);
                        mes.WriteLine("14HCD0006=" + frameRate);
                        mes.WriteLine("H.ASPECT_RATIO=" + aspectRatio);
                        mes.WriteLine("H.REAL_MUX_SIZE=" + gops);
                        mes.WriteLine("12VPN0050=" + frames);
                        mes.WriteLine("MAX.PROFILE=" + profile);
                        mes.WriteLine("MAX.LEVEL=" + level);
                        // Bit 3 of constraintFlags goes to constraint_set0 and bit 0 to
                        // constraint_set3, so 0b1010 writes 1, 0, 1, 0. Higher bits are ignored.
                        for (int i = 0; i < 4; i++)
                                mes.WriteLine("MAX.constraint_set" + i + "_flag=" + ((constraintFlags >> (3 - i)) & 1));
                        mes.WriteLine("MAX.NumOfFieldsInGop=" + maxFieldsInGop);
                        mes.WriteLine("AVCCodecInfo.PresentationTypeCode=" + codingType);
                        mes.WriteLine("AVCCodecInfo.ProfileLevel=" + level);
                        mes.WriteLine("AVCCodecInfo.Level=" + level);
                        mes.WriteLine("AVCCodecInfo.ResolutionCode=" + videoFormat);
                        mes.WriteLine("AVCCodecInfo.FrameRateCode=" + frameRate);
                        mes.WriteLine("AVCCodecInfo.ARCode=" + aspectRatio);
                        mes.WriteLine("AVCCodecInfo.ProgressiveFlag=" + (progressive ? 1 : 0));
                        mes.WriteLine("AVCCodecInfo.BitRateMax=" + maxBitRate);
                        // The picture size of the video_format code (1 480i, 2 576i, 3 480p, 4 1080i, 5 720p, 6 1080p, 7 576p, 8 2160p).
                        int format = videoFormat >= 1 && videoFormat <= 8 ? videoFormat : 0;
                        // Two parallel tables are indexed by the same code; for example, code 5
                        // gives 1280 by 720.
                        int width = new[] { 0, 720, 720, 720, 1920, 1280, 1920, 720, 3840 }[format], height = new[] { 0, 480, 576, 480, 1080, 720, 1080, 576, 2160 }[format];
                        mes.WriteLine("Width=" + width);
                        mes.WriteLine("Height=" + height);
                        // What BDConstraints and BDUHDConstraints check (Format_Status 1: the stream was read whole).
                        mes.WriteLine("Container_Format_Id=" + codingType);
                        mes.WriteLine("Format_Status=1");
                        mes.WriteLine("Frame_Rate_Id=" + frameRate);
                        // Integer division, so 49 fields give 24 frames.
                        mes.WriteLine("Max_Frames_per_GOP=" + maxFieldsInGop / 2);
                        mes.WriteLine("Scanning_Indication_Id=" + (progressive ? 1 : 0));
                        mes.WriteLine("Horizontal_Size=" + width);
                        mes.WriteLine("Vertical_Size=" + height);
                        mes.WriteLine("Peak_Bit_Rate_Kbps=" + maxBitRate);
                        // A video descriptor is always marked as both primary and secondary.
                        WriteMesKind(mes, 1, true, true);
                }

                /// <summary>The MES version, the stream kind (MesTypesEnum: 1 video, 2 audio) and the
                /// ON/OFF flags that ClipItem checks against a primary or secondary item.</summary>
                private static void WriteMesKind(System.IO.TextWriter mes, int type, bool primary, bool secondary)
                {
                        // Every descriptor written here starts its kind block with version 200,
                        // then the type and the two flags.
                        mes.WriteLine("version=200");
                        mes.WriteLine("type=" + type);
                        mes.WriteLine("primary=" + (primary ? "ON" : "OFF"));
                        mes.WriteLine("secondary=" + (secondary ? "ON" : "OFF"));
                }

                /// <summary>
                /// The audio counterpart of WriteVideoMes: coding type 0x80..0x86, 0xA1 or 0xA2,
                /// audio_presentation_type 1, 3 or 6, sampling_frequency 1 (48 kHz), 4 (96 kHz) or 5
                /// (192 kHz); H.REAL_MUX_SIZE counts the frames of the MOM, 13HIM0010 is the duration.
                /// </summary>
                protected static void WriteAudioMes(System.IO.TextWriter mes, int codingType, int presentationType, int samplingFrequency, long frames, System.TimeSpan duration, long bitRate)
                {
                        // Only the duration is converted, by TimeSpanConverter.ToString. The other
                        // values go out as passed.
                        mes.WriteLine("H.STREAM_TYPE=" + codingType);
                        mes.WriteLine("stream_coding_type=" + codingType);
                        mes.WriteLine("audio_presentation_type=" + presentationType);
                        mes.WriteLine("sampling_frequency=" + samplingFrequency);
                        mes.WriteLine("H.REAL_MUX_SIZE=" + frames);
                        mes.WriteLine("13HIM0010=" + Muxer.Utils.TimeSpanConverter.ToString(duration));
                        mes.WriteLine("FormatIdentifier=2");
                        mes.WriteLine("AVCCodecInfo.PresentationTypeCode=" + codingType);
                        mes.WriteLine("TSInfo.PMT_ES_BitRate=" + bitRate);
                        // Exactly one flag is ON. Coding types below 0xA1, such as 0x83, are
                        // primary only, and 0xA1 and above are secondary only.
                        WriteMesKind(mes, 2, codingType < 0xA1, codingType >= 0xA1);
                }

                /// <summary>The audio descriptor of an LPCM stream (WAV, W64), with the LPCM fields WavStreamInfo reads under hidden-string names.</summary>
                protected static void WriteLpcmMes(System.IO.TextWriter mes, uint sampleRate, int bitsPerSample, int channels, byte channelAssign, long frames, System.TimeSpan duration)
                {
                        // 96000 and 192000 get their own codes. Every other rate, including 44100,
                        // is written as 1.
                        int samplingFrequency = sampleRate == 96000 ? 4 : sampleRate == 192000 ? 5 : 1;
                        // Channel counts other than 1 and 2, including 0, map to presentation type
                        // 6. The bit rate is computed as a long because sampleRate is cast first;
                        // 48000 Hz, 24 bits and 2 channels give 2304000.
                        WriteAudioMes(mes, 0x80, channels == 1 ? 1 : channels == 2 ? 3 : 6, samplingFrequency, frames, duration, (long)sampleRate * bitsPerSample * channels);
                        // The last four lines take their keys from kgbOBx7BanbFa22Hp9.GXRNFAoi8iN.
                        // They carry the sample size, the sampling code computed above,
                        // channelAssign and the channel count, in that order.
                        mes.WriteLine(kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(80424) + "=" + bitsPerSample);
                        mes.WriteLine(kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(926) + "=" + samplingFrequency);
                        mes.WriteLine(kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(65232) + "=" + channelAssign);
                        mes.WriteLine(kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(80454) + "=" + channels);
                }

                /// <summary>The AC-3 fields of the audio descriptor (Ac3StreamInfo, Ec3*StreamInfo, MlpStreamInfo).</summary>
                protected static void WriteAc3Mes(System.IO.TextWriter mes, int frameSizeCode, int audioCodingMode, int bsid, int bsmod, int langCodePresent, int langcod)
                {
                        mes.WriteLine("frame_size_code=" + frameSizeCode);
                        mes.WriteLine("audio_coding_mode=" + audioCodingMode);
                        mes.WriteLine("bsid=" + bsid);
                        mes.WriteLine("bsmod=" + bsmod);
                        // langcod is written only when langCodePresent is non-zero. The four lines
                        // before it are always written.
                        if (langCodePresent != 0)
                                mes.WriteLine("langcod=" + langcod);
                }

                /// <summary>Disc presentation type of an AC-3 audio coding mode: 1 mono, 3 stereo (or dual mono), 6 multi-channel.</summary>
                protected static int Ac3PresentationType(int acmod)
                {
                        // Only 0, 1 and 2 map to something other than 6. acmod 3 through 7, and
                        // any value outside 0 to 7, give 6.
                        return acmod == 1 ? 1 : (acmod == 0 || acmod == 2) ? 3 : 6;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                public static string VideoFormatText(int value)
                {
                        // Codes 1 to 8 return the value of kgbOBx7BanbFa22Hp9.GXRNFAoi8iN for a
                        // constant. Any other code, such as 0 or 9, comes back as its decimal
                        // digits.
                        switch (value)
                        {
                                case 1: return kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(89426);
                                case 2: return kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(89446);
                                case 3: return kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(89466);
                                case 4: return kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(89486);
                                case 5: return kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(89508);
                                case 6: return kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(89528);
                                case 7: return kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(89550);
                                case 8: return kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(89570);
                        }
                        return value.ToString();
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                public static string FrameRateText(int value)
                {
                        // Code 5 has no case, so it returns "5", the same as any unknown code.
                        switch (value)
                        {
                                case 1: return kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(89592);
                                case 2: return kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(89656);
                                case 3: return kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(89678);
                                case 4: return kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(89700);
                                case 6: return kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(89762);
                                case 7: return kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(89784);
                                case 8: return kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(89846);
                        }
                        return value.ToString();
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                public static string AspectRatioText(int value)
                {
                        // Only 2 and 3 have text; 1, for example, returns "1".
                        switch (value)
                        {
                                case 2: return kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(89864);
                                case 3: return kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(89882);
                        }
                        return value.ToString();
                }

        }
}
