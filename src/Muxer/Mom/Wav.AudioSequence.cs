/*
 * Builds a timing map for the PCM data of a WAV file by splitting the data chunk into fixed-size
 * blocks and giving each block a presentation timestamp. ReadHeader walks the RIFF chunks to the
 * format and data chunks. The nested WAVHeader turns the format fields into the block size that
 * Process uses. Process steps a byte offset through the data chunk and writes one record per block
 * to an optional binary writer and an optional text writer. It reports progress through the
 * delegate every 4096 blocks and ends with a closing record that carries the final timestamp,
 * after which the caller reads FrameCount, Header and Duration.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Muxer.Utils;

namespace Muxer.Mom
{
	public partial class Wav : MediaFile
	{
		private class audio_sequence
		{
			#region البيانات اﻷولية
			/// <summary>
			/// Collects errors and warnings. After each progress callback it is replaced by a fresh
			/// list, so every callback receives only the entries added since the previous one.
			/// </summary>
			protected ErrorWarningList audio_sequenceEwlResult = new ErrorWarningList();
			public OnProgressDelegate progress = null;
			/// <summary>
			/// Public count of blocks emitted by Process; it moves in step with the local
			/// framecount and is read by the caller afterwards.
			/// </summary>
			public long FrameCount;
			public WAVHeader Header;
			public TimeSpan Duration;
			public bool Flag;
			/// <summary>
			/// Each block advances the timestamp by FrameDuration / FrameDurationDivisor units,
			/// which is 450 at the values here.
			/// </summary>
			private long FrameDuration = 450;
			private long FrameDurationDivisor = 1;
			/// <summary>
			/// Subtracted in CalcPts so that block FirstFrame gets the base timestamp; it stays 0
			/// here, so block 0 does.
			/// </summary>
			private long FirstFrame;
			#endregion

			public delegate void OnProgressDelegate(int value, out bool abort, ErrorWarningList ewl);

			#region طرق مساعدة
			/// <summary>
			/// Gives the stream length in MiB, the same unit Process uses for its progress values
			/// (byte offset &gt;&gt; 20).
			/// </summary>
			public static int GetMaxProgress(BitStreamReader Wav)
			{
				return (int)(Wav.Length >> 20);
			}

			/// <summary>
			/// Gives a linear timestamp from the block index: for frame 2, (2 - 0) * 450 / 1 +
			/// 131070 = 131970. The multiply comes before the divide, so a divisor above 1 only
			/// truncates once, at the end.
			/// </summary>
			private ulong CalcPts(long frame)
			{
				return (ulong)((frame - FirstFrame) * FrameDuration / FrameDurationDivisor + 131070);
			}
			// Read header Functions ---------------------

			public static WAVHeader ReadHeader(BitStreamReader Wav)
			{
				// Fields are read byte by byte. Every 16- and 32-bit value is passed through Order
				// to reverse the bytes the bit reader returns, which gives the little-endian
				// values RIFF stores.
				WAVHeader Header = new WAVHeader();

				// read header chunk
				Header.Riff.RiffId = new char[4];
				for (int i = 0; i < 4; ++i)
				{
					Header.Riff.RiffId[i] = (char)Wav.GetBits(8);
				}
				Header.Riff.RiffSize = (uint)Wav.GetBits(32); Order.Swap32(ref Header.Riff.RiffSize);
				Header.Riff.WaveId = new char[4];
				for (int i = 0; i < 4; ++i)
				{
					Header.Riff.WaveId[i] = (char)Wav.GetBits(8);
				}

				// read format chunk
				Header.FormatChunk.Id = new char[4];
				for (int i = 0; i < 4; ++i)
				{
					Header.FormatChunk.Id[i] = (char)Wav.GetBits(8);
				}
				Header.FormatChunk.Size = (uint)Wav.GetBits(32); Order.Swap32(ref Header.FormatChunk.Size);
				// Chunks ahead of the format chunk are skipped, and the id match ignores case.
				// Each skip adds one pad byte when the size is odd, because RIFF chunks are word
				// aligned.
				while (Header.FormatChunk.Id[0].ToString().ToLower() != "f" ||
					Header.FormatChunk.Id[1].ToString().ToLower() != "m" ||
					Header.FormatChunk.Id[2].ToString().ToLower() != "t" ||
					Header.FormatChunk.Id[3].ToString().ToLower() != " ")
				{
					Wav.Position += Header.FormatChunk.Size + (Header.FormatChunk.Size & 1);
					for (int i = 0; i < 4; ++i)
					{
						Header.FormatChunk.Id[i] = (char)Wav.GetBits(8);
					}
					Header.FormatChunk.Size = (uint)Wav.GetBits(32); Order.Swap32(ref Header.FormatChunk.Size);
				}
				Header.Format.FormatTag = (ushort)Wav.GetBits(16); Order.Swap16(ref Header.Format.FormatTag);
				Header.Format.Channels = (ushort)Wav.GetBits(16); Order.Swap16(ref Header.Format.Channels);
				Header.Format.SamplesPerSec = (uint)Wav.GetBits(32); Order.Swap32(ref Header.Format.SamplesPerSec);
				Header.Format.AvgBytesPerSec = (uint)Wav.GetBits(32); Order.Swap32(ref Header.Format.AvgBytesPerSec);
				Header.Format.BlockAlign = (ushort)Wav.GetBits(16); Order.Swap16(ref Header.Format.BlockAlign);
				Header.Format.BitsPerSample = (ushort)Wav.GetBits(16); Order.Swap16(ref Header.Format.BitsPerSample);

				// Bytes beyond the 16 common fields form the format extension. They are kept only
				// when there are at least 6, because ChannelAssign reads Extra[4] and Extra[5].
				if (Header.FormatChunk.Size > 16)
				{
					Header.Extra = new byte[Header.FormatChunk.Size - 16];
					string blab = "";
					for (int i = 16; i < Header.FormatChunk.Size; ++i)
					{
						Header.Extra[i - 16] = (byte)Wav.GetBits(8);
						blab += Header.Extra[i - 16].ToString("X2") + " ";
					}
					if (Header.Extra.Length < 6)
					{
						Header.Extra = null;
					}
				}

				// skip all chunks up to the data chunk
				while (!Wav.Eof)
				{
					// Unlike the format search, the data id must match exactly in lower case.
					// Other chunks are skipped with the same odd-size padding rule.
					Header.DataChunk.Id = new char[4];
					for (int i = 0; i < 4; ++i)
					{
						Header.DataChunk.Id[i] = (char)Wav.GetBits(8);
					}
					Header.DataChunk.Size = (uint)Wav.GetBits(32); Order.Swap32(ref Header.DataChunk.Size);
					if (Header.DataChunk.Id[0] == 'd' && 
						Header.DataChunk.Id[1] == 'a' &&
						Header.DataChunk.Id[2] == 't' &&
						Header.DataChunk.Id[3] == 'a')
					{
						// reached data chunk
						break;
					}

					Wav.SkipBytes(Header.DataChunk.Size);
					if ((Header.DataChunk.Size & 1) != 0)
					{
						Wav.SkipBytes(1);
					}
				}

				// Reaching the end of input before a data chunk header is found throws, and
				// Process logs the exception.
				if (Wav.Eof)
				{
					throw new Exception("Invalid WAVE file!!");
				}

				// This is the byte position just after the data chunk header, where the PCM
				// samples begin.
				Header.DataOffset = (int)Wav.Position;

				return Header;
			}
			#endregion		
			#region الدالة الرئيسية
			/// <summary>
			/// Errors end the block loop but not the method: the closing record and Duration are
			/// still produced from the blocks already written. InFile is closed by the finally
			/// block, including on abort.
			/// </summary>
			public void Process(FileStream InFile, BinaryWriter OutWriter1, StreamWriter OutWriter2, Options Options, string SourceFileName)
			{
				BitStreamReader AudioFile = new BitStreamReader(InFile);
				ulong OutputPts = 0;
				long samples = 0;
				long framecount = 0;
				// Starts as the whole file length; once the header is read, it may shrink to the
				// end of the data chunk.
				long total_sample = InFile.Length;
				int NumberOfSamples = 1;
				int WantToRead = 1;

				try
				{
					#region Read header
					Header = ReadHeader(AudioFile);

					Header.GetPayloadSize(Options, ref audio_sequenceEwlResult);
					WantToRead = Header.GetReadSize(Options, ref audio_sequenceEwlResult);
					// samples holds a byte offset into the file, not a sample count, and it starts
					// at the first data byte.
					samples = Header.DataOffset;
					// The data chunk size is a 32-bit field, so it is trusted only when the bytes
					// after the data offset fit in a uint. Larger files are read to their physical
					// end instead.
					if (total_sample - Header.DataOffset <= uint.MaxValue)
					{
						total_sample = Header.DataChunk.Size + Header.DataOffset;
					}
					#endregion
					// Stops when fewer than two bytes remain. Each pass covers one block and the
					// last block is clipped: with 1000 data bytes and WantToRead 960, the blocks
					// are 960 and 40 bytes.
					while (samples + 1 < total_sample)
					{
						OutputPts = CalcPts(framecount++);
						NumberOfSamples = (int)Math.Min(WantToRead, total_sample - samples);
						FrameCount++;

						// Binary record type 16 holds two type bytes, the block length, the 64-bit
						// file offset, then the timestamp twice as a high byte plus low 32 bits,
						// and a trailing zero byte.
						if (OutWriter1 != null)
						{
							OutWriter1.Write((byte)16);
							OutWriter1.Write((byte)0);
							OutWriter1.Write((uint)NumberOfSamples);
							OutWriter1.Write(samples);
							OutWriter1.Write((byte)(OutputPts >> 32));
							OutWriter1.Write((uint)OutputPts);
							OutWriter1.Write((byte)(OutputPts >> 32));
							OutWriter1.Write((uint)OutputPts);
							OutWriter1.Write((byte)0);
						}
						if (OutWriter2 != null)
						{
							// Text form of the binary record, with the same values padded into
							// columns.
							OutWriter2.WriteLine(@"(16)" + NumberOfSamples.ToString().PadLeft(13) + @" " + samples.ToString().PadLeft(20) + @" " + OutputPts.ToString().PadLeft(13) + @",'" + OutputPts.ToString("D7") + @"'," + OutputPts.ToString().PadLeft(13) + @",'" + OutputPts.ToString("D7") + @"'");
						}

						samples = samples + WantToRead;
						if (progress != null)
						{
							// framecount has already been incremented, so the callback fires after
							// blocks 4096, 8192 and so on.
							if ((framecount & 0xfff) == 0)
							{
								bool abort;

								progress((int)(samples >> 20), out abort, audio_sequenceEwlResult);
								audio_sequenceEwlResult = new ErrorWarningList();
								if (abort)
								{
									return;
								}
							}
						}

						// Lets the Windows Forms message loop run so the interface stays
						// responsive on long files.
						Application.DoEvents();
					}
				}
				catch (UeofException e)
				{
					// An unexpected end of input is logged with the flag false and other
					// exceptions with true. Either way the loop stops and the closing steps below
					// still run.
					audio_sequenceEwlResult.Add(new ExceptionLogItem(false, e));
				}
				catch (Exception e)
				{
					audio_sequenceEwlResult.Add(new ExceptionLogItem(true, e));
				}
				finally
				{
					InFile.Close();
				}

				// The final callback, with value 0, delivers the entries logged since the last
				// in-loop report, including any exception.
				if (progress != null)
				{
					bool abort;

					progress(0, out abort, audio_sequenceEwlResult);
					audio_sequenceEwlResult = new ErrorWarningList();
					if (abort)
					{
						return;
					}
				}
				Application.DoEvents();

				// At the moment we calculate to the end of the last block, as tested for at Scenarist.
				OutputPts = CalcPts(framecount);
				// A short last block ends part way through a step, so its unused share is
				// subtracted: with WantToRead 960 and a last block of 480, (960 - 480) * 450 /
				// (960 * 1) = 225.
				if (NumberOfSamples != WantToRead)
				{
					OutputPts -= (ulong)((WantToRead - NumberOfSamples) * FrameDuration / (WantToRead * FrameDurationDivisor)); // Minus the excess for 5.1ch
				}
				// Timestamp units count at 90 kHz and a TimeSpan tick is 100 ns, so each unit is
				// 1000/9 ticks; 450 units give 50000 ticks, which is 5 ms.
				Duration = new TimeSpan((long)((OutputPts - 131070) * 1000) / 9); // 実再生時間

				// Closing record type 32 carries zeros for the length, offset and first timestamp,
				// and the end timestamp in the second slot.
				if (OutWriter1 != null)
				{
					OutWriter1.Write((byte)32);
					OutWriter1.Write((byte)0);
					OutWriter1.Write((uint)0);
					OutWriter1.Write((long)0);
					OutWriter1.Write((byte)0);
					OutWriter1.Write((uint)0);
					OutWriter1.Write((byte)(OutputPts >> 32));
					OutWriter1.Write((uint)OutputPts);
					OutWriter1.Write((byte)0);
				}
				if (OutWriter2 != null)
				{
					OutWriter2.WriteLine(@"(32)" + 0.ToString().PadLeft(13) + @" " + 0.ToString().PadLeft(20) + @" " + 0.ToString().PadLeft(13) + @",'" + 0.ToString("D7") + @"'," + OutputPts.ToString().PadLeft(13) + @",'" + OutputPts.ToString("D7") + @"'");
				}
			}
			#endregion

			#region WAV header
			public struct WAVHeader
			{
				public TRiff Riff;
				public TFormatChunk FormatChunk;
				public TFormatCommon Format;
				public byte[] Extra;
				public TFormatChunk DataChunk;
				public int DataOffset;

				/// <summary>
				/// Odd channel counts are rounded up to the next even number (3 becomes 4, 5
				/// becomes 6), and this is the count GetPayloadSize looks up.
				/// </summary>
				public byte NumberOfChannels
				{
					get
					{
						if (!IsOddChannelCount())
						{
							return (byte)Format.Channels;
						}
						return (byte)(Format.Channels + 1);
					}
				}

				public bool IsOddChannelCount()
				{
					return Format.Channels % 2 == 1;
				}

				/// <summary>
				/// Without a format extension, only mono (1) and stereo (3) have codes. With an
				/// extension, Extra[4] and Extra[5] form a little-endian 16-bit mask; the listed
				/// masks map to a code and all other masks map to 0.
				/// </summary>
				public byte ChannelAssign
				{
					get
					{
						if (Extra == null)
						{
							switch (Format.Channels)
							{
							case 1: return 1;
							case 2: return 3;
							default: return 0;
							}
						}

						int mask = Extra[4] | (Extra[5] << 8);
						switch (mask)
						{
						case 0x0003: return 3;
						case 0x0007: return 4;
						case 0x0103: return 5;
						case 0x000B: return 5;
						case 0x0107: return 6;
						case 0x0033: return 7;
						case 0x0037: return 8;
						case 0x003F: return 9;
						case 0x00F7: return 10;
						case 0x00FF: return 11;
						default: return 0;
						}
					}
				}

				/// <summary>
				/// Logs that the payload size is undetermined for these format values, then returns
				/// the fallback unchanged so callers can return it directly.
				/// </summary>
				private int PayloadSizeWarning(Options options, ref ErrorWarningList ewl, int value)
				{
					ewl.Add(new IndefiniteValueForFieldLogItem(
						options.WAVOptions.IndefiniteValueForField.audio_data_payload_size,
						"audio data payload size",
						value,
						1,
						new NameValue[]
						{
							new NameValue("sampling frequency", Format.SamplesPerSec),
							new NameValue("bits per sample", Format.BitsPerSample),
							new NameValue("number of channels", NumberOfChannels)
						}));
					return value;
				}

				/// <summary>
				/// Looks up the block size in bytes by rate, bit depth (20 and 24 share entries)
				/// and rounded channel count. Sizes grow linearly with channels: at 48 kHz 16-bit,
				/// 2 channels give 960 and 4 give 1920. Any combination not listed, including 8
				/// channels at 192 kHz, is logged and gets the largest size of its branch.
				/// </summary>
				public int GetPayloadSize(Options options, ref ErrorWarningList ewl)
				{
					switch (Format.SamplesPerSec)
					{
					case 48000:
						switch (Format.BitsPerSample)
						{
						case 16:
							switch (NumberOfChannels)
							{
							case 2: return 960;
							case 4: return 1920;
							case 6: return 2880;
							case 8: return 3840;
							default: return PayloadSizeWarning(options, ref ewl, 3840);
							}
						case 20:
						case 24:
							switch (NumberOfChannels)
							{
							case 2: return 1440;
							case 4: return 2880;
							case 6: return 4320;
							case 8: return 5760;
							default: return PayloadSizeWarning(options, ref ewl, 5760);
							}
						default:
							return PayloadSizeWarning(options, ref ewl, 5760);
						}
					case 96000:
						switch (Format.BitsPerSample)
						{
						case 16:
							switch (NumberOfChannels)
							{
							case 2: return 1920;
							case 4: return 3840;
							case 6: return 5760;
							case 8: return 7680;
							default: return PayloadSizeWarning(options, ref ewl, 7680);
							}
						case 20:
						case 24:
							switch (NumberOfChannels)
							{
							case 2: return 2880;
							case 4: return 5760;
							case 6: return 8640;
							case 8: return 11520;
							default: return PayloadSizeWarning(options, ref ewl, 11520);
							}
						default:
							return PayloadSizeWarning(options, ref ewl, 11520);
						}
					case 192000:
						switch (Format.BitsPerSample)
						{
						case 16:
							switch (NumberOfChannels)
							{
							case 2: return 3840;
							case 4: return 7680;
							case 6: return 11520;
							default: return PayloadSizeWarning(options, ref ewl, 11520);
							}
						case 20:
						case 24:
							switch (NumberOfChannels)
							{
							case 2: return 5760;
							case 4: return 11520;
							case 6: return 17280;
							default: return PayloadSizeWarning(options, ref ewl, 17280);
							}
						default:
							return PayloadSizeWarning(options, ref ewl, 17280);
						}
					default:
						return PayloadSizeWarning(options, ref ewl, 17280);
					}
				}

				/// <summary>
				/// Scales the even-count payload back to the real channel count. For 48 kHz 16-bit
				/// with 3 channels, the lookup uses 4 channels and gets 1920, then reads 1920 * 3 /
				/// 4 = 1440.
				/// </summary>
				public int GetReadSize(Options options, ref ErrorWarningList ewl)
				{
					int size = GetPayloadSize(options, ref ewl);
					if (IsOddChannelCount())
					{
						size = size * (NumberOfChannels - 1) / NumberOfChannels;
					}
					return size;
				}
			}

			/// <summary>
			/// Reverses byte order in place: Swap32 turns 0x11223344 into 0x44332211, and Swap16
			/// turns 0x1122 into 0x2211.
			/// </summary>
			private static class Order
			{
				public static void Swap32(ref uint value)
				{
					value = ((value << 24) & 0xFF000000u) | ((value << 8) & 0x00FF0000u) | ((value >> 8) & 0x0000FF00u) | ((value >> 24) & 0x000000FFu);
				}

				public static void Swap16(ref ushort value)
				{
					value = (ushort)(((value << 8) & 0xFF00) | ((value >> 8) & 0x00FF));
				}
			}

			/// <summary>
			/// Used for both the format and data chunk headers: a four-character id and the payload
			/// size, which excludes the 8 header bytes and any pad byte.
			/// </summary>
			public struct TFormatChunk
			{
				public char[] Id;
				public uint Size;
			}

			public struct TFormatCommon
			{
				public ushort FormatTag;
				public ushort Channels;
				public uint SamplesPerSec;
				public uint AvgBytesPerSec;
				public ushort BlockAlign;
				public ushort BitsPerSample;
			}

			public struct TRiff
			{
				public char[] RiffId;
				public uint RiffSize;
				public char[] WaveId;
			}
			#endregion
		}
	}
}
