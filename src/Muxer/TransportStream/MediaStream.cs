/*
 * Reads one elementary stream of a clip as a series of PES packets, driven by a MOM index that
 * gives each unit's offset, size and timestamps. The constructor opens the index and the clip
 * file, seeks to the first unit and derives offsets that move source timestamps onto the
 * presentation timeline. GetNextBuffer delegates to a subclass's NextBuffer for the packet bytes,
 * then advances nextMomItem, may append an end-of-sequence code and computes the arrival time. For
 * PID 0x1012 it also rewrites timestamps inside the payload and leaves a chunk plan that
 * isPriorityFlag, getNeedWrite and isLastPack walk.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using Muxer.Buffers;
using Muxer.Project;
using Muxer.Playlist;
using Muxer.ClipInfo;
using Muxer.Events;

namespace Muxer.TransportStream
{
	public abstract class MediaStream
	{

		
		internal MediaStreamInfo mediaStreamInfo;

		/// <summary>
		/// Index reader limited to the clip item's start and end blocks.
		/// </summary>
		protected MomReader mom;
		protected FileStream ifs;
		/// <summary>
		/// Buffered reader over ifs with a 3,276,800-byte buffer. Subclasses read payloads from it
		/// and close it at the index's last line.
		/// </summary>
		protected BufferedStream mms;

		protected bool is_primary = false;
		protected byte stream_number = 0;
		


		public  StreamBuffer StreamBuffer;

		public long prevDts;
		public bool NeedSeqEnd = false;


		/// <summary>
		/// Added to source pts and dts when subclasses build PES headers, so the first unit's pts
		/// lands at presentationStartTime plus the clip offset.
		/// </summary>
		protected long PTS_DTS_offset;
		/// <summary>
		/// Like PTS_DTS_offset but anchored to the first unit's dts. Here only GetNextDTS uses it.
		/// </summary>
		protected long DTS_offset;
		/// <summary>
		/// Source dts that maps to arrival time zero in GetNextBuffer.
		/// </summary>
		protected long StartUpTS;
		public long ActivePTS = 0;
		
		public int Finish;





		public event OnLastPES OnLastPacket;




		protected ClipItem clipItem;
		protected long m_InFilePosition;

		public byte Counter;
		public bool isMain = false;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public long GetOffsetPTS()
		{
			// Clip offset in milliseconds times 90, i.e. 90 kHz ticks. For example, 40 ms gives
			// 3600. A missing clip item gives 0.
			if (clipItem != null) return clipItem.offset_ms * 90;
			return 0;
		}

		public delegate  void OnProgressDelegate(int value);

		public OnProgressDelegate progress;
		public  OnStreamReadEvent OnStreamRead;

		public abstract ushort GetPID();

		protected abstract byte[] NextBuffer(out long PTS, out long frameSize, out long PES_data_size);

		[MethodImpl(MethodImplOptions.NoInlining)]
		public long GetStartUpTS()
		{
			return PTS_DTS_offset + 131070 - 54000000;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public long GetCurrentMOM_PTS()
		{
			// Any exception, such as an absent current MOM item, yields 0 instead of propagating.
			try
			{
				return mom.MomItem.prevPts;
			}
			catch(Exception e)
			{
				return 0;
			}
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public long GetCurrentMOM_DTS()
		{
			try
			{
				// Same fallback to 0 as GetCurrentMOM_PTS.
				return mom.MomItem.prevDts;
			}
			catch(Exception e)
			{
				return 0;
			}
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public int GetDeltaPTS()
		{
			return clipItem.GetDeltaPTS();
		}

		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsVideo()
		{
			return mediaStreamInfo != null && mediaStreamInfo.IsVideo();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsAudio()
		{
			return mediaStreamInfo != null && mediaStreamInfo.IsAudio();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int I_fields_count()
		{
			if (mediaStreamInfo != null)
			{
				return mediaStreamInfo.I_fields_count();
			}
			return 1;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void LastPacket(UInt32 PTS)
		{
			// Nothing happens when no handler is subscribed.
			if (OnLastPacket != null)
			{
				OnLastPacket(PTS);
			}
		}


		public   virtual  long InFileLength  { 
			[MethodImpl(MethodImplOptions.NoInlining)]
			get 
			{
				// -1 signals that no reader exists.
				if(mms!=null)
					return mms.Length;
				else
					return -1;
			} 
		}

		public long InFilePosition
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return m_InFilePosition;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ulong GetPartsCount()
		{
			return this.mediaStreamInfo.PartsCount;
		}

		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public   virtual  byte GetDefaultPriority()
		{
			return 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public MediaStream(uint presentationStartTime, MediaStreamInfo mediaStreamInfo, bool isPrimary, ClipItem clipItem,  byte streamNumber)
		{
			this.garbage_buffer = new Byte[5000];
			this.clipItem = clipItem;
			this.is_primary = isPrimary;
			this.stream_number = streamNumber;

			this.mediaStreamInfo = mediaStreamInfo;
			// The MOM file is found by swapping the MES file's extension. The block range limits
			// the index to this clip item.
			this.mom = new MomReader(Path.ChangeExtension(mediaStreamInfo.MesFileName, ".MOM"), clipItem.start_block, clipItem.end_block, (long)mediaStreamInfo.PartsCount);


			this.ifs = new FileStream(clipItem.file_name, FileMode.Open, FileAccess.Read);
			this.mms = new BufferedStream(ifs, 3276800);

			// The first item is fetched before seeking, so its offset positions the file and its
			// timestamps anchor the offsets below.
			nextMomItem = mom.GetNextMomItem();
			m_InFilePosition = mms.Seek(mom.MomItem.offset, SeekOrigin.Begin);
			// Example: presentationStartTime 100000, first pts 20000 and offset_ms 10 give 100000
			// - 20000 + 900 = 80900, so the first unit is stamped 100900.
			PTS_DTS_offset = presentationStartTime - Convert.ToInt64(nextMomItem.pts) + clipItem.offset_ms * 90L;
			DTS_offset = presentationStartTime - Convert.ToInt64(nextMomItem.dts) + clipItem.offset_ms * 90L;
			// Because prevDts starts at the first dts, the first unit's arrival distance from
			// StartUpTS is offset_ms * 90.
			StartUpTS = Convert.ToInt64(nextMomItem.dts) - this.clipItem.offset_ms * 90L;
			}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual TS_program_map_section_2nd_loop_descriptor GetTS_program_map_section_2nd_loop_descriptor()
		{
			// Descriptors are looked up by this stream's PID.
			return this.mediaStreamInfo.GetTS_program_map_section_2nd_loop_descriptor( this.GetPID());
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public   virtual streams_in_ps GetClipInfo_streams_in_ps()
		{
			return this.mediaStreamInfo.GetClipInfo_streams_in_ps(this.GetPID());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_entry GetPlayListStremEntry()
		{
			MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_entry rsp = new MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_entry()
			{
				type = MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_entry.StreamEntryType.set1,
				ref_to_stream_PID_of_mainClip = this.GetPID(),
			};

			return rsp;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual Playlist.MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_attributes GetPlayListStreamAttributes()
		{
			return this.mediaStreamInfo.GetPlayListStreamAttributes();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public long GetNextDTS()
		{
			// Uses DTS_offset, while the subclasses stamp PES dts with PTS_DTS_offset.
			return nextMomItem.dts + this.DTS_offset;
		}



		/// <summary>
		/// Index item that the next NextBuffer call emits. GetNextBuffer advances it after each
		/// call.
		/// </summary>
		public MomItem nextMomItem = null;

		protected byte[] garbage_buffer;

		/// <summary>
		/// Chunk plan built by upgradeRetag: sizes of at most 184 bytes, each with a flag in
		/// packetFlags, consumed in order through packetIndex. Null means no plan.
		/// </summary>
		private int[] packetSizes;
		private byte[] packetFlags;
		private int packetIndex;
		/// <summary>
		/// Last timestamp written into payload markers. It is reused for buffers that do not start
		/// a GOP.
		/// </summary>
		private long retagPTS;
		
		/// <summary>
		/// Reports whether the unit at start_pos holds 0x06 0x25 followed by a byte from a fixed
		/// set. It tests the layout of a 3-byte start code (+3 to +5) and of a 4-byte one (+4 to
		/// +6). Callers pass units longer than 7 bytes, so +6 stays inside the unit.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private Boolean checkExtraAud(byte[] buffer, int start_pos)
		{

			if (buffer[start_pos + 3] == 0x06 && buffer[start_pos + 4] == 0x25)
			{
				if (buffer[start_pos + 5] == 254 ||
				    buffer[start_pos + 5] == 137 ||
				    buffer[start_pos + 5] == 255 ||
				    buffer[start_pos + 5] == 129 ||
				    buffer[start_pos + 5] == 204 ||
				    buffer[start_pos + 5] == 234 ||
				    buffer[start_pos + 5] == 193 ||
				    buffer[start_pos + 5] == 97 ||
				    buffer[start_pos + 5] == 189 ||
				    buffer[start_pos + 5] == 215 ||
				    buffer[start_pos + 5] == 228 ||
				    buffer[start_pos + 5] == 241 ||
				    buffer[start_pos + 5] == 202 ||
				    buffer[start_pos + 5] == 98 ||
				    buffer[start_pos + 5] == 144 ||
				    buffer[start_pos + 5] == 150 ||
				    buffer[start_pos + 5] == 176 ||
				    buffer[start_pos + 5] == 111 ||
				    buffer[start_pos + 5] == 124 ||
				    buffer[start_pos + 5] == 184 ||
				    buffer[start_pos + 5] == 214 ||
				    buffer[start_pos + 5] == 139 ||
				    buffer[start_pos + 5] == 229 ||
				    buffer[start_pos + 5] == 154 ||
				    buffer[start_pos + 5] == 169 ||
				    buffer[start_pos + 5] == 109 ||
				    buffer[start_pos + 5] == 244 ||
				    buffer[start_pos + 5] == 194 ||
				    buffer[start_pos + 5] == 173 ||
				    buffer[start_pos + 5] == 145 ||
				    buffer[start_pos + 5] == 117 ||
				    buffer[start_pos + 5] == 201 ||
				    buffer[start_pos + 5] == 115 ||
				    buffer[start_pos + 5] == 187 ||
				    buffer[start_pos + 5] == 166 ||
				    buffer[start_pos + 5] == 96 ||
				    buffer[start_pos + 5] == 138 ||
				    buffer[start_pos + 5] == 152 ||
				    buffer[start_pos + 5] == 131 ||
				    buffer[start_pos + 5] == 180 ||
				    buffer[start_pos + 5] == 134 ||
				    buffer[start_pos + 5] == 60 ||
				    buffer[start_pos + 5] == 104 ||
				    buffer[start_pos + 5] == 218 ||
				    buffer[start_pos + 5] == 170 ||
				    buffer[start_pos + 5] == 174 ||
				    buffer[start_pos + 5] == 146 ||
				    buffer[start_pos + 5] == 178 ||
				    buffer[start_pos + 5] == 60 ||
				    buffer[start_pos + 5] == 106 ||
				    buffer[start_pos + 5] == 186 ||
				    buffer[start_pos + 5] == 130 ||
				    buffer[start_pos + 5] == 210 ||
				    buffer[start_pos + 5] == 114 ||
				    buffer[start_pos + 5] == 103 ||
				    buffer[start_pos + 5] == 100 ||
				    buffer[start_pos + 5] == 122 ||
				    buffer[start_pos + 5] == 250 ||
				    buffer[start_pos + 5] == 232 ||
				    (buffer[start_pos + 5] >= 62 && buffer[start_pos + 5] <= 94) ||
				    (buffer[start_pos + 5] >= 223 && buffer[start_pos + 5] <= 226) ||
				    (buffer[start_pos + 5] >= 159 && buffer[start_pos + 5] <= 164) ||
				    (buffer[start_pos + 5] >= 33 && buffer[start_pos + 5] <= 58)
				   ) return true;
			}

			// Same test shifted by one byte, for a unit that begins with 00 00 00 01.
			if (buffer[start_pos + 4] == 0x06 && buffer[start_pos + 5] == 0x25)
			{
				if (buffer[start_pos + 6] == 254 ||
				    buffer[start_pos + 6] == 137 ||
				    buffer[start_pos + 6] == 255 ||
				    buffer[start_pos + 6] == 129 ||
				    buffer[start_pos + 6] == 204 ||
				    buffer[start_pos + 6] == 234 ||
				    buffer[start_pos + 6] == 193 ||
				    buffer[start_pos + 6] == 97 ||
				    buffer[start_pos + 6] == 189 ||
				    buffer[start_pos + 6] == 215 ||
				    buffer[start_pos + 6] == 228 ||
				    buffer[start_pos + 6] == 241 ||
				    buffer[start_pos + 6] == 202 ||
				    buffer[start_pos + 6] == 98 ||
				    buffer[start_pos + 6] == 144 ||
				    buffer[start_pos + 6] == 150 ||
				    buffer[start_pos + 6] == 176 ||
				    buffer[start_pos + 6] == 111 ||
				    buffer[start_pos + 6] == 124 ||
				    buffer[start_pos + 6] == 184 ||
				    buffer[start_pos + 6] == 214 ||
				    buffer[start_pos + 6] == 139 ||
				    buffer[start_pos + 6] == 229 ||
				    buffer[start_pos + 6] == 154 ||
				    buffer[start_pos + 6] == 169 ||
				    buffer[start_pos + 6] == 109 ||
				    buffer[start_pos + 6] == 244 ||
				    buffer[start_pos + 6] == 194 ||
				    buffer[start_pos + 6] == 173 ||
				    buffer[start_pos + 6] == 145 ||
				    buffer[start_pos + 6] == 117 ||
				    buffer[start_pos + 6] == 201 ||
				    buffer[start_pos + 6] == 115 ||
				    buffer[start_pos + 6] == 187 ||
				    buffer[start_pos + 6] == 166 ||
				    buffer[start_pos + 6] == 96 ||
				    buffer[start_pos + 6] == 138 ||
				    buffer[start_pos + 6] == 152 ||
				    buffer[start_pos + 6] == 131 ||
				    buffer[start_pos + 6] == 180 ||
				    buffer[start_pos + 6] == 134 ||
				    buffer[start_pos + 6] == 60 ||
				    buffer[start_pos + 6] == 104 ||
				    buffer[start_pos + 6] == 218 ||
				    buffer[start_pos + 6] == 170 ||
				    buffer[start_pos + 6] == 174 ||
				    buffer[start_pos + 6] == 146 ||
				    buffer[start_pos + 6] == 178 ||
				    buffer[start_pos + 6] == 60 ||
				    buffer[start_pos + 6] == 106 ||
				    buffer[start_pos + 6] == 186 ||
				    buffer[start_pos + 6] == 130 ||
				    buffer[start_pos + 6] == 210 ||
				    buffer[start_pos + 6] == 114 ||
				    buffer[start_pos + 6] == 103 ||
				    buffer[start_pos + 6] == 100 ||
				    buffer[start_pos + 6] == 122 ||
				    buffer[start_pos + 6] == 250 ||
				    buffer[start_pos + 6] == 232 ||
				    (buffer[start_pos + 6] >= 62 && buffer[start_pos + 6] <= 94) ||
				    (buffer[start_pos + 6] >= 223 && buffer[start_pos + 6] <= 226) ||
				    (buffer[start_pos + 6] >= 159 && buffer[start_pos + 6] <= 164) ||
				    (buffer[start_pos + 6] >= 33 && buffer[start_pos + 6] <= 58)
				   ) return true;
			}
			return false;
		}
		
		/// <summary>
		/// Packs val into five bytes. Bits 30 to 32 go into the low three bits of byte 0, then val
		/// shifted by 23, 15, 8 and 0, with the top bit forced on in bytes 1 and 3; each cast keeps
		/// the low eight bits. A write past the end throws and is swallowed, leaving the earlier
		/// bytes changed.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void upgradeSetHdr(byte[] buffer, int start_pos, Int64 val)
		{
			try
			{
				buffer[start_pos] = (byte)(0x07 & (val >> 30));
				buffer[start_pos + 1] = (byte)(0x80 | (val >> 23));
				buffer[start_pos + 2] = (byte)(val >> 15);
				buffer[start_pos + 3] = (byte)(0x80 | (val >> 8));
				buffer[start_pos + 4] = (byte)val;
			}
			catch { }
		}		

	/// <summary>
	/// Writes PES_pts into marked units, splits the buffer at each start code into pieces flagged
	/// by checkExtraAud, and turns them into the chunk plan. The first piece starts at index 0, so
	/// it includes the PES header.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
		private void upgradeRetag(byte[] buffer, Int64 PES_pts)
		{
			if (buffer == null) return;
				int prev_pos = 0;
				int current = 0;
				int need_len;
				Boolean need_aud = false;
				Int32[] nn;
				Byte[] nn2;
				const int TS_MAX_LEN = 184;

			Int32[] sizes = null;
			Byte[] flags = null;

			// Scanning starts at 1 so buffer[i - 1] can be checked for a fourth zero. Stopping 5
			// before the end keeps i + 4 in range.
			if (buffer.Length > 9)
				for (int i = 1; i < buffer.Length - 5; i++)
				{
					try
					{
						// After a 00 00 01 06 25 unit, the first four-byte marker found onward
						// gets the timestamp, written from five bytes past the marker's first
						// byte.
						if (
							buffer[i + 0] == 0x00 &&
							buffer[i + 1] == 0x00 &&
							buffer[i + 2] == 0x01 &&
							buffer[i + 3] == 0x06 
							&& buffer[i + 4] == 0x25
						)
						{
							for (int j = i + 5; j < buffer.Length - 5; j++)
							{
								if (
									buffer[j + 0] == 0x4F &&
									buffer[j + 1] == 0x46 &&
									buffer[j + 2] == 0x4D &&
									buffer[j + 3] == 0x44
								)
								{
									upgradeSetHdr(buffer, j + 5, PES_pts);
									break;
								}
							}
						}
					}
					catch {}
					if (
						buffer[i + 0] == 0x00 &&
						buffer[i + 1] == 0x00 &&
						buffer[i + 2] == 0x01
					)
					{
						// A zero before 00 00 01 makes a 4-byte start code, and the split point
						// moves back to include it. Example: a 14-byte header, then 00 00 00 01 at
						// index 14, gives i = 15, current = 14 and a first piece of 14 bytes.
						if (buffer[i - 1] == 0x00)
						{
							current = i - 1;
						}
						else
						{
							current = i;
						}
						need_len = current - prev_pos;
						Byte[] frm = new byte[need_len];
						Array.Copy(buffer, prev_pos, frm, 0, need_len);

						if (sizes == null) sizes = new Int32[0];
						Array.Resize(ref sizes, sizes.Length + 1);
						sizes[sizes.Length - 1] = frm.Length;
						if (flags == null) flags = new Byte[0];
						Array.Resize(ref flags, flags.Length + 1);
						flags[flags.Length-1] = 0;

						// The flag belongs to the piece ending here, which starts at prev_pos.
						if (need_len > 7 && checkExtraAud(buffer, prev_pos))
						{
							flags[flags.Length - 1] = 1;
							need_aud = true;
						}
						prev_pos = current;
					}
				}


			// The tail after the last start code becomes the final piece.
			need_len = buffer.Length - prev_pos;
			Byte[] last = new byte[need_len];
			Array.Copy(buffer, prev_pos, last, 0, need_len);
			if (sizes == null) sizes = new Int32[0];
			Array.Resize(ref sizes, sizes.Length + 1);
			sizes[sizes.Length - 1] = last.Length;
			if (flags == null) flags = new Byte[0];
			Array.Resize(ref flags, flags.Length + 1);
			flags[flags.Length-1] = 0;
			if (need_len > 7 && checkExtraAud(buffer, prev_pos))
			{
				flags[flags.Length - 1] = 1;
				need_aud = true;
			}

			// With no flagged piece, the plan is cleared, so isPriorityFlag returns false.
			if (!need_aud)
			{   
				packetSizes = null;
				packetFlags = null;
				return;
			}
			// Adjacent pieces with equal flags merge into runs. Sizes 20, 30, 10, 5, 40 with flags
			// 0, 0, 1, 1, 0 become runs 50, 15, 40.
			nn = new Int32[1];
			nn2 = new Byte[1];
			nn[0] = sizes[0];
			nn2[0] = flags[0];
			int k = 0;
			for (int i = 1; i < sizes.Length; i++)
			{
				if (flags[i] == nn2[k]) nn[k] += sizes[i];
				else
				{
					Array.Resize(ref nn, nn.Length + 1);
					nn[nn.Length - 1] = sizes[i];
					Array.Resize(ref nn2, nn2.Length + 1);
					nn2[nn2.Length - 1] = flags[i];
					k++;
				}
			}
			sizes = nn;
			flags = nn2;
			if (sizes.Length == 1 && flags[0] == 0)
			{
				packetSizes = null;
				packetFlags = null;
				return;
			}
			// Each run is cut into chunks of at most 184 bytes, the payload room of a 188-byte
			// transport packet, and each chunk keeps its run's flag. Runs 300 (flag 0) and 50
			// (flag 1) give 184, 116, 50 with flags 0, 0, 1.
			nn = new Int32[0];
			nn2 = new Byte[0];
			for (int i = 0; i < sizes.Length; i++)
			{
				while (sizes[i] >= TS_MAX_LEN)
				{
					Array.Resize(ref nn, nn.Length + 1);
					nn[nn.Length - 1] = TS_MAX_LEN;
					Array.Resize(ref nn2, nn2.Length + 1);
					nn2[nn2.Length - 1] = flags[i];
					sizes[i] -= TS_MAX_LEN;
				}
				if (sizes[i] > 0)
				{
					Array.Resize(ref nn, nn.Length + 1);
					nn[nn.Length - 1] = sizes[i];
					Array.Resize(ref nn2, nn2.Length + 1);
					nn2[nn2.Length - 1] = flags[i];
				}
			}
			packetSizes = nn;
			packetFlags = nn2;
			packetIndex = 0;
		}


		/// <summary>
		/// True only when upgradeRetag left a non-empty plan for getNeedWrite to hand out.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Boolean isPriorityFlag()
		{
			try
			{
				if (packetSizes == null)
				{
					return false;
				}
				if (packetSizes.Length == 0)
				{
					return false;
				}
			}
			catch { }
			return true;
		}


		/// <summary>
		/// Returns the next chunk size and its flag, then advances packetIndex. Check isLastPack
		/// first, since reading past the plan throws.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Int32 getNeedWrite(out Byte priority_flag)
		{
			priority_flag = packetFlags[packetIndex];
			packetIndex++;
			return packetSizes[packetIndex-1];
		}


		/// <summary>
		/// True once every chunk has been handed out. It needs a non-null plan, which
		/// isPriorityFlag confirms.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Boolean isLastPack()
		{
			if (packetIndex >= packetSizes.Length) return true;
			return false;
		}



		/// <summary>
		/// Returns the next PES packet and advances the index. delta must be non-zero, because the
		/// arrival time is rounded up to a multiple of it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] GetNextBuffer(long delta, out long start_arrival, out long PTS, out long frameSize, out long PES_data_size)
		{
			PTS = 0;
			frameSize = 0;

			byte[] rsp = NextBuffer(out PTS, out frameSize, out PES_data_size);

				if (this.OnStreamRead != null)
				{
					this.OnStreamRead(this.GetPID(), rsp);
				}
				
			// Records the raw source dts of the unit just emitted. The arrival time below is
			// computed from it.
			prevDts = nextMomItem.dts;

			MomItem prev = nextMomItem;
			// Advancing after NextBuffer lets the next call emit the new item, and lets the checks
			// below see whether it is the last line.
			nextMomItem = mom.GetNextMomItem();

			// When the next item is the index's last line, video streams get 00 00 01 plus an end
			// code byte appended. This is skipped if the buffer already ends with 01 and that
			// byte.
			if (NeedSeqEnd)
				if (nextMomItem != null)
					if (nextMomItem.IsLastLine)
						if ((this is AvcMediaStream) || (this is MvcMediaStream) || (this is HevcMediaStream) || (this is M2vMediaStream) || (this is Vc1MediaStream))
						{
							Byte frame_type = 0x0A;
							if (this is HevcMediaStream) frame_type = 72;
							if (this is M2vMediaStream) frame_type = 0xB7;
							if (rsp.Length >= 4)
								if (rsp[rsp.Length - 1] != frame_type || rsp[rsp.Length - 2] != 0x01)
								{
									Array.Resize(ref rsp, rsp.Length + 4);
									rsp[rsp.Length - 1] = frame_type;
									rsp[rsp.Length - 2] = 0x01;
									rsp[rsp.Length - 3] = 0x00;
									rsp[rsp.Length - 4] = 0x00;
									frameSize += 4;

									//Из-за вставки seqend нужно увеличить длину данных в пакете.
									int pes_len = rsp[4] << 8 | rsp[5];
									// Bytes 4 and 5 hold PES_packet_length. Zero means unbounded,
									// so it is left as is. Otherwise 256 becomes 260, for example.
									if (pes_len > 0)
									{
										pes_len += 4;
										rsp[4] = (byte)(pes_len >> 8);
										rsp[5] = (byte)(pes_len);
									}
								}
						}

			// Payload retagging applies only to the stream with PID 0x1012.
			if (this.GetPID() == 0x1012)
			{
				if (prev != null && prev.IsGopStart) {
					// The first GOP start takes the PTS from NextBuffer. Later GOP starts take the
					// next item's pts when that item needs no dts, otherwise the current item's
					// pts; at the end of the index they take the current item's pts.
					if (retagPTS == 0) retagPTS = PTS;
					else if (nextMomItem != null)
					{
						if (!nextMomItem.need_dts)
						{
							retagPTS = nextMomItem.pts + this.PTS_DTS_offset;
						}
						else
						{
							retagPTS = prev.pts + this.PTS_DTS_offset;
						}
					} else retagPTS = prev.pts + this.PTS_DTS_offset;
				}
				// Runs for every buffer of this PID and replaces the chunk plan each time.
				upgradeRetag(rsp, retagPTS);
			}
			// Arrival time is the dts distance from StartUpTS times 300, clamped at 0. Example: a
			// distance of 3000 gives 900000; with delta 7000 the remainder of 4000 rounds it up to
			// 903000.
			start_arrival = prevDts >= StartUpTS ? (prevDts - StartUpTS) * 300 : 0;
			if (start_arrival % delta != 0)
			{
				start_arrival += delta - (start_arrival % delta);
			}

			return rsp;

		}
	}
}
