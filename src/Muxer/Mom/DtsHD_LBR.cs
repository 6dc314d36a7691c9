/*
 * Builds index files for a DTS-HD LBR audio stream by walking its frames one extension substream
 * header at a time. CreateMaps picks the output base name, which is either the input name or a
 * hashed path under the MESManager temp directory. It opens the optional binary and text map
 * writers and hands them with the input stream to audio_sequence.Initialize, which writes one
 * record per frame plus a closing record. After that it writes an optional summary file from the
 * first frame's header, the frame count and the duration. Progress and warnings flow back through
 * the base class's progress callback.
 */
using Muxer.Utils;
using System;
using System.IO;
using System.Windows.Forms;

namespace Muxer.Mom
{
    /// <summary>
    /// Holds the input stream from construction until CreateMaps closes it, so CreateMaps is meant
    /// to run once per instance.
    /// </summary>
    public class DtsHD_LBR : MediaFile
    {
        /// <summary>
        /// Opened read-only with FileShare.Read in the constructor; Initialize and CreateMaps both
        /// close it.
        /// </summary>
        protected FileStream InFile;

        public DtsHD_LBR(string FileName) : base(FileName)
        {
            InFile = new FileStream(FileName, FileMode.Open, FileAccess.Read, FileShare.Read);
        }

        /// <summary>
        /// Progress is counted in whole mebibytes (length shifted right by 20), the same unit
        /// Initialize reports as it goes, so the two scales agree.
        /// </summary>
        public override int MaxProgress()
        {
            return (int)(InFile.Length >> 20);
        }

        /// <summary>
        /// Adapts the nested parser's callback to the base class's progress delegate; with no
        /// delegate set, abort stays false and parsing goes on.
        /// </summary>
        private void SequenceProgress(int value, out bool abort, ErrorWarningList ewl)
        {
            abort = false;
            if (progress != null)
            {
                progress.Invoke(value, out abort, ewl);
            }
        }

