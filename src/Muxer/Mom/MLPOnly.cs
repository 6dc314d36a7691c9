/*
 * Scans a raw MLP stream unit by unit and writes up to three companion files, either next to the
 * input or under a hash-named temp folder: a binary MOM index, a text listing of the same records
 * and a key=value MES description. MlpOnly opens the input. In CreateMaps it creates the chosen
 * writers and hands them, with the stream, to audio_sequence.Load. Load parses each access unit
 * through mlp_sync, which parses major_sync_info and one of the two format-info classes when a
 * sync word is present, and derives each unit's DTS and PTS on a 90 kHz clock. Counts, duration
 * and the first major sync header stay on the audio_sequence for the MES step that follows, while
 * warnings collect in an ErrorWarningList that is handed out through the progress callback.
 */
using System;
using System.IO;
using Muxer.Mom;
using Muxer.Utils;
using System.Windows.Forms;

namespace Muxer.Mom
{
	public class MlpOnly : MediaFile
	{
		/// <summary>
		/// Opened for shared reading by the constructor and closed once Load returns, so each
		/// instance can build its maps once.
		/// </summary>
		protected FileStream InFile;
		/// <summary>
		/// Filled by CreateMaps; afterwards it holds the unit and block counts, the duration and
		/// the first major sync header.
		/// </summary>
		public audio_sequence sequence;

		public MlpOnly(string FileName)
			: base(FileName)
		{
			this.InFile = new FileStream(FileName, FileMode.Open, FileAccess.Read, FileShare.Read);
		}

		/// <summary>
		/// Size of the input in whole MiB, the same unit Load reports through progress (pl &gt;&gt;
		/// 20); a 300 MiB file gives 300.
		/// </summary>
		public override int MaxProgress()
		{
			return (int)(InFile.Length >> 20);
		}

		/// <summary>
		/// Adapter matching audio_sequence.OnProgressDelegate. It forwards to the progress callback
		/// of the base type and leaves abort false when none is set, so Load can always call it.
		/// </summary>
		private void progress_func(int value, out bool abort, ErrorWarningList ewl)
		{
			abort = false;
			if (this.progress != null)
				progress(value, out abort, ewl);
		}

