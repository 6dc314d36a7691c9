using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Muxer.Buffers;
using Muxer.ClipInfo;
using Muxer.Events;
using Muxer.Project;
using Muxer.Utils;
using StreamID = BDEditor.Constants.StreamID;

namespace Muxer.TransportStream
{
	/// <summary>
	/// Writes one clip's .m2ts: 192-byte source packets in arrival order, the elementary streams
	/// chosen by MediaStreamsController, with PAT, PMT and SIT at the start and repeated, and PCR
	/// packets on PID 0x1001. It fills the clip information of the clip as it goes.
	/// </summary>
	public class Transport_stream_writer
	{
		public delegate void OnProgressDelegate(int value, out bool abort);

		private const ushort PAT_PID = 0x0000;
		private const ushort PMT_PID = 0x0100;
		private const ushort SIT_PID = 0x001F;
		private const ushort PCR_PID = 0x1001;
		private const ushort NULL_PID = 0x1FFF;
		// 27 MHz ticks: a PCR at least every 50 ms, the tables every 100 ms.
		private const ulong PCR_INTERVAL = 1350000UL;
		private const ulong PSI_INTERVAL = 2700000UL;
		// An aligned unit holds 32 source packets (6144 bytes).
		private const int ALIGNED_UNIT = 32;

		public OnProgressDelegate progress;
		public OnWriteTSPack OnWriteTSPack;
		public string ip = "";
		public string hid = "";

		private Clip clip;
		private string fileName;
		private uint TS_recording_rate;
		private byte copyPermission;
		private MediaStreamsController controller;
		private ArrivalTimeStamp arrival_time_stamp;
		private bool aborted;
		private Stream output;
		private ulong SPNCount;
		private Dictionary<ushort, byte> counters = new Dictionary<ushort, byte>();

		public Transport_stream_writer(Clip clip, string fileName, uint TS_recording_rate, OnBufferUnderflow bufferUnderflow, OnUnrecognizedStream unrecognizedStream)
		{
			this.clip = clip;
			this.fileName = fileName;
			this.TS_recording_rate = TS_recording_rate;
			this.copyPermission = (byte)clip.copy_permision_indicator;
			this.controller = new MediaStreamsController(clip, TS_recording_rate, this.copyPermission, out this.arrival_time_stamp, bufferUnderflow, unrecognizedStream);
			this.controller.progress = new MediaStreamsController.OnProgressDelegate(this.OnControllerProgress);
		}

		public OnStreamReadEvent OnStreamRead
		{
			get { return this.controller.OnStreamRead; }
			set { this.controller.OnStreamRead = value; }
		}

		public int GetProgressMax()
		{
			return this.controller.GetProgressMax();
		}

		/// <summary>
		/// The live arrival clock shared with every converter, so a caller may move it.
		/// </summary>
		public ArrivalTimeStamp GetCurrentArrival()
		{
			return this.arrival_time_stamp;
		}

		private void OnControllerProgress(int value)
		{
			if (this.progress != null)
			{
				bool abort;
				this.progress(value, out abort);
				this.aborted |= abort;
			}
		}

		/// <summary>
		/// Seeds each converter's buffer model with the state the previous clip left for its PID.
		/// </summary>
		public void SetBuffers(StreamBuffer[] buffers)
		{
			if (buffers == null)
			{
				return;
			}
			foreach (MediaStreamToSourcePacketsConverter converter in this.controller.converters)
			{
				foreach (StreamBuffer buffer in buffers)
				{
					if (buffer == null || buffer.PID != converter.GetPID())
					{
						continue;
					}
					if (buffer is VideoBuffer)
					{
						converter.videoBuffer = (VideoBuffer)buffer;
						converter.videoBuffer.bufferUnderflow = converter.bufferUnderflow;
					}
					else if (buffer is AudioBuffer)
					{
						converter.audioBuffer = (AudioBuffer)buffer;
						converter.audioBufferExt = buffer.BufferExt as AudioBuffer;
					}
					else if (buffer is PGBuffer)
					{
						converter.pgBuffer = (PGBuffer)buffer;
					}
					else if (buffer is IGBuffer)
					{
						converter.igBuffer = (IGBuffer)buffer;
					}
				}
			}
		}

		public StreamBuffer[] GetBuffers()
		{
			List<StreamBuffer> list = new List<StreamBuffer>();
			foreach (MediaStreamToSourcePacketsConverter converter in this.GetConverters())
			{
				StreamBuffer buffer = converter.GetStreamBuffer();
				if (buffer != null)
				{
					list.Add(buffer);
				}
			}
			return list.ToArray();
		}

		public MediaStreamToSourcePacketsConverter[] GetConverters()
		{
			List<MediaStreamToSourcePacketsConverter> list = new List<MediaStreamToSourcePacketsConverter>(this.controller.converters);
			list.AddRange(this.controller.deletedConverters);
			return list.ToArray();
		}