        /// <summary>
        /// Parsing happens inside seq.Initialize; the map writers must stay open until it returns,
        /// since it writes every frame record and the end record through them.
        /// </summary>
        public override void CreateMaps(Options options, bool UseMESManager, string MESManagerDir)
        {
            string outName = FileName;
            if (UseMESManager)
            {
                if (MESManagerDir != null)
                {
                    MESManager.MESManager.TempDir = MESManagerDir;
                }
                // Outputs are spread into subfolders named after the first two characters of the
                // hash name, and the folder is created before any output file is opened.
                string hashName = MESManager.MESManager.GetHashFileName(FileName);
                string subDir = hashName.Substring(0, 2);
                Directory.CreateDirectory(MESManager.MESManager.TempDir + "<s1032>" + subDir);
                outName = MESManager.MESManager.TempDir + "<s1032>" + subDir + "<s1032>" + hashName;
            }

            audio_sequence seq = new audio_sequence();
            // Parser events are routed through SequenceProgress so a null progress delegate is
            // handled in one place.
            seq.OnProgress = new audio_sequence.OnProgressDelegate(SequenceProgress);

            FileStream momFile = null;
            BinaryWriter momWriter = null;
            FileStream momTxtFile = null;
            StreamWriter momTxtWriter = null;

            if (options.OutputFilesOptions.Mom)
            {
                momFile = new FileStream(outName + "<s1062>", FileMode.Create, FileAccess.Write, FileShare.Read);
                // The 7 chars go through BinaryWriter's default UTF-8 encoding, so each ASCII char
                // becomes one byte of the file's leading tag; frame records follow directly.
                momWriter = new BinaryWriter(new BufferedStream(momFile, 65536));
                momWriter.Write('m');
                momWriter.Write('o');
                momWriter.Write('m');
                momWriter.Write('0');
                momWriter.Write('2');
                momWriter.Write('0');
                momWriter.Write('0');
            }

            if (options.OutputFilesOptions.MomTxt)
            {
                momTxtFile = new FileStream(outName + "<s1074>", FileMode.Create, FileAccess.Write, FileShare.Read);
                // A header line is written before Initialize appends one tab-separated line per
                // frame.
                momTxtWriter = new StreamWriter(new BufferedStream(momTxtFile, 65536));
                momTxtWriter.WriteLine("<s85620>");
            }

            // A null writer tells Initialize to skip that output, which is why each writer is only
            // created when its option is set.
            seq.Initialize(InFile, momWriter, momTxtWriter, options, FileName);
            InFile.Close();

            if (options.OutputFilesOptions.Mom)
            {
                momWriter.Close();
                momFile.Close();
            }

            if (options.OutputFilesOptions.MomTxt)
            {
                momTxtWriter.Close();
                momTxtFile.Close();
            }

            // Everything written here comes from the header that Initialize copied from the first
            // frame, so later frames with other settings leave no trace in this file.
            if (options.OutputFilesOptions.Mes)
            {
                using (StreamWriter mes = new StreamWriter(outName + "<s1050>"))
                {
                    mes.WriteLine("<s12124>");
                    mes.WriteLine("<s86056>");
                    mes.WriteLine("<s92032>");
                    mes.WriteLine("<s92060>");
                    mes.WriteLine("<s92096>");
                    // The same frame count is written on two lines, each after its own fixed
                    // label.
                    mes.WriteLine("<s12202>" + seq.FrameCount);
                    mes.WriteLine("<s12232>" + seq.FrameCount);

                    // Only indexes 12, 13 and 14 pick distinct lines; any other value, including 0
                    // when the asset had no static fields, falls back to the index-12 line.
                    switch (seq.AudioHeader.MaxSamplingRateIndex)
                    {
                        case 12:
                            mes.WriteLine("<s86258>");
                            break;
                        case 13:
                            mes.WriteLine("<s91322>");
                            break;
                        case 14:
                            mes.WriteLine("<s92136>");
                            break;
                        default:
                            mes.WriteLine("<s86258>");
                            break;
                    }

                    // Zero or one channel gives 1, exactly two gives 3, and three or more gives 6;
                    // for example 8 channels are written as 6.
                    int channelConfig = 1;
                    if (seq.AudioHeader.TotalChannels == 2)
                    {
                        channelConfig = 3;
                    }
                    else if (seq.AudioHeader.TotalChannels > 2)
                    {
                        channelConfig = 6;
                    }
                    mes.WriteLine("<s92180>" + channelConfig.ToString());

                    mes.WriteLine("<s91800>" + seq.AudioHeader.ExSAmplingFrequencyIndex);
                    mes.WriteLine("<s91834>" + seq.AudioHeader.ExSAmplingFrequency);
                    mes.WriteLine("<s91878>" + seq.AudioHeader.CoreExtensionMask);
                    mes.WriteLine("<s91922>" + seq.AudioHeader.TotalChannels);
                    mes.WriteLine("<s91966>" + seq.AudioHeader.SpeakerActivityMask);
                    mes.WriteLine("<s92002>" + seq.AudioHeader.MaxSamplingRateIndex);
                    mes.WriteLine("<s12346>" + TimeSpanConverter.ToString(seq.Duration));
                    mes.WriteLine("<s12368>");
                    mes.Close();
                }
            }
        }

        /// <summary>
        /// Parses the frames of one stream, keeps the first frame's header, counts frames and
        /// derives timestamps on a 90 kHz clock offset by 131070.
        /// </summary>
        private class audio_sequence
        {
            public delegate void OnProgressDelegate(int value, out bool abort, ErrorWarningList ewl);

            /// <summary>
            /// Collects exceptions raised while parsing; it is replaced with a fresh list after
            /// each progress call, so each call hands over only items not yet reported.
            /// </summary>
            protected ErrorWarningList Warnings = new ErrorWarningList();

            public OnProgressDelegate OnProgress;

            public long FrameCount;

            public TimeSpan Duration;

            public bool AudioInitialized = false;
            public DTSExtensionHeader AudioHeader;

            /// <summary>
            /// Ticks of the 90 kHz clock per second of samples, divided later by audio_frequency;
            /// it is replaced on the first frame by samples-per-frame times 90000.
            /// </summary>
            private long sampling_frequency = 512L * 90000L;

