/*
 * Opens a VC-1 elementary stream for reading and turns it into index and report files. CreateMaps
 * picks the output base name, either beside the source or under a hashed subfolder of the
 * MESManager temp directory. It opens the optional binary MOM writer and text dump, then hands the
 * input stream to video_sequence.Work, which scans every GOP and writes one record per frame.
 * After Work returns, the writers are closed and, if asked, a key=value summary is written from
 * the fields Work filled in. Work's progress reaches the caller through OnSequenceProgress, in
 * whole mebibytes matching MaxProgress.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace Muxer.Mom
{
    /// <summary>
    /// Summary description for vc1.
    /// </summary>
    public partial class Vc1 : MediaFile
    {
		/// <summary>
		/// Read-only input with a 64 KiB buffer, opened by the constructor; Work reads it to the
		/// end and closes it, so the stream is no longer open once CreateMaps has run.
		/// </summary>
		protected BufferedStream InFile;
			
		/// <summary>
		/// Forwards Work's progress reports to the base progress callback; when none is attached,
		/// abort stays false so the scan carries on. Work replaces its own log list after each
		/// call, so the list passed here holds only items logged since the previous report.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnSequenceProgress(int value, out bool abort, ErrorWarningList ewl)
		{
			abort=false;
			if (progress!=null)
			{	progress(value, out abort, ewl);	}
		}

		/// <summary>
		/// The progress scale is the file length shifted right by 20 bits, in whole mebibytes: a
		/// 150 MiB file gives 150 and a file under 1 MiB gives 0. Work reports Position shifted the
		/// same way, so its values stay within this range.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override  int MaxProgress(){return (int)(InFile.Length>>20); }

		/// <summary>
		/// FileShare.Read keeps other readers from being locked out; the 64 KiB buffer matters
		/// because GOPsMaker reads the stream one byte at a time.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Vc1(string FileName):base(FileName)
		{	InFile=new BufferedStream(new FileStream(FileName, FileMode.Open, FileAccess.Read, FileShare.Read), 65536); }
		
		[MethodImpl(MethodImplOptions.NoInlining)]
        public override void CreateMaps(Options options, bool UseMESManager, string MESManagerDir)
		{
            // Base name for every output file; it stays the source path unless the MESManager
            // branch replaces it.
            string FileName = this.FileName;
            if (UseMESManager)
            {
                if (MESManagerDir != null)
                {
                    MESManager.MESManager.TempDir = MESManagerDir;
                }
                // The hash of the source path names the outputs, and its first two characters
                // become a subfolder, so a hash beginning "ab" is written as TempDir\ab\<hash>
                // plus the extension. The subfolder is created first because the FileStreams below
                // do not create directories.
                string Hash = MESManager.MESManager.GetHashFileName(this.FileName);
                string SubDir = Hash.Substring(0, 2);
                System.IO.Directory.CreateDirectory(MESManager.MESManager.TempDir + "\\" + SubDir);
                FileName = MESManager.MESManager.TempDir + "\\" + SubDir + "\\" + Hash;
            }
			video_sequence vs=new video_sequence();
			// Work calls this delegate once per GOP and once more at the end.
			vs.Progress=new video_sequence.OnProgressDelegate(OnSequenceProgress);
			FileStream fsmom=null;
			BinaryWriter mom=null;
			FileStream fstxt=null;
			StreamWriter txt=null;
			SpiReader spir=null;

			if (options.OutputFilesOptions.Mom)
			{
                // The MOM file stays readable by others while it is written, because
                // FileShare.Read is given.
                fsmom = new FileStream(FileName + (UseMESManager ? ".MOM" : ".mpm"), FileMode.Create, FileAccess.Write, FileShare.Read);
				// BinaryWriter encodes chars as UTF-8 by default, so the seven header characters
				// become single bytes; the 25-byte frame records from Work follow directly after
				// them.
				mom=new BinaryWriter(new BufferedStream(fsmom, 65536));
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
                // Text twin of the MOM file, one row per frame; the heading is written before Work
                // adds rows.
                fstxt = new FileStream(FileName + ".mom2.txt", FileMode.Create, FileAccess.Write, FileShare.Read);
				txt=new StreamWriter(new BufferedStream(fstxt, 65536));
				txt.WriteLine("PTS             DTS");
			}

			// Null when no SPI data is found for the source; Work then skips all SPI alignment,
			// and the MES file_name line reads "no".
			spir=SpiReader.TestSpiExistAndLoadIfIs(this.FileName);
			// Null writers are passed when an output is turned off; Work checks each one before
			// writing.
			vs.Work(InFile, mom, txt, options, this.FileName, spir);
			InFile.Close();
			

			if (options.OutputFilesOptions.Mom)
			{
				// Closing flushes the 64 KiB write buffers, so everything Work wrote, including
				// its end record, reaches the file.
				mom.Close();
			    fsmom.Close();
			}
			if (options.OutputFilesOptions.MomTxt)
			{	
				txt.Close();
			    fstxt.Close();
			}	
			

			if (options.OutputFilesOptions.Mes)
			{
				// Written only after Work so every value read below is final; in MESManager mode
				// the extension is .MESTR1, otherwise .mes.
				using(StreamWriter mes=new StreamWriter(FileName + (UseMESManager ? ".MESTR1" : ".mes")))
				{
							    		// The value is "no" without SPI data, otherwise the
							    		// numeric SPI type.
							    		mes.WriteLine("file_name="+(spir==null ? "no":((int)spir.Type).ToString()));
					mes.WriteLine("closed_GOP="+((vs.ClosedGop)?"yes":"no"));
					mes.WriteLine("broken_link="+((vs.BrokenLink)?"yes":"no"));
					mes.WriteLine("GOP_count="+vs.GopCount);
					mes.WriteLine("frame_count="+vs.FrameCount);
					mes.WriteLine("video_format="+vs.VideoFormat.ToString());
					mes.WriteLine("frame_rate="+vs.FrameRate.ToString());
					mes.WriteLine("level="+vs.AspectRatio.ToString());
					mes.WriteLine("format_correct="+((vs.VideoFormatCorrect)?"yes":"no"));
					mes.WriteLine("level_correct="+((vs.FrameRateCorrect)?"yes":"no"));
					mes.WriteLine("profile_correct="+((vs.AspectRatioCorrect)?"yes":"no"));
					mes.WriteLine("sar_x="+vs.Width.ToString());
					mes.WriteLine("sar_y="+vs.Height.ToString());
					mes.WriteLine("all_fields_ok="+((vs.Progressive)?"yes":"no"));
					mes.WriteLine("duration="+Muxer.Utils.TimeSpanConverter.ToString(vs.Duration));
					mes.WriteLine("bit_rate_avg="+vs.Profile.ToString("f3"));
					mes.WriteLine("bit_rate_max="+vs.Level.ToString("f3"));
					mes.WriteLine("bit_rate_ok="+((vs.LastFrameHasEntryPoint)?"yes":"no"));
					mes.WriteLine("big_GOP_count="+vs.BitRate.ToString());
					mes.WriteLine("big_GOP_correct="+((vs.BitRateCorrect)?"yes":"no"));
					mes.WriteLine("big_GOP_size="+vs.BufferSize.ToString());
					mes.WriteLine("big_GOP_size_correct="+((vs.BufferSizeCorrect)?"yes":"no"));
					mes.WriteLine("big_GOP_length="+vs.MaxGopLength.ToString());
					mes.WriteLine("big_GOP_length_correct="+((vs.GopLengthCorrect)?"yes":"no"));
					mes.WriteLine("max_number_of_b_frames="+vs.MaxBFrames.ToString());
					mes.WriteLine("max_number_of_b_frames_correct="+((vs.BFramesCorrect)?"yes":"no"));
					// A blank line separates the block above from the three raw sequence-header
					// codes captured from the first GOP.
					mes.WriteLine("");
					mes.WriteLine("format_sar_correct="+vs.AspectRatioCode.ToString());
					mes.WriteLine("format_dr_correct="+vs.FrameRateNr.ToString());
					mes.WriteLine("format_fi_correct="+vs.FrameRateDr.ToString());

					// Appends the shared video section through the base class, passing 0xEA, twice
					// the longest GOP in frames, and the bit rate from the first header.
					WriteVideoMes(mes, 0xEA, vs.VideoFormat, vs.FrameRate, vs.AspectRatio, vs.Progressive, vs.GopCount, vs.FrameCount, vs.MaxGopLength * 2, vs.Profile, vs.Level, 0, (long)vs.BitRate);

					mes.Close();
				}
			}
		}
	}
}