		public override void CreateMaps(Options options, bool UseMESManager, string MESManagerDir)
		{

			// By default the outputs go next to the input with an added extension, e.g. movie.mlp
			// gives movie.mlp.mpm.
			string basefile = FileName;
			if (UseMESManager)
			{
				if (MESManagerDir != null)
					MESManager.MESManager.TempDir = MESManagerDir;
				// With the MES manager, the outputs go under TempDir in a subfolder named by the
				// first two characters of the hash file name; a hash name "ab12..." gives
				// TempDir\ab\ab12... plus the extension.
				string HashFileName = MESManager.MESManager.GetHashFileName(FileName);
				string FilePath = HashFileName.Substring(0, 2);
				Directory.CreateDirectory(MESManager.MESManager.TempDir + "\\" + FilePath);
				basefile = MESManager.MESManager.TempDir + "\\" + FilePath + "\\" + HashFileName;
			}

			//работа
			sequence = new audio_sequence();
			// Load reports through this adapter, so the host's callback sees the progress and the
			// log items gathered since the last report.
			sequence.progress = new audio_sequence.OnProgressDelegate(progress_func);

			//mom-файлы
			FileStream mom_fs = null;
			BinaryWriter mom_w = null;
			FileStream momtxt_fs = null;
			StreamWriter momtxt_w = null;
			if (options.OutputFilesOptions.Mom)
			{
				// The file starts with seven one-byte characters written through
				// BinaryWriter.Write(char); Load then appends one 25-byte record per unit and one
				// end record.
				mom_fs = new FileStream(basefile + Statics.mom_ext, FileMode.Create, FileAccess.Write, FileShare.Read);
				mom_w = new BinaryWriter(new BufferedStream(mom_fs, 0x10000));
				mom_w.Write('m'); mom_w.Write('o'); mom_w.Write('m'); mom_w.Write('0'); mom_w.Write('2'); mom_w.Write('0'); mom_w.Write('0');
			}

			//текстовый индекс
			if (options.OutputFilesOptions.MomTxt)
			{
				momtxt_fs = new FileStream(basefile + Statics.momtxt_ext, FileMode.Create, FileAccess.Write, FileShare.Read);
				momtxt_w = new StreamWriter(new BufferedStream(momtxt_fs, 0x10000));
				// The text listing starts with a heading line from the string resources, then gets
				// one line per unit from Load.
				momtxt_w.WriteLine(Muxer_strings.s291);
			}

			// Load reads until the end of the stream, an abort or an exception, and closes InFile
			// itself in its finally; writers passed as null are skipped.
			sequence.Load(InFile, mom_w, momtxt_w, options, FileName);
			InFile.Close();
			// The writers are closed only after Load, because Load also writes the end record
			// through them.
			if (options.OutputFilesOptions.Mom)
			{
				mom_w.Close();
				mom_fs.Close();
			}
			if (options.OutputFilesOptions.MomTxt)
			{
				momtxt_w.Close();
				momtxt_fs.Close();
			}
			//mes-файл
			if (options.OutputFilesOptions.Mes)
			{
				// The description reads firstMLPHeader, which Load sets only after a major sync
				// has been parsed. If the stream had none, the description is not written.
				if (sequence.firstMLPHeader != null)
				using (StreamWriter mes = new StreamWriter(basefile + Statics.momtes_ext))
				{
					// The lines from here to END are fixed tags followed by values copied from the
					// first major sync header and from the counters Load filled.
					mes.WriteLine("IES-MOM-V2.0");
					mes.WriteLine("STYLE=EXTENDED");
					mes.WriteLine("TYPE=MLP-ES");
					mes.WriteLine("ELEMENTARY=easzzzzz.mlp");
					mes.WriteLine("VERSION=2007-08-06");
					mes.WriteLine("BLOCKS_COUNT=" + sequence.blocks_count);
					mes.WriteLine("UNITS_COUNT=" + sequence.units_count);
					mes.WriteLine("MLP_FORM=" + ((sequence.firstMLPHeader.major_sync_info.mlp_form == audio_sequence.MlpForm.FormA) ? "FormA" : "FormB"));
					// Form A and Form B carry different format fields, so only the set for the
					// detected form is written.
					if (sequence.firstMLPHeader.major_sync_info.mlp_form == audio_sequence.MlpForm.FormA)
					{
						mes.WriteLine("AUDIO_SAMPLING_FREQUENCY=" + sequence.firstMLPHeader.major_sync_info.format_info_a.audio_sampling_frequency);
						mes.WriteLine("6CH_MULTICHANNEL_TYPE=" + (sequence.firstMLPHeader.major_sync_info.format_info_a._6ch_multi_channel_type ? "True" : "False"));
						mes.WriteLine("8CH_MULTICHANNEL_TYPE=" + (sequence.firstMLPHeader.major_sync_info.format_info_a._8ch_multi_channel_type ? "True" : "False"));
						mes.WriteLine("2CH_DECODER_CHANNEL_MODIFIER=" + sequence.firstMLPHeader.major_sync_info.format_info_a._2ch_decoder_channel_modifier);
						mes.WriteLine("6CH_DECODER_CHANNEL_MODIFIER=" + sequence.firstMLPHeader.major_sync_info.format_info_a._6ch_decoder_channel_modifier);
						mes.WriteLine("6CH_DECODER_CHANNEL_ASSIGNMENT=" + sequence.firstMLPHeader.major_sync_info.format_info_a._6ch_decoder_channel_assignment);
						mes.WriteLine("8CH_DECODER_CHANNEL_MODIFIER=" + sequence.firstMLPHeader.major_sync_info.format_info_a._8ch_decoder_channel_modifier);
						mes.WriteLine("8CH_DECODER_CHANNEL_ASSIGNMENT=" + sequence.firstMLPHeader.major_sync_info.format_info_a._8ch_decoder_channel_assignment);
					}
					else
					{
						mes.WriteLine("QUANTIZATION_WORD_LENGTH_1=" + sequence.firstMLPHeader.major_sync_info.format_info_b.quantization_word_length_1);
						mes.WriteLine("QUANTIZATION_WORD_LENGTH_2=" + sequence.firstMLPHeader.major_sync_info.format_info_b.quantization_word_length_2);
						mes.WriteLine("AUDIO_SAMPLING_FREQUENCY_1=" + sequence.firstMLPHeader.major_sync_info.format_info_b.audio_sampling_frequency_1);
						mes.WriteLine("AUDIO_SAMPLING_FREQUENCY_2=" + sequence.firstMLPHeader.major_sync_info.format_info_b.audio_sampling_frequency_2);
						mes.WriteLine("MULTI_CHANNEL_TYPE=" + sequence.firstMLPHeader.major_sync_info.format_info_b.multi_channel_type);
						mes.WriteLine("CHANNEL_ASSIGNMENT=" + sequence.firstMLPHeader.major_sync_info.format_info_b.channel_assignment);
					}
					mes.WriteLine("SUBSTREAMS=" + sequence.firstMLPHeader.major_sync_info.substreams);
					// Duration is the end PTS from Load minus the starting offset, so it covers
					// every unit parsed before Load stopped.
					mes.WriteLine("DURATION=" + TimeSpanConverter.ToString(sequence.duration));
					mes.WriteLine("END");
					mes.Close();
				}
			}
		}

