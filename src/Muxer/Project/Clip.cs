/*
 * Holds the stream items for one transport-stream file (a primary video plus arrays of audio,
 * secondary video and audio, and graphics items) and muxes them through a Transport_stream_writer.
 * Mux wires the clip's callbacks into a new writer, can seed it with buffers kept by previously
 * muxed clips, runs the mux, then stores the writer's buffers, converters and end arrival time on
 * the clip, where a later clip's Mux reads them through its prevClip list. After muxing it works
 * out an arrival-time delta for each previous clip, writes it into that clip's Clpi, and re-muxes
 * when the delta fails its checks. Writer progress reaches the caller through OnProgress, and an
 * abort answer makes later Mux calls return early.
 */
using Muxer.TransportStream;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.ComponentModel;
using Muxer.ObjectEditorAttributes;
namespace Muxer.Project
{
	/// <summary>
	/// The PropertyOrder values on the properties below, spaced by ten, are the ordering keys given
	/// to the PropertySorter converter named here.
	/// </summary>
	[TypeConverter(typeof(PropertySorter))]
	public class Clip : Muxer.ObjectEditorAttributes.FilterablePropertyBase
	{
		public delegate void OnAbortDelegate(out bool abort);
		
		/// <summary>
		/// Delegate fields carry XmlIgnore so XmlSerializer skips them; only data members are saved
		/// with the project.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public Muxer.Project.Clip.OnAbortDelegate abortDelegate;
		
		[System.Xml.Serialization.XmlIgnore]
		public Muxer.Events.OnBufferUnderflow OnBufferUnderflow;
		
		[System.Xml.Serialization.XmlIgnore]
		public Muxer.Events.OnUnrecognizedStream OnUnrecognizedStream;
		
		/// <summary>
		/// Passed unchanged to each new writer in Mux.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public Muxer.Events.OnWriteTSPack OnWriteTSPack;
		
		/// <summary>
		/// Also printed in the log message when a repeated ATS delta aborts a re-mux.
		/// </summary>
		private uint m_file_index;
		
		/// <summary>
		/// The Description attributes give the text that EnumTypeConverter, set on
		/// copy_permision_indicator, can show.
		/// </summary>
		public enum Copy_permision_indicator
		{
			[Description("0")]
			cpi0 = 0,
			[Description("3")]
			cpi3 = 3,
		}
		
		private Muxer.Project.Clip.Copy_permision_indicator m_copy_permision_indicator;
		
		private uint m_first_arrival_time_stamp = 68446440u;
		
		private long m_start_pts = 54000000L;
		
		/// <summary>
		/// The item arrays start empty rather than null so IsEmpty and GetSizeM2TS can read Length
		/// directly.
		/// </summary>
		private VideoClipItem m_primary_video = new VideoClipItem();
		
		private AudioClipItem[] m_primary_audio = new AudioClipItem[0];
		
		private SecondaryVideoClipItem[] m_secondary_video = new SecondaryVideoClipItem[0];
		
		private SecondaryAudioClipItem[] m_secondary_audio = new SecondaryAudioClipItem[0];
		
		private PresentationGraphicsClipItem[] m_presentation_graphics = new PresentationGraphicsClipItem[0];
		
		private InteractiveGraphicsClipItem[] m_interactive_graphics = new InteractiveGraphicsClipItem[0];
		
		/// <summary>
		/// True while Mux runs; Mux clears it on both its early return and its normal end.
		/// </summary>
		public bool InProcess;
		
		/// <summary>
		/// Set by Mux even when it skips an empty or aborted clip; Mux reads it on main-eye clips
		/// before trusting their end time.
		/// </summary>
		public bool IsMuxed;
		
		public delegate void OnProgressDelegate(float value, out bool abort);
		
		[System.Xml.Serialization.XmlIgnore]
		public Muxer.Project.Clip.OnProgressDelegate progress;
		
		public bool AllowMuxInThread = true;
		
		/// <summary>
		/// Latched from the last progress answer; once true, Mux returns at its start and skips the
		/// delta checks after muxing.
		/// </summary>
		private bool m_progressAborted;
		
		/// <summary>
		/// Taken from the writer's GetProgressMax in each Mux, before the writer starts reporting.
		/// </summary>
		private int m_progMax;
		
