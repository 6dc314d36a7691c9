/*
 * Two headers that serialize themselves bit by bit through MyBitWriter. TP_extra_header writes 32
 * bits: 2 bits of copy permission, then 30 bits of arrival time stamp. Transport_packet_header
 * writes 32 bits: the 0x47 sync byte, three one-bit flags, a 13-bit PID, 2-bit scrambling control,
 * 2-bit adaptation field control and a 4-bit continuity counter. Each WriteToBitstream brackets
 * its writes with SaveBwLength and GetBwLengthDifferents to report how much the writer grew. The
 * overload taking ignore_PES_packet_length writes nothing and returns 0.
 */
using System;
using Muxer.Utils;

namespace Muxer.TransportStream
{
    public class TP_extra_header : Transport_stream_member
    {
        private byte m_copy_permission_indicator;
        private UInt32 m_arrival_time_stamp;

        public TP_extra_header(byte copy_permission_indicator, UInt32 arrival_time_stamp)
        {
            m_copy_permission_indicator = copy_permission_indicator;
            m_arrival_time_stamp = arrival_time_stamp;
        }

        public override UInt32 WriteToBitstream(MyBitWriter bw)
        {
            SaveBwLength(bw);
            bw.SetBits(m_copy_permission_indicator, 2);
            // Callers pass ArrivalTimeStamp.TimeStamp, which is already cut to 30 bits.
            bw.SetBits(m_arrival_time_stamp, 30);
            return GetBwLengthDifferents(bw);
        }

        public override UInt32 WriteToBitstream(MyBitWriter bw, bool ignore_PES_packet_length)
        {
            return 0;
        }
    }

    public class Transport_packet_header : Transport_stream_member
    {
        private byte m_sync_byte; // 0100 0111
        /// <summary>
        /// Never assigned, so it is always written as 0; the same holds for
        /// m_transport_scrambling_control.
        /// </summary>
        private byte m_transport_error_indicator;
        private byte m_payload_unit_start_indicator;
        private byte m_transport_priority;
        private UInt16 m_PID;
        private byte m_transport_scrambling_control;
        private byte m_adaptation_field_control;
        private byte m_continuity_counter;

        public Transport_packet_header(byte payload_unit_start_indicator, byte transport_priority, UInt16 PID,
            byte continuity_counter, byte adaptation_field_control)
        {
            m_sync_byte = 0x47;
            m_payload_unit_start_indicator = 1;
            m_adaptation_field_control = 1;

            // payload_unit_start_indicator is written as one bit, so callers pass 0 or 1.
            m_payload_unit_start_indicator = payload_unit_start_indicator;
            m_transport_priority = transport_priority;
            m_PID = PID;
            m_continuity_counter = continuity_counter;
            m_adaptation_field_control = adaptation_field_control;
        }

        public override UInt32 WriteToBitstream(MyBitWriter bw)
        {
            SaveBwLength(bw);
            bw.SetBits(m_sync_byte, 8);
            bw.SetBits(m_transport_error_indicator, 1);
            bw.SetBits(m_payload_unit_start_indicator, 1);
            bw.SetBits(m_transport_priority, 1);
            bw.SetBits(m_PID, 13);
            bw.SetBits(m_transport_scrambling_control, 2);
            bw.SetBits(m_adaptation_field_control, 2);
            // Only 4 bits are written; BufferToSourcePacketsConverter wraps the counter modulo 16
            // before passing it.
            bw.SetBits(m_continuity_counter, 4);
            return GetBwLengthDifferents(bw);
        }

        public override UInt32 WriteToBitstream(MyBitWriter bw, bool ignore_PES_packet_length)
        {
            return 0;
        }
    }
}
