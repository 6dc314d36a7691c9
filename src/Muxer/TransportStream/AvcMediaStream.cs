/*
 * Turns a clip's video units into PES packets, one MOM index item per NextBuffer call. Each packet
 * is a PES header carrying the item's offset-adjusted pts and dts, followed by the item's bytes
 * read from the clip file. When the MES file marks the stream as SVC, two index items are read as
 * one payload.
 */
using System;
using System.Runtime.CompilerServices;
using Muxer.Project;

namespace Muxer.TransportStream
{
	public class AvcMediaStream:MediaStream
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public  override ushort GetPID()
		{
			// Primary streams use 0x1011. Any other stream uses 0x1B00 plus the low five bits of
			// stream_number, so stream 3 gives 0x1B03.
			return (UInt16)(is_primary?0x1011:0x1B00 | stream_number&0x1F);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]		
		public AvcMediaStream(uint presentationStartTime, MediaStreamInfo mediaStreamInfo, bool isPrimary, ClipItem clipItem, byte streamNumber):base(presentationStartTime, mediaStreamInfo, isPrimary, clipItem, streamNumber)
		{
		}

		int prog = 0;
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override byte[] NextBuffer(out Int64 PTS, out Int64 frameSize, out Int64 PES_data_size)
		{
			byte svc_type = this.mediaStreamInfo.MesReader.GetByte(0x1370);
			// A byte of 1 or 2 at this MES offset marks the stream as SVC.
			Boolean isSVC = (svc_type == 1) || (svc_type == 2);

			PTS = -1;
			frameSize = 0;

			Int64 size = 0;
			 Boolean need_dts = false;

			PES_data_size = 0;
			if (nextMomItem.IsLastLine)
			{
				// At the index's last line, the end event fires with the final timestamp, the
				// reader is closed and null means no more data.
				this.LastPacket((uint)(nextMomItem.pts + this.PTS_DTS_offset));
				this.mms.Close();
				return null;
			}

			size = nextMomItem.size;
			frameSize = size;
			need_dts = nextMomItem.need_dts;
			if (isSVC)
			{
				// A second index item is pulled and its size added, so both units are read as one
				// payload under nextMomItem's timestamps.
				MomItem next = mom.GetNextMomItem();
				size += next.size;
				frameSize = size;
			}

			// A PTS is reported only for GOP starts. Other units report -1.
			PTS = nextMomItem.IsGopStart ? nextMomItem.pts + this.PTS_DTS_offset : -1;
			// stream_id is 0xE0 ORed with the low four bits of stream_number, so stream 0x12 gives
			// 0xE2.
			PES_packet pesp = new PES_packet( ((byte)((this.stream_number & 0x0F) | 0xE0)), (uint)(nextMomItem.pts + this.PTS_DTS_offset), (uint)(nextMomItem.dts + this.PTS_DTS_offset), need_dts, (int)size, 0);
			byte[] pesp_data = pesp.ToArray();

			int PES_header_size = pesp_data.Length;
			// PES_data_size receives the header length, not the payload length.
			PES_data_size = pesp_data.Length;
			Byte[] data_in_buffer = new byte[PES_header_size + size];
			Array.Copy(pesp_data, data_in_buffer, PES_header_size);
			// The payload lands right after the header, and the position advances by the bytes
			// actually read.
			this.m_InFilePosition += this.mms.Read(data_in_buffer, PES_header_size, (int) size);
		if (this.progress != null)
				if (this.nextMomItem.IsGopStart) this.progress(prog++);
			return data_in_buffer;
		}	 
	}
}