		private void WritePacket(byte[] packet, ushort PID)
		{
			this.output.Write(packet, 0, 192);
			if (this.OnWriteTSPack != null)
			{
				this.OnWriteTSPack((int)this.clip.file_index, PID, this.arrival_time_stamp.LongTimeStamp);
			}
			this.SPNCount++;
			this.arrival_time_stamp.IncTime();
		}

		private void WriteSection(byte[] section, ushort PID)
		{
			byte counter;
			this.counters.TryGetValue(PID, out counter);
			BufferToSourcePacketsConverter converter = new BufferToSourcePacketsConverter(section, false, this.copyPermission, PID, 0, this.arrival_time_stamp, false, 0, 0);
			while (converter.IsNext())
			{
				this.WritePacket(converter.GetNext(ref counter), PID);
			}
			this.counters[PID] = counter;
		}

		/// <summary>
		/// An adaptation-only packet carrying the PCR of its own arrival time.
		/// </summary>
		private void WritePCR()
		{
			this.WriteEmpty(PCR_PID, new adaptation_field(184, this.arrival_time_stamp.Pcr).ToArray(), 2);
		}

		private void WriteEmpty(ushort PID, byte[] body, byte adaptation_field_control)
		{
			byte[] packet = new byte[192];
			new TP_extra_header(this.copyPermission, (uint)this.arrival_time_stamp.TimeStamp).WriteToBuffer(packet, 0);
			new Transport_packet_header(0, 0, PID, 0, adaptation_field_control).WriteToBuffer(packet, 4);
			for (int i = 8; i < 192; i++)
			{
				packet[i] = i - 8 < body.Length ? body[i - 8] : (byte)0xFF;
			}
			this.WritePacket(packet, PID);
		}

		private class EntryPoint
		{
			public long PTS;
			public long start;
			public long end = -1;
		}

		public string MuxOneTransportStream(Clpi clpi, Clpi mainEyeClip, Clpi secEyeClip, bool isSSIF, bool fakeMux)
		{
			Dictionary<ushort, List<EntryPoint>> entryPoints = new Dictionary<ushort, List<EntryPoint>>();
			string result = "";
			this.SPNCount = 0;
			try
			{
				using (this.output = new BufferedStream(new FileStream(this.fileName, FileMode.Create, FileAccess.Write, FileShare.Read), 1 << 20))
				{
					byte[] pat = new program_association_section().ToArray();
					byte[] pmt = new TS_program_map_section(1, new HDMV_descriptor[] { new HDMV_registration_descriptor(), new HDMV_copy_control_descriptor() }, this.controller.GetTS_program_map_section_2nd_loop_descriptor()).ToArray();
					byte[] sit = new selection_information_section(new Partial_transport_stream_descriptor[] { new Partial_transport_stream_descriptor(this.TS_recording_rate) }).ToArray();
					ulong startArrival = this.arrival_time_stamp.LongTimeStamp;
					this.WriteSection(pat, PAT_PID);
					this.WriteSection(pmt, PMT_PID);
					this.WriteSection(sit, SIT_PID);
					this.WritePCR();
					ulong lastPCR = this.arrival_time_stamp.LongTimeStamp;
					ulong lastPSI = lastPCR;
					this.controller.CreateVerificationBuffers(this.SPNCount, this.arrival_time_stamp.LongTimeStamp, startArrival);
					ulong arrivalSynchronization3D = 0UL;
					Dictionary<ushort, EntryPoint> openEntry = new Dictionary<ushort, EntryPoint>();
					while (!this.aborted)
					{
						long PTS, frameSize, audioPTS, currentDTS, PES_data_size;
						bool end_of_frame, endOfGOP;
						int I_fields_count, currentPID, dataSize;
						ulong inFactArrival;
						byte[] packet = this.controller.GetNextBuffer(out PTS, out frameSize, out end_of_frame, out I_fields_count, this.SPNCount, out currentPID, out audioPTS, out currentDTS, out inFactArrival, out dataSize, out PES_data_size, (int)this.clip.file_index, ref arrivalSynchronization3D, out endOfGOP, false);
						if (packet == null)
						{
							break;
						}
						this.controller.CalcVerificationBuffers(currentPID, audioPTS > 0, (ulong)audioPTS, (ulong)currentDTS, dataSize, PES_data_size, inFactArrival, this.SPNCount);
						ushort PID = (ushort)currentPID;
						if (PTS >= 0 && StreamID.IsVideo(PID))
						{
							EntryPoint ep = new EntryPoint { PTS = PTS & 0x1FFFFFFFFL, start = (long)this.SPNCount };
							if (!entryPoints.ContainsKey(PID))
							{
								entryPoints[PID] = new List<EntryPoint>();
							}
							entryPoints[PID].Add(ep);
							openEntry[PID] = ep;
						}
						if (end_of_frame && openEntry.ContainsKey(PID))
						{
							openEntry[PID].end = (long)this.SPNCount;
							openEntry.Remove(PID);
						}
						this.WritePacket(packet, PID);
						if (this.arrival_time_stamp.LongTimeStamp - lastPCR >= PCR_INTERVAL)
						{
							this.WritePCR();
							lastPCR = this.arrival_time_stamp.LongTimeStamp;
						}
						if (this.arrival_time_stamp.LongTimeStamp - lastPSI >= PSI_INTERVAL)
						{
							this.WriteSection(pat, PAT_PID);
							this.WriteSection(pmt, PMT_PID);
							lastPSI = this.arrival_time_stamp.LongTimeStamp;
						}
					}
					while (this.SPNCount % ALIGNED_UNIT != 0)
					{
						this.WriteEmpty(NULL_PID, new byte[0], 1);
					}
				}
			}
			catch (Exception ex)
			{
				result = ex.Message;
			}
			finally
			{
				this.output = null;
			}
			if (this.aborted && result == "")
			{
				result = "Muxing aborted: " + Path.GetFileName(this.fileName);
			}
			this.FillClipInfo(clpi, entryPoints);
			if (isSSIF)
			{
				this.FillExtentPoints(clpi, entryPoints);
			}
			if (fakeMux)
			{
				File.Delete(this.fileName);
			}
			return result;
		}