		/// <summary>
		/// Parses the stream and holds all the state of one pass: the log list, the counters, the
		/// header copies and the running timestamps. firstframe and first_frame_data_set each
		/// change only once, so a fresh instance is needed for every pass.
		/// </summary>
		public class audio_sequence
		{
			/// <summary>
			/// Log items gathered since the last progress report; each report hands this list out
			/// and replaces it with an empty one.
			/// </summary>
			protected ErrorWarningList ewl;
			public OnProgressDelegate progress;
			public delegate void OnProgressDelegate(int value, out bool abort, ErrorWarningList ewl);
			public TimeSpan duration;

			public audio_sequence()
			{
				ewl = new ErrorWarningList();
				// audio_sampling_frequency stays 1 until Load reads the first major sync. That
				// read happens before the first DTS is computed, and the DTS divides by this
				// value.
				this.first_pts = 3600000;
				this.audio_sampling_frequency = 1;
				this.firstframe = true;
			}

			/// <summary>
			/// blocks_count counts the units that carry a major sync; units_count counts every
			/// parsed unit.
			/// </summary>
			public long blocks_count;
			public long units_count;
			public enum MlpForm
			{
				FormA, FormB
			}

			/// <summary>
			/// firstMLPHeader is a copy of the first major sync header and feeds the MES file.
			/// prevMLPHeader is a copy of the latest one, and each new major sync is compared
			/// against it.
			/// </summary>
			public mlp_sync firstMLPHeader;
			public mlp_sync prevMLPHeader;

			/// <summary>
			/// Set once the first unit has been taken as the reference; a first unit without a
			/// major sync throws instead.
			/// </summary>
			public bool first_frame_data_set;
			private long first_pts;

			/// <summary>
			/// PTS from the unit index alone: each unit adds 75 ticks of the 90 kHz clock (1/1200
			/// s) on top of 0x1FFFE. With prev_pts at 0, unit 4 gives 4 * 75 + 131070 = 131370.
			/// </summary>
			private ulong time_base_pts(long fnumerator)
			{
				return (ulong)((fnumerator - prev_pts) * 75 + 0x1FFFE);
			}

			/// <summary>
			/// Running state of the DTS calculation below: prev_pts_dts is the last DTS,
			/// aufreq_pts_dts the remainder carried between units, and prev_input_timing the last
			/// 16-bit input timing.
			/// </summary>
			private int audio_sampling_frequency;
			private long prev_pts;
			private bool firstframe = true;
			private long prev_pts_dts = 0;
			private int aufreq_pts_dts = 0;
			private int prev_input_timing = 0;

			/// <summary>
			/// DTS from each unit's 16-bit input timing. The first unit starts at 0x1FFFE minus the
			/// gap between output and input timing in 90 kHz ticks; input 100 and output 140 at
			/// 48000 Hz give 90000 * 40 / 48000 = 75, so 131070 - 75 = 130995.
			/// </summary>
			ulong time_base_pts(mlp_sync mlpsync)
			{
				int input_timing = mlpsync.input_timing;

				if (firstframe)
				{
					if (mlpsync.output_timing == 0)
						mlpsync.output_timing = 0x10000;
					prev_pts_dts = 0x1FFFE - (long)(90000.0 * ((long)mlpsync.output_timing - input_timing) / audio_sampling_frequency);
					aufreq_pts_dts = 0;
					firstframe = false;
				}
				else
				{
					// The timing counter is 16 bits, so a step that is zero or negative is taken
					// as a wrap and 0x10000 is added; input 10 after 65500 gives a step of 46.
					int relative = input_timing;
					if (relative - prev_input_timing <= 0)
						relative += 0x10000;

					// The integer part of the step in 90 kHz ticks is added now and the remainder
					// is accumulated, so rounding does not drift. At 44100 Hz a step of 40 gives
					// 3600000 / 44100 = 81 with remainder 27900; the next such step raises the
					// remainder to 55800, which adds one tick and leaves 11700.
					long time_inc = (long)(90000.0 * (relative - prev_input_timing) / audio_sampling_frequency);
					aufreq_pts_dts += (int)(90000.0 * (relative - prev_input_timing) % audio_sampling_frequency);
					if (aufreq_pts_dts >= audio_sampling_frequency)
					{
						time_inc += 1;
						aufreq_pts_dts -= audio_sampling_frequency;
					}
					prev_pts_dts += time_inc;
				}
				prev_input_timing = input_timing;

				return (ulong)prev_pts_dts;
			}