		/// <summary>
		/// A new writer is made on each Mux call, including each re-mux.
		/// </summary>
		private Transport_stream_writer transport_stream_writer;
		
		public string ip = "";
		
		public string hid = "";
		
		/// <summary>
		/// Gives -1 when PrevClipBDID is empty, else its smallest entry, so {5, 2, 9} gives 2.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public int MinPrevClipBDID
		{
			get
			{
				if (PrevClipBDID.Count == 0)
				{
					return -1;
				}
				int result = PrevClipBDID.Min();
				return result;
			}
		}
		
		public System.Collections.Generic.List<int> MainEyePrevClipID = new System.Collections.Generic.List<int>();
		
		public bool IsInterleaved;

		public long SeamlessDurationPTS;
		
		public bool IsSeamless;

		public System.Collections.Generic.List<int> PrevClipBDID = new System.Collections.Generic.List<int>();
		
		/// <summary>
		/// Passed to MuxOneTransportStream.
		/// </summary>
		public bool IsSSIFClip = false;

		/// <summary>
		/// Filled from the writer after each mux; a null value means this clip has not muxed yet,
		/// and a later clip then skips carrying its buffers over.
		/// </summary>
		private Muxer.Buffers.StreamBuffer[] m_buffers;

		private MediaStreamToSourcePacketsConverter[] m_converters;
		
		/// <summary>
		/// The writer's arrival time just before MuxOneTransportStream runs, taken after any
		/// carried-over buffers are set; used as this clip's start in the delta checks.
		/// </summary>
		private ArrivalTimeStamp m_delayImpactTS;
		
		/// <summary>
		/// The writer's arrival time after this clip's mux; later clips read it as the previous
		/// clip's end.
		/// </summary>
		private ArrivalTimeStamp prevClipStreamEndTS;
		
		/// <summary>
		/// Written on previous clips by the following clip's Mux, which then takes the largest
		/// value over its whole prevClip list.
		/// </summary>
		private long validPrevclipDelta = 0L;
		
		private long m_mainShift = 0L;
		
		private int[] _mvcOffsetSequences;
		
		/// <summary>
		/// Write-only; a non-null value makes Mux hook OnStreamRead onto the writer, and an entry
		/// of 255 leaves its byte unchanged.
		/// </summary>
		public int[] MVCOffsetSequences
		{
			set
			{
				_mvcOffsetSequences = value;
			}
		}
		
		[Muxer.ObjectEditorAttributes.PropertyOrder(0)]
		public uint file_index
		{
			get
			{
				return m_file_index;
			}
			set
			{
				m_file_index = value;
			}
		}
		
		[Muxer.ObjectEditorAttributes.PropertyOrder(10), TypeConverter(typeof(Muxer.ObjectEditorAttributes.EnumTypeConverter))]
		public Muxer.Project.Clip.Copy_permision_indicator copy_permision_indicator
		{
			get
			{
				return m_copy_permision_indicator;
			}
			set
			{
				m_copy_permision_indicator = value;
			}
		}
		
		[Muxer.ObjectEditorAttributes.PropertyOrder(20)]
		public uint first_arrival_time_stamp
		{
			get
			{
				return m_first_arrival_time_stamp;
			}
			set
			{
				m_first_arrival_time_stamp = value;
			}
		}
		
		[Muxer.ObjectEditorAttributes.PropertyOrder(30)]
		public long start_pts
		{
			get
			{
				return m_start_pts;
			}
			set
			{
				m_start_pts = value;
			}
		}
		
		[Muxer.ObjectEditorAttributes.PropertyOrder(40)]
		public VideoClipItem primary_video
		{
			get
			{
				return m_primary_video;
			}
			set
			{
				m_primary_video = value;
			}
		}
		
		[Muxer.ObjectEditorAttributes.PropertyOrder(50), global::System.ComponentModel.TypeConverter(typeof(ArrayTypeConverter))]
		public AudioClipItem[] primary_audio
		{
			get
			{
				return m_primary_audio;
			}
			set
			{
				m_primary_audio = value;
			}
		}
		
