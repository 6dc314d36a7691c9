/*
 * Reads a byte array as a most-significant-bit-first stream of bit fields, with a byte index and a
 * countdown bit index as the read position. GetBits reads whole bytes when the position is byte
 * aligned and otherwise pulls single bits through Get1Bit. NextBits peeks by saving and restoring
 * both indexes, and SetByteIndex realigns the position to a byte boundary.
 */
using System;

namespace Demuxer.BitStream
{
    public class BitStream
    {
        byte[] m_Buffer;
        int m_CurrentBuffByteIndex;
        /// <summary>
        /// Counts the unread bits of the current byte from 8, meaning the top bit is next, down to
        /// 1; reaching 0 turns straight back into 8 and the byte index advances.
        /// </summary>
        int m_CurrentBuffBitIndex;
        int m_BufferLength;

        int[] m_BitLuminance;

        public BitStream(byte[] Buffer, int BufferLen, int StartIdx)
        {
            this.m_BitLuminance = new int[8];
            this.m_Buffer = Buffer;
            this.m_CurrentBuffByteIndex = StartIdx;
            this.m_CurrentBuffBitIndex = 8;
            this.m_BufferLength = BufferLen;

            this.m_BitLuminance[0] = 0x01;
            this.m_BitLuminance[1] = 0x02;
            this.m_BitLuminance[2] = 0x04;
            this.m_BitLuminance[3] = 0x08;
            this.m_BitLuminance[4] = 0x10;
            this.m_BitLuminance[5] = 0x20;
            this.m_BitLuminance[6] = 0x40;
            this.m_BitLuminance[7] = 0x80;
        }

        public char[] GetChars(int Count)
        {
            char[] Buffer = new char[Count];
            int idx;

            for (idx = 0; idx < Count; idx++)
            {
                Buffer[idx] = (char)this.GetBits(8);
            }

            return Buffer;
        }

        public string GetString(int Count)
        {

            string Str = "";

            for (int idx = 0; idx < Count; idx++)
            {
                Str += ((char)this.GetBits(8)).ToString();
            }

            return Str;
        }

        public long GetBits(int Count)
        {
            try
            {
                long Ret = 0;
                int RetryCount = Count;
                long Bit;

                // Whole bytes are shifted in only when the position is byte aligned and Count is a
                // multiple of 8. For example, Count 16 over bytes 0x12, 0x34 yields 0x1234; the
                // low 8 bits are zero after the shift, so the XOR acts as OR.
                if ((m_CurrentBuffBitIndex == 8) && ((Count & 0x07) == 0))
                {
                    RetryCount = Count >> 3;

                    while (RetryCount > 0)
                    {
                        Ret = Ret << 8 ^ m_Buffer[m_CurrentBuffByteIndex++];
                        // Reaching the buffer's end resets the byte index to 0 and returns only
                        // the bytes gathered so far.
                        if (m_CurrentBuffByteIndex >= m_Buffer.Length)
                        {
                            m_CurrentBuffByteIndex = 0;
                            return Ret;
                        }
                        --RetryCount;
                    }
                    return Ret;
                }

                while (RetryCount > 0)
                {
                    Bit = Get1Bit();
                    Ret = (Ret << 1) ^ Bit;
                    RetryCount--;
                }
                return Ret;
            }
            catch (IndexOutOfRangeException)
            {
                return 0;
            }
        }

        public long NextBits(int Count)
        {

            int SavBuffIdx;
            int SavBits;
            long Ret;

            // Both indexes are saved because GetBits can move either one, including the wrap to
            // byte 0, so restoring them makes this a pure peek.
            SavBuffIdx = m_CurrentBuffByteIndex;
            SavBits = m_CurrentBuffBitIndex;

            Ret = GetBits(Count);

            m_CurrentBuffByteIndex = SavBuffIdx;
            m_CurrentBuffBitIndex = SavBits;

            return (Ret);
        }

        public long Get1Bit()
        {
            // Past the end, 0 is returned without moving the position, so every further read
            // yields zero bits.
            if (m_CurrentBuffByteIndex >= m_Buffer.Length)
            {
                return 0;
            }

            // Masks the current bit and shifts it down to 0 or 1. For example, byte 0xA0 at bit
            // index 8 uses mask 0x80 and gives 1, and at index 7 uses 0x40 and gives 0.
            long Bit = (m_Buffer[m_CurrentBuffByteIndex] & m_BitLuminance[m_CurrentBuffBitIndex - 1]) >> (m_CurrentBuffBitIndex - 1);
            m_CurrentBuffBitIndex--;
            if (m_CurrentBuffBitIndex == 0)
            {
                m_CurrentBuffBitIndex = 8;
                m_CurrentBuffByteIndex++;
                // The bit already extracted is still returned when this step reaches the end, so
                // the last bit of the buffer reads as stored.
                if (m_CurrentBuffByteIndex >= m_Buffer.Length)
                {
                    return Bit;
                }
            }
            return Bit;
        }

        public int GetByteIndex()
        {
            return this.m_CurrentBuffByteIndex;
        }

        public void SetByteIndex(int ByteIndex)
        {
            this.m_CurrentBuffByteIndex = ByteIndex;
            // Setting the bit index to 8 drops any partly read byte, so the next read starts at
            // its top bit.
            this.m_CurrentBuffBitIndex = 8;
        }
    }
}
