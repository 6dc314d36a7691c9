/*
 * Splits an HEVC Annex B byte stream into groups of pictures and gives each picture timing values.
 * GOPsMaker.ReadGop drives the work: it calls ReadNalUnits repeatedly, which uses
 * ReadNextAccessUnit to gather one access unit's bytes into a shared, growable buffer and then
 * cuts those bytes into nal_unit objects with file offsets. Units are gathered until the next unit
 * that carries an SPS. That unit is held in pendingUnit and opens the next group on the following
 * call. ParseFrame turns each unit into a frame_info, and ReadGop then assigns field-based pts,
 * following-frame counts, time_offset and dts. The buffer, bufferLength, fieldCounter and
 * startCodeOffset carry over between calls, so one instance must read the stream in order.
 */
using System.IO;
using Muxer.Utils;
using System.Windows.Forms;
using System;
using System.Collections.Generic;
namespace Muxer.Mom
{
	public partial class Hevc : MediaFile
	{
		/// <summary>
		/// Record of one frame: slice and sub-group type bytes, byte size and offset, presentation
		/// and decoding times, and flags for an SPS and a closed group.
		/// </summary>
		private struct MOMTxtItem
		{
			public bool has_sps;
			public byte slice_type;
			public byte sub_gop_type;
			public long size;
			public long offset;
			public ulong pts;
			public ulong dts;
			public bool closed_gop;
		}
		private partial class video_sequence
		{
			private partial class frame_info
			{
				/// <summary>
				/// Returns the picture's duration in fields from its HEVC picture-timing
				/// pic_struct. Values 1 and 2 are a single field, 0, 3 and 4 are two fields, 5 and
				/// 6 are three, 7 (frame doubling) is four and 8 (frame tripling) is six. Any other
				/// value counts as two. ReadGop adds the result to fieldCounter, so it sets the pts
				/// step to the next picture.
				/// </summary>
				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				[System.Runtime.CompilerServices.SpecialName]
				public byte GetFieldCount()
				{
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
						case 8:
							return 6;
						default:
							return 2;
					}
				}

				/// <summary>
				/// Packs picture type and field structure into one byte. Frames give pic_type + 1,
				/// which is 1 to 3. Single fields give pic_type * 2 + pic_struct + 3, so type 0
				/// gives 4 (top) or 5 (bottom) and type 2 gives 8 or 9, keeping field codes apart
				/// from frame codes.
				/// </summary>
				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				[System.Runtime.CompilerServices.SpecialName]
				public byte GetPictureCode()
				{
					if (pic_struct == 1 || pic_struct == 2) return (byte)(aud.pic_type * 2 + pic_struct + 3);
					else return (byte)(aud.pic_type + 1);
				}

				/// <summary>
				/// Returns a default TimeWithFrames without reading any of the frame's fields.
				/// </summary>
				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				[System.Runtime.CompilerServices.SpecialName]
				public TimeWithFrames GetTime()
				{
					return new TimeWithFrames();
				}
			}

			private class GOPsMaker
			{
				private int bufferCapacity;
				private byte[] buffer;
				private int bufferLength;
				/// <summary>
				/// Base for pts; on a group's first frame it absorbs the fields counted before the
				/// counter was reset.
				/// </summary>
				private long timeOffset;
				/// <summary>
				/// Fields counted since the last reset, in the same units as pts; ParseFrame zeroes
				/// it for units that carry an SPS.
				/// </summary>
				private int fieldCounter;
				/// <summary>
				/// Number of bytes seeded ahead of the stream's first unit (0, 1 or 7), recorded
				/// once so NAL offsets map back to file positions.
				/// </summary>
				private int startCodeOffset;
				private BufferedStream input;
				private video_sequence sequence;
				/// <summary>
				/// SPS-bearing unit that ended the last group; the next call adds it as the first
				/// unit of the new group.
				/// </summary>
				private FrameNals pendingUnit;
				private List<FrameNals> units;
				private vui_parameters vui;
				private int spsCount;
				private int intraCount;
				/// <summary>
				/// Set when the SPS unit that ends the stream was held back, so ReadGop reports
				/// more one extra time and that unit still gets read.
				/// </summary>
				private bool trailingGop;
				private bool trailingGopReported;