		[Muxer.ObjectEditorAttributes.PropertyOrder(60), global::System.ComponentModel.TypeConverter(typeof(ArrayTypeConverter))]
		public SecondaryVideoClipItem[] secondary_video
		{
			get
			{
				return m_secondary_video;
			}
			set
			{
				m_secondary_video = value;
			}
		}
		
		[Muxer.ObjectEditorAttributes.PropertyOrder(70), global::System.ComponentModel.TypeConverter(typeof(ArrayTypeConverter))]
		public SecondaryAudioClipItem[] secondary_audio
		{
			get
			{
				return m_secondary_audio;
			}
			set
			{
				m_secondary_audio = value;
			}
		}
		
		[Muxer.ObjectEditorAttributes.PropertyOrder(80), global::System.ComponentModel.TypeConverter(typeof(ArrayTypeConverter))]
		public PresentationGraphicsClipItem[] presentation_graphics
		{
			get
			{
				return m_presentation_graphics;
			}
			set
			{
				m_presentation_graphics = value;
			}
		}
		
		[Muxer.ObjectEditorAttributes.PropertyOrder(90), global::System.ComponentModel.TypeConverter(typeof(ArrayTypeConverter))]
		public InteractiveGraphicsClipItem[] interactive_graphics
		{
			get
			{
				return m_interactive_graphics;
			}
			set
			{
				m_interactive_graphics = value;
			}
		}
		
		/// <summary>
		/// Fragment deltas that have already caused a re-mux; meeting one of them again logs an
		/// abort instead of recursing again, which ends the retry chain.
		/// </summary>
		long[] rejectedDeltas = new long[0];
		
		/// <summary>
		/// False as soon as the primary video has a file name or any item array is non-empty; any
		/// exception, such as from a null item or array, counts as empty, so Mux skips the clip.
		/// </summary>
		public bool IsEmpty
		{
			get
			{
				try
				{
					bool result;
					if (this.primary_video.mes_file_name != "")
					{
						result = false;
					}
					else if (this.primary_audio.Length > 0)
					{
						result = false;
					}
					else if (this.secondary_video.Length > 0)
					{
						result = false;
					}
					else if (this.secondary_audio.Length > 0)
					{
						result = false;
					}
					else if (this.presentation_graphics.Length > 0)
					{
						result = false;
					}
					else if (this.interactive_graphics.Length > 0)
					{
						result = false;
					}
					else
					{
						result = true;
					}
					return result;
				}
				catch
				{
					return true;
				}
			}
		}
		
		/// <summary>
		/// Turns the writer's raw count into a fraction of m_progMax, so 250 of 1000 reports 0.25;
		/// a zero maximum reports 0 instead of dividing by zero, and the callback's abort answer is
		/// kept in m_progressAborted.
		/// </summary>
		public void OnProgress(int value, out bool abort)
		{
			abort = false;
			if (this.progress != null)
			{
				if (this.m_progMax == 0)
				{
					this.progress.Invoke(0f, out abort);
				}
				else
				{
					this.progress.Invoke((float)value / (float)this.m_progMax, out abort);
				}
				this.m_progressAborted = abort;
			}
		}
		
		/// <summary>
		/// Compares the 20 bytes from start against a fixed pattern; on a full match it returns
		/// start + 26, seven bytes past the last compared byte, so start 10 gives 36, and any
		/// mismatch or out-of-range read, caught below, gives -1.
		/// </summary>
		private int FindSequenceHeader(byte[] buf, int start)
		{
			int result;
			try
			{
				if (buf[start] == 23)
				{
					if (buf[start + 1] == 238)
					{
						if (buf[start + 2] == 140)
						{
							if (buf[start + 3] == 96)
							{
								if (buf[start + 4] == 248)
								{
									if (buf[start + 5] == 77)
									{
										if (buf[start + 6] == 17)
										{
											if (buf[start + 7] == 217)
											{
												if (buf[start + 8] == 140)
												{
													if (buf[start + 9] == 214)
													{
														if (buf[start + 10] == 8)
														{
															if (buf[start + 11] == 0)
															{
																if (buf[start + 12] == 32)
																{
																	if (buf[start + 13] == 12)
																	{
																		if (buf[start + 14] == 154)
																		{
																			if (buf[start + 15] == 102)
																			{
																				if (buf[start + 16] == 79)
																				{
																					if (buf[start + 17] == 70)
																					{
																						if (buf[start + 18] == 77)
																						{
																							if (buf[start + 19] == 68)
																							{
																								return start + 19 + 7;
																							}
																							return -1;
																						}
																						return -1;
																					}
																					return -1;
																				}
																				return -1;
																			}
																			return -1;
																		}
																		return -1;
																	}
																	return -1;
																}
																return -1;
															}
															return -1;
														}
														return -1;
													}
													return -1;
												}
												return -1;
											}
											return -1;
										}
										return -1;
									}
									return -1;
								}
								return -1;
							}
							result = -1;
						}
						else
						{
							result = -1;
						}
					}
					else
					{
						result = -1;
					}
				}
				else
				{
					result = -1;
				}
			}
			catch
			{
				result = -1;
			}
			return result;
		}
		
