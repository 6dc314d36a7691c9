/*
 * Turns a clip's video units into PES packets, one MOM index item per call, as a header with
 * offset-adjusted timestamps followed by the item's bytes from the clip file. When primary, its
 * PID is 0x1012, the PID whose payloads GetNextBuffer retags, and it reports GOP-start PTS only
 * when isMain is set. SVC streams read two index items as one payload.
 */
using System;
using System.Runtime.CompilerServices;
using Muxer.Project;

namespace Muxer.TransportStream
{
	public class MvcMediaStream:MediaStream	
	{
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public  override ushort GetPID()
		{
			// Primary gives 0x1012. Other streams get 0x1B00 ORed with the low five bits of
			// stream_number, so stream 2 gives 0x1B02.
			return (UInt16)(is_primary?0x1012:0x1B00 | stream_number&0x1F);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public MvcMediaStream(uint presentationStartTime, MediaStreamInfo mediaStreamInfo, bool isPrimary, ClipItem clipItem, byte streamNumber):base(presentationStartTime, mediaStreamInfo, isPrimary, clipItem, streamNumber)
		{
			
		}
		
		int prog = 0;
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override byte[] NextBuffer(out Int64 PTS, out Int64 frameSize, out Int64 PES_data_size)
		{

			byte svc_type = this.mediaStreamInfo.MesReader.GetByte(0x1370);
			// A byte of 1 or 2 at this MES offset selects the SVC path.
			Boolean isSVC = (svc_type == 1) || (svc_type == 2);

			PTS = -1;
			frameSize = 0;
			Int64 size = 0;
			Boolean need_dts = false;

			PES_data_size = 0;

			if (nextMomItem.IsLastLine)
			{
				// The end event receives the final line's timestamp, the file is closed, and null
				// ends the stream.
				this.LastPacket((uint) (nextMomItem.pts + this.PTS_DTS_offset));
				this.mms.Close();
				return null;
			}
			
			size = nextMomItem.size;
			frameSize = size;
			need_dts = nextMomItem.need_dts;

			if (isSVC)
			{
				// The extra item's size joins the payload. Timestamps still come from nextMomItem.
				MomItem next = mom.GetNextMomItem();
				size += next.size;
				frameSize = size;
			}

			// Only a GOP start on a stream with isMain set reports a PTS. This value also seeds
			// retagPTS in GetNextBuffer.
			PTS = nextMomItem.IsGopStart&&isMain ? nextMomItem.pts + this.PTS_DTS_offset : -1;

			PES_packet pesp = new PES_packet( ((byte)((this.stream_number & 0x0F) | 0xE0)), (uint)(nextMomItem.pts + this.PTS_DTS_offset), (uint)(nextMomItem.dts + this.PTS_DTS_offset), need_dts, (int)size, 0);
			byte[] pesp_data = pesp.ToArray();
			

			int PES_header_size = pesp_data.Length;
			// Holds the header length, not the payload size.
			PES_data_size = PES_header_size;
			Byte[] data_in_buffer = new byte[PES_header_size + size];
			Array.Copy(pesp_data, data_in_buffer, PES_header_size);
			// The payload is read straight after the header. The position advances by the count
			// Read returns, and progress counts GOP starts.
			this.m_InFilePosition += this.mms.Read(data_in_buffer, PES_header_size, (int) size);
		if (this.progress != null)
				if (this.nextMomItem.IsGopStart) this.progress(prog++);
			return data_in_buffer;
			
		}
	}
}
