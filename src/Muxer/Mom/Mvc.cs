/*
 * Scans an H.264 elementary stream file and writes per-frame maps plus a summary of stream
 * parameters and checks. CreateMaps picks the output base path, opens the optional binary and text
 * map writers, and passes them with the input to video_sequence.MakeMapMvc, which closes the
 * input. MakeMapMvc pulls GOPs from GOPsMaker. GOPsMaker cuts the input at a fixed five-byte
 * marker, splits it into nal_unit objects and builds frame_info records with field-based dts and
 * pts. The first GOP fixes the properties that later GOPs are checked against, and the fields left
 * in video_sequence feed the summary. An abort reported through progress_p makes CreateMaps delete
 * the optional outputs.
 */
using MESManager;
using Muxer.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using static btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9;

namespace Muxer.Mom
{
	/// <summary>
	/// The constructor opens the stream file and CreateMaps consumes and closes it. MaxProgress and
	/// CreateMaps therefore need the stream still open, so CreateMaps can run once per instance.
	/// </summary>
	public class Mvc : MediaFile
	{
		/// <summary>
		/// Buffered with 64 KiB. GOPsMaker advances its Position while scanning, so MaxProgress and
		/// the progress values both count mebibytes of this same stream.
		/// </summary>
		protected BufferedStream InFile;
		/// <summary>
		/// Holds the abort answer from the most recent forwarded progress callback, and each
		/// forwarded call overwrites it. CreateMaps reads it after MakeMapMvc returns to decide
		/// whether to delete the output files.
		/// </summary>
		public bool WasAbort;

		/// <summary>
		/// Adapter matching video_sequence.OnProgressDelegate. It forwards to the inherited
		/// progress delegate when one is set and records that delegate's abort answer. With no
		/// delegate, abort stays false and WasAbort is left as it was.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void progress_p(int value, out bool abort, ErrorWarningList errors)
		{
			abort = false;
			if (progress != null)
			{
				progress(value, out abort, errors);
				WasAbort = abort;
			}
		}

		/// <summary>
		/// Returns the input length in whole mebibytes (shift by 20), the same unit MakeMapMvc
		/// reports as inFile.Position &gt;&gt; 20. A 3,221,225,472-byte file gives 3072, and any
		/// file under 1 MiB gives 0.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int MaxProgress()
		{
			return (int)(InFile.Length >> 20);
		}

		/// <summary>
		/// FileMode.Open throws when the file is missing. FileShare.Read lets other readers open
		/// the file while it is being scanned.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Mvc(string FileName) : base(FileName)
		{
			InFile = new BufferedStream(new FileStream(FileName, FileMode.Open, FileAccess.Read, FileShare.Read),
				65536);
		}

		/// <summary>
		/// Produces every output for FileName: the map file beside the input (written by
		/// MakeMapMvc), and, as options.OutputFilesOptions selects, a binary map, a text map and a
		/// summary under fileNameTmp. The steps run in a fixed order: open the outputs, scan the
		/// stream, close the writers, write the summary from the scan's fields, then clean up if
		/// the scan was aborted.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void CreateMaps(Options options, bool UseMESManager, string MESManagerDir)
		{
			string fileNameTmp = FileName;

			// With UseMESManager the outputs leave the input's folder. fileNameTmp becomes
			// TempDir, then a subfolder named by the first two characters of the file's hash, then
			// the hash itself, joined by the GXRNFAoi8iN(1032) string. Otherwise fileNameTmp is
			// FileName and the outputs sit beside it.
			if (UseMESManager)
			{
				// TempDir is a static member, so a non-null MESManagerDir changes it for every
				// later user in the process, not only for this call.
				if (MESManagerDir != null) MESManager.MESManager.TempDir = MESManagerDir;
				string hash = MESManager.MESManager.GetHashFileName(FileName);
				// Substring(0, 2) needs a hash of at least two characters, or it throws
				// ArgumentOutOfRangeException.
				string partDir = hash.Substring(0, 2);
				// Directory.CreateDirectory does nothing when the folder already exists, so files
				// whose hashes share a prefix share the folder.
				Directory.CreateDirectory(MESManager.MESManager.TempDir + GXRNFAoi8iN(1032) + partDir);
				fileNameTmp = MESManager.MESManager.TempDir + GXRNFAoi8iN(1032) + partDir + GXRNFAoi8iN(1032) + hash;
			}

			// creation output files if need
			video_sequence videoSeqTmp = new video_sequence();
			// Scan progress is routed through progress_p so that the callback's abort answer lands
			// in WasAbort. MakeMapMvc returns early when the answer is true.
			videoSeqTmp.del_onprogress = new video_sequence.OnProgressDelegate(progress_p);
			FileStream fsMom = null;
			BinaryWriter momFileWriter = null;
			FileStream fsMomTxt = null;
			StreamWriter momTxtFileWriter = null;
			// The binary map starts with a seven-character header. BinaryWriter.Write(char) uses
			// the writer's default UTF-8 encoding, so these ASCII characters take one byte each
			// and frame records begin at byte 7.
			if (options.OutputFilesOptions.Mom)
			{
				// FileMode.Create replaces any earlier output with the same name.
				fsMom = new FileStream(fileNameTmp + GXRNFAoi8iN(1062), FileMode.Create, FileAccess.Write, FileShare.Read);
				momFileWriter = new BinaryWriter(new BufferedStream(fsMom, 65536));
				momFileWriter.Write('m'); momFileWriter.Write('o'); momFileWriter.Write('m'); momFileWriter.Write('0');
				momFileWriter.Write('2'); momFileWriter.Write('0'); momFileWriter.Write('0');
			}
			if (options.OutputFilesOptions.MomTxt)
			{
				// The text map opens with one header line. The per-frame lines follow from
				// MakeMapMvc.
				fsMomTxt = new FileStream(fileNameTmp + GXRNFAoi8iN(1074), FileMode.Create, FileAccess.Write, FileShare.Read);
				momTxtFileWriter = new StreamWriter(new BufferedStream(fsMomTxt, 65536));
				momTxtFileWriter.WriteLine(GXRNFAoi8iN(85620));
			}
			// The result may be null. MakeMapMvc then applies no timing correction between stream
			// parts, and the summary writes the GXRNFAoi8iN(404) string in place of a type.
			SpiReader spi = SpiReader.TestSpiExistAndLoadIfIs(FileName);

			// Основная функция формирования МОМ
			videoSeqTmp.MakeMapMvc(InFile, momFileWriter, momTxtFileWriter, options, FileName, spi);
			InFile.Close();
			// MakeMapMvc closes inFile and its own map file but leaves both writers it was given
			// open, so they are closed here. Closing the writer flushes its 64 KiB buffer; without
			// it the last records would stay unwritten.
			if (momFileWriter != null)
			{
				momFileWriter.Close();
				fsMom.Close();
			}
			if (momTxtFileWriter != null)
			{
				momTxtFileWriter.Close();
				fsMomTxt.Close();
			}

			// Создание MES
			if (options.OutputFilesOptions.Mes)
			{
				// The summary is written even when the scan stopped on an exception or an abort,
				// so its fields hold whatever the scan reached or the constructor's defaults; an
				// abort removes the file again below. The using block closes the file even if a
				// write throws, and StreamWriter(path) overwrites any existing file.
				using (StreamWriter swMes = new StreamWriter(fileNameTmp + GXRNFAoi8iN(1050)))
				{
					swMes.WriteLine(GXRNFAoi8iN(12124));
					swMes.WriteLine(GXRNFAoi8iN(86854));
					swMes.WriteLine(GXRNFAoi8iN(91152));
					// The reader's Type is written as an integer, or the GXRNFAoi8iN(404) string
					// when no reader was loaded.
					swMes.WriteLine(GXRNFAoi8iN(86898) + (spi == null ? GXRNFAoi8iN(404) : ((int)spi.Type).ToString()));
					// Each boolean is written as the GXRNFAoi8iN(4206) string when true and the
					// GXRNFAoi8iN(404) string when false; the same pattern runs through the rest
					// of this block.
					swMes.WriteLine(GXRNFAoi8iN(86932) + (videoSeqTmp.SdFramesInterlaced ? GXRNFAoi8iN(4206) : GXRNFAoi8iN(404)));
					swMes.WriteLine(GXRNFAoi8iN(86966) + (videoSeqTmp.AllFrameHaveEqualPtsDelta ? GXRNFAoi8iN(4206) : GXRNFAoi8iN(404)));
					swMes.WriteLine(GXRNFAoi8iN(12202) + videoSeqTmp.GopCount);
					swMes.WriteLine(GXRNFAoi8iN(12232) + videoSeqTmp.FrameCount);
					swMes.WriteLine(GXRNFAoi8iN(12290) + videoSeqTmp.VideoFormat.ToString());
					swMes.WriteLine(GXRNFAoi8iN(12320) + videoSeqTmp.FrameRate.ToString());
					swMes.WriteLine(GXRNFAoi8iN(87004) + videoSeqTmp.AspectRatio.ToString());
					swMes.WriteLine(GXRNFAoi8iN(87034) + (videoSeqTmp.VideoFormatOk ? GXRNFAoi8iN(4206) : GXRNFAoi8iN(404)));
					swMes.WriteLine(GXRNFAoi8iN(87080) + (videoSeqTmp.FrameRateOk ? GXRNFAoi8iN(4206) : GXRNFAoi8iN(404)));
					swMes.WriteLine(GXRNFAoi8iN(87122) + (videoSeqTmp.AspectRatioOk ? GXRNFAoi8iN(4206) : GXRNFAoi8iN(404)));
					swMes.WriteLine(GXRNFAoi8iN(12500) + videoSeqTmp.Width.ToString());
					swMes.WriteLine(GXRNFAoi8iN(12516) + videoSeqTmp.Height.ToString());
					swMes.WriteLine(GXRNFAoi8iN(87168) + (videoSeqTmp.Progressive ? GXRNFAoi8iN(4206) : GXRNFAoi8iN(404)));
					// A duration of 20 hours or more is replaced by one rebuilt from FrameCount
					// and the nominal rate for FrameRate. The cast truncates to whole seconds
					// before scaling by 90000, so 90,000 frames at code 3 (25.0) give 3600 s, or
					// 324,000,000 ticks at 90 kHz, before the offset is subtracted.
					if (videoSeqTmp.Duration.Hours > 19 || videoSeqTmp.Duration.Days > 0)
					{
						try
						{
							// The array is indexed by the FrameRate code that MakeMapMvc assigns:
							// 1 is 23.976, 2 is 24, 3 is 25, 4 is 29.97, 6 is 50 and 7 is 59.94.
							// Any exception during the rebuild is swallowed, and the scanned
							// Duration is kept.
							double[] rates = { 23.0d, 23.976d, 24.0d, 25.0d, 29.97d, 30.0d, 50.0d, 59.94d, 60.0d };
							long dur_tmp = (long)((double)videoSeqTmp.FrameCount / rates[videoSeqTmp.FrameRate]) * 90000L;
							videoSeqTmp.Duration = new TimeSpan(((dur_tmp - 131070L) * 1000L) / 9L);
						}
						catch { }
					}
					swMes.WriteLine(GXRNFAoi8iN(12346) + TimeSpanConverter.ToString(videoSeqTmp.Duration));
					swMes.WriteLine(GXRNFAoi8iN(87196) + videoSeqTmp.TimeCode.ToString());
					swMes.WriteLine(GXRNFAoi8iN(87222) + videoSeqTmp.ProfileIdc.ToString(GXRNFAoi8iN(8240)));
					swMes.WriteLine(GXRNFAoi8iN(87246) + videoSeqTmp.LevelIdc.ToString(GXRNFAoi8iN(8240)));
					swMes.WriteLine(GXRNFAoi8iN(87266) + (videoSeqTmp.EndOfStreamOk ? GXRNFAoi8iN(4206) : GXRNFAoi8iN(404)));
					swMes.WriteLine(GXRNFAoi8iN(87330) + videoSeqTmp.BitRate.ToString());
					swMes.WriteLine(GXRNFAoi8iN(87352) + (videoSeqTmp.BitRateOk ? GXRNFAoi8iN(4206) : GXRNFAoi8iN(404)));
					swMes.WriteLine(GXRNFAoi8iN(87424) + videoSeqTmp.CpbSize.ToString());
					swMes.WriteLine(GXRNFAoi8iN(87446) + (videoSeqTmp.CpbSizeOk ? GXRNFAoi8iN(4206) : GXRNFAoi8iN(404)));
					swMes.WriteLine(GXRNFAoi8iN(87484) + videoSeqTmp.MaxGopLength.ToString());
					swMes.WriteLine(GXRNFAoi8iN(87546) + (videoSeqTmp.GopLengthOk ? GXRNFAoi8iN(4206) : GXRNFAoi8iN(404)));
					swMes.WriteLine(GXRNFAoi8iN(87624) + videoSeqTmp.MaxBFrames.ToString());
					swMes.WriteLine(GXRNFAoi8iN(87708) + (videoSeqTmp.BFramesOk ? GXRNFAoi8iN(4206) : GXRNFAoi8iN(404)));
					// The following lines carry raw SPS fields and the SEI counter captured from
					// the first GOP.
					swMes.WriteLine(GXRNFAoi8iN(12368));
					swMes.WriteLine(GXRNFAoi8iN(87854) + videoSeqTmp.ChromaFormatIdc.ToString());
					swMes.WriteLine(GXRNFAoi8iN(87894) + videoSeqTmp.PicWidthInMbsMinus1.ToString());
					swMes.WriteLine(GXRNFAoi8iN(87946) + videoSeqTmp.PicHeightInMapUnitsMinus1.ToString());
					swMes.WriteLine(GXRNFAoi8iN(88012) + (videoSeqTmp.FrameCroppingFlag ? GXRNFAoi8iN(4206) : GXRNFAoi8iN(404)));
					swMes.WriteLine(GXRNFAoi8iN(88056) + videoSeqTmp.FrameCropLeftOffset.ToString());
					swMes.WriteLine(GXRNFAoi8iN(88106) + videoSeqTmp.FrameCropRightOffset.ToString());
					swMes.WriteLine(GXRNFAoi8iN(88158) + videoSeqTmp.FrameCropTopOffset.ToString());
					swMes.WriteLine(GXRNFAoi8iN(88206) + videoSeqTmp.FrameCropBottomOffset.ToString());
					swMes.WriteLine("");
					swMes.WriteLine(GXRNFAoi8iN(88260) + (videoSeqTmp.FrameMbsOnlyFlag ? GXRNFAoi8iN(4206) : GXRNFAoi8iN(404)));
					swMes.WriteLine(GXRNFAoi8iN(88304) + (videoSeqTmp.MbAdaptiveFrameFieldFlag ? GXRNFAoi8iN(4206) : GXRNFAoi8iN(404)));
					swMes.WriteLine(GXRNFAoi8iN(88366) + videoSeqTmp.PicStruct.ToString());
					swMes.WriteLine(GXRNFAoi8iN(91180) + videoSeqTmp.SeiCounter.ToString());
				}
			}

			// если обрыв - удаление mes файлов.
			if (WasAbort)
			{
				// After an abort the three optional outputs are removed. A failure during deletion
				// is swallowed and ends the cleanup.
				try
				{
					if (File.Exists(fileNameTmp + GXRNFAoi8iN(1074))) File.Delete(fileNameTmp + GXRNFAoi8iN(1074));
					if (File.Exists(fileNameTmp + GXRNFAoi8iN(1062))) File.Delete(fileNameTmp + GXRNFAoi8iN(1062));
					if (File.Exists(fileNameTmp + GXRNFAoi8iN(1050))) File.Delete(fileNameTmp + GXRNFAoi8iN(1050));
				}
				catch { }
			}
		}

		/// <summary>
		/// Формирование файлов МОМ, МесТхт, и mom2txt
		/// </summary>
		private class video_sequence
		{
			/// <summary>
			/// Matches progress_p. It passes the mebibytes read so far, the callee's abort answer,
			/// and the log items gathered since the previous report.
			/// </summary>
			public delegate void OnProgressDelegate(int value, out bool abort, ErrorWarningList ewl);

			/// <summary>
			/// Log items gathered since the last progress report. MakeMapMvc passes this list to
			/// del_onprogress and then replaces it, so each report carries only new items. With no
			/// delegate set, items simply accumulate here.
			/// </summary>
			protected ErrorWarningList errors;
			public OnProgressDelegate del_onprogress;