		/// <summary>
		/// Patches, in place, data read for PID 4114 while the writer reads it: at the first
		/// pattern match it takes a sequence count from the low six bits of the next byte and a
		/// per-sequence entry count from the byte after it, skips two more bytes, then rewrites one
		/// byte per entry from _mvcOffsetSequences, stopping after that one match.
		/// </summary>
		private void OnStreamRead(int PID, byte[] buffer)
		{
			if (PID != 4114)
			{
				return;
			}
			if (this._mvcOffsetSequences == null)
			{
				return;
			}
			if (this._mvcOffsetSequences.Length == 0)
			{
				return;
			}
			if (buffer == null)
			{
				return;
			}
			// Stopping 30 bytes short keeps the pattern compare and the two count bytes read after
			// a match inside the buffer; the bytes written later are checked one by one.
			for (int i = 0; i < buffer.Length - 30; i++)
			{
				int start = this.FindSequenceHeader(buffer, i);
				if (start > 0)
				{
					// Example: a count byte of 66 gives 66 & 63 = 2 sequences; with a next byte of
					// 1 and a table of {3, 255}, the first target byte becomes 3 | 128 = 131 and
					// the second is left as it was.
					int num_offset_sequence = (int)buffer[start];
					num_offset_sequence &= 63;
					int num_ref_entry_minus1 = (int)buffer[start + 1];
					start += 4;
					for (int seq = 0; seq < num_offset_sequence; seq++)
					{
						for (int entry = 0; entry < num_ref_entry_minus1; entry++)
						{
							if (start >= buffer.Length)
							{
								return;
							}
							if (seq < this._mvcOffsetSequences.Length && this._mvcOffsetSequences[seq] != 255)
							{
								byte value = (byte)this._mvcOffsetSequences[seq];
								// Only non-negative entries get the top bit added; negative ones
								// are written as their low eight bits.
								if (this._mvcOffsetSequences[seq] >= 0)
								{
									value |= 128;
								}
								buffer[start] = value;
							}
							start++;
						}
					}
					return;
				}
			}
		}
		
		/// <summary>
		/// Builds a new array in which video and audio buffers are clones and other buffer kinds
		/// are the same objects; an audio BufferExt is cloned onto the new entry, and a null array
		/// gives null.
		/// </summary>
		private Muxer.Buffers.StreamBuffer[] CloneBufferAsNew(Muxer.Buffers.StreamBuffer[] b)
		{
			if (b == null)
			{
				return null;
			}
			Muxer.Buffers.StreamBuffer[] new_b = new Muxer.Buffers.StreamBuffer[b.Length];
			for (int i = 0; i < b.Length; i++)
			{
				new_b[i] = b[i];
				if (b[i] is Muxer.Buffers.VideoBuffer)
				{
					new_b[i] = ((Muxer.Buffers.VideoBuffer)b[i]).Clone();
				}
				if (b[i] is Muxer.Buffers.AudioBuffer)
				{
					new_b[i] = ((Muxer.Buffers.AudioBuffer)b[i]).Clone();
				}
				if (b[i].BufferExt != null && b[i].BufferExt is Muxer.Buffers.AudioBuffer)
				{
					new_b[i].BufferExt = ((Muxer.Buffers.AudioBuffer)b[i].BufferExt).Clone();
				}
			}
			return new_b;
		}
		
