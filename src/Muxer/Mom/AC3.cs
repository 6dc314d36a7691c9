/*
 * Indexes an AC-3 elementary stream, possibly with E-AC-3 frames mixed in, and writes up to three
 * side files: a binary unit map, a text copy of that map, and a key=value stream description.
 * Ac3.CreateMaps picks the output path and opens the requested writers. It then hands the open
 * input stream to audio_sequence.Load, which walks the stream frame by frame. For each frame Load
 * parses the header, checks it against the first and previous frames, and writes one map record;
 * it adds an end-of-stream record at the end. Load closes the input itself, after which CreateMaps
 * closes the writers, scans the error list and deletes the outputs if an error was logged.
 */
using System;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.IO;
using System.Windows.Forms;
using Muxer.Utils;

namespace Muxer.Mom
{
    public class Ac3: MediaFile
    {
        /// <summary>
        /// Input stream opened by the constructor with a 64 KiB buffer; Load closes it, so reading
        /// is no longer possible after the first CreateMaps call.
        /// </summary>
        protected BufferedStream InFile;
        /// <summary>
        /// Replaced by CreateMaps on each call; afterwards it holds the counts, duration and
        /// first-frame headers that the description file was written from.
        /// </summary>
        public audio_sequence sequence;

        public Ac3(string FileName): base(FileName)
        {
            
            InFile = new BufferedStream(new FileStream(FileName, FileMode.Open, FileAccess.Read, FileShare.Read), 1024*64);
        }

        /// <summary>
        /// Progress range in whole MiB, on the same scale as the global_start &gt;&gt; 20 values
        /// Load reports; e.g. a 5,242,880-byte file gives 5.
        /// </summary>
        public override int MaxProgress()
        {
            return (int)(InFile.Length >> 20);
        }

        /// <summary>
        /// Relays audio_sequence progress to the MediaFile handler; with no handler attached, abort
        /// stays false and Load keeps going.
        /// </summary>
        private void sequence_progress(int value, out bool abort, ErrorWarningList ewl)
        {            
            abort = false;
            if (progress != null)
                progress(value, out abort, ewl);    
        }