			/// <summary>
			/// Walks the stream unit by unit. pl is the byte offset of the current unit, built by
			/// summing unit lengths, and fnumerator is the zero-based unit index. Each unit is
			/// parsed, checked against the previous major sync, given timestamps and written to
			/// whichever of the MOM and text outputs are not null.
			/// </summary>
			public void Load(FileStream bsr, BinaryWriter mom, StreamWriter momtxt, Options options, string FileName)
			{
				ulong dts = 0, pts = 0;
				long fnumerator = 0;
				long pl = 0;
				long end = bsr.Length;

				try
				{
					BitStreamReader bar = new BitStreamReader(bsr);
					long s_begin = bar.Position;
					// Stops once fewer than two bytes remain past pl; an end of stream met inside
					// a unit surfaces as the UeofException below.
					while (pl + 1 < end)
					{
						mlp_sync h = new mlp_sync(bar);
						if (!this.first_frame_data_set)
						{
							// first_pts is computed in unsigned arithmetic from the first unit's
							// timings.
							this.first_pts = 90000u * (h.output_timing - h.input_timing);
							// The reference must come from a unit with a major sync. Otherwise the
							// exception below is caught by the general handler and parsing ends
							// before any record is written.
							if (h.major_sync_info != null)
							{
								this.firstMLPHeader = h.Clone();
								// A stream that is not variable-rate is logged but still
								// processed.
								if (!firstMLPHeader.major_sync_info.variable_rate)
									ewl.Add(new FieldValueNotCoincideWithSpecificationLogItem(options.MLPOptions.FieldValueNotCoincideWithSpecification.bitrate_is_not_variable, Muxer_strings.MLPOnly_AudioMaps_StreamIsConstantbitrate, 0, 1));
								if (firstMLPHeader.major_sync_info.mlp_form == audio_sequence.MlpForm.FormA)
								{
									// Codes 0, 1 and 2 map to 48, 96 and 192 kHz with no log item.
									// Codes 8, 9 and 10 map to the 44.1 kHz family and are logged
									// as not matching the specification. Any other code is logged
									// and treated as 48 kHz.
									switch (firstMLPHeader.major_sync_info.format_info_a.audio_sampling_frequency)
									{
										case 0:
											this.audio_sampling_frequency = 48000;
											break;
										case 1:
											this.audio_sampling_frequency = 96000;
											break;
										case 2:
											this.audio_sampling_frequency = 192000;
											break;
										case 8:
											this.audio_sampling_frequency = 44100;
											ewl.Add(new FieldValueNotCoincideWithSpecificationEnumLogItem(options.MLPOptions.FieldValueNotCoincideWithSpecification.audio_sampling_frequency, Muxer_strings.MLPOnly_AudioMaps_AudioSamplingFrequency, firstMLPHeader.major_sync_info.format_info_a.audio_sampling_frequency, 1, 0, 1, 2));
											break;
										case 9:
											this.audio_sampling_frequency = 88200;
											ewl.Add(new FieldValueNotCoincideWithSpecificationEnumLogItem(options.MLPOptions.FieldValueNotCoincideWithSpecification.audio_sampling_frequency, Muxer_strings.MLPOnly_AudioMaps_AudioSamplingFrequency, firstMLPHeader.major_sync_info.format_info_a.audio_sampling_frequency, 1, 0, 1, 2));
											break;
										case 10:
											this.audio_sampling_frequency = 176400;
											ewl.Add(new FieldValueNotCoincideWithSpecificationEnumLogItem(options.MLPOptions.FieldValueNotCoincideWithSpecification.audio_sampling_frequency, Muxer_strings.MLPOnly_AudioMaps_AudioSamplingFrequency, firstMLPHeader.major_sync_info.format_info_a.audio_sampling_frequency, 1, 0, 1, 2));
											break;
										default:
											this.audio_sampling_frequency = 48000;
											ewl.Add(new IndefiniteValueForFieldLogItem(options.MLPOptions.FieldValueNotCoincideWithSpecification.audio_sampling_frequency, Muxer_strings.MLPOnly_AudioMaps_AudioSamplingFrequencyNotRealValueParserDefault48kHz, 48000, 1, new NameValue(Muxer_strings.MLPOnly_AudioMaps_AudioSamplingFrequency, firstMLPHeader.major_sync_info.format_info_a.audio_sampling_frequency)));
											break;
									}
								}
								else
								{
									// Form B takes the rate from audio_sampling_frequency_1, with
									// the same mapping and logging as Form A.
									switch (firstMLPHeader.major_sync_info.format_info_b.audio_sampling_frequency_1)
									{
										case 0:
											this.audio_sampling_frequency = 48000;
											break;
										case 1:
											this.audio_sampling_frequency = 96000;
											break;
										case 2:
											this.audio_sampling_frequency = 192000;
											break;
										case 8:
											this.audio_sampling_frequency = 44100;
											ewl.Add(new FieldValueNotCoincideWithSpecificationEnumLogItem(options.MLPOptions.FieldValueNotCoincideWithSpecification.audio_sampling_frequency, Muxer_strings.MLPOnly_AudioMaps_AudioSamplingFrequency, firstMLPHeader.major_sync_info.format_info_b.audio_sampling_frequency_1, 1, 0, 1, 2));
											break;
										case 9:
											this.audio_sampling_frequency = 88200;
											ewl.Add(new FieldValueNotCoincideWithSpecificationEnumLogItem(options.MLPOptions.FieldValueNotCoincideWithSpecification.audio_sampling_frequency, Muxer_strings.MLPOnly_AudioMaps_AudioSamplingFrequency, firstMLPHeader.major_sync_info.format_info_b.audio_sampling_frequency_1, 1, 0, 1, 2));
											break;
										case 10:
											this.audio_sampling_frequency = 176400;
											ewl.Add(new FieldValueNotCoincideWithSpecificationEnumLogItem(options.MLPOptions.FieldValueNotCoincideWithSpecification.audio_sampling_frequency, Muxer_strings.MLPOnly_AudioMaps_AudioSamplingFrequency, firstMLPHeader.major_sync_info.format_info_b.audio_sampling_frequency_1, 1, 0, 1, 2));
											break;
										default:
											this.audio_sampling_frequency = 48000;
											ewl.Add(new IndefiniteValueForFieldLogItem(options.MLPOptions.FieldValueNotCoincideWithSpecification.audio_sampling_frequency, Muxer_strings.MLPOnly_AudioMaps_AudioSamplingFrequencyNotRealValueParserDefault48kHz, 48000, 1, new NameValue(Muxer_strings.MLPOnly_AudioMaps_AudioSamplingFrequency, firstMLPHeader.major_sync_info.format_info_b.audio_sampling_frequency_1)));
											break;
									}
								}
								this.prevMLPHeader = h.Clone();
								this.first_frame_data_set = true;
							}
							else
								throw new NotExistValueException(Muxer_strings.Mlp_SyncWordIsNotDetected);
						}
						else
						{
							// Later units are compared only when they carry a major sync, and only
							// against the latest one, so a change is reported once, at the unit
							// where it appears. fnumerator + 1 is the one-based unit number.
							if (h.major_sync_info != null)
							{
								if (h.major_sync_info.mlp_form == audio_sequence.MlpForm.FormA)
								{
									if (h.major_sync_info.format_info_a.audio_sampling_frequency != prevMLPHeader.major_sync_info.format_info_a.audio_sampling_frequency)
										ewl.Add(new AudioHomogeneityErrorLogItem(options.MLPOptions.HomogeneityError.audio_sampling_frequency, Muxer_strings.MLPOnly_AudioMaps_AudioSamplingFrequency, h.major_sync_info.format_info_a.audio_sampling_frequency, (int)fnumerator + 1, prevMLPHeader.major_sync_info.format_info_a.audio_sampling_frequency));
								}
								if (h.major_sync_info.variable_rate != prevMLPHeader.major_sync_info.variable_rate)
									ewl.Add(new AudioHomogeneityErrorLogItem(options.MLPOptions.HomogeneityError.variable_rate, Muxer_strings.MLPOnly_AudioMaps_StreamIsConstantbitrate, h.major_sync_info.variable_rate, (int)fnumerator + 1, prevMLPHeader.major_sync_info.variable_rate));
								if (h.major_sync_info.substreams != prevMLPHeader.major_sync_info.substreams)
									ewl.Add(new AudioHomogeneityErrorLogItem(options.MLPOptions.HomogeneityError.substreams, Muxer_strings.MLPOnly_AudioMaps_Substreams, h.major_sync_info.substreams, (int)fnumerator + 1, prevMLPHeader.major_sync_info.substreams));
								if (h.major_sync_info.substream_info != prevMLPHeader.major_sync_info.substream_info)
									ewl.Add(new AudioHomogeneityErrorLogItem(options.MLPOptions.HomogeneityError.substream_info, Muxer_strings.MLPOnly_AudioMaps_SubstreamInfoText, h.major_sync_info.substream_info, (int)fnumerator + 1, prevMLPHeader.major_sync_info.substream_info));
								this.prevMLPHeader = h.Clone();
							}
						}

						// The PTS uses the index before it is incremented, so the first unit gets
						// 0x1FFFE. The DTS must come after the sampling frequency setup above,
						// because it divides by that rate.
						pts = time_base_pts(fnumerator++);//fnumerator на конце ибо номер кадра с нуля
						dts = time_base_pts(h);
						if (h.major_sync_info != null) this.blocks_count++;
						this.units_count++;
						if (mom != null)
						{
							// Each MOM record is 25 bytes: flags (0x10 when the unit has a major
							// sync), a zero byte, the unit length in bytes, the 8-byte offset, the
							// DTS and the PTS each as a high byte plus a 32-bit low part, and a
							// closing zero byte.
							mom.Write((byte)((h.major_sync_info != null ? 1 : 0) << 4));
							mom.Write((byte)0);
							// access_unit_length is counted in 2-byte words; its 12 bits allow up
							// to 4095 words, i.e. 8190 bytes.
							mom.Write((uint)(h.access_unit_length * 2));
							mom.Write((long)pl);
							mom.Write((byte)(dts >> 32));
							mom.Write((uint)dts);
							mom.Write((byte)(pts >> 32));
							mom.Write((uint)pts);
							mom.Write((byte)0);
						}
						// The text line shows "A" for a major sync unit, then the length, offset,
						// DTS and PTS in decimal, with DTS and PTS also in hex; the last column is
						// a fixed literal.
						if (momtxt != null)
							momtxt.WriteLine((h.major_sync_info != null ? "A" : "  ") + "  " + ((uint)(h.access_unit_length * 2)).ToString().PadLeft(13) + " " + pl.ToString().PadLeft(20) + " " + dts.ToString().PadLeft(13) + " " + dts.ToString("x") + " " + pts.ToString().PadLeft(13) + " " + pts.ToString("x") + "  " + "не заполнено");

						// After the header fields, the reader moves to the end of the unit,
						// measured from s_begin where the unit started, so the next pass begins on
						// the following unit.
						bar.SkipBytes(1);
						bar.SkipBytes(h.access_unit_length * 2 - (bar.Position - s_begin));
						s_begin = bar.Position;
						pl += h.access_unit_length * 2;

						// Every 4096 units, progress is reported in MiB along with the log items
						// so far, and the list is then replaced by an empty one.
						// Application.DoEvents lets the window process its messages during the
						// scan.
						if (progress != null && (fnumerator & 0xFFF) == 0)
						{
							bool abort;
							progress((int)(pl >> 20), out abort, this.ewl);
							ewl = new ErrorWarningList();
							// Returning on abort still runs the finally that closes the stream,
							// but skips the end record and the duration below.
							if (abort)
								return;
							else
								Application.DoEvents();
						}

					}
				}
				catch (UeofException ueofe)
				{
					// A truncated last unit is logged with false and the records already written
					// are kept; any other exception is logged below with true. In both cases
					// execution continues to the end record.
					ewl.Add(new ExceptionLogItem(false, ueofe));
				}
				catch (Exception ex)
				{
					ewl.Add(new ExceptionLogItem(true, ex));
				}
				finally
				{
					bsr.Close();
				}

				// The end PTS uses the count of parsed units, one step past the last unit's PTS.
				// Duration converts 90 kHz ticks to 100 ns TimeSpan ticks by * 1000 / 9; 1200
				// units give 90000 ticks, which is 10,000,000 TimeSpan ticks, one second.
				pts = time_base_pts(fnumerator);
				this.duration = new TimeSpan((long)((pts - 0x1FFFE) * 0x3E8) / 9);
				if (mom != null)
				{
					// The end record has flag 0x20 and a zero length, offset and DTS, and carries
					// only the end PTS.
					mom.Write((byte)(1 << 5));
					mom.Write((byte)0);
					mom.Write((uint)0);
					mom.Write((long)0);
					mom.Write((byte)0);
					mom.Write((uint)0);
					mom.Write((byte)(pts >> 32));
					mom.Write((uint)pts);
					mom.Write((byte)0);
				}
				if (momtxt != null)
					momtxt.WriteLine("E" + "  " + 0.ToString().PadLeft(13) + " " + 0.ToString().PadLeft(20) + " " + 0.ToString().PadLeft(13) + " " + 0.ToString("x") + " " + pts.ToString().PadLeft(13) + " " + pts.ToString("x") + "  " + "не заполнено");
				// A final report passes on the last log items and the total size in MiB.
				if (progress != null)
				{
					bool abort;
					progress((int)(pl >> 20), out abort, this.ewl);
					ewl = new ErrorWarningList();
				}

			}

