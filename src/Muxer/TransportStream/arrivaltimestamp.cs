/*
 * Keeps a running arrival time as an offset added to a fixed start value. TimeStamp gives the low
 * 30 bits of start plus offset, and Pcr adds pcr_delta and keeps 42 bits. IncTime moves the offset
 * forward in whole multiples of delta. BufferToSourcePacketsConverter also sets the offset
 * directly through LongTimeStamp.
 */
using System;
using System.Security.Permissions;

namespace Muxer.TransportStream
{
    public class ArrivalTimeStamp
    {
        public UInt64 start_arrival_time_stamp;
        public UInt64 arrival_time_stamp;
        private UInt32 delta;
        public UInt64 pcr_delta;

        public ArrivalTimeStamp(UInt64 start_arrival_time_stamp, UInt32 delta, UInt32 start_pts)
        {
            arrival_time_stamp = 0;
            this.start_arrival_time_stamp = start_arrival_time_stamp;
            this.delta = delta;
            // Integer division: start_pts 1,800,000 gives (2 << 28) | 45, and any start_pts below
            // 900000 gives just 45.
            pcr_delta = ((UInt64)start_pts / 900000) << 28 | 45;
        }

        public int TimeStamp
        {
            // Masks to 30 bits, so the value wraps to fit the 30-bit field in TP_extra_header.
            get { return (int)((arrival_time_stamp + start_arrival_time_stamp) & 0x3fffffff); }
        }

        public UInt64 LongTimeStamp
        {
            get { return arrival_time_stamp; }
            set { arrival_time_stamp = value; }
        }

        public Int64 Pcr
        {
            // Masks to 42 bits.
            get { return (Int64)((arrival_time_stamp + start_arrival_time_stamp + pcr_delta) & 0x3ffffffffff); }
        }

        public UInt32 Delta
        {
            get { return delta; }
        }

        /// <summary>
        /// Rounds value up to a multiple of delta before adding. With delta 300, value 450 adds 600
        /// and value 0 adds nothing. A delta of zero makes the division throw.
        /// </summary>
        public void IncTime(UInt64 value)
        {
            UInt64 n = value / delta;
            if ((value % delta) != 0)
            {
                n++;
            }
            n *= delta;
            arrival_time_stamp += n;
        }

        public void IncTime()
        {
            IncTime((UInt64)delta);
        }

        /// <summary>
        /// The constructor's pcr_delta is then overwritten by the initializer, so all four fields
        /// match this instance.
        /// </summary>
        public ArrivalTimeStamp Clone()
        {
            return new ArrivalTimeStamp(start_arrival_time_stamp, delta, 0)
            {
                start_arrival_time_stamp = this.start_arrival_time_stamp,
                arrival_time_stamp = this.arrival_time_stamp,
                delta = this.delta,
                pcr_delta = this.pcr_delta
            };
        }
    }
}