				/// <summary>
				/// Appends bytes to buffer one at a time until the next access unit starts, and
				/// sets length to the byte count before that boundary. It returns false only when
				/// the stream runs out. A boundary is a four-byte start code followed by 0x46 or
				/// 0x40, whose NAL types (byte &gt;&gt; 1) are 35 and 32, the delimiter and the VPS
				/// handled in ParseFrame. On return, the five boundary bytes stay counted at the
				/// end of the buffer.
				/// </summary>
				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				private bool ReadNextAccessUnit(BufferedStream source, out long start, out long length, out int prefixLength)
				{
					prefixLength = 0;
					// On the first read only, the start is normalized. A three-byte start code
					// before a delimiter gets one leading zero. A stream that opens with a VPS
					// gets a seven-byte delimiter (00 00 00 01 46 01 10) seeded ahead of it. The
					// stream is then rewound to 0, so real file bytes follow the seed.
					if (source.Position == 0 && source.Length > 7)
					{
						byte[] header = new byte[6];
						header[0] = (byte)source.ReadByte();
						header[1] = (byte)source.ReadByte();
						header[2] = (byte)source.ReadByte();
						header[3] = (byte)source.ReadByte();
						header[4] = (byte)source.ReadByte();
						bool prefixFound = false;
						if (header[0] == 0 && header[1] == 0 && header[2] == 1 && header[3] == 70)
						{
							buffer[0] = 0;
							bufferLength = 1;
							prefixFound = true;
							source.Seek(0, SeekOrigin.Begin);
							prefixLength = 1;
						}
						if (header[0] == 0 && header[1] == 0 && header[2] == 0 && header[3] == 1 && header[4] == 64)
						{
							buffer[0] = 0;
							buffer[1] = 0;
							buffer[2] = 0;
							buffer[3] = 1;
							buffer[4] = 70;
							buffer[5] = 1;
							buffer[6] = 16;
							bufferLength = 7;
							prefixFound = true;
							source.Seek(0, SeekOrigin.Begin);
							prefixLength = 7;
						}
						if (!prefixFound) source.Seek(0, SeekOrigin.Begin);
					}
					long origin;
					long position = source.Position;
					long size;
					start = source.Position;
					// After the first call, the previous boundary's five bytes were already
					// consumed from the stream, so this unit starts five bytes earlier.
					if (source.Position != 0)
						start = start - 5;
					long streamLength = source.Length;
					// origin is the stream position that matches buffer index 0, so Position -
					// origin - 5 counts the bytes up to a boundary just found.
					origin = position - bufferLength;
					while (position < streamLength)
					{
						// Grows the buffer by 102400 bytes whenever it is full, so a unit of any
						// size fits.
						if (bufferLength == bufferCapacity)
						{
							bufferCapacity = bufferCapacity + 102400;
							Array.Resize(ref buffer, bufferCapacity);
						}
						buffer[bufferLength] = (byte)source.ReadByte();
						position++;

						if (bufferLength > 4 && buffer[bufferLength - 4] == 0
								&& buffer[bufferLength - 3] == 0
								&& buffer[bufferLength - 2] == 0
								&& buffer[bufferLength - 1] == 1
								&& buffer[bufferLength] == 0x46)
						{
							size = source.Position - origin - 5;
							length = size;
							bufferLength++;
							return true;
						}
						// The bufferLength > 11 test keeps the stream's own first VPS from ending
						// the seeded unit: after the seven seeded bytes, that VPS header byte
						// lands at index 11.
						if (bufferLength > 11 && buffer[bufferLength - 4] == 0
								&& buffer[bufferLength - 3] == 0
								&& buffer[bufferLength - 2] == 0
								&& buffer[bufferLength - 1] == 1
								&& buffer[bufferLength] == 0x40)
						{
							size = source.Position - origin - 5;
							length = size;
							bufferLength++;
							return true;
						}
						// Only for units over 100000 bytes with no delimiter: a NAL whose slice
						// check passes and whose value from TimingLocation is 0 ends the unit, so huge
						// streams without delimiters still split.
						if (bufferLength > 100000 && buffer[bufferLength - 5] == 0
								&& buffer[bufferLength - 4] == 0
								&& buffer[bufferLength - 3] == 1
								&& buffer[bufferLength - 1] == 1)
						{
							byte[] nalHeader = new byte[6];
							Array.Copy(buffer, bufferLength - 5, nalHeader, 0, 6);
							nal_unit nal = new nal_unit(nalHeader);
							if (nal.VcL() && nal.FirstVcLNalUnitOfPicture && nal.TimingLocation(nal.SkipHeader()) == 0)
							{
								size = source.Position - origin - 6;
								length = size;
								// Moves the stream back to the first zero of the three-byte start
								// code, six bytes before the current position. It goes back one
								// byte further when a zero precedes it, as in a four-byte start
								// code. The next call then reads the start code again.
								source.Position = source.Position - 6;
								source.Position--;

								if (source.ReadByte() == 0) source.Position--;

								bufferLength++;
								// When the buffer does not already hold the seeded delimiter
								// bytes, two bytes (1, 16) are inserted after the five start-code
								// bytes; length + 7 is the size needed for the shifted copy.
								if (buffer[5] != 1)
								{
									if (buffer.Length < length + 7)
										Array.Resize(ref buffer, (int)length + 7);
									bufferLength = bufferLength + 2;
									Array.Copy(buffer, 5, buffer, 7, length);
									buffer[5] = 1;
									buffer[6] = 16;
								}

								nal = null;

								return true;
							}
							nal = null;
						}
						bufferLength++;
					}
					size = source.Position - origin;
					length = size;
					return false;
				}

