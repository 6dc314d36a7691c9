/*
 * Indexes an HEVC elementary stream and writes the side files a muxer reads. The constructor opens
 * the input. CreateMaps then picks an output root, either beside the input or under a hashed name
 * in a shared temp directory. It opens the optional binary .mpm/.MOM and text .mom2txt writers and
 * hands them, with the input, to video_sequence.Parse. After parsing it closes everything, removes
 * the outputs if the stream was judged invalid, and otherwise may write a key=value .mes/.MESTR1
 * summary from the fields Parse filled. The video_sequence helpers turn frame counts and PTS
 * differences into tick values and rebuild full picture order counts from wrapped LSBs.
 */
using System;
using System.IO;

namespace Muxer.Mom
{
    public partial class Hevc : MediaFile
    {
        /// <summary>
        /// Opened by the constructor with a 64 KiB buffer and read sharing. CreateMaps closes it
        /// after parsing, so each instance can parse its input only once.
        /// </summary>
        protected BufferedStream InFile;

        /// <summary>
        /// Both flags are copied from the parse only inside the .mes branch of CreateMaps. They
        /// stay false when that output is off or the stream is invalid.
        /// </summary>
        public bool BPyramidesDTSShifted = false;
        public bool HDR10PlusPresent = false;

        /// <summary>
        /// Call the OnProgress event on the media file.
        /// </summary>
        /// <param name="value">Current Progress Value</param>
        /// <param name="Cancel">If operation must be canceled. You must exit asap</param>
        /// <param name="ErrorList">Error and/or Warning list</param> 
        private void OnProgress(int value, out bool Cancel, ErrorWarningList ErrorList)
        {
            // Defaults to not cancelled so the parse goes on when no progress handler is attached.
            Cancel = false;

            if (progress != null)
                progress(value, out Cancel, ErrorList);
        }

        /// <summary>
        /// Progress is counted in whole MiB of input: a 5 GiB file shifted right by 20 gives 5120,
        /// and a file under 1 MiB gives 0.
        /// </summary>
        public override int MaxProgress()
        {
            return (int)(InFile.Length >> 20);
        }

        public Hevc(string FileName) : base(FileName)
        {
            // The file is opened at construction, so a missing or locked file fails here rather
            // than in CreateMaps.
            InFile = new BufferedStream(new FileStream(FileName, FileMode.Open, FileAccess.Read, FileShare.Read), 1024 * 64);
        }

