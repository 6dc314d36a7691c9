/*
 * Reads bit fields most significant bit first. BitStreamReader reads from a FileStream through a
 * 64 KiB window. BitArrayReader reads from a byte array and adds H.264 Exp-Golomb codes and an
 * RBSP trailing-bit test. The bit reads of both raise UeofException when they run out of data. The
 * stream reader keeps 8 spare bytes after its window, so a read of up to 64 bits that starts
 * inside the window finishes before GetBits, or an alignment step, slides the window forward.
 * FramesFIFO keeps the last values added in a ring and sums them.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace Muxer.Mom
{
    public class BitStreamReader
    {
        /// <summary>
        /// Window size. The buffer holds this plus 8 spare bytes.
        /// </summary>
        private const int stream_buffer_size = 65536;
        private FileStream stream;
        private byte[] stream_buffer;
        /// <summary>
        /// File offset of stream_buffer[0]. The constructor leaves it at 0, so Position gives file
        /// offsets only when the stream starts at offset 0.
        /// </summary>
        private long bufStartPos;
        /// <summary>
        /// Index of the current byte in stream_buffer. It can pass stream_buffer_size until a
        /// refill subtracts the window size. bit_pos is the bit within that byte, 0 to 7, counted
        /// from the most significant bit.
        /// </summary>
        private Int32 position;
        private byte bit_pos;
        /// <summary>
        /// Count of bytes in stream_buffer that came from the file.
        /// </summary>
        private Int32 num_valid;

        /// <summary>
        /// Reads n bits without refilling. With bit_pos 2 and byte 10110110, n = 3 shifts the byte
        /// left by 2 to 11011000 (kept as a byte) and then right by 5, giving 6. bit_pos becomes 5.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private UInt64 Fetch_bits(byte n)
        {

            if (position >= num_valid)
            {
                throw new UeofException();
            }

            UInt64 ret;
            if (n <= 8 - bit_pos)
            {
                ret = (UInt64)((byte)(stream_buffer[position] << (byte)bit_pos) >> (byte)(8 - n));
                bit_pos += n;

                if (bit_pos == 8)
                {
                    position++;
                    bit_pos = 0;
                }
            }
            else
            {
                // When the bits cross a byte, n becomes the count still needed after this byte,
                // and the byte's remaining bits are moved up to bit n. With bit_pos 6 and n 5, n
                // becomes 3 and the low bits 11 become 11000. The top three bits of the next byte
                // complete the value, and bit_pos ends at 3.
                n -= (byte)(8 - bit_pos);
                ret = (byte)(stream_buffer[position] << bit_pos);
                if (n < bit_pos)
                    ret = ret >> ((byte)bit_pos - n);
                else
                    ret = ret << (n - (byte)bit_pos);
                position++;
                while (n >= 8)
                {
                    if (position >= num_valid)
                    {
                        throw new UeofException();
                    }

                    n -= 8;
                    ret |= ((UInt64)stream_buffer[position] << n);
                    position++;
                }

                // The end check applies only when bits remain to be taken from the last byte.
                if ((n > 0) && position >= num_valid)
                {
                    throw new UeofException();
                }

                ret |= (((UInt64)stream_buffer[position]) >> (byte)(8 - n));
                bit_pos = n;
            }
            return ret;
        }

        /// <summary>
        /// Slides the window forward by stream_buffer_size. The 8 spare bytes become the first 8,
        /// and the next bytes are read after them. After the constructor has read 65544 bytes,
        /// bufStartPos becomes 65536 and position 65537 becomes 1, which is the same file byte.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateBufStartPos()
        {
            bufStartPos = stream.Position - 8;
            for (int i = 0; i < 8; i++)
            {
                stream_buffer[i] = stream_buffer[stream_buffer_size + i];
            }

            Int32 tmp = stream.Read(stream_buffer, 8, stream_buffer_size);

            position -= stream_buffer_size;

            num_valid = tmp + 8;
        }

        /// <summary>
        /// Fills the whole buffer, window and spare bytes, in one read. A short file leaves
        /// num_valid below the buffer size.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public BitStreamReader(FileStream stream)
        {
            stream_buffer = new byte[stream_buffer_size + 8];
            num_valid = stream_buffer_size + 8;
            this.stream = stream;

            Int32 wasRead = stream.Read(stream_buffer, 0, stream_buffer_size + 8);
            num_valid = wasRead;
        }

        public Int64 Position
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return bufStartPos + position; }
            // Drops any partly read byte first. A target inside [bufStartPos, bufStartPos + 65536)
            // only moves position without reading. Any other target seeks the stream and refills
            // from there.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (bit_pos != 0)
                {
                    bit_pos = 0;
                    position++;
                    if (position >= num_valid)
                    {
                        throw new UeofException();
                    }

                    if (position >= stream_buffer_size)
                    {
                        UpdateBufStartPos();
                    }
                }

                if (value >= bufStartPos && value < bufStartPos + stream_buffer_size)
                {
                    position = (int)(value - bufStartPos);
                    return;
                }

                stream.Position = value;
                bufStartPos = value;
                Int32 wasRead = stream.Read(stream_buffer, 0, stream_buffer_size + 8);
                position = 0;
                num_valid = wasRead;
            }
        }

        public Int64 Length
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return stream.Length; }
        }

        public String FileName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return stream.Name; }
        }

        /// <summary>
        /// True once the byte position reaches the count of bytes read into the buffer.
        /// </summary>
        public Boolean Eof
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return position >= num_valid; }
        }

        public Boolean ByteAligned
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return bit_pos == 0; }
        }

        /// <summary>
        /// Peeks: position and bit_pos are put back, so the next GetBits returns the same bits.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public UInt64 NextBits(byte count)
        {
            Int32 newPosition = position;
            byte newBitPos = bit_pos;
            UInt64 ret = Fetch_bits(count);
            position = newPosition;
            bit_pos = newBitPos;
            return ret;
        }

        /// <summary>
        /// Reads up to 64 bits. The refill after the read is safe because the spare bytes held any
        /// bits past the window.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public UInt64 GetBits(byte count)
        {
            UInt64 ret = Fetch_bits(count);

            if (position >= stream_buffer_size)
            {
                UpdateBufStartPos();
            }

            return ret;
        }
        /// <summary>
        /// Aligns to a byte, then moves to the first 00 00 01 sequence at or after it, leaving
        /// position on its first zero byte. When no sequence is found before the data ends,
        /// position is set to num_valid, so Eof becomes true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void M2vNextStartCode()
        {
            if (bit_pos != 0)
            {
                bit_pos = 0;
                position++;
                if (position >= num_valid)
                {
                    throw new UeofException();
                }

                if (position >= stream_buffer_size)
                {
                    UpdateBufStartPos();
                }
            }
            for (; ; )
            {
                // The last start index is capped at num_valid - 3 so that i + 2 stays inside the
                // read data. It is also capped at stream_buffer_size, so a match can reach into
                // the spare bytes but can start no later than the first byte past the window.
                int count = Math.Min(num_valid - 3, stream_buffer_size);

                int i;
                for (i = position; i <= count; i++)
                {
                    if (stream_buffer[i] == 0x0
                    && stream_buffer[i + 1] == 0x0
                    && stream_buffer[i + 2] == 0x1)
                    {
                        position = i;
                        if (position >= stream_buffer_size)
                        {
                            UpdateBufStartPos();
                        }

                        break;
                    }
                }

                if (i <= count)
                {
                    break;
                }

                // When nothing is found, position is count + 1, and the refill subtracts the
                // window size. The scan therefore resumes at the first byte not yet tested. With
                // count 65536 it resumes at buffer index 1, which holds file byte 65537.
                position = i;
                if (position + 2 >= num_valid)
                {
                    position = num_valid;
                    break;
                }

                UpdateBufStartPos();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Close()
        {
            stream.Close();
        }

        /// <summary>
        /// Aligns to a byte, then skips Length bytes. A target inside the window only moves
        /// position. Otherwise the stream seeks to the absolute offset and the buffer is refilled
        /// from there.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SkipBytes(Int64 Length)
        {
            if (bit_pos != 0)
            {
                bit_pos = 0;
                position++;
                if (position >= num_valid)
                {
                    throw new UeofException();
                }

                if (position >= stream_buffer_size)
                {
                    UpdateBufStartPos();
                }
            }

            if (position + Length < stream_buffer_size)
            {
                position += (Int32)Length;
                return;
            }

            bufStartPos += position + Length;
            stream.Position = bufStartPos;
            num_valid = stream.Read(stream_buffer, 0, stream_buffer_size + 8);
            position = 0;
            bit_pos = 0;
        }
    }
    /// <summary>
    /// Reads from the byte array in the public buffer. _bufferPos is the byte index and
    /// _bufferPosAdditional is the bit within it, 0 to 7 from the most significant bit.
    /// GetBufferPos, GetBufferPosAdditional and SetPos save and restore that pair.
    /// </summary>
    public class BitArrayReader
    {
        public byte[] buffer;

        private int _bufferPos;

        private byte _bufferPosAdditional;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reset()
        {
            _bufferPos = 0;
            _bufferPosAdditional = 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetBufferPos()
        {
            return _bufferPos;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte GetBufferPosAdditional()
        {
            return _bufferPosAdditional;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetPos(int bufferPos, byte bufferPosAdditional)
        {
            _bufferPos = bufferPos;
            _bufferPosAdditional = bufferPosAdditional;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BitArrayReader(byte[] buffer)
        {
            this.buffer = buffer;
        }

        /// <summary>
        /// The entry check is strict: a read whose last bit is the buffer's last bit also throws.
        /// That keeps buffer[_bufferPos] inside the array for the final OR below, which reads it
        /// even when no bits remain.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private UInt64 Fetch_bits(byte n)
        {
            if ((_bufferPos << 3) + _bufferPosAdditional + n >= (buffer.Length << 3))
            {
                throw new UeofException();
            }

            UInt64 ret;
            if (n <= 8 - _bufferPosAdditional)
            {
                ret = (UInt64)((byte)(buffer[_bufferPos] << _bufferPosAdditional) >> (byte)(8 - n));
                _bufferPosAdditional += n;
                if (_bufferPosAdditional == 8)
                {
                    _bufferPos++;
                    _bufferPosAdditional = 0;
                }
            }
            else
            {
                n -= (byte)(8 - _bufferPosAdditional);
                ret = (byte)(buffer[_bufferPos] << _bufferPosAdditional);
                if (n < _bufferPosAdditional)
                {
                    ret >>= (byte)_bufferPosAdditional - n;
                }
                else
                {
                    ret <<= n - _bufferPosAdditional;
                }

                _bufferPos++;
                while (n >= 8)
                {
                    if (_bufferPos >= buffer.Length)
                    {
                        throw new UeofException();
                    }

                    n -= 8;
                    ret |= (ulong)buffer[_bufferPos] << n;
                    _bufferPos++;
                }

                ret |= (ulong)buffer[_bufferPos] >> 8 - n;
                _bufferPosAdditional = n;
            }
            return ret;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public UInt64 NextBits(byte count)
        {
            int bufferPos = _bufferPos;
            byte bufferPosAdditional = _bufferPosAdditional;
            ulong result = Fetch_bits(count);
            _bufferPos = bufferPos;
            _bufferPosAdditional = bufferPosAdditional;
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public UInt64 GetBits(byte count)
        {
            return Fetch_bits(count);
        }

        /// <summary>
        /// Exp-Golomb ue(v): counts the zero bits up to the first 1, then adds the next i bits to
        /// 2^i - 1. The bits 00111 give i = 2 and a value of 3 + 3 = 6.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public UInt64 GetUe()
        {
            int i;
            for (i = 0; GetBits(1) != 1; i++)
            {
            }

            if (i == 0)
            {
                return 0UL;
            }

            return (ulong)(1 << i) - 1UL + GetBits((byte)i);
        }

        /// <summary>
        /// Maps ue values to signed ones: odd values become positive and even ones negative. So 3
        /// gives 2, 4 gives -2, and 0 gives 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public long GetSe()
        {
            ulong val = GetUe();
            return ((((val & 1) != 0) ? 1 : -1) * (long)((val + 1) >> 1));
        }

        /// <summary>
        /// The current byte's unread bits, shifted back to the top of the byte, equal 0x80 only
        /// when they are a 1 followed by zeros. With 3 bits used and 10000 left, 16 &lt;&lt; 3 is
        /// 128, so that byte alone gives false. When such a byte has at least two more bytes after
        /// it, the test repeats from the start of the next byte, and the finally block restores the
        /// position.
        /// </summary>
        public bool MoreRbspData
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                byte bitsUntilByteBoundary = (byte)(8 - _bufferPosAdditional);
                bool res = !(NextBits(bitsUntilByteBoundary) << _bufferPosAdditional == 0x80);
                if (!res && (_bufferPos + 1) < (buffer.Length - 1))
                {
                    int savedPos = _bufferPos;
                    byte savedPosAdditional = _bufferPosAdditional;
                    try
                    {
                        _bufferPosAdditional = 0;
                        _bufferPos++;
                        return MoreRbspData;
                    }
                    finally
                    {
                        _bufferPos = savedPos;
                        _bufferPosAdditional = savedPosAdditional;
                    }
                }

                return res;
            }
        }

        /// <summary>
        /// Moves forward by whole bytes and carries any bit count over 7 into one more byte. From
        /// bit 5, skipping 12 bits gives one byte and 9 bits, which becomes two bytes and bit 1. It
        /// throws unless at least one wholly unread byte remains after the new position.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SkipBits(int bitsCount)
        {
            int bytesCount = bitsCount / 8;
            int bits = _bufferPosAdditional + bitsCount % 8;
            if (bits >= 8)
            {
                bytesCount++;
                bits = bits - 8;
            }

            if (_bufferPos + bytesCount + ((bits == 0) ? 0 : 1) >= buffer.Length)
            {
                throw new UeofException();
            }

            _bufferPos += bytesCount;
            _bufferPosAdditional = (byte)bits;
        }

        /// <summary>
        /// Returns false only on the last byte when some of its bits are already used.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool CanRead()
        {
            if (_bufferPos == buffer.Length - 1 && _bufferPosAdditional != 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Uses the same test as the entry check of Fetch_bits, so true means GetBits(count) passes
        /// that check.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool CanRead(int count)
        {
            if ((_bufferPos << 3) + _bufferPosAdditional + count >= (buffer.Length << 3))
            {
                return false;
            }

            return true;
        }
    }
    internal partial class UeofException : Exception
    {
        public UeofException() : this("Unexpected end of file") { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public UeofException(String message)
            : base(message)
        {
        }
    }
    /// <summary>
    /// A fixed-length ring of values. Add overwrites the oldest slot once the ring is full, and
    /// Size sums every slot, including zeros that were never written. With length 3, adding 5, 6, 7
    /// and 8 leaves 8, 6, 7 and a Size of 21. With length 0, Add throws IndexOutOfRangeException.
    /// </summary>
    public class FramesFIFO
    {
        private int _index;

        private ulong[] _data;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FramesFIFO(int length)
        {
            _data = new ulong[length];
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Add(ulong value)
        {
            if (_index == _data.Length)
            {
                _index = 0;
            }

            _data[_index] = value;
            _index++;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ulong Size()
        {
            ulong result = 0uL;
            for (int i = 0; i < _data.Length; i++)
            {
                result += _data[i];
            }

            return result;
        }
    }
}