				/// <summary>
				/// Reads one access unit and cuts the buffer at each 00 00 01 from index 5 onward,
				/// so the unit's own leading start code never causes a cut. Each nal_unit keeps its
				/// start code at the front. A zero just before 00 00 01 is given to the following
				/// NAL.
				/// </summary>
				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				private bool ReadNalUnits(BufferedStream source, out List<nal_unit> nals, out long start, out long length)
				{
					long startPosition = source.Position;
					int prefixLength = 0;
					bool more = ReadNextAccessUnit(source, out start, out length, out prefixLength);
					// Set only on the first call, from the prefix seeded then.
					if (startCodeOffset == -1)
						startCodeOffset = prefixLength;
					nals = new List<nal_unit>();
					int nalStart = 0;
					int nalEnd = 0;
					int nalLength = 0;
					byte[] nalData;
					for (int index = 5; index < bufferLength - 3; index++)
					{
						if (buffer[index] == 0
								&& buffer[index + 1] == 0
								&& buffer[index + 2] == 1)
						{
							if (buffer[index - 1] == 0)
								nalEnd = index - 1;
							else
								nalEnd = index;
							nalLength = nalEnd - nalStart;
							nalData = new byte[nalLength];
							Array.Copy(buffer, nalStart, nalData, 0, nalLength);
							nals.Add(new nal_unit(nalData));
							// Subtracting startCodeOffset removes the seeded bytes. With the
							// seven-byte seed, the VPS starts at buffer index 7 on the first call,
							// giving offset 0 + 7 - 7 = 0. Math.Max keeps offsets from going
							// negative.
							nals[nals.Count - 1].n0 = Math.Max(0, startPosition + nalStart - startCodeOffset);
							nalStart = nalEnd;
						}
					}
					// At end of stream no boundary follows the last NAL, so the rest of the buffer
					// becomes the final NAL.
					if (!more && nalStart < bufferLength)
					{
						nalLength = bufferLength - nalStart;
						nalData = new byte[nalLength];
						Array.Copy(buffer, nalStart, nalData, 0, nalLength);
						nals.Add(new nal_unit(nalData));
						nals[nals.Count - 1].n0 = Math.Max(0, startPosition + nalStart - 2);
					}
					// Setting the length to 5 reuses buffer[0..4] as the next unit's first bytes.
					// After first-read normalization these are 00 00 00 01 0x46, the same bytes a
					// delimiter boundary has.
					if (more)
						bufferLength = 5;
					return more;
				}