        /// <summary>
        /// Runs one full indexing pass. All outputs share one base path: either the input path
        /// itself, or, with UseMESManager, the hash name placed in a TempDir subfolder named after
        /// its first two characters. Error entries in the list Load leaves behind cause each
        /// written file to be deleted. The exception with the first error's text is thrown only
        /// from the Mes branch.
        /// </summary>
        public override void CreateMaps(Options options, bool UseMESManager, string MESManagerDir)
        {            
            string ouputfilename = FileName;

            if (UseMESManager)
            {
                // A null MESManagerDir keeps whatever TempDir is already set.
                if (MESManagerDir != null)
                    MESManager.MESManager.TempDir = MESManagerDir;
                string mesManagerFileName = MESManager.MESManager.GetHashFileName(FileName);
                // Directory.CreateDirectory does nothing when the folder already exists.
                string Dir = mesManagerFileName.Substring(0, 2);
                DirectoryInfo di = Directory.CreateDirectory(MESManager.MESManager.TempDir + @"/" + Dir);
                ouputfilename = MESManager.MESManager.TempDir + @"/" + Dir + @"/" + mesManagerFileName;
            }
            // A fresh sequence on each call, so its counters and first-frame headers start empty.
            sequence = new audio_sequence();
            sequence.progress += new audio_sequence.OnProgressDelegate(sequence_progress);
            FileStream momFile = null;
            BinaryWriter mom = null;
            FileStream momtxtFile = null;
            StreamWriter momtxt = null;
            if (options.OutputFilesOptions.Mom)
            {
                momFile = new FileStream(ouputfilename + (UseMESManager ? ".MOM" : ".mpm"), FileMode.Create, FileAccess.Write, FileShare.Read);
                mom = new BinaryWriter(new BufferedStream(momFile, 1024*64));
                // The seven-character signature comes first; BinaryWriter's default UTF-8 encoding
                // writes each of these ASCII chars as one byte.
                mom.Write('m');
                mom.Write('o');
                mom.Write('m');
                mom.Write('0');
                mom.Write('2');
                mom.Write('0');
                mom.Write('0');
            }

            if (options.OutputFilesOptions.MomTxt)
            {
                momtxtFile = new FileStream(ouputfilename + ".momtxt", FileMode.Create, FileAccess.Write, FileShare.Read);
                momtxt = new StreamWriter(new BufferedStream(momtxtFile, 1024*64));
                // Header row for the text map; Load writes one row per frame after it.
                momtxt.WriteLine("Numbering     Length Global Start Numbering	Start	Global Stop Numbering	Stop");
            }
            
            // Load writes all per-frame records plus the end record, and closes InFile in its
            // finally block, so the Close below closes the same stream a second time.
            sequence.Load(InFile, mom, momtxt, options, FileName);
            InFile.Close();
            // Only the first Error entry's text is kept; warnings and later errors leave
            // ErrorMessage unchanged.
            ErrorWarningList list = sequence.GetErrorWarning();
            bool ErrorOccure = false;
            string ErrorMessage = "";
            for (int i = 0; i < list.Values.Count; i++)
                if (list.Values[i].Type == ErrorWarningInformation.Error)
                {
                    ErrorOccure = true;
                    ErrorMessage = list.Values[i].GetText();
                    break;
                }
            if (options.OutputFilesOptions.Mom)
            {
                // Closing the BinaryWriter flushes and closes the BufferedStream beneath it, so
                // the map is complete on disk before a possible delete.
                mom.Close();
                momFile.Close();
                if (ErrorOccure)
                    File.Delete(ouputfilename + (UseMESManager ? ".MOM" : ".mpm"));
            }
            if (options.OutputFilesOptions.MomTxt)
            {
                momtxt.Close();
                momtxtFile.Close();
                if (ErrorOccure)
                    File.Delete(ouputfilename + ".momtxt");
            }
            // Description file in the AC-3 or the E-AC-3 key layout, depending on whether Load met
            // any E-AC-3 frame.
            if (options.OutputFilesOptions.Mes)
            {
                using (StreamWriter bw = new StreamWriter(ouputfilename + (UseMESManager ? ".MESTR1" : ".mes")))
                {
                    bw.WriteLine("MesFile=002");
                    bw.WriteLine("TrackType=Audio");
                    if (sequence.firstEC3Header != null)
                        bw.WriteLine("AudioType=Enhanced_AC-3");
                    else
                        bw.WriteLine("AudioType=AC-3");
                    bw.WriteLine("AC3Extension=True");
                    bw.WriteLine("Container=Elementary_stream");
                    // BlocksCount counts AC-3 frames only, while UnitsCount counts every frame; a
                    // stream that alternates AC-3 and E-AC-3 frames therefore has UnitsCount equal
                    // to twice BlocksCount.
                    bw.WriteLine("BlocksCount=" + sequence.blocks_count);
                    bw.WriteLine("UnitsCount=" + sequence.units_count);
                    bw.WriteLine("LastUnitCompleteness=Complete");
                    bw.WriteLine("FrameWorkTime=THEORETICAL");
                    if (sequence.firstEC3Header != null)
                    {
                        bw.WriteLine("FsCod=" + sequence.firstEC3Header.fscod);
                        bw.WriteLine("FrmSiz=" + sequence.firstEC3Header.frmsiz);
                        bw.WriteLine("FrameSize=" + sequence.firstEC3Header.FrameSize);
                        bw.WriteLine("BsId=" + sequence.firstEC3Header.bsid);
                        bw.WriteLine("AcMod=" + sequence.firstEC3Header.acmod);
                        bw.WriteLine("FsCodAC3=" + sequence.firstAC3Header.FsCode);
                        bw.WriteLine("FrmSizCodAC3=" + sequence.firstAC3Header.FrameSizeCode);
                        // The shift drops the low bit of the frame-size code, so both codes of a
                        // pair give one value; e.g. 28 and 29 both give 14.
                        bw.WriteLine("FrmSizCodAC3SevenBits=" + (sequence.firstAC3Header.FrameSizeCode >> 1));
                        bw.WriteLine("BsIdAC3=" + sequence.firstAC3Header.BsId);
                        bw.WriteLine("BsModAC3=" + sequence.firstAC3Header.BsMode);
                        bw.WriteLine("AcModAC3=" + sequence.firstAC3Header.AcMode);
                        bw.WriteLine("LfeOnAC3=" + (sequence.firstAC3Header.Lfe == 0 ? "False" : "True"));
                        if (sequence.firstAC3Header.langCodePresent != 0)
                            bw.WriteLine("LangCodePresentAC3=" + sequence.firstAC3Header.langCode);
                        // With E-AC-3 present, FsCodEnhancedAC3 comes from the E-AC-3 header and
                        // FsCod6BitEnhancedAC3 from the AC-3 header; in the AC-3 branch the latter
                        // repeats FsCod.
                        bw.WriteLine("FsCodEnhancedAC3=" + sequence.firstEC3Header.fscod);
                        bw.WriteLine("FsCod6BitEnhancedAC3=" + sequence.firstAC3Header.FsCode);
                    }
                    else
                    {
                        bw.WriteLine("FsCod=" + sequence.firstAC3Header.FsCode);
                        bw.WriteLine("FrmSizCod=" + sequence.firstAC3Header.FrameSizeCode);
                        bw.WriteLine("FrmSizCodSevenBits=" + (sequence.firstAC3Header.FrameSizeCode >> 1));
                        bw.WriteLine("BsId=" + sequence.firstAC3Header.BsId);
                        bw.WriteLine("BsMod=" + sequence.firstAC3Header.BsMode);
                        bw.WriteLine("AcMod=" + sequence.firstAC3Header.AcMode);
                        bw.WriteLine("LfeOn=" + (sequence.firstAC3Header.Lfe == 0 ? "False" : "True"));
                        if (sequence.firstAC3Header.langCodePresent != 0)
                            bw.WriteLine("LangCodePresent=" + sequence.firstAC3Header.langCode);
                        bw.WriteLine("FsCod6BitEnhancedAC3=" + sequence.firstAC3Header.FsCode);
                    }
                    // The duration is the end time that Load computed from its 1/90000 s
                    // numbering.
                    bw.WriteLine("Duration=" + TimeSpanConverter.ToString(sequence.duration));
                    bw.WriteLine("FilenameSuffix=elementary_stream");
                    // The value is 1 when the first AC-3 frame was stored byte-swapped, otherwise
                    // 0.
                    bw.WriteLine("LittleEndian=" + sequence.firstAC3Header.LittleEndian.ToString());
                    // The type code is 0x84 with E-AC-3 present and 0x81 otherwise, and the flag
                    // after the presentation type is 1 only for fscod 0. The bit rate is
                    // whole-file bits per second: e.g. 1,536,000 bytes over 32 s gives 1,536,000 ×
                    // 8 / 32 = 384,000.
                    WriteAudioMes(bw, sequence.firstEC3Header != null ? 0x84 : 0x81, Ac3PresentationType(sequence.firstAC3Header.AcMode), sequence.firstAC3Header.FsCode == 0 ? 1 : 0, sequence.blocks_count, sequence.duration, (long)(new FileInfo(FileName).Length * 8 / sequence.duration.TotalSeconds));
                    WriteAc3Mes(bw, sequence.firstAC3Header.FrameSizeCode, sequence.firstAC3Header.AcMode, sequence.firstAC3Header.BsId, sequence.firstAC3Header.BsMode, sequence.firstAC3Header.langCodePresent, sequence.firstAC3Header.langCode);
                    bw.Close();
                    // The file is written and closed in full, then deleted on error, and the
                    // exception leaves CreateMaps from here.
                    if (ErrorOccure)
                    {
                        File.Delete(ouputfilename + (UseMESManager ? ".MESTR1" : ".mes"));
                        throw new Exception(ErrorMessage);
                    }
                }
            }
        }        

