/*
 * Emits a clip's video units as PES packets, one MOM index item per call. Each packet is a PES
 * header with offset-adjusted timestamps, followed by the item's bytes read from the clip file.
 */
using System;
using System.Runtime.CompilerServices;
using Muxer.Project;

namespace Muxer.TransportStream
{
	public class M2vMediaStream:MediaStream
	{
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public  override ushort GetPID()
		{
			// Primary gives 0x1011. Otherwise the PID is 0x1B00 ORed with the low five bits of
			// stream_number, e.g. 0x1B05 for stream 5.
			return (UInt16)(is_primary?0x1011:0x1B00 | stream_number&0x1F);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public M2vMediaStream(uint presentationStartTime, MediaStreamInfo mediaStreamInfo, bool isPrimary, ClipItem clipItem, byte streamNumber):base(presentationStartTime, mediaStreamInfo, isPrimary, clipItem, streamNumber)
		{
			
		}

		int prog = 0;
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override byte[] NextBuffer(out Int64 PTS, out Int64 frameSize, out Int64 PES_data_size)
		{
			 PTS = -1;
			frameSize = 0;
			Int64 size = 0;
			 Boolean need_dts = false;
			PES_data_size = 0;

			if (nextMomItem.IsLastLine)
			{
				// The final index line carries only a timestamp for the end event. The file is
				// closed and null is returned.
				this.LastPacket((uint)(nextMomItem.pts + this.PTS_DTS_offset));
			 this.mms.Close();

				return null;
			}

			size = nextMomItem.size;
			need_dts = nextMomItem.need_dts;

			frameSize = size;

			// Only GOP starts report a PTS. Other units report -1.
			PTS = nextMomItem.IsGopStart ? nextMomItem.pts + this.PTS_DTS_offset : -1;
			// stream_id is 0xE0 ORed with the low four bits of stream_number. pts and dts are both
			// shifted by PTS_DTS_offset.
			PES_packet pesp = new PES_packet( ((byte)((this.stream_number & 0x0F) | 0xE0)), (uint)(nextMomItem.pts + this.PTS_DTS_offset), (uint)(nextMomItem.dts + this.PTS_DTS_offset), need_dts, (int)size, 0);
			byte[] pesp_data = pesp.ToArray();
			
			int PES_header_size = pesp_data.Length;
			// This out value holds the PES header length.
			PES_data_size = pesp_data.Length;

			Byte[] data_in_buffer = new byte[PES_header_size + size];
			Array.Copy(pesp_data, data_in_buffer, PES_header_size);
			// Bytes go directly after the header. m_InFilePosition grows by the count Read
			// returns.
			this.m_InFilePosition += this.mms.Read(data_in_buffer, PES_header_size, (int) size);
			if (this.progress != null)
				if (this.nextMomItem.IsGopStart) this.progress(prog++);
			return data_in_buffer;
			
		}
	}
}