		/// <summary>
		/// A clip of a 3D pair may start a new extent at the aligned unit that holds each GOP start
		/// of its main video; the two eyes are matched on the GOPs' PTS.
		/// </summary>
		private void FillExtentPoints(Clpi clpi, Dictionary<ushort, List<EntryPoint>> entryPoints)
		{
			List<EntryPoint> gops;
			if (!entryPoints.TryGetValue(this.controller.GetMainPID(), out gops))
			{
				return;
			}
			clpi.SSPacks = gops.Select(ep => ep.start / ALIGNED_UNIT).ToArray();
			clpi.SSPackPTS = gops.Select(ep => (ulong)ep.PTS).ToArray();
			clpi.SSIndexMux = Enumerable.Range(1, Math.Max(gops.Count - 1, 0)).Select(i => (long)i).ToArray();
		}

		private void FillClipInfo(Clpi clpi, Dictionary<ushort, List<EntryPoint>> entryPoints)
		{
			clpi.clip_info.number_of_source_packets = (uint)this.SPNCount;
			STC_sequence stc = new STC_sequence();
			stc.PCR_PID = PCR_PID;
			stc.SPN_STC_start = 0;
			// The clip information counts presentation times in 45 kHz.
			stc.presentation_start_time = this.controller.presentation_start_time / 2;
			stc.presentation_end_time = this.controller.presentation_end_time / 2;
			ATC_sequence atc = new ATC_sequence();
			atc.SPN_ATC_start = 0;
			atc.STC_sequences = new STC_sequence[] { stc };
			clpi.sequence_info.ATC_sequences = new ATC_sequence[] { atc };
			if (clpi.program_info.program_sequences == null || clpi.program_info.program_sequences.Length == 0)
			{
				program_sequence ps = new program_sequence();
				ps.SPN_program_sequence_start = 0;
				ps.program_map_PID = PMT_PID;
				ps.streams = this.controller.Getstreams_in_ps();
				clpi.program_info.program_sequences = new program_sequence[] { ps };
			}
			List<EP_map_entries> maps = new List<EP_map_entries>();
			foreach (KeyValuePair<ushort, List<EntryPoint>> pair in entryPoints)
			{
				List<EP_coarse> coarses = new List<EP_coarse>();
				List<EP_fine> fines = new List<EP_fine>();
				for (int i = 0; i < pair.Value.Count; i++)
				{
					EntryPoint ep = pair.Value[i];
					ushort coarsePTS = (ushort)((ep.PTS >> 19) & 0x3FFF);
					// A coarse entry opens where the high PTS bits or the high SPN bits change.
					if (i == 0 || coarsePTS != (ushort)((pair.Value[i - 1].PTS >> 19) & 0x3FFF) || (ep.start >> 17) != (pair.Value[i - 1].start >> 17))
					{
						EP_coarse coarse = new EP_coarse();
						coarse.ref_to_EP_fine_id = (uint)i;
						coarse.PTS_EP_coarse = coarsePTS;
						coarse.SPN_EP_coarse = (uint)ep.start;
						coarses.Add(coarse);
					}
					EP_fine fine = new EP_fine();
					fine.PTS_EP_fine = (ushort)((ep.PTS >> 9) & 0x7FF);
					fine.SPN_EP_fine = (uint)(ep.start & 0x1FFFF);
					fine.SPN_real = ep.start;
					fine.SetI_end_position_offset(ep.start, ep.end < 0 ? ep.start : ep.end, this.TS_recording_rate);
					fines.Add(fine);
				}
				EP_map_entries entry = new EP_map_entries();
				entry.stream_PID_entries.stream_PID = pair.Key;
				entry.stream_PID_entries.ep_stream_type = Stream_PID_entries.EP_stream_type.epst1;
				entry.ep_map_for_one_stream_PIDs.ep_coarses = coarses.ToArray();
				entry.ep_map_for_one_stream_PIDs.ep_fine = fines.ToArray();
				maps.Add(entry);
			}
			clpi.cpi.ep_map.ep_map_entries = maps.ToArray();
		}
	}
}