        /// <summary>
        /// Holds parse state for one pass. Counters and first-frame flags are never reset, so each
        /// Load call needs a fresh instance.
        /// </summary>
        public class audio_sequence
        {
            /// <summary>
            /// Load swaps in a new list after each in-loop progress report. GetErrorWarning
            /// afterwards therefore holds only the entries logged since the last such report;
            /// earlier entries reach the caller only through the callback.
            /// </summary>
            protected ErrorWarningList ewl;
            /// <summary>
            /// Public field, so handlers are attached with +=; Load calls it every 4096 blocks and
            /// once more after the loop.
            /// </summary>
            public OnProgressDelegate progress;

            /// <summary>
            /// End time of the last block, set near the end of Load; it stays zero if the final
            /// callback aborts.
            /// </summary>
            public TimeSpan duration;
            /// <summary>
            /// units_count counts every frame; blocks_count counts AC-3 frames only.
            /// </summary>
            public long units_count;            
            public long blocks_count;
          
            /// <summary>
            /// Copy of the first AC-3 header; the description file reads it, and its FsCode fixes
            /// sampleRate for the whole stream.
            /// </summary>
            public AC3Header firstAC3Header;
            /// <summary>
            /// Stays null until the first E-AC-3 frame, and that null test selects the E-AC-3
            /// layout in CreateMaps.
            /// </summary>
            public Ec3.audio_sequence.EC3Header firstEC3Header;
            /// <summary>
            /// Last AC-3 header seen, used for the frame-to-frame consistency checks.
            /// </summary>
            public AC3Header prevAC3Header;
            /// <summary>
            /// Set after the first AC-3 frame passes through the specification checks, so those
            /// checks run only once.
            /// </summary>
            public bool first_frame_data_set;

            public delegate void OnProgressDelegate(int value, out bool abort, ErrorWarningList ewl);            