				/// <summary>
				/// Builds a frame_info from one unit's NALs by type. Any sps and pps passed from
				/// the group's first frame take priority. Otherwise the unit's own parameter sets
				/// apply, and for slices sequence.activeSps and activePps are the fallback. When
				/// resetCounter is true, an SEI or slice NAL sets counter to 0, restarting the
				/// field count used for pts.
				/// </summary>
				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				private frame_info ParseFrame(List<nal_unit> nals, vui_parameters vuiParameters, seq_parameter_set_rbsp sps, pic_parameter_set_rbsp pps, ref int counter, bool resetCounter)
				{
					frame_info frame = new frame_info();
					if (sps != null) frame.sps = sps;
					if (pps != null) frame.pps = pps;
					using (List<nal_unit>.Enumerator enumerator = nals.GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							nal_unit nal = enumerator.Current;
							byte nalType = nal.nal_unit_type;
							switch (nalType)
							{
								// Type 39 is a prefix SEI. It is decoded with the passed VUI, or
								// with the frame SPS's VUI when none is passed.
								case 39:
									if (frame.seis == null) frame.seis = new List<sei_rbsp>();
									frame.seis.Add(new sei_rbsp(nal, vuiParameters == null ? frame.sps.vui : vuiParameters));
									if (resetCounter)
										if (counter != 0) counter = 0;
									break;
								// For the parameter sets and the delimiter, only the first NAL of
								// each type in the unit is parsed; later ones only set the
								// has-flags.
								case 32:
									if (frame.vps == null) frame.vps = new video_parameter_set_rbsp(nal);
									frame.hasVps = true;
									break;
								case 33:
									if (frame.sps == null) frame.sps = new seq_parameter_set_rbsp(nal);
									frame.hasSps = true;
									break;
								case 34:
									if (frame.pps == null) frame.pps = new pic_parameter_set_rbsp(nal);
									break;
								case 35:
									if (frame.aud == null) frame.aud = new access_unit_delimiter_rbsp(nal);
									break;
								case 62:
									// Dolby Vision RPU
									frame.dovi_rpu = nal.rbsp_byte.buffer;
									break;
								default:
									{
										switch (nalType)
										{
											// Slice NAL types 0 to 9 and 16 to 21.
											case 0:
											case 1:
											case 2:
											case 3:
											case 4:
											case 5:
											case 6:
											case 7:
											case 8:
											case 9:
											case 0x10:
											case 0x11:
											case 0x12:
											case 0x13:
											case 0x14:
											case 0x15:
												{
													if (resetCounter)
														if (counter != 0) counter = 0;
													// Only the first slice of a unit is parsed: after
													// it, lastVclUnit and aud are both set, so later
													// slices skip this block.
													if (frame.aud == null || frame.lastVclUnit == null)
													{
														if (frame.sps == null) frame.sps = sequence.activeSps;
														if (frame.pps == null) frame.pps = sequence.activePps;
														slice_header header = new slice_header(nal, frame.sps, frame.pps, sequence);
														if (frame.lastVclUnit == null) frame.lastVclUnit = header;
														// An intra random access picture starts a group: an IDR or BLA one
														// closes it, a CRA one leaves it open.
														frame.key_frame = nalType >= 16 && nalType <= 21;
														frame.closed_gop = nalType >= 16 && nalType <= 20;
														frame.open_gop = nalType == 21;
														frame.aud_missing = frame.aud == null;
														if (frame.aud == null) frame.aud = header.CreateAccessUnitDelimiter();
														nal.slice_header_parsed = true;
														// A delimiter is derived from the slice header. If
														// its pic_type differs from the stream's, the
														// derived one replaces it and pic_type_not_same
														// records the change.
														access_unit_delimiter_rbsp delimiter = header.CreateAccessUnitDelimiter();
														if (frame.aud.pic_type != delimiter.pic_type)
														{
															frame.aud = delimiter;
															frame.pic_type_not_same = true;
														}
													}
													break;
												}
										}
										break;
									}
							}
						}
					}
					return frame;
				}

				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				public GOPsMaker(BufferedStream source, video_sequence owner)
				{
					bufferCapacity = 1048576;
					buffer = new byte[1048576];
					startCodeOffset = -1;
					input = source;
					sequence = owner;
				}

				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				private bool ContainsSps(FrameNals unit)
				{
					foreach (nal_unit nal in unit.Nals)
					{
						if (nal.nal_unit_type == 33)
							return true;
					}
					return false;
				}
				/// <summary>
				/// One access unit, or one picture split out of it, with its NALs, file offset,
				/// length and group bookkeeping. FollowingFrames is the count of non-anchor units
				/// after an anchor, or -1 for a non-anchor.
				/// </summary>
				private class FrameNals
				{
					public List<nal_unit> Nals;
					public long Offset;
					public long Length;
					public bool HasSps;
					public byte PictureType;
					public int FollowingFrames;
					public bool IsStreamEnd;
					[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
					public long GetSize(int count)
					{
						long size = 0;
						for (int index = 0; index < count; index++)
							size = size + Nals[index].rbsp_byte.buffer.Length;
						return size;
					}

					[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
					public int GetSliceType()
					{
						int sliceType = -1;
						for (int index = 0; index < Math.Min(Nals.Count, 7); index++)
						{
							if (Nals[index].VcL() && Nals[index].FirstVcLNalUnitOfPicture)
							{
								sliceType = Nals[index].TimingLocation(Nals[index].SkipHeader());
								break;
							}
						}
						return sliceType;
					}
				}

				/// <summary>
				/// Returns the frames of the next group, or null when OnProgress aborts or a
				/// LastGOPDefective or UeofException is thrown. The more flag tells whether another
				/// call can yield a group. A group runs from the held SPS unit up to, but not
				/// including, the next SPS unit.
				/// </summary>
				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				public frame_info[] ReadGop(out bool more)
				{
					units = new List<FrameNals>();
					more = false;
					List<frame_info> frames = new List<frame_info>();

					if (pendingUnit != null)
						units.Add(pendingUnit);

					bool splitFound = false;
					bool singleGop = false;
					int progressStep = 0;
					frame_info frame = null;
					try
					{
						do
						{
							FrameNals unit = new FrameNals();

							more = ReadNalUnits(input, out unit.Nals, out unit.Offset, out unit.Length);
							// The top three bits of the delimiter's first payload byte are
							// pic_type, and 0 counts the unit as intra.
							if (unit.Nals[0].nal_unit_type == 35 && unit.Nals[0].rbsp_byte.buffer.Length > 0)
								unit.PictureType = (byte)(unit.Nals[0].rbsp_byte.buffer[0] >> 5);

							unit.HasSps = ContainsSps(unit);

							if (unit.HasSps)
								spsCount++;
							if (unit.PictureType == 0)
								intraCount++;
							// Types 36 and 37 are end of sequence and end of bitstream.
							unit.IsStreamEnd = (unit.Nals[unit.Nals.Count - 1].nal_unit_type == 36 || unit.Nals[unit.Nals.Count - 1].nal_unit_type == 37);
							// An SPS unit met while another is held ends this group and is left
							// out. On the first call nothing is held, so the first SPS unit is
							// added and then held as well.
							if (pendingUnit == null || !unit.HasSps)
								units.Add(unit);
							else if (unit.IsStreamEnd && unit.HasSps && unit.PictureType == 0 && !more && !trailingGop)
								trailingGop = true;
							bool firstSlice = true;
							for (int index = 0; index < unit.Nals.Count; index++)
							{
								// A second, unparsed, picture-starting slice inside one unit means
								// two pictures share it. The NALs from that point become a new
								// unit, and the previous unit's Length is cut to end at the new
								// unit's offset.
								if (unit.Nals[index].VcL() && !unit.Nals[index].slice_header_parsed && !firstSlice && unit.Nals[index].FirstVcLNalUnitOfPicture)
								{
									FrameNals splitUnit = new FrameNals();
									splitUnit.Nals = unit.Nals.GetRange(index, unit.Nals.Count - index);
									splitUnit.PictureType = (byte)unit.Nals[index].TimingLocation(unit.Nals[index].SkipHeader());
									splitUnit.Offset = unit.Nals[index].n0;
									units[units.Count - 1].Length = splitUnit.Offset - Math.Max(0, units[units.Count - 1].Offset);
									units.Add(splitUnit);
									splitFound = true;
								}
								if (unit.Nals[index].VcL() && !unit.Nals[index].slice_header_parsed && unit.Nals[index].FirstVcLNalUnitOfPicture)
									firstSlice = false;
								// A split unit gets no Length when created, so the last one is
								// given the distance from its offset to the current stream
								// position.
								if (index == unit.Nals.Count - 1 && units[units.Count - 1].Length == 0 && index > 1)
									units[units.Count - 1].Length = input.Position - units[units.Count - 1].Offset;
							}
							// Every 200 units the callback gets the position in MiB (>> 20). An
							// abort returns null at once; otherwise Application.DoEvents lets
							// Windows Forms process pending messages.
							if (units.Count / 200 > progressStep)
								if (sequence.OnProgress != null)
								{
									progressStep = units.Count / 200;
									{
										bool abort;
										ErrorWarningList warnings = new ErrorWarningList();
										sequence.OnProgress((int)(input.Position >> 20), out abort, warnings);
										if (abort)
											return null;
										Application.DoEvents();
									}
								}

							// Past 1,200,000 units, the current unit is marked as an SPS unit at
							// stream end, which forces the group to close below.
							if (units.Count > 1200000)
							{
								unit.HasSps = true;
								unit.IsStreamEnd = true;
							}

							if (unit.HasSps || !more)
							{
								if (pendingUnit == null)
								{
									if (unit.IsStreamEnd) break;
									pendingUnit = unit;
								}
								else
								{
									pendingUnit = unit;
									break;
								}
							}
						} while (more);
						// At end of input, with exactly one SPS seen and more than one intra unit,
						// every frame is marked single_gop.
						if (input.Position == input.Length && spsCount == 1 && units.Count > 0 && intraCount > 1)
							singleGop = true;
						int anchor = 0;
						int count = 0;
						// Values below 2, including -1, make a unit an anchor, and unit 0 always
						// starts as one. For slice types I B B P B, unit 0 gets 2, unit 3 gets 1
						// and the rest get -1.
						for (int index = 1; index < units.Count; index++)
						{
							if (units[index].GetSliceType() < 2)
							{
								units[anchor].FollowingFrames = count;
								anchor = index;
								count = 0;
							}
							else
							{
								units[index].FollowingFrames = -1;
								count++;
							}
						}
						units[anchor].FollowingFrames = count;
						anchor = 0;
						double duration = 0;
						for (int index = 0; index < units.Count; index++)
						{
							FrameNals unit = units[index];
							seq_parameter_set_rbsp sps = null;
							pic_parameter_set_rbsp pps = null;
							// Parameter sets from the group's first frame are passed to later
							// frames, and vui persists across calls once found.
							if (frames.Count > 0)
							{
								if (frames[0].sps != null)
								{
									sps = frames[0].sps;
									if (frames[0].sps.vui != null)
										vui = frames[0].sps.vui;
								}
								if (frames[0].pps != null)
									pps = frames[0].pps;
							}
							// pts is in fields. If the last group ended at 48 fields, its first
							// SPS frame gets pts = timeOffset + 48, timeOffset grows by 48, and
							// the reset counter then yields pts = timeOffset + 2 for the next
							// frame.
							int counterBefore = fieldCounter;
							frame = ParseFrame(unit.Nals, vui, sps, pps, ref fieldCounter, unit.HasSps);
							frame.size = unit.Length;
							frame.offset = unit.Offset;
							frame.stream_end = unit.IsStreamEnd;
							frame.split_found = splitFound;
							frame.single_gop = singleGop;
							byte fieldCount = 2;

							fieldCount = frame.GetFieldCount();

							fieldCounter = fieldCounter + fieldCount;
							frame.pts = timeOffset + counterBefore;
							frame.following_frames = unit.FollowingFrames;
							if (index == 0)
								timeOffset = timeOffset + counterBefore;
							frames.Add(frame);
							// Frames with pic_type below 2 are anchors. Each anchor gets the
							// summed duration of the frames after it, with 0.5 per single field
							// and 1 otherwise; other frames get -1.
							if (frame.aud.pic_type < 2)
							{
								frames[anchor].time_offset = duration;
								anchor = index;
								duration = 0;
							}
							else
							{
								frame.time_offset = -1;
								duration = duration + ((frame.pic_struct == 1 || frame.pic_struct == 2) ? 0.5 : 1.0);
							}
						}
						frames[anchor].time_offset = duration;
						frame_info[] result = frames.ToArray();
						// In the pairs (0,1), (2,3) and so on, when both are single fields and
						// only the second has followers, the followers are shared: 0 and 5 become
						// 2 and 3.
						for (int pair = 0; pair < result.Length / 2; pair++)
						{
							if (result[pair * 2].pic_struct == 1 || result[pair * 2].pic_struct == 2)
								if (result[pair * 2 + 1].pic_struct == 1 || result[pair * 2 + 1].pic_struct == 2)
									if (result[pair * 2].following_frames == 0 && result[pair * 2 + 1].following_frames > 0)
									{
										result[pair * 2].following_frames = result[pair * 2 + 1].following_frames / 2;
										result[pair * 2 + 1].following_frames = result[pair * 2 + 1].following_frames - result[pair * 2].following_frames;
									}
						}
						for (int index = 0; index < result.Length; index++)
							result[index].dts = result[index].pts + (result[index].following_frames * ((result[index].pic_struct >= 7 && result[index].following_frames != -1) ? 3 : 1) + 1) * 2;
						bool pending = false;
						// For two frames in a row with a delimiter value of 2 or more, the display
						// times are swapped when GetPTS (the picture order count) of the first is
						// larger, and the first frame's flag records the reorder.
						for (int index = 0; index < result.Length; index++)
						{
							if (result[index].aud.pic_type != 0 && result[index].aud.pic_type != 1)
							{
								if (pending)
								{
									if (result[index - 1].GetPTS() > result[index].GetPTS())
									{
										long temp = result[index - 1].dts;
										result[index - 1].dts = result[index].dts;
										result[index].dts = temp;
										result[0].dts_swapped = true;
									}
									pending = false;
								}
								else
									pending = true;
							}
							else
								pending = false;
						}
						if (trailingGop && !trailingGopReported)
						{
							more = true;
							trailingGopReported = true;
						}
						return result;
					}
					catch (LastGOPDefective) { }
					catch (UeofException) { }
					more = false;

					return null;
				}
			}
			/// <summary>
			/// Holds Start and Last values and a Level that starts at 1.
			/// </summary>
			private class BPyrDetection
			{
				public long Start;
				public long Last;
				public long Level;

				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				public BPyrDetection()
				{
					Level = 1;
				}
			}
		/// <summary>
		/// ReadGop passes the input position in MiB as value, and a true abort makes it return
		/// null.
		/// </summary>
		public delegate void OnProgressDelegate(int value, out bool abort, ErrorWarningList ewl);
	}
	}
}