			/// <summary>
			/// Header of one access unit. output_timing is a uint so it can hold 0x10000, the value
			/// used when no output timing is read or the value read is 0.
			/// </summary>
			public class mlp_sync
			{
				public byte check_nibble;                 //4
				public short access_unit_length;          //12
				public ushort input_timing;               //16
				public major_sync_info major_sync_info;
				public uint output_timing;                //16

				public mlp_sync()
					: base()
				{
					this.output_timing = 0x10000;
				}

				public mlp_sync(BitStreamReader bar)
				{
					this.output_timing = 0x10000;
					this.Load(bar);
				}

				/// <summary>
				/// Reads 4 + 12 + 16 bits, then peeks at 32 bits; on either of the two sync words,
				/// major_sync_info consumes them. Units without a major sync stop here, so their
				/// output_timing stays 0x10000.
				/// </summary>
				public void Load(BitStreamReader bar)
				{
					this.check_nibble = (byte)bar.GetBits(4);
					this.access_unit_length = (short)bar.GetBits(12);
					this.input_timing = (ushort)bar.GetBits(16);
					if (bar.NextBits(32) == 0xF8726FBAu || bar.NextBits(32) == 0xF8726FBBu)
						this.major_sync_info = new major_sync_info(bar);
					if (this.major_sync_info == null) return;
					// Each substream entry is a flag bit and 15 bits, plus 16 more bits when the
					// flag is set; these are read only to reach the output timing that may follow.
					for (int i = 0; i < this.major_sync_info.substreams; i++)
					{
						bool substream_end_ptr = (bar.GetBits(1) == 1);
						bar.GetBits(15);
						if (substream_end_ptr)
							bar.GetBits(16);
					}
					// The output timing is read only when the next two bits are both set, after
					// skipping 2 + 14 bits.
					if (this.major_sync_info.substreams > 0)
						if (bar.NextBits(2) == 3)
						{
							bar.GetBits(2);
							bar.GetBits(14);
							output_timing = (ushort)bar.GetBits(16);
							if (output_timing == 0)
								output_timing = 0x10000;
						}
				}