            public audio_sequence()
            {
                ewl = new ErrorWarningList();
                firstAC3Header = new AC3Header();
                prevAC3Header = new AC3Header();
                // numberingRate equals 1536 × 90000, so each block lasts 1536 / sampleRate seconds
                // in 1/90000 s units. sampleRate stays 1 until the first AC-3 frame sets it from
                // fscod.
                numberingRate = 138240000;
                sampleRate = 1;
            }

            /// <summary>
            /// Returns the live list, not a copy; see ewl for which entries it still holds.
            /// </summary>
            public ErrorWarningList GetErrorWarning()
            {
                return ewl;
            }

            /// <summary>
            /// Progress range in MiB for a BitStreamReader, on the same scale as Load's reports.
            /// </summary>
            public static int MaxProgress(BitStreamReader bsr)
            {
                return (int)(bsr.Length >> 20);
            }
           
            long numberingRate;
            long sampleRate;
            /// <summary>
            /// startBlock is never assigned here, so it stays 0.
            /// </summary>
            long startBlock;

            /// <summary>
            /// Start time of block val in 1/90000 s, offset by 131070. E.g. at 48 kHz each block
            /// adds 138240000 / 48000 = 2880, so block 10 gives 28800 + 131070 = 159870. The
            /// multiply comes before the divide, so at 44.1 kHz truncation happens once per call
            /// rather than building up across blocks.
            /// </summary>
            private UInt64 GetNumbering(long val)
            {
                return (UInt64)((val - startBlock) * numberingRate / sampleRate + 131070);
            }

            /// <summary>
            /// Nominal bit rates in kbit/s, indexed by the 6-bit frame-size code; the codes come in
            /// pairs that share one rate, 38 entries in all.
            /// </summary>
            public static int[] BitRateCodes = new int[] {
                32, 32,
                40, 40,
                48, 48,
                56, 56,
                64, 64,
                80, 80,
                96, 96,
                112, 112,
                128, 128,
                160, 160,
                192, 192,
                224, 224,
                256, 256,
                320, 320,
                384, 384,
                448, 448,
                512, 512,
                576, 576,
                640, 640
                
            };

            /// <summary>
            /// Sample rates indexed by the 2-bit fscod.
            /// </summary>
            public static int[] SampleRateCodes = new int[] {
                48000,
                44100,
                32000,
                48000
            };

            /// <summary>
            /// This table, ChannelsNumber and ChannelsOrderCodes are all indexed by the 3-bit
            /// acmod.
            /// </summary>
            public static string[] ChannelsCodes = new string[] {
                "Dual mono (1+1)",
                "Mono (1/0)",
                "Stereo (2/0)",
                "Surround centre, 3 front channels (3/0)",
                "Surround, 1 rear channel (2/1)",
                "Surround centre, 1 rear channel (3/1)",
                "Surround, 2 rear channels (2/2)",
                "Surround centre, 2 rear channels (3/2)"
            };

            /// <summary>
            /// Full-bandwidth channel counts; the separate Lfe bit is not included.
            /// </summary>
            public static int[] ChannelsNumber = new int[] {
                2,
                1,
                2,
                3,
                3,
                4,
                4,
                5
            };

            public static string[] ChannelsOrderCodes = new string[] {
                "Dual mono (1+1) (no order)",
                "Mono (no order)",
                "L, R (left, right)",
                "L, C, R (left, centre, right)",
                "L, R, S (left, right, surround)",
                "L, C, R, S (left, centre, right, surround)",
                "L, R, SL, SR (left, right, left surround, right surround)",
                "L, C, R, SL, SR (left, centre, right, left surround, right surround)"
            };

            /// <summary>
            /// Service-type text indexed by the 3-bit bsmod.
            /// </summary>
            public static string[] BsModeCodes = new string[] {
                "Main audio service: complete main (CM)",
                "Main audio service: music and effects (ME)",
                "Associated service: visually impaired (VI)",
                "Associated service: hearing impaired (HI)",
                "Associated service: dialogue (D)",
                "Associated service: commentary (C)",
                "Associated service: emergency (E)",
                "Associated service: voice over (VO)/karaoke"
            };

            /// <summary>
            /// Frame sizes in 16-bit words per frame-size code, 38 entries; GetAC3Info doubles the
            /// value to get bytes.
            /// </summary>
            public static int[] FrameSize32Khz = new int[] {
                96,
                96,
                120,
                120,
                144,
                144,
                168,
                168,
                192,
                192,
                240,
                240,
                288,
                288,
                336,
                336,
                384,
                384,
                480,
                480,
                576,
                576,
                672,
                672,
                768,
                768,
                960,
                960,
                1152,
                1152,
                1344,
                1344,
                1536,
                1536,
                1728,
                1728,
                1920,
                1920
            };

