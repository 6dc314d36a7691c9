/*
 * Base for stream elements that write themselves into a MyBitWriter. Subclasses implement the two
 * WriteToBitstream overloads. The helpers turn one write into a byte array, copy it into a
 * caller's array, or write it to a Stream, each time using a fresh writer.
 */
using System;
using System.Security.Permissions;
using Muxer.Utils;

namespace Muxer.TransportStream
{
    public abstract class Transport_stream_member
    {
        /// <summary>
        /// Writer length saved by SaveBwLength. One value per instance, so a second SaveBwLength on
        /// the same object before GetBwLengthDifferents replaces it.
        /// </summary>
        private int _bw_length;

        public abstract UInt32 WriteToBitstream(MyBitWriter bw);
        public abstract UInt32 WriteToBitstream(MyBitWriter bw, bool ignore_PES_packet_length);

        protected void SaveBwLength(MyBitWriter bw)
        {
            _bw_length = bw.Length;
        }

        protected UInt32 GetBwLengthDifferents(MyBitWriter bw)
        {
            return (UInt32)(bw.Length - _bw_length);
        }

        public byte[] ToArray()
        {
            MyBitWriter bw = new MyBitWriter();
            WriteToBitstream(bw);
            return bw.GetBuffer();
        }

        public byte[] ToArray(bool ignore_PES_packet_length)
        {
            MyBitWriter bw = new MyBitWriter();
            WriteToBitstream(bw, ignore_PES_packet_length);
            return bw.GetBuffer();
        }

        /// <summary>
        /// Returns the byte count copied. The buffer must have room from startPosition onward, or
        /// the array index throws.
        /// </summary>
        public uint WriteToBuffer(byte[] buffer, uint startPosition)
        {
            byte[] data = this.ToArray();
            uint i = (uint)data.Length;
            for (uint x = 0; x < i; x++)
            {
                buffer[x + startPosition] = data[x];
            }
            return i;
        }

        public uint WriteToBuffer(byte[] buffer)
        {
            return WriteToBuffer(buffer, 0);
        }

        /// <summary>
        /// Returns the number of bytes handed to the stream.
        /// </summary>
        public uint WriteToStream(System.IO.Stream stream)
        {
            byte[] data = this.ToArray();
            stream.Write(data, 0, data.Length);
            return (uint)data.Length;
        }
    }
}