				/// <summary>
				/// Deep copy, including the nested major_sync_info, so the stored headers share no
				/// objects with the unit being parsed.
				/// </summary>
				public mlp_sync Clone()
				{
					mlp_sync mlp = new mlp_sync();
					mlp.check_nibble = this.check_nibble;
					mlp.access_unit_length = this.access_unit_length;
					mlp.input_timing = this.input_timing;
					mlp.output_timing = this.output_timing;
					if (this.major_sync_info != null)
						mlp.major_sync_info = this.major_sync_info.Clone();
					return mlp;
				}
			}

			/// <summary>
			/// Fields of a major sync, read in bit order; the trailing comments give each field's
			/// width in bits.
			/// </summary>
			public class major_sync_info
			{
				public uint format_sync;                   //32
				public MlpForm mlp_form;
				public form_a_format_info format_info_a;
				public form_b_format_info format_info_b;
				public ushort signature;                   //16
				public ushort flags;                       //16
				public bool variable_rate;                 //1
				public ushort peak_data_rate;              //15
				public byte substreams;                    //4
				public byte substream_info;                //8

				public major_sync_info()
					: base()
				{
				}

				public major_sync_info(BitStreamReader bar)
				{
					this.Load(bar);
				}

				/// <summary>
				/// The sync word picks the form; an unknown value throws, though mlp_sync calls
				/// this only after its peek matched one of the two words. After the common fields,
				/// Form A has 7 bytes and 7 bits, an extension flag and, when that flag is set, a
				/// 4-bit count of 16-bit words; Form B has 8 bytes. The closing 16 bits are read
				/// but not checked.
				/// </summary>
				public void Load(BitStreamReader bar)
				{
					this.format_sync = (uint)bar.GetBits(32);
					switch (format_sync)
					{
						case 0xF8726FBA:
							this.format_info_a = new form_a_format_info(bar);
							this.mlp_form = MlpForm.FormA;
							break;
						case 0xF8726FBB:
							this.format_info_b = new form_b_format_info(bar);
							this.mlp_form = MlpForm.FormB;
							break;
						default:
							throw new IncorrectValueException(Muxer_strings.Mlp_UnknownSyncframePattern, Muxer_strings.FieldValue + ":" + format_sync.ToString("X8"));
					}
					this.signature = (ushort)bar.GetBits(16);
					this.flags = (ushort)bar.GetBits(16);
					bar.GetBits(16);
					this.variable_rate = (bar.GetBits(1) == 1);
					this.peak_data_rate = (ushort)bar.GetBits(15);
					this.substreams = (byte)bar.GetBits(4);
					bar.GetBits(4);
					this.substream_info = (byte)bar.GetBits(8);

					if (mlp_form == audio_sequence.MlpForm.FormA)
					{
						bar.SkipBytes(7);
						bar.GetBits(7);
						if (bar.GetBits(1) == 1)   // extended substream info
						{
							byte extra_substream_word = (byte)bar.GetBits(4);
							for (int i = 0; i < extra_substream_word; i++)
								bar.GetBits(16);
						}
					}
					else
					{
						bar.SkipBytes(8);
					}

					bar.GetBits(16);  //crc
				}