			/// <summary>
			/// Starts true and is cleared only when the first GOP is progressive and 720 pixels
			/// wide with format code 3 or 7.
			/// </summary>
			public bool SdFramesInterlaced;
			public bool AllFrameHaveEqualPtsDelta;
			public long FrameCount;
			public long GopCount;
			public int VideoFormat;
			public bool VideoFormatOk;
			public int FrameRate;
			public bool FrameRateOk;
			public int AspectRatio;
			public bool AspectRatioOk;
			public int Width;
			public int Height;
			public bool Progressive;
			/// <summary>
			/// Counted in frame_info entries, one per marker-delimited access unit.
			/// </summary>
			public int MaxGopLength;
			public bool GopLengthOk;
			/// <summary>
			/// Largest b_frames value seen on any anchor frame. That value is the number of
			/// non-anchor units following the anchor, with single-field units counted as 0.5.
			/// </summary>
			public double MaxBFrames;
			public bool BFramesOk;
			public bool EndOfStreamOk;
			/// <summary>
			/// Set after the last GOP from its latest pts. It stays at zero if the scan stops
			/// before that point.
			/// </summary>
			public TimeSpan Duration;
			public ulong BitRate;
			public bool BitRateOk;
			public ulong CpbSize;
			public bool CpbSizeOk;
			public ulong ChromaFormatIdc;
			public ulong PicWidthInMbsMinus1;
			public ulong PicHeightInMapUnitsMinus1;
			public bool FrameMbsOnlyFlag;
			public bool MbAdaptiveFrameFieldFlag;
			public byte PicStruct;
			public bool FrameCroppingFlag;
			public ulong FrameCropLeftOffset;
			public ulong FrameCropRightOffset;
			public ulong FrameCropTopOffset;
			public ulong FrameCropBottomOffset;
			public int SeiCounter;
			/// <summary>
			/// Set from the first GOP's VUI: num_units_in_tick times 90000 over time_scale. The
			/// ratio of these two fields is the number of 90 kHz ticks per field unit used by
			/// ToClock90k.
			/// </summary>
			private long clockTicks;
			private long clockTimeScale;
			public byte ProfileIdc;
			public byte LevelIdc;
			public TimeWithFrames TimeCode;
			/// <summary>
			/// pts of the first frame of the first GOP. Every converted timestamp is measured from
			/// it.
			/// </summary>
			private long firstPts;
			/// <summary>
			/// Switches MakeMapMvc from the full first-GOP checks to the comparisons against the
			/// previous GOP.
			/// </summary>
			private bool firstGopDone;

			/// <summary>
			/// Converts a field-unit timestamp to 90 kHz ticks relative to firstPts, adds a fixed
			/// 131070-tick offset and truncates the fraction. With 1501.5 ticks per field, firstPts
			/// maps to 131070 and a dts six fields earlier maps to 131070 - 9009 = 122061.
			/// clockTicks and clockTimeScale must already be set from the first GOP.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			private ulong ToClock90k(long value)
			{
				return (ulong)((value - firstPts) * ((double)clockTicks / (double)clockTimeScale) + 131070d);
			}

