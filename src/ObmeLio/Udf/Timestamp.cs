/*
 * Holds a 12-byte timestamp: a type-and-timezone word, year, five date and time bytes, then three
 * sub-second bytes. The fraction is kept as one microsecond count and is split apart again on
 * Write. It can be built from a reader, or from a DateTimeOffset with millisecond precision.
 */
using System;
using System.Runtime.InteropServices;
using TelleRia;

namespace ObmeLio.Udf
{
    [StructLayout(LayoutKind.Sequential)]
    internal struct Timestamp
    {
        public ushort TypeAndTimezone;
        public ushort Year;
        public byte Month;
        public byte Day;
        public byte Hour;
        public byte Minute;
        public byte Second;
        public uint Microseconds;

        public Timestamp(ILittleReader reader)
        {
            TypeAndTimezone = reader.ReadUInt16();
            Year = reader.ReadUInt16();
            Month = reader.ReadByte();
            Day = reader.ReadByte();
            Hour = reader.ReadByte();
            Minute = reader.ReadByte();
            Second = reader.ReadByte();
            // The three bytes are centiseconds, hundreds of microseconds and microseconds: 12, 34,
            // 56 gives 120000 + 3400 + 56 = 123456.
            Microseconds = (uint)reader.ReadByte() * 10000;
            Microseconds += (uint)reader.ReadByte() * 100;
            Microseconds += (uint)reader.ReadByte();
        }

        public Timestamp(DateTimeOffset dt)
        {
            // Type 1 goes in the top four bits and the offset in minutes in the low 12; a +60
            // minute offset gives 0x1000 | 60 = 0x103C.
            TypeAndTimezone = (ushort)((1<<12) | ((ushort)Math.Round(dt.Offset.TotalMinutes) & 0xfff));
            Year = (ushort)dt.Year;
            Month = (byte)dt.Month;
            Day = (byte)dt.Day;
            Hour = (byte)dt.Hour;
            Minute = (byte)dt.Minute;
            Second = (byte)dt.Second;
            // DateTimeOffset supplies only milliseconds here, so the last two sub-second bytes
            // written are always 0.
            Microseconds = (uint)dt.Millisecond * 1000;
        }

        public void Write(ILittleWriter lwriter)
        {
            lwriter.WriteUInt16(TypeAndTimezone);
            lwriter.WriteUInt16(Year);
            lwriter.WriteByte(Month);
            lwriter.WriteByte(Day);
            lwriter.WriteByte(Hour);
            lwriter.WriteByte(Minute);
            lwriter.WriteByte(Second);
            // Splits the count back into bytes: 123456 gives hdr 56 and cs 1234, then usec 12 and
            // cs 34, and the bytes are written as 12, 34, 56.
            uint hdr = Microseconds;
            uint cs = hdr / 100;
            hdr -= cs * 100;
            uint usec = cs / 100;
            cs -= usec * 100;
            lwriter.WriteByte((byte)usec);
            lwriter.WriteByte((byte)cs);
            lwriter.WriteByte((byte)hdr);
        }
    }
}