				/// <summary>
				/// Copies only the format info that is present, so the copy keeps a null for the
				/// other form.
				/// </summary>
				public major_sync_info Clone()
				{
					major_sync_info result = new major_sync_info();
					result.format_sync = this.format_sync;
					result.mlp_form = mlp_form;
					if (this.format_info_a != null)
						result.format_info_a = this.format_info_a.Clone();
					if (this.format_info_b != null)
						result.format_info_b = this.format_info_b.Clone();
					result.signature = this.signature;
					result.flags = this.flags;
					result.variable_rate = this.variable_rate;
					result.peak_data_rate = this.peak_data_rate;
					result.substreams = this.substreams;
					result.substream_info = this.substream_info;
					return result;
				}
			}

			/// <summary>
			/// Its fields take exactly 32 bits: 4 + 1 + 1 + 2 skipped + 2 + 2 + 5 + 2 + 13.
			/// </summary>
			public class form_a_format_info
			{
				public byte audio_sampling_frequency;           //4
				public bool _6ch_multi_channel_type;            //1
				public bool _8ch_multi_channel_type;            //1
				//2
				public byte _2ch_decoder_channel_modifier;      //2
				public byte _6ch_decoder_channel_modifier;      //2
				public byte _6ch_decoder_channel_assignment;    //5
				public byte _8ch_decoder_channel_modifier;      //2
				public ushort _8ch_decoder_channel_assignment;  //13