		/// <summary>
		/// Linear search returning the first buffer with the PID, or null when none matches.
		/// </summary>
		private Muxer.Buffers.StreamBuffer FindBufferByPID(Muxer.Buffers.StreamBuffer[] buffers, int pid)
		{
			for (int i = 0; i < buffers.Length; i++)
			{
				if (buffers[i].PID == pid)
				{
					return buffers[i];
				}
			}
			return null;
		}
		
		private int whereToCopyTracks(Muxer.Buffers.AudioBuffer dstAudioBuffer, Muxer.Buffers.AudioBuffer srcAudioBuffer)
		{
			if (srcAudioBuffer.B4.GetSize() > dstAudioBuffer.B4.GetSize())
			{
				return 1;
			}
			if (srcAudioBuffer.B4.GetSize() == dstAudioBuffer.B4.GetSize())
			{
				if (srcAudioBuffer.B4.GetMinFramePTS() > dstAudioBuffer.B4.GetMinFramePTS())
				{
					return 2;
				}
			}
			if (srcAudioBuffer.B4.GetMinFramePTS() + srcAudioBuffer.B4.GetDurationPTS() > dstAudioBuffer.B4.GetMinFramePTS() + dstAudioBuffer.B4.GetDurationPTS())
			{
				return 3;
			}
			return 0;
		}
		
		/// <summary>
		/// Starts from clones of the chosen clip's buffers and, for each audio buffer, appends the
		/// frames of the same-PID audio buffer of every other clip in the list, including BufferExt
		/// frames when both sides have one; with three clips and index 1, clip 1's audio gains
		/// frames from clips 0 and 2.
		/// </summary>
		private Muxer.Buffers.StreamBuffer[] copyTracksInDelay(System.Collections.Generic.List<Clip> clips, int nowMuxedClipIdx)
		{
			Muxer.Buffers.StreamBuffer[] buffers = this.CloneBufferAsNew(clips[nowMuxedClipIdx].m_buffers);
			try
			{
				for (int c = 0; c < buffers.Length; c++)
				{
					if (buffers[c] is Muxer.Buffers.AudioBuffer)
					{
						for (int s = 0; s < clips.Count; s++)
						{
							if (s != nowMuxedClipIdx)
							{
								Muxer.Buffers.AudioBuffer dst = (Muxer.Buffers.AudioBuffer)buffers[c];
								Muxer.Buffers.StreamBuffer srcBuf = this.FindBufferByPID(clips[s].m_buffers, dst.PID);
								if (srcBuf is Muxer.Buffers.AudioBuffer)
								{
									Muxer.Buffers.AudioBuffer src = (Muxer.Buffers.AudioBuffer)srcBuf;
									dst.AddFramesFrom(src);
									if (dst.BufferExt != null && src.BufferExt != null)
									{
										((Muxer.Buffers.AudioBuffer)dst.BufferExt).AddFramesFrom((Muxer.Buffers.AudioBuffer)src.BufferExt);
									}
									// The next source clip is merged into this clone, so frames
									// add up across the loop.
									buffers[c] = dst.Clone();
								}
							}
						}
					}
				}
			}
			catch
			{
				// On any failure the partly merged copies are dropped and a plain clone of the
				// chosen clip's buffers is used.
				return this.CloneBufferAsNew(clips[nowMuxedClipIdx].m_buffers);
			}
			return buffers;
		}
		