			/// <summary>
			/// Euclid's algorithm: Gcd(100, 2) recurses to Gcd(2, 0) and returns 2. It reduces
			/// time_scale and num_units_in_tick so that the same rate written with different
			/// numbers compares equal.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			private int Gcd(int a, int b)
			{
				if (b == 0) return a;
				return Gcd(b, a % b);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private long GetTotalSize(frame_info[] frames)
			{
				long total = 0;
				if (frames == null) return total;
				foreach (frame_info frame in frames)
				{
					total += frame.size;
				}
				return total;
			}

			/// <summary>
			/// Drives the scan. Each loop pass takes one GOP from GOPsMaker, validates it (full
			/// checks on the first GOP, comparisons with the previous GOP afterwards), checks GOP
			/// length and B-frame limits, and writes one record per frame to each open output.
			/// After the last GOP it derives Duration from the latest pts and appends a closing
			/// record. Exceptions are logged instead of thrown, and the input and map file are
			/// closed before returning.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public void MakeMapMvc(BufferedStream inFile, BinaryWriter momFileWriter, StreamWriter momTxtFileWriter, Options options, string fileName, SpiReader spi)
			{
				// This map file is always produced. It is named from fileName rather than the
				// MESManager path and opened with FileMode.Create, so an earlier one is replaced.
				StreamWriter mapFileWriter = new StreamWriter(new BufferedStream(new FileStream(fileName + GXRNFAoi8iN(104314), FileMode.Create, FileAccess.Write, FileShare.Read), 65536));
				mapFileWriter.WriteLine(GXRNFAoi8iN(104334));
				long gopNumber = 0;
				ulong dts, pts;
				// GOPsMaker reads inFile directly, so the stream's Position after each GOP is what
				// the progress report measures.
				GOPsMaker gopsMaker = new GOPsMaker(inFile);
				try
				{
					// Set by ReadGop: true while another access-unit marker was found. The
					// do-while therefore stops at the end of the input or when a GOP fails to
					// parse.
					bool bNewStreamPart;
					// Declared outside the loop so that the tail code after the loop works on the
					// last GOP read.
					frame_info[] gop = null;
					// The prev locals carry the previous GOP's SPS and VUI values for the
					// homogeneity checks. They are written at the end of every pass, the first
					// pass included.
					byte prevProfileIdc = 0;
					byte prevLevelIdc = 0;
					ulong prevPicWidth = 0;
					ulong prevPicHeight = 0;
					byte prevAspectRatioIdc = 0;
					int prevTimeScale = 0;
					int prevNumUnitsInTick = 0;
					ulong prevBitRate = 0;
					ulong prevCpbSize = 0;
					bool prevFrameMbsOnly = false;
					bool prevEntropyCodingMode = false;
					// True after a GOP that ended with end of stream while an SPI reader exists.
					// The next GOP then consumes one SPI entry to adjust timing.
					bool spiJumpPending = false;
					// Uncorrected dts of the last frame written, used to measure the real gap
					// across a stream-part boundary.
					long lastDts = 0;
					// Added to every dts and pts before conversion. It grows at each stream-part
					// boundary, so timestamps follow the SPI values instead of the raw field
					// count.
					long dtsCorrection = 0;
					// Counts GOPs that end with end of stream. The tail adds one more when the
					// final GOP lacks it, and the total appears in the SPI mismatch message.
					int endOfStreamCount = 0;
					do
					{
						// ReadGop returns null at the end of input or when the last GOP cannot be
						// parsed, and the break leaves gop holding the previous GOP for the tail.
						// If the very first call returns null, gop stays null, the tail's gop[0]
						// throws, and the general catch logs it.
						frame_info[] nextGop = gopsMaker.ReadGop(out bNewStreamPart);
						if (nextGop == null) break;
						gop = nextGop;
						GopCount++;
						if (gop[gop.Length - 1].end_of_stream) endOfStreamCount++;
						FrameCount += gop.Length;
						// A GOP's length is its count of frame_info entries, so each separately
						// delimited access unit counts once.
						if (gop.Length > MaxGopLength) MaxGopLength = gop.Length;

						// Each GOP is described by the SPS of its first frame. After the first
						// GOP, each GOP starts at the frame carrying an SPS that ended the
						// previous one.
						seq_parameter_set_rbsp sps = gop[0].sps;
						seq_parameter_set_rbsp.vui_parameters vui = sps.vui;
						// Runs once. It fixes the stream's reference properties from the first
						// GOP, logs every value outside the expected ranges, and sets up the 90
						// kHz conversion used for every later timestamp.
						if (!firstGopDone)
						{
							ChromaFormatIdc = sps.chroma_format_idc;
							PicWidthInMbsMinus1 = sps.pic_width_in_mbs_minus1;
							PicHeightInMapUnitsMinus1 = sps.pic_height_in_map_units_minus1;
							FrameMbsOnlyFlag = sps.frame_mbs_only_flag;
							MbAdaptiveFrameFieldFlag = sps.mb_adaptive_frame_field_flag;
							PicStruct = gop[0].pic_struct;
							FrameCroppingFlag = sps.frame_cropping_flag;
							FrameCropLeftOffset = sps.frame_crop_left_offset;
							FrameCropRightOffset = sps.frame_crop_right_offset;
							FrameCropTopOffset = sps.frame_crop_top_offset;
							FrameCropBottomOffset = sps.frame_crop_bottom_offset;
							SeiCounter = gop[0].sei_counter;
							// Without VUI timing there is no tick length for ToClock90k, so the
							// scan stops here. The exception reaches the general catch and is
							// logged, and no frame records reach any map.
							if (!sps.vui_parameters_present_flag)
							{
								errors.Add(new FieldNotPresentButNeedForCalculateLogItem(GXRNFAoi8iN(102238)));
								throw new NotExistValueException(GXRNFAoi8iN(102296));
							}
							if (!vui.timing_info_present_flag)
							{
								errors.Add(new FieldNotPresentButNeedForCalculateLogItem(GXRNFAoi8iN(102326)));
								throw new NotExistValueException(GXRNFAoi8iN(102378));
							}
							// A cleared fixed_frame_rate_flag is only logged; the scan continues
							// with the signalled tick length.
							if (!vui.fixed_frame_rate_flag)
							{
								errors.Add(new FieldValueNotCoincideWithSpecificationLogItem(options.AVCOptions.FieldValueNotCoincideWithSpecification.fixed_frame_rate_flag, GXRNFAoi8iN(102440), 0, 1));
							}
							if (sps.gaps_in_frame_num_value_allowed_flag)
							{
								errors.Add(new FieldValueNotCoincideWithSpecificationLogItem(options.AVCOptions.FieldValueNotCoincideWithSpecification.gaps_in_frame_num_value_allowed_flag, GXRNFAoi8iN(102486), 1, 0));
							}
							if (vui.nal_hrd_parameters_present_flag && !vui.fixed_frame_rate_flag)
							{
								errors.Add(new FieldValueNotCoincideWithSpecificationLogItem(options.AVCOptions.FieldValueNotCoincideWithSpecification.low_delay_hrd_flag, GXRNFAoi8iN(102562), 0, 1));
							}
							// num_units_in_tick / time_scale is one field unit in seconds, so
							// clockTicks / clockTimeScale gives 90 kHz ticks per field. For
							// example, 1001 and 60000 give 90,090,000 / 60000 = 1501.5, and a
							// two-field frame lasts 3003 ticks.
							clockTicks = vui.num_units_in_tick * 90000L;
							clockTimeScale = vui.time_scale;
							firstPts = gop[0].pts;
							// The timecode is the first clock timestamp found in the first frame's
							// SEI, or all zeros when there is none.
							TimeCode = gop[0].GetTimeCode();
							Progressive = sps.frame_mbs_only_flag;

							// video format by picture size and scan
							bool videoFormatKnown;
							// Widths in macroblocks: 44 is 720 pixels, 79 is 1280, 89 is 1440 and
							// 119 is 1920. A known size with the wrong scan type keeps its code
							// but is flagged. An unknown size falls back to code 3 or 1 (720-wide
							// and other widths) or 6 or 4 (1440 and 1920 wide) by scan type, and
							// is also flagged.
							switch (sps.pic_width_in_mbs_minus1)
							{
								case 44:
									switch (sps.pic_height_in_map_units_minus1)
									{
										// Interlaced map units span two macroblock rows, so 15
										// units give 480 lines (code 1) and 18 give 576 (code 2).
										// The progressive cases 29 and 35 give 480 and 576 lines
										// directly.
										case 14:
											VideoFormat = 1;
											videoFormatKnown = !Progressive;
											break;
										case 17:
											VideoFormat = 2;
											videoFormatKnown = !Progressive;
											break;
										case 29:
											VideoFormat = 3;
											videoFormatKnown = Progressive;
											if (Progressive) SdFramesInterlaced = false;
											break;
										case 35:
											VideoFormat = 7;
											videoFormatKnown = Progressive;
											if (Progressive) SdFramesInterlaced = false;
											break;
										default:
											VideoFormat = Progressive ? 3 : 1;
											videoFormatKnown = false;
											break;
									}
									break;
								case 79:
									VideoFormat = 5;
									// For 1280-wide pictures only 45 map units (720 lines)
									// progressive is accepted. Any other height or scan keeps code
									// 5 but is flagged.
									videoFormatKnown = sps.pic_height_in_map_units_minus1 == 44 && Progressive;
									break;
								case 89:
								case 119:
									switch (sps.pic_height_in_map_units_minus1)
									{
										// Interlaced 33 gives (34 * 16) * 2 = 1088 coded lines,
										// and progressive 67 gives 68 * 16 = 1088, both before
										// cropping. The 1440 and 1920 widths share these codes.
										case 33:
											VideoFormat = 4;
											videoFormatKnown = !Progressive;
											break;
										case 67:
											VideoFormat = 6;
											videoFormatKnown = Progressive;
											break;
										default:
											VideoFormat = Progressive ? 6 : 4;
											videoFormatKnown = false;
											break;
									}
									break;
								default:
									VideoFormat = sps.frame_mbs_only_flag ? 3 : 1;
									videoFormatKnown = false;
									break;
							}
							// Clears VideoFormatOk and logs the fallback code together with the
							// raw width, height and scan values that led to it.
							if (!videoFormatKnown)
							{
								VideoFormatOk = false;
								errors.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.video_format, GXRNFAoi8iN(820), MediaFile.VideoFormatText(VideoFormat), 1, new NameValue[] {
									new NameValue(GXRNFAoi8iN(102602), sps.pic_width_in_mbs_minus1),
									new NameValue(GXRNFAoi8iN(102688), sps.pic_height_in_map_units_minus1),
									new NameValue(GXRNFAoi8iN(13806), Progressive) }));
							}

							// Cropping offsets count in chroma-subsampling units: 2x2 for
							// chroma_format_idc 1, 2x1 for 2, otherwise 1x1. Interlaced heights
							// are doubled after cropping. Progressive 1920x1088 4:2:0 with bottom
							// offset 4 gives 68*16 - 2*4 = 1080. Interlaced with bottom offset 2
							// gives (34*16 - 2*2)*2 = 1080.
							ulong cropUnitX = 1;
							ulong cropUnitY = 1;
							if (ChromaFormatIdc == 1)
							{
								cropUnitX = 2;
								cropUnitY = 2;
							}
							else if (ChromaFormatIdc == 2)
							{
								cropUnitX = 2;
							}
							Width = (int)((PicWidthInMbsMinus1 + 1) * 16 - cropUnitX * (FrameCropLeftOffset + FrameCropRightOffset));
							Height = (int)((long)((PicHeightInMapUnitsMinus1 + 1) * 16 - cropUnitY * (FrameCropTopOffset + FrameCropBottomOffset)) * (FrameMbsOnlyFlag ? 1L : 2L));

							uint timeScale = vui.time_scale;
							int numUnitsInTick = (int)vui.num_units_in_tick;
							// timeScale / (2 * numUnitsInTick) is the frame rate: 60000 and 1001
							// give 29.97 (code 4), and 50 and 1 give 25 (code 3). A rate must fall
							// within 0.001 of a listed value. Rates of 30 and 60 are not listed
							// and go to the else branch.
							float rate = (float)(int)timeScale / (float)(numUnitsInTick * 2);
							if (rate > 23.976f - 0.001 && rate < 23.976f + 0.001) FrameRate = 1;
							else if (rate > 24f - 0.001 && rate < 24f + 0.001) FrameRate = 2;
							else if (rate > 25f - 0.001 && rate < 25f + 0.001) FrameRate = 3;
							else if (rate > 29.97f - 0.001 && rate < 29.97f + 0.001) FrameRate = 4;
							else if (rate > 50f - 0.001 && rate < 50f + 0.001) FrameRate = 6;
							else if (rate > 59.94f - 0.001 && rate < 59.94f + 0.001) FrameRate = 7;
							else
							{
								// An unmatched rate is recorded as code 1, clears FrameRateOk, and
								// logs the raw time_scale and num_units_in_tick.
								FrameRate = 1;
								FrameRateOk = false;
								errors.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.frame_rate, GXRNFAoi8iN(232), MediaFile.FrameRateText(FrameRate), 1, new NameValue[] {
									new NameValue(GXRNFAoi8iN(102788), vui.time_scale),
									new NameValue(GXRNFAoi8iN(102840), vui.num_units_in_tick) }));
							}

							if (vui.aspect_ratio_info_present_flag)
								AspectRatio = (vui.aspect_ratio_idc == 2 || vui.aspect_ratio_idc == 3) ? 2 : 3;
							else
								AspectRatio = 3;
							// The switch covers codes 1 to 7, so when aspect-ratio info is present
							// it decides AspectRatio. The 720-wide formats each accept two idc
							// values, mapped to 2 or 3. Format 5 needs idc 1. Formats 4 and 6 need
							// idc 1 at 1920 width and 14 or 255 at other widths. Anything else is
							// flagged. Without the info, AspectRatio stays 3 and is flagged.
							if (vui.aspect_ratio_info_present_flag)
							{
								bool aspectRatioKnown = true;
								byte idc = vui.aspect_ratio_idc;
								switch (VideoFormat)
								{
									case 1:
									case 3:
										if (idc == 3) AspectRatio = 2;
										else if (idc == 5) AspectRatio = 3;
										else
										{
											AspectRatio = 2;
											aspectRatioKnown = false;
										}
										break;
									case 2:
									case 7:
										if (idc == 2) AspectRatio = 2;
										else if (idc == 4) AspectRatio = 3;
										else
										{
											AspectRatio = 2;
											aspectRatioKnown = false;
										}
										break;
									case 5:
										AspectRatio = 3;
										aspectRatioKnown = idc == 1;
										break;
									case 4:
									case 6:
										AspectRatio = 3;
										aspectRatioKnown = Width == 1920 ? idc == 1 : (idc == 14 || idc == 255);
										break;
								}
								if (!aspectRatioKnown)
								{
									AspectRatioOk = false;
									errors.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.aspect_ration, GXRNFAoi8iN(102906), MediaFile.AspectRatioText(AspectRatio), 1, new NameValue[] {
										new NameValue(GXRNFAoi8iN(820), MediaFile.VideoFormatText(VideoFormat)),
										new NameValue(GXRNFAoi8iN(102936), vui.aspect_ratio_idc) }));
								}
							}
							else
							{
								AspectRatioOk = false;
								errors.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.aspect_ration, GXRNFAoi8iN(102906), MediaFile.AspectRatioText(AspectRatio), 1, new NameValue[] {
									new NameValue(GXRNFAoi8iN(820), MediaFile.VideoFormatText(VideoFormat)),
									new NameValue(GXRNFAoi8iN(103156), vui.aspect_ratio_info_present_flag) }));
							}

							ProfileIdc = sps.profile_idc;
							LevelIdc = sps.level_idc;
							// The profile must be 128 and the level one of 30, 31, 32, 40 or 41.
							// Each mismatch is logged with the accepted values. Formats 4, 5 and 6
							// also need level 40 or 41.
							if (sps.profile_idc != 128)
							{
								errors.Add(new FieldValueNotCoincideWithSpecificationEnumLogItem(options.AVCOptions.FieldValueNotCoincideWithSpecification.Profile, GXRNFAoi8iN(103284), sps.profile_idc, 1, new object[] { 128 }));
							}
							if (sps.level_idc != 41 && sps.level_idc != 40 && sps.level_idc != 32 && sps.level_idc != 31 && sps.level_idc != 30)
							{
								errors.Add(new FieldValueNotCoincideWithSpecificationEnumLogItem(options.AVCOptions.FieldValueNotCoincideWithSpecification.Level, GXRNFAoi8iN(103346), sps.level_idc, 1, new object[] { 41, 40, 32, 31, 30 }));
							}
							if (VideoFormat == 4 || VideoFormat == 5 || VideoFormat == 6)
							{
								if (LevelIdc != 41 && LevelIdc != 40)
								{
									errors.Add(new CombinationIncorrectLogItem(options.AVCOptions.CombinationIncorrect.profile_level_video_format, new NameValue[] {
										new NameValue(GXRNFAoi8iN(103404), ProfileIdc),
										new NameValue(GXRNFAoi8iN(103422), LevelIdc),
										new NameValue(GXRNFAoi8iN(820), MediaFile.VideoFormatText(VideoFormat)) }));
								}
							}
							// BitRate and CpbSize come from the NAL HRD when present, otherwise
							// from the level tables in seq_parameter_set_rbsp. The limits are
							// 40,000,000 and 30,000,000. This first-GOP BitRate also sets the
							// GOP-length limit for every GOP.
							sps.GetLevelBBR(out BitRate, out CpbSize);
							if (BitRate > 40000000)
							{
								BitRateOk = false;
								errors.Add(new BigValueLogItem(options.AVCOptions.BigValue.bit_rate, GXRNFAoi8iN(14076), BitRate, 1, 40000000));
							}
							if (CpbSize > 30000000)
							{
								CpbSizeOk = false;
								errors.Add(new BigValueLogItem(options.AVCOptions.BigValue.cpb_size, GXRNFAoi8iN(15078), CpbSize, 1, 30000000));
							}
							firstGopDone = true;
						}
						else
						{
							// Later GOPs are compared with the previous GOP, not the first, so a
							// lasting change is logged once, at the GOP where it starts. gopNumber
							// + 1 is the 1-based GOP index.
							if (prevProfileIdc != sps.profile_idc)
							{
								errors.Add(new HomogeneityErrorLogItem(options.AVCOptions.HomogeneityError.profile_idc, GXRNFAoi8iN(103436), sps.profile_idc, (int)gopNumber + 1, prevProfileIdc));
							}
							if (prevLevelIdc != sps.level_idc)
							{
								errors.Add(new HomogeneityErrorLogItem(options.AVCOptions.HomogeneityError.level_idc, GXRNFAoi8iN(103462), sps.level_idc, (int)gopNumber + 1, prevLevelIdc));
							}
							if (prevPicWidth != sps.pic_width_in_mbs_minus1)
							{
								errors.Add(new HomogeneityErrorLogItem(options.AVCOptions.HomogeneityError.pic_width_in_mbs_minus1, GXRNFAoi8iN(103484), sps.pic_width_in_mbs_minus1, (int)gopNumber + 1, prevPicWidth));
							}
							if (prevPicHeight != sps.pic_height_in_map_units_minus1)
							{
								errors.Add(new HomogeneityErrorLogItem(options.AVCOptions.HomogeneityError.pic_height_in_map_units_minus1, GXRNFAoi8iN(103534), sps.pic_height_in_map_units_minus1, (int)gopNumber + 1, prevPicHeight));
							}
							// Without VUI the aspect-ratio and rate comparisons are skipped, and
							// the prev values keep what the last GOP with VUI set.
							if (vui != null)
							{
								if (prevAspectRatioIdc != vui.aspect_ratio_idc)
								{
									errors.Add(new HomogeneityErrorLogItem(options.AVCOptions.HomogeneityError.aspect_ratio_idc, GXRNFAoi8iN(103598), vui.aspect_ratio_idc, (int)gopNumber + 1, prevAspectRatioIdc));
								}
								int timeScale = (int)vui.time_scale;
								int numUnitsInTick = (int)vui.num_units_in_tick;
								// Both sides are reduced by their greatest common divisor before
								// comparing, so 100/2 and 50/1 count as the same rate. The message
								// shows the reduced pairs.
								int gcd = Gcd(timeScale, numUnitsInTick);
								timeScale /= gcd;
								numUnitsInTick /= gcd;
								if (prevTimeScale != timeScale || prevNumUnitsInTick != numUnitsInTick)
								{
									errors.Add(new HomogeneityErrorLogItem(options.AVCOptions.HomogeneityError.frame_rate, GXRNFAoi8iN(232),
										timeScale.ToString() + GXRNFAoi8iN(103634) + numUnitsInTick.ToString(), (int)gopNumber + 1,
										prevTimeScale.ToString() + GXRNFAoi8iN(103634) + prevNumUnitsInTick.ToString()));
								}
							}
							ulong bitRate, cpbSize;
							// Computed through the same HRD-or-level path as the first GOP, then
							// compared with the previous GOP's pair.
							sps.GetLevelBBR(out bitRate, out cpbSize);
							if (bitRate != prevBitRate)
							{
								errors.Add(new HomogeneityErrorLogItem(options.AVCOptions.HomogeneityError.bit_rate, GXRNFAoi8iN(14076), bitRate, (int)gopNumber + 1, prevBitRate));
							}
							if (cpbSize != prevCpbSize)
							{
								errors.Add(new HomogeneityErrorLogItem(options.AVCOptions.HomogeneityError.cpb_size, GXRNFAoi8iN(15078), cpbSize, (int)gopNumber + 1, prevCpbSize));
							}
							if (prevFrameMbsOnly != sps.frame_mbs_only_flag)
							{
								errors.Add(new HomogeneityErrorLogItem(options.AVCOptions.HomogeneityError.frame_mbs_only_flag, GXRNFAoi8iN(15098), sps.frame_mbs_only_flag, (int)gopNumber + 1, prevFrameMbsOnly));
							}
							// A GOP whose first frame has no PPS skips this comparison, and
							// prevEntropyCodingMode keeps the last value seen.
							if (gop[0].pps != null && prevEntropyCodingMode != gop[0].pps.entropy_coding_mode_flag)
							{
								errors.Add(new HomogeneityErrorLogItem(options.AVCOptions.HomogeneityError.entropy_coding_mode_flag, GXRNFAoi8iN(103640), gop[0].pps.entropy_coding_mode_flag, (int)gopNumber + 1, prevEntropyCodingMode));
							}
						}

						// GOP length limits by video format and frame rate
						int gopLimit = 0;
						// Limits in access units: code 1 at rate 4 allows 60; codes 2 and 4 at
						// rate 3 allow 50; code 4 at rate 4 allows 60; code 6 at rates 1 or 2
						// allows 24; code 5 allows 60, 50 or 24 at rates 7, 6, or 1 and 2. Codes 3
						// and 7 have no limit, and a bad rate with them is logged without clearing
						// GopLengthOk.
						bool rateCombinationOk = true;
						bool rateCombinationCritical = true;
						switch (VideoFormat)
						{
							case 1:
								if (FrameRate == 4) gopLimit = 60;
								else rateCombinationOk = false;
								break;
							case 2:
								if (FrameRate == 3) gopLimit = 50;
								else rateCombinationOk = false;
								break;
							case 3:
								rateCombinationOk = FrameRate == 1 || FrameRate == 2 || FrameRate == 4;
								rateCombinationCritical = false;
								break;
							case 7:
								rateCombinationOk = FrameRate == 3;
								rateCombinationCritical = false;
								break;
							case 4:
								if (FrameRate == 3) gopLimit = 50;
								else if (FrameRate == 4) gopLimit = 60;
								else rateCombinationOk = false;
								break;
							case 6:
								if (FrameRate == 1 || FrameRate == 2) gopLimit = 24;
								else rateCombinationOk = false;
								break;
							case 5:
								if (FrameRate == 7) gopLimit = 60;
								else if (FrameRate == 6) gopLimit = 50;
								else if (FrameRate == 1 || FrameRate == 2) gopLimit = 24;
								else rateCombinationOk = false;
								break;
						}
						// This runs for every GOP, so a bad format and rate pair is logged once
						// per GOP. Both values come from the first GOP and do not change
						// afterwards.
						if (!rateCombinationOk)
						{
							errors.Add(new CombinationIncorrectLogItem(options.AVCOptions.CombinationIncorrect.video_format_frame_rate, new NameValue[] {
								new NameValue(GXRNFAoi8iN(820), MediaFile.VideoFormatText(VideoFormat)),
								new NameValue(GXRNFAoi8iN(232), MediaFile.FrameRateText(FrameRate)) }));
							if (rateCombinationCritical) GopLengthOk = false;
						}
						else if (gopLimit > 0)
						{
							// The limit doubles when BitRate is at most 15,000,000. Format code 4
							// at rate code 4 then allows 120, so a 121-entry GOP is logged and
							// clears GopLengthOk.
							if (BitRate <= 15000000) gopLimit *= 2;
							if (gop.Length > gopLimit)
							{
								errors.Add(new BigValueLogItem(options.AVCOptions.BigValue.number_of_field_in_GOP, GXRNFAoi8iN(103692), gop.Length, (int)gopNumber + 1, gopLimit, new NameValue[] {
									new NameValue(GXRNFAoi8iN(820), MediaFile.VideoFormatText(VideoFormat)),
									new NameValue(GXRNFAoi8iN(232), MediaFile.FrameRateText(FrameRate)),
									new NameValue(GXRNFAoi8iN(14076), BitRate) }));
								GopLengthOk = false;
							}
						}

						// At a stream-part boundary the correction grows by twice the value
						// spi.GetCurrentAndJumpToNext returns, minus the observed dts gap. With a
						// previous last dts of 1000, a first dts of 1002 and a returned value of
						// 30, dtsCorrection grows by 60 - 2 = 58. Running out of SPI entries
						// throws an exception carrying spi.Count.
						if (spiJumpPending)
						{
							if (spi.Finish) throw new Exception(string.Format(GXRNFAoi8iN(103744), spi.Count));
							dtsCorrection += 2L * spi.GetCurrentAndJumpToNext() - (gop[0].dts - lastDts);
						}

						foreach (frame_info frame in gop)
						{
							// MaxBFrames is a running maximum of b_frames, which holds the count
							// on anchor frames and -1 elsewhere. A count above 3 is logged once
							// per such frame, with the running maximum as the reported value.
							if (frame.b_frames > MaxBFrames) MaxBFrames = frame.b_frames;
							if (frame.b_frames > 3d)
							{
								errors.Add(new BigValueLogItem(options.AVCOptions.BigValue.number_of_B_frames, GXRNFAoi8iN(103900), MaxBFrames, (int)gopNumber + 1, 3));
								BFramesOk = false;
							}
							// dtsCorrection is added in field units before conversion. lastDts
							// keeps the uncorrected value, because the next boundary's gap is
							// measured on raw dts.
							dts = ToClock90k(frame.dts + dtsCorrection);
							lastDts = frame.dts;
							pts = ToClock90k(frame.pts + dtsCorrection);
							// primary_pic_type values 0 and 1, from the delimiter or translated
							// from the first slice, set the reference bit. Other values clear it.
							bool isReference = frame.AccessUnitDelimiter.primary_pic_type == 0 || frame.AccessUnitDelimiter.primary_pic_type == 1;
							if (momFileWriter != null)
							{
								// Each record is 25 little-endian bytes: a flag byte (bit 4 when
								// the frame carries an SPS, bit 0 for reference), size as a high
								// byte plus a low uint, the 64-bit offset, dts and pts each as a
								// high byte plus a low uint, and a zero byte. For example, a size
								// of 0x100000010 is written as 0x01 then 0x00000010.
								momFileWriter.Write((byte)(((frame.sps == null ? 0 : 1) << 4) | (isReference ? 1 : 0)));
								momFileWriter.Write((byte)(frame.size >> 32));
								momFileWriter.Write((uint)frame.size);
								momFileWriter.Write(frame.offset);
								momFileWriter.Write((byte)(dts >> 32));
								momFileWriter.Write((uint)dts);
								momFileWriter.Write((byte)(pts >> 32));
								momFileWriter.Write((uint)pts);
								momFileWriter.Write((byte)0);
							}
							if (momTxtFileWriter != null)
							{
								// Text form of the same record: two marker strings for SPS and
								// reference, then size, offset, dts and pts padded to fixed
								// widths, each time value repeated in the GXRNFAoi8iN(85592)
								// format, and finally the end-of-stream flag.
								momTxtFileWriter.WriteLine((frame.sps != null ? GXRNFAoi8iN(103976) : GXRNFAoi8iN(103968)) +
									(isReference ? GXRNFAoi8iN(103976) : GXRNFAoi8iN(103968)) +
									frame.size.ToString().PadLeft(13) + GXRNFAoi8iN(3008) +
									frame.offset.ToString().PadLeft(20) + GXRNFAoi8iN(3008) +
									dts.ToString().PadLeft(13) + GXRNFAoi8iN(85580) + dts.ToString(GXRNFAoi8iN(85592)) + GXRNFAoi8iN(85602) +
									pts.ToString().PadLeft(13) + GXRNFAoi8iN(85580) + pts.ToString(GXRNFAoi8iN(85592)) + GXRNFAoi8iN(85612) +
									(frame.end_of_stream ? GXRNFAoi8iN(4206) : GXRNFAoi8iN(404)));
							}
							// One map line per frame: FrameTimeIndex, size, dts and pts in
							// fixed-width columns. Offsets and flags are not written to this file.
							mapFileWriter.WriteLine(frame.FrameTimeIndex().ToString().PadLeft(4) + GXRNFAoi8iN(3008) +
								frame.size.ToString().PadLeft(8) + GXRNFAoi8iN(3008) +
								dts.ToString().PadLeft(10) + GXRNFAoi8iN(70598) + dts.ToString(GXRNFAoi8iN(85592)) + GXRNFAoi8iN(104368) +
								pts.ToString().PadLeft(10) + GXRNFAoi8iN(70598) + pts.ToString(GXRNFAoi8iN(85592)) + GXRNFAoi8iN(2518));
						}

						// The prev values are updated after writing, so the next GOP is compared
						// with this one. The SPI jump is armed only when this GOP ended with end
						// of stream.
						spiJumpPending = spi != null && gop[gop.Length - 1].end_of_stream;
						prevProfileIdc = sps.profile_idc;
						prevLevelIdc = sps.level_idc;
						prevPicWidth = sps.pic_width_in_mbs_minus1;
						prevPicHeight = sps.pic_height_in_map_units_minus1;
						if (vui != null)
						{
							prevAspectRatioIdc = vui.aspect_ratio_idc;
							prevTimeScale = (int)vui.time_scale;
							prevNumUnitsInTick = (int)vui.num_units_in_tick;
							int gcd = Gcd(prevTimeScale, prevNumUnitsInTick);
							prevTimeScale /= gcd;
							prevNumUnitsInTick /= gcd;
						}
						sps.GetLevelBBR(out prevBitRate, out prevCpbSize);
						prevFrameMbsOnly = sps.frame_mbs_only_flag;
						if (gop[0].pps != null) prevEntropyCodingMode = gop[0].pps.entropy_coding_mode_flag;

						// Reports progress as mebibytes consumed, then replaces the list so the
						// next report carries only new items. On abort the method returns at once:
						// the finally still closes the input and map file, but the closing record,
						// Duration and EndOfStreamOk are not set.
						if (del_onprogress != null)
						{
							bool abort;
							del_onprogress((int)(inFile.Position >> 20), out abort, errors);
							errors = new ErrorWarningList();
							if (abort) return;
						}
						// Application.DoEvents processes pending window messages, which keeps the
						// interface responsive during the long loop.
						Application.DoEvents();
						gopNumber++;
					} while (bNewStreamPart);

					// The end time is the latest pts in the last GOP plus that frame's own length
					// in fields. A frame with pts 1000 and pic_struct 0 adds 2, so the end is
					// ToClock90k(1002 + correction). Ties keep the earliest frame.
					int lastPtsIndex = 0;
					long maxPts = gop[0].pts;
					for (int i = 0; i < gop.Length; i++)
					{
						if (gop[i].pts > maxPts)
						{
							lastPtsIndex = i;
							maxPts = gop[i].pts;
						}
					}
					// A final GOP without end of stream counts as one more stream part, so
					// endOfStreamCount matches the number of parts when the SPI count is checked.
					if (!gop[gop.Length - 1].end_of_stream) endOfStreamCount++;
					if (spi != null)
					{
						// Every SPI entry must have been consumed. Leftover entries raise an
						// exception naming spi.Count and the part count.
						if (!spi.Finish) throw new Exception(string.Format(GXRNFAoi8iN(104008), spi.Count, endOfStreamCount));
						pts = ToClock90k(gop[lastPtsIndex].pts + gop[lastPtsIndex].GetGNumClockTs() + dtsCorrection);
					}
					else
					{
						pts = ToClock90k(gop[lastPtsIndex].pts + gop[lastPtsIndex].GetGNumClockTs());
					}
					// Removes the ToClock90k offset and converts 90 kHz ticks to 100 ns TimeSpan
					// ticks by multiplying by 1000 and dividing by 9. For example, 90,000 ticks
					// become 10,000,000, which is one second.
					Duration = new TimeSpan((long)((pts - 131070UL) * 1000UL) / 9L);
					EndOfStreamOk = gop[gop.Length - 1].end_of_stream;
					// Closing record in the same 25-byte layout: flag 32 (bit 5, which frame
					// records leave clear), zero size, offset and dts, and the end pts.
					if (momFileWriter != null)
					{
						momFileWriter.Write((byte)32);
						momFileWriter.Write((byte)0);
						momFileWriter.Write(0u);
						momFileWriter.Write(0L);
						momFileWriter.Write((byte)0);
						momFileWriter.Write(0u);
						momFileWriter.Write((byte)(pts >> 32));
						momFileWriter.Write((uint)pts);
						momFileWriter.Write((byte)0);
					}
					if (momTxtFileWriter != null)
					{
						momTxtFileWriter.WriteLine(GXRNFAoi8iN(101684) +
							(0).ToString().PadLeft(13) + GXRNFAoi8iN(3008) +
							(0).ToString().PadLeft(20) + GXRNFAoi8iN(3008) +
							(0).ToString().PadLeft(13) + GXRNFAoi8iN(85580) + (0).ToString(GXRNFAoi8iN(85592)) + GXRNFAoi8iN(85602) +
							pts.ToString().PadLeft(13) + GXRNFAoi8iN(85580) + pts.ToString(GXRNFAoi8iN(85592)) + GXRNFAoi8iN(101674));
					}
					// The map file's closing line uses index 255 with zero size and zero dts,
					// followed by the end pts.
					mapFileWriter.WriteLine((255).ToString().PadLeft(4) + GXRNFAoi8iN(3008) +
						(0).ToString().PadLeft(8) + GXRNFAoi8iN(3008) +
						(0).ToString().PadLeft(10) + GXRNFAoi8iN(70598) + (0).ToString(GXRNFAoi8iN(85592)) + GXRNFAoi8iN(104368) +
						pts.ToString().PadLeft(10) + GXRNFAoi8iN(70598) + pts.ToString(GXRNFAoi8iN(85592)) + GXRNFAoi8iN(2518));
				}
				catch (UeofException ex)
				{
					// A UeofException is logged with false as the first argument. Any other
					// exception, including those thrown above for missing VUI fields, is logged
					// with true. Either way the method goes on to the final report.
					errors.Add(new ExceptionLogItem(false, ex));
				}
				catch (Exception ex)
				{
					errors.Add(new ExceptionLogItem(true, ex));
				}
				finally
				{
					// The input and the map file are closed on every path, including after an
					// exception or an abort.
					inFile.Close();
					mapFileWriter.Close();
				}
				// The final report, with value 0, hands over the items still pending, including
				// any logged exception. It runs only when the scan was not aborted earlier.
				if (del_onprogress != null)
				{
					bool abort;
					del_onprogress(0, out abort, errors);
					errors = new ErrorWarningList();
					if (abort) return;
				}
				Application.DoEvents();
				mapFileWriter.Close();
			}

			/// <summary>
			/// Every Ok flag and SdFramesInterlaced start true, and the scan only clears them, so a
			/// flag stays true unless its check failed. TimeCode starts as all zeros.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public video_sequence()
			{
				errors = new ErrorWarningList();
				SdFramesInterlaced = true;
				AllFrameHaveEqualPtsDelta = true;
				VideoFormatOk = true;
				FrameRateOk = true;
				AspectRatioOk = true;
				GopLengthOk = true;
				BFramesOk = true;
				BitRateOk = true;
				CpbSizeOk = true;
				TimeCode = new TimeWithFrames();
			}

			/// <summary>
			/// Отображение Тайм-кода
			/// </summary>
			public class TimeWithFrames
			{
				public byte Hours { get; set; }
				public byte Minutes { get; set; }
				public byte Seconds { get; set; }
				public byte Frames { get; set; }

				/// <summary>
				/// All parts are 0. GetTimeCode returns such an object when no clock timestamp
				/// exists.
				/// </summary>
				[MethodImpl(MethodImplOptions.NoInlining)]
				public TimeWithFrames() { }

				[MethodImpl(MethodImplOptions.NoInlining)]
				public TimeWithFrames(byte hours, byte minutes, byte seconds, byte frames)
				{
					Hours = hours;
					Minutes = minutes;
					Seconds = seconds;
					Frames = frames;
				}

				/// <summary>
				/// Formats each part with the GXRNFAoi8iN(182) format, hours first, and joins the
				/// parts with the GXRNFAoi8iN(190) string.
				/// </summary>
				[MethodImpl(MethodImplOptions.NoInlining)]
				public override string ToString()
				{
					return
						Hours.ToString(GXRNFAoi8iN(182)) + GXRNFAoi8iN(190) +
						Minutes.ToString(GXRNFAoi8iN(182)) + GXRNFAoi8iN(190) +
						Seconds.ToString(GXRNFAoi8iN(182)) + GXRNFAoi8iN(190) +
						Frames.ToString(GXRNFAoi8iN(182));
				}
			}

			// Класс Netal_unit 7.3.1
			private abstract class rbsp
			{
				/// <summary>
				/// Each subclass reads its syntax from nal_unit.reader, which is positioned at the
				/// start of its payload.
				/// </summary>
				public abstract void SetNalUnit(nal_unit nal_unit);

				[MethodImpl(MethodImplOptions.NoInlining)]
				public rbsp() { }

				/// <summary>
				/// The virtual SetNalUnit runs from this base constructor, so the derived parser
				/// finishes before the derived constructor body starts. Any assignment in that body
				/// would overwrite a parsed value.
				/// </summary>
				[MethodImpl(MethodImplOptions.NoInlining)]
				public rbsp(nal_unit nal_unit)
				{
					SetNalUnit(nal_unit);
				}
			}

			private class access_unit_delimiter_rbsp : rbsp
			{
				public byte primary_pic_type { get; set; }

				[MethodImpl(MethodImplOptions.NoInlining)]
				public access_unit_delimiter_rbsp(nal_unit nal_unit) : base(nal_unit) { }

				[MethodImpl(MethodImplOptions.NoInlining)]
				public access_unit_delimiter_rbsp(byte primary_pic_type_val)
				{
					primary_pic_type = primary_pic_type_val;
				}

				/// <summary>
				/// Reads the first three bits of the delimiter payload. The reader already starts
				/// after the NAL header.
				/// </summary>
				[MethodImpl(MethodImplOptions.NoInlining)]
				public override void SetNalUnit(nal_unit nal_unit) {
					primary_pic_type = (byte)nal_unit.reader.GetBits(3);
				}
			}

			// Класс slice_header Синтаксис RBSP
			private class slice_header
			{
				public seq_parameter_set_rbsp seq_parameter_set_rbsp { get; set; }

				public ulong first_mb_in_slice { get; set; }
				public ulong slice_type { get; set; }
				public ulong pic_parameter_set_id { get; set; }
				public byte color_plane_id { get; set; }
				public ulong frame_num { get; set; }
				public bool bottom_field_flag { get; set; }

				[MethodImpl(MethodImplOptions.NoInlining)]
				public slice_header(nal_unit nal_unit, seq_parameter_set_rbsp seq_parameter_set_rbsp_val) {
					Set(nal_unit, seq_parameter_set_rbsp_val);
				}

				/// <summary>
				/// Reads first_mb_in_slice, slice_type and pic_parameter_set_id as Exp-Golomb
				/// values, and stops there when no SPS is given, which is all GetPrimaryPicType
				/// needs. frame_num's width comes from the SPS: a log2_max_frame_num_minus4 of 0
				/// means 4 bits.
				/// </summary>
				[MethodImpl(MethodImplOptions.NoInlining)]
				public void Set(nal_unit nal_unit, seq_parameter_set_rbsp seq_parameter_set_rbsp_val) {
					seq_parameter_set_rbsp = seq_parameter_set_rbsp_val;
					first_mb_in_slice = nal_unit.reader.GetUe();
					slice_type = nal_unit.reader.GetUe();
					pic_parameter_set_id = nal_unit.reader.GetUe();
					if (seq_parameter_set_rbsp == null) return;
					if (seq_parameter_set_rbsp.separate_colour_plane_flag) {
						color_plane_id = (byte)nal_unit.reader.GetBits(2);
					}
					frame_num = nal_unit.reader.GetBits((byte)(seq_parameter_set_rbsp.log2_max_frame_num_minus4 + 4));
					if (!seq_parameter_set_rbsp.frame_mbs_only_flag) {
						bottom_field_flag = nal_unit.reader.GetBits(1) == 1;
					}
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				public access_unit_delimiter_rbsp TranslateToAccessUnit()
				{
					byte primary_pic_type_val = 0;
					switch (slice_type) {
						case 2:
						case 4:
						case 7:
						case 9:
							primary_pic_type_val = 0;
							break;
						case 0:
						case 3:
						case 5:
						case 8:
							primary_pic_type_val = 1;
							break;
						case 1:
						case 6:
							primary_pic_type_val = 2;
							break;
					}
					return new access_unit_delimiter_rbsp(primary_pic_type_val);
				}

			}

			// класс pic_parameter_set_rbsp() 7.3.2.2
			private class pic_parameter_set_rbsp : rbsp
			{
				public ulong pic_parameter_set_id { get; set; }
				public ulong seq_parameter_set_id { get; set; }
				public bool entropy_coding_mode_flag { get; set; }
				public bool bottom_field_pic_order_in_frame_present_flag { get; set; }
				public ulong num_slice_groups_minus1 { get; set; }
				public ulong slice_group_map_type { get; set; }
				public ulong[] run_length_minus1 { get; set; }
				public ulong[] top_left { get; set; }
				public ulong[] bottom_right { get; set; }
				public bool slice_group_change_direction_flag { get; set; }
				public ulong slice_group_change_rate_minus1 { get; set; }
				public ulong pic_size_in_map_units_minus1 { get; set; }
				public ulong[] slice_group_id { get; set; }
				public ulong num_ref_idx_l0_default_active_minus1 { get; set; }
				public ulong num_ref_idx_l1_default_active_minus1 { get; set; }
				public bool weighted_pred_flag { get; set; }
				public byte weighted_bipred_idc { get; set; }
				public long pic_init_qp_minus26 { get; set; }
				public long pic_init_qs_minus26 { get; set; }
				public long chroma_qp_index_offset { get; set; }
				public bool deblocking_filter_control_present_flag { get; set; }
				public bool constrained_intra_pred_flag { get; set; }
				public bool redundant_pic_cnt_present_flag { get; set; }

				[MethodImpl(MethodImplOptions.NoInlining)]
				public pic_parameter_set_rbsp(nal_unit nal_unit) : base(nal_unit) { }

				/// <summary>
				/// Parses PPS fields in stream order. The range checks bound array sizes read from
				/// the stream before anything is allocated, and throw InvalidDataException, which
				/// reaches MakeMapMvc's general catch.
				/// </summary>
				[MethodImpl(MethodImplOptions.NoInlining)]
				public override void SetNalUnit(nal_unit nal_unit) {

					pic_parameter_set_id = nal_unit.reader.GetUe();
					seq_parameter_set_id = nal_unit.reader.GetUe();
					entropy_coding_mode_flag = nal_unit.reader.GetBits(1) == 1;
					bottom_field_pic_order_in_frame_present_flag = nal_unit.reader.GetBits(1) == 1;
					num_slice_groups_minus1 = nal_unit.reader.GetUe();
					// At most 8 slice groups are accepted, so each per-group array holds at most 8
					// entries.
					if (num_slice_groups_minus1 > 7)
						throw new InvalidDataException("num_slice_groups_minus1 out of range: " + num_slice_groups_minus1);
					if (num_slice_groups_minus1 > 0)
					{
						slice_group_map_type = nal_unit.reader.GetUe();
						switch (slice_group_map_type)
						{
							case 0:
								run_length_minus1 = new ulong[num_slice_groups_minus1 + 1];
								for (ulong iGroup = 0; iGroup <= num_slice_groups_minus1; iGroup++)
								{
									run_length_minus1[iGroup] = nal_unit.reader.GetUe();
								}
								break;
							case 2:
								top_left = new ulong[num_slice_groups_minus1 + 1];
								bottom_right = new ulong[num_slice_groups_minus1 + 1];
								for (ulong iGroup = 0; iGroup < num_slice_groups_minus1; iGroup++)
								{
									top_left[iGroup] = nal_unit.reader.GetUe();
									bottom_right[iGroup] = nal_unit.reader.GetUe();
								}
								break;
							case 3:
							case 4:
							case 5:
								slice_group_change_direction_flag = nal_unit.reader.GetBits(1) == 1;
								slice_group_change_rate_minus1 = nal_unit.reader.GetUe();
								break;
							case 6:
								pic_size_in_map_units_minus1 = nal_unit.reader.GetUe();
								// slice_group_id needs one entry per map unit, bounded here by the
								// payload's bit count. Each entry takes ceil(log2(groups)) bits,
								// so 3 groups use 2 bits.
								if (pic_size_in_map_units_minus1 >= (ulong)nal_unit.reader.buffer.Length * 8)
									throw new InvalidDataException("pic_size_in_map_units_minus1 out of range: " + pic_size_in_map_units_minus1);
								byte tmp = (byte)Math.Ceiling(Math.Log(num_slice_groups_minus1 + 1, 2));
								slice_group_id = new ulong[pic_size_in_map_units_minus1 + 1];
								for (ulong i = 0; i <= pic_size_in_map_units_minus1; i++)
								{
									slice_group_id[i] = nal_unit.reader.GetBits(tmp);
								}
								break;
						}
					}
					num_ref_idx_l0_default_active_minus1 = nal_unit.reader.GetUe();
					num_ref_idx_l1_default_active_minus1 = nal_unit.reader.GetUe();
					weighted_pred_flag = nal_unit.reader.GetBits(1) == 1;
					weighted_bipred_idc = (byte)nal_unit.reader.GetBits(2);
					pic_init_qp_minus26 = nal_unit.reader.GetSe();
					pic_init_qs_minus26 = nal_unit.reader.GetSe();
					chroma_qp_index_offset = nal_unit.reader.GetSe();
					deblocking_filter_control_present_flag = nal_unit.reader.GetBits(1) == 1;
					constrained_intra_pred_flag = nal_unit.reader.GetBits(1) == 1;
					redundant_pic_cnt_present_flag = nal_unit.reader.GetBits(1) == 1;
				}
			}

			// Класс Seq_parameter_set_rbsp 7.3.2.1.1
			private class seq_parameter_set_rbsp : rbsp
			{
				#region fields
				public byte profile_idc { get; set; }
				public bool constraint_set0_flag { get; set; }
				public bool constraint_set1_flag { get; set; }
				public bool constraint_set2_flag { get; set; }
				public bool constraint_set3_flag { get; set; }
				public byte level_idc { get; set; }
				public ulong seq_parameter_set_id { get; set; }
				public ulong chroma_format_idc { get; set; }
				public bool separate_colour_plane_flag { get; set; }
				public ulong bit_depth_luma_minus8 { get; set; }
				public ulong bit_depth_chroma_minus8 { get; set; }
				public bool qpprime_y_zero_transform_bypass_flag { get; set; }
				public bool seq_scaling_matrix_present_flag { get; set; }
				public ulong log2_max_frame_num_minus4 { get; set; }
				public ulong pic_order_cnt_type { get; set; }
				public ulong log2_max_pic_order_cnt_lsb_minus4 { get; set; }
				public bool delta_pic_order_always_zero_flag { get; set; }
				public long offset_for_non_ref_pic { get; set; }
				public long offset_for_top_to_bottom_field { get; set; }
				public ulong num_ref_frames_in_pic_order_cnt_cycle { get; set; }
				public ulong max_num_ref_frames { get; set; }
				public bool gaps_in_frame_num_value_allowed_flag { get; set; }
				public ulong pic_width_in_mbs_minus1 { get; set; }
				public ulong pic_height_in_map_units_minus1 { get; set; }
				public bool frame_mbs_only_flag { get; set; }
				public bool mb_adaptive_frame_field_flag { get; set; }
				public bool direct_8x8_inference_flag { get; set; }
				public bool frame_cropping_flag { get; set; }
				public ulong frame_crop_left_offset { get; set; }
				public ulong frame_crop_right_offset { get; set; }
				public ulong frame_crop_top_offset { get; set; }
				public ulong frame_crop_bottom_offset { get; set; }
				public bool vui_parameters_present_flag { get; set; }

				public vui_parameters vui { get; set; }
				#endregion fields

				/// <summary>
				/// Level-indexed table: level_idc 11 gives 128 instead of 192 when
				/// constraint_set3_flag is set, and unlisted levels fall back to 240000.
				/// GetLevelBBR multiplies this value by GetMaxMbps to get a bit rate.
				/// </summary>
				[MethodImpl(MethodImplOptions.NoInlining)]
				public ulong GetCpbBrNalFactor() {
					switch (level_idc)
					{
						case 10: return 64;
						case 11:
							if (!constraint_set3_flag) { return 192; }
							else { return 128; }
						case 12: return 384;
						case 13: return 768;
						case 20: return 2000;
						case 21: return 4000;
						case 22: return 4000;
						case 30: return 10000;
						case 31: return 14000;
						case 32: return 20000;
						case 40: return 20000;
						case 41: return 50000;
						case 42: return 50000;
						case 50: return 135000;
						case 51: return 240000;
					}
					return 240000;
				}

				/// <summary>
				/// Uses the same level indexing as GetCpbBrNalFactor and feeds the buffer size in
				/// GetLevelBBR. Unlisted levels give 240000.
				/// </summary>
				[MethodImpl(MethodImplOptions.NoInlining)]
				public ulong GetCpbVclFactor() {
					switch (level_idc)
					{
						case 10: return 175;
						case 11:
							if (!constraint_set3_flag) { return 500; }
							else { return 350; }
						case 12: return 1000;
						case 13: return 2000;
						case 20: return 2000;
						case 21: return 4000;
						case 22: return 4000;
						case 30: return 10000;
						case 31: return 14000;
						case 32: return 20000;
						case 40: return 25000;
						case 41: return 62500;
						case 42: return 62500;
						case 50: return 135000;
						case 51: return 240000;
					}
					return 240000;
				}

				/// <summary>
				/// Profile-indexed multiplier: 100 gives 1500, 110 gives 3600, and 122 and 144 give
				/// 4800. Every other profile, 128 included, gives 1200.
				/// </summary>
				[MethodImpl(MethodImplOptions.NoInlining)]
				public ulong GetMaxMbps()
				{
					switch (profile_idc)
					{
						case 100: return 1500;
						case 110: return 3600;
						case 122: return 4800;
						case 144: return 4800;
						default: return 1200;
					}
				}

				/// <summary>
				/// Builds HRD-style fields from the tables: each product is capped, shifted right
				/// by 6 or 4, and its trailing zero bits move into the scale. For profile 128 at
				/// level 41, 1200*50000 caps to 40,000,000 and shifts to 625,000 = 78,125 &lt;&lt;
				/// 3, giving scale 3 and value 78,124. The buffer size follows the same steps:
				/// 30,000,000 becomes scale 3 and value 234,374, and initial_delay is 67,500. The
				/// smallest table entries still leave nonzero values, so both loops end.
				/// </summary>
				[MethodImpl(MethodImplOptions.NoInlining)]
				public void GetLevelBBR(out byte bit_rate_scale, out byte cpb_size_scale, out ulong bit_rate_value_minus1, out ulong cpb_size_value_minus1, out ulong initial_delay)
				{
					bit_rate_value_minus1 = GetMaxMbps() * GetCpbBrNalFactor();
					if (bit_rate_value_minus1 > 40000000) bit_rate_value_minus1 = 40000000;
					bit_rate_value_minus1 = bit_rate_value_minus1 >> 6;
					cpb_size_value_minus1 = GetMaxMbps() * GetCpbVclFactor();
					if (cpb_size_value_minus1 > 30000000) cpb_size_value_minus1 = 30000000;
					cpb_size_value_minus1 = cpb_size_value_minus1 >> 4;
					initial_delay = 90000 * (cpb_size_value_minus1 << 4) / (bit_rate_value_minus1 << 6);
					bit_rate_scale = 0;
					while ((bit_rate_value_minus1 & 1) == 0)
					{
						bit_rate_scale += 1;
						bit_rate_value_minus1 = bit_rate_value_minus1 >> 1;
					}
					bit_rate_value_minus1 = bit_rate_value_minus1 - 1;
					cpb_size_scale = 0;
					while ((cpb_size_value_minus1 & 1) == 0)
					{
						cpb_size_scale += 1;
						cpb_size_value_minus1 = cpb_size_value_minus1 >> 1;
					}
					cpb_size_value_minus1 = cpb_size_value_minus1 - 1;
				}

				/// <summary>
				/// Prefers the first schedule of the NAL HRD and otherwise uses the level tables.
				/// The results are (value+1) &lt;&lt; (6+scale) and (value+1) &lt;&lt; (4+scale).
				/// The level 41 example returns 40,000,000 and 30,000,000, and an HRD with scale 4
				/// and value 24,999 gives a bit rate of 25,000 &lt;&lt; 10 = 25,600,000.
				/// </summary>
				[MethodImpl(MethodImplOptions.NoInlining)]
				public void GetLevelBBR(out ulong bit_rate, out ulong cpb_size)
				{
					byte bit_rate_scale;
					byte cpb_size_scale;
					ulong bit_rate_value_minus1;
					ulong cpb_size_value_minus1;
					if ((vui != null) && (vui.nal_hrd_parameters != null))
					{
						bit_rate_scale = vui.nal_hrd_parameters.bit_rate_scale;
						bit_rate_value_minus1 = vui.nal_hrd_parameters.bit_rate_value_minus1[0];
						cpb_size_scale = vui.nal_hrd_parameters.cpb_size_scale;
						cpb_size_value_minus1 = vui.nal_hrd_parameters.cpb_size_value_minus1[0];
					}
					else
					{
						ulong initial_delay;
						GetLevelBBR(out bit_rate_scale, out cpb_size_scale, out bit_rate_value_minus1, out cpb_size_value_minus1, out initial_delay);
					}
					bit_rate = (bit_rate_value_minus1 + 1) << (6 + bit_rate_scale);
					cpb_size = (cpb_size_value_minus1 + 1) << (4 + cpb_size_scale);
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				public seq_parameter_set_rbsp(nal_unit nal_unit) : base(nal_unit) { }

				/// <summary>
				/// Consumes one scaling list only to advance the reader; the values are discarded.
				/// Byte arithmetic wraps modulo 256, and once nextScale is zero no further deltas
				/// are read for the list.
				/// </summary>
				[MethodImpl(MethodImplOptions.NoInlining)]
				private void scaling_list(BitArrayReader bitar, byte sizeOfScalingList) {
					byte nextScale = 8;
					byte lastScale = 8;
					for (byte j = 0; j < sizeOfScalingList; j++)
					{
						if (nextScale != 0)
						{
							long deltaScale = bitar.GetSe();
							nextScale = (byte)(((long)lastScale + deltaScale + 256) % 256);
						}
						lastScale = ((nextScale == 0) ? lastScale : nextScale);
					}
				}

				/// <summary>
				/// Parses SPS fields in stream order. The chroma format and scaling lists exist
				/// only for the listed profile_idc values. For other profiles chroma_format_idc
				/// stays 0, which MakeMapMvc treats as crop unit 1. There are 8 scaling-list flags
				/// (12 for chroma_format_idc 3): the first 6 lists hold 16 entries and the rest 64.
				/// Offsets for pic_order_cnt_type 1 are read and dropped.
				/// </summary>
				[MethodImpl(MethodImplOptions.NoInlining)]
				public override void SetNalUnit(nal_unit nal_unit)
				{

					profile_idc = (byte)nal_unit.reader.GetBits(8);
					constraint_set0_flag = nal_unit.reader.GetBits(1) == 1;
					constraint_set1_flag = nal_unit.reader.GetBits(1) == 1;
					constraint_set2_flag = nal_unit.reader.GetBits(1) == 1;
					constraint_set3_flag = nal_unit.reader.GetBits(1) == 1;
					nal_unit.reader.GetBits(4); // reserved_zero_4bits
					level_idc = (byte)nal_unit.reader.GetBits(8);
					seq_parameter_set_id = nal_unit.reader.GetUe();
					if ((profile_idc == 100) || (profile_idc == 110) || (profile_idc == 122) || (profile_idc == 244)
						|| (profile_idc == 44) || (profile_idc == 83) || (profile_idc == 86) || (profile_idc == 118)
						|| (profile_idc == 128))
					{
						chroma_format_idc = nal_unit.reader.GetUe();
						if (chroma_format_idc == 3) separate_colour_plane_flag = nal_unit.reader.GetBits(1) == 1;
						bit_depth_luma_minus8 = nal_unit.reader.GetUe();
						bit_depth_chroma_minus8 = nal_unit.reader.GetUe();
						qpprime_y_zero_transform_bypass_flag = nal_unit.reader.GetBits(1) == 1;
						seq_scaling_matrix_present_flag = nal_unit.reader.GetBits(1) == 1;
						if (seq_scaling_matrix_present_flag)
							for (int i = 0; i < ((chroma_format_idc != 3) ? 8 : 12); i++)
							{
								if (nal_unit.reader.GetBits(1) == 1) {
									if (i < 6) scaling_list(nal_unit.reader, 16);
									else scaling_list(nal_unit.reader, 64);
								}
							}
					}
					log2_max_frame_num_minus4 = nal_unit.reader.GetUe();
					pic_order_cnt_type = nal_unit.reader.GetUe();
					if (pic_order_cnt_type == 0) {
						log2_max_pic_order_cnt_lsb_minus4 = nal_unit.reader.GetUe();
					} else if (pic_order_cnt_type == 1) {
						delta_pic_order_always_zero_flag = nal_unit.reader.GetBits(1) == 1;
						offset_for_non_ref_pic = nal_unit.reader.GetSe();
						offset_for_top_to_bottom_field = nal_unit.reader.GetSe();
						num_ref_frames_in_pic_order_cnt_cycle = nal_unit.reader.GetUe();
						for (ulong i = 0; i < num_ref_frames_in_pic_order_cnt_cycle; i++) {
							nal_unit.reader.GetSe(); // offset_for_ref_frame
						}
					}
					max_num_ref_frames = nal_unit.reader.GetUe();
					gaps_in_frame_num_value_allowed_flag = nal_unit.reader.GetBits(1) == 1;
					pic_width_in_mbs_minus1 = nal_unit.reader.GetUe();
					pic_height_in_map_units_minus1 = nal_unit.reader.GetUe();
					frame_mbs_only_flag = nal_unit.reader.GetBits(1) == 1;
					if (!frame_mbs_only_flag) {
						mb_adaptive_frame_field_flag = nal_unit.reader.GetBits(1) == 1;
					}
					direct_8x8_inference_flag = nal_unit.reader.GetBits(1) == 1;
					frame_cropping_flag = nal_unit.reader.GetBits(1) == 1;
					if (frame_cropping_flag) {
						frame_crop_left_offset = nal_unit.reader.GetUe();
						frame_crop_right_offset = nal_unit.reader.GetUe();
						frame_crop_top_offset = nal_unit.reader.GetUe();
						frame_crop_bottom_offset = nal_unit.reader.GetUe();
					}
					vui_parameters_present_flag = nal_unit.reader.GetBits(1) == 1;
					// vui stays null when VUI is absent. MakeMapMvc checks
					// vui_parameters_present_flag on the first GOP, and later GOPs test vui for
					// null.
					if (vui_parameters_present_flag) {
						vui = new vui_parameters(nal_unit);
					}
				}

				/// <summary>
				/// This class contains data about parameters hrd of vui block.
				/// </summary>
				public class hrd_parameters : rbsp
				{
					#region fields

					public ulong cpb_cnt_minus1 { get; set; }
					public byte bit_rate_scale { get; set; }
					public byte cpb_size_scale { get; set; }
					public ulong[] bit_rate_value_minus1 { get; set; }
					public ulong[] cpb_size_value_minus1 { get; set; }
					public bool[] cbr_flag { get; set; }
					public byte initial_cpb_removal_delay_length_minus1 { get; set; }
					public byte cpb_removal_delay_length_minus1 { get; set; }
					public byte dpb_output_delay_length_minus1 { get; set; }
					public byte time_offset_length { get; set; }

					#endregion fields

					[MethodImpl(MethodImplOptions.NoInlining)]
					public hrd_parameters(nal_unit nal_unit) : base(nal_unit) { }

					/// <summary>
					/// Accepts at most 32 schedules. Each schedule reads a bit rate and a buffer
					/// size as Exp-Golomb values plus a CBR bit. The four 5-bit lengths that follow
					/// set the field widths used by buffering_period, pic_timing and
					/// pic_timing_loop.
					/// </summary>
					[MethodImpl(MethodImplOptions.NoInlining)]
					public override void SetNalUnit(nal_unit nal_unit)
					{
						cpb_cnt_minus1 = nal_unit.reader.GetUe();
						if (cpb_cnt_minus1 > 31)
							throw new InvalidDataException("cpb_cnt_minus1 out of range: " + cpb_cnt_minus1);
						bit_rate_scale = (byte)nal_unit.reader.GetBits(4);
						cpb_size_scale = (byte)nal_unit.reader.GetBits(4);
						bit_rate_value_minus1 = new ulong[cpb_cnt_minus1 + 1];
						cpb_size_value_minus1 = new ulong[cpb_cnt_minus1 + 1];
						cbr_flag = new bool[cpb_cnt_minus1 + 1];
						for (ulong SchedSelIdx = 0; SchedSelIdx <= cpb_cnt_minus1; SchedSelIdx++)
						{
							bit_rate_value_minus1[SchedSelIdx] = nal_unit.reader.GetUe();
							cpb_size_value_minus1[SchedSelIdx] = nal_unit.reader.GetUe();
							cbr_flag[SchedSelIdx] = nal_unit.reader.GetBits(1) == 1;
						}
						initial_cpb_removal_delay_length_minus1 = (byte)nal_unit.reader.GetBits(5);
						cpb_removal_delay_length_minus1 = (byte)nal_unit.reader.GetBits(5);
						dpb_output_delay_length_minus1 = (byte)nal_unit.reader.GetBits(5);
						time_offset_length = (byte)nal_unit.reader.GetBits(5);
					}
				}

				/// <summary>
				/// This class contains data about parameters vui of sps(sequence parameter set).
				/// </summary>
				public class vui_parameters : rbsp
				{
					#region fields
					public bool aspect_ratio_info_present_flag { get; set; }
					public byte aspect_ratio_idc { get; set; }
					public UInt16 sar_width { get; set; }
					public UInt16 sar_height { get; set; }
					public bool overscan_info_present_flag { get; set; }
					public bool overscan_appropriate_flag { get; set; }
					public bool video_signal_type_present_flag { get; set; }
					public byte video_format { get; set; }
					public bool video_full_range_flag { get; set; }
					public bool colour_description_present_flag { get; set; }
					public byte colour_primaries { get; set; }
					public byte transfer_characteristics { get; set; }
					public byte matrix_coefficients { get; set; }
					public bool chroma_loc_info_present_flag { get; set; }
					public long chroma_sample_loc_type_top_field { get; set; }
					public long chroma_sample_loc_type_bottom_field { get; set; }
					public bool timing_info_present_flag { get; set; }
					public uint num_units_in_tick { get; set; }
					public uint time_scale { get; set; }
					public bool fixed_frame_rate_flag { get; set; }
					public bool nal_hrd_parameters_present_flag { get; set; }

					public hrd_parameters nal_hrd_parameters { get; set; }
					public bool vcl_hrd_parameters_present_flag { get; set; }
					public hrd_parameters vcl_hrd_parameters { get; set; }

					public bool low_delay_hrd_flag { get; set; }
					public bool pic_struct_present_flag { get; set; }
					public bool bitstream_restriction_flag { get; set; }
					public bool motion_vectors_over_pic_boundaries_flag { get; set; }
					public ulong max_bytes_per_pic_denom { get; set; }
					public ulong max_bits_per_mb_denom { get; set; }
					public ulong log2_max_mv_length_horizontal { get; set; }
					public ulong log2_max_mv_length_vertical { get; set; }
					public ulong num_reorder_frames { get; set; }
					public ulong max_dec_frame_buffering { get; set; }
					#endregion fields

					[MethodImpl(MethodImplOptions.NoInlining)]
					public vui_parameters(nal_unit nal_unit) : base(nal_unit) { }

					/// <summary>
					/// Each field is read only when its presence flag is set and otherwise keeps 0
					/// or false. SAR sizes follow only for aspect_ratio_idc 255. Without timing
					/// info, num_units_in_tick and time_scale stay 0. low_delay_hrd_flag is read
					/// when either HRD block exists.
					/// </summary>
					[MethodImpl(MethodImplOptions.NoInlining)]
					public override void SetNalUnit(nal_unit nal_unit)
					{
						aspect_ratio_info_present_flag = nal_unit.reader.GetBits(1) == 1;
						if (aspect_ratio_info_present_flag)
						{
							aspect_ratio_idc = (byte)nal_unit.reader.GetBits(8);
							if (aspect_ratio_idc == 255)
							{
								sar_width = (UInt16)nal_unit.reader.GetBits(16);
								sar_height = (UInt16)nal_unit.reader.GetBits(16);
							}
						}
						overscan_info_present_flag = nal_unit.reader.GetBits(1) == 1;
						if (overscan_info_present_flag)
						{
							overscan_appropriate_flag = nal_unit.reader.GetBits(1) == 1;
						}
						video_signal_type_present_flag = nal_unit.reader.GetBits(1) == 1;
						if (video_signal_type_present_flag)
						{
							video_format = (byte)nal_unit.reader.GetBits(3);
							video_full_range_flag = nal_unit.reader.GetBits(1) == 1;
							colour_description_present_flag = nal_unit.reader.GetBits(1) == 1;
							if (colour_description_present_flag)
							{
								colour_primaries = (byte)nal_unit.reader.GetBits(8);
								transfer_characteristics = (byte)nal_unit.reader.GetBits(8);
								matrix_coefficients = (byte)nal_unit.reader.GetBits(8);
							}
						}
						chroma_loc_info_present_flag = nal_unit.reader.GetBits(1) == 1;
						if (chroma_loc_info_present_flag)
						{
							chroma_sample_loc_type_top_field = (long)nal_unit.reader.GetUe();
							chroma_sample_loc_type_bottom_field = (long)nal_unit.reader.GetUe();
						}
						timing_info_present_flag = nal_unit.reader.GetBits(1) == 1;
						if (timing_info_present_flag)
						{
							num_units_in_tick = (uint)nal_unit.reader.GetBits(32);
							time_scale = (uint)nal_unit.reader.GetBits(32);
							fixed_frame_rate_flag = nal_unit.reader.GetBits(1) == 1;
						}
						nal_hrd_parameters_present_flag = nal_unit.reader.GetBits(1) == 1;
						if (nal_hrd_parameters_present_flag)
						{
							nal_hrd_parameters = new hrd_parameters(nal_unit);
						}
						vcl_hrd_parameters_present_flag = nal_unit.reader.GetBits(1) == 1;
						if (vcl_hrd_parameters_present_flag)
						{
							vcl_hrd_parameters = new hrd_parameters(nal_unit);
						}
						if (nal_hrd_parameters_present_flag || vcl_hrd_parameters_present_flag)
						{
							low_delay_hrd_flag = nal_unit.reader.GetBits(1) == 1;
						}
						pic_struct_present_flag = nal_unit.reader.GetBits(1) == 1;
						bitstream_restriction_flag = nal_unit.reader.GetBits(1) == 1;
						if (bitstream_restriction_flag)
						{
							motion_vectors_over_pic_boundaries_flag = nal_unit.reader.GetBits(1) == 1;
							max_bytes_per_pic_denom = nal_unit.reader.GetUe();
							max_bits_per_mb_denom = nal_unit.reader.GetUe();
							log2_max_mv_length_horizontal = nal_unit.reader.GetUe();
							log2_max_mv_length_vertical = nal_unit.reader.GetUe();
							num_reorder_frames = nal_unit.reader.GetUe();
							max_dec_frame_buffering = nal_unit.reader.GetUe();
						}
					}
				}
			}

			// binary with vui
			private abstract class rbsp_with_vui
			{
				/// <summary>
				/// Assigned before SetNalUnit runs in the base constructor, because SEI parsers
				/// read HRD flags and field lengths from it during that call.
				/// </summary>
				protected seq_parameter_set_rbsp.vui_parameters vui_parameters;
				/// <summary>
				/// Starts at 32. A different value comes from the signature scan in sei_message and
				/// flows through frame_info.sei_counter into SeiCounter.
				/// </summary>
				public byte Counter { get; set; }
				public byte SubCounter { get; set; }

				public abstract void SetNalUnit(nal_unit nal_unit);

				[MethodImpl(MethodImplOptions.NoInlining)]
				public rbsp_with_vui(nal_unit nal_unit, seq_parameter_set_rbsp.vui_parameters vui_parameters)
				{
					Counter = 32;
					this.vui_parameters = vui_parameters;
					SetNalUnit(nal_unit);
				}

				/// <summary>
				/// The argument replaces the default 32 before parsing. A count found in an earlier
				/// SEI of the same access unit is passed along this way, and any value other than
				/// 32 turns off the signature scan in sei_message.
				/// </summary>
				[MethodImpl(MethodImplOptions.NoInlining)]
				public rbsp_with_vui(nal_unit nal_unit, seq_parameter_set_rbsp.vui_parameters vui_parameters, byte Counter)
				{
					this.Counter = 32;
					this.vui_parameters = vui_parameters;
					this.Counter = Counter;
					SetNalUnit(nal_unit);
				}
			}

			// Класс SEI 7.3.2.3.1
			private class sei_rbsp : rbsp_with_vui
			{
				public bool HasPicTimingSei { get; set; }
				public bool CpbDpbDelaysPresentFlag { get; set; }
				public ulong cpb_removal_delay { get; set; }
				public ulong dpb_output_delay { get; set; }
				public byte pic_struct { get; set; }
				public int NumClockTs { get; set; }
				public List<sei_message> sei_messages { get; set; }

				[MethodImpl(MethodImplOptions.NoInlining)]
				public sei_rbsp(nal_unit nal_unit, seq_parameter_set_rbsp.vui_parameters vui_parameters, byte Counter)
					: base(nal_unit, vui_parameters, Counter) { }

				/// <summary>
				/// Returns before creating the list when the payload is empty, leaving sei_messages
				/// null. Otherwise messages are parsed until no RBSP data or less than a byte
				/// remains. Only the first pic_timing message fills this object's timing
				/// properties, and a UeofException ends parsing quietly with the messages read so
				/// far.
				/// </summary>
				[MethodImpl(MethodImplOptions.NoInlining)]
				public override void SetNalUnit(nal_unit nal_unit)
				{
					if (!nal_unit.reader.CanRead()) return;
					sei_messages = new List<sei_message>();
					bool _first_time_flag = true;
					try
					{
						do
						{
							// Each message receives this SEI's Counter. The outer Counter is not
							// updated by its messages; FrameInfoCollect reads the count from the
							// last message instead.
							sei_message sei_message_tmp = new sei_message(nal_unit, vui_parameters, Counter);
							if ((_first_time_flag) && (sei_message_tmp.pic_timing_sei != null))
							{
								HasPicTimingSei = true;
								cpb_removal_delay = sei_message_tmp.pic_timing_sei.cpb_removal_delay;
								dpb_output_delay = sei_message_tmp.pic_timing_sei.dpb_output_delay;
								CpbDpbDelaysPresentFlag = sei_message_tmp.pic_timing_sei.CpbDpbDelaysPresentFlag;
								pic_struct = sei_message_tmp.pic_timing_sei.pic_struct;
								NumClockTs = sei_message_tmp.pic_timing_sei.NumClockTs;
								_first_time_flag = false;
							}
							sei_messages.Add(sei_message_tmp);
							if (!nal_unit.reader.CanRead(8)) return;
						} while (nal_unit.reader.MoreRbspData);
					}
					catch (UeofException) { }
				}

				/// <summary>
				/// Отдельная секция дополнительной информации
				/// </summary>
				public class sei_message : rbsp_with_vui
				{
					public buffering_period buffering_period_sei { get; set; }
					public pic_timing pic_timing_sei { get; set; }

					[MethodImpl(MethodImplOptions.NoInlining)]
					public sei_message(nal_unit nal_unit, seq_parameter_set_rbsp.vui_parameters vui_parameters)
						: base(nal_unit, vui_parameters) { }

					[MethodImpl(MethodImplOptions.NoInlining)]
					public sei_message(nal_unit nal_unit, seq_parameter_set_rbsp.vui_parameters vui_parameters, byte Counter)
						: base(nal_unit, vui_parameters, Counter) { }

					[MethodImpl(MethodImplOptions.NoInlining)]
					public override void SetNalUnit(nal_unit nal_unit)
					{
						byte tmp_byte;
						int payloadType = 0;
						int payloadSize = 0;

						#region payloadType
						// payloadType and payloadSize are sums of bytes that continue while a byte
						// is 0xFF, so FF FF 05 gives 255 + 255 + 5 = 515. Running short of a byte
						// ends parsing with both payload properties null.
						do
						{
							if (!nal_unit.reader.CanRead(8)) return;
							tmp_byte = (byte)nal_unit.reader.GetBits(8);
							payloadType += tmp_byte;
						} while (tmp_byte == 0xFF);
						#endregion payloadType
						#region payloadSize
						do
						{
							if (!nal_unit.reader.CanRead(8)) return;
							tmp_byte = (byte)nal_unit.reader.GetBits(8);
							payloadSize += tmp_byte;
						} while (tmp_byte == 0xFF);
						#endregion payloadSize
						// payloadEnd is the byte position just past the payload, measured from the
						// reader's position after the size bytes.
						int payloadEnd = nal_unit.reader.GetBufferPos() + payloadSize;
						switch (payloadType)
						{
							case 0: // buffering_period()
								buffering_period_sei = new buffering_period(nal_unit, vui_parameters);
								break;
							case 1: // pic_timing()
								pic_timing_sei = new pic_timing(nal_unit, vui_parameters);
								break;
							default:
								// For unknown payload types of 33 to 400 bytes, and only while
								// Counter is still 32, the payload is searched for a fixed byte
								// signature. When it is found, Counter and SubCounter are read at
								// fixed bit offsets after it and the following field pairs are
								// consumed. The read position is then restored.
								if ((payloadSize >= 33) && (payloadSize <= 400) && (Counter == 32))
								{
									int old_pos = nal_unit.reader.GetBufferPos();
									byte old_pos_add = nal_unit.reader.GetBufferPosAdditional();
									while (nal_unit.reader.CanRead() && nal_unit.reader.MoreRbspData)
									{
										// Each pass consumes bytes up to the first mismatch and
										// restarts the comparison after it, so the search advances
										// by the number of bytes compared rather than one byte at
										// a time.
										if ((nal_unit.reader.GetBits(8) != 0x17) ||
											(nal_unit.reader.GetBits(8) != 0xee) ||
											(nal_unit.reader.GetBits(8) != 0x8c) ||
											(nal_unit.reader.GetBits(8) != 0x60) ||
											(nal_unit.reader.GetBits(8) != 0xf8) ||
											(nal_unit.reader.GetBits(8) != 0x4d) ||
											(nal_unit.reader.GetBits(8) != 0x11) ||
											(nal_unit.reader.GetBits(8) != 0xd9) ||
											(nal_unit.reader.GetBits(8) != 0x8c) ||
											(nal_unit.reader.GetBits(8) != 0xd6) ||
											(nal_unit.reader.GetBits(8) != 0x8) ||
											(nal_unit.reader.GetBits(8) != 0x0) ||
											(nal_unit.reader.GetBits(8) != 0x20) ||
											(nal_unit.reader.GetBits(8) != 0xc) ||
											(nal_unit.reader.GetBits(8) != 0x9a) ||
											(nal_unit.reader.GetBits(8) != 0x66) ||
											(nal_unit.reader.GetBits(32) != 0x4f464d44))
											continue;
										nal_unit.reader.SkipBits(50);
										Counter = (byte)nal_unit.reader.GetBits(6);
										SubCounter = (byte)nal_unit.reader.GetBits(8);
										nal_unit.reader.GetBits(16);
										for (int err = 0; err < Counter; err++)
											for (int i = 0; i < SubCounter; i++)
											{
												nal_unit.reader.GetBits(1);
												nal_unit.reader.GetBits(7);
											}
										break;
									}
									nal_unit.reader.SetPos(old_pos, old_pos_add);
								}
								nal_unit.reader.SkipBits(payloadSize * 8);
								break;
						}
						// The next message header starts at the payload's end, past a parsed
						// payload's alignment bits and any fields not read.
						nal_unit.reader.SetPos(payloadEnd, 0);

					}

					/// <summary>
					/// Класс содержит информации о состоянии буфера декодеров (buffering_period).
					/// </summary>
					public class buffering_period : rbsp_with_vui
					{
						public ulong seq_parameter_set_id { get; set; }
						public long[] initial_cpb_removal_delay_nal { get; set; }
						public long[] initial_cpb_removal_delay_offset_nal { get; set; }

						[MethodImpl(MethodImplOptions.NoInlining)]
						public buffering_period(nal_unit nal_unit, seq_parameter_set_rbsp.vui_parameters vui_parameters)
							: base(nal_unit, vui_parameters) { }

						/// <summary>
						/// With both HRD blocks present, NAL schedules are read first and VCL
						/// schedules are appended to the same lists, so each array holds NAL
						/// entries and then VCL entries. Each delay and offset uses
						/// initial_cpb_removal_delay_length_minus1 + 1 bits. With neither block
						/// present, both arrays stay null.
						/// </summary>
						[MethodImpl(MethodImplOptions.NoInlining)]
						public override void SetNalUnit(nal_unit nal_unit)
						{
							List<long> delay = null;
							List<long> delayOffset = null;

							seq_parameter_set_id = nal_unit.reader.GetUe();
							if (vui_parameters.nal_hrd_parameters_present_flag) {
								if (delay == null) delay = new List<long>();
								if (delayOffset == null) delayOffset = new List<long>();
								byte tmp = (byte)(vui_parameters.nal_hrd_parameters.initial_cpb_removal_delay_length_minus1 + 1);
								for (ulong SchedSelIdx = 0; SchedSelIdx <= vui_parameters.nal_hrd_parameters.cpb_cnt_minus1; SchedSelIdx++)
								{
									delay.Add((long)nal_unit.reader.GetBits(tmp));
									delayOffset.Add((long)nal_unit.reader.GetBits(tmp));
								}
							}
							if (vui_parameters.vcl_hrd_parameters_present_flag) {
								if (delay == null) delay = new List<long>();
								if (delayOffset == null) delayOffset = new List<long>();
								byte tmp = (byte)(vui_parameters.vcl_hrd_parameters.initial_cpb_removal_delay_length_minus1 + 1);
								for (ulong SchedSelIdx = 0; SchedSelIdx <= vui_parameters.vcl_hrd_parameters.cpb_cnt_minus1; SchedSelIdx++)
								{
									delay.Add((long)nal_unit.reader.GetBits(tmp));
									delayOffset.Add((long)nal_unit.reader.GetBits(tmp));
								}
							}
							if (delay != null) initial_cpb_removal_delay_nal = delay.ToArray();
							if (delayOffset != null) initial_cpb_removal_delay_offset_nal = delayOffset.ToArray();
						}
					}

					/// <summary>
					/// Класс описывает сообщение mvc_scalable_nesting.
					/// </summary>
					public class mvc_scalable_nesting : rbsp
					{
						public byte operation_point_flag { get; set; }
						public byte all_view_components_in_au_flag { get; set; }
						public long num_view_components_op_minus1 { get; set; }
						public long num_view_components_minus1 { get; set; }
						public byte sei_op_temporal_id { get; set; }

						[MethodImpl(MethodImplOptions.NoInlining)]
						public mvc_scalable_nesting(nal_unit nal_unit) : base(nal_unit) { }

						[MethodImpl(MethodImplOptions.NoInlining)]
						public override void SetNalUnit(nal_unit nal_unit)
						{

							operation_point_flag = (byte)(nal_unit.reader.GetBits(1));
							if (operation_point_flag != 0)
							{
								all_view_components_in_au_flag = (byte)(nal_unit.reader.GetBits(1));
								if (all_view_components_in_au_flag != 0)
								{
									num_view_components_minus1 = (long)(nal_unit.reader.GetUe());
									for (int i = 0; i <= num_view_components_minus1; i++)
									{
										nal_unit.reader.GetBits(10);
									}
								}
							}
							else
							{
								num_view_components_op_minus1 = (long)(nal_unit.reader.GetUe());
								for (int i = 0; i <= num_view_components_op_minus1; i++)
								{
									nal_unit.reader.GetBits(10);
								}
								sei_op_temporal_id = (byte)(nal_unit.reader.GetBits(3));
							}
						}
					}

					/// <summary>
					/// Класс содержит информацию о временных метках кадров (pic_timing).
					/// </summary>
					public class pic_timing : rbsp_with_vui
					{
						/// <summary>
						/// Время удаления из буфера кадрового блока CPB
						/// </summary>
						public ulong cpb_removal_delay { get; set; }
						/// <summary>
						/// Время вывода кадра из буфера DPB
						/// </summary>
						public ulong dpb_output_delay { get; set; }
						public bool CpbDpbDelaysPresentFlag { get; set; }
						public byte pic_struct { get; set; }
						public int NumClockTs { get; set; }
						public pic_timing_loop[] TimeStampLoop { get; set; }

						/// <summary>
						/// Uses the first clock timestamp only. Returns null when pic_struct was
						/// absent or gave no timestamps, which lets GetTimeCode move on to later
						/// messages.
						/// </summary>
						[MethodImpl(MethodImplOptions.NoInlining)]
						public TimeWithFrames GetTimeWithFrames()
						{
							if (TimeStampLoop == null || TimeStampLoop.Length == 0) return null;
							byte hours = TimeStampLoop[0].hours_value;
							byte minutes = TimeStampLoop[0].minutes_value;
							byte seconds = TimeStampLoop[0].seconds_value;
							byte frames = TimeStampLoop[0].n_frames;
							return new TimeWithFrames(hours, minutes, seconds, frames);
						}

						/// <summary>
						/// Number of clock timestamps per pic_struct: 1 for a frame or a single
						/// field, 2 for a field pair or frame doubling, 3 for field triples or
						/// frame tripling, and 0 for reserved values.
						/// </summary>
						[MethodImpl(MethodImplOptions.NoInlining)]
						private int GetNumClockTs(byte pic_struct) {
							switch (pic_struct)
							{
								case 0: // "frame"
								case 1: // "top field"
								case 2: // "bottom field"
									return 1;
								case 3: // "top field, bottom field, in that order"
								case 4: // "bottom field, top field, in that order"
								case 7: // "frame doubling"
									return 2;
								case 5: // "top field, bottom field, top field repeated, in that order"
								case 6: // "bottom field, top field, bottom field repeated, in that order"
								case 8: // "frame tripling"
									return 3;
								default:
									return 0;
							}
						}

						[MethodImpl(MethodImplOptions.NoInlining)]
						public pic_timing(nal_unit nal_unit, seq_parameter_set_rbsp.vui_parameters vui_parameters)
							: base(nal_unit, vui_parameters) { this.vui_parameters = vui_parameters; }

						/// <summary>
						/// Delay widths come from the NAL HRD when present, otherwise from the VCL
						/// HRD, and both delays are read only when some HRD exists. The timestamp
						/// loop runs NumClockTs times, and only when pic_struct_present_flag is
						/// set.
						/// </summary>
						[MethodImpl(MethodImplOptions.NoInlining)]
						public override void SetNalUnit(nal_unit nal_unit)
						{
							if (vui_parameters.nal_hrd_parameters_present_flag || vui_parameters.vcl_hrd_parameters_present_flag)
							{
								// CpbRemovalDelayLength
								byte tmp_1 = (byte)(vui_parameters.nal_hrd_parameters_present_flag ?
									vui_parameters.nal_hrd_parameters.cpb_removal_delay_length_minus1 + 1 :
									vui_parameters.vcl_hrd_parameters_present_flag ?
									vui_parameters.vcl_hrd_parameters.cpb_removal_delay_length_minus1 + 1 :
									24);
								// DpbOutputDelayLength
								byte tmp_2 = (byte)(vui_parameters.nal_hrd_parameters_present_flag ?
									vui_parameters.nal_hrd_parameters.dpb_output_delay_length_minus1 + 1 :
									vui_parameters.vcl_hrd_parameters_present_flag ?
									vui_parameters.vcl_hrd_parameters.dpb_output_delay_length_minus1 + 1 :
									24);
								cpb_removal_delay = nal_unit.reader.GetBits(tmp_1);
								dpb_output_delay = nal_unit.reader.GetBits(tmp_2);
								CpbDpbDelaysPresentFlag = true;
							}
							if (vui_parameters.pic_struct_present_flag)
							{
								pic_struct = (byte)nal_unit.reader.GetBits(4);
								NumClockTs = GetNumClockTs(pic_struct);
								TimeStampLoop = new pic_timing_loop[NumClockTs];
								for (int i = 0; i < NumClockTs; i++)
								{
									TimeStampLoop[i] = new pic_timing_loop(nal_unit, vui_parameters);
								}
							}
						}

						public class pic_timing_loop : rbsp_with_vui
						{
							private bool clock_timestamp_flag;
							private byte ct_type;
							private bool nuit_field_based_flag;
							private byte counting_type;
							private bool full_timestamp_flag;
							private bool discontinuity_flag;
							private bool cnt_dropped_flag;

							public byte n_frames { get; set; }
							public byte seconds_value { get; set; }
							public byte minutes_value { get; set; }
							public byte hours_value { get; set; }

							private bool seconds_flag;
							private bool minutes_flag;
							private bool hours_flag;
							private byte time_offset_length;
							private long time_offset;

							[MethodImpl(MethodImplOptions.NoInlining)]
							public pic_timing_loop(nal_unit nal_unit, seq_parameter_set_rbsp.vui_parameters vui_parameters)
								: base(nal_unit, vui_parameters) { this.vui_parameters = vui_parameters; }

							/// <summary>
							/// A timestamp is read only when clock_timestamp_flag is set; otherwise
							/// every part stays 0. Without full_timestamp_flag the parts nest:
							/// minutes follow only after seconds, and hours only after minutes.
							/// </summary>
							[MethodImpl(MethodImplOptions.NoInlining)]
							public override void SetNalUnit(nal_unit nal_unit)
							{
								clock_timestamp_flag = nal_unit.reader.GetBits(1) == 1;
								if (clock_timestamp_flag)
								{
									ct_type = (byte)nal_unit.reader.GetBits(2);
									nuit_field_based_flag = nal_unit.reader.GetBits(1) == 1;
									counting_type = (byte)nal_unit.reader.GetBits(5);
									full_timestamp_flag = nal_unit.reader.GetBits(1) == 1;
									discontinuity_flag = nal_unit.reader.GetBits(1) == 1;
									cnt_dropped_flag = nal_unit.reader.GetBits(1) == 1;
									n_frames = (byte)nal_unit.reader.GetBits(8);
									if (full_timestamp_flag)
									{
										seconds_value = (byte)nal_unit.reader.GetBits(6);
										minutes_value = (byte)nal_unit.reader.GetBits(6);
										hours_value = (byte)nal_unit.reader.GetBits(5);
									}
									else
									{
										seconds_flag = nal_unit.reader.GetBits(1) == 1;
										if (seconds_flag)
										{
											seconds_value = (byte)nal_unit.reader.GetBits(6);
											minutes_flag = nal_unit.reader.GetBits(1) == 1;
											if (minutes_flag)
											{
												minutes_value = (byte)nal_unit.reader.GetBits(6);
												hours_flag = nal_unit.reader.GetBits(1) == 1;
												if (hours_flag)
												{
													hours_value = (byte)nal_unit.reader.GetBits(5);
												}
											}
										}
									}
									// The width comes from the NAL HRD, else the VCL HRD, else 25
									// bits, and the value is sign-extended from that width. With 5
									// bits, 30 (11110) has its top bit set and ~30 & 31 = 1, so
									// time_offset becomes -(1 + 1) = -2.
									time_offset_length = vui_parameters.nal_hrd_parameters_present_flag ?
										vui_parameters.nal_hrd_parameters.time_offset_length :
										vui_parameters.vcl_hrd_parameters_present_flag ? vui_parameters.vcl_hrd_parameters.time_offset_length : (byte)25;
									if (time_offset_length > 0) {
										time_offset = (long)nal_unit.reader.GetBits(time_offset_length);
										if ((time_offset & (1 << (int)((int)time_offset_length - 1))) != 0) {
											time_offset = -(((long)(~time_offset & ((1 << ((int)time_offset_length)) - 1))) + 1);
										}
									}
								}
							}
						}
					}
				}
			}

			/// <summary>
			/// Блок потока MVC (nal_unit 7.3.1).
			/// </summary>
			private class nal_unit
			{
				public byte nal_ref_idc { get; set; }
				public byte nal_unit_type { get; set; }
				public byte NumBytesInNALUnit { get; set; }
				public BitArrayReader reader { get; set; }

				/// <summary>
				/// Удаление emulation_prevention_three_byte.
				/// </summary>
				[MethodImpl(MethodImplOptions.NoInlining)]
				private byte[] GetEmulationPreventionThreeByte(byte[] bytes, int start_pos)
				{
					// Copies bytes from start_pos onward and drops each 0x03 that follows two zero
					// bytes in the source, so 00 00 03 01 becomes 00 00 01. The comparisons look
					// two bytes back in the source array, so start_pos must be at least 2; the
					// constructor passes 4 or more.
					byte[] final_bytes = new byte[bytes.Length];
					int final_j = 0;

					for (int i = start_pos; i < bytes.Length; i++)
					{
						if (((bytes[i] != 0x03) || (bytes[i - 1] != 0x00)) || (bytes[i - 2] != 0x00))
							final_bytes[final_j++] = bytes[i];
					}
					Array.Resize<byte>(ref final_bytes, final_j);

					return final_bytes;
				}

				/// <summary>
				/// A third byte of 1 means a three-byte start code, otherwise four. So 00 00 01 65
				/// puts the header at index 3 (type 5, nal_ref_idc 3), and 00 00 00 01 67 puts it
				/// at index 4 (type 7). Types 16 and 20 skip three more header bytes before the
				/// payload.
				/// </summary>
				[MethodImpl(MethodImplOptions.NoInlining)]
				public nal_unit(byte[] buffer_nal_unit)
				{
					int start_pos = buffer_nal_unit[2] == 1 ? 3 : 4;
					NumBytesInNALUnit = (byte)(start_pos - 1);
					nal_ref_idc = (byte)((buffer_nal_unit[start_pos] >> 5) & 3);
					nal_unit_type = (byte)(buffer_nal_unit[start_pos] & 0x1F);
					if ((nal_unit_type == 16) || (nal_unit_type == 20))
					{
						start_pos += 3;
					}
					// The reader starts right after the header, so parsers see the payload with
					// emulation bytes already removed.
					reader = new BitArrayReader(GetEmulationPreventionThreeByte(buffer_nal_unit, start_pos + 1));
				}

			}

			/// <summary>
			/// Класс информации о текущем видеокадре.
			/// </summary>
			private class frame_info
			{
				public access_unit_delimiter_rbsp AccessUnitDelimiter { get; set; }
				public seq_parameter_set_rbsp sps { get; set; }
				public pic_parameter_set_rbsp pps { get; set; }
				public slice_header slice_header { get; set; }
				public List<sei_rbsp> sei_rbsps { get; set; }
				public long size { get; set; }
				public long offset { get; set; }
				public long dts { get; set; }
				public long pts { get; set; }
				public double b_frames { get; set; }
				public int gop_rel_num { get; set; }
				public bool end_of_stream { get; set; }
				public byte sei_counter { get; set; }

				/// <summary>
				/// Recomputed on each access. It uses the first SEI carrying pic timing; otherwise
				/// the slice header gives 1 when bottom_field_flag is set and 0 when not; 255 when
				/// neither exists.
				/// </summary>
				public byte pic_struct
				{
					[MethodImpl(MethodImplOptions.NoInlining)]
					get
					{
						if (sei_rbsps != null)
						{
							foreach (var info in sei_rbsps)
							{
								if (info.HasPicTimingSei)
								{
									return info.pic_struct;
								}
							}
						}

						if (slice_header != null)
						{
							if (!slice_header.bottom_field_flag) return 0;
							return 1;
						}
						return 255; // unknown value
					}
				}

				/// <summary>
				/// Длительность кадра в полях.
				/// </summary>
				[MethodImpl(MethodImplOptions.NoInlining)]
				public byte GetGNumClockTs()
				{
					// Frame length in fields, which drives the dts steps and the end time. Frames
					// and field pairs give 2, single fields 1, triples 3, frame doubling 4 and
					// tripling 6. Anything else, including the 255 of an unknown pic_struct, gives
					// 2.
					switch (pic_struct)
					{
						case 1:
						case 2:
							return 1;
						case 0:
						case 3:
						case 4:
							return 2;
						case 5:
						case 6:
							return 3;
						case 7: return 4;
						case 8: return 6;
					}
					return 2;
				}

				/// <summary>
				/// Fields (pic_struct 1 or 2) give primary_pic_type * 2 + pic_struct + 3, so type 2
				/// with pic_struct 2 gives 9 and type 0 with pic_struct 1 gives 4. Other frames
				/// give primary_pic_type + 1, which is 1 to 3 for translated slice types.
				/// </summary>
				[MethodImpl(MethodImplOptions.NoInlining)]
				public byte FrameTimeIndex()
				{
					if ((pic_struct == 1) || (pic_struct == 2)) return (byte)(AccessUnitDelimiter.primary_pic_type * 2 + pic_struct + 3);
					return (byte)(AccessUnitDelimiter.primary_pic_type + 1);
				}

				/// <summary>
				/// Searches every SEI NAL and message in order and returns the first pic-timing
				/// timestamp. Returns an all-zero TimeWithFrames when none exists.
				/// </summary>
				[MethodImpl(MethodImplOptions.NoInlining)]
				public TimeWithFrames GetTimeCode()
				{
					if (sei_rbsps != null)
						foreach (var sei in sei_rbsps)
							if (sei.sei_messages != null)
								foreach (var info in sei.sei_messages)
									if (info.pic_timing_sei != null)
									{
										var ret = info.pic_timing_sei.GetTimeWithFrames(); if (ret != null) return ret;
									}
					return new TimeWithFrames();
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				public frame_info()
				{
					// 32 is the default that FrameInfoCollect leaves in place unless an SEI
					// message reports a different Counter.
					sei_counter = 32;
				}
			}

			/// <summary>
			/// Класс формирует RBSP блоки nal_unit, сегментирует поток по GOP.
			/// </summary>
			private class GOPsMaker
			{
				/// <summary>
				/// Capacity of buffer: 1 MiB at the start, growing by 102,400 bytes whenever an
				/// access unit does not fit. It is never reduced.
				/// </summary>
				private int buffer_size;
				private byte[] buffer;
				/// <summary>
				/// Number of bytes held for the current access unit. After a marker is found it is
				/// reset to 5, so the next unit is appended after the first five bytes, which
				/// NalUnitsReading skips when splitting.
				/// </summary>
				private int buffer_offset;
				/// <summary>
				/// Field count of all earlier GOPs. A frame's dts is dts_base plus field_counter as
				/// it stood before that frame.
				/// </summary>
				private long dts_base;
				/// <summary>
				/// Fields counted since the last reset. FrameInfoCollect zeroes it when a frame
				/// carrying an SPS also carries SEI, and each frame then adds its GetGNumClockTs.
				/// </summary>
				private int field_counter;
				private BufferedStream inFile;
				/// <summary>
				/// The SPS-carrying unit that closed the previous GOP. It opens the next GOP when
				/// ReadGop is called again.
				/// </summary>
				private FrameNals next_frame;
				private List<FrameNals> FrameNalsArray;
				/// <summary>
				/// VUI from the first frame of the GOP being built, used in place of a frame's own
				/// SPS for SEI parsing whenever set. It carries over into the next ReadGop call.
				/// </summary>
				private seq_parameter_set_rbsp.vui_parameters vui_parameters_prev;

				/// <summary>
				/// Чтение потока до следующего разделителя кадров.
				/// </summary>
				[MethodImpl(MethodImplOptions.NoInlining)]
				private bool HaveNextPrimitiveUsingStream(BufferedStream inFile, out long offset, out long size)
				{
					// Reads byte by byte until the marker 00 00 00 01 18 ends at buffer_offset,
					// ignoring one at the very start of the buffer. offset is the file position
					// where the buffer begins, and size runs up to the start of the marker just
					// read. With markers at 0 and 1000, the first call returns offset 0 and size
					// 1000, and the next starts at offset 1000. At end of file it returns false,
					// and size covers everything read.
					long position = inFile.Position;
					long length = inFile.Length;
					offset = position - buffer_offset;
					while (position < length)
					{
						if (buffer_offset == buffer_size)
						{
							// Array.Resize copies the bytes already held into the larger array.
							buffer_size += 102400;
							Array.Resize<byte>(ref buffer, buffer_size);
						}
						buffer[buffer_offset] = (byte)inFile.ReadByte();
						position++;
						if ((buffer_offset > 4) &&
							(buffer[buffer_offset - 4] == 0x00) &&
							(buffer[buffer_offset - 3] == 0x00) &&
							(buffer[buffer_offset - 2] == 0x00) &&
							(buffer[buffer_offset - 1] == 0x01) &&
							(buffer[buffer_offset] == 0x18))
						{
							buffer_offset++;
							size = inFile.Position - offset - 5;
							return true;
						}
						buffer_offset++;
					}
					size = inFile.Position - offset;
					return false;
				}

				/// <summary>
				/// Разбиение потока на nal_units
				/// </summary>
				[MethodImpl(MethodImplOptions.NoInlining)]
				private bool NalUnitsReading(BufferedStream inFile, out List<nal_unit> nal_units, out long offset, out long size)
				{
					// Splits the buffered unit at each 00 00 01 found from index 5. When a zero
					// precedes the pattern the cut moves back one byte, so a four-byte start code
					// stays with the NAL it opens. The first piece starts at index 0 and includes
					// the leading marker bytes. At end of input the remaining bytes form the last
					// NAL; otherwise the trailing marker is left for the next unit.
					bool flag = HaveNextPrimitiveUsingStream(inFile, out offset, out size);
					nal_units = new List<nal_unit>();
					int pos = 0;
					int pos_add = 0;
					for (int i = 5; i < (buffer_offset - 3); i++)
					{
						if ((buffer[i] == 0x00) && (buffer[i + 1] == 0x00) && (buffer[i + 2] == 0x01))
						{
							if (buffer[i - 1] == 0x00)
								pos_add = i - 1;
							else
								pos_add = i;

							int size_nal = pos_add - pos;
							byte[] bytes = new byte[size_nal];
							Array.Copy(buffer, pos, bytes, 0, size_nal);

							nal_units.Add(new nal_unit(bytes));
							pos = pos_add;
						}
					}

					if (!flag && (pos < buffer_offset))
					{
						int size_nal = buffer_offset - pos;
						byte[] bytes = new byte[size_nal];
						Array.Copy(buffer, pos, bytes, 0, size_nal);

						nal_units.Add(new nal_unit(bytes));
					}

					if (flag) buffer_offset = 5;

					return flag;
				}

				/// <summary>
				/// Сбор информации о текущем кадре.
				/// </summary>
				[MethodImpl(MethodImplOptions.NoInlining)]
				private frame_info FrameInfoCollect(List<nal_unit> nal_units, seq_parameter_set_rbsp.vui_parameters vui_parameters_prev, ref int field_count, bool has_sps)
				{
					// Builds a frame_info from one access unit's NALs in order, keeping only the
					// first SPS (type 7 or 15), PPS and delimiter. SEI uses the previous VUI when
					// given, else this frame's own SPS, so with no previous VUI the SPS must come
					// before the SEI. Slices (types 1, 5, 19, 20) are parsed until both a header
					// and a delimiter exist; a missing delimiter is translated from the first
					// slice.
					frame_info frame_info_tmp = new frame_info();

					foreach (nal_unit nal_unit in nal_units)
					{
						byte type = nal_unit.nal_unit_type;
						switch (type)
						{
							case 6:
								if (frame_info_tmp.sei_rbsps == null) frame_info_tmp.sei_rbsps = new List<sei_rbsp>();
								frame_info_tmp.sei_rbsps.Add(new sei_rbsp(nal_unit, vui_parameters_prev == null ?
									frame_info_tmp.sps.vui : vui_parameters_prev, frame_info_tmp.sei_counter));
								// SEI in a frame that carries an SPS restarts the field count.
								// ReadGop has already captured the old count as dts_offset and
								// folds it into dts_base when this frame is the GOP's first.
								if ((has_sps) && (field_count != 0)) field_count = 0;
								try
								{
									// Takes Counter from the last message of the newest SEI when
									// it differs from 32. An SEI with no parsed messages throws
									// here, and the exception is ignored.
									sei_rbsp last_sei = frame_info_tmp.sei_rbsps[frame_info_tmp.sei_rbsps.Count - 1];
									byte counter = last_sei.sei_messages[last_sei.sei_messages.Count - 1].Counter;
									if (counter != 32)
										frame_info_tmp.sei_counter = counter;
								}
								catch { }
								continue;

							case 7:
							case 15:
								if (frame_info_tmp.sps != null) continue;
								frame_info_tmp.sps = new seq_parameter_set_rbsp(nal_unit);
								continue;

							case 8:
								if (frame_info_tmp.pps != null) continue;
								frame_info_tmp.pps = new pic_parameter_set_rbsp(nal_unit);
								continue;

							case 9:
								if (frame_info_tmp.AccessUnitDelimiter != null) continue;
								frame_info_tmp.AccessUnitDelimiter = new access_unit_delimiter_rbsp(nal_unit);
								continue;

							case 1:
							case 5:
							case 19:
							case 20:
								break;

							default:
								continue;
						}
						if ((frame_info_tmp.AccessUnitDelimiter == null) || (frame_info_tmp.slice_header == null))
						{
							slice_header slice_header_tmp = new slice_header(nal_unit, frame_info_tmp.sps);
							if (frame_info_tmp.slice_header == null)
							{
								frame_info_tmp.slice_header = slice_header_tmp;
							}
							if (frame_info_tmp.AccessUnitDelimiter == null)
							{
								frame_info_tmp.AccessUnitDelimiter = slice_header_tmp.TranslateToAccessUnit();
							}
						}
					}
					return frame_info_tmp;
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				public GOPsMaker(BufferedStream in_file)
				{
					buffer_size = 1048576;
					buffer = new byte[1048576];
					inFile = in_file;
				}

				/// <summary>
				/// Types 7 and 15 both count, matching FrameInfoCollect, so a unit with either one
				/// ends the current GOP.
				/// </summary>
				[MethodImpl(MethodImplOptions.NoInlining)]
				private bool HasSps(FrameNals frameNals)
				{
					foreach (nal_unit nal_unit in frameNals.NalList)
					{
						if (nal_unit.nal_unit_type == 7 || nal_unit.nal_unit_type == 15) return true;
					}
					return false;
				}

				/// <summary>
				/// Returns the top three bits of the first delimiter's payload. Without a delimiter
				/// it translates the first slice's slice_type, reading the header without an SPS,
				/// and resets the reader so FrameInfoCollect parses that slice from the start.
				/// Returns 0 when neither exists, which counts as an anchor.
				/// </summary>
				[MethodImpl(MethodImplOptions.NoInlining)]
				private byte GetPrimaryPicType(List<nal_unit> NalList)
				{
					foreach (nal_unit nal_unit in NalList)
					{
						if (nal_unit.nal_unit_type == 9)
							return (byte)(nal_unit.reader.buffer[0] >> 5);
					}
					foreach (nal_unit nal_unit in NalList)
					{
						if ((nal_unit.nal_unit_type == 1) ||
							(nal_unit.nal_unit_type == 5) ||
							(nal_unit.nal_unit_type == 19) ||
							(nal_unit.nal_unit_type == 20))
						{
							slice_header slice_header_tmp = new slice_header(nal_unit, null);
							byte primary_pic_type_val = slice_header_tmp.TranslateToAccessUnit().primary_pic_type;
							nal_unit.reader.Reset();
							return primary_pic_type_val;
						}
					}
					return 0;
				}

				/// <summary>
				/// Чтение очередного GOP.
				/// </summary>
				[MethodImpl(MethodImplOptions.NoInlining)]
				public frame_info[] ReadGop(out bool bNewStreamPart)
				{
					// Collects access units from next_frame up to, but not including, the next
					// unit carrying an SPS, which is kept for the following call; the first call
					// starts at the beginning of the input. It then sets gop_rel_num and b_frames
					// on anchors, dts by field counting, and pts from dts. A LastGOPDefective or
					// UeofException abandons the GOP and returns null with bNewStreamPart false.
					FrameNalsArray = new List<FrameNals>();
					bNewStreamPart = false;
					List<frame_info> frame_infos = new List<frame_info>();

					if (next_frame != null) FrameNalsArray.Add(next_frame);

					try
					{
						do
						{
							FrameNals frameNals = new FrameNals();
							bNewStreamPart = NalUnitsReading(inFile, out frameNals.NalList, out frameNals.offset, out frameNals.size);
							frameNals.primary_pic_type = GetPrimaryPicType(frameNals.NalList);
							frameNals.bHasSps = HasSps(frameNals);
							// Type 10 or 11 as the last NAL marks the end of a sequence or of the
							// stream.
							frameNals.bEndOfStream = frameNals.NalList[frameNals.NalList.Count - 1].nal_unit_type == 10 || frameNals.NalList[frameNals.NalList.Count - 1].nal_unit_type == 11;
							// Once a GOP has started, a unit carrying an SPS is not added here. It
							// becomes next_frame below and opens the next GOP.
							if ((next_frame == null) || (!frameNals.bHasSps)) FrameNalsArray.Add(frameNals);
							// At the end of input with a GOP under way, the last unit goes into
							// next_frame (and into this GOP only if it has no SPS) and the loop
							// ends. Before any GOP has started, an end-of-stream unit ends the
							// loop by itself.
							if (frameNals.bHasSps || !bNewStreamPart)
							{
								if (next_frame == null)
								{
									if (frameNals.bEndOfStream) break;
									next_frame = frameNals;
								}
								else
								{
									next_frame = frameNals;
									break;
								}
							}
						} while (bNewStreamPart);

						// Each anchor (type below 2) gets the number of non-anchors after it up to
						// the next anchor, and each non-anchor gets -1. Index 0 is treated as an
						// anchor whatever its type. For I B B P B B the values are 2, -1, -1, 2,
						// -1, -1.
						int last_index = 0;
						int following_count = 0;
						for (int i = 1; i < FrameNalsArray.Count; i++)
						{
							if (FrameNalsArray[i].primary_pic_type < 2)
							{
								FrameNalsArray[last_index].gop_rel_num = following_count;
								last_index = i;
								following_count = 0;
							}
							else
							{
								FrameNalsArray[i].gop_rel_num = -1;
								following_count++;
							}
						}
						FrameNalsArray[last_index].gop_rel_num = following_count;

						last_index = 0;
						double b_frames = 0.0;
						for (int i = 0; i < FrameNalsArray.Count; i++)
						{
							FrameNals frameNals = FrameNalsArray[i];
							if ((frame_infos.Count > 0) && (frame_infos[0].sps != null) && (frame_infos[0].sps.vui != null))
							{
								vui_parameters_prev = frame_infos[0].sps.vui;
							}
							// Worked dts: a GOP of three two-field frames gets dts 0, 2 and 4. The
							// next GOP's SPS frame with SEI gets dts 6 and folds 6 into dts_base
							// while its counter restarts, so the following frame gets 6 + 2 = 8.
							int dts_offset = field_counter;
							frame_info f_i = FrameInfoCollect(frameNals.NalList, vui_parameters_prev, ref field_counter, frameNals.bHasSps);
							f_i.size = frameNals.size;
							f_i.offset = frameNals.offset;
							f_i.end_of_stream = frameNals.bEndOfStream;
							field_counter += f_i.GetGNumClockTs();
							f_i.dts = dts_base + dts_offset;
							f_i.gop_rel_num = frameNals.gop_rel_num;
							if (i == 0)
							{
								dts_base += dts_offset;
							}
							frame_infos.Add(f_i);
							if (f_i.AccessUnitDelimiter.primary_pic_type < 2)
							{
								frame_infos[last_index].b_frames = b_frames;
								last_index = i;
								b_frames = 0.0;
							}
							else
							{
								f_i.b_frames = -1;
								b_frames += ((f_i.pic_struct == 1) || (f_i.pic_struct == 2)) ? 0.5 : 1;
							}
						}
						frame_infos[last_index].b_frames = b_frames;

						frame_info[] frame_info_array = frame_infos.ToArray();
						// Pairs at even indices that are both fields, where the first shows 0
						// following units and the second more, share the count. A second value of
						// 5 becomes 2 for the first field and 3 for the second.
						for (int i = 0; i < frame_info_array.Length / 2; i++)
						{
							frame_info first = frame_info_array[i * 2];
							frame_info second = frame_info_array[i * 2 + 1];
							if ((first.pic_struct == 1 || first.pic_struct == 2) &&
								(second.pic_struct == 1 || second.pic_struct == 2) &&
								first.gop_rel_num == 0 && second.gop_rel_num > 0)
							{
								first.gop_rel_num = second.gop_rel_num / 2;
								second.gop_rel_num = second.gop_rel_num - first.gop_rel_num;
							}
						}
						for (int i = 0; i < frame_info_array.Length; i++)
						{
							frame_info_array[i].pts = frame_info_array[i].dts +
								(frame_info_array[i].gop_rel_num * (frame_info_array[i].pic_struct >= 7 && frame_info_array[i].gop_rel_num != -1 ? 3 : 1) + 1) * 2;
						}
						return frame_info_array;
					}
					catch (LastGOPDefective) { }
					catch (UeofException) { }

					bNewStreamPart = false;
					return null;
				}

				/// <summary>
				/// Класс данных о блоках RBSP на отдельную единицу доступа.
				/// </summary>
				private class FrameNals
				{
					public List<nal_unit> NalList;
					public long offset;
					public long size;
					public bool bHasSps;
					public byte primary_pic_type;
					public int gop_rel_num;
					public bool bEndOfStream;

					[MethodImpl(MethodImplOptions.NoInlining)]
					public FrameNals() { }
				}
			}
		}
	}
}