				public form_a_format_info()
					: base()
				{
				}

				public form_a_format_info(BitStreamReader bar)
				{
					this.Load(bar);
				}

				public void Load(BitStreamReader bar)
				{
					this.audio_sampling_frequency = (byte)bar.GetBits(4);
					this._6ch_multi_channel_type = (bar.GetBits(1) == 1);
					this._8ch_multi_channel_type = (bar.GetBits(1) == 1);
					bar.GetBits(2);
					this._2ch_decoder_channel_modifier = (byte)bar.GetBits(2);
					this._6ch_decoder_channel_modifier = (byte)bar.GetBits(2);
					this._6ch_decoder_channel_assignment = (byte)bar.GetBits(5);
					this._8ch_decoder_channel_modifier = (byte)bar.GetBits(2);
					this._8ch_decoder_channel_assignment = (ushort)bar.GetBits(13);
				}

				public form_a_format_info Clone()
				{
					form_a_format_info result = new form_a_format_info();
					result.audio_sampling_frequency = this.audio_sampling_frequency;
					result._6ch_multi_channel_type = this._6ch_multi_channel_type;
					result._8ch_multi_channel_type = this._8ch_multi_channel_type;
					result._2ch_decoder_channel_modifier = this._2ch_decoder_channel_modifier;
					result._6ch_decoder_channel_modifier = this._6ch_decoder_channel_modifier;
					result._6ch_decoder_channel_assignment = this._6ch_decoder_channel_assignment;
					result._8ch_decoder_channel_modifier = this._8ch_decoder_channel_modifier;
					result._8ch_decoder_channel_assignment = this._8ch_decoder_channel_assignment;
					return result;
				}
			}

			/// <summary>
			/// Also 32 bits: four 4-bit fields, 4 skipped bits, the 4-bit multi_channel_type, 5
			/// skipped bits and the 3-bit channel_assignment.
			/// </summary>
			public class form_b_format_info
			{
				public byte quantization_word_length_1;         //4
				public byte quantization_word_length_2;         //4
				public byte audio_sampling_frequency_1;         //4
				public byte audio_sampling_frequency_2;         //4
				public byte multi_channel_type;
				public byte channel_assignment;                 //3

				public form_b_format_info()
					: base()
				{
				}

				public form_b_format_info(BitStreamReader bar)
				{
					this.Load(bar);
				}

				public void Load(BitStreamReader bar)
				{
					this.quantization_word_length_1 = (byte)bar.GetBits(4);
					this.quantization_word_length_2 = (byte)bar.GetBits(4);
					this.audio_sampling_frequency_1 = (byte)bar.GetBits(4);
					this.audio_sampling_frequency_2 = (byte)bar.GetBits(4);
					bar.GetBits(4);
					this.multi_channel_type = (byte)bar.GetBits(4);
					bar.GetBits(5);
					this.channel_assignment = (byte)bar.GetBits(3);
				}

				public form_b_format_info Clone()
				{
					form_b_format_info result = new form_b_format_info();
					result.quantization_word_length_1 = this.quantization_word_length_1;
					result.quantization_word_length_2 = this.quantization_word_length_2;
					result.audio_sampling_frequency_1 = this.audio_sampling_frequency_1;
					result.audio_sampling_frequency_2 = this.audio_sampling_frequency_2;
					result.multi_channel_type = this.multi_channel_type;
					result.channel_assignment = this.channel_assignment;
					return result;
				}
			}


		}

	}

	/// <summary>Names of the files MLPOnly writes beside its input: the MOM, its text listing and the MES.</summary>
	static class Statics
	{
		public const string mom_ext = ".mpm", momtxt_ext = ".mom.txt", momtes_ext = ".mes";
	}
}
