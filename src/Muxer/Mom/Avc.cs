/*
 * Analyses one AVC video input file and writes the map and information files that describe it. The
 * constructor opens the input as a buffered read-only stream, and MaxProgress sizes the progress
 * range from that stream. CreateMaps picks an output base path, opens the optional binary and text
 * map writers, and passes them with the input to the nested video_sequence parser's Run. It then
 * closes every stream and, when enabled, writes a key=value information file from the fields the
 * parser filled in. CreateMaps closes the input, so each instance supports one CreateMaps call
 * after construction.
 */
using System;
using System.IO;
using Muxer.Utils;
using MESManager;


namespace Muxer.Mom
{
    public partial class Avc : MediaFile
    {
        /// <summary>
        /// Opened by the constructor and closed by CreateMaps once parsing ends; every other member
        /// that reads it must run before that close.
        /// </summary>
        protected BufferedStream InFile;

        /// <summary>
        /// Copied from the parser's B-pyramid result only when the information file is written; if
        /// that output is disabled it stays false.
        /// </summary>
        public bool BPyramidesDTSShifted = false;


        /// <summary>
        /// Reports the input length in whole mebibytes (length shifted right by 20), so a 300 MiB
        /// file gives 300 and anything under 1 MiB gives 0.
        /// </summary>
        public override int MaxProgress()
        {
            return (int)(InFile.Length >> 20);
        }


        public Avc(string FileName)
            : base(FileName)
        {
            // Shared read access lets other readers open the same file while it is being analysed;
            // the 64 KiB buffer serves the parser's reads.
            InFile = new BufferedStream(new FileStream(FileName, FileMode.Open, FileAccess.Read, FileShare.Read), 65536);
        }