        public override void CreateMaps(Options options, bool UseMESManager, string MESManagerDir)
        {
            // Without the temp-directory mode, every output sits beside the input and shares its
            // full name as a root.
            String OutputFileName = FileName;

            if (UseMESManager)
            {
                if (MESManagerDir != null)
                    MESManager.MESManager.TempDir = MESManagerDir;

                // The first two characters of the hashed name pick a subfolder, so the name must
                // be at least two characters long. The folder is created before any writer opens a
                // file in it.
                String UniqueFileName = MESManager.MESManager.GetHashFileName(FileName);
                String Dir = UniqueFileName.Substring(0, 2);

                System.IO.Directory.CreateDirectory(MESManager.MESManager.TempDir + @"\" + Dir);
                OutputFileName = MESManager.MESManager.TempDir + @"\" + Dir + @"\" + UniqueFileName;
            }

            video_sequence vs = new video_sequence();
            // Routes the parser's progress calls through this class's OnProgress, so a cancel from
            // the host reaches the parse loop.
            vs.OnProgress = new video_sequence.OnProgressDelegate(OnProgress);

            FileStream momFile = null;
            BinaryWriter outMom = null;
            FileStream mominfotxtFile = null;
            StreamWriter outInfo = null;
            SpiReader spi = null;

            // When this option is off, outMom and momFile stay null, and Parse receives a null
            // writer.
            if (options.OutputFilesOptions.Mom)
            {
                // The extension depends on the mode: .MOM in the temp directory and .mpm beside
                // the input. The same choice is repeated when deleting, so the two must stay in
                // step.
                momFile = new FileStream(OutputFileName + (UseMESManager ? ".MOM" : ".mpm"), FileMode.Create, FileAccess.Write, FileShare.Read);
                outMom = new BinaryWriter(new BufferedStream(momFile, 1024 * 64));
                // A fixed seven-character header written one char at a time ahead of whatever
                // Parse appends to the same writer.
                outMom.Write('m');
                outMom.Write('o');
                outMom.Write('m');
                outMom.Write('0');
                outMom.Write('2');
                outMom.Write('0');
                outMom.Write('0');
            }

            if (options.OutputFilesOptions.MomTxt)
            {
                mominfotxtFile = new FileStream(OutputFileName + ".mom2txt", FileMode.Create, FileAccess.Write, FileShare.Read);
                outInfo = new StreamWriter(new BufferedStream(mominfotxtFile, 1024 * 64));
                // This header names the semicolon-separated columns that Parse is expected to
                // write one row per frame into outInfo.
                outInfo.WriteLine("FileName;IndexPTS;PTS;DecodeOrder;SliceType;POC;IsIDRorBLA;IsIDR;pic_order_cnt_msb;temporal_id;nal_unit_type;pic_output_flag;IpbType;QPfactor;FrameSize");
            }

            // Returns null when there is nothing to load. The .mes file then reports SpiType=0.
            spi = SpiReader.TestSpiExistAndLoadIfIs(FileName);

            // FileRoot must be set before Parse so that any files the parser derives from the root
            // land beside the other outputs.
            vs.FileRoot = OutputFileName;
            vs.Parse(InFile, outMom, outInfo, options, FileName, spi);

            InFile.Close();

            // Closing the BinaryWriter flushes its BufferedStream into momFile. The option flag is
            // tested again because the writers are null when the option was off.
            if (options.OutputFilesOptions.Mom)
            {
                outMom.Close();
                momFile.Close();
            }

            if (options.OutputFilesOptions.MomTxt)
            {
                outInfo.Close();
                mominfotxtFile.Close();
            }

            // On an invalid stream, each output name this class can produce is removed if it
            // exists. Deletion errors are swallowed. The method returns before the .mes file is
            // written and before the public flags are updated.
            if (vs.Invalid)
            {
                try
                {
                    if (File.Exists(OutputFileName + (UseMESManager ? ".MOM" : ".mpm")))
                        File.Delete(OutputFileName + (UseMESManager ? ".MOM" : ".mpm"));

                    if (File.Exists(OutputFileName + ".mom2txt"))
                        File.Delete(OutputFileName + ".mom2txt");

                    if (File.Exists(OutputFileName + (UseMESManager ? ".MESTR1" : ".mes")))
                        File.Delete(OutputFileName + (UseMESManager ? ".MESTR1" : ".mes"));

                    if (File.Exists(OutputFileName + ".gop.txt"))
                        File.Delete(OutputFileName + ".gop.txt");
                }
                // if is not possible delete, ignore it
                catch
                {

                }

                return;
            }

            if (options.OutputFilesOptions.Mes)
            {
                // Written only for a valid stream. StreamWriter creates or overwrites the file,
                // and the using block disposes it even if a WriteLine throws.
                using (StreamWriter outmes = new StreamWriter(OutputFileName + (UseMESManager ? ".MESTR1" : ".mes")))
                {
                    outmes.WriteLine("MomEsStream=1");
                    outmes.WriteLine("Version=4\t");
                    outmes.WriteLine("Codec=Hevc");
                    // The SpiType value is the numeric value of the loaded reader's Type enum.
                    outmes.WriteLine("SpiType=" + ((spi == null) ? "0" : ((int)spi.Type).ToString()));
                    outmes.WriteLine("ProgressiveSequence=" + (vs.ProgressiveSequence ? "1" : "0"));
                    outmes.WriteLine("ColorSpace=" + (vs.ColorSpace ? "1" : "0"));
                    outmes.WriteLine("Primareis=" + vs.Primaries);
                    outmes.WriteLine("PrimareisToNormalize=" + (vs.PrimariesToNormalize ? "1" : "0"));
                    outmes.WriteLine("FrameSize=" + vs.FrameSize);
                    outmes.WriteLine("FrameSizeExtended=" + vs.FrameSizeExtended.ToString());
                    outmes.WriteLine("FrameRate=" + vs.FrameRate.ToString());
                    outmes.WriteLine("OutputBitDepth=" + vs.OutputBitDepth.ToString());
                    outmes.WriteLine("FileSizeBasedOnFrames=" + (vs.FileSizeBasedOnFrames ? "1" : "0"));
                    outmes.WriteLine("MaintainDTS=" + (vs.MaintainDts ? "1" : "0"));
                    outmes.WriteLine("ForceDTSBased=" + (vs.ForceDtsBased ? "1" : "0"));
                    outmes.WriteLine("GOPSize=" + vs.GopSize.ToString());
                    outmes.WriteLine("BranchGOPSize=" + vs.BranchGopSize.ToString());
                    outmes.WriteLine("GOPStartsByIframe=" + (vs.GopStartsByIFrame ? "1" : "0"));
                    outmes.WriteLine("CropFrames=" + (vs.CropFrames ? "1" : "0"));

                    // Derive the frame duration from the frame rate code when the stream gives none
                    if (vs.FrameDuration.TotalMilliseconds == 0)
                    {
                        try
                        {
                            // FrameRate is used as an index into this table. An index outside 0 to
                            // 8 throws, the empty catch swallows it, and FrameDuration stays zero.
                            double[] wRates = { 23, 23.976, 24, 25, 29.97, 30, 50, 59.94, 60 };
                            double nRate = wRates[vs.FrameRate];
                            // FrameSize counts the frames, so frames * 90000 / rate is the stream
                            // length at 90 kHz; the cast to long truncates it to a whole unit.
                            long ticks = (long)(vs.FrameSize * 90000 / nRate);
                            // One 90 kHz unit is 10,000,000 / 90,000 = 1000/9 TimeSpan ticks. For
                            // 240 frames at index 3 (25 fps): 240 * 90000 / 25 = 864000 units,
                            // times 1000/9 gives 96,000,000 ticks, or 9.6 s. Multiplying before
                            // dividing keeps the integer division exact here.
                            vs.FrameDuration = new TimeSpan((ticks * 1000) / 9);
                        }
                        catch { }
                    }

                    outmes.WriteLine("FrameDuration=" + Muxer.Utils.TimeSpanConverter.ToString(vs.FrameDuration));
                    outmes.WriteLine("StartTimeCode=" + vs.StartTimeCode.ToString());
                    // Chroma format and bit depth format are written as uppercase hexadecimal.
                    // Other numeric values in this file are decimal.
                    outmes.WriteLine("ChromaFormat=" + vs.ChromaFormat.ToString("X"));
                    outmes.WriteLine("BitDepthFormat=" + vs.BitDepthFormat.ToString("X"));
                    outmes.WriteLine("DisplayExtension=" + (vs.DisplayExtension ? "1" : "0"));
                    outmes.WriteLine("BitRateScale=" + vs.BitRateScale.ToString());
                    outmes.WriteLine("BitRate=" + vs.BitRate.ToString());
                    // MeanBitSize is multiplied by 8 in unsigned arithmetic before it is written
                    // as the average bit rate.
                    outmes.WriteLine("SpsAvgBitRate=" + (vs.MeanBitSize * 8).ToString());
                    outmes.WriteLine("CpbSizeScalePresent=" + (vs.CpbSizeScalePresent ? "1" : "0"));
                    outmes.WriteLine("CpbSizeScale=" + vs.CpbSizeScale.ToString());
                    outmes.WriteLine("BufferSize=" + vs.CpbSize.ToString());
                    outmes.WriteLine("BitAndCpbPresent=" + (vs.BitAndCpbPresent ? "1" : "0"));
                    outmes.WriteLine("IPFrames=" + vs.IpFrames.ToString());
                    outmes.WriteLine("NalHrdCbrFlag=" + (vs.NalHrdCbrFlag ? "1" : "0"));
                    outmes.WriteLine("NominalFps=" + vs.NominalFps.ToString());
                    outmes.WriteLine("TimingInfoPresent=" + (vs.TimingInfoPresent ? "1" : "0"));
                    outmes.WriteLine("BPyramidesDTSShifted=" + (vs.BPyramidesDtsShifted ? "1" : "0"));
                    outmes.WriteLine();

                    outmes.WriteLine("NalHrdBitRate=" + vs.NalHrdBitRate.ToString());
                    outmes.WriteLine("NalHrdCpbSize=" + vs.NalHrdCpbSize.ToString());
                    outmes.WriteLine("VclHrdCpbSize=" + vs.VclHrdCpbSize.ToString());
                    outmes.WriteLine("CpbRemovalDelayMultiplierPosition=" + (vs.CpbRemovalDelayMultiplierPosition ? "1" : "0"));
                    outmes.WriteLine("MaxCLLFileByte=" + vs.MaxCllFileByte.ToString());
                    outmes.WriteLine("MaxFALLFileByte=" + vs.MaxFallFileByte.ToString());
                    outmes.WriteLine("MasteringDisplayPrimariesFileByte0=" + vs.MasteringDisplayPrimariesFileByte0.ToString());
                    outmes.WriteLine("MasteringDisplayPrimariesFileByte1=" + vs.MasteringDisplayPrimariesFileByte1.ToString());
                    outmes.WriteLine();

                    outmes.WriteLine("BufferingPeriodPresent=" + (vs.BufferingPeriod ? "1" : "0"));
                    outmes.WriteLine("PicTimingPresent=" + (vs.PicTiming ? "1" : "0"));
                    outmes.WriteLine("MaxSubLayersMinus1=" + vs.MaxSubLayersMinus1.ToString());
                    outmes.WriteLine("MaxDecPicBufferingMinus1=" + vs.MaxDecPicBufferingMinus1.ToString());
                    outmes.WriteLine("MaxNumReorderPics=" + vs.MaxNumReorderPics.ToString());
                    outmes.WriteLine("MaxLatencyIncreasePlus1=" + vs.MaxLatencyIncreasePlus1.ToString());
                    outmes.WriteLine("ColourPrimaries=" + vs.ColourPrimaries.ToString());
                    outmes.WriteLine("TransferCharacteristics=" + vs.TransferCharacteristics.ToString());
                    outmes.WriteLine("MatrixCoeffs=" + vs.MatrixCoeffs.ToString());
                    outmes.WriteLine("AlternativeTransferCharacteristics=" + vs.AlternativeTransferCharacteristics.ToString());

                    outmes.WriteLine("MasteringDisplayMetadataPresent=" + (vs.MasteringDisplayPresent ? "1" : "0"));
                    // The primaries, white point and luminance lines appear only when the flag is
                    // set. A reader must check MasteringDisplayPresent before expecting these
                    // keys.
                    if (vs.MasteringDisplayPresent)
                    {
                        outmes.WriteLine("MasteringDisplayPrimariesX0=" + vs.MasteringDisplayColourVolume.display_primaries_x[0].ToString());
                        outmes.WriteLine("MasteringDisplayPrimariesY0=" + vs.MasteringDisplayColourVolume.display_primaries_y[0].ToString());
                        outmes.WriteLine("MasteringDisplayPrimariesX1=" + vs.MasteringDisplayColourVolume.display_primaries_x[1].ToString());
                        outmes.WriteLine("MasteringDisplayPrimariesY1=" + vs.MasteringDisplayColourVolume.display_primaries_y[1].ToString());
                        outmes.WriteLine("MasteringDisplayPrimariesX2=" + vs.MasteringDisplayColourVolume.display_primaries_x[2].ToString());
                        outmes.WriteLine("MasteringDisplayPrimariesY2=" + vs.MasteringDisplayColourVolume.display_primaries_y[2].ToString());
                        outmes.WriteLine("MasteringDisplayWhitePointX=" + vs.MasteringDisplayColourVolume.white_point_x.ToString());
                        outmes.WriteLine("MasteringDisplayWhitePointY=" + vs.MasteringDisplayColourVolume.white_point_y.ToString());
                        outmes.WriteLine("MasteringDisplayMaxLuminance=" + vs.MasteringDisplayColourVolume.max_display_mastering_luminance.ToString());
                        outmes.WriteLine("MasteringDisplayMinLuminance=" + vs.MasteringDisplayColourVolume.min_display_mastering_luminance.ToString());
                    }

                    outmes.WriteLine("AdditionalSeiAlreadyAnalized=" + (vs.AdditionalSeiAnalyzed ? "1" : "0"));
                    // The content light offset and size are written only when the additional SEI
                    // pass ran, so these keys are absent otherwise.
                    if (vs.AdditionalSeiAnalyzed)
                    {
                        outmes.WriteLine("FirstByteOffset=" + vs.ContentLightInfo.FirstByteOffset.ToString());
                        outmes.WriteLine("ContentLightInfoMessageSize=" + vs.ContentLightInfo.MessageSize.ToString());
                    }

                    outmes.WriteLine("HDR10PlusDetected=" + (vs.HDR10PlusDetected ? "1" : "0"));
                    outmes.WriteLine("video_format=" + vs.video_format);
                    outmes.WriteLine("frame_rate=" + vs.FrameRate);
                    // Without an active SPS there is no profile_tier_level data, and profile and
                    // level are passed to WriteVideoMes as 0.
                    video_sequence.profile_tier_level ptl = vs.activeSps == null ? null : vs.activeSps.profile_tier_level_data;
                    // The GOP size is doubled and the bit rate multiplied by 8 as a long before
                    // being handed to WriteVideoMes.
                    WriteVideoMes(outmes, 0x24, vs.video_format, vs.FrameRate, vs.aspect_ratio_idc, vs.ProgressiveSequence, vs.gopCounter, vs.FrameSize, vs.GopSize * 2, ptl == null ? 0 : ptl.general_profile_idc, ptl == null ? 0 : ptl.general_level_idc, 0, (long)vs.BitRate * 8);
                    // The colour and buffer fields BDUHDConstraints checks of an Ultra HD stream.
                    outmes.WriteLine("Colour_Primaries=" + vs.ColourPrimaries);
                    outmes.WriteLine("Opto_Electronic_Transfer_Characteristics=" + vs.TransferCharacteristics);
                    outmes.WriteLine("BitDepth=" + vs.OutputBitDepth);
                    outmes.WriteLine("CPB_Size_Kbps=" + vs.CpbSize);

                    // The size written is the number of HDR10+ windows. The key is omitted when
                    // HDR10+ was not detected or no windows array was built.
                    if (vs.HDR10PlusDetected && vs.HDR10PlusData.windows != null)
                    {
                        outmes.WriteLine("HDR10PlusDataSize=" + vs.HDR10PlusData.windows.Length.ToString());
                    }

                    outmes.Close();
                    BPyramidesDTSShifted = vs.BPyramidesDtsShifted;
                    HDR10PlusPresent = vs.HDR10PlusDetected;
                }
            }
        }

        private partial class video_sequence
        {

            #region data

            /// <summary>
            /// Each sequence gets its own list, which is passed to the progress handler with each
            /// progress report.
            /// </summary>
            protected ErrorWarningList ErrorList = new ErrorWarningList();

            public OnProgressDelegate OnProgress;

            public bool ProgressiveSequence;
            public bool ColorSpace;

            public long FrameSize;
            public long Primaries;

            public bool PrimariesToNormalize;
            public int FrameSizeExtended;
            public bool FileSizeBasedOnFrames;
            public int FrameRate;
            public bool MaintainDts;
            public int OutputBitDepth;
            public bool ForceDtsBased;
            public int GopSize;
            public int BranchGopSize;
            public bool GopStartsByIFrame;
            public bool CropFrames;

            // Temporal Sublayer
            public int MaxDecPicBufferingMinus1;   // max_dec_pic_buffering_minus1[max_sub_layers_minus1] 
            public int MaxNumReorderPics;   // max_num_reorder_pics[max_sub_layers_minus1]
            public int MaxLatencyIncreasePlus1;   // max_latency_increase_plus1[max_sub_layers_minus1]

            public byte AlternativeTransferCharacteristics;
            public int IpFrames;
            public bool NalHrdCbrFlag;
            public double NominalFps;
            public bool TimingInfoPresent;

            public bool BPyramidesDtsShifted;

            public ulong[] FrameOffsets;

            /// <summary>
            /// Starts as an empty array rather than null, so code can read its length before any
            /// GOP statistics are added.
            /// </summary>
            public MOMTxtItem[] GopStats = new MOMTxtItem[0]; // gop_stats

            private ulong currentOffset;

            public bool DisplayExtension; // display_extension

            public TimeSpan FrameDuration; // frame_duration

            public byte BitRateScale; // bit_rate_scale
            public ulong BitRate; // bit_rate 
            public bool CpbSizeScalePresent; // cpb_size_scale_present
            public byte CpbSizeScale; // cpb_size_scale
            public ulong CpbSize; // cpb_size
            public bool BitAndCpbPresent; // bit_and_cpb_present
            public ulong MeanBitSize; // mean_bit_size
            public ulong NalHrdBitRate; // NalHrd.bit_rate;
            public ulong NalHrdCpbSize; // NalHrd.cpb_size;
            public ulong VclHrdCpbSize; // VclHrd.cpb_size;
            public bool BufferingPeriod; // buffering_period
            public bool PicTiming; // pic_timing

            public byte MaxSubLayersMinus1;  // max_sub_layers_minus1
            public int ColourPrimaries;
            public int TransferCharacteristics;
            public int MatrixCoeffs;

            public bool CpbRemovalDelayMultiplierPosition; // CpbRemovalDelayMultiplierPosition

            // HDR10
            public ulong MaxCllFileByte; // file byte 0 cbox MaxCLL
            public ulong MaxFallFileByte; // file byte 1 cbox MaxFALL
            public ulong MasteringDisplayPrimariesFileByte0; // file byte 0 MasteringDisplayPrimaries
            public ulong MasteringDisplayPrimariesFileByte1; // file byte 1 MasteringDisplayPrimaries

            public bool MasteringDisplayPresent;

            // MasteringDisplayColourVolume
            public mastering_display_colour_volume MasteringDisplayColourVolume = new mastering_display_colour_volume(0x93E3, 0xC350, 0xC34, 0xF82D, 0x00989680, 0x000003E8);

            public bool AdditionalSeiAnalyzed = false;

            /// <summary>
            /// Starts at zero offset and size. Its values reach the .mes file only when
            /// AdditionalSeiAnalyzed is set.
            /// </summary>
            public content_light_info ContentLightInfo = new content_light_info(0, 0);

            // HDR Dinamic metadata
            public bool HDR10PlusDetected = false; // Flag file meta detected
            public ST2094_40_data HDR10PlusData; // ST2094_40 HDR10+ Dinamic metadata

            /// <summary>
            /// frameCounter is private to the parse. gopCounter is public because CreateMaps passes
            /// it to WriteVideoMes.
            /// </summary>
            private int frameCounter;
            public int gopCounter;

            #endregion

            #region Make Mom
            public string FileRoot;
            private long frameRateTicks;
            private long frameRateUnits;
            public byte ChromaFormat;
            public byte BitDepthFormat;
            public TimeWithFrames StartTimeCode;
            private long firstPts;
            private bool firstPtsFound;
            /// <summary>
            /// These three fields carry the running picture order count state between CalculatePoc
            /// calls. An IDR frame resets them.
            /// </summary>
            private long pocBase;
            private long pocWrapOffset;
            private long previousPocLsb;
            private BPyrDetection bPyrDetection = new BPyrDetection();

            public bool Invalid = false;

            public seq_parameter_set_rbsp activeSps;
            private pic_parameter_set_rbsp activePps;

            private bool spsFound;

            /// <summary>
            /// Scales the PTS distance from the first frame by frameRateTicks / frameRateUnits and
            /// adds a fixed 131070 before truncating to ulong. With a ratio of 3600 and a distance
            /// of 10, the result is 36000 + 131070 = 167070. firstPts must be set and
            /// frameRateUnits nonzero first.
            /// </summary>
            private ulong GetDtsLimit(long NewPostitionPTS)
            {
                return (ulong)((NewPostitionPTS - firstPts) * ((double)frameRateTicks / (double)frameRateUnits) + 131070d);
            }

            /// <summary>
            /// Same scaling as the single-argument form, except that DTS is first subtracted from
            /// the PTS distance.
            /// </summary>
            private ulong GetDtsLimit(long NewPostitionPTS, long DTS)
            {
                return (ulong)((NewPostitionPTS - firstPts - DTS) * ((double)frameRateTicks / (double)frameRateUnits) + 131070d);
            }

            private ulong FramesToTicks(int NumberOfFrames)
            {
                // Converts a frame count to ticks at frameRateTicks / frameRateUnits per frame,
                // rounded to the nearest integer. With 3600 ticks per 1 unit, 5 frames give 18000.
                return (ulong)Math.Round((double)frameRateTicks * (double)NumberOfFrames / frameRateUnits);
            }

            /// <summary>
            /// Euclid's algorithm by recursion on the remainder. gcd(48, 18) runs (18, 12), then
            /// (12, 6), then (6, 0), and returns 6. If b is 0 it returns a unchanged.
            /// </summary>
            private int GreatestCommonDivisor(int a, int b)
            {
                if (b == 0)
                    return a;
                else
                    return GreatestCommonDivisor(b, a % b);
            }

            /// <summary>
            /// Returns the sum of the size field over all frames in the GOP. A null array gives 0,
            /// and so does an empty one.
            /// </summary>
            private long GetGopDuration(frame_info[] ParentGop)
            {
                long NewTimeStamp = 0;

                if (ParentGop == null)
                    return NewTimeStamp;

                foreach (frame_info f in ParentGop)
                {
                    NewTimeStamp += f.size;
                }

                return NewTimeStamp;
            }

            private long CalculatePoc(frame_info fi, int bits)
            {
                // An IDR frame starts the count again. The base is taken from the B-pyramid
                // detector's level, and both the wrap offset and the previous LSB are cleared, so
                // the IDR's count is just that base.
                if (fi.IsIdr())
                // Startup GOP, it don't have a previous gop
                {
                    pocBase = bPyrDetection.Level;
                    pocWrapOffset = 0;
                    previousPocLsb = 0;

                    return pocWrapOffset + pocBase;
                }

                // The LSB field has 2^bits values. A jump of half that range or more between
                // consecutive frames is read as a wrap, not as real motion.
                int newpoc = 1 << bits;

                // Check if wrap on cycle lentgh
                if (fi.lastVclUnit.slice_pic_order_cnt_lsb < previousPocLsb && previousPocLsb - fi.lastVclUnit.slice_pic_order_cnt_lsb >= newpoc / 2)
                {
                    pocWrapOffset += newpoc;
                }
                else if (fi.lastVclUnit.slice_pic_order_cnt_lsb > previousPocLsb && fi.lastVclUnit.slice_pic_order_cnt_lsb - previousPocLsb >= newpoc / 2)
                {
                    pocWrapOffset -= newpoc;
                }

                // The raw LSB, not the unwrapped count, is kept for comparison with the next
                // frame.
                previousPocLsb = fi.lastVclUnit.slice_pic_order_cnt_lsb;

                return fi.lastVclUnit.slice_pic_order_cnt_lsb + pocWrapOffset + pocBase;
            }
            #endregion
        }
    }    
}
