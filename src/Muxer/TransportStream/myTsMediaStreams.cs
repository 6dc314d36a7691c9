/*
 * Turns per-entry input described by MES metadata into PES-wrapped buffers for several kinds of
 * elementary stream, and describes each stream for the transport, clip-info and playlist tables.
 * Each MediaStream subclass overrides NextBuffer, which reads the current nextMomItem entry. On
 * the last entry it emits a final packet and closes the source. Otherwise it builds a PES header
 * from the entry's timestamps shifted by PTS_DTS_offset and appends that many bytes read from mms.
 * GetPID derives a packet identifier from the primary flag, the HDR flag and the stream number,
 * while MediaStreamInfo subclasses read coding and format fields from a MesReader that the stream
 * classes cast back to when filling clip-info and playlist records.
 */
using Muxer.ClipInfo;
using static Muxer.ClipInfo.StreamCodingInfo;
using Muxer.Playlist;
using Muxer.Project;
using Muxer.Utils;
using System;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Muxer.TransportStream
{
	/// <summary>
	/// Wraps audio frames in PES packets under stream id 0xFD, picking the stream id extension from
	/// the primary flag; headers carry a PTS only.
	/// </summary>
	public class DtsHDLBRMediaStream : MediaStream
	{
		/// <summary>
		/// Primary streams use 0x11xx and secondary ones 0x1Axx, keeping only the low five bits of
		/// stream_number because &amp; binds tighter than |. Stream 3 gives 0x1103 or 0x1A03, and
		/// stream 0x25 folds to 5, giving 0x1105.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override ushort GetPID()
		{ return (ushort)(is_primary ? 0x1100 | stream_number & 0x1F : 0x1A00 | stream_number & 0x1F); }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override byte GetDefaultPriority()
		{ return 0; }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DtsHDLBRMediaStream(
			UInt32 presentationStartTime,
			MediaStreamInfo mediaStreamInfo,
			Boolean isPrimary,
			ClipItem clipItem,
			Byte streamNumber
		)
		: base(
			presentationStartTime,
			mediaStreamInfo,
			isPrimary,
			clipItem,
			streamNumber
		)
		{ }

		/// <summary>
		/// Builds one PES packet per entry by reading the frame straight into the array after the
		/// header, so the payload is never copied a second time. frameSize is set even on the final
		/// entry.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override Byte[] NextBuffer(out Int64 PTS, out Int64 frameSize, out Int64 PES_data_size)
		{
			PTS = -1;
			frameSize = nextMomItem.size;

			Int64 currentFrameSizeBytes = 0;
			PES_data_size = 0;

			// The final entry carries no payload. Its shifted timestamp goes to LastPacket, the
			// source is closed and null is returned instead of a buffer.
			if (nextMomItem.IsLastLine)
			{
				LastPacket((UInt32)(nextMomItem.pts + PTS_DTS_offset));
				mms.Close();
				return null;
			}
			currentFrameSizeBytes = nextMomItem.size;
			// Only the main stream reports a PTS to the caller, and other streams report -1, but
			// the PES header below still receives the shifted timestamp.
			PTS = isMain ? nextMomItem.pts + PTS_DTS_offset : -1;

			Byte streamIdExtension = 0x71;

			if (!is_primary)
			{ streamIdExtension = 0x72; }

			// Passing DTS 0 and need_dts false yields a header with a presentation timestamp only.
			// The UInt32 cast keeps the low 32 bits of the shifted value.
			PES_packet pes = new PES_packet(0xFD, (UInt32)(nextMomItem.pts + PTS_DTS_offset), 0, false, (Int32)currentFrameSizeBytes, streamIdExtension);
			Byte[] pes_arr = pes.ToArray();

			Int32 pesLength = pes_arr.Length;

			// PES_data_size reports the header length, not the header plus payload.
			PES_data_size = pesLength;

			Byte[] out_arr = new Byte[pesLength + currentFrameSizeBytes];

			Array.Copy(pes_arr, out_arr, pesLength);

			// m_InFilePosition advances by the bytes actually read. A short read leaves zeros at
			// the end of the frame area.
			m_InFilePosition += mms.Read(out_arr, pesLength, (int)currentFrameSizeBytes);

			return out_arr;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override streams_in_ps GetClipInfo_streams_in_ps()
		{
			// The casts require audio stream info and an AudioClipItem. Any other pairing throws
			// InvalidCastException.
			return ((AudioStreamInfo)mediaStreamInfo).GetClipInfo_streams_in_ps(GetPID(), ((AudioClipItem)clipItem).language);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_attributes GetPlayListStreamAttributes()
		{ return ((AudioStreamInfo)mediaStreamInfo).GetPlayListStreamAttributes(((AudioClipItem)clipItem).language); }
	}

	/// <summary>
	/// Wraps frames in private_stream_1 PES packets (0xBD) and puts a fixed header from
	/// WavStreamInfo in front of each scrambled frame.
	/// </summary>
	public class WavMediaStream : MediaStream
	{
		/// <summary>
		/// Uses the same PID scheme as DtsHDLBRMediaStream: 0x11xx for primary and 0x1Axx for
		/// secondary.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override ushort GetPID()
		{ return (ushort)(is_primary ? 0x1100 | stream_number & 0x1F : 0x1A00 | stream_number & 0x1F); }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override byte GetDefaultPriority()
		{ return 0; }

		/// <summary>
		/// Captured once at construction and copied ahead of every frame's payload.
		/// </summary>
		Byte[] WavHeader;

		/// <summary>
		/// Throws InvalidCastException unless the info is a WavStreamInfo.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public WavMediaStream(
			UInt32 presentationStartTime,
			MediaStreamInfo mediaStreamInfo,
			Boolean isPrimary,
			ClipItem clipItem,
			Byte streamNumber
		)
		: base(
			presentationStartTime,
			mediaStreamInfo,
			isPrimary,
			clipItem,
			streamNumber
		)
		{ WavHeader = ((WavStreamInfo)mediaStreamInfo).Header; }

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override Byte[] NextBuffer(out Int64 PTS, out Int64 frameSize, out Int64 PES_data_size)
		{
			PTS = -1;
			frameSize = nextMomItem.size;

			Int64 currentFrameSizeBytes = 0;
			PES_data_size = 0;

			// The end-of-stream path matches the other NextBuffer overrides: a last packet, a
			// closed source and a null result.
			if (nextMomItem.IsLastLine)
			{
				LastPacket((UInt32)(nextMomItem.pts + PTS_DTS_offset));
				mms.Close();
				return null;
			}
			currentFrameSizeBytes = nextMomItem.size;

			// The frame goes into its own buffer because ScrambleBuffer transforms it before
			// placement. Every later size uses the returned array's length rather than the entry's
			// size.
			Byte[] buffer = new Byte[currentFrameSizeBytes];
			m_InFilePosition += mms.Read(buffer, 0, (int)currentFrameSizeBytes);

			Byte[] scrambled_buffer = ((WavStreamInfo)mediaStreamInfo).ScrambleBuffer(buffer);

			PTS = isMain ? nextMomItem.pts + PTS_DTS_offset : -1;

			// The declared payload is the scrambled length plus 4, so it matches the bytes
			// appended below only while WavHeader is four bytes long.
			PES_packet pes = new PES_packet(0xBD, (UInt32)(nextMomItem.pts + PTS_DTS_offset), 0, false, scrambled_buffer.Length + 4, 0);
			Byte[] pes_arr = pes.ToArray();

			Int32 pesLength = pes_arr.Length;

			PES_data_size = pesLength;

			// The layout is PES header, then WavHeader, then samples. For example, a 14-byte
			// header, a 4-byte WavHeader and 960 scrambled bytes give a 978-byte array.
			Byte[] out_arr = new Byte[pesLength + WavHeader.Length + scrambled_buffer.Length];
			Array.Copy(pes_arr, out_arr, pesLength);
			Array.Copy(WavHeader, 0, out_arr, pesLength, WavHeader.Length);
			Array.Copy(scrambled_buffer, 0, out_arr, pesLength + WavHeader.Length, scrambled_buffer.Length);

			return out_arr;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override streams_in_ps GetClipInfo_streams_in_ps()
		{
			return ((AudioStreamInfo)mediaStreamInfo).GetClipInfo_streams_in_ps(GetPID(), ((AudioClipItem)clipItem).language);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_attributes GetPlayListStreamAttributes()
		{ return ((AudioStreamInfo)mediaStreamInfo).GetPlayListStreamAttributes(((AudioClipItem)clipItem).language); }
	}

	/// <summary>
	/// A stream that is always registered as primary, carries PTS and DTS in its PES headers and
	/// reports progress once per GOP start.
	/// </summary>
	public class PesMediaStream : MediaStream
	{
		/// <summary>
		/// Counts GOP starts. The value is passed to progress before it is incremented, so the
		/// first report is 0.
		/// </summary>
		private int iGopCounterToProgress;
		Boolean isHDR;

		/// <summary>
		/// HDR streams use 0x12A0 plus the unmasked stream number, so stream 2 gives 0x12A2.
		/// Otherwise the PID is 0x1200 with the low five bits, so stream 2 gives 0x1202.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override ushort GetPID()
		{
			if (isHDR)
			{ return (ushort)(0x12A0 + stream_number); }

			return (ushort)(0x1200 | stream_number & 0x1F);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PesMediaStream(
			UInt32 presentationStartTime,
			MediaStreamInfo mediaStreamInfo,
			ClipItem clipItem,
			Byte streamNumber,
			Boolean isHDR
		)
		: base(
			presentationStartTime,
			mediaStreamInfo,
			true,
			clipItem,
			streamNumber
		)
		{
			this.isHDR = isHDR;

			// Shifts source timestamps so that ZeroFrameTS lands on presentationStartTime, then
			// adds the clip offset in 90 kHz ticks, so offset_ms 10 adds 900. This line is outside
			// the try, so an OverflowException from Convert.ToInt32 propagates.
			PTS_DTS_offset = presentationStartTime - Convert.ToInt32(((PesStreamInfo)mediaStreamInfo).ZeroFrameTS) + clipItem.offset_ms * 90L;

			// Both values also take the first entry's PTS minus DTS gap off ZeroFrameTS. Any
			// exception here, such as a conversion overflow or a null entry, falls back to a fixed
			// DTS_offset and the unadjusted ZeroFrameTS.
			try
			{
				DTS_offset = presentationStartTime - Convert.ToInt32(((PesStreamInfo)mediaStreamInfo).ZeroFrameTS - (nextMomItem.pts - nextMomItem.dts)) + clipItem.offset_ms * 90L;
				// Example: ZeroFrameTS 10000, a gap of 3003 and offset_ms 1 give 10000 - 3003 - 90
				// = 6907.
				StartUpTS = Convert.ToInt64(((PesStreamInfo)mediaStreamInfo).ZeroFrameTS - (nextMomItem.pts - nextMomItem.dts)) - clipItem.offset_ms * 90L;
			}
			catch
			{
				DTS_offset = 54000000;
				StartUpTS = ((PesStreamInfo)mediaStreamInfo).ZeroFrameTS;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override Byte[] NextBuffer(out Int64 PTS, out Int64 frameSize, out Int64 PES_data_size)
		{
			PTS = -1;
			// frameSize stays 0 on the end-of-stream path, and PTS stays -1 on every path of this
			// method.
			frameSize = 0;

			Int64 currentFrameSizeBytes = 0;
			Boolean need_dts = false;

			PES_data_size = 0;

			if (nextMomItem.IsLastLine)
			{
				LastPacket((UInt32)(nextMomItem.pts + PTS_DTS_offset));
				mms.Close();
				return null;
			}

			currentFrameSizeBytes = nextMomItem.size;
			need_dts = nextMomItem.need_dts;

			frameSize = currentFrameSizeBytes;

			// Both timestamps are shifted by PTS_DTS_offset. The entry's need_dts decides whether
			// the header includes the DTS.
			PES_packet pes = new PES_packet(0xBD, (UInt32)(nextMomItem.pts + PTS_DTS_offset), (UInt32)(nextMomItem.dts + PTS_DTS_offset), need_dts, (Int32)currentFrameSizeBytes, 0);
			Byte[] pes_arr = pes.ToArray();

			Int32 pesLength = pes_arr.Length;

			PES_data_size = pes_arr.Length;

			Byte[] out_arr = new Byte[pesLength + currentFrameSizeBytes];

			Array.Copy(pes_arr, out_arr, pesLength);

			m_InFilePosition += mms.Read(out_arr, pesLength, (int)currentFrameSizeBytes);

			// Progress fires after the frame is read, and only for entries that begin a GOP.
			if (progress != null && nextMomItem.IsGopStart)
			{ progress(iGopCounterToProgress++); }

			return out_arr;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override streams_in_ps GetClipInfo_streams_in_ps()
		{
			// Pairs PesStreamInfo with a PresentationGraphicsClipItem for the language. Any other
			// types make the casts throw.
			return ((PesStreamInfo)mediaStreamInfo).GetClipInfo_streams_in_ps(GetPID(), ((PresentationGraphicsClipItem)clipItem).language);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_attributes GetPlayListStreamAttributes()
		{
			return ((PesStreamInfo)mediaStreamInfo).GetPlayListStreamAttributes(((PresentationGraphicsClipItem)clipItem).language);
		}

	}

	/// <summary>
	/// Follows the same packet layout as PesMediaStream but uses PIDs in the 0x14xx range and
	/// reports no progress.
	/// </summary>
	public class IesMediaStream : MediaStream
	{
		Boolean isHDR;
		/// <summary>
		/// HDR streams use 0x1480 plus the unmasked stream number, and other streams use 0x1400
		/// with the low five bits, so stream 1 gives 0x1481 or 0x1401.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override ushort GetPID()
		{
			if (isHDR)
			{ return (ushort)(0x1480 + stream_number); }

			return (ushort)(0x1400 | stream_number & 0x1F);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IesMediaStream(
			UInt32 presentationStartTime,
			MediaStreamInfo mediaStreamInfo,
			ClipItem clipItem,
			Byte streamNumber,
			Boolean isHDR
		)
		: base(
			presentationStartTime,
			mediaStreamInfo,
			true,
			clipItem,
			streamNumber
		)
		{
			this.isHDR = isHDR;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override Byte[] NextBuffer(out Int64 PTS, out Int64 frameSize, out Int64 PES_data_size)
		{
			PTS = -1;
			frameSize = nextMomItem.size;

			Int64 currentFrameSizeBytes = 0;
			Boolean need_dts = false;

			PES_data_size = 0;

			if (nextMomItem.IsLastLine)
			{
				LastPacket((UInt32)(nextMomItem.pts + PTS_DTS_offset));
				mms.Close();
				return null;
			}

			currentFrameSizeBytes = nextMomItem.size;
			need_dts = nextMomItem.need_dts;
			// Unlike PesMediaStream, this stream reports a PTS to the caller when it is the main
			// stream.
			PTS = isMain ? nextMomItem.pts + PTS_DTS_offset : -1;

			PES_packet pes = new PES_packet(0xBD, (UInt32)(nextMomItem.pts + PTS_DTS_offset), (UInt32)(nextMomItem.dts + PTS_DTS_offset), need_dts, (Int32)currentFrameSizeBytes, 0);
			Byte[] pes_arr = pes.ToArray();

			Int32 pesLength = pes_arr.Length;

			PES_data_size = pesLength;

			Byte[] out_arr = new Byte[pesLength + currentFrameSizeBytes];

			Array.Copy(pes_arr, out_arr, pesLength);

			m_InFilePosition += mms.Read(out_arr, pesLength, (int)currentFrameSizeBytes);

			return out_arr;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override streams_in_ps GetClipInfo_streams_in_ps()
		{
			return ((IesStreamInfo)mediaStreamInfo).GetClipInfo_streams_in_ps(GetPID(), ((InteractiveGraphicsClipItem)clipItem).language);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_attributes GetPlayListStreamAttributes()
		{ return ((IesStreamInfo)mediaStreamInfo).GetPlayListStreamAttributes(((InteractiveGraphicsClipItem)clipItem).language); }

	}

	#region MediaStreamInfo
	/// <summary>
	/// Wraps a MesReader and reads most stream properties from it on demand. Only the coding type
	/// is fixed in the constructor, so an unknown H.STREAM_TYPE makes construction throw.
	/// </summary>
	public abstract class MediaStreamInfo
	{
		private MesReader mesReader;
		public MesReader MesReader
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{ return mesReader; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public MediaStreamInfo(MesReader mes, Boolean isPrimary)
		{
			mesReader = mes;
			this.isPrimary = isPrimary;
			streamCodingType = GetMesStreamCodingType(mes, isPrimary);
		}

		protected Boolean isPrimary;
		private StreamCodingInfo.StreamCodingType streamCodingType;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static StreamCodingInfo.StreamCodingType GetMesStreamCodingType(MesReader mes, Boolean isPrimary)
		{
			// Maps the raw MES stream type to the coding enum, with 0x2B folded into x20 alongside
			// 0x20. Any unlisted value throws InvalidMesValueException carrying the file name, the
			// key and the raw text.
			switch (mes.GetInt("H.STREAM_TYPE"))
			{
				case 0x02:
					return StreamCodingInfo.StreamCodingType.x02;
				case 0x1B:
					return StreamCodingInfo.StreamCodingType.x1B;
				case 0x2B:
					return StreamCodingInfo.StreamCodingType.x20;
				case 0x20:
					return StreamCodingInfo.StreamCodingType.x20;
				case 0x24:
					return StreamCodingInfo.StreamCodingType.x24;
				case 0xEA:
					return StreamCodingInfo.StreamCodingType.xEA;
				case 0x80:
					return StreamCodingInfo.StreamCodingType.x80;
				case 0x81:
					return StreamCodingInfo.StreamCodingType.x81;
				case 0x82:
					return StreamCodingInfo.StreamCodingType.x82;
				case 0x83:
					return StreamCodingInfo.StreamCodingType.x83;
				case 0x84:
					return StreamCodingInfo.StreamCodingType.x84;
				case 0xA1:
					return StreamCodingInfo.StreamCodingType.xA1;
				case 0x85:
					return StreamCodingInfo.StreamCodingType.x85;
				case 0x86:
					return StreamCodingInfo.StreamCodingType.x86;
				case 0xA2:
					return StreamCodingInfo.StreamCodingType.xA2;
				case 0x90:
					return StreamCodingInfo.StreamCodingType.x90;
				case 0x91:
					return StreamCodingInfo.StreamCodingType.x91;
				default:
					throw new InvalidMesValueException(mes.FileName, "H.STREAM_TYPE", mes.GetValue("H.STREAM_TYPE"));
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static MediaStreamInfo GetMediaStreamInfo(MesReader mes, Boolean isPrimary)
		{
			// Reads the stream type again to choose the concrete subclass, so 0x2B and 0x20 both
			// yield MvcStreamInfo. The x90 and x91 kinds are built without the primary flag.
			switch (GetMesStreamCodingType(mes, isPrimary))
			{
				case StreamCodingInfo.StreamCodingType.x02:
					return new M2vStreamInfo(mes, isPrimary);

				case StreamCodingInfo.StreamCodingType.x1B:
					return new AvcStreamInfo(mes, isPrimary);

				case StreamCodingInfo.StreamCodingType.x20:
					return new MvcStreamInfo(mes, isPrimary);

				case StreamCodingInfo.StreamCodingType.x24:
					return new HevcStreamInfo(mes, isPrimary);

				case StreamCodingInfo.StreamCodingType.xEA:
					return new Vc1StreamInfo(mes, isPrimary);

				case StreamCodingInfo.StreamCodingType.x80:
					return new WavStreamInfo(mes, isPrimary);

				case StreamCodingInfo.StreamCodingType.x81:
					return new Ac3StreamInfo(mes, isPrimary);

				case StreamCodingInfo.StreamCodingType.x82:
					return new DtsStreamInfo(mes, isPrimary);

				case StreamCodingInfo.StreamCodingType.x83:
					return new MlpStreamInfo(mes, isPrimary);

				case StreamCodingInfo.StreamCodingType.x84:
					return new Ec3PrimaryStreamInfo(mes, isPrimary);

				case StreamCodingInfo.StreamCodingType.x85:
					return new DtsHDExceptXLLStreamInfo(mes, isPrimary);

				case StreamCodingInfo.StreamCodingType.x86:
					return new DtsHDXLLStreamInfo(mes, isPrimary);

				case StreamCodingInfo.StreamCodingType.xA1:
					return new Ec3SecondaryStreamInfo(mes, isPrimary);

				case StreamCodingInfo.StreamCodingType.xA2:
					return new DtsHDLBRStreamInfo(mes, isPrimary);

				case StreamCodingInfo.StreamCodingType.x90:
					return new PesStreamInfo(mes);

				case StreamCodingInfo.StreamCodingType.x91:
					return new IesStreamInfo(mes);

				default:
					return null;
			}
		}
		/// <summary>
		/// Opens a new MesReader on the given file and defers to the overload above.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static MediaStreamInfo GetMediaStreamInfo(string mesFileName, Boolean isPrimary)
		{ return GetMediaStreamInfo(new MesReader(mesFileName), isPrimary); }

		public string MesFileName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{ return this.MesReader.FileName; }
		}

		public StreamCodingInfo.StreamCodingType StreamCodingType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{ return streamCodingType; }
		}

		#region M2TS_DESCRIPTORS
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected abstract HDMV_descriptor[] GetHDMVDescriptors();

		/// <summary>
		/// Pairs the coding-type byte and the PID with whatever descriptors the subclass supplies.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public TS_program_map_section_2nd_loop_descriptor GetTS_program_map_section_2nd_loop_descriptor(ushort PID)
		{
			return new TS_program_map_section_2nd_loop_descriptor
					(
						(byte)StreamCodingType,
						PID,
						GetHDMVDescriptors()
					);
		}
		#endregion

		/// <summary>
		/// Read from H.REAL_MUX_SIZE as a signed 64-bit value and reinterpreted as unsigned, so a
		/// negative entry would become a very large count.
		/// </summary>
		public UInt64 PartsCount
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{ return (UInt64)this.MesReader.GetInt64("H.REAL_MUX_SIZE"); }
		}

		/// <summary>
		/// Returns the same value for every stream kind, whereas GetRxMb is overridable and
		/// defaults to 1440.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public int GetTB()
		{ return 512; }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual int GetRxMb()
		{ return 1440; }

		#region abstract_blyat
		[MethodImpl(MethodImplOptions.NoInlining)]
		public abstract streams_in_ps GetClipInfo_streams_in_ps(ushort PID);

		[MethodImpl(MethodImplOptions.NoInlining)]
		public abstract MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_attributes GetPlayListStreamAttributes();

		/// <summary>
		/// Subclasses override these to declare their family. I_fields_count defaults to 1.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual Boolean IsVideo() { return false; }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual Boolean IsAudio() { return false; }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual int I_fields_count() { return 1; }
		#endregion
	}

	/// <summary>
	/// Base for video info that reads format, frame rate and aspect ratio from MES header fields on
	/// every property access instead of caching them.
	/// </summary>
	public abstract class VideoStreamInfo : MediaStreamInfo
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool IsVideo()
		{ return true; }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public VideoStreamInfo(MesReader mes, Boolean isPrimary) : base(mes, isPrimary)
		{ }

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected StreamCodingInfo.VideoFormat GetVideoFormat()
		{ return (StreamCodingInfo.VideoFormat)this.MesReader.GetInt("H.VIDEO_FORMAT"); }

		public StreamCodingInfo.VideoFormat VideoFormat
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{ return GetVideoFormat(); }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected StreamCodingInfo.FrameRate GetFrameRate()
		{ return (StreamCodingInfo.FrameRate)this.MesReader.GetByte("H.FRAME_RATE"); }

		public StreamCodingInfo.FrameRate FrameRate
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{ return GetFrameRate(); }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected StreamCodingInfo.AspectRatio GetAspectRatio()
		{ return (StreamCodingInfo.AspectRatio)this.MesReader.GetByte("H.ASPECT_RATIO"); }

		public StreamCodingInfo.AspectRatio AspectRatio
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{ return GetAspectRatio(); }
		}

		/// <summary>
		/// Supplies exactly one video registration descriptor, built from the coding type and the
		/// three format fields.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override HDMV_descriptor[] GetHDMVDescriptors()
		{
			return new HDMV_descriptor[] 
			{ 
				new HDMV_video_registration_descriptor
				(
					(byte)StreamCodingType,
					(byte)VideoFormat,
					(byte)FrameRate,
					(byte)AspectRatio
				)
			};
		}

		/// <summary>
		/// The nested initializer fills members of the stream_coding_info instance that
		/// streams_in_ps already holds; it does not assign a new one.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override streams_in_ps GetClipInfo_streams_in_ps(ushort PID)
		{
			return new streams_in_ps()
			{
				stream_PID = PID,
				stream_coding_info = 
				{
					stream_coding_type = StreamCodingType,
					video_format = VideoFormat,
					frame_rate = FrameRate,
					aspect_ration = AspectRatio
				}
			};
		}

		/// <summary>
		/// The playlist record receives the coding type, format and frame rate, but no aspect
		/// ratio.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_attributes GetPlayListStreamAttributes()
		{
			return new MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_attributes()
			{
				stream_coding_type = StreamCodingType,
				video_format = VideoFormat,
				frame_rate = FrameRate
			};
		}

		/// <summary>
		/// Builds the record through the single-argument override, then sets cc_flag on it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public streams_in_ps GetClipInfo_streams_in_ps(ushort PID, bool cc_flag)
		{
			streams_in_ps o = GetClipInfo_streams_in_ps(PID);
			o.stream_coding_info.cc_flag = cc_flag;
			return o;
		}

		/// <summary>
		/// Profile and level come from the MAX section, and M2vStreamInfo uses both to choose its
		/// GetRxMb value.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual Byte GetProfile()
		{ return MesReader.GetByte("MAX.PROFILE"); }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual Byte GetLevel()
		{ return MesReader.GetByte("MAX.LEVEL"); }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Byte GetConstraintSet0Flag()
		{ return MesReader.GetByte("MAX.constraint_set0_flag"); }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Byte GetConstraintSet1Flag()
		{ return MesReader.GetByte("MAX.constraint_set1_flag"); }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Byte GetConstraintSet2Flag()
		{ return MesReader.GetByte("MAX.constraint_set2_flag"); }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Byte GetConstraintSet3Flag()
		{ return MesReader.GetByte("MAX.constraint_set3_flag"); }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual int Getmax_numbers_of_fields_in_GOP()
		{ return MesReader.GetInt("MAX.NumOfFieldsInGop"); }
	}

	public class M2vStreamInfo : VideoStreamInfo
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public M2vStreamInfo(MesReader mes, Boolean isPrimary)
			: base(mes, isPrimary)
		{ }

		/// <summary>
		/// Only profile 4 changes the result: level 4 or 6 gives 4800 and level 8 gives 1800. Any
		/// other combination, such as profile 4 with level 10, falls back to 1440.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int GetRxMb()
		{
			if (GetProfile() != 4)
			{ return base.GetRxMb(); }

			switch (GetLevel())
			{
				case 4:
				case 6:
					return 4800;
				case 8:
					return 1800;
				default:
					return base.GetRxMb();
			}
		}
	}

	/// <summary>
	/// Adds nothing to AvcStreamInfo beyond giving the types mapped to x20 their own class.
	/// </summary>
	public class MvcStreamInfo : AvcStreamInfo
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public MvcStreamInfo(MesReader mes, Boolean isPrimary)
			: base(mes, isPrimary)
		{ }
	}

	public class HevcStreamInfo : VideoStreamInfo
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public HevcStreamInfo(MesReader mes, Boolean isPrimary)
			: base(mes, isPrimary)
		{ }

		/// <summary>
		/// Returns a fixed value regardless of profile or level.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int GetRxMb()
		{
			return 11000;
		}

	}

	#endregion
}