        public override void CreateMaps(Options options, bool UseMESManager, string MESManagerDir)
        {
            // Local base path for every output file; it starts as the input name, so outputs land
            // beside the input unless the hashed layout below replaces it.
            string FileName = this.FileName;

            // In the hashed layout, outputs go under the temp dir in a subfolder named by the
            // first two characters of the hash, e.g. hash "ab12…" gives TempDir\ab\ab12…, and they
            // use the .MOM and .MESTR1 extensions instead of .mpm and .mes.
            if (UseMESManager)
            {
                if (MESManagerDir != null)
                    MESManager.MESManager.TempDir = MESManagerDir;

                var HashFileName = MESManager.MESManager.GetHashFileName(this.FileName);
                var SubDir = HashFileName.Substring(0, 2);

                // Creates the two-character subfolder before any output file is opened in it; the
                // call does nothing if the folder already exists.
                Directory.CreateDirectory(MESManager.MESManager.TempDir + @"\" + SubDir);

                FileName = MESManager.MESManager.TempDir + @"\" + SubDir + @"\" + HashFileName;
            }



            var AVCParser = new video_sequence();

            // Forwards parser progress to the inherited progress callback; Abort is preset to
            // false so parsing continues when no callback is attached.
            AVCParser.OnProgress = delegate (int Progress, out bool Abort, ErrorWarningList Errors)
            {
                Abort = false;
                if (progress != null)
                    progress(Progress, out Abort, Errors);
            };

            FileStream MOMFS = null;
            BinaryWriter MOMBW = null;

            FileStream MOMTxtFS = null;
            StreamWriter MOMTxtSW = null;

            SpiReader Spi = null;

            // Each output writer is created only when its option is set and stays null otherwise;
            // the closes below check the same options, so they never touch a null writer.
            if (options.OutputFilesOptions.Mom)
            {
                MOMFS = new FileStream(FileName + (UseMESManager ? ".MOM" : ".mpm"), FileMode.Create, FileAccess.Write, FileShare.Read);
                MOMBW = new BinaryWriter(new BufferedStream(MOMFS, 65536));
                // BinaryWriter's default UTF-8 encoding writes each of these ASCII characters as
                // one byte, giving the seven-byte signature "mom0200" ahead of whatever the parser
                // writes.
                MOMBW.Write('m');
                MOMBW.Write('o');
                MOMBW.Write('m');
                MOMBW.Write('0');
                MOMBW.Write('2');
                MOMBW.Write('0');
                MOMBW.Write('0');
            }

            if (options.OutputFilesOptions.MomTxt)
            {
                // The text map keeps the ".mom.txt" suffix in both path layouts.
                MOMTxtFS = new FileStream(FileName + ".mom.txt", FileMode.Create, FileAccess.Write, FileShare.Read);
                MOMTxtSW = new StreamWriter(new BufferedStream(MOMTxtFS, 65536));
                MOMTxtSW.WriteLine("Frame #\t                \tPict type\n\n\tPTS\t\t    DTS\t\tsize");
            }

            // The side file is looked up from the real input name, not the hashed output path; a
            // null result is written later as input type 0.
            Spi = SpiReader.TestSpiExistAndLoadIfIs(this.FileName);

            // The parser receives the output base path for any files it names itself, while Run is
            // given the original input name.
            AVCParser.OutMomSuffix = FileName;
            AVCParser.Run(InFile, MOMBW, MOMTxtSW, options, this.FileName, Spi);

            // Closed right after Run, so the input stream cannot be read again through this
            // instance.
            InFile.Close();

            if (options.OutputFilesOptions.Mom)
            {
                // Closing the BinaryWriter flushes its 64 KiB buffer into the file stream before
                // that stream is closed.
                MOMBW.Close();
                MOMFS.Close();
            }

            if (options.OutputFilesOptions.MomTxt)
            {
                MOMTxtSW.Close();
                MOMTxtFS.Close();
            }

            // Written only after Run returns, because every value comes from parser fields that
            // Run fills in; booleans are written as "1" or "0".
            if (options.OutputFilesOptions.Mes)
            {
                using (StreamWriter MES = new StreamWriter(FileName + (UseMESManager ? ".MESTR1" : ".mes")))
                {
                    MES.WriteLine("MUXER_ELEMENTARY_STREAM_INFORMATION_FILE_VERSION=1");

                    MES.WriteLine("muxer_type_for_input=" + (Spi == null ? "0" : ((int)Spi.Type).ToString()));
                    MES.WriteLine("chunk_size_is_set=" + (AVCParser.ChunkSizeIsSet ? "1" : "0"));
                    MES.WriteLine("chunk_size=" + (AVCParser.ChunkSize ? "1" : "0"));
                    MES.WriteLine("prebuffer=" + AVCParser.Prebuffer);
                    MES.WriteLine("postbuffer=" + AVCParser.Postbuffer);
                    MES.WriteLine("profile=" + AVCParser.Profile);
                    MES.WriteLine("frame_rate=" + AVCParser.FrameRate);
                    MES.WriteLine("profile_level=" + AVCParser.ProfileLevel);
                    MES.WriteLine("is_hierarchical_pframes=" + (AVCParser.IsHierarchicalPFrames ? "1" : "0"));
                    MES.WriteLine("is_data_incompleted=" + (AVCParser.IsDataIncompleted ? "1" : "0"));
                    MES.WriteLine("is_stream_interlaced=" + (AVCParser.IsStreamInterlaced ? "1" : "0"));
                    MES.WriteLine("aspect_ratio_idc=" + AVCParser.AspectRatioIdc);
                    MES.WriteLine("colour_primaries=" + AVCParser.ColourPrimaries);
                    MES.WriteLine("is_stream_stereo=" + (AVCParser.IsStreamStereo ? "1" : "0"));

                    // When the parser found no length, one is estimated from Postbuffer and the
                    // frame-rate index. Index 3 selects 25; Postbuffer 1000 gives 40 seconds,
                    // times 90000 gives 3,600,000, and times 1000/9 gives 400,000,000 TimeSpan
                    // ticks, which is 40 s. The seconds are truncated before multiplying, so 1001
                    // at 25 still gives 40 s.
                    if (AVCParser.Length.TotalMilliseconds == 0)
                    {
                        try
                        {
                            double[] NominalFramesSec = { 23, 23.976, 24, 25, 29.97, 30, 50, 59.94, 60 };
                            double NormFrameRate = NominalFramesSec[AVCParser.FrameRate];
                            long TicksBySec = (long)(AVCParser.Postbuffer / NormFrameRate) * 90000;
                            AVCParser.Length = new TimeSpan(TicksBySec * 1000 / 9);
                        }
                        catch { }
                    }

                    MES.WriteLine("length=" + TimeSpanConverter.ToString(AVCParser.Length));
                    MES.WriteLine("frames_number=" + AVCParser.FramesNumber);
                    // Both first-timestamp bytes are written in hexadecimal with at least two
                    // digits.
                    MES.WriteLine("first_pts=" + AVCParser.FirstPts.ToString("X2"));
                    MES.WriteLine("first_dts=" + AVCParser.FirstDts.ToString("X2"));

                    MES.WriteLine("analyse_info_flags1_reserved1=" + (AVCParser.AnalyseInfoFlags1Reserved1 ? "1" : "0"));
                    MES.WriteLine("analyse_info_flags1_reserved2=" + AVCParser.AnalyseInfoFlags1Reserved2);
                    MES.WriteLine("analyse_info_I_slices_PPS_Image_Size=" + AVCParser.ISlicesPpsImageSize);

                    MES.WriteLine("analyse_info_flags2_reserved1=" + (AVCParser.AnalyseInfoFlags2Reserved1 ? "1" : "0"));
                    MES.WriteLine("analyse_info_flags2_reserved2=" + AVCParser.AnalyseInfoFlags2Reserved2);
                    MES.WriteLine("analyse_info_P_slices_PPS_Image_Size=" + AVCParser.PSlicesPpsImageSize);

                    MES.WriteLine("analyse_info_flags3_reserved1=" + (AVCParser.AnalyseInfoFlags3Reserved1 ? "1" : "0"));
                    MES.WriteLine("matrix_coefficients=" + AVCParser.MatrixCoefficients);
                    MES.WriteLine("is_planar=" + (AVCParser.IsPlanar ? "1" : "0"));
                    MES.WriteLine("dot_tim_diff=" + AVCParser.DotTimDiff);
                    MES.WriteLine("reserved=" + (AVCParser.Reserved ? "1" : "0"));
                    MES.WriteLine("is_using_b_pyramide=" + (AVCParser.IsUsingBPyramide ? "1" : "0"));
                    MES.WriteLine("");


                    MES.WriteLine("analyse_info_B_slices_PPS_Image_Size=" + AVCParser.BSlicesPpsImageSize);
                    MES.WriteLine("analyse_info_B_slices_Bitrate=" + AVCParser.BSlicesBitrate);

                    MES.WriteLine("analyse_info_B_pyr_slices_PPS_Image_Size=" + AVCParser.BPyrSlicesPpsImageSize);

                    MES.WriteLine("analyse_bitrate_info_flags1_reserved1=" + (AVCParser.BitrateInfoFlags1Reserved1 ? "1" : "0"));
                    MES.WriteLine("analyse_bitrate_info_max_bitrate=" + AVCParser.MaxBitrate);
                    MES.WriteLine("analyse_bitrate_info_average_bitrate=" + AVCParser.AverageBitrate);
                    MES.WriteLine("analyse_bitrate_info_max_bitrate_window=" + AVCParser.MaxBitrateWindow);
                    MES.WriteLine("analyse_bitrate_info_max_average_bitrate=" + AVCParser.MaxAverageBitrate);

                    MES.WriteLine("");

                    MES.WriteLine("analyse_info_flags5_reserved1=" + (AVCParser.AnalyseInfoFlags5Reserved1 ? "1" : "0"));
                    MES.WriteLine("analyse_info_flags5_reserved2=" + (AVCParser.AnalyseInfoFlags5Reserved2 ? "1" : "0"));
                    MES.WriteLine("analyse_info_not_VBR=" + AVCParser.AnalyseInfoNotVbr);


                    MES.WriteLine("analyse_info_I_slices_Min_Frame_Bits=" + AVCParser.ISlicesMinFrameBits);
                    MES.WriteLine("analyse_info_P_slices_Min_Frame_Bits=" + AVCParser.PSlicesMinFrameBits);
                    MES.WriteLine("analyse_info_B_slices_Min_Frame_Bits=" + AVCParser.BSlicesMinFrameBits);

                    MES.WriteLine("");

                    MES.WriteLine("is_broken_link_valid=" + (AVCParser.IsBrokenLinkValid ? "1" : "0"));
                    MES.WriteLine("is_there_closed_gop=" + (AVCParser.IsThereClosedGop ? "1" : "0"));
                    MES.WriteLine("stream_flag1=" + (AVCParser.StreamFlag1 ? "1" : "0"));
                    MES.WriteLine("stream_flag2=" + (AVCParser.StreamFlag2 ? "1" : "0"));
                    MES.WriteLine("stream_flag3=" + (AVCParser.StreamFlag3 ? "1" : "0"));
                    MES.WriteLine("stream_flag4=" + (AVCParser.StreamFlag4 ? "1" : "0"));

                    MES.WriteLine("before_cutted1=" + AVCParser.BeforeCutted1);

                    MES.WriteLine("before_cutted2=" + AVCParser.BeforeCutted2);

                    MES.WriteLine("is_cutted_finish_avc_seq1=" + (AVCParser.IsCuttedFinishAvcSeq1 ? "1" : "0"));

                    MES.WriteLine("is_cutted_finish_avc_seq2=" + (AVCParser.IsCuttedFinishAvcSeq2 ? "1" : "0"));

                    MES.WriteLine("frame_crop_left_offset=" + AVCParser.FrameCropLeftOffset);
                    MES.WriteLine("frame_crop_right_offset=" + AVCParser.FrameCropRightOffset);
                    MES.WriteLine("frame_crop_top_offset=" + AVCParser.FrameCropTopOffset);

                    MES.WriteLine("video_format=" + AVCParser.video_format);
                    MES.WriteLine("stream_type=1");
                    // The four constraint flags are packed into one value: set0 adds 8, set1 adds
                    // 4, set2 adds 2 and set3 adds 1, so set0 with set2 gives 10. The largest
                    // frame count in a GOP is passed doubled.
                    WriteVideoMes(MES, 0x1B, AVCParser.video_format, AVCParser.FrameRate, AVCParser.aspect_ratio, AVCParser.progressive, AVCParser.gop_count, AVCParser.frame_count, AVCParser.max_frames_in_gop * 2, AVCParser.Profile, AVCParser.ProfileLevel, (AVCParser.constraint_set0_flag ? 8 : 0) | (AVCParser.constraint_set1_flag ? 4 : 0) | (AVCParser.constraint_set2_flag ? 2 : 0) | (AVCParser.constraint_set3_flag ? 1 : 0), (long)AVCParser.MaxBitrate);

                    MES.Close();

                    this.BPyramidesDTSShifted = AVCParser.IsUsingBPyramide;
                }
            }
        }


        private partial class video_sequence
        {
            /// <summary>
            /// Collects problems found during parsing; the progress delegate receives this kind of
            /// list alongside each progress value.
            /// </summary>
            protected ErrorWarningList Errors = new ErrorWarningList();
            public OnProgressDelegate OnProgress;
            public bool ChunkSizeIsSet;
            public bool ChunkSize;
            public long Postbuffer;
            public long Prebuffer;
            public int Profile;
            public bool IsHierarchicalPFrames;
            public int FrameRate;
            public bool IsDataIncompleted;
            public int ProfileLevel;
            public bool IsStreamInterlaced;
            public bool IsBrokenLinkValid;
            public bool IsThereClosedGop;
            public bool StreamFlag1;
            public bool StreamFlag2;
            public bool StreamFlag3;
            public bool StreamFlag4;
            public uint BeforeCutted1;
            public uint BeforeCutted2;
            public bool IsCuttedFinishAvcSeq1;
            public bool IsCuttedFinishAvcSeq2;
            public byte FrameCropLeftOffset;
            public byte FrameCropRightOffset;
            public byte FrameCropTopOffset;
            public int AspectRatioIdc;
            public int ColourPrimaries;
            public bool IsStreamStereo;
            public int MatrixCoefficients;
            public bool IsPlanar;
            public double DotTimDiff;
            public bool Reserved;
            public bool IsUsingBPyramide;
            public ulong[] FramePositions;
            /// <summary>
            /// Starts as an empty array, not null, so code that reads it before any item is added
            /// sees a length of zero.
            /// </summary>
            public MOMTxtItem[] MomTxtItems = new MOMTxtItem[0];
            private ulong Position;
            public bool AnalyseInfoFlags1Reserved1;
            public TimeSpan Length;
            public byte AnalyseInfoFlags1Reserved2;
            public ulong ISlicesPpsImageSize;
            public bool AnalyseInfoFlags2Reserved1;
            public byte AnalyseInfoFlags2Reserved2;
            public ulong PSlicesPpsImageSize;
            public bool AnalyseInfoFlags3Reserved1;
            public ulong BSlicesPpsImageSize;
            public ulong BSlicesBitrate;
            public ulong BPyrSlicesPpsImageSize;
            public bool AnalyseInfoFlags5Reserved1;
            public bool AnalyseInfoFlags5Reserved2;
            public byte AnalyseInfoNotVbr;
            public int ISlicesMinFrameBits;
            public int PSlicesMinFrameBits;
            public int BSlicesMinFrameBits;
            public bool BitrateInfoFlags1Reserved1;
            public ulong MaxBitrate;
            public ulong AverageBitrate;
            public ulong MaxBitrateWindow;
            public ulong MaxAverageBitrate;
            public string OutMomSuffix;
            /// <summary>
            /// Numerator and denominator together scale stream time units to output clock units in
            /// ToTimestamp, ToTimestampWithShift and FramesToClock.
            /// </summary>
            private long TimeScaleNumerator;
            private long TimeScaleDenominator;
            public byte FirstPts;
            public byte FirstDts;
            public TimeWithFrames FramesNumber;
            /// <summary>
            /// Subtracted from every value in ToTimestamp and ToTimestampWithShift, so that
            /// timestamp maps to the fixed offset those methods add.
            /// </summary>
            private long FirstTimestamp;
            private bool Started;
            private BPyrDetection BPyrDetector = new BPyrDetection();


            /// <summary>
            /// Subtracts FirstTimestamp, scales by numerator over denominator, adds 131070 and
            /// truncates. With a first timestamp of 1000, a value of 1100 and a ratio of 3/2, this
            /// gives 100 × 1.5 + 131070 = 131220. Values slightly before the first timestamp stay
            /// positive because of the added offset.
            /// </summary>
            private ulong ToTimestamp(long Value)
            {
                return (ulong)((Value - FirstTimestamp) * ((double)TimeScaleNumerator / (double)TimeScaleDenominator) + 131070d);
            }


            /// <summary>
            /// Same as ToTimestamp, but the shift is subtracted before scaling, so a shift of 20
            /// with ratio 3/2 lowers the result by 30.
            /// </summary>
            private ulong ToTimestampWithShift(long Value, long Shift)
            {
                return (ulong)((Value - FirstTimestamp - Shift) * ((double)TimeScaleNumerator / (double)TimeScaleDenominator) + 131070d);
            }


            /// <summary>
            /// Converts a frame count to clock units with rounding and adds no offset or first
            /// timestamp, so it gives a duration, not a position: ratio 3600/1 and 5 frames give
            /// 18000.
            /// </summary>
            private ulong FramesToClock(int Frames)
            {
                return (ulong)Math.Round((double)TimeScaleNumerator * (double)Frames / TimeScaleDenominator);
            }


            /// <summary>
            /// Euclid's algorithm by recursion: Gcd(12, 18) goes to Gcd(18, 12), then Gcd(12, 6),
            /// then Gcd(6, 0), which returns 6. Gcd(0, 0) returns 0.
            /// </summary>
            private int Gcd(int A, int B)
            {
                if (B == 0)
                    return A;

                return Gcd(B, A % B);
            }


            /// <summary>
            /// Sums the Size of each frame into a long; a null array gives 0, as does an empty one.
            /// </summary>
            private long TotalSize(frame_info[] Frames)
            {
                long Total = 0;

                if (Frames == null)
                    return Total;

                foreach (frame_info Frame in Frames)
                    Total += Frame.Size;

                return Total;
            }
        }
    }
}