            /// <summary>
            /// At 44.1 kHz the two codes of a pair differ by one word; e.g. codes 0 and 1 give 69
            /// and 70 words, that is 138 and 140 bytes.
            /// </summary>
            public static int[] FrameSize441Khz = new int[] {
                69,
                70,
                87,
                88,
                104,
                105,
                121,
                122,
                139,
                140,
                174,
                175,
                208,
                209,
                243,
                244,
                278,
                279,
                348,
                349,
                417,
                418,
                487,
                488,
                557,
                558,
                696,
                697,
                835,
                836,
                975,
                976,
                1114,
                1115,
                1253,
                1254,
                1393,
                1394
            };

            /// <summary>
            /// E.g. code 28 gives 768 words, a 1536-byte frame.
            /// </summary>
            public static int[] FrameSize48Khz = new int[] {
                64,
                64,
                80,
                80,
                96,
                96,
                112,
                112,
                128,
                128,
                160,
                160,
                192,
                192,
                224,
                224,
                256,
                256,
                320,
                320,
                384,
                384,
                448,
                448,
                512,
                512,
                640,
                640,
                768,
                768,
                896,
                896,
                1024,
                1024,
                1152,
                1152,
                1280,
                1280
            };

            
            public class AC3Header
            {
                public int Sync;
                public int CRC;
                public byte FsCode;
                public byte FrameSizeCode;
                public byte BsId;
                public byte BsMode;
                public byte AcMode;
                public byte CMixLev;
                public byte SurMixLev;
                public byte DSurMode;
                public byte Lfe;
                public byte langCodePresent;
                public byte langCode;
                public int FrameSize;
                /// <summary>
                /// Set to 1 when each byte pair of the frame was swapped.
                /// </summary>
                public int LittleEndian = 0;
                /// <summary>
                /// Copies every field into the argument, not from it; callers pass the header that
                /// is to be overwritten.
                /// </summary>
                public void Clone(AC3Header value)
                {
                    value.Sync = Sync;
                    value.CRC = CRC;
                    value.FsCode = FsCode;
                    value.FrameSizeCode = FrameSizeCode;
                    value.BsId = BsId;
                    value.BsMode = BsMode;
                    value.AcMode = AcMode;
                    value.CMixLev = CMixLev;
                    value.SurMixLev = SurMixLev;
                    value.DSurMode = DSurMode;
                    value.Lfe = Lfe;
                    value.FrameSize = FrameSize;
                    value.langCodePresent = langCodePresent;
                    value.langCode = langCode;
                    value.LittleEndian = LittleEndian;
                }
            }

            /// <summary>
            /// Parses an AC-3 header from the start of Buffer. A swapped sync in bytes 0 and 1
            /// marks a byte-swapped frame, and every byte pair is then swapped in place, so the
            /// caller's array changes too. The fields are read in AC-3 order up to the language
            /// code, at most 79 bits, so the 10 frame bytes that Load supplies are enough.
            /// </summary>
            public static AC3Header GetAC3Info(byte[] Buffer)
            {
                AC3Header value = new AC3Header();
                if ((Buffer[0] == 0x77) && (Buffer[1] == 0x0B))
                {
                    value.LittleEndian = 1;
                    for (int i = 0; i < Buffer.Length / 2; i++)
                    {
                        byte _tmp = Buffer[i * 2];
                        Buffer[i * 2] = Buffer[i * 2 + 1];
                        Buffer[i * 2 + 1] = (byte)_tmp;
                    }
                }
                BitArrayReader bsr = new BitArrayReader(Buffer);
                value.Sync = (int)bsr.GetBits(16);
                // Accepts the sync in either byte order (0x0B77 = 2935, 0x770B = 30475); anything
                // else throws, and Load logs that as an error.
                if (value.Sync != 2935 && value.Sync != 30475)
                    throw new IncorrectValueException("Incorrect unit sync. AC3 Syncword should be 0x0B77.", "syncword=0x" + value.Sync.ToString("X4"));
                value.CRC = (int)bsr.GetBits(16);
                value.FsCode = (byte)bsr.GetBits(2);
                // fscod 3 has no frame-size table and is rejected.
                if (value.FsCode > 2)
                    throw new IncorrectValueException("fscod", value.FsCode);
                value.FrameSizeCode = (byte)bsr.GetBits(6);
                value.BsId = (byte)bsr.GetBits(5);
                value.BsMode = (byte)bsr.GetBits(3);
                value.AcMode = (byte)bsr.GetBits(3);
                // Optional fields follow AC-3 syntax: centre mix level for acmod 3, 5 and 7,
                // surround mix level for acmod 4 to 7, and surround mode only for acmod 2. Reading
                // a field that is absent would shift every later field.
                if (((value.AcMode & 1) != 0) && (value.AcMode != 1))
                    value.CMixLev = (byte)bsr.GetBits(2);
                if ((value.AcMode & 4) != 0)
                    value.SurMixLev = (byte)bsr.GetBits(2);
                if (value.AcMode == 2)
                    value.DSurMode = (byte)bsr.GetBits(2);
                value.Lfe = (byte)bsr.GetBits(1);
                // Skips the 5-bit dialogue normalisation field and, when its flag is set, the
                // 8-bit compression value, to reach the language-code flag.
                bsr.GetBits(5);
                if (bsr.GetBits(1) != 0)
                    bsr.GetBits(8);
                value.langCodePresent = (byte)bsr.GetBits(1);
                if (value.langCodePresent != 0)
                    value.langCode = (byte)bsr.GetBits(8);
                // Byte size from the table for this sample rate; e.g. fscod 0 with code 28 gives
                // 768 × 2 = 1536.
                switch (value.FsCode)
                {
                    case 0:
                        value.FrameSize = FrameSize48Khz[value.FrameSizeCode] * 2;
                        break;
                    case 1:
                        value.FrameSize = FrameSize441Khz[value.FrameSizeCode] * 2;
                        break;
                    case 2:
                        value.FrameSize = FrameSize32Khz[value.FrameSizeCode] * 2;
                        break;
                }
                bsr = null;
                return value;
            }

