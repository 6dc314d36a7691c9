/*
 * Pairs a stream PID with its coding info. Mux writes the 16-bit PID and then lets the
 * StreamCodingInfo write its own fields directly after it.
 */
using System;
using System.ComponentModel;
using Muxer.ObjectEditorAttributes;
using Muxer.Utils;

namespace Muxer.ClipInfo
{
	[TypeConverter(typeof(PropertySorter))]
    public class streams_in_ps: FilterablePropertyBase, IMuxer
    {
        ushort pid;
        [PropertyOrder(10)]
        public UInt16 stream_PID
        {
            get { return pid; }
            set { pid = value; }
        }

        StreamCodingInfo streamCoding;
        [PropertyOrder(20)]
        public StreamCodingInfo stream_coding_info
        {
            get { return streamCoding; }
            set { streamCoding = value; }
        }

        
        public streams_in_ps()
        {
            // Creating the coding info here lets Mux call it on a new object; assigning null later
            // makes Mux throw.
            stream_coding_info = new StreamCodingInfo();
        }

    public void Mux(MyBitWriter bw)
    {
        bw.SetBits(stream_PID, 16);         // 16 bits
        stream_coding_info.Mux(bw);
    }
    }
}