            /// <summary>
            /// Starts at 1 so getPts never divides by zero, even when the first header's index
            /// matches no rate case.
            /// </summary>
            private long audio_frequency = 1;

            /// <summary>
            /// Subtracted from the frame index in getPts so timestamps count from that frame; it
            /// starts at 0.
            /// </summary>
            private long audio_offset = 0;

            /// <summary>
            /// Fields of one parsed extension substream header; a new instance is built for every
            /// frame, and the asset fields hold the values of the last asset parsed.
            /// </summary>
            public class DTSExtensionHeader
            {
                public int Revision;
                public int InitialCheck;
                public byte ExtHeaderBitsLength;
                public int ExtHeaderSizeBits;
                public int HeaderBitsLength;
                public int ExtHeaderLength;
                public int ExtStreamLength;
                public byte StaticFieldsPresent;
                public int ExSAmplingFrequencyIndex;
                public int ExSAmplingFrequency;
                public byte TimingInformationPresent;
                public long RefClockPeriod;
                public int RefClockPeriodLsb;
                public int AssetCount;
                public int PresentationCount;
                public int TotalChannels;
                public int SpeakerActivityMask;
                public int MaxSamplingRateIndex;
                public uint TotalHeaderLength;
                public int CoreExtensionMask;

                /// <summary>
                /// Copies each field into an existing instance; Initialize uses it to keep the
                /// first frame's header as AudioHeader.
                /// </summary>
                public void CloneTo(DTSExtensionHeader to)
                {
                    to.Revision = Revision;
                    to.InitialCheck = InitialCheck;
                    to.ExtHeaderBitsLength = ExtHeaderBitsLength;
                    to.ExtHeaderSizeBits = ExtHeaderSizeBits;
                    to.HeaderBitsLength = HeaderBitsLength;
                    to.ExtHeaderLength = ExtHeaderLength;
                    to.ExtStreamLength = ExtStreamLength;
                    to.StaticFieldsPresent = StaticFieldsPresent;
                    to.ExSAmplingFrequencyIndex = ExSAmplingFrequencyIndex;
                    to.ExSAmplingFrequency = ExSAmplingFrequency;
                    to.TimingInformationPresent = TimingInformationPresent;
                    to.RefClockPeriod = RefClockPeriod;
                    to.RefClockPeriodLsb = RefClockPeriodLsb;
                    to.AssetCount = AssetCount;
                    to.PresentationCount = PresentationCount;
                    to.TotalChannels = TotalChannels;
                    to.SpeakerActivityMask = SpeakerActivityMask;
                    to.MaxSamplingRateIndex = MaxSamplingRateIndex;
                    to.TotalHeaderLength = TotalHeaderLength;
                    to.CoreExtensionMask = CoreExtensionMask;
                }
            }

            /// <summary>
            /// Same mebibyte unit as the outer class's MaxProgress, computed from the bit reader's
            /// length.
            /// </summary>
            public static int MaxProgress(BitStreamReader s)
            {
                return (int)(s.Length >> 20);
            }

            /// <summary>
            /// With 1024 samples per frame at 48000 Hz, sampling_frequency is 92160000, so frame 1
            /// gives 92160000 / 48000 + 131070 = 1920 + 131070 = 132990. Multiplying before
            /// dividing keeps the fraction exact until the single truncating division.
            /// </summary>
            private ulong getPts(long index)
            {
                return (ulong)((index - audio_offset) * sampling_frequency / audio_frequency + 131070L);
            }

