/*
 * Cuts a byte buffer into 192-byte source packets. Each packet is a TP_extra_header holding the
 * copy permission and the arrival time stamp, then a transport packet header, then payload.
 * Callers loop on IsNext and GetNext and pass the 4-bit continuity counter by reference, so it
 * carries on across buffers. When arrival correction is on, each packet's arrival time is raised
 * to at least start_arrival plus packet index times the stamp's Delta. This is written back into
 * the shared ArrivalTimeStamp. A short final chunk is padded either with an adaptation field or
 * with 0xFF bytes.
 */
using System;
using System.Security.AccessControl;

namespace Muxer.TransportStream
{
    public class BufferToSourcePacketsConverter
    {
        private byte[] m_buffer;
        /// <summary>
        /// When true, a final chunk shorter than 184 bytes is marked with adaptation_field_control
        /// 0x03 and padded by an adaptation field; otherwise the leftover bytes become 0xFF.
        /// </summary>
        private bool m_fill_by_adaptation;
        /// <summary>
        /// Read position in m_buffer; reaching m_buffer.Length means the buffer is used up.
        /// </summary>
        private int m_offset;
        private UInt16 m_PID;
        private byte m_transport_priority;
        private byte m_copy_permision_indicator;
        /// <summary>
        /// Held by reference, so GetNext's changes to LongTimeStamp are seen by whoever passed it
        /// in.
        /// </summary>
        private ArrivalTimeStamp m_arrival_time_stamp;
        private long m_start_arrival;
        private long m_arrival_length;

        private bool m_correct_arrival;
        /// <summary>
        /// Number of packets produced by this converter, used as the multiplier for the arrival
        /// correction; it is separate from the continuity counter.
        /// </summary>
        private int m_counter;
        private int m_arrival_step;

        /// <summary>
        /// Makes only the first packet carry payload_unit_start_indicator = 1.
        /// </summary>
        private bool first_packet;

        public BufferToSourcePacketsConverter(byte[] buffer, bool fill_by_adaptation, byte copy_permision_indicator,
            UInt16 PID, byte transport_priority, ArrivalTimeStamp arrival_time_stamp, bool correct_arrival,
            long start_arrival, long arrival_length)
        {
            first_packet = true;
            m_buffer = buffer;
            m_fill_by_adaptation = fill_by_adaptation;
            m_PID = PID;
            m_transport_priority = transport_priority;
            m_copy_permision_indicator = copy_permision_indicator;
            m_arrival_time_stamp = arrival_time_stamp;
            m_correct_arrival = correct_arrival;
            m_start_arrival = start_arrival;
            m_arrival_length = arrival_length;
        }

        /// <summary>
        /// Runs once, on the first GetNext, when correction is on, and takes the step from the
        /// stamp's Delta.
        /// </summary>
        private void CalcParameters()
        {
            m_arrival_step = (int)m_arrival_time_stamp.Delta;
        }

        /// <summary>
        /// Returns null once the buffer is used up. lastInFrame is true only for the packet holding
        /// the final partial chunk.
        /// </summary>
        public byte[] GetNext(ref byte counter, out bool lastInFrame)
        {
            lastInFrame = false;

            if (m_offset >= m_buffer.Length)
            {
                return null;
            }

            if (m_counter == 0 && m_correct_arrival)
            {
                CalcParameters();
            }

            if (m_correct_arrival)
            {
                // Example: start 1000, step 300, third packet (m_counter 2) gives 1600. The stamp
                // is set to 1600 only if it is not already higher, so it never moves backward.
                long new_arrival = (m_start_arrival + m_counter * m_arrival_step);

                if (m_arrival_time_stamp.LongTimeStamp <= (UInt64)new_arrival)
                {
                    m_arrival_time_stamp.LongTimeStamp = (UInt64)new_arrival;
                }
            }

            byte[] result = new byte[192];
            TP_extra_header extra_header = new TP_extra_header(m_copy_permision_indicator, (UInt32)m_arrival_time_stamp.TimeStamp);

            byte adaptation_field_control = 0x01;
            // 184 is the payload room left after the two 4-byte headers in a 192-byte packet.
            if (m_fill_by_adaptation && m_buffer.Length - m_offset < 184)
            {
                adaptation_field_control = 0x03;
            }

            Transport_packet_header transport_packet_header = new Transport_packet_header((byte) (first_packet ? 1 : 0), m_transport_priority, m_PID, counter, adaptation_field_control);

            byte pos = 0;
            byte[] temp = extra_header.ToArray();
            Array.Copy(temp, result, temp.Length);
            pos += (byte)temp.Length;
            temp = transport_packet_header.ToArray();
            Array.Copy(temp, 0, result, pos, temp.Length);
            pos += (byte)temp.Length;

            // With both headers at 4 bytes this is 184.
            byte free_size = (byte)(192 - pos);
            
            // If exactly free_size bytes remain, this packet is filled and lastInFrame stays
            // false; the next call returns null.
            if (m_buffer.Length - m_offset >= free_size) // not last
            {
                Array.Copy(m_buffer, m_offset, result, pos, free_size);
                m_offset += free_size;
            }
            else
            {
                lastInFrame = true;
                if (m_fill_by_adaptation)
                {
                    // The field is given the number of spare bytes: with 100 bytes left it gets
                    // 184 - 100 = 84.
                    adaptation_field adaptation_field = new adaptation_field((byte)(free_size - (m_buffer.Length - m_offset)));

                    temp = adaptation_field.ToArray();
                    Array.Copy(temp, 0, result, pos, temp.Length); // alignment_byte ...
                    pos += (byte)temp.Length;

                    // Fills whatever room is left after the adaptation field bytes from the
                    // remaining data.
                    Array.Copy(m_buffer, m_offset, result, pos, 192 - pos);
                    m_offset = m_buffer.Length;
                }
                else
                {
                    Array.Copy(m_buffer, m_offset, result, pos, m_buffer.Length - m_offset);
                    pos += (byte)(m_buffer.Length - m_offset);
                    m_offset = m_buffer.Length;
                    
                    // Pads the tail after the last data byte with 0xFF.
                    for (int i = pos; i < 192; i++)
                    {
                        result[i] = 0xFF;
                    }
                }
            }

            // The counter wraps at 4 bits: 15 becomes 0.
            counter = (byte)((counter + 1) % 16);
            first_packet = false;
            
            m_counter++;

            return result;
        }

        public byte[] GetNext(ref byte counter)
        {
            bool b;
            return GetNext(ref counter, out b);
        }

        /// <summary>
        /// A null buffer counts as empty.
        /// </summary>
        public bool IsNext()
        {
            if (m_buffer == null)
            {
                return false;
            }
            if (m_offset < m_buffer.Length)
            {
                return true;
            }
            return false;
        }
    }
}
