/*
 * Drives map creation for a WAV source. The constructor opens the input. CreateMaps opens the
 * requested binary and text map outputs and hands them to an audio_sequence to fill. It then
 * closes them and, when asked, writes an MES description from the header, block count and duration
 * the sequence gathered. Progress from the sequence is relayed to this object's progress listener.
 */
using System.IO;
using System.Windows.Forms;
using Muxer.Utils;

namespace Muxer.Mom
{
	public partial class Wav : MediaFile
	{
		protected FileStream InFile;
		public Wav(string FileName) : base(FileName)
		{
			// The input stays open from construction until CreateMaps runs, and it is shared for
			// reading so other readers can open it too.
			InFile = new FileStream(FileName, FileMode.Open, FileAccess.Read, FileShare.Read);
		}

		public override int MaxProgress()
		{
			// Returned in MiB, matching the progress values reported while processing.
			return (int)(InFile.Length >> 20);
		}

		/// <summary>
		/// Without a listener, abort stays false and processing runs to the end.
		/// </summary>
		private void wav_SeqProgressCallback(int value, out bool abort, ErrorWarningList ewl)
		{
			abort = false;
			if (progress != null)
			{
				progress(value, out abort, ewl);
			}
		}

		public override void CreateMaps(Options options, bool UseMESManager, string MESManagerDir)
		{
			string OutputFileName = FileName;

			// With MESManager, outputs go under a hashed name inside a temp-directory subfolder
			// named after the first two hash characters (for example TempDir\ab\ab3f...), and the
			// extensions change too.
			if (UseMESManager)
			{
				if (MESManagerDir != null)	// Only for console version
				{
					MESManager.MESManager.TempDir = MESManagerDir;
				}

				string hash = MESManager.MESManager.GetHashFileName(FileName);
				string hashsub = hash.Substring(0, 2);
				Directory.CreateDirectory(MESManager.MESManager.TempDir + "\\" + hashsub);
				OutputFileName = MESManager.MESManager.TempDir + "\\" + hashsub + "\\" + hash;
			}

			audio_sequence AudioSeq = new audio_sequence();

			AudioSeq.progress = new audio_sequence.OnProgressDelegate(wav_SeqProgressCallback);
			FileStream MOM = null;
			BinaryWriter MomWriter = null;
			FileStream MTXT = null;
			StreamWriter MtxtWriter = null;
			if (options.OutputFilesOptions.Mom)
			{
				// The file starts with seven single-character marker bytes; BinaryWriter writes
				// each ASCII char as one byte.
				MOM = new FileStream(OutputFileName + (UseMESManager ? ".MOM" : ".mpm"), FileMode.Create, FileAccess.Write, FileShare.Read);
				MomWriter = new BinaryWriter(new BufferedStream(MOM, 65536));
				MomWriter.Write('m');
				MomWriter.Write('o');
				MomWriter.Write('m');
				MomWriter.Write('0');
				MomWriter.Write('2');
				MomWriter.Write('0');
				MomWriter.Write('0');
			}
			if (options.OutputFilesOptions.MomTxt)
			{
				MTXT = new FileStream(OutputFileName + ".momtxt", FileMode.Create, FileAccess.Write, FileShare.Read);
				MtxtWriter = new StreamWriter(new BufferedStream(MTXT, 65536));
				MtxtWriter.WriteLine("mom_ver:200");
			}

			// The outputs must stay open until Process returns, because it writes the closing
			// record last.
			AudioSeq.Process(InFile, MomWriter, MtxtWriter, options, FileName);
			InFile.Close();


			if (options.OutputFilesOptions.Mom)
			{
				MomWriter.Close();
				MOM.Close();
			}
			if (options.OutputFilesOptions.MomTxt)
			{
				MtxtWriter.Close();
				MTXT.Close();
			}

			// The MES text uses the values Process left on AudioSeq, so it can only be written
			// after Process.
			if (options.OutputFilesOptions.Mes)
			{
				// Generate MES file
				using (StreamWriter Swmes = new StreamWriter(OutputFileName + (UseMESManager ? ".MESTR1" : ".mes")))
				{
					Swmes.WriteLine("mes_ver=200");
					Swmes.WriteLine("mes_type=0");
					Swmes.WriteLine("\tlast_time=" + AudioSeq.FrameCount);
					Swmes.WriteLine("\tlast_count=" + AudioSeq.FrameCount);
					// Channel counts map to codes 1 and 2 for 1 and 2 channels; any other count
					// falls back to code 1.
					switch (AudioSeq.Header.Format.Channels)
					{
					case 1: Swmes.WriteLine("\tch_count=1\t#Mono"); break;
					case 2: Swmes.WriteLine("\tch_count=2\t#Stereo"); break;
					default: Swmes.WriteLine("\tch_count=1\t#Mono"); break;
					}
					// Unlisted rates fall back to code 2, the 48 kHz code.
					switch (AudioSeq.Header.Format.SamplesPerSec)
					{
					case 48000: Swmes.WriteLine("\tsmp_freq=2\t#48KHz"); break;
					case 96000: Swmes.WriteLine("\tsmp_freq=3\t#96KHz"); break;
					case 192000: Swmes.WriteLine("\tsmp_freq=4\t#192KHz"); break;
					default: Swmes.WriteLine("\tsmp_freq=2\t#48KHz"); break;
					}
					Swmes.WriteLine("\tfreq=" + AudioSeq.Header.Format.SamplesPerSec);
					Swmes.WriteLine("\tbit_length=" + AudioSeq.Header.Format.BitsPerSample);
					Swmes.WriteLine("\tformat_tag=" + AudioSeq.Header.Format.Channels);
					Swmes.WriteLine("\tch_assign=" + AudioSeq.Header.ChannelAssign);
					Swmes.WriteLine("\tend_time=" + TimeSpanConverter.ToString(AudioSeq.Duration));
					WriteLpcmMes(Swmes, AudioSeq.Header.Format.SamplesPerSec, AudioSeq.Header.Format.BitsPerSample, AudioSeq.Header.Format.Channels, AudioSeq.Header.ChannelAssign, AudioSeq.FrameCount, AudioSeq.Duration);
					Swmes.Close();
				}
			}
		}
	}
}
