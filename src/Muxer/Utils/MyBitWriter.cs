using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Muxer.Utils
{
    /// <summary>
    /// Builds a binary structure in memory, most significant bit first. Length and start-address
    /// fields are reserved under a key and filled in once the data they describe has been written.
    /// Lengths and addresses count bytes.
    /// </summary>
    public class MyBitWriter
    {
        private byte[] buffer = new byte[256];
        private long bitPos;
        // key -> { bit position of the field, its width in bits }
        private readonly Dictionary<object, long[]> sizes = new Dictionary<object, long[]>();
        private readonly Dictionary<object, long[]> addresses = new Dictionary<object, long[]>();

        /// <summary>Bytes written so far; a started byte counts.</summary>
        public int Length
        {
            get { return (int)((bitPos + 7) >> 3); }
        }

        public void SetBits(long value, int bitnum)
        {
            SetBits((ulong)value, bitnum);
        }

        /// <summary>Writes the low <paramref name="bitnum"/> bits of value, most significant first.</summary>
        public void SetBits(ulong value, int bitnum)
        {
            Reserve(bitPos + bitnum);
            PutBits(bitPos, value, bitnum);
            bitPos += bitnum;
        }

        public void FillByByte(int value, int bytenum)
        {
            for (int i = 0; i < bytenum; i++)
                SetBits(value & 0xFF, 8);
        }

        public void WriteASCIIString(string text)
        {
            AddBuffer(Encoding.ASCII.GetBytes(text));
        }

        public void AddBuffer(byte[] data)
        {
            foreach (byte b in data)
                SetBits(b, 8);
        }

        /// <summary>
        /// Reserves a length field that ends <paramref name="bytes"/> byte boundaries after the start
        /// of the current byte, so that after 4 bits a 2-byte field is 12 bits wide. Returns its byte
        /// position. A later reservation under the same key replaces this one.
        /// </summary>
        public long ReserveSize(object key, int bytes)
        {
            long pos = bitPos;
            int bits = bytes * 8 - (int)(bitPos & 7);
            sizes[key] = new long[] { pos, bits };
            SetBits(0, bits);
            return pos >> 3;
        }

        public void WriteSize(object key)
        {
            WriteSize(key, 0);
        }

        /// <summary>
        /// Fills the length field reserved under key with the number of bytes written after it, plus
        /// <paramref name="extra"/> bytes that follow later (a CRC, a payload). A key never reserved
        /// leaves nothing to fill.
        /// </summary>
        public void WriteSize(object key, int extra)
        {
            long[] field;
            if (!sizes.TryGetValue(key, out field)) return;
            long fieldEnd = (field[0] + field[1] + 7) >> 3;
            PutBits(field[0], (ulong)(Length - fieldEnd + extra), (int)field[1]);
        }

        /// <summary>Reserves a start-address field of <paramref name="bytes"/> bytes.</summary>
        public long ReserveAddress(object key, int bytes)
        {
            long pos = bitPos;
            addresses[key] = new long[] { pos, bytes * 8 };
            SetBits(0, bytes * 8);
            return pos >> 3;
        }

        public void WriteAddress(object key)
        {
            WriteAddress(key, 0);
        }

        /// <summary>
        /// Fills the address field reserved under key with the current length plus offset; callers
        /// pass minus the length at a block's start to make the address relative to that block. A key
        /// never reserved leaves nothing to fill.
        /// </summary>
        public void WriteAddress(object key, int offset)
        {
            long[] field;
            if (!addresses.TryGetValue(key, out field)) return;
            PutBits(field[0], (ulong)(Length + offset), (int)field[1]);
        }

        /// <summary>Overwrites <paramref name="bytes"/> bytes at byte position pos with value.</summary>
        public void WriteInPos(int pos, long value, int bytes)
        {
            PutBits((long)pos * 8, (ulong)value, bytes * 8);
        }

        /// <summary>
        /// Appends the MPEG-2 CRC-32 of the section. The PSI writers put the one-byte pointer_field
        /// before the section, so the CRC covers every byte after the first.
        /// </summary>
        public void WriteCRC()
        {
            uint crc = 0xFFFFFFFF;
            int length = Length;
            for (int i = 1; i < length; i++)
            {
                crc ^= (uint)buffer[i] << 24;
                for (int k = 0; k < 8; k++)
                    crc = (crc & 0x80000000) != 0 ? (crc << 1) ^ 0x04C11DB7 : crc << 1;
            }
            SetBits(crc, 32);
        }

        public byte[] GetBuffer()
        {
            byte[] result = new byte[Length];
            Array.Copy(buffer, result, result.Length);
            return result;
        }

        public void GetResultBuffer(out byte[] result)
        {
            result = GetBuffer();
        }

        public void WriteToFile(string fileName)
        {
            File.WriteAllBytes(fileName, GetBuffer());
        }

        private void Reserve(long bitCount)
        {
            long needed = (bitCount + 7) >> 3;
            if (needed <= buffer.Length) return;
            Array.Resize(ref buffer, (int)Math.Max(needed, buffer.Length * 2L));
        }

        private void PutBits(long pos, ulong value, int bits)
        {
            for (; bits >= 8 && (pos & 7) == 0; bits -= 8, pos += 8)
                buffer[pos >> 3] = bits - 8 < 64 ? (byte)(value >> (bits - 8)) : (byte)0;
            for (int i = bits - 1; i >= 0; i--, pos++)
            {
                int mask = 0x80 >> (int)(pos & 7);
                if (i < 64 && ((value >> i) & 1) != 0)
                    buffer[pos >> 3] |= (byte)mask;
                else
                    buffer[pos >> 3] &= (byte)~mask;
            }
        }
    }
}