            /// <summary>
            /// Walks bsr frame by frame while global_start, the byte offset of the current frame,
            /// is more than one byte short of the end. Each pass reads 10 header bytes and
            /// classifies the frame by bsid. It then checks order and consistency, writes one map
            /// record and skips the frame body. Exceptions end the loop and are logged instead of
            /// thrown, and bsr is closed in finally. The end time and end record follow unless the
            /// final callback aborts.
            /// </summary>
            public void Load(BufferedStream bsr, BinaryWriter mom, StreamWriter momtxt, Options options, string FileName)
            {
                UInt64 numbering = 0;
                long global_start = 0;
                // Index of the last counted AC-3 block; it starts at -1 so the first AC-3 frame
                // becomes block 0.
                long _block = -1;                
                long _length = bsr.Length;
                // 18 bytes are read so that a 16-byte prefix ending in a sync word shows up at
                // b[16] and b[17].
                byte[] b = new byte[18];
                // Scratch space used only to skip bytes; it must hold the largest frame body,
                // frame_size - 10.
                byte[] Buffer = new byte[30000];
                try
                {
                    // prev_EC3 is true right after an AC-3 frame and false after an E-AC-3 frame,
                    // so it marks that an E-AC-3 frame may follow; first_ec3 turns true at the
                    // first E-AC-3 frame and stays true.
                    bool prev_EC3 = false;
                    bool first_ec3 = false;
                    while (global_start + 1 < _length)
                    {
                        if (bsr.Read(b, 0, 18) == 0) break;
                        // Reading 18 bytes and stepping back 8 leaves the stream 10 bytes into the
                        // frame, which matches the frame_size - 10 skip below.
                        bsr.Position -= 8;
                        // A sync 16 bytes in with none at offset 0 means a 16-byte prefix sits
                        // before the frame. It is counted into global_start, its last 6 bytes are
                        // skipped (10 + 6 = 16), and the frame's first 10 bytes go into b.
                        if ((b[16] == 0x0B) && (b[17] == 0x77))
                            if ((b[0] != 0x0B) || (b[1] != 0x77))
                            {
                                // EC3 blue-ray header
                                global_start += 16;
                                // Skip 6 bytes
                                bsr.Read(Buffer, 0, 6);
                                bsr.Read(b, 0, 10);
                            }

                        AC3Header AC3hdr = null;
                        Ec3.audio_sequence.EC3Header EC3hdr = null;
                        // The top five bits of byte 5 are bsid in both AC-3 and E-AC-3 headers,
                        // and bsid 16 is taken as E-AC-3.
                        if (((b[5] >> 3) & 0x1F) == 16)
                        {
                            // An E-AC-3 frame must follow an AC-3 frame directly; otherwise the
                            // general catch logs this exception as an error and the pass ends.
                            if (!prev_EC3)
                                throw new Exception("Incorrect ES-AC3 sequnce. Elementary stream contains EC3-frame without AC3-frame before.");
                            EC3hdr = Ec3.audio_sequence.GetEC3Info(b);
                            first_ec3 = true;
                            prev_EC3 = false;
                            if (firstEC3Header == null)
                            {
                                firstEC3Header = new Ec3.audio_sequence.EC3Header();
                                EC3hdr.Clone(firstEC3Header);
                            }
                        }
                        else
                        {
                            // AC-3 frames may run back to back before the first E-AC-3 frame;
                            // after it, every AC-3 frame needs an E-AC-3 frame next. E.g. AC3,
                            // AC3, EC3, AC3, EC3 passes, but AC3, EC3, AC3, AC3 stops at the
                            // fourth frame.
                            if (first_ec3 && prev_EC3)
                                throw new Exception("Incorrect ES-AC3 sequnce. Two AC3-frames can't follow one by one");
                            // This call may byte-swap b in place.
                            AC3hdr = GetAC3Info(b);
                            prev_EC3 = true;
                        }
                        if (AC3hdr != null)
                        {
                            // On the first AC-3 frame, sampleRate is fixed and the fields are
                            // checked against the specification once. Each mismatch is logged with
                            // its option setting, and parsing goes on.
                            if (!first_frame_data_set)
                            {
                                AC3hdr.Clone(firstAC3Header);
                                switch (firstAC3Header.FsCode)
                                {
                                    case 0:
                                        sampleRate = 48000;
                                        break;
                                    case 1:
                                        sampleRate = 44100;
                                        break;
                                    case 2:
                                        sampleRate = 32000;
                                        break;
                                }
                                // Expected first-frame values are bsid 6 or 8, fscod 0, frame-size
                                // code 8 to 37, and acmod other than 0.
                                if ((firstAC3Header.BsId != 8) && (firstAC3Header.BsId != 6))
                                    ewl.Add(new FieldValueNotCoincideWithSpecificationWithOutValueLogItem(options.AC3Options.FieldValueNotCoincideWithSpecification.bsid, "bsid", firstAC3Header.BsId));
                                if (firstAC3Header.FsCode != 0)
                                    ewl.Add(new FieldValueNotCoincideWithSpecificationWithOutValueLogItem(options.AC3Options.FieldValueNotCoincideWithSpecification.fscod, "fscod", firstAC3Header.FsCode));
                                if ((firstAC3Header.FrameSizeCode < 8) || (firstAC3Header.FrameSizeCode > 37))
                                    ewl.Add(new FieldValueNotCoincideWithSpecificationWithOutValueLogItem(options.AC3Options.FieldValueNotCoincideWithSpecification.frmsizecod, "frmsizecod", firstAC3Header.FrameSizeCode));
                                if (firstAC3Header.AcMode == 0)
                                    ewl.Add(new FieldValueNotCoincideWithSpecificationWithOutValueLogItem(options.AC3Options.FieldValueNotCoincideWithSpecification.acmod, "acmod", firstAC3Header.AcMode));
                                AC3hdr.Clone(prevAC3Header);
                                first_frame_data_set = true;
                            }
                            else
                            {
                                // Later frames are compared with the previous AC-3 frame rather
                                // than the first, so a change is reported once, at the frame where
                                // it happens. _block + 1 is this frame's index because the counter
                                // advances below.
                                if (AC3hdr.BsId != prevAC3Header.BsId)
                                    ewl.Add(new AudioHomogeneityErrorLogItem(options.AC3Options.HomogeneityError.bsid, "bsid", AC3hdr.BsId, (int)(_block + 1), prevAC3Header.BsId));
                                if (AC3hdr.FsCode != prevAC3Header.FsCode)
                                    ewl.Add(new AudioHomogeneityErrorLogItem(options.AC3Options.HomogeneityError.fscod, "fscod", AC3hdr.FsCode, (int)(_block + 1), prevAC3Header.FsCode));
                                if (AC3hdr.FrameSizeCode != prevAC3Header.FrameSizeCode)
                                    ewl.Add(new AudioHomogeneityErrorLogItem(options.AC3Options.HomogeneityError.frmsizecod, "frmsizecod", AC3hdr.FrameSizeCode, (int)(_block + 1), prevAC3Header.FrameSizeCode));
                                if (AC3hdr.AcMode != prevAC3Header.AcMode)
                                    ewl.Add(new AudioHomogeneityErrorLogItem(options.AC3Options.HomogeneityError.acmod, "acmod", AC3hdr.AcMode, (int)(_block + 1), prevAC3Header.AcMode));
                                AC3hdr.Clone(prevAC3Header);
                            }
                        }
                        // The condition fails only for an E-AC-3 frame, which therefore shares the
                        // block index and numbering of the AC-3 frame before it.
                        if (((!first_ec3) || prev_EC3))
                        {
                            _block++;
                            blocks_count++;
                        }
                        numbering = GetNumbering(_block);
                        units_count++;
                        uint frame_size = 0;
                        byte UnitType = 16;
                        byte NALPresent = 1;
                        // True only for an E-AC-3 frame: it gets unit type 0, NALPresent 0 and the
                        // E-AC-3 size, while AC-3 frames get 16 and 1.
                        if (first_ec3 && (!prev_EC3))
                        {
                            frame_size = (uint)EC3hdr.FrameSize;
                            UnitType = 0;
                            NALPresent = 0;
                        }
                        else
                            frame_size = (uint)AC3hdr.FrameSize;
                        // 25-byte little-endian record: type, a zero byte, frame size and byte
                        // offset. Numbering follows twice, each time as bits 32–39 in one byte and
                        // then the low 32 bits, and NALPresent comes last.
                        if (mom != null)
                        {
                            mom.Write(UnitType);
                            mom.Write((byte)0);
                            mom.Write(frame_size);
                            mom.Write(global_start);
                            mom.Write((byte)(numbering >> 32));
                            mom.Write((uint)numbering);
                            mom.Write((byte)(numbering >> 32));
                            mom.Write((uint)numbering);
                            mom.Write(NALPresent);
                        }
                        // The format pads numbering to 14 digits and inserts literal colons; e.g.
                        // 159870 prints as 000000:001:59870.
                        if (momtxt != null)
                            momtxt.WriteLine((UnitType == 0 ? "False" : "True") + " " + frame_size.ToString().PadLeft(13) + " " + global_start.ToString().PadLeft(20) + " " + numbering.ToString().PadLeft(13) + "   " + numbering.ToString("000000:000:00000") + "     " + numbering.ToString().PadLeft(13) + "   " + numbering.ToString("000000:000:00000") + "  I");
                        // Skips the rest of the frame, since 10 bytes were already consumed; the
                        // next pass expects a frame start exactly frame_size bytes after this one.
                        bsr.Read(Buffer, 0, (int)frame_size - 10);                        
                        global_start += frame_size;
                        // Fires when the block index is a multiple of 4096, block 0 included; an
                        // E-AC-3 frame shares that index, so it fires a second time for that
                        // block.
                        if ((progress != null) && ((_block & 4095) == 0))
                        {
                            bool abort;
                            progress((int)(global_start >> 20), out abort, ewl);
                            // Entries already passed to the callback are dropped, so
                            // GetErrorWarning no longer holds them.
                            ewl = new ErrorWarningList();
                            // On abort, finally still closes bsr, but no end record is written and
                            // duration stays zero.
                            if (abort)
                                return;
                        }
                        // Processes pending Windows Forms messages after each frame so the UI
                        // keeps responding during the pass.
                        Application.DoEvents();
                    }
                }
                catch (UeofException ueofEx)
                {
                    // UeofException is logged with the flag false, and every other exception with
                    // true; the records written so far are kept either way.
                    ewl.Add(new ExceptionLogItem(false, ueofEx));                    
                }                 
                catch (Exception Ex)
                {
                    ewl.Add(new ExceptionLogItem(true, Ex));
                }
                finally
                {
                    // This is the same stream as Ac3.InFile.
                    bsr.Close();
                }                
                // The final report passes the remaining list; an abort here also skips the end
                // record.
                if (progress != null)
                {
                    bool abort;
                    progress(0, out abort, ewl);
                    if (abort)
                        return;
                }
                Application.DoEvents();
                // The start numbering of the block after the last one is the stream's end time.
                _block++;
                numbering = GetNumbering(_block);
                // A numbering unit is 1/90000 s and a TimeSpan tick is 1/10,000,000 s, so one unit
                // is 1000/9 ticks. E.g. 1000 blocks at 48 kHz: 2,880,000 × 1000 / 9 = 320,000,000
                // ticks, which is 32 s. With no frame read, _block becomes 0 and duration is zero.
                duration = new TimeSpan(((long)((numbering-131070) * 1000) / 9));                
                if (mom != null)
                {
                    // The end record keeps the 25-byte layout with type 0x20 and all fields zero,
                    // except the second numbering slot, which holds the end time.
                    mom.Write((byte)0x20);
                    mom.Write((byte)0);
                    mom.Write((uint)0);
                    mom.Write((long)0);
                    mom.Write((byte)0);
                    mom.Write((uint)0);
                    mom.Write((byte)(numbering >> 32));
                    mom.Write((uint)numbering);
                    mom.Write((byte)0);
                }
                // Text end row: zero fields, with the end numbering in the stop columns.
                if (momtxt != null)
                    momtxt.WriteLine("EndOfStream " + 0.ToString().PadLeft(13) + " " + 0.ToString().PadLeft(20) + " " + 0.ToString().PadLeft(13) + "   " + 0.ToString("000000:000:00000") + "     " + numbering.ToString().PadLeft(13) + "   " + numbering.ToString("000000:000:00000") + "  I");
            }
        }
    }
}
