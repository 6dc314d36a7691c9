/*
 * Reads values most-significant bit first from a byte array. pos names the current byte, and
 * offset counts the bits of that byte not yet read, with 8 meaning the cursor sits on a byte
 * boundary. GetBits builds a big-endian long. It takes whole bytes when the cursor is aligned and
 * Count is a multiple of 8, and otherwise pulls single bits through Get1Bit. NextBits peeks by
 * restoring the cursor afterwards, and SetByteIndex re-aligns it.
 */
using System;
using System.Runtime.CompilerServices;

namespace BDEditor.BitStream
{
    public class BitStream
    {
        private byte[] Buffer;
        private int pos;
        private int offset;
        private int len;
        /// <summary>
        /// masks[k] holds the value of bit k, so masks[offset - 1] picks the next unread bit of the
        /// current byte.
        /// </summary>
        private int[] masks;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BitStream(byte[] Buffer, int BufferLen, int StartIdx)
        {
            masks = new int[8];
            this.Buffer = Buffer;
            this.pos = StartIdx;
            this.offset = 8;
            this.len = BufferLen;
            masks[0] = 0x01;
            masks[1] = 0x02;
            masks[2] = 0x04;
            masks[3] = 0x08;
            masks[4] = 0x10;
            masks[5] = 0x20;
            masks[6] = 0x40;
            masks[7] = 0x80;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public char[] GetChars(int Count)
        {
            char[] Res = new char[Count];
            for (int i = 0; i < Count; i++)
                Res[i] = (char)GetBits(8);
            return Res;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetString(int Count)
        {
            string Result = "";
            for (int i = 0; i < Count; i++)
                Result += ((char)GetBits(8)).ToString();

            return Result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public long GetBits(int Count)
        {
            try
            {
                long Result = 0;
                int cnt = Count;
                if (offset == 8 && (Count & 7) == 0)
                {
                    cnt = Count >> 3;
                    while (cnt > 0)
                    {
                        // Each new byte shifts the earlier ones up, so bytes 0x12 and 0x34 read
                        // with Count 16 give 0x1234.
                        Result = (Result << 8) | Buffer[pos];
                        pos++;
                        if (pos >= Buffer.Length)
                        {
                            pos = 0;
                            return Result;
                        }
                        cnt--;
                    }
                    return Result;
                }
                else
                {
                    // Example: with offset 8 and Buffer[pos] equal to 0xB5, GetBits(4) reads bits
                    // 1, 0, 1, 1 and returns 11, leaving offset at 4 on the same byte.
                    while (cnt > 0)
                    {
                        long l = Get1Bit();
                        Result = (Result << 1) | l;
                        cnt--;
                    }
                    return Result;
                }
            }
            catch (IndexOutOfRangeException)
            {
            }
            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public long NextBits(int Count)
        {
            // Saves the cursor so the read can be undone, which lets callers look ahead without
            // consuming bits.
            int pos1 = pos;
            int offset1 = offset;
            long Result = 0;
            Result = GetBits(Count);
            pos = pos1;
            offset = offset1;
            return Result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public long Get1Bit()
        {
            // Past the end, each call yields a 0 bit without moving, so a bit-wise read that runs
            // off the buffer is padded with zeros.
            if (pos >= Buffer.Length)
                return 0;

            long Result = ((Buffer[pos]) & masks[offset - 1]) >> (offset - 1);
            offset--;
            if (offset == 0)
            {
                offset = 8;
                pos++;
                if (pos >= Buffer.Length)
                    return Result;
            }
            return Result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetByteIndex()
        {
            return pos;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetByteIndex(int ByteIndex)
        {
            pos = ByteIndex;
            // Setting a byte index drops any partial-byte position, so the next read starts at bit
            // 7 of that byte.
            offset = 8;
        }
    }
}