            /// <summary>
            /// Reads the fields in stream order, so every GetBits call consumes bits whether or not
            /// its value is kept; dropping or reordering one shifts all later fields.
            /// </summary>
            public static DTSExtensionHeader ReadDTSHDHeader(BitStreamReader s)
            {
                DTSExtensionHeader hdr = new DTSExtensionHeader();

                ulong Sync = s.GetBits(32);
                // Any other 32-bit value ends parsing with an exception, which Initialize logs as
                // a warning and then stops the frame loop.
                if (Sync != 0x64582025)
                {
                    throw new IncorrectValueException("DTS extension substream sync", "0x" + Sync.ToString("X8"));
                }

                hdr.Revision = (int)s.GetBits(8);

                hdr.InitialCheck = (int)s.GetBits(2);

                hdr.ExtHeaderBitsLength = (byte)s.GetBits(1);

                hdr.ExtHeaderSizeBits = 0;
                hdr.HeaderBitsLength = 0;

                byte MixingMetadataPresent = 0;
                int MixOutConfigCount = 0;
                int[] MixOutChannelMasks = new int[0];
                int[] MixOutChannelCounts = new int[0];

                // The 1-bit flag picks the field widths: 0 gives an 8-bit header size and 16-bit
                // stream size, 1 gives 12 and 20 bits.
                if (hdr.ExtHeaderBitsLength == 0)
                {
                    hdr.ExtHeaderSizeBits = 8;
                    hdr.HeaderBitsLength = 16;
                }
                else
                {
                    hdr.ExtHeaderSizeBits = 12;
                    hdr.HeaderBitsLength = 20;
                }

                // Both lengths are stored as read; callers add 1 to get byte counts, so a stored
                // 99 means a 100-byte frame.
                hdr.ExtHeaderLength = (int)s.GetBits((byte)hdr.ExtHeaderSizeBits);
                hdr.ExtStreamLength = (int)s.GetBits((byte)hdr.HeaderBitsLength);

                hdr.StaticFieldsPresent = (byte)s.GetBits(1);

                //Static fields
                hdr.AssetCount = 0;
                hdr.PresentationCount = 0;
                // Without static fields, the counts stay 0, so neither the asset-size loop nor the
                // asset-header loop runs and the asset fields keep their default 0.
                if (hdr.StaticFieldsPresent != 0)
                {
                    hdr.ExSAmplingFrequencyIndex = (int)s.GetBits(2);
                    // Three bits give 1 to 8 blocks of 512, so the value is 512 to 4096; a raw 1
                    // gives 1024.
                    hdr.ExSAmplingFrequency = (int)(512 * (s.GetBits(3) + 1));

                    hdr.TimingInformationPresent = (byte)s.GetBits(1);
                    if (hdr.TimingInformationPresent != 0)
                    {
                        hdr.RefClockPeriod = (long)s.GetBits(32);
                        hdr.RefClockPeriodLsb = (int)s.GetBits(4);
                        // Joins 32 high bits and 4 low bits into a 36-bit value: high 0x1 and low
                        // 0x3 give 0x13.
                        hdr.RefClockPeriod = hdr.RefClockPeriod << 4 | (uint)hdr.RefClockPeriodLsb;
                    }

                    // Both counts are stored minus one, so each ranges from 1 to 8.
                    hdr.PresentationCount = (int)s.GetBits(3) + 1;
                    hdr.AssetCount = (int)s.GetBits(3) + 1;

                    int[] active_exss_mask = new int[hdr.PresentationCount];
                    for (int nPresentation = 0; nPresentation < hdr.PresentationCount; nPresentation++)
                    {
                        // Each mask is InitialCheck + 1 bits wide, one bit per substream index
                        // from 0 to InitialCheck.
                        active_exss_mask[nPresentation] = (int)s.GetBits((byte)(hdr.InitialCheck + 1));
                    }

                    //Definition of active asset masks
                    int[][] active_asset_mask = new int[hdr.PresentationCount][];
                    for (int nPresentation = 0; nPresentation < hdr.PresentationCount; nPresentation++)
                    {
                        active_asset_mask[nPresentation] = new int[hdr.InitialCheck + 1];
                        for (int i = 0; i < hdr.InitialCheck + 1; ++i)
                        {
                            // An 8-bit asset mask is read only for substreams whose bit is set;
                            // with a 2-bit mask of 0b10, only index 1 reads a byte.
                            if (((active_exss_mask[nPresentation] >> i) & 1) == 1)
                            {
                                active_asset_mask[nPresentation][i] = (int)s.GetBits(8);
                            }
                            else
                            {
                                active_asset_mask[nPresentation][i] = 0;
                            }
                        }
                    }

                    MixingMetadataPresent = (byte)s.GetBits(1);
                    if (MixingMetadataPresent != 0)
                    {
                        s.GetBits(2);
                        // Two bits give a mask width of 4, 8, 12 or 16 bits; a raw 2 gives (2 + 1)
                        // << 2 = 12.
                        int MixOutMaskBits = (int)(s.GetBits(2) + 1) << 2;
                        MixOutConfigCount = (int)s.GetBits(2) + 1;
                        MixOutChannelMasks = new int[MixOutConfigCount];
                        MixOutChannelCounts = new int[MixOutConfigCount];
                        for (int nConfig = 0; nConfig < MixOutConfigCount; nConfig++)
                        {
                            // With mask 0x3, bits 0 and 1 are set; bit 0 of 0xAE66 is 0 and bit 1
                            // is 1, so the count is 1 + 2 = 3.
                            MixOutChannelMasks[nConfig] = (int)s.GetBits((byte)MixOutMaskBits);
                            // One output channel per mask bit, two for the bits that stand for a
                            // pair of speakers (0xAE66).
                            for (int nBit = 0; nBit < 16; nBit++)
                                MixOutChannelCounts[nConfig] += ((MixOutChannelMasks[nConfig] >> nBit) & 1) << ((0xAE66 >> nBit) & 1);
                        }
                    }
                }

                // Each size uses the same width as the stream length and is stored plus one; the
                // values are read past so the asset headers line up.
                int[] AssetSizes = new int[hdr.AssetCount];
                for (int nAsset = 0; nAsset < hdr.AssetCount; nAsset++)
                {
                    AssetSizes[nAsset] = (int)s.GetBits((byte)hdr.HeaderBitsLength) + 1;
                }

                // Each call overwrites the same output fields, so with several assets the header
                // reports the last one.
                for (int nAsset = 0; nAsset < hdr.AssetCount; nAsset++)
                {
                    Parse_DTSHD_Asset_Hdr(s,
                        hdr.StaticFieldsPresent, MixingMetadataPresent,
                        MixOutConfigCount, MixOutChannelCounts,
                        out hdr.TotalChannels, out hdr.SpeakerActivityMask, out hdr.MaxSamplingRateIndex, out hdr.CoreExtensionMask
                    );
                }

                return hdr;
            }

