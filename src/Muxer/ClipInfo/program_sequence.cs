/*
 * Describes one program sequence. Mux writes a 32-bit start packet number, the 16-bit program map
 * PID, an 8-bit stream count and a zero byte, then each streams_in_ps entry in order.
 */
using System;
using System.ComponentModel;
using Muxer.ObjectEditorAttributes;
using Muxer.Utils;

namespace Muxer.ClipInfo
{
	[TypeConverter(typeof(PropertySorter))]
    public class program_sequence: FilterablePropertyBase, IMuxer
    {
        uint spn_program_sequence_start;
        [PropertyOrder(10)]
        public UInt32 SPN_program_sequence_start
        {
            get { return spn_program_sequence_start; }
            set { spn_program_sequence_start = value; }
        }
        ushort program_map_pid;
        [PropertyOrder(20)]
        public UInt16 program_map_PID
        {
            get { return program_map_pid; }
            set { program_map_pid = value; }
        }
        streams_in_ps[] streams_in_ps;
        [PropertyOrder(30)]
        [TypeConverter(typeof(ArrayTypeConverter))]
        public streams_in_ps[] streams
        {
            get { return streams_in_ps; }
            set { streams_in_ps = value; }
        }

       
         public program_sequence()
        {
            // The program map PID defaults to 0x0100, and the empty streams array makes Mux write
            // a count of 0.
            program_map_pid = 0x0100;
            streams = new streams_in_ps[0];
        }
        public void Mux(MyBitWriter bw)
        {
            bw.SetBits(SPN_program_sequence_start, 32);     // 32 bits
            bw.SetBits(program_map_PID, 16);                // 16 bits
            // The stream count takes 8 bits, so no more than 255 streams fit.
            bw.SetBits(streams.Length, 8);                  // 8 bits
            bw.FillByByte(0x0, 1);

            foreach (streams_in_ps stream in streams)
                stream.Mux(bw);
        }
    }
}