		/// <summary>
		/// Muxes this clip into fileName; prevClip, prevClpi and prevClipIdx supply earlier clips
		/// and their Clpi data for buffer carry-over and ATC deltas, and the main-eye arguments add
		/// a further required delta.
		/// </summary>
		public void Mux(string fileName, Muxer.ClipInfo.Clpi clpi, OnLogOutputEvent logCompile, System.Collections.Generic.List<Clip> prevClip, System.Collections.Generic.List<Muxer.ClipInfo.Clpi> prevClpi, int prevClipIdx, System.Collections.Generic.List<Clip> mainEyePrevClip, Muxer.ClipInfo.Clpi mainEyeClip, Muxer.ClipInfo.Clpi secEyeClip, bool fakeMux)
		{
			this.InProcess = true;
			bool copyInterleavedBuffers = true;
			// An empty or aborted clip is marked muxed without writing anything.
			if (this.IsEmpty || this.m_progressAborted)
			{
				this.InProcess = false;
				this.IsMuxed = true;
				return;
			}
			this.transport_stream_writer = new Transport_stream_writer(this, fileName, clpi.clip_info.TS_recording_rate, this.OnBufferUnderflow, this.OnUnrecognizedStream);
			if (this._mvcOffsetSequences != null)
			{
				this.transport_stream_writer.OnStreamRead = new Muxer.Events.OnStreamReadEvent(this.OnStreamRead);
			}
			this.m_progMax = this.transport_stream_writer.GetProgressMax();
			this.transport_stream_writer.progress = new Transport_stream_writer.OnProgressDelegate(this.OnProgress);
			this.transport_stream_writer.OnWriteTSPack = this.OnWriteTSPack;
			this.transport_stream_writer.ip = this.ip;
			this.transport_stream_writer.hid = this.hid;
			int i = prevClipIdx;
			// Carry-over needs a non-empty prevClip list whose clip at prevClipIdx has already
			// muxed.
			if (prevClip != null && prevClpi != null && prevClip.Count > 0 && prevClip[i].m_buffers != null)
			{
				long fragmentTime = (long)((prevClpi[i].sequence_info.ATC_sequences[0].STC_sequences[0].presentation_end_time - prevClpi[i].sequence_info.ATC_sequences[0].STC_sequences[0].presentation_start_time) * 2u);
				ArrivalTimeStamp startTS = this.transport_stream_writer.GetCurrentArrival();
				ArrivalTimeStamp prevClipEndTS = prevClip[i].prevClipStreamEndTS;
				ArrivalTimeStamp endTS = startTS;
				Muxer.Buffers.StreamBuffer[] buffers = null;
				if (copyInterleavedBuffers)
				{
					buffers = this.copyTracksInDelay(prevClip, prevClipIdx);
					for (int b = 0; b < buffers.Length; b++)
					{
						// Carried buffers get prevArrival reset to zero, on BufferExt as well.
						buffers[b].prevArrival = 0uL;
						if (buffers[b].BufferExt != null)
						{
							buffers[b].BufferExt.prevArrival = 0uL;
						}
					}
				}
				else
				{
					buffers = this.CloneBufferAsNew(prevClip[i].m_buffers);
					for (int j = 0; j < buffers.Length; j++)
					{
						buffers[j].prevArrival = 0uL;
						buffers[j].ShiftPTS(-fragmentTime);
					}
				}
				this.transport_stream_writer.SetBuffers(buffers);
				// The previous clip's video duration, scaled by 300 into the same units as the Pcr
				// values it is combined with.
				long startMinusDurationInArrOffset = prevClip[i].primary_video.GetDurationPTS() * 300L;
				// Example: previous end Pcr 5,000,000, start Pcr 2,000,000 and Delta 100,000 give
				// 2,900,000.
				long prevClipDelta = prevClipEndTS.Pcr - startTS.Pcr - prevClipEndTS.Delta;
				long deltaFromMainEye = 0L;
				if (mainEyePrevClip != null)
				{
					deltaFromMainEye = mainEyePrevClip[i].prevClipStreamEndTS.Pcr - prevClipEndTS.Pcr + prevClipEndTS.Delta;
				}
				// The Delta terms cancel, so with a duration of 1,000 (300,000 scaled) and no main
				// eye the example gives 5,000,000 - 2,000,000 - 300,000 = 2,700,000.
				prevClip[i].validPrevclipDelta = prevClipDelta - startMinusDurationInArrOffset + prevClipEndTS.Delta + deltaFromMainEye;
				long maxValidDelta = 0L;
				// The maximum starts at zero, so negative deltas on every previous clip add
				// nothing.
				for (int i2 = 0; i2 < prevClip.Count; i2++)
				{
					maxValidDelta = System.Math.Max(maxValidDelta, prevClip[i2].validPrevclipDelta);
				}
				// Adds the largest delta to the arrival_time_stamp of the object GetCurrentArrival
				// returned.
				startTS.arrival_time_stamp += (ulong)maxValidDelta;
			}
			// Kept as a clone so the value stays fixed while the writer goes on.
			this.m_delayImpactTS = this.transport_stream_writer.GetCurrentArrival().Clone();
			// A non-empty returned message is logged when a log callback is given.
			string s = this.transport_stream_writer.MuxOneTransportStream(clpi, mainEyeClip, secEyeClip, this.IsSSIFClip, fakeMux);
			if (s != "" && logCompile != null)
			{
				logCompile.Invoke(0, s, 255, 0, 0, false,true);
			}
			// These results are what a later clip's Mux reads through its prevClip list.
			this.m_buffers = this.transport_stream_writer.GetBuffers();
			this.m_converters = this.transport_stream_writer.GetConverters();
			this.prevClipStreamEndTS = this.transport_stream_writer.GetCurrentArrival().Clone();
			if (copyInterleavedBuffers)
			{
				try
				{
					// Buffers kept for the next clip get prevArrival reset and their PTS moved
					// back by twice the span of this clip's first STC sequence, so a start of
					// 1,000 and an end of 46,000 shift them by 90,000; a failure leaves the
					// remaining buffers unshifted.
					long validDurationCopiedBuffers = (long)((clpi.sequence_info.ATC_sequences[0].STC_sequences[0].presentation_end_time - clpi.sequence_info.ATC_sequences[0].STC_sequences[0].presentation_start_time) * 2u);
					for (int j = 0; j < this.m_buffers.Length; j++)
					{
						this.m_buffers[j].prevArrival = 0uL;
						if (this.m_buffers[j].BufferExt != null)
						{
							this.m_buffers[j].BufferExt.prevArrival = 0uL;
						}
						this.m_buffers[j].ShiftPTS(-validDurationCopiedBuffers);
					}
				}
				catch
				{
				}
			}
			else
			{
				try
				{
					for (int k = 0; k < this.m_buffers.Length; k++)
					{
						if (this.m_buffers[k] is Muxer.Buffers.AudioBuffer)
						{
							Muxer.Buffers.AudioBuffer ab_k = (Muxer.Buffers.AudioBuffer)this.m_buffers[k];
							if (ab_k.B4 != null)
							{
								if (BDEditor.Constants.StreamID.IsPrimaryAudio(ab_k.PID))
								{
									if (ab_k.B4.frames != null)
									{
										if (ab_k.B4.frames.Length > 1)
										{
											ab_k.B4.Add(ab_k.B4.maxFrameDuration * 8L, ab_k.B4.frames[ab_k.B4.frames.Length - 1].PTSOut, ab_k.B4.frames[ab_k.B4.frames.Length - 1].type, 0uL);
										}
									}
								}
							}
							if (this.m_buffers[k].BufferExt != null)
							{
								ab_k = (Muxer.Buffers.AudioBuffer)this.m_buffers[k].BufferExt;
								if (ab_k.B4 != null)
								{
									if (BDEditor.Constants.StreamID.IsPrimaryAudio(ab_k.PID))
									{
										if (ab_k.B4.frames != null)
										{
											if (ab_k.B4.frames.Length > 1)
											{
												ab_k.B4.Add(ab_k.B4.maxFrameDuration * 8L, ab_k.B4.frames[ab_k.B4.frames.Length - 1].PTSOut, ab_k.B4.frames[ab_k.B4.frames.Length - 1].type, 0uL);
											}
										}
									}
								}
							}
						}
					}
				}
				catch
				{
				}
			}
			// After an abort the previous clips get no ATC delta and no re-mux is tried.
			if (!this.m_progressAborted)
			{
				if (prevClip != null && prevClpi != null)
				{
					// Checks each previous clip that has muxed against this clip's start.
					for (int c = 0; c < prevClip.Count; c++)
					{
						if (prevClip[c].m_buffers != null)
						{
							ArrivalTimeStamp prevClipEnd = prevClip[c].prevClipStreamEndTS;
							ArrivalTimeStamp thisClipStart = this.m_delayImpactTS;
							long fullClipDurationPTS = prevClip[c].primary_video.GetDurationPTS() * 300L;
							long currentDeltaPTS = prevClipEnd.Pcr - thisClipStart.Pcr - prevClipEnd.Delta;
							// Example: a scaled duration of 300,000 and a current delta of 200,000
							// give 100,000; a current delta of 400,000 gives -100,000, stored as
							// 0.
							long fragmentDeltaPTS = fullClipDurationPTS - currentDeltaPTS;
							prevClpi[c].clip_info.Add_ATC_Delta((uint)System.Math.Max(fragmentDeltaPTS, 0L), clpi.file_index);
							long neededDelta = 0L;
							// A required delta comes only from a main-eye clip that has muxed, and
							// is clamped to zero.
							if (mainEyePrevClip != null)
							{
								if (mainEyePrevClip[c].IsMuxed)
								{
									neededDelta = mainEyePrevClip[c].prevClipStreamEndTS.Pcr - prevClipEnd.Pcr + prevClipEnd.Delta;
								}
								if (neededDelta < 0L)
								{
									neededDelta = 0L;
								}
							}
							// Fails when the fragment delta is below the required one, or when
							// this clip's start plus the previous duration is still before the
							// previous clip's end.
							if (fragmentDeltaPTS < neededDelta || thisClipStart.Pcr + fullClipDurationPTS < prevClipEnd.Pcr)
							{
								if (Array.IndexOf(this.rejectedDeltas, fragmentDeltaPTS) >= 0)
								{
									if (logCompile != null)
									{
										logCompile.Invoke(0, "Too long ATS delta for clip " + this.file_index.ToString() + " aborted", 153, 51, 0, false, false);
									}
								}
								else
								{
									Array.Resize<long>(ref this.rejectedDeltas, this.rejectedDeltas.Length + 1);
									this.rejectedDeltas[this.rejectedDeltas.Length - 1] = fragmentDeltaPTS;
									// The output file is deleted and the whole Mux runs again
									// against previous clip c, which replaces this clip's buffers
									// and end time; the loop then goes on with the remaining
									// previous clips.
									System.IO.File.Delete(fileName);
									this.Mux(fileName, clpi, logCompile, prevClip, prevClpi, c, mainEyePrevClip, mainEyeClip, secEyeClip, fakeMux);
								}
							}
						}
					}
				}
			}
			// Set after any re-mux has returned.
			this.IsMuxed = true;
			this.InProcess = false;
		}
		