            /// <summary>
            /// Reads one asset header, returning its channel count, speaker mask, rate index and
            /// core mask while skipping the rest; static_fields_present and metadata_present must
            /// come from the enclosing header, since they decide which fields exist.
            /// </summary>
            private static void Parse_DTSHD_Asset_Hdr(BitStreamReader s,
                byte static_fields_present, byte metadata_present,
                int nMixOutConfigs, int[] MixOutChannelCounts,
                out int TotalChannels, out int SpeakerActivityMask, out int MaxSamplingRateIndex, out int CoreExtensionMask)
            {
                // Stays 0 unless the coding mode read at the end is 0.
                CoreExtensionMask = 0;
                s.GetBits(9);
                s.GetBits(3);

                int ChannelCount = 0;
                int SpeakerActivityMaskEncoded = 0;
                int SampleRateIndex = 0;
                byte EmbeddedStereo = 0;
                byte EmbeddedSix = 0;

                // Channel count, rate index and speaker mask only exist here; without static
                // fields they are returned as 0.
                if (static_fields_present != 0)
                {
                    if ((byte)s.GetBits(1) != 0)
                        s.GetBits(4);

                    if ((byte)s.GetBits(1) != 0)
                        s.GetBits(24);

                    byte StreamTypeCheckMask = (byte)s.GetBits(1);
                    int StreamTypeCheckLength = 0;
                    if (StreamTypeCheckMask != 0)
                    {
                        // The stored value is one less than the byte count, so 10 bits give 1 to
                        // 1024 bytes.
                        StreamTypeCheckLength = (int)s.GetBits(10) + 1;
                    }
                    if (StreamTypeCheckMask != 0)
                    {
                        // The length is up to 1024 bytes, but GetBits takes a byte count of bits,
                        // so the text is skipped one byte at a time.
                        for (int nByte = 0; nByte < StreamTypeCheckLength; nByte++)
                            s.GetBits(8);
                    }

                    s.GetBits(5);
                    SampleRateIndex = (int)s.GetBits(4);
                    // Stored minus one, so 8 bits give 1 to 256 channels.
                    ChannelCount = (int)s.GetBits(8) + 1;

                    // The embedded-stereo flag exists only for more than 2 channels and the
                    // embedded-six flag only for more than 6; both stay 0 otherwise and later
                    // widen the downmix loop.
                    if ((byte)s.GetBits(1) != 0)
                    {
                        EmbeddedStereo = 0;
                        if (ChannelCount > 2)
                        {
                            EmbeddedStereo = (byte)s.GetBits(1);
                        }
                        if (ChannelCount > 6)
                        {
                            EmbeddedSix = (byte)s.GetBits(1);
                        }
                        byte bTemp = (byte)s.GetBits(1);

                        int ChannelMaskBits = 0;
                        if (bTemp != 0)
                        {
                            // Width is 4, 8, 12 or 16 bits, as for the header-level mix mask, and
                            // the mask is read only when its flag was set.
                            ChannelMaskBits = (int)(s.GetBits(2) + 1) << 2;
                        }
                        if (bTemp != 0)
                        {
                            SpeakerActivityMaskEncoded = (int)s.GetBits((byte)ChannelMaskBits);
                        }
                        s.GetBits(3);
                    }
                }

                // Copied before the trailing fields are read, which only move the reader.
                TotalChannels = ChannelCount;
                SpeakerActivityMask = SpeakerActivityMaskEncoded;
                MaxSamplingRateIndex = SampleRateIndex;

                // The DRC flag is kept because it also decides below whether an extra byte follows
                // for embedded stereo.
                byte DRCPresent = (byte)s.GetBits(1);
                if (DRCPresent != 0)
                    s.GetBits(8);

                if (s.GetBits(1) != 0)
                    s.GetBits(5);

                if (DRCPresent != 0 && EmbeddedStereo != 0)
                    s.GetBits(8);

                byte MixMetadataPresent = 0;
                // The asset's own mix flag exists only when the enclosing header had mixing
                // metadata; otherwise it stays 0 and the whole block is skipped.
                if (metadata_present != 0)
                    MixMetadataPresent = (byte)s.GetBits(1);

                if (MixMetadataPresent != 0)
                {
                    s.GetBits(1);
                    s.GetBits(6);
                    byte MixAdjustmentType = (byte)s.GetBits(2);
                    // Types 0 to 2 carry 3 bits and type 3 carries 8, so exactly one of the two
                    // reads runs.
                    if (MixAdjustmentType < 3)
                        s.GetBits(3);
                    if (MixAdjustmentType == 3)
                        s.GetBits(8);

                    byte PerChannelScaling = (byte)s.GetBits(1);
                    // Per configuration, either one 6-bit value per output channel counted from
                    // the mask, or a single shared 6-bit value.
                    for (int nConfig = 0; nConfig < nMixOutConfigs; nConfig++)
                    {
                        if (PerChannelScaling != 0)
                        {
                            for (int nChannel = 0; nChannel < MixOutChannelCounts[nConfig]; nChannel++)
                                s.GetBits(6);
                        }
                        else
                        {
                            s.GetBits(6);
                        }
                    }
                    // Per configuration, each channel of the asset and of its embedded 6- and
                    // 2-channel downmixes has a map of the output channels it feeds, and a 6-bit
                    // coefficient for each bit set in the map.
                    for (int nConfig = 0; nConfig < nMixOutConfigs; nConfig++)
                        for (int nChannel = 0; nChannel < ChannelCount + 6 * EmbeddedSix + 2 * EmbeddedStereo; nChannel++)
                            for (int Map = (int)s.GetBits((byte)MixOutChannelCounts[nConfig]); Map != 0; Map &= Map - 1)
                                s.GetBits(6);
                }

                // Only mode 0 carries the 12-bit core extension mask.
                byte CodingMode = (byte)s.GetBits(2);
                if (CodingMode == 0)
                    CoreExtensionMask = (int)s.GetBits(12);
            }

