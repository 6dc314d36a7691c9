/*
 * Scans a DTS audio file frame by frame and writes three outputs, each optional: fixed-size index
 * records, a text log and a key=value description file. CreateMaps opens the outputs and hands
 * them to audio_sequence.Parse. Parse walks the bytes with a BitStreamReader, reading each core
 * frame header with ReadHeader and any extension substream after it with ReadExtensionHeader and
 * ExtractSubStreamHeader. It checks the first frame against fixed rules and compares each later
 * frame with the one before it. Parse leaves its counters, Duration and header snapshots in
 * audio_sequence fields, and CreateMaps reads them only after Parse returns. Warnings gather in an
 * ErrorWarningList that the progress callback receives in batches.
 */
using System;
using Muxer.Utils;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace Muxer.Mom
{
    /// <summary>
    /// A media file handler that only manages names, output streams and progress forwarding; all
    /// parsing goes to the nested audio_sequence.
    /// </summary>
    public class Dts : MediaFile
    {
        /// <summary>
        /// Opened by the constructor and closed during CreateMaps, so anything that reads it, such
        /// as MaxProgress, has to run before CreateMaps.
        /// </summary>
        protected FileStream InFile;

        /// <summary>
        /// Parsing state for one pass over one file. CreateMaps makes a new instance for each call;
        /// its public fields mean something only after Parse returns, and Parse closes the stream
        /// it is given.
        /// </summary>
        private class audio_sequence
        {
            #region DTSExtensionHeader
            /// <summary>
            /// Values read from one extension substream header by ReadExtensionHeader, plus
            /// AssetSyncWord, which Parse fills in afterwards.
            /// </summary>
            public class DTSExtensionHeader
            {
                #region Поля
                public int UserDefinedBits;
                public int ExtSSIndex;
                /// <summary>
                /// Selects the widths of the two sizes: 0 gives an 8-bit header size and a 16-bit
                /// frame size, 1 gives 12 and 20 bits.
                /// </summary>
                public byte HeaderSizeType;
                public int HeaderSizeBits;
                public int FrameSizeBits;
                /// <summary>
                /// Parse adds 1 to each of these before using it as a byte count, e.g. HeaderSize
                /// 15 moves 16 bytes.
                /// </summary>
                public int HeaderSize;
                public int FrameSize;
                public byte StaticFieldsPresent;

                public int ReferenceClockCode;
                /// <summary>
                /// Stored already scaled as 512*(code+1), so a code of 0 gives 512 and a code of 7
                /// gives 4096.
                /// </summary>
                public int FrameDuration;
                public byte TimeStampFlag;
                /// <summary>
                /// Holds a 36-bit value: the 32 high bits shifted left by 4, plus TimeStampLsb.
                /// </summary>
                public long TimeStamp;
                public int TimeStampLsb;
                public int NumAssets;
                public int NumAudioPresent;
                /// <summary>
                /// These four values come from the last asset header parsed, because each asset
                /// overwrites them.
                /// </summary>
                public int ChannelCount;
                public int SpeakerMask;
                public int SampleRateCode;
                /// <summary>
                /// Not set by ReadExtensionHeader; Parse reads it from the 32 bits that follow the
                /// header.
                /// </summary>
                public uint AssetSyncWord;
                public int CoreExtensionMask;
                #endregion

                #region CopyTo
                /// <summary>
                /// Copies every field into an existing object. All fields are value types, so the
                /// target keeps an independent snapshot that later changes to the source do not
                /// reach.
                /// </summary>
                [MethodImpl(MethodImplOptions.NoInlining)]
                public void CopyTo(DTSExtensionHeader destination)
                {
                    destination.UserDefinedBits = UserDefinedBits;
                    destination.ExtSSIndex = ExtSSIndex;
                    destination.HeaderSizeType = HeaderSizeType;
                    destination.HeaderSizeBits = HeaderSizeBits;
                    destination.FrameSizeBits = FrameSizeBits;
                    destination.HeaderSize = HeaderSize;
                    destination.FrameSize = FrameSize;
                    destination.StaticFieldsPresent = StaticFieldsPresent;
                    destination.ReferenceClockCode = ReferenceClockCode;
                    destination.FrameDuration = FrameDuration;
                    destination.TimeStampFlag = TimeStampFlag;
                    destination.TimeStamp = TimeStamp;
                    destination.TimeStampLsb = TimeStampLsb;
                    destination.NumAssets = NumAssets;
                    destination.NumAudioPresent = NumAudioPresent;
                    destination.ChannelCount = ChannelCount;
                    destination.SpeakerMask = SpeakerMask;
                    destination.SampleRateCode = SampleRateCode;
                    destination.AssetSyncWord = AssetSyncWord;
                    destination.CoreExtensionMask = CoreExtensionMask;
                }
                #endregion
            }
            #endregion

            #region DTSHeader
            /// <summary>
            /// Fields of one core frame header in stream order. For a frame whose first flag bit is
            /// clear, only SyncWord, NormalFrame and FrameSize are set; the rest keep their
            /// defaults.
            /// </summary>
            public class DTSHeader
            {
                #region Поля
                /// <summary>
                /// Always the sync value once ReadHeader returns, because any other value throws.
                /// </summary>
                public ulong SyncWord;

                //  FTYPE
                public bool NormalFrame;

                //  SHORT
                public byte DeficitSampleCount;

                //  CPF
                public bool CrcPresent;

                //  NBLKS
                public byte BlockCount;

                //  FSIZE
                public ushort FrameSize;

                //  AMODE
                public byte ChannelArrangement;

                //  SFREQ
                public byte SampleFrequency;

                //  RATE
                public byte BitRate;

                public bool FixedBit;
                public bool DynamicRangeFlag;
                public bool TimeStampFlag;
                public bool AuxiliaryDataFlag;
                public bool Hdcd;

                //  EXT_AUDIO_ID
                public byte ExtAudioId;

                //  ссылка на 0 бит регистра EXT_AUDIO
                public bool ExtAudio;

                public bool AudioSyncInsertion;

                //  LFE
                public byte Lfe;

                public bool PredictorHistory;

                //  HCRC
                public ushort HeaderCrc;

                //  FILTS
                public bool MultirateInterpolator;

                //  ENCODER_REVISION
                public byte EncoderRevision;

                //  COPY_HIST
                public byte CopyHistory;

                //  SOURCE_PCM_RES
                public byte SourcePcmResolution;

                //  SUMF
                public bool FrontSum;

                //  SUMS
                public bool SurroundSum;

                public byte DialogNormalization;

                /// <summary>
                /// ReadHeader does not read this field. Parse sets it only on FirstHeader, during
                /// the first-frame search; otherwise it stays 0.
                /// </summary>
                public byte XchChannelArrangement;
                #endregion
                #region CopyTo

                /// <summary>
                /// Field-by-field copy, so FirstHeader and ReferenceHeader stay independent of the
                /// per-frame THeader.
                /// </summary>
                [MethodImpl(MethodImplOptions.NoInlining)]
                public void CopyTo(DTSHeader destination)
                {
                    destination.SyncWord = SyncWord;
                    destination.NormalFrame = NormalFrame;
                    destination.DeficitSampleCount = DeficitSampleCount;
                    destination.CrcPresent = CrcPresent;
                    destination.BlockCount = BlockCount;
                    destination.FrameSize = FrameSize;
                    destination.ChannelArrangement = ChannelArrangement;
                    destination.SampleFrequency = SampleFrequency;
                    destination.BitRate = BitRate;
                    destination.FixedBit = FixedBit;
                    destination.DynamicRangeFlag = DynamicRangeFlag;
                    destination.TimeStampFlag = TimeStampFlag;
                    destination.AuxiliaryDataFlag = AuxiliaryDataFlag;
                    destination.Hdcd = Hdcd;
                    destination.ExtAudioId = ExtAudioId;
                    destination.ExtAudio = ExtAudio;
                    destination.AudioSyncInsertion = AudioSyncInsertion;
                    destination.Lfe = Lfe;
                    destination.PredictorHistory = PredictorHistory;
                    destination.HeaderCrc = HeaderCrc;
                    destination.MultirateInterpolator = MultirateInterpolator;
                    destination.EncoderRevision = EncoderRevision;
                    destination.CopyHistory = CopyHistory;
                    destination.SourcePcmResolution = SourcePcmResolution;
                    destination.FrontSum = FrontSum;
                    destination.SurroundSum = SurroundSum;
                    destination.DialogNormalization = DialogNormalization;
                    destination.XchChannelArrangement = XchChannelArrangement;
                }
                #endregion
            }
            #endregion

            /// <summary>
            /// Warnings and logged exceptions gathered by Parse. Each progress callback receives
            /// the current list, and a new list then replaces it.
            /// </summary>
            protected ErrorWarningList Messages;
            /// <summary>
            /// CreateMaps sets this before Parse. When it is null, no progress is reported and the
            /// scan cannot be aborted.
            /// </summary>
            public OnProgressDelegate OnProgress;

            /// <summary>
            /// CoreFrameCount counts normal core frames only. TotalFrameCount counts every record
            /// except the end record: core frames of both kinds plus extension units.
            /// </summary>
            public long CoreFrameCount;
            public long TotalFrameCount;
            /// <summary>
            /// Set only when Parse reaches its end without an abort.
            /// </summary>
            public TimeSpan Duration;
            /// <summary>
            /// Snapshot of the first frame's header, plus the XchChannelArrangement found by the
            /// first-frame search. CreateMaps takes most description values from it.
            /// </summary>
            public DTSHeader FirstHeader;
            /// <summary>
            /// Length minus one of the first core frame. It is the stride between core frames and
            /// the size used for frames whose first flag bit is clear; absorbed zero padding
            /// enlarges it.
            /// </summary>
            ushort CoreFrameSize;

            /// <summary>
            /// Header of the most recent normal frame, the baseline for the homogeneity checks.
            /// </summary>
            public DTSHeader ReferenceHeader;
            /// <summary>
            /// False only while the first unit is being handled; once true, the first-frame checks
            /// and the extension search no longer run.
            /// </summary>
            public bool FirstFrameParsed;
            public bool ExtensionHeaderFound;

            /// <summary>
            /// Null until the first extension substream is found. CreateMaps treats null as a
            /// core-only stream.
            /// </summary>
            public DTSExtensionHeader ExtensionHeader;

            /// <summary>
            /// GetPts divides FrameDurationScaled, the frame duration times 90000, by SampleRate.
            /// </summary>
            long FrameDurationScaled;
            long SampleRate;
            private long PtsFrameOffset;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public audio_sequence()
            {
                Messages = new ErrorWarningList();
                FirstHeader = new DTSHeader();
                ReferenceHeader = new DTSHeader();
                // 46,080,000 equals 512*90000, and SampleRate 1 avoids a division by zero; the
                // first frame header replaces both values.
                FrameDurationScaled = 46080000;
                SampleRate = 1;
            }

            /// <summary>
            /// Progress scale in whole mebibytes: the length shifted right by 20, so a
            /// 5,242,880-byte file gives 5. Parse reports its byte offset on the same scale.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public static int MaxProgress(BitStreamReader reader)
            {
                return (int)(reader.Length >> 20);
            }

            /// <summary>
            /// Multiplies the frame index, after subtracting PtsFrameOffset, by
            /// FrameDurationScaled, divides by the sample rate and adds a fixed 131070. With
            /// 512-sample frames at 48000 Hz, index 1 gives 46,080,000 / 48000 = 960, so 132030.
            /// Each call multiplies before it divides, so no rounding error builds up over frames.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            ulong GetPts(long frameIndex)
            {
                return (ulong)((frameIndex - PtsFrameOffset) * FrameDurationScaled / SampleRate) + 131070;
            }


            /// <summary>
            /// Reads a 32-bit sync value and then, if the next bit is set, every fixed header field
            /// in stream order up to DialogNormalization. Each field's width decides where the next
            /// one starts, so the reads must keep this order. previousFrameSize fills FrameSize for
            /// frames that carry no size of their own.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public static DTSHeader ReadHeader(BitStreamReader reader, ushort previousFrameSize)
            {
                DTSHeader DTSHeader = new DTSHeader();
                DTSHeader.SyncWord = reader.GetBits(32);

                // Any other value raises IncorrectValueException carrying the value read, in hex.
                // Parse's general catch logs it and ends the scan.
                if (DTSHeader.SyncWord != 0x7FFE8001) throw new IncorrectValueException(MuxerResources.Resources.GetString("{E2557587-9DBD-4181-A6B1-2900F89EF5C5}"), "UI8 == 0x" + DTSHeader.SyncWord.ToString("X8"));
                DTSHeader.NormalFrame = reader.GetBits(1) == 1;
                if (DTSHeader.NormalFrame)
                {
                    DTSHeader.DeficitSampleCount = (byte)reader.GetBits(5);
                    DTSHeader.CrcPresent = reader.GetBits(1) == 1;
                    DTSHeader.BlockCount = (byte)reader.GetBits(7);
                    DTSHeader.FrameSize = (ushort)reader.GetBits(14);
                    DTSHeader.ChannelArrangement = (byte)reader.GetBits(6);
                    DTSHeader.SampleFrequency = (byte)reader.GetBits(4);
                    DTSHeader.BitRate = (byte)reader.GetBits(5);
                    DTSHeader.FixedBit = reader.GetBits(1) == 1;
                    DTSHeader.DynamicRangeFlag = reader.GetBits(1) == 1;
                    DTSHeader.TimeStampFlag = reader.GetBits(1) == 1;
                    DTSHeader.AuxiliaryDataFlag = reader.GetBits(1) == 1;
                    DTSHeader.Hdcd = reader.GetBits(1) == 1;
                    DTSHeader.ExtAudioId = (byte)reader.GetBits(3);
                    DTSHeader.ExtAudio = reader.GetBits(1) == 1;
                    DTSHeader.AudioSyncInsertion = reader.GetBits(1) == 1;
                    DTSHeader.Lfe = (byte)reader.GetBits(2);
                    DTSHeader.PredictorHistory = reader.GetBits(1) == 1;
                    // The 16-bit header CRC is present only when CrcPresent is set. It is stored
                    // but not verified.
                    if (DTSHeader.CrcPresent)
                    {
                        DTSHeader.HeaderCrc = (ushort)reader.GetBits(16);
                    }
                    DTSHeader.MultirateInterpolator = reader.GetBits(1) == 1;
                    DTSHeader.EncoderRevision = (byte)reader.GetBits(4);
                    DTSHeader.CopyHistory = (byte)reader.GetBits(2);
                    DTSHeader.SourcePcmResolution = (byte)reader.GetBits(3);
                    DTSHeader.FrontSum = reader.GetBits(1) == 1;
                    DTSHeader.SurroundSum = reader.GetBits(1) == 1;
                    DTSHeader.DialogNormalization = (byte)reader.GetBits(4);
                }
                else
                {
                    // For these frames only the flag bit is consumed after the sync value. Parse
                    // passes CoreFrameSize, so the record and the log still show a size.
                    DTSHeader.FrameSize = previousFrameSize;
                }
                return DTSHeader;
            }

            /// <summary>
            /// Parses an extension substream header from its sync value through the asset headers.
            /// The widths of the sizes depend on HeaderSizeType, and no assets, markers or
            /// timestamp follow unless the static-field flag is set.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public static DTSExtensionHeader ReadExtensionHeader(BitStreamReader reader)
            {
                DTSExtensionHeader DTSExtensionHeader = new DTSExtensionHeader();

                // The 32 bits are consumed but not compared; Parse calls this only after it has
                // peeked the extension sync value.
                uint SYNCEXTIDENTIFIER = (uint)reader.GetBits(32);
                DTSExtensionHeader.UserDefinedBits = (int)reader.GetBits(8);
                DTSExtensionHeader.ExtSSIndex = (int)reader.GetBits(2);
                DTSExtensionHeader.HeaderSizeType = (byte)reader.GetBits(1);
                DTSExtensionHeader.HeaderSizeBits = 0;
                DTSExtensionHeader.FrameSizeBits = 0;

                byte ExSSMarkersPresent = 0;
                int band_header_marker_size = 0;
                int[] band_bitshift = new int[0];
                int[] data_size = new int[0];

                if (DTSExtensionHeader.HeaderSizeType == 0)
                {
                    DTSExtensionHeader.HeaderSizeBits = 8;
                    DTSExtensionHeader.FrameSizeBits = 16;
                }
                else
                {
                    DTSExtensionHeader.HeaderSizeBits = 12;
                    DTSExtensionHeader.FrameSizeBits = 20;
                }
                DTSExtensionHeader.HeaderSize = (int)reader.GetBits((byte)DTSExtensionHeader.HeaderSizeBits);
                DTSExtensionHeader.FrameSize = (int)reader.GetBits((byte)DTSExtensionHeader.FrameSizeBits);
                DTSExtensionHeader.StaticFieldsPresent = (byte)reader.GetBits(1);
                DTSExtensionHeader.NumAssets = 0;
                DTSExtensionHeader.NumAudioPresent = 0;
                // Without static fields NumAssets stays 0, so no asset header is read and the
                // channel, mask and rate fields stay 0.
                if (DTSExtensionHeader.StaticFieldsPresent != 0)
                {
                    DTSExtensionHeader.ReferenceClockCode = (int)reader.GetBits(2);
                    DTSExtensionHeader.FrameDuration = (int)(512 * ((ulong)reader.GetBits(3) + 1));
                    DTSExtensionHeader.TimeStampFlag = (byte)reader.GetBits(1);
                    if (DTSExtensionHeader.TimeStampFlag != 0)
                    {
                        DTSExtensionHeader.TimeStamp = (long)reader.GetBits(32);
                        DTSExtensionHeader.TimeStampLsb = (int)reader.GetBits(4);
                        // For example, high bits 0x10 and an LSB of 0x3 give 0x103.
                        DTSExtensionHeader.TimeStamp = (DTSExtensionHeader.TimeStamp << 4) + (uint)DTSExtensionHeader.TimeStampLsb;
                    }

                    // Both counts are 3-bit codes plus one, so each lies between 1 and 8.
                    DTSExtensionHeader.NumAudioPresent = (int)reader.GetBits(3) + 1;
                    DTSExtensionHeader.NumAssets = (int)reader.GetBits(3) + 1;
                    int[] nuActiveExSSMask = new int[DTSExtensionHeader.NumAudioPresent];
                    for (int nAuPr = 0; nAuPr < DTSExtensionHeader.NumAudioPresent; nAuPr++)
                    {
                        // Each presentation's mask is ExtSSIndex+1 bits wide. Every set bit is
                        // followed by an 8-bit asset mask, and every clear bit records 0.
                        nuActiveExSSMask[nAuPr] = (int)reader.GetBits((byte)(DTSExtensionHeader.ExtSSIndex + 1));
                    }
                    int[][] nuActiveAssetMask = new int[DTSExtensionHeader.NumAudioPresent][];
                    for (int nAuPr = 0; nAuPr < DTSExtensionHeader.NumAudioPresent; nAuPr++)
                    {
                        nuActiveAssetMask[nAuPr] = new int[DTSExtensionHeader.ExtSSIndex + 1];
                        for (int nSpkr = 0; nSpkr < DTSExtensionHeader.ExtSSIndex + 1; nSpkr++)
                        {
                            if (((nuActiveExSSMask[nAuPr] >> nSpkr) & 1) == 1)
                            {
                                nuActiveAssetMask[nAuPr][nSpkr] = (int)reader.GetBits(8);
                            }
                            else
                            {
                                nuActiveAssetMask[nAuPr][nSpkr] = 0;
                            }
                        }
                    }

                    // When present, the markers give the configuration count and the
                    // output-channel totals that ExtractSubStreamHeader needs to skip the mix
                    // metadata.
                    ExSSMarkersPresent = (byte)reader.GetBits(1);

                    if (ExSSMarkersPresent != 0)
                    {
                        reader.GetBits(2);
                        // The width of each configuration mask is (code+1)*4, so 4, 8, 12 or 16
                        // bits. The configuration count is a 2-bit code plus one.
                        int band_bitshift_size = (int)(reader.GetBits(2) + 1) << 2;
                        band_header_marker_size = (int)reader.GetBits(2) + 1;
                        band_bitshift = new int[band_header_marker_size];
                        data_size = new int[band_header_marker_size];
                        for (int nSy = 0; nSy < band_header_marker_size; nSy++)
                        {
                            band_bitshift[nSy] = (int)reader.GetBits((byte)band_bitshift_size);
                            // The configuration's output channels: one per mask bit, two for the
                            // bits that stand for a pair of speakers (0xAE66).
                            for (int bit = 0; bit < 16; bit++)
                            {
                                // Example: mask 0x3 has bits 0 and 1 set. Bit 0 of 0xAE66 is 0, so
                                // that bit counts 1; bit 1 is 1, so it counts 2; data_size is 3.
                                // ExtractSubStreamHeader uses each such count as a loop bound and
                                // as a bit width.
                                data_size[nSy] += ((band_bitshift[nSy] >> bit) & 1) << ((0xAE66 >> bit) & 1);
                            }
                        }
                    }
                }

                // One FrameSizeBits-wide value, plus one, is read for each asset before any asset
                // header, so the first asset header starts only after all of these values.
                int[] CRCpos = new int[DTSExtensionHeader.NumAssets];
                for (int nAsf = 0; nAsf < DTSExtensionHeader.NumAssets; nAsf++)
                {
                    CRCpos[nAsf] = (int)reader.GetBits((byte)DTSExtensionHeader.FrameSizeBits) + 1;
                }

                // Every asset header is parsed so the reader stays aligned. The out parameters are
                // overwritten each time, so the last asset's values remain.
                for (int nAsf = 0; nAsf < DTSExtensionHeader.NumAssets; nAsf++)
                {
                    ExtractSubStreamHeader(reader, DTSExtensionHeader.StaticFieldsPresent, ExSSMarkersPresent, band_header_marker_size, data_size, out DTSExtensionHeader.ChannelCount, out DTSExtensionHeader.SpeakerMask, out DTSExtensionHeader.SampleRateCode, out DTSExtensionHeader.CoreExtensionMask);
                }

                return DTSExtensionHeader;
            }

            /// <summary>
            /// Reads one asset header and returns only the channel count, speaker mask and rate
            /// code, plus a 12-bit mask in coding mode 0. Other fields are skipped by bit count,
            /// and which of them exist depends on the flags passed in and on values read earlier
            /// here. A wrong skip width shifts every later field.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            static void ExtractSubStreamHeader(BitStreamReader reader, byte staticFieldsPresent, byte markersPresent, int markerCount, int[] markerSizes, out int channelCount, out int speakerMask, out int sampleRateCode, out int coreExtensionMask)
            {
                coreExtensionMask = 0;
                reader.GetBits(9);
                reader.GetBits(3);
                int channels = 0;
                int mask = 0;
                int rateCode = 0;
                byte embeddedStereo = 0;
                byte embeddedSix = 0;
                byte mixMetadataPresent;
                byte codingMode;
                // Without static fields, channels, mask and rate code stay 0, and embeddedStereo
                // stays 0, which also skips the later downmix reads.
                if (staticFieldsPresent != 0)
                {
                    if ((byte)reader.GetBits(1) != 0)
                    {
                        reader.GetBits(4);
                    }
                    if ((byte)reader.GetBits(1) != 0)
                    {
                        reader.GetBits(24);
                    }
                    byte infoTextPresent = (byte)reader.GetBits(1);
                    int infoTextSize = 0;
                    // A flagged info text is a 10-bit length plus one, followed by that many
                    // bytes; a length code of 4 skips 5 bytes.
                    if (infoTextPresent != 0)
                    {
                        infoTextSize = (int)reader.GetBits(10) + 1;
                    }
                    if (infoTextPresent != 0)
                    {
                        for (int k = 0; k < infoTextSize; k++)
                        {
                            reader.GetBits(8);
                        }
                    }
                    reader.GetBits(5);
                    rateCode = (int)reader.GetBits(4);
                    // An 8-bit code plus one, so 1 to 256. It gates the embedded downmix flags
                    // read next.
                    channels = (int)reader.GetBits(8) + 1;
                    if ((byte)reader.GetBits(1) != 0)
                    {
                        embeddedStereo = 0;
                        // The embedded-stereo flag exists only above 2 channels and the
                        // embedded-six flag only above 6. Otherwise they stay 0 and add nothing to
                        // the channel total used later.
                        if (channels > 2)
                        {
                            embeddedStereo = (byte)reader.GetBits(1);
                        }
                        if (channels > 6)
                        {
                            embeddedSix = (byte)reader.GetBits(1);
                        }
                        byte speakerMaskPresent = (byte)reader.GetBits(1);
                        int speakerMaskBits = 0;
                        if (speakerMaskPresent != 0)
                        {
                            // The mask width is (code+1)*4 bits, from 4 to 16. Without the
                            // presence flag, mask stays 0.
                            speakerMaskBits = (int)(reader.GetBits(2) + 1) << 2;
                        }
                        if (speakerMaskPresent != 0)
                        {
                            mask = (int)reader.GetBits((byte)speakerMaskBits);
                        }
                        reader.GetBits(3);
                    }
                }
                // The outputs are fixed at this point; the reads that follow only move the reader
                // past the rest of the asset header.
                channelCount = channels;
                speakerMask = mask;
                sampleRateCode = rateCode;
                byte drcPresent = (byte)reader.GetBits(1);
                if (drcPresent != 0)
                {
                    reader.GetBits(8);
                }
                if ((byte)reader.GetBits(1) != 0)
                {
                    reader.GetBits(5);
                }
                // This 8-bit field exists only when both the DRC flag and the embedded-stereo flag
                // were set.
                if (drcPresent != 0 && embeddedStereo != 0)
                {
                    reader.GetBits(8);
                }
                mixMetadataPresent = 0;
                // Mix metadata can appear only when the enclosing header carried configuration
                // markers. Otherwise markerCount and markerSizes are never indexed.
                if (markersPresent != 0)
                {
                    mixMetadataPresent = (byte)reader.GetBits(1);
                }
                if (mixMetadataPresent != 0)
                {
                    reader.GetBits(1);
                    reader.GetBits(6);
                    byte scalingType = (byte)reader.GetBits(2);
                    if (scalingType < 3)
                    {
                        reader.GetBits(3);
                    }
                    if (scalingType == 3)
                    {
                        reader.GetBits(8);
                    }
                    byte perChannelScaling = (byte)reader.GetBits(1);
                    // With per-channel scaling, each configuration has markerSizes[i] 6-bit
                    // values; otherwise it has a single 6-bit value.
                    for (int i = 0; i < markerCount; i++)
                    {
                        if (perChannelScaling != 0)
                        {
                            for (int k = 0; k < markerSizes[i]; k++)
                            {
                                reader.GetBits(6);
                            }
                            continue;
                        }
                        reader.GetBits(6);
                    }
                    // Per configuration, each channel of the asset and of its embedded 6- and
                    // 2-channel downmixes has a map of the output channels it feeds, and a 6-bit
                    // coefficient for each bit set in the map.
                    for (int i = 0; i < markerCount; i++)
                    {
                        // Example: 6 channels with embedded stereo set give 6 + 0 + 2 = 8 maps per
                        // configuration. Embedded six stays 0 because it needs more than 6
                        // channels.
                        for (int k = 0; k < channels + 6 * embeddedSix + 2 * embeddedStereo; k++)
                        {
                            // Each map is markerSizes[i] bits wide. map &= map - 1 clears the
                            // lowest set bit, so one 6-bit value is read per set bit; map 0b1011
                            // reads three.
                            for (int map = (int)reader.GetBits((byte)markerSizes[i]); map != 0; map &= map - 1)
                            {
                                reader.GetBits(6);
                            }
                        }
                    }
                }
                // Only coding mode 0 carries the 12-bit mask. For any other mode,
                // coreExtensionMask keeps its initial 0.
                codingMode = (byte)reader.GetBits(2);
                if (codingMode == 0)
                {
                    coreExtensionMask = (int)reader.GetBits(12);
                }
            }

            /// <summary>
            /// Each iteration handles one core frame and at most one extension substream right
            /// after it, and writes a record and a log line for each. validStreamLen is the byte
            /// offset of the next unit, and the reader is moved there after every unit, so no
            /// header read has to consume a whole frame. Errors end the scan and are logged, not
            /// thrown.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Parse(FileStream inFile, BinaryWriter writer, StreamWriter log, Options options, string fileName)
            {
                BitStreamReader BitStreamReader = new BitStreamReader(inFile);
                ulong nInPos = 0;
                //  размер валидного потока
                long validStreamLen = 0;
                long FramesFound = 0;

                //  Размер исходного файла
                long FSize = inFile.Length;

                // Files that start with this 40-bit marker have a leading block, which is skipped
                // before the first frame.
                if (BitStreamReader.NextBits(40) == 0x4454534844)
                {
                    int u;
                    // Searches byte by byte, up to 3000 positions, for a 64-bit marker, then skips
                    // 16 bytes from its start. u is the marker's offset, so the first frame starts
                    // at u + 16.
                    for (u = 0; (BitStreamReader.NextBits(64) != 0x5354524D44415441) && (u < 3000); u++) BitStreamReader.SkipBytes(1);
                    if (u == 3000) throw new Exception(MuxerResources.Resources.GetString("{660759FF-0A47-4440-A42F-B934C64C1896}"));
                    BitStreamReader.SkipBytes(16);
                    validStreamLen = u + 16;
                }

                try
                {
                    if (!BitStreamReader.Eof)
                    {
                        // The loop ends once fewer than two bytes remain.
                        while ((validStreamLen + 1) < FSize)
                        {
                            // Either 64-bit marker ends the frame scan. The 8-byte check keeps the
                            // 64-bit peek inside the file.
                            if ((FSize - validStreamLen >= 8) && ((BitStreamReader.NextBits(64) == 0x4E4156492D54424C) || (BitStreamReader.NextBits(64) == 0x54494D45434F4445))) break;
                            DTSHeader THeader = ReadHeader(BitStreamReader, CoreFrameSize);

                            if (!FirstFrameParsed)
                            {
                                #region Проверка значения полей заголовка текущего substream'а на корректность
                                // The first unit must be a normal frame. Its FrameSize becomes
                                // CoreFrameSize, the stride for every later core frame.
                                if (!THeader.NormalFrame)
                                {
                                    throw new Exception(MuxerResources.Resources.GetString("{EBBA501E-2CA7-4F9C-91B2-C1A606527F8A}"));
                                }
                                else
                                {
                                    THeader.CopyTo(FirstHeader);
                                    CoreFrameSize = FirstHeader.FrameSize;
                                }

                                // Fewer than 5 blocks, or a frequency code outside the nine
                                // handled below, is fatal; the later odd values only add warnings.
                                if (THeader.BlockCount < 5)
                                    throw new IncorrectValueException(MuxerResources.Resources.GetString("{BDFA814B-CAC3-4495-B067-1620CEB58F38}"), THeader.BlockCount);

                                if (THeader.SampleFrequency != 1 && THeader.SampleFrequency != 2 && THeader.SampleFrequency != 3 && THeader.SampleFrequency != 6 && THeader.SampleFrequency != 7 && THeader.SampleFrequency != 8 && THeader.SampleFrequency != 11 && THeader.SampleFrequency != 12 && THeader.SampleFrequency != 13)
                                    throw new IncorrectValueException(MuxerResources.Resources.GetString("{86080C05-E8DC-47C9-8815-C1CBAA799753}"), THeader.SampleFrequency);

                                // Every code that passed the check above has a case, so SampleRate
                                // is set from this point on.
                                switch (FirstHeader.SampleFrequency)
                                {
                                    case 1: SampleRate = 8000; break;
                                    case 2: SampleRate = 16000; break;
                                    case 3: SampleRate = 32000; break;
                                    case 6: SampleRate = 11025; break;
                                    case 7: SampleRate = 22050; break;
                                    case 8: SampleRate = 44100; break;
                                    case 11: SampleRate = 12000; break;
                                    case 12: SampleRate = 24000; break;
                                    case 13: SampleRate = 48000; break;
                                }

                                // 32*(BlockCount+1) times 90000; BlockCount 15 gives 512*90000 =
                                // 46,080,000, the same as the constructor default.
                                FrameDurationScaled = 32 * (FirstHeader.BlockCount + 1) * 90000;

                                // These only warn: a block count other than 15, a frequency code
                                // other than 13, a bit rate code outside 6..24, an arrangement
                                // outside 0, 2 and 4..9, or an Lfe other than 1 or 2.
                                if (FirstHeader.BlockCount != 15)
                                    Messages.Add(new FieldValueNotCoincideWithSpecificationWithOutValueLogItem(options.DTSOptions.FieldValueNotCoincideWithSpecification.duration_of_synchronized_frame, MuxerResources.Resources.GetString("{BDFA814B-CAC3-4495-B067-1620CEB58F38}"), FirstHeader.BlockCount));
                                if (FirstHeader.SampleFrequency != 13)
                                    Messages.Add(new FieldValueNotCoincideWithSpecificationWithOutValueLogItem(options.DTSOptions.FieldValueNotCoincideWithSpecification.sampling_frequency, MuxerResources.Resources.GetString("{86080C05-E8DC-47C9-8815-C1CBAA799753}"), FirstHeader.SampleFrequency));
                                if ((FirstHeader.BitRate < 6) || (FirstHeader.BitRate > 24))
                                    Messages.Add(new FieldValueNotCoincideWithSpecificationRangeLogItem(options.DTSOptions.FieldValueNotCoincideWithSpecification.bitrate, MuxerResources.Resources.GetString("{2B6A03E0-85F6-4E43-A239-AC845BF0D708}"), FirstHeader.BitRate, 1, 6, 24));

                                if (FirstHeader.ChannelArrangement != 0 && FirstHeader.ChannelArrangement != 2)
                                    if ((FirstHeader.ChannelArrangement < 4) || (FirstHeader.ChannelArrangement > 9))
                                        Messages.Add(new FieldValueNotCoincideWithSpecificationEnumLogItem(options.DTSOptions.FieldValueNotCoincideWithSpecification.audio_channel_arrangement, MuxerResources.Resources.GetString("{9B9CE8F2-B21B-4F3B-80E1-592B34F4F075}"), FirstHeader.ChannelArrangement, 1, 0, 2, 4, 5, 6, 7, 8, 9));

                                if (FirstHeader.Lfe != 1 && FirstHeader.Lfe != 2)
                                    Messages.Add(new FieldValueNotCoincideWithSpecificationEnumLogItem(options.DTSOptions.FieldValueNotCoincideWithSpecification.low_frequency_effects_flag, MuxerResources.Resources.GetString("{28E60F58-4866-4BE0-90EE-6ED4AC8A7E9F}"), FirstHeader.Lfe, 1, 1, 2));

                                THeader.CopyTo(ReferenceHeader);
                                #endregion
                            }
                            else
                            {
                                // Later normal frames are compared with ReferenceHeader, which is
                                // then overwritten, so a change is reported once, at the frame
                                // where it occurs. Frames with the first flag bit clear are
                                // neither checked nor stored.
                                if (THeader.NormalFrame)
                                {
                                    #region Сравнение значений полей текущего субпотока со значениями заголовка первого субпотока и вывод сообщений об ошибках гомогенности
                                    // The frame number is FramesFound + 1, a 1-based count,
                                    // because the counter is incremented only after these checks.
                                    if (THeader.BlockCount != ReferenceHeader.BlockCount) Messages.Add(new AudioHomogeneityErrorLogItem(options.DTSOptions.HomogeneityError.duration_of_synchronized_frame, MuxerResources.Resources.GetString("{BDFA814B-CAC3-4495-B067-1620CEB58F38}"), THeader.BlockCount, (int)FramesFound + 1, ReferenceHeader.BlockCount));
                                    if (THeader.SampleFrequency != ReferenceHeader.SampleFrequency) Messages.Add(new AudioHomogeneityErrorLogItem(options.DTSOptions.HomogeneityError.sampling_frequency, MuxerResources.Resources.GetString("{86080C05-E8DC-47C9-8815-C1CBAA799753}"), THeader.SampleFrequency, (int)FramesFound + 1, ReferenceHeader.SampleFrequency));
                                    if (THeader.BitRate != ReferenceHeader.BitRate) Messages.Add(new AudioHomogeneityErrorLogItem(options.DTSOptions.HomogeneityError.bitrate, MuxerResources.Resources.GetString("{2B6A03E0-85F6-4E43-A239-AC845BF0D708}"), THeader.BitRate, (int)FramesFound + 1, ReferenceHeader.BitRate));
                                    if (THeader.ChannelArrangement != ReferenceHeader.ChannelArrangement) Messages.Add(new AudioHomogeneityErrorLogItem(options.DTSOptions.HomogeneityError.audio_channel_arrangement, MuxerResources.Resources.GetString("{9B9CE8F2-B21B-4F3B-80E1-592B34F4F075}"), THeader.ChannelArrangement, (int)FramesFound + 1, ReferenceHeader.ChannelArrangement));
                                    if (THeader.Lfe != ReferenceHeader.Lfe) Messages.Add(new AudioHomogeneityErrorLogItem(options.DTSOptions.HomogeneityError.low_frequency_effects_flag, MuxerResources.Resources.GetString("{28E60F58-4866-4BE0-90EE-6ED4AC8A7E9F}"), THeader.Lfe, (int)FramesFound + 1, ReferenceHeader.Lfe));
                                    if (THeader.ExtAudio != ReferenceHeader.ExtAudio) Messages.Add(new AudioHomogeneityErrorLogItem(options.DTSOptions.HomogeneityError.extension_assignment, MuxerResources.Resources.GetString("{CE78A43A-7DAE-48A4-8FA7-8B2E90011E92}"), THeader.ExtAudio, (int)FramesFound + 1, ReferenceHeader.ExtAudio));

                                    THeader.CopyTo(ReferenceHeader);
                                    #endregion
                                }
                            }
                            // The timestamp uses the index before the increment, so the first
                            // frame gets GetPts(0).
                            nInPos = GetPts(FramesFound++);
                            if (THeader.NormalFrame) CoreFrameCount++;
                            TotalFrameCount++;

                            // Each record is 25 bytes: a flag byte (0x10 for a normal frame, else
                            // 0), a zero byte, the length as a uint, the offset as a long, the
                            // timestamp twice as a high byte plus a low uint, and a closing zero
                            // byte.
                            if (writer != null)
                            {
                                writer.Write(THeader.NormalFrame ? (byte)0x10 : (byte)0);
                                writer.Write((byte)0);
                                writer.Write((uint)THeader.FrameSize + 1u);
                                writer.Write((long)validStreamLen);
                                writer.Write((byte)(nInPos >> 32)); writer.Write((uint)nInPos);
                                writer.Write((byte)(nInPos >> 32)); writer.Write((uint)nInPos);
                                writer.Write((byte)0);
                            }

                            // The log columns mirror the record. The custom format spreads the
                            // timestamp over eleven digits, so 132030 prints as 00:00:01.32 030.
                            if (log != null) log.WriteLine((THeader.NormalFrame ? "metadata       " : "audio          ") + (THeader.FrameSize + 1).ToString().PadLeft(13) + " " + validStreamLen.ToString().PadLeft(20) + " " + nInPos.ToString().PadLeft(13) + " " + nInPos.ToString(@"00\:00\:00\.00\ 000") + " " + nInPos.ToString().PadLeft(13) + " " + nInPos.ToString(@"00\:00\:00\.00\ 000") + " -");

                            // The offset advances by CoreFrameSize + 1, not by this header's
                            // FrameSize, so every core frame takes the first frame's size, widened
                            // by any absorbed padding.
                            validStreamLen += CoreFrameSize + 1;

                            // Only for the first frame, and only when ExtAudio is set with id 0 or
                            // 3, the rest of the frame is searched for a 32-bit marker whose block
                            // ends exactly at the frame end.
                            if (!FirstFrameParsed && FirstHeader.ExtAudio)
                            {
                                if (FirstHeader.ExtAudioId == 0 || FirstHeader.ExtAudioId == 3)
                                {
                                    BitStreamReader.SkipBytes(0);
                                    long NSPos = BitStreamReader.Position;
                                    // NSPos follows the reader as each byte is consumed, and the
                                    // search stops 6 bytes before the frame end.
                                    while (NSPos < validStreamLen - 6)
                                    {
                                        while ((NSPos < validStreamLen - 6) && (BitStreamReader.NextBits(32) != 0x5A5A5A5A))
                                        {
                                            BitStreamReader.GetBits(8); NSPos++;
                                        }
                                        if (BitStreamReader.NextBits(32) == 0x5A5A5A5A)
                                        {
                                            // The low 10 bits of the 42-bit peek are a length; the
                                            // length plus 1 plus NSPos must equal the frame end. A
                                            // marker at 1000 with length field 23 ends at 1024. On
                                            // a mismatch the search moves on one byte.
                                            if ((long)((BitStreamReader.NextBits(42) & 0x3FF) + 1) + NSPos == validStreamLen)
                                            {
                                                // The 4 bits right after the length field, bits 43
                                                // to 46 of the peek.
                                                FirstHeader.XchChannelArrangement = (byte)(BitStreamReader.NextBits(46) & 0x0F);
                                                break;
                                            }
                                            else
                                            {
                                                BitStreamReader.GetBits(8); NSPos++;
                                            }
                                        }
                                    }
                                }
                            }

                            FirstFrameParsed = true;

                            // Moving to validStreamLen discards whatever ReadHeader and the search
                            // left unread in the frame.
                            BitStreamReader.Position = validStreamLen;

                            // Every 4096 frames the callback receives the offset in mebibytes and
                            // the gathered messages. An abort returns at once: the finally block
                            // still closes inFile, but Duration and the end record are never
                            // written.
                            if (OnProgress != null && (FramesFound & 4095) == 0)
                            {
                                bool abort;
                                OnProgress((int)(validStreamLen >> 20), out abort, Messages);
                                Messages = new ErrorWarningList();
                                if (abort) return;
                            }
                            // Lets the Windows Forms message loop handle pending events during the
                            // long scan.
                            Application.DoEvents();

                            if (BitStreamReader.Eof) break;

                            // When the next four bytes are neither the core nor the extension sync
                            // value, zero bytes are counted as possible padding.
                            if ((validStreamLen + 4 < FSize) && (BitStreamReader.NextBits(32) != 0x7FFE8001) && (BitStreamReader.NextBits(32) != 0x64582025))
                            {
                                uint UserData = 0;
                                while (((validStreamLen + UserData + 1) < FSize) && (BitStreamReader.NextBits(8) == 0))
                                {
                                    BitStreamReader.GetBits(8);
                                    UserData++;
                                }
                                // Padding counts only when frame plus zeros fill a multiple of
                                // 1024 bytes; it then widens CoreFrameSize for all later frames,
                                // e.g. 1005 (a 1006-byte frame) plus 18 zeros gives 1024.
                                // Otherwise the next header read fails its sync check and ends the
                                // scan.
                                if ((CoreFrameSize + UserData + 1) % 1024 == 0)
                                {
                                    validStreamLen += UserData;
                                    CoreFrameSize += (ushort)UserData;
                                }
                                BitStreamReader.Position = validStreamLen;
                            }

                            if (BitStreamReader.NextBits(32) == 0x64582025)
                            {
                                //  Extension substream 

                                DTSExtensionHeader ExHeader = ReadExtensionHeader(BitStreamReader);

                                // The 32 bits that start HeaderSize + 1 bytes after the substream
                                // start become AssetSyncWord. CreateMaps compares this value to
                                // choose the stream labels.
                                BitStreamReader.Position = validStreamLen + ExHeader.HeaderSize + 1;
                                ExHeader.AssetSyncWord = (uint)BitStreamReader.GetBits(32);

                                // Only the first extension header is kept; later ones are counted
                                // and recorded but not compared.
                                if (!ExtensionHeaderFound)
                                {
                                    ExtensionHeader = new DTSExtensionHeader();
                                    ExHeader.CopyTo(ExtensionHeader);
                                    ExtensionHeaderFound = true;
                                }

                                // Extension units add to TotalFrameCount but not to FramesFound,
                                // so their record reuses the preceding core frame's timestamp.
                                TotalFrameCount++;

                                if (writer != null)
                                {
                                    writer.Write((byte)0);
                                    writer.Write((byte)0);
                                    writer.Write((uint)ExHeader.FrameSize + 1);
                                    writer.Write((long)validStreamLen);
                                    writer.Write((byte)(nInPos >> 32)); writer.Write((uint)nInPos);
                                    writer.Write((byte)(nInPos >> 32)); writer.Write((uint)nInPos);
                                    writer.Write((byte)0);
                                }

                                if (log != null) log.WriteLine("audio          " + (ExHeader.FrameSize + 1).ToString().PadLeft(13) + " " + validStreamLen.ToString().PadLeft(20) + " " + nInPos.ToString().PadLeft(13) + " " + nInPos.ToString(@"00\:00\:00\.00\ 000") + " " + nInPos.ToString().PadLeft(13) + " " + nInPos.ToString(@"00\:00\:00\.00\ 000") + " -");

                                // The extension's own FrameSize + 1 gives the start of the next
                                // core frame.
                                validStreamLen += ExHeader.FrameSize + 1;

                                BitStreamReader.Position = validStreamLen;
                            }
                        }
                    }
                }
                catch (UeofException ex)
                {
                    // A UeofException is logged with false and any other exception with true; both
                    // end the scan without being rethrown.
                    Messages.Add(new ExceptionLogItem(false, ex));
                }
                catch (Exception ex)
                {
                    Messages.Add(new ExceptionLogItem(true, ex));
                }
                finally
                {
                    // Closes inFile on every path out of the try, including the abort return.
                    inFile.Close();
                }

                // A final callback with value 0 passes on the messages left over.
                if (OnProgress != null)
                {
                    bool abort;
                    OnProgress(0, out abort, Messages);
                    Messages = new ErrorWarningList();
                    if (abort) return;
                }
                Application.DoEvents();

                // GetPts(FramesFound) is the timestamp just past the last core frame. Subtracting
                // 131070 and multiplying by 1000/9 turns 1/90000 s units into 100 ns TimeSpan
                // ticks: 960,000 units (1000 frames of 512 samples at 48 kHz) give 106,666,666
                // ticks, about 10.67 s.
                nInPos = GetPts(FramesFound);

                Duration = new TimeSpan((long)(((nInPos - 131070) * 1000) / 9));

                // The end record: flag 32, zero length and offset, an empty first timestamp and
                // the final timestamp in the second slot.
                if (writer != null)
                {
                    writer.Write((byte)32);
                    writer.Write((byte)0);
                    writer.Write((uint)0);
                    writer.Write((long)0);
                    writer.Write((byte)0);
                    writer.Write((uint)0);
                    writer.Write((byte)(nInPos >> 32)); writer.Write((uint)nInPos);
                    writer.Write((byte)0);
                }

                if (log != null) log.WriteLine("end            " + 0.ToString().PadLeft(13) + " " + 0.ToString().PadLeft(20) + " " + 0.ToString().PadLeft(13) + " " + 0.ToString(@"00\:00\:00\.00\ 000") + " " + nInPos.ToString().PadLeft(13) + " " + nInPos.ToString(@"00\:00\:00\.00\ 000") + " -");
            }
            /// <summary>
            /// value is on the mebibyte scale, the receiver sets abort to stop Parse, and the list
            /// carries the messages gathered since the previous call.
            /// </summary>
            public delegate void OnProgressDelegate(int value, out bool abort, ErrorWarningList ewl);
        }

        /// <summary>
        /// Opens the source read-only while letting others read it; it stays open until CreateMaps.
        /// </summary>
        public Dts(string FileName)
            : base(FileName)
        {
            InFile = new FileStream(FileName, FileMode.Open, FileAccess.Read, FileShare.Read);
        }

        /// <summary>
        /// Reads InFile.Length, so it works only while the stream is open, which means before
        /// CreateMaps.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int MaxProgress()
        {
            return (int)(InFile.Length >> 20);
        }

        /// <summary>
        /// Passed to audio_sequence as OnProgress. With no handler set, abort stays false and
        /// parsing continues.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void ReportProgress(int value, out bool abort, ErrorWarningList messages)
        {
            abort = false;
            if (this.progress != null)
            {
                this.progress(value, out abort, messages);
            }
        }

        /// <summary>
        /// Chooses the output names and opens the enabled outputs, then runs Parse over InFile.
        /// After Parse returns it closes those outputs and writes the description file from the
        /// parsed state.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void CreateMaps(Options options, bool UseMESManager, string MESManagerDir)
        {
            String ouputFileName = this.FileName;

            // With the MES manager, the outputs go to a hash-named file in a TempDir subfolder
            // named after the hash's first two characters, which is created when missing.
            // Otherwise they sit beside the source file.
            if (UseMESManager)
            {
                if (MESManagerDir != null)
                    MESManager.MESManager.TempDir = MESManagerDir;

                string FileHash = MESManager.MESManager.GetHashFileName(this.FileName);
                string FilePrefix = FileHash.Substring(0, 2);
                Directory.CreateDirectory(MESManager.MESManager.TempDir + "\\" + FilePrefix);
                ouputFileName = MESManager.MESManager.TempDir + "\\" + FilePrefix + "\\" + FileHash;
            }

            audio_sequence audio_sequence = new audio_sequence();


            audio_sequence.OnProgress = this.ReportProgress;

            FileStream OutFile = null;
            BinaryWriter writer = null;
            FileStream OutFileLogFile = null;
            StreamWriter OutFileLog = null;
            // The record file begins with seven one-byte characters, to which Parse appends its
            // 25-byte records.
            if (options.OutputFilesOptions.Mom)
            {
                OutFile = new FileStream(ouputFileName + (UseMESManager ? ".MOM" : ".mpm"), FileMode.Create, FileAccess.Write, FileShare.Read);
                writer = new BinaryWriter(new System.IO.BufferedStream(OutFile, 65536));
                writer.Write((char)'m'); writer.Write((char)'o'); writer.Write((char)'m'); writer.Write((char)'0'); writer.Write((char)'2'); writer.Write((char)'0'); writer.Write((char)'0');
            }
            if (options.OutputFilesOptions.MomTxt)
            {
                OutFileLogFile = new FileStream(ouputFileName + (".mom.txt"), FileMode.Create, FileAccess.Write, FileShare.Read);
                OutFileLog = new StreamWriter(new System.IO.BufferedStream(OutFileLogFile, 65536));
                OutFileLog.WriteLine("type       number of bytes        stream bytes           PTS              PTS-HEX          DTS              DTS-HEX   S-number");
            }

            // writer and OutFileLog stay null when their outputs are disabled, and Parse checks
            // for null before each write.
            audio_sequence.Parse(this.InFile, writer, OutFileLog, options, this.FileName);

            InFile.Close();
            if (options.OutputFilesOptions.Mom)
            {
                writer.Close();
                OutFile.Close();
            }
            if (options.OutputFilesOptions.MomTxt)
            {
                OutFileLog.Close();
                OutFileLogFile.Close();
            }

            // Writes key=value lines built from FirstHeader, the counters, Duration and, when an
            // extension substream was seen, ExtensionHeader.
            if (options.OutputFilesOptions.Mes)
            {
                using (StreamWriter OutFileMESFile = new StreamWriter(ouputFileName + (UseMESManager ? ".MESTR1" : ".mes")))
                {
                    OutFileMESFile.WriteLine("source=AudioDataFlowDescription");
                    // No extension header gives the core-only label; an asset word equal to
                    // 0x41A29547 gives the lossless label; any other extension gives the plain HD
                    // label.
                    if (audio_sequence.ExtensionHeader == null)
                        OutFileMESFile.WriteLine("stream_origin=dts_substream_only");
                    else if (audio_sequence.ExtensionHeader.AssetSyncWord == 0x41A29547)
                        OutFileMESFile.WriteLine("stream_origin=dts_hd_lossless");
                    else
                        OutFileMESFile.WriteLine("stream_origin=dts_hd");
                    OutFileMESFile.WriteLine("stream_type=DTS");
                    OutFileMESFile.WriteLine("mux_rate=3840000");
                    OutFileMESFile.WriteLine("number_of_frames=" + audio_sequence.CoreFrameCount);
                    // With an extension present the count is TotalFrameCount, core plus extension
                    // units; otherwise it counts core frames only.
                    OutFileMESFile.WriteLine("number_of_samples=" + (audio_sequence.ExtensionHeader != null ? audio_sequence.TotalFrameCount : audio_sequence.CoreFrameCount));
                    if ((audio_sequence.FirstHeader.ExtAudioId == 2) || (audio_sequence.FirstHeader.ExtAudioId == 3))
                        OutFileMESFile.WriteLine("dsurmod_used=1");
                    else
                        OutFileMESFile.WriteLine("dsurmod_used=0");
                    // Arrangement 0 and codes above 4 write AnalogScaleFactor_used=0, and codes 1
                    // to 4 write AnalogScaleFactor_No2chDown=3.
                    if (audio_sequence.FirstHeader.ChannelArrangement == 0)
                        OutFileMESFile.WriteLine("AnalogScaleFactor_used=0");
                    else if (audio_sequence.FirstHeader.ChannelArrangement <= 4)
                        OutFileMESFile.WriteLine("AnalogScaleFactor_No2chDown=3");
                    else
                        OutFileMESFile.WriteLine("AnalogScaleFactor_used=0");

                    OutFileMESFile.WriteLine("encoder_id=" + audio_sequence.FirstHeader.BlockCount);
                    OutFileMESFile.WriteLine("encoder_revision=" + (audio_sequence.FirstHeader.FrameSize + 1).ToString());
                    OutFileMESFile.WriteLine("bitrate=" + audio_sequence.FirstHeader.BitRate);
                    OutFileMESFile.WriteLine("core_sampling_frequency=" + audio_sequence.FirstHeader.SampleFrequency);
                    OutFileMESFile.WriteLine("surround_mode=" + audio_sequence.FirstHeader.ChannelArrangement);
                    OutFileMESFile.WriteLine("lfef=" + audio_sequence.FirstHeader.Lfe);
                    OutFileMESFile.WriteLine("source_width=" + audio_sequence.FirstHeader.ExtAudioId);
                    OutFileMESFile.WriteLine("has_substream=" + (audio_sequence.FirstHeader.ExtAudio ? "1" : "0"));
                    OutFileMESFile.WriteLine("subid=" + audio_sequence.FirstHeader.XchChannelArrangement);
                    OutFileMESFile.WriteLine("extension_sampling_frequency=" + audio_sequence.FirstHeader.SourcePcmResolution);
                    if (audio_sequence.ExtensionHeader != null)
                    {
                        OutFileMESFile.WriteLine("extension_substream_index=" + audio_sequence.ExtensionHeader.ReferenceClockCode);
                        OutFileMESFile.WriteLine("extension_substream_size=" + audio_sequence.ExtensionHeader.FrameDuration);
                        OutFileMESFile.WriteLine("dts_hd_spk_msk=" + audio_sequence.ExtensionHeader.CoreExtensionMask);
                        OutFileMESFile.WriteLine("dca_asset_n_channels=" + audio_sequence.ExtensionHeader.ChannelCount);
                        OutFileMESFile.WriteLine("dca_asset_n_freq_bands=" + audio_sequence.ExtensionHeader.SpeakerMask);
                        OutFileMESFile.WriteLine("dca_asset_n_sample_rate=" + audio_sequence.ExtensionHeader.SampleRateCode);
                    }
                    OutFileMESFile.WriteLine("parameters_minimum_time=" + Muxer.Utils.TimeSpanConverter.ToString(audio_sequence.Duration));
                    // The codec code follows the same three cases as stream_origin (0x82, 0x86,
                    // 0x85). The channel code is 1 for arrangement 0, 3 for 1 to 4 and 6 above.
                    // The bit rate is file bytes times 8 over duration seconds: 12,000,000 bytes
                    // in 10 s give 9,600,000.
                    WriteAudioMes(OutFileMESFile, audio_sequence.ExtensionHeader == null ? 0x82 : audio_sequence.ExtensionHeader.AssetSyncWord == 0x41A29547 ? 0x86 : 0x85, audio_sequence.FirstHeader.ChannelArrangement == 0 ? 1 : audio_sequence.FirstHeader.ChannelArrangement <= 4 ? 3 : 6, audio_sequence.FirstHeader.SampleFrequency == 14 ? 4 : 1, audio_sequence.CoreFrameCount, audio_sequence.Duration, (long)(new FileInfo(this.FileName).Length * 8 / audio_sequence.Duration.TotalSeconds));
                    OutFileMESFile.Close();
                }
            }
        }
    }
}