		/// <summary>
		/// Sums the sizes of the items' files that exist; missing files add nothing.
		/// </summary>
		private ulong getClipsSIze(ClipItem[] clips)
		{
			ulong size = 0uL;
			for (int i = 0; i < clips.Length; i++)
			{
				if (System.IO.File.Exists(clips[i].file_name))
				{
					size += (ulong)Muxer.Utils.Utils.GetFileSize(clips[i].file_name);
				}
			}
			return size;
		}
		
		private ulong tSSize = 0uL;
		
		/// <summary>
		/// Sums the sizes of the clip's source files and caches a non-zero total; a zero total is
		/// recomputed on every call.
		/// </summary>
		public ulong GetSizeM2TS()
		{
			if (this.tSSize != 0uL)
			{
				return this.tSSize;
			}
			ulong tSSize = 0uL;
			try
			{
				if (System.IO.File.Exists(this.primary_video.file_name))
				{
					tSSize += (ulong)Muxer.Utils.Utils.GetFileSize(this.primary_video.file_name);
				}
			}
			catch
			{
			}
			try
			{
				if (this.primary_audio.Length > 0)
				{
					tSSize += this.getClipsSIze(this.primary_audio);
				}
			}
			catch
			{
			}
			// The secondary and graphics groups share one try, so a failure there drops that group
			// and any later ones from the total.
			try
			{
				if (this.secondary_video.Length > 0)
				{
					tSSize += this.getClipsSIze(this.secondary_video);
				}
				if (this.secondary_audio.Length > 0)
				{
					tSSize += this.getClipsSIze(this.secondary_audio);
				}
				if (this.presentation_graphics.Length > 0)
				{
					tSSize += this.getClipsSIze(this.presentation_graphics);
				}
				if (this.interactive_graphics.Length > 0)
				{
					tSSize += this.getClipsSIze(this.interactive_graphics);
				}
			}
			catch
			{
			}
			this.tSSize = tSSize;
			return tSSize;
		}
	}
}