            /// <summary>
            /// Scans frames from the current stream position to the end, writing a record per frame
            /// to each non-null writer; fs is always closed before the end record is written, and
            /// an abort returns early without setting Duration or writing end records.
            /// </summary>
            public void Initialize(FileStream fs, BinaryWriter junk, StreamWriter md2, Options opt, string fname)
            {
                BitStreamReader s = new BitStreamReader(fs);

                ulong pts = 0;
                long FramePos = 0;
                long FrameIndex = 0;
                long fileLength = fs.Length;

                //Skip the DTSHD file header up to the stream data chunk
                if (s.NextBits(40) == 0x4454534844)
                {
                    int i;
                    // Peeks 64 bits at each byte offset, moving one byte at a time for up to 1000
                    // bytes, to find the stream data chunk's marker.
                    for (i = 0; (s.NextBits(64) != 0x5354524D44415441) && i < 1000; i++)
                    {
                        s.SkipBytes(1);
                    }

                    // Running out of tries means no chunk marker was found, so parsing stops
                    // before any frame is read.
                    if (i == 1000)
                    {
                        throw new Exception("Couldn't find 0x40 0x40 0xA5 0xD0 Sync word in the file after 1000 bytes, not a DTHD LBR file.");
                    }

                    // Skips the 8-byte marker and 8 more bytes; FramePos then tracks that same
                    // absolute offset, since scanning started at byte 0.
                    s.SkipBytes(16);
                    FramePos = i + 16;
                }

                try
                {
                    if (!s.Eof)
                    {
                        // Each pass handles one frame starting at FramePos and stops once fewer
                        // than two bytes remain.
                        while (FramePos + 1 < fileLength)
                        {
                            // The 64-bit peek runs only when 8 bytes remain, so it never reads
                            // past the end; either of the two markers ends the frame loop.
                            if (fileLength - FramePos >= 8)
                            {
                                if (s.NextBits(64) == 0x4E4156492D54424C || s.NextBits(64) == 0x54494D45434F4445)
                                    break;
                            }

                            DTSExtensionHeader audio = ReadDTSHDHeader(s);
                            // Seeks past the header, whose stored length plus one is its byte
                            // size, to read the next 32 bits.
                            s.Position = FramePos + audio.ExtHeaderLength + 1;

                            audio.TotalHeaderLength = (uint)s.GetBits(32);

                            // Only the first frame sets the header copy and clock rates; later
                            // frames are indexed with these values even if their own headers
                            // differ.
                            if (!AudioInitialized)
                            {
                                AudioHeader = new DTSExtensionHeader();
                                audio.CloneTo(AudioHeader);

                                // Index 3 matches no case, so audio_frequency keeps its value, 1
                                // at first.
                                switch (AudioHeader.ExSAmplingFrequencyIndex)
                                {
                                    case 0:
                                        audio_frequency = 32000;
                                        break;
                                    case 1:
                                        audio_frequency = 44100;
                                        break;
                                    case 2:
                                        audio_frequency = 48000;
                                        break;
                                }

                                // ExSAmplingFrequency holds samples per frame, so for 1024 this is
                                // 92160000 clock ticks of samples to be divided by the sample
                                // rate.
                                sampling_frequency = AudioHeader.ExSAmplingFrequency * 90000;

                                AudioInitialized = true;
                            }

                            // FrameIndex is post-incremented, so the first frame gets index 0 and
                            // a pts of exactly 131070.
                            pts = getPts(FrameIndex++);
                            FrameCount++;

                            if (junk != null)
                            {
                                // Little-endian record of 25 bytes: type, attributes, 4-byte size,
                                // 8-byte position, then the pts twice as a high byte plus low 32
                                // bits, and a trailing zero byte.
                                junk.Write((byte)0x10);//HD LBR Streamn
                                junk.Write((byte)0);//Attributes
                                junk.Write((uint)(audio.ExtStreamLength + 1));
                                junk.Write(FramePos);
                                junk.Write((byte)((pts >> 32) & 0xff));
                                junk.Write((uint)(pts & 0xFFFFFFFF));
                                junk.Write((byte)((pts >> 32) & 0xff));
                                junk.Write((uint)(pts & 0xFFFFFFFF));
                                junk.Write((byte)0);
                            }

                            if (md2 != null)
                            {
                                // Same fields as the binary record in text form; X8 pads hex to at
                                // least 8 digits.
                                md2.WriteLine("M " + (audio.ExtStreamLength + 1).ToString().PadLeft(13) + "\t" +
                                        FramePos.ToString().PadLeft(20) + "\t"
                                        + pts.ToString().PadLeft(13) + "\t" + pts.ToString("X8") + "\t" +
                                        pts.ToString().PadLeft(13) + "\t" + pts.ToString("X8") + "\t00");
                            }

                            // The next frame starts right after this one, so seeking here resyncs
                            // the reader whatever the header parse consumed.
                            FramePos += audio.ExtStreamLength + 1;
                            s.Position = FramePos;

                            // Reports every 4096 frames, using the same mebibyte unit as
                            // MaxProgress, and hands over the warnings gathered so far.
                            if ((OnProgress != null) && (FrameIndex & 4095) == 0)
                            {
                                bool abort;
                                OnProgress.Invoke((int)(FramePos >> 20), out abort, Warnings); //1 Mb done
                                Warnings = new ErrorWarningList();
                                if (abort == true)
                                {
                                    return;
                                }
                            }
                            // Lets the Windows Forms message loop run between frames so the UI
                            // stays responsive during long files.
                            Application.DoEvents();
                        }
                    }
                }
                catch (UeofException ue)
                {
                    // An end-of-data exception and any other exception are logged with different
                    // flags; either one ends the frame loop, keeping the frames already written.
                    Warnings.Add(new ExceptionLogItem(false, ue));
                }
                catch (Exception e)
                {
                    Warnings.Add(new ExceptionLogItem(true, e));
                }
                finally
                {
                    // Closes the input on normal exit, abort or exception, before the end record
                    // is built.
                    fs.Close();
                }

                if (OnProgress != null)
                {
                    bool abort;
                    // A final call with value 0 delivers warnings from the catch blocks, which
                    // would otherwise be lost.
                    OnProgress.Invoke(0, out abort, Warnings);
                    Warnings = new ErrorWarningList();
                    if (abort == true)
                    {
                        return;
                    }
                }
                Application.DoEvents();

                // The pts one frame past the last gives the stream end; with no frames it equals
                // the 131070 offset, so Duration is zero.
                pts = getPts(FrameIndex);
                // One 90 kHz tick is 10000000 / 90000 = 1000/9 TimeSpan ticks of 100 ns, so 1920
                // clock ticks give 213333 ticks, about 21.3 ms.
                Duration = new TimeSpan((long)((pts - 131070) * 1000) / 9);

                if (junk != null)
                {
                    // The end record keeps the 25-byte layout with type 0x20, zero size and
                    // position, and the end pts only in the second timestamp slot.
                    junk.Write((byte)0x20);
                    junk.Write((byte)0);
                    junk.Write((uint)0);
                    junk.Write((long)0);
                    junk.Write((byte)0);
                    junk.Write((uint)0);
                    junk.Write((byte)((pts >> 32) & 0xff));
                    junk.Write((uint)(pts & 0xFFFFFFFF));
                    junk.Write((byte)0);
                }

                if (md2 != null)
                {
                    // The text end line has zeros except in the second timestamp pair, matching
                    // the binary end record.
                    md2.WriteLine("M " + 0.ToString().PadLeft(13) + "\t" +
                            0.ToString().PadLeft(20) + "\t"
                            + 0.ToString().PadLeft(13) + "\t" + 0.ToString("X8") + "\t" +
                            pts.ToString().PadLeft(13) + "\t" + pts.ToString("X8") + "\t00");
                }
            }
        }
    }
}
