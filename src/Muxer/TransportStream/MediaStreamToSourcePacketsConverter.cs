/*
 * Turns one MediaStream into 192-byte source packets and models the decoder buffers those packets
 * fill, so each packet gets an arrival time that keeps the buffers within their limits. The
 * constructor pulls the first frame buffer. Each GetNext call asks GetNextArrival for the earliest
 * allowed arrival, writes the headers, copies up to one packet of payload, and fetches the next
 * frame buffer when the current one is used up. CalcVerificationBuffers ticks the buffers to an
 * arrival and adds one packet's data. Before that, it sets rate and size constants once through
 * InitStreamParameters and the native calls, and creates the matching audio, video, IG or PG
 * buffer on first use. GetNextArrival reads those buffers' fill levels to pick how many Delta
 * ticks to wait, and caches the answer in nextArrival until GetNext or CalcVerificationBuffers
 * clears it.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Muxer.Buffers;
using Muxer.Events;
using Muxer.Utils;
using StreamID = BDEditor.Constants.StreamID;

namespace Muxer.TransportStream
{
	public class MediaStreamToSourcePacketsConverter
	{
		/// <summary>
		/// Source of frame buffers, PID, PTS/DTS, priority and the continuity counter. GetNext,
		/// InitStreamParameters and the buffer-building code use it without a null check.
		/// </summary>
		public MediaStream ms;
		/// <summary>
		/// Data of the current frame buffer. Null means the stream has ended, and GetNext then
		/// returns null.
		/// </summary>
		private byte[] readBuffer;
		/// <summary>
		/// Offset of the next unsent byte in readBuffer. It is reset to 0 whenever a new buffer is
		/// fetched.
		/// </summary>
		private int readPosition;
		private byte copyPermissionIndicator;
		private int packetsInFrame;
		public long start_arrival;
		public ulong prev_arrival;
		private bool payloadUnitStart;
		/// <summary>
		/// These three values arrive with the most recently fetched buffer and are reported by the
		/// following GetNext call. nextPTS drops to -1 after the first packet of a buffer, so only
		/// that packet reports it.
		/// </summary>
		private long nextPTS;
		private long nextFrameSize;
		private long nextPesDataSize;
		private int defaultPID;
		/// <summary>
		/// Shared clock. GetNext advances LongTimeStamp, and all the rate maths read Pcr and Delta.
		/// Delta counts 27 MHz ticks, so Rx / 27000000 * Delta gives bits moved per tick.
		/// </summary>
		public ArrivalTimeStamp arrival_time_stamp;
		/// <summary>
		/// These buffers are created on first use by CalcVerificationBuffers. Which of them are
		/// non-null decides the branch taken by the size, duration, buffer and arrival methods.
		/// </summary>
		public AudioBuffer audioBuffer;
		/// <summary>
		/// A second audio buffer, used only for subtypes 131 to 134.
		/// </summary>
		public AudioBuffer audioBufferExt;
		public VideoBuffer videoBuffer;
		public IGBuffer igBuffer;
		public PGBuffer pgBuffer;
		public OnBufferUnderflow bufferUnderflow;
		public OnUnrecognizedStream unrecognizedStream;
		private OnStreamReadEvent onStreamRead;
		/// <summary>
		/// When positive, GetNext ends the stream once ms's current PTS reaches this value.
		/// </summary>
		public long LastPTS;
		/// <summary>
		/// Cached result of GetNextArrival. Zero means it must be recomputed.
		/// </summary>
		private ulong nextArrival;
		private bool streamRecognized;
		/// <summary>
		/// Set on the first InitStreamParameters call, so its checks and callbacks run only once.
		/// </summary>
		private bool streamChecked;
		public int ASSET_TYPE;
		public int ASSET_SUBTYPE;
		/// <summary>
		/// CONST_RX and CONST_RBX are multiplied by 1000000 when copied into a buffer.
		/// CONST_EB_SIZE and CONST_MB_SIZE become buffer SIZE values in bytes.
		/// </summary>
		public double CONST_RX;
		public double CONST_RBX;
		public int CONST_EB_SIZE;
		public int CONST_MB_SIZE;
		/// <summary>
		/// Stays 0 for PIDs that are not video, so the video part of CalcVerificationBuffers is
		/// skipped for them.
		/// </summary>
		private int videoStreamType;
		/// <summary>
		/// The byte at offset PES_data_size of an IG or PG buffer, read from its first packet.
		/// CalcVerificationBuffers passes it to the PG/IG Add.
		/// </summary>
		private byte segmentType;
		/// <summary>
		/// Set on each GetNext call. CalcVerificationBuffers uses it to route data for subtypes 131
		/// to 134 between audioBuffer and audioBufferExt.
		/// </summary>
		private byte transportPriority;
		/// <summary>
		/// One reused 192-byte array. GetNext clears and returns this same instance every call, so
		/// each returned packet is overwritten by the next call.
		/// </summary>
		private byte[] sourcePacket;
		private ulong lastSPNCount;

		/// <summary>
		/// InitStreamParameters fills the CONST_ fields from these native calls, choosing a group
		/// by videoStreamType.
		/// </summary>
		[DllImport("bcoder.dll", EntryPoint = "Function1", CallingConvention = CallingConvention.StdCall)] static extern double GetAvcRbx(int p0, int p1, int p2, int p3, int p4);
		[DllImport("bcoder.dll", EntryPoint = "Function2", CallingConvention = CallingConvention.StdCall)] static extern double GetAvcRx(int p0, int p1, int p2, int p3, int p4);
		[DllImport("bcoder.dll", EntryPoint = "Function3", CallingConvention = CallingConvention.StdCall)] static extern int GetAvcEbSize();
		[DllImport("bcoder.dll", EntryPoint = "Function4", CallingConvention = CallingConvention.StdCall)] static extern int GetAvcMbSize();
		[DllImport("bcoder.dll", EntryPoint = "Function5", CallingConvention = CallingConvention.StdCall)] static extern bool CheckRate(int p0, int p1, double p2);
		[DllImport("bcoder.dll", EntryPoint = "Function6", CallingConvention = CallingConvention.StdCall)] static extern double GetRbxForBitRate(int p0);
		[DllImport("bcoder.dll", EntryPoint = "Function7", CallingConvention = CallingConvention.StdCall)] static extern double GetRxForRbx(double p0);
		[DllImport("bcoder.dll", EntryPoint = "Function8", CallingConvention = CallingConvention.StdCall)] static extern int GetHevcMbSize(int p0);
		[DllImport("bcoder.dll", EntryPoint = "Function9", CallingConvention = CallingConvention.StdCall)] static extern int GetHevcEbSize(int p0);
		[DllImport("bcoder.dll", EntryPoint = "Function10", CallingConvention = CallingConvention.StdCall)] static extern double GetHevcRbx(int p0);
		[DllImport("bcoder.dll", EntryPoint = "Function11", CallingConvention = CallingConvention.StdCall)] static extern double GetHevcRx(int p0);
		[DllImport("bcoder.dll", EntryPoint = "Function12", CallingConvention = CallingConvention.StdCall)] static extern double GetVc1Rbx(int p0, int p1, int p2);
		[DllImport("bcoder.dll", EntryPoint = "Function14", CallingConvention = CallingConvention.StdCall)] static extern bool CheckStream(int p0, int p1);
		[DllImport("bcoder.dll", EntryPoint = "Function15", CallingConvention = CallingConvention.StdCall)] static extern int GetVc1MbSize();
		[DllImport("bcoder.dll", EntryPoint = "Function16", CallingConvention = CallingConvention.StdCall)] static extern int GetVc1EbSize();
		[DllImport("bcoder.dll", EntryPoint = "Function17", CallingConvention = CallingConvention.StdCall)] static extern int GetDefaultSize();
		[DllImport("bcoder.dll", EntryPoint = "Function18", CallingConvention = CallingConvention.StdCall)] static extern int GetMpeg2MbSize(int p0);
		[DllImport("bcoder.dll", EntryPoint = "Function19", CallingConvention = CallingConvention.StdCall)] static extern int GetMpeg2EbSize(int p0);
		[DllImport("bcoder.dll", EntryPoint = "Function20", CallingConvention = CallingConvention.StdCall)] static extern double GetMpeg2Rx(int p0);
		[DllImport("bcoder.dll", EntryPoint = "Function21", CallingConvention = CallingConvention.StdCall)] static extern double GetMpeg2Rbx(int p0);
		[DllImport("bcoder.dll", EntryPoint = "Function22", CallingConvention = CallingConvention.StdCall)] static extern bool IsMpeg2LevelSupported(int p0);

		/// <summary>
		/// Returns the live array that GetNext reads from, not a copy.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] GetReadBuffer()
		{
			return readBuffer;
		}

		public OnStreamReadEvent OnStreamRead
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return onStreamRead;
			}
			// The setter also hands the handler to ms when a stream is attached.
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				onStreamRead = value;
				if (ms != null)
				{
					ms.OnStreamRead = onStreamRead;
				}
			}
		}

		/// <summary>
		/// Fetches the first frame buffer at once, so readBuffer, start_arrival and the next*
		/// values are ready for the first GetNext. The first packet is marked as a unit start. A
		/// null ms throws here because GetNextBuffer is called on it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public MediaStreamToSourcePacketsConverter(MediaStream ms, byte copy_permision_indicator, ArrivalTimeStamp arrival_time_stamp)
		{
			payloadUnitStart = true;
			nextPTS = -1L;
			defaultPID = -1;
			sourcePacket = new byte[192];
			this.ms = ms;
			copyPermissionIndicator = copy_permision_indicator;
			readBuffer = ms.GetNextBuffer(arrival_time_stamp.Delta, out start_arrival, out nextPTS, out nextFrameSize, out nextPesDataSize);
			this.arrival_time_stamp = arrival_time_stamp;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsVideo()
		{
			if (ms == null)
			{
				return false;
			}
			return ms.IsVideo();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsAudio()
		{
			if (ms == null)
			{
				return false;
			}
			return ms.IsAudio();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int I_fields_count()
		{
			if (ms != null)
			{
				return ms.I_fields_count();
			}
			// With no stream attached, a count of 1 is returned.
			return 1;
		}

		/// <summary>
		/// Decides on the first call, from the stream's MesReader fields, whether the PID's format
		/// is supported, and stores the rates and sizes the buffers need. Later calls return the
		/// cached result. Unsupported video is reported through unrecognizedStream.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool InitStreamParameters()
		{
			if (streamChecked)
			{
				return streamRecognized;
			}
			streamChecked = true;
			if (streamRecognized)
			{
				return true;
			}
			if (StreamID.IsVideo(GetPID()))
			{
				videoStreamType = ms.mediaStreamInfo.MesReader.GetInt("AVCCodecInfo.PresentationTypeCode");
				// Value 27 selects the Avc native helpers. Values 36, 234 and 2 select the Hevc,
				// Vc1 and Mpeg2 groups. Value 43 selects the Avc helpers, but only on PID 4114.
				if (videoStreamType == 27)
				{
					int profileLevel = ms.mediaStreamInfo.MesReader.GetInt("AVCCodecInfo.ProfileLevel");
					// Profile levels above 41 are reported and rejected here. Returning early
					// skips the report at the end, so the handler fires once.
					if (profileLevel > 41)
					{
						if (unrecognizedStream != null)
						{
							unrecognizedStream(GetPID());
						}
						return false;
					}
					int resolution = ms.mediaStreamInfo.MesReader.GetInt("AVCCodecInfo.ResolutionCode");
					int frameRate = ms.mediaStreamInfo.MesReader.GetInt("AVCCodecInfo.FrameRateCode");
					int aspectRatio = 0;
					// ARCode may be empty. In that case aspectRatio stays 0.
					if (ms.mediaStreamInfo.MesReader.GetValue("AVCCodecInfo.ARCode") != "")
					{
						aspectRatio = ms.mediaStreamInfo.MesReader.GetInt("AVCCodecInfo.ARCode");
					}
					int progressive = ms.mediaStreamInfo.MesReader.GetInt("AVCCodecInfo.ProgressiveFlag");
					// The value read here is not stored.
					ms.mediaStreamInfo.MesReader.GetInt("AVCCodecInfo.Level");
					CONST_MB_SIZE = GetAvcMbSize();
					CONST_EB_SIZE = GetAvcEbSize();
					CONST_RBX = GetAvcRbx(resolution, frameRate, profileLevel, aspectRatio, progressive);
					CONST_RX = GetAvcRx(resolution, frameRate, profileLevel, aspectRatio, progressive);
					// BitRateMax is converted to Mbps and clamped to at least 1. For example,
					// 8000000 gives 8.0. If CONST_RBX were 40, then 8 × 1.2 = 9.6 < 40, so both
					// rates are recomputed from the 8 Mbps figure (unless the profile level is
					// 41).
					double maxBitRate = ms.mediaStreamInfo.MesReader.GetInt("AVCCodecInfo.BitRateMax") / 1e+06;
					if (maxBitRate < 1.0)
					{
						maxBitRate = 1.0;
					}
					if (maxBitRate * 1.2 < CONST_RBX && profileLevel != 41)
					{
						CONST_RBX = GetRbxForBitRate((int)maxBitRate);
						CONST_RX = GetRxForRbx(CONST_RBX);
					}
					if (StreamID.IsSecondaryVideo(GetPID()) && profileLevel == 32)
					{
						CONST_EB_SIZE = 1500000;
					}
					// The stream counts as recognized only if both native rates come back
					// positive.
					if (CONST_RBX > 0.0 && CONST_RX > 0.0)
					{
						streamRecognized = true;
					}
				}
				if (videoStreamType == 36)
				{
					CONST_MB_SIZE = GetHevcMbSize(GetPID());
					CONST_EB_SIZE = GetHevcEbSize(GetPID());
					CONST_RBX = GetHevcRbx(GetPID());
					CONST_RX = GetHevcRx(GetPID());
					streamRecognized = true;
				}
				if (videoStreamType == 234)
				{
					int resolution = ms.mediaStreamInfo.MesReader.GetInt("AVCCodecInfo.ResolutionCode");
					int frameRate = ms.mediaStreamInfo.MesReader.GetInt("AVCCodecInfo.FrameRateCode");
					int progressive = ms.mediaStreamInfo.MesReader.GetInt("AVCCodecInfo.ProgressiveFlag");
					int profileLevel = ms.mediaStreamInfo.MesReader.GetInt("AVCCodecInfo.ProfileLevel");
					CONST_MB_SIZE = GetVc1MbSize();
					CONST_EB_SIZE = GetVc1EbSize();
					CONST_RBX = GetVc1Rbx(resolution, frameRate, progressive);
					CONST_RX = GetRxForRbx(CONST_RBX);
					if (StreamID.IsSecondaryVideo(GetPID()) && profileLevel == 2)
					{
						CONST_EB_SIZE = 1500000;
					}
					if (CONST_RBX > 0.0 && CONST_RX > 0.0)
					{
						streamRecognized = true;
					}
				}
				if (videoStreamType == 2)
				{
					int profileLevel = ms.mediaStreamInfo.MesReader.GetInt("AVCCodecInfo.ProfileLevel");
					CONST_MB_SIZE = GetMpeg2MbSize(profileLevel);
					CONST_EB_SIZE = GetMpeg2EbSize(profileLevel);
					CONST_RX = GetMpeg2Rx(profileLevel);
					CONST_RBX = GetMpeg2Rbx(profileLevel);
					// For this group, recognition depends solely on the native level check, not on
					// the returned rates.
					streamRecognized = IsMpeg2LevelSupported(profileLevel);
				}
				if (GetPID() == 4114 && videoStreamType == 43)
				{
					int resolution = ms.mediaStreamInfo.MesReader.GetInt("AVCCodecInfo.ResolutionCode");
					int frameRate = ms.mediaStreamInfo.MesReader.GetInt("AVCCodecInfo.FrameRateCode");
					int aspectRatio = 0;
					if (ms.mediaStreamInfo.MesReader.GetValue("AVCCodecInfo.ARCode") != "")
					{
						aspectRatio = ms.mediaStreamInfo.MesReader.GetInt("AVCCodecInfo.ARCode");
					}
					int profileLevel = ms.mediaStreamInfo.MesReader.GetInt("AVCCodecInfo.ProfileLevel");
					int progressive = ms.mediaStreamInfo.MesReader.GetInt("AVCCodecInfo.ProgressiveFlag");
					CONST_MB_SIZE = GetAvcMbSize();
					CONST_EB_SIZE = GetAvcEbSize();
					CONST_RBX = GetAvcRbx(resolution, frameRate, profileLevel, aspectRatio, progressive);
					CONST_RX = GetAvcRx(resolution, frameRate, profileLevel, aspectRatio, progressive);
					if (CONST_RBX > 0.0 && CONST_RX > 0.0)
					{
						streamRecognized = true;
					}
				}
				// Covers every video path that did not set streamRecognized, including stream
				// types that match no branch.
				if (!streamRecognized && unrecognizedStream != null)
				{
					unrecognizedStream(GetPID());
				}
				return streamRecognized;
			}
			if (StreamID.IsPrimaryAudio(GetPID()))
			{
				ASSET_TYPE = ms.mediaStreamInfo.MesReader.GetInt("FormatIdentifier");
				ASSET_SUBTYPE = ms.mediaStreamInfo.MesReader.GetInt("AVCCodecInfo.PresentationTypeCode");
				int bitRateKbps = 0;
				// Only subtype 128 reads a bit rate. PMT_ES_BitRate 192000 becomes 192 kbps and
				// picks the larger buffer; any other rate picks the smaller one.
				if (ASSET_TYPE == 2 && ASSET_SUBTYPE == 128)
				{
					bitRateKbps = ms.mediaStreamInfo.MesReader.GetInt("TSInfo.PMT_ES_BitRate") / 1000;
				}
				if (ASSET_TYPE == 2 && ASSET_SUBTYPE == 128)
				{
					if (bitRateKbps == 192)
					{
						CONST_RX = 30.0;
						CONST_EB_SIZE = 1073664;
					}
					else
					{
						CONST_RX = 20.0;
						CONST_EB_SIZE = 536832;
					}
					streamRecognized = true;
				}
				// The remaining subtypes map to fixed rates in Mbps and buffer sizes in bytes. A
				// subtype outside this list leaves the stream unrecognized.
				if (ASSET_TYPE == 2 && ASSET_SUBTYPE == 129)
				{
					CONST_RX = 2.0;
					CONST_EB_SIZE = 18640;
					streamRecognized = true;
				}
				if (ASSET_TYPE == 2 && ASSET_SUBTYPE == 130)
				{
					CONST_RX = 5.0;
					CONST_EB_SIZE = 43972;
					streamRecognized = true;
				}
				if (ASSET_TYPE == 2 && ASSET_SUBTYPE == 131)
				{
					CONST_RX = 2.0;
					CONST_EB_SIZE = 18640;
					streamRecognized = true;
				}
				if (ASSET_TYPE == 2 && ASSET_SUBTYPE == 132)
				{
					CONST_RX = 2.0;
					CONST_EB_SIZE = 18640;
					streamRecognized = true;
				}
				if (ASSET_TYPE == 2 && ASSET_SUBTYPE == 134 || ASSET_TYPE == 2 && ASSET_SUBTYPE == 133)
				{
					CONST_RX = 5.0;
					CONST_EB_SIZE = 43972;
					streamRecognized = true;
				}
				return streamRecognized;
			}
			if (StreamID.IsSecondaryAudio(GetPID()))
			{
				ASSET_TYPE = ms.mediaStreamInfo.MesReader.GetInt("FormatIdentifier");
				ASSET_SUBTYPE = ms.mediaStreamInfo.MesReader.GetInt("AVCCodecInfo.PresentationTypeCode");
				if (ASSET_TYPE == 2 && ASSET_SUBTYPE == 162)
				{
					CONST_EB_SIZE = 7456;
					CONST_RX = 2.0;
					streamRecognized = true;
				}
				if (ASSET_TYPE == 2 && ASSET_SUBTYPE == 161)
				{
					CONST_EB_SIZE = 7456;
					CONST_RX = 2.0;
					streamRecognized = true;
				}
				return streamRecognized;
			}
			// Interactive and presentation PIDs are always accepted and set no CONST_ values.
			// Their buffers use their own rates.
			if (StreamID.IsInteractive(GetPID()))
			{
				ASSET_TYPE = ms.mediaStreamInfo.MesReader.GetInt("FormatIdentifier");
				ASSET_SUBTYPE = ms.mediaStreamInfo.MesReader.GetInt("AVCCodecInfo.PresentationTypeCode");
				streamRecognized = true;
				return streamRecognized;
			}
			if (StreamID.IsPresentation(GetPID()))
			{
				ASSET_TYPE = ms.mediaStreamInfo.MesReader.GetInt("FormatIdentifier");
				ASSET_SUBTYPE = ms.mediaStreamInfo.MesReader.GetInt("AVCCodecInfo.PresentationTypeCode");
				streamRecognized = true;
				return streamRecognized;
			}
			// A PID outside all these groups is never recognized.
			return false;
		}

		/// <summary>
		/// Returns the fill of the first buffer present, in the order video, audio, IG, PG. With no
		/// buffer it returns long.MaxValue.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public long GetMainBufferSize()
		{
			if (videoBuffer != null)
			{
				return videoBuffer.EB1.GetSize();
			}
			if (audioBuffer != null)
			{
				return audioBuffer.B4.GetSize();
			}
			if (igBuffer != null)
			{
				return igBuffer.CB3.GetSize();
			}
			if (pgBuffer != null)
			{
				return pgBuffer.CB3.GetSize();
			}
			return long.MaxValue;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public long GetMainBufferSize100()
		{
			if (videoBuffer != null)
			{
				// GetSize is compared with SIZE * 8 throughout, so it counts bits while SIZE
				// counts bytes. The result is a whole percentage. Example: 74560 bits in an
				// 18640-byte buffer gives 74560*100/8/18640 = 50.
				return videoBuffer.EB1.GetSize() * 100 / 8 / videoBuffer.EB1.SIZE;
			}
			if (audioBuffer != null)
			{
				if (audioBufferExt != null)
				{
					// With two audio buffers, the lower fill percentage is reported.
					return Math.Min(audioBuffer.B4.GetSize() * 100 / 8 / audioBuffer.B4.SIZE, audioBufferExt.B4.GetSize() * 100 / 8 / audioBufferExt.B4.SIZE);
				}
				return audioBuffer.B4.GetSize() * 100 / 8 / audioBuffer.B4.SIZE;
			}
			if (igBuffer != null)
			{
				return igBuffer.CB3.GetSize() * 100 / 8 / igBuffer.CB3.SIZE;
			}
			if (pgBuffer != null)
			{
				return pgBuffer.CB3.GetSize() * 100 / 8 / pgBuffer.CB3.SIZE;
			}
			// 101 signals that no buffer exists. It is above any percentage a real buffer can
			// reach.
			return 101L;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public long GetMainBufferDurationPTS()
		{
			if (videoBuffer != null)
			{
				return videoBuffer.EB1.GetDurationPTS();
			}
			if (audioBuffer != null)
			{
				return audioBuffer.B4.GetDurationPTS();
			}
			return long.MaxValue;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public long GetFirstFrameSize()
		{
			if (videoBuffer != null)
			{
				// For video, the first frame size comes from MB1, while the fill and duration
				// methods read EB1.
				return videoBuffer.MB1.GetFirstFrameSize();
			}
			if (audioBuffer != null)
			{
				return audioBuffer.B4.GetFirstFrameSize();
			}
			return 0L;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public StreamBuffer GetStreamBuffer()
		{
			if (audioBuffer != null)
			{
				if (audioBufferExt != null)
				{
					// Links the extension buffer into audioBuffer before returning it, so one
					// object carries both.
					audioBuffer.BufferExt = audioBufferExt;
				}
				return audioBuffer;
			}
			if (videoBuffer != null)
			{
				return videoBuffer;
			}
			if (igBuffer != null)
			{
				return igBuffer;
			}
			if (pgBuffer != null)
			{
				return pgBuffer;
			}
			return null;
		}

		/// <summary>
		/// Stores the same previous arrival in every existing buffer and lets each buffer adjust
		/// its empty-arrival time against startArrival.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetPrevArrival(ulong arrival, ulong startArrival)
		{
			prev_arrival = arrival;
			if (audioBuffer != null)
			{
				audioBuffer.prevArrival = arrival;
				audioBuffer.B4.CorrectEmptyArrival(startArrival);
			}
			if (audioBufferExt != null)
			{
				audioBufferExt.prevArrival = arrival;
				audioBufferExt.B4.CorrectEmptyArrival(startArrival);
			}
			if (videoBuffer != null)
			{
				videoBuffer.prevArrival = arrival;
				videoBuffer.MB1.CorrectEmptyArrival(startArrival);
				videoBuffer.EB1.CorrectEmptyArrival(startArrival);
			}
			if (igBuffer != null)
			{
				igBuffer.prevArrival = arrival;
				igBuffer.CB3.CorrectEmptyArrival(startArrival);
			}
			if (pgBuffer != null)
			{
				pgBuffer.prevArrival = arrival;
				pgBuffer.CB3.CorrectEmptyArrival(startArrival);
			}
		}

		/// <summary>
		/// Every existing buffer is first ticked to arrival. Then, once the stream is recognized,
		/// the buffer matching its type is created if needed and given this packet's data. Data is
		/// added only when PID is this stream's PID; packets of other PIDs only advance time. At
		/// the end the cached nextArrival is cleared.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CalcVerificationBuffers(int PID, bool frameStart, ulong currentPTS, ulong currentDTS, int dataSize, long PES_data_size, ulong arrival, ulong SPNCount)
		{
			if (audioBuffer != null)
			{
				// Pcr / 300 turns the 27 MHz clock count into 90 kHz units, the same scale as PTS.
				audioBuffer.Tick(arrival, (ulong)(arrival_time_stamp.Pcr / 300), SPNCount);
			}
			if (audioBufferExt != null)
			{
				audioBufferExt.Tick(arrival, (ulong)(arrival_time_stamp.Pcr / 300), SPNCount);
			}
			if (videoBuffer != null)
			{
				videoBuffer.Tick(arrival, (ulong)(arrival_time_stamp.Pcr / 300), SPNCount);
			}
			if (igBuffer != null)
			{
				igBuffer.Tick(arrival, (ulong)(arrival_time_stamp.Pcr / 300), SPNCount);
			}
			if (pgBuffer != null)
			{
				pgBuffer.Tick(arrival, (ulong)(arrival_time_stamp.Pcr / 300), SPNCount);
			}
			prev_arrival = arrival;
			// Unrecognized streams keep their buffers ticking but never create or feed one.
			if (!InitStreamParameters())
			{
				return;
			}
			if (ASSET_TYPE == 3)
			{
				if (ASSET_SUBTYPE == 144)
				{
					if (pgBuffer == null)
					{
						pgBuffer = new PGBuffer(ms.GetPID());
						// Per-tick drain amounts are precomputed from Delta. For example, Rd3 of
						// 2000000 with Delta 1000 gives round(74.07) - 1 = 73. The new buffer is
						// ticked once so it starts at the current arrival.
						pgBuffer.BitsGoneEB3ForTick = (int)Math.Round(pgBuffer.Rd3 / 27000000.0 * (double)(int)arrival_time_stamp.Delta) - 1;
						pgBuffer.bitsGoneForTick = (int)Math.Round(pgBuffer.Rx3 / 27000000.0 * (double)(int)arrival_time_stamp.Delta) - 1;
						pgBuffer.Tick(arrival, (ulong)(arrival_time_stamp.Pcr / 300), SPNCount);
					}
					if (ms.GetPID() == PID)
					{
						// PG and IG data is timed by DTS plus the stream's PTS offset.
						pgBuffer.Add(frameStart, dataSize, (int)PES_data_size, (long)currentDTS + ms.GetOffsetPTS(), segmentType);
					}
				}
				if (ASSET_SUBTYPE == 145)
				{
					if (igBuffer == null)
					{
						igBuffer = new IGBuffer(ms.GetPID());
						igBuffer.BitsGoneEB3ForTick = (int)Math.Round(igBuffer.Rd3 / 27000000.0 * (double)(int)arrival_time_stamp.Delta) - 1;
						igBuffer.bitsGoneForTick = (int)Math.Round(igBuffer.Rx3 / 27000000.0 * (double)(int)arrival_time_stamp.Delta) - 1;
						igBuffer.Tick(arrival, (ulong)(arrival_time_stamp.Pcr / 300), SPNCount);
					}
					if (ms.GetPID() == PID)
					{
						igBuffer.Add(frameStart, dataSize, (int)PES_data_size, (long)currentDTS + ms.GetOffsetPTS(), segmentType);
					}
				}
			}
			if (ASSET_TYPE == 2)
			{
				if (ASSET_SUBTYPE == 131 || ASSET_SUBTYPE == 132 || ASSET_SUBTYPE == 133 || ASSET_SUBTYPE == 134)
				{
					if (audioBuffer == null)
					{
						audioBuffer = new AudioBuffer(ms.GetPID());
						audioBuffer.B4.SIZE = CONST_EB_SIZE;
						audioBuffer.Rx4 = CONST_RX * 1000000.0;
						// Ticks needed to move one 188-byte packet, plus one. For example, Rx4 =
						// 2000000 and Delta = 1000 give 74.07 bits per tick, so 188 / 74.07 =
						// 2.54, which rounds to 3 and then becomes 4.
						audioBuffer.deltaForGone188 = (int)Math.Round(188.0 / (audioBuffer.Rx4 / 27000000.0 * (double)(int)arrival_time_stamp.Delta));
						audioBuffer.deltaForGone188++;
						audioBuffer.bitsGoneTBForTick = (int)Math.Round(audioBuffer.Rx4 / 27000000.0 * (double)(int)arrival_time_stamp.Delta) - 1;
						audioBuffer.Tick(arrival, (ulong)(arrival_time_stamp.Pcr / 300), SPNCount);
					}
					// These subtypes also get an extension buffer with a fixed 48 Mbps rate and
					// its own size; subtype 131 uses the smaller size.
					if (audioBufferExt == null)
					{
						audioBufferExt = new AudioBuffer(ms.GetPID());
						audioBufferExt.B4.SIZE = 713563;
						if (ASSET_SUBTYPE == 131)
						{
							audioBufferExt.B4.SIZE = 404250;
						}
						audioBufferExt.Rx4 = 48000000.0;
						audioBufferExt.deltaForGone188 = (int)Math.Round(188.0 / (audioBufferExt.Rx4 / 27000000.0 * (double)(int)arrival_time_stamp.Delta));
						audioBufferExt.deltaForGone188++;
						audioBufferExt.bitsGoneTBForTick = (int)Math.Round(audioBufferExt.Rx4 / 27000000.0 * (double)(int)arrival_time_stamp.Delta) - 1;
						audioBufferExt.Tick(arrival, (ulong)(arrival_time_stamp.Pcr / 300), SPNCount);
					}
					// For subtype 131, packets with priority 1 feed audioBuffer and all other
					// packets feed audioBufferExt.
					if (ASSET_SUBTYPE == 131)
					{
						if (ms.GetPID() == PID)
						{
							if (transportPriority == 1)
							{
								audioBuffer.Add(frameStart, dataSize, (long)currentPTS + ms.GetOffsetPTS());
							}
							else
							{
								audioBufferExt.Add(frameStart, dataSize, (long)currentPTS + ms.GetOffsetPTS());
							}
						}
					}
					else
					{
						// For 132 to 134, priority-1 packets feed both buffers, and every packet
						// of this PID feeds audioBufferExt.
						if (ms.GetPID() == PID && transportPriority == 1)
						{
							audioBuffer.Add(frameStart, dataSize, (long)currentPTS + ms.GetOffsetPTS());
						}
						if (ms.GetPID() == PID)
						{
							audioBufferExt.Add(frameStart, dataSize, (long)currentPTS + ms.GetOffsetPTS());
						}
					}
				}
			}
			if (ASSET_TYPE == 2)
			{
				if (ASSET_SUBTYPE == 128 || ASSET_SUBTYPE == 129 || ASSET_SUBTYPE == 130 || ASSET_SUBTYPE == 162 || ASSET_SUBTYPE == 161)
				{
					if (audioBuffer == null)
					{
						audioBuffer = new AudioBuffer(ms.GetPID());
						audioBuffer.B4.SIZE = CONST_EB_SIZE;
						audioBuffer.Rx4 = CONST_RX * 1000000.0;
						audioBuffer.deltaForGone188 = (int)Math.Round(188.0 / (audioBuffer.Rx4 / 27000000.0 * (double)(int)arrival_time_stamp.Delta));
						audioBuffer.deltaForGone188++;
						audioBuffer.bitsGoneTBForTick = (int)Math.Round(audioBuffer.Rx4 / 27000000.0 * (double)(int)arrival_time_stamp.Delta) - 1;
						audioBuffer.Tick(arrival, (ulong)(arrival_time_stamp.Pcr / 300), SPNCount);
					}
					if (ms.GetPID() == PID)
					{
						audioBuffer.Add(frameStart, dataSize, (long)currentPTS + ms.GetOffsetPTS());
					}
				}
			}
			// videoStreamType is non-zero only for video PIDs, so this part never runs for audio,
			// IG or PG.
			if (videoStreamType == 27 || videoStreamType == 234 || videoStreamType == 43 || videoStreamType == 2 || videoStreamType == 36)
			{
				if (videoBuffer == null)
				{
					videoBuffer = new VideoBuffer(ms.GetPID());
					videoBuffer.bufferUnderflow = bufferUnderflow;
					videoBuffer.Rx1 = CONST_RX * 1000000.0;
					videoBuffer.Rbx1 = CONST_RBX * 1000000.0;
					videoBuffer.MB1.SIZE = CONST_MB_SIZE;
					videoBuffer.EB1.SIZE = CONST_EB_SIZE;
					videoBuffer.deltaForGone188 = (int)Math.Round(188.0 / (videoBuffer.Rx1 / 27000000.0 * (double)(int)arrival_time_stamp.Delta));
					videoBuffer.deltaForGone188++;
					videoBuffer.bitsGoneForTick = (int)Math.Round(videoBuffer.Rx1 / 27000000.0 * (double)(int)arrival_time_stamp.Delta) - 1;
					videoBuffer.Tick(arrival, (ulong)(arrival_time_stamp.Pcr / 300), SPNCount);
					videoBuffer.PTS_DTS_Diff = 0;
				}
				if (ms.GetPID() == PID)
				{
					// The PTS-DTS gap is captured from the first packet that carries a non-zero
					// one. GetNextArrival subtracts it later for non-Hevc video.
					if (videoBuffer.PTS_DTS_Diff == 0)
					{
						videoBuffer.PTS_DTS_Diff = (int)(currentPTS - currentDTS);
					}
					// Video is timed by raw DTS, with no stream PTS offset added.
					videoBuffer.Add(frameStart, dataSize, (int)PES_data_size, (long)currentDTS, arrival_time_stamp.LongTimeStamp);
				}
			}
			nextArrival = 0uL;
		}

		/// <summary>
		/// Returns how many Delta ticks the next audio packet must wait for aBuffer. The result is
		/// the largest wait required by the start-up, main-buffer, transport-buffer, look-ahead and
		/// drain checks. It also leaves a tentative arrival in nextArrival.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public int getDeltaAudio(AudioBuffer aBuffer)
		{
			int delta = 1;
			int frameReserve = 188;
			int headerReserve = 512;
			// Reserve bytes kept free in B4 before it counts as full. They depend on subtype and,
			// for 129, on the maximum frame duration.
			if (ASSET_SUBTYPE == 128)
			{
				frameReserve = 512;
			}
			if (ASSET_SUBTYPE == 129 && aBuffer.B4.maxFrameDuration == 2880)
			{
				frameReserve = 376;
			}
			if (ASSET_SUBTYPE == 131 && ms.GetDefaultPriority() == 1)
			{
				frameReserve = 188;
			}
			long startUpTS = ms.GetStartUpTS();
			// Start-up hold. Example: startUpTS 0, Pcr/300 = 53900000 and Delta 1000 give a gap of
			// 100000 ≥ 45000, so delta = (100000 - 45000) * 300 / 1000 + 1 = 16501, and the later
			// checks are skipped.
			if (arrival_time_stamp.Pcr / 300 <= 54000000 + startUpTS && 54000000 + startUpTS - arrival_time_stamp.Pcr / 300 >= 45000)
			{
				delta = (int)((54000000 + startUpTS - arrival_time_stamp.Pcr / 300 - 45000) * 300 / (long)(int)arrival_time_stamp.Delta) + 1;
				return delta;
			}
			// When B4 is within the reserves of full, the wait lasts until the earliest queued
			// frame's PTS. If that PTS has already passed, one tick is used.
			if (aBuffer.B4.GetSize() >= (aBuffer.B4.SIZE - headerReserve - frameReserve) * 8)
			{
				long minFramePTS = audioBuffer.B4.GetMinFramePTS();
				long currentPTS = arrival_time_stamp.Pcr / 300 - 54000000 + 131070;
				long ptsGap = (minFramePTS - currentPTS) * 300;
				if (ptsGap >= 0)
				{
					delta = (int)(ptsGap / (long)(int)arrival_time_stamp.Delta) + 1;
				}
				else
				{
					delta = 1;
				}
			}
			// Transport buffer check: it triggers at 2592 bits or more. Example: size 3000 and
			// bitsGoneTBForTick 73 give (3000 - 2592) / 73 + 1 = 6 ticks.
			if (aBuffer.TB4.GetSize() + 1504 >= 4096)
			{
				delta = (int)Math.Max((aBuffer.TB4.GetSize() - 2592) / aBuffer.bitsGoneTBForTick + 1, delta);
			}
			// Look-ahead limit on how far the stream's PTS may run ahead. Subtype 128 with Delta ≤
			// 846 allows 81000; everything else allows 90000. Example: ptsAhead 100000 with Delta
			// 1000 gives (100000 - 90000) * 300 / 1000 + 1 = 3001 ticks.
			if (ASSET_SUBTYPE == 128 && (int)arrival_time_stamp.Delta <= 846)
			{
				ulong ptsAhead = (ulong)(54000000 - arrival_time_stamp.Pcr / 300 + ms.GetCurrentMOM_PTS() - 131070);
				if (ptsAhead >= 81000)
				{
					int ticks = (int)Math.Round((double)((ptsAhead - 81000) * 300) / (double)(int)arrival_time_stamp.Delta) + 1;
					if (ticks > 1)
					{
						delta = Math.Max(ticks, delta);
					}
				}
			}
			else
			{
				ulong ptsAhead = (ulong)(54000000 - arrival_time_stamp.Pcr / 300 + ms.GetCurrentMOM_PTS() - 131070);
				if (ptsAhead >= 90000)
				{
					int ticks = (int)Math.Round((double)((ptsAhead - 90000) * 300) / (double)(int)arrival_time_stamp.Delta) + 1;
					if (ticks > 1)
					{
						delta = Math.Max(ticks, delta);
					}
				}
			}
			ulong arrival = prev_arrival + (ulong)delta * (ulong)(int)arrival_time_stamp.Delta;
			// The tentative arrival is never earlier than start_arrival.
			nextArrival = (ulong)((arrival > (ulong)start_arrival) ? ((long)arrival) : start_arrival);
			// If the transport buffer has not emptied for at least 25650000 clock units, delta is
			// raised to cover draining its current contents at Rx4.
			if ((double)(long)(nextArrival - aBuffer.TB4.emptyArrival) >= 25650000.0 && nextArrival > aBuffer.TB4.emptyArrival)
			{
				int drainTicks = (int)Math.Round((double)(long)(aBuffer.TB4.GetSize() * 27000000 / aBuffer.Rx4) / (double)(int)arrival_time_stamp.Delta) + 1;
				delta = Math.Max(delta, drainTicks);
			}
			return delta;
		}

		/// <summary>
		/// Returns the earliest arrival allowed for the next packet. Only one buffer kind decides
		/// delta, checked in the order audio, IG, PG, video. With no buffer, delta stays 1.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ulong GetNextArrival(ulong SPNCount)
		{
			int delta = 1;
			// A cached value is returned unchanged until GetNext or CalcVerificationBuffers resets
			// it to 0.
			if (nextArrival > 0)
			{
				return nextArrival;
			}
			if (audioBuffer != null)
			{
				// For subtype 131, only the buffer matching the stream's default priority is
				// checked. Other subtypes take the larger wait of both audio buffers.
				if (ASSET_SUBTYPE == 131)
				{
					if (ms.GetDefaultPriority() == 1)
					{
						delta = getDeltaAudio(audioBuffer);
					}
					else if (audioBufferExt != null)
					{
						delta = getDeltaAudio(audioBufferExt);
					}
				}
				else
				{
					delta = getDeltaAudio(audioBuffer);
					if (audioBufferExt != null)
					{
						delta = Math.Max(delta, getDeltaAudio(audioBufferExt));
					}
				}
			}
			else if (igBuffer != null)
			{
				delta = 1;
				bool objectDecoded = false;
				// CB3 is treated as full when fewer than 4096 + 1504 bits remain free.
				if (igBuffer.CB3.GetSize() >= igBuffer.CB3.SIZE * 8 - 4096 - 1504)
				{
					if (igBuffer.CB3.DecodedObject > 0)
					{
						objectDecoded = true;
						// While an object is decoding, the wait is its remaining size divided by
						// the per-tick decode amount, with at least 1 tick.
						delta = (int)(igBuffer.CB3.DecodedObject / igBuffer.BitsGoneEB3ForTick);
						if (delta <= 0)
						{
							delta = 1;
						}
					}
					else
					{
						long minFramePTS = igBuffer.CB3.GetMinFramePTS();
						delta = (int)((minFramePTS - (arrival_time_stamp.Pcr / 300 - 54000000 + 131070)) * 300 / (long)(int)arrival_time_stamp.Delta) + 1;
						long pcrPTS = arrival_time_stamp.Pcr / 300;
						// The offset cancels exactly, so currentPTS equals Pcr/300 - 54000000 +
						// 131070. The wait lasts until the earliest queued frame's PTS, with at
						// least 1 tick.
						long offset = (long)((double)(arrival_time_stamp.arrival_time_stamp * 90) / 27000.0) - (pcrPTS - 54000000);
						long currentPTS = (long)((double)(arrival_time_stamp.arrival_time_stamp * 90) / 27000.0) - offset + 131070;
						delta = (int)((minFramePTS - currentPTS) * 300 / (long)(int)arrival_time_stamp.Delta) + 1;
						if (delta <= 0)
						{
							delta = 1;
						}
					}
				}
				// The transport-buffer check applies only when no object was decoding.
				if (!objectDecoded && igBuffer.TB3.GetSize() + 1504 >= 4096)
				{
					delta = Math.Max(((int)igBuffer.TB3.GetSize() - 2592) / igBuffer.bitsGoneForTick + 1, delta);
				}
			}
			else if (pgBuffer != null)
			{
				// The same steps as the IG branch, applied to pgBuffer.
				delta = 1;
				bool objectDecoded = false;
				if (pgBuffer.CB3.GetSize() >= pgBuffer.CB3.SIZE * 8 - 4096 - 1504)
				{
					if (pgBuffer.CB3.DecodedObject > 0)
					{
						objectDecoded = true;
						delta = (int)(pgBuffer.CB3.DecodedObject / pgBuffer.BitsGoneEB3ForTick);
						if (delta <= 0)
						{
							delta = 1;
						}
					}
					else
					{
						long minFramePTS = pgBuffer.CB3.GetMinFramePTS();
						delta = (int)((minFramePTS - (arrival_time_stamp.Pcr / 300 - 54000000 + 131070)) * 300 / (long)(int)arrival_time_stamp.Delta) + 1;
						long pcrPTS = arrival_time_stamp.Pcr / 300;
						long offset = (long)((double)(arrival_time_stamp.arrival_time_stamp * 90) / 27000.0) - (pcrPTS - 54000000);
						long currentPTS = (long)((double)(arrival_time_stamp.arrival_time_stamp * 90) / 27000.0) - offset + 131070;
						delta = (int)((minFramePTS - currentPTS) * 300 / (long)(int)arrival_time_stamp.Delta) + 1;
						if (delta <= 0)
						{
							delta = 1;
						}
					}
				}
				if (!objectDecoded && pgBuffer.TB3.GetSize() + 1504 >= 4096)
				{
					delta = Math.Max(((int)pgBuffer.TB3.GetSize() - 2592) / pgBuffer.bitsGoneForTick + 1, delta);
				}
			}
			else if (videoBuffer != null)
			{
				delta = 1;
				// EB1 counts as full when its free space is no more than 8 bits plus MB1's current
				// fill. The wait then lasts until the earliest queued frame PTS.
				if (videoBuffer.EB1.GetSize() >= videoBuffer.EB1.SIZE * 8 - 8 - videoBuffer.MB1.GetSize())
				{
					long minFramePTS = videoBuffer.EB1.GetMinFramePTS();
					long pcrPTS = arrival_time_stamp.Pcr / 300;
					long offset = (long)((double)(arrival_time_stamp.arrival_time_stamp * 90) / 27000.0) - (pcrPTS - 54000000);
					long currentPTS = (long)((double)(arrival_time_stamp.arrival_time_stamp * 90) / 27000.0) - offset + 131070;
					delta = (int)((minFramePTS - currentPTS) * 300 / (long)(int)arrival_time_stamp.Delta) + 1;
					if (delta <= 0)
					{
						delta = 1;
					}
					// The first full moment and its projected end are recorded only once, while
					// EB1OverflowTimePcr is still 0.
					if (videoBuffer.EB1OverflowTimePcr == 0)
					{
						videoBuffer.EB1OverflowTimePcr = arrival_time_stamp.Pcr;
						videoBuffer.EB1OverflowTimePcr2 = arrival_time_stamp.Pcr + arrival_time_stamp.Delta * delta;
					}
				}
				int mbReserve = 512;
				int packetReserve = 188;
				// When MB1 is within 700 bytes of full, the wait covers draining the excess at
				// Rbx1, rounded to ticks. If EB1 is also full, the ticks to empty MB1 entirely are
				// added on top.
				if (videoBuffer.MB1.GetSize() >= (videoBuffer.MB1.SIZE - mbReserve - packetReserve) * 8)
				{
					long drainTime = (long)((videoBuffer.MB1.GetSize() - videoBuffer.MB1.SIZE * 8 + mbReserve * 8 + packetReserve * 8) * 27000000 / videoBuffer.Rbx1);
					int drainTicks = 1;
					if (drainTime > (int)arrival_time_stamp.Delta)
					{
						drainTicks = (int)Math.Round((double)drainTime / (double)(int)arrival_time_stamp.Delta);
					}
					if (videoBuffer.EB1.GetSize() >= videoBuffer.EB1.SIZE * 8 - 8)
					{
						drainTime = (long)(videoBuffer.MB1.GetSize() * 27000000 / videoBuffer.Rbx1);
						int emptyTicks = (int)Math.Round((double)drainTime / (double)(int)arrival_time_stamp.Delta) + 1;
						delta += Math.Max(drainTicks, emptyTicks);
					}
					delta = Math.Max(drainTicks, delta);
				}
				if (videoBuffer.TB1.GetSize() + 1504 >= 4096)
				{
					delta = Math.Max(((int)videoBuffer.TB1.GetSize() - 2592) / videoBuffer.bitsGoneForTick + 1, delta);
				}
				// The look-ahead limit uses DTS with an 89100 allowance for stream type 36. Other
				// video types use PTS minus the stored PTS-DTS gap, with a 90000 allowance.
				if (videoStreamType == 36)
				{
					ulong ptsAhead = (ulong)(54000000 - arrival_time_stamp.Pcr / 300 + ms.GetCurrentMOM_DTS() - 131070);
					if ((double)ptsAhead >= 89100.0)
					{
						int ticks = (int)Math.Round((double)((ptsAhead - 89100.0) * 300.0) / (double)(int)arrival_time_stamp.Delta) + 1;
						if (ticks > 1)
						{
							delta = Math.Max(ticks, delta);
						}
					}
				}
				else
				{
					ulong ptsAhead = (ulong)(54000000 - arrival_time_stamp.Pcr / 300 + ms.GetCurrentMOM_PTS() - 131070) - (ulong)videoBuffer.PTS_DTS_Diff;
					if (ptsAhead >= 90000)
					{
						int ticks = (int)Math.Round((double)((ptsAhead - 90000) * 300) / (double)(int)arrival_time_stamp.Delta) + 1;
						if (ticks > 1)
						{
							delta = Math.Max(ticks, delta);
						}
					}
				}
				prev_arrival = videoBuffer.prevArrival;
				ulong videoArrival = prev_arrival + (ulong)delta * (ulong)(int)arrival_time_stamp.Delta;
				nextArrival = (ulong)((videoArrival > (ulong)start_arrival) ? ((long)videoArrival) : start_arrival);
				// If the time since MB1 last emptied, plus the time to drain it with one more
				// packet, reaches 26730000, delta is raised to the drain time in ticks.
				long mbDrainTime = (long)((videoBuffer.MB1.GetSize() + 4096 + 1504) * 27000000 / videoBuffer.Rbx1);
				if ((double)((long)(nextArrival - videoBuffer.MB1.emptyArrival) + mbDrainTime) >= 26730000.0)
				{
					int mbTicks = (int)Math.Round((double)mbDrainTime / (double)(int)arrival_time_stamp.Delta) + 1;
					delta = Math.Max(delta, mbTicks);
				}
			}
			// The previous arrival comes from the existing buffers. When several exist, the last
			// non-null one in this order wins.
			if (videoBuffer != null)
			{
				prev_arrival = videoBuffer.prevArrival;
			}
			if (audioBuffer != null)
			{
				prev_arrival = audioBuffer.prevArrival;
			}
			if (igBuffer != null)
			{
				prev_arrival = igBuffer.prevArrival;
			}
			if (pgBuffer != null)
			{
				prev_arrival = pgBuffer.prevArrival;
			}
			// Example: prev_arrival 1000000, delta 3 and Delta 1000 give 1003000. With
			// start_arrival at 1010000, the result is 1010000.
			ulong arrivalCandidate = prev_arrival + (ulong)delta * (ulong)(int)arrival_time_stamp.Delta;
			nextArrival = (ulong)((arrivalCandidate > (ulong)start_arrival) ? ((long)arrivalCandidate) : start_arrival);
			return nextArrival;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ushort GetPID()
		{
			if (ms != null)
			{
				return ms.GetPID();
			}
			// With no stream, defaultPID -1 casts to 65535.
			return (ushort)defaultPID;
		}

		/// <summary>
		/// Builds the next 192-byte source packet, or returns null once the stream has ended. When
		/// the current frame buffer runs out, the next one is fetched, and finish is set if none
		/// follows. The frame-level outputs describe the packet just built.
		/// arrivalSyncronizationVideo3D is consumed on PIDs 4114 and 4113.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] GetNext(out bool finish, out long PTS, out long frameSize, out bool end_of_frame, ulong SPNCount, out int currentPID, out long audioPTS, out long currentDTS, out ulong inFactArrival, out int dataSize, out long PES_data_size, ref ulong arrivalSyncronizationVideo3D, out bool endOfGOP)
		{
			Array.Clear(sourcePacket, 0, sourcePacket.Length);
			end_of_frame = false;
			PTS = nextPTS;
			audioPTS = -1L;
			currentDTS = -1L;
			frameSize = nextFrameSize;
			PES_data_size = nextPesDataSize;
			currentPID = ms.GetPID();
			inFactArrival = arrival_time_stamp.LongTimeStamp;
			dataSize = 0;
			endOfGOP = false;
			finish = false;
			if (readBuffer == null)
			{
				return null;
			}
			// The packet's arrival is moved forward to the computed minimum, but never backward.
			long nextArrivalTime = (long)GetNextArrival(SPNCount);
			if (arrival_time_stamp.LongTimeStamp < (ulong)nextArrivalTime)
			{
				arrival_time_stamp.LongTimeStamp = (ulong)nextArrivalTime;
			}
			prev_arrival = arrival_time_stamp.LongTimeStamp;
			// Clearing the cache forces a fresh computation for the following packet.
			nextArrival = 0uL;
			inFactArrival = arrival_time_stamp.LongTimeStamp;
			TP_extra_header extraHeader = new TP_extra_header(copyPermissionIndicator, (uint)arrival_time_stamp.TimeStamp);
			byte payload_unit_start_indicator = 1;
			// The value 3 is passed to the header when fewer than 184 bytes remain. It also
			// triggers the rewrite after the copy in priority mode.
			if (readBuffer.Length - readPosition < 184)
			{
				payload_unit_start_indicator = 3;
			}
			transportPriority = ms.GetDefaultPriority();
			int needWrite = 0;
			// In priority mode, ms decides how many bytes to write and which priority this packet
			// carries.
			if (ms.isPriorityFlag())
			{
				needWrite = ms.getNeedWrite(out transportPriority);
				if (needWrite < 184)
				{
					payload_unit_start_indicator = 3;
				}
			}
			Transport_packet_header transport_packet_header = new Transport_packet_header((byte)(payloadUnitStart ? 1 : 0), transportPriority, ms.GetPID(), ms.Counter, payload_unit_start_indicator);
			byte headerLength = 0;
			byte[] bytes = extraHeader.ToArray();
			Array.Copy(bytes, sourcePacket, bytes.Length);
			headerLength = (byte)bytes.Length;
			bytes = transport_packet_header.ToArray();
			Array.Copy(bytes, 0, sourcePacket, (int)headerLength, bytes.Length);
			headerLength += (byte)bytes.Length;
			bool payloadFilled = true;
			// The payload is whatever the two headers leave of 192 bytes. In priority mode, ms's
			// needWrite replaces it, except on the last pack.
			byte payloadLength = (byte)(192 - headerLength);
			if (ms.isPriorityFlag() && !ms.isLastPack())
			{
				payloadLength = (byte)needWrite;
			}
			// Enough data remains to fill the payload completely.
			if (readBuffer.Length - readPosition >= (int)payloadLength)
			{
				Array.Copy(readBuffer, readPosition, sourcePacket, (int)headerLength, (int)payloadLength);
				// Frame timestamps are reported only on a buffer's first packet.
				if (readPosition == 0)
				{
					audioPTS = ms.GetCurrentMOM_PTS();
					currentDTS = ms.GetCurrentMOM_DTS();
					if (audioPTS > 0)
					{
						if (StreamID.IsInteractive(ms.GetPID()) || StreamID.IsPresentation(ms.GetPID()))
						{
							// Records the byte at PES_data_size for IG/PG segment typing.
							segmentType = readBuffer[PES_data_size];
						}
					}
				}
				if (readPosition == 0)
				{
					// The first packet of a buffer counts 17 fewer data bytes.
					dataSize = (int)payloadLength - 17;
				}
				else
				{
					dataSize = (int)payloadLength;
				}
				readPosition += payloadLength;
				payloadUnitStart = false;
				packetsInFrame++;
				nextPTS = -1L;
				// The buffer is used up exactly, so the next one is fetched and the frame state
				// resets.
				if (readBuffer.Length == readPosition)
				{
					end_of_frame = true;
					readBuffer = ms.GetNextBuffer(arrival_time_stamp.Delta, out start_arrival, out nextPTS, out nextFrameSize, out nextPesDataSize);
					if (nextPTS > 0)
					{
						endOfGOP = true;
					}
					// For these two PIDs, a pending synchronization arrival raises start_arrival
					// on a buffer with a PTS. It is then cleared through the ref argument so it
					// applies once.
					if (GetPID() == 4114 || GetPID() == 4113)
					{
						if (arrivalSyncronizationVideo3D != 0 && nextPTS > 0)
						{
							if (start_arrival < (long)arrivalSyncronizationVideo3D)
							{
								start_arrival = (long)arrivalSyncronizationVideo3D;
							}
							arrivalSyncronizationVideo3D = 0uL;
						}
					}
					// The stream ends when ms reports Finish of 2 or more, or when its current PTS
					// reaches a positive LastPTS.
					if (ms.Finish >= 2)
					{
						readBuffer = null;
					}
					if (LastPTS > 0 && ms.GetCurrentMOM_PTS() >= LastPTS)
					{
						readBuffer = null;
					}
					if (readBuffer == null)
					{
						finish = true;
					}
					readPosition = 0;
					packetsInFrame = 0;
					payloadUnitStart = true;
				}
			}
			else
			{
				// Too little data remains: an adaptation field takes up the shortfall and the rest
				// of the buffer fills the packet. Example: payloadLength 184 with 100 bytes left
				// gives an adaptation length of 84.
				payloadFilled = false;
				adaptation_field adaptation_field = new adaptation_field((byte)((int)payloadLength - (readBuffer.Length - readPosition)));
				bytes = adaptation_field.ToArray();
				Array.Copy(bytes, 0, sourcePacket, (int)headerLength, bytes.Length);
				headerLength += (byte)bytes.Length;
				Array.Copy(readBuffer, readPosition, sourcePacket, (int)headerLength, 192 - headerLength);
				if (readPosition == 0)
				{
					audioPTS = ms.GetCurrentMOM_PTS();
					currentDTS = ms.GetCurrentMOM_DTS();
					if (audioPTS > 0)
					{
						if (StreamID.IsInteractive(ms.GetPID()) || StreamID.IsPresentation(ms.GetPID()))
						{
							segmentType = readBuffer[PES_data_size];
						}
					}
				}
				dataSize = 192 - headerLength;
				if (readPosition == 0)
				{
					dataSize -= 17;
				}
				readPosition += 192 - headerLength;
				lastSPNCount = SPNCount;
				end_of_frame = true;
				readBuffer = ms.GetNextBuffer(arrival_time_stamp.Delta, out start_arrival, out nextPTS, out nextFrameSize, out nextPesDataSize);
				if (nextPTS > 0)
				{
					endOfGOP = true;
				}
				if (GetPID() == 4114 || GetPID() == 4113)
				{
					if (arrivalSyncronizationVideo3D != 0 && nextPTS > 0)
					{
						if (start_arrival < (long)arrivalSyncronizationVideo3D)
						{
							start_arrival = (long)arrivalSyncronizationVideo3D;
						}
						arrivalSyncronizationVideo3D = 0uL;
					}
				}
				if (ms.Finish >= 2)
				{
					readBuffer = null;
				}
				if (LastPTS > 0 && ms.GetCurrentMOM_PTS() >= LastPTS)
				{
					readBuffer = null;
				}
				if (readBuffer == null)
				{
					finish = true;
				}
				readPosition = 0;
				packetsInFrame = 0;
				payloadUnitStart = true;
			}
			// In priority mode with a short full-payload packet, an adaptation field of 184 -
			// payloadLength is inserted. The payload just consumed, payloadLength bytes behind
			// readPosition, is copied in after it.
			if (ms.isPriorityFlag() && payload_unit_start_indicator == 3 && payloadFilled)
			{
				adaptation_field adaptation_field2 = new adaptation_field((byte)(184 - payloadLength));
				bytes = adaptation_field2.ToArray();
				Array.Copy(bytes, 0, sourcePacket, (int)headerLength, bytes.Length);
				headerLength += (byte)bytes.Length;
				Array.Copy(readBuffer, readPosition - payloadLength, sourcePacket, (int)headerLength, 192 - headerLength);
			}
			// The continuity counter wraps within 0 to 15, so 15 becomes 0.
			ms.Counter = (byte)((ms.Counter + 1) % 16);
			return sourcePacket;
		}
	}
}
