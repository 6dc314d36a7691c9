/*
 * Writes one stream's entry-point map as two tables: coarse entries of 64 bits each, then fine
 * entries of 32 bits each. Before them goes a four-byte address that points to where the fine
 * table starts. The property setters reject any value too large for its field's bit width, so Mux
 * writes the values without masking. EP_fine can also derive its 3-bit end offset from a packet
 * range and a recording rate.
 */
using System;
using System.ComponentModel;
using Muxer.ObjectEditorAttributes;
using Muxer.Utils;

namespace Muxer.ClipInfo
{
    [TypeConverter(typeof(PropertySorter))]
    public class EP_map_for_one_stream_PID : FilterablePropertyBase ,IMuxer
    {
        private EP_coarse[] _ep_coarses;
        [PropertyOrder(10)]
        [TypeConverter(typeof(ArrayTypeConverter))]
        public EP_coarse[] ep_coarses
        {
            get => _ep_coarses;
            set => _ep_coarses = value;
        }

        private EP_fine[] _ep_fine;
        [PropertyOrder(20)]
        [TypeConverter(typeof(ArrayTypeConverter))]
        public EP_fine[] ep_fine
        {
            get => _ep_fine;
            set => _ep_fine = value;
        }
        
        public void Mux(MyBitWriter bw)
        {
            // The negated start length is used as the offset for the fine-table address.
            int oldlen = -bw.Length;

            // The address is reserved and filled within this one call, before the next stream's
            // map reuses the same key.
            bw.ReserveAddress(MagicAddresses.ep_fine, 4);
            foreach (EP_coarse entry in ep_coarses)
                entry.Mux(bw);

            // Written after all coarse entries, so it marks the start of the fine table; for
            // example, 5 coarse entries put 5 * 64 bits = 40 bytes between the address field and
            // the first fine entry.
            bw.WriteAddress(MagicAddresses.ep_fine, oldlen);
            foreach (EP_fine entry in ep_fine)
                entry.Mux(bw);
        }

        public EP_map_for_one_stream_PID()
        {
            _ep_coarses = new EP_coarse[0];
            _ep_fine = new EP_fine[0];
        }
    }

    [TypeConverter(typeof(PropertySorter))]
    public class EP_coarse : FilterablePropertyBase, IMuxer
    {
        private uint _ref_to_EP_fine_id;
        [PropertyOrder(10)]
        public uint ref_to_EP_fine_id
        {
            get => _ref_to_EP_fine_id;
            set
            {
                // 0x3ffff is the largest 18-bit value, the width Mux writes.
                if (value > 0x3ffff)
                    throw new ArgumentOutOfRangeException(@"value", @"Must be <= 262143");
                _ref_to_EP_fine_id = value;
            }
        }

        private ushort _PTS_EP_coarse;
        [PropertyOrder(20)]
        public ushort PTS_EP_coarse
        {
            get => _PTS_EP_coarse;
            set
            {
                // 16383 is the largest 14-bit value.
                if (value > 16383)
                    throw new ArgumentOutOfRangeException(@"value", @"Must be <= 16383");
                _PTS_EP_coarse = value;
            }
        }

        private uint _SPN_EP_coarse;
        [PropertyOrder(30)]
        public uint SPN_EP_coarse
        {
            get => _SPN_EP_coarse;
            // Written as a full 32 bits, so it needs no range check.
            set => _SPN_EP_coarse = value;
        }

        public void Mux(MyBitWriter bw)
        {
            // 18 + 14 + 32 = 64 bits per coarse entry.
            bw.SetBits(ref_to_EP_fine_id, 18);
            bw.SetBits(PTS_EP_coarse, 14);
            bw.SetBits(SPN_EP_coarse, 32);
        }
    }

    [TypeConverter(typeof(PropertySorter))]
    public class EP_fine : FilterablePropertyBase, IMuxer
    {
        private bool _is_angle_change_point;
        [PropertyOrder(10)]
        public bool is_angle_change_point
        {
            get => _is_angle_change_point;
            set => _is_angle_change_point = value;
        }

        private byte _I_end_position_offset;
        [PropertyOrder(20)]
        public byte I_end_position_offset
        {
            get => _I_end_position_offset;
            set
            {
                // The field is three bits wide, so 0 to 7.
                if (value > 0x7)
                    throw new ArgumentOutOfRangeException(@"value", @"Must be <= 7");
                _I_end_position_offset = value;
            }
        }
        /// <summary>
        /// Maps a byte span to a band from 1 to 7. Rates up to 6,000,000 use the smaller thresholds
        /// and higher rates use the larger ones. It never returns 0, and 7 covers every span past
        /// the last threshold, so the result always passes the setter's check.
        /// </summary>
        private byte EndToOffset(long o, uint TS_recording_rate)
        {
            if (TS_recording_rate <= 6000000)
            {
                if (o < 131072)
                    return 1;
                if (o < 262144)
                    return 2;
                if (o < 393216)
                    return 3;
                if (o < 589824)
                    return 4;
                if (o < 917504)
                    return 5;
                if (o < 1310720)
                    return 6;
                return 7;
            }

            if (o < 786432)
                return 1;
            if (o < 1572864)
                return 2;
            if (o < 2359296)
                return 3;
            if (o < 3145728)
                return 4;
            if (o < 3932160)
                return 5;
            if (o < 4718592)
                return 6;
            return 7;

        }
        public void SetI_end_position_offset(long start, long end, uint TS_recording_rate)
        {
            // Counts packets inclusively and multiplies by 192: start 0 and end 999 give 1000 *
            // 192 = 192000. At rate 6,000,000 that yields 2 (between 131072 and 262144), and at
            // any higher rate it yields 1 (below 786432).
            I_end_position_offset = EndToOffset((end - start + 1) * 192, TS_recording_rate);
        }
        private ushort _PTS_EP_fine;
        [PropertyOrder(30)]
        public ushort PTS_EP_fine
        {
            get => _PTS_EP_fine;
            set
            {
                // 0x7ff is the largest 11-bit value.
                if (value > 0x7ff)
                    throw new ArgumentOutOfRangeException(@"value", @"Must be <= 2047");
                _PTS_EP_fine = value;
            } 
        }
        private uint _SPN_EP_fine;
        [PropertyOrder(40)]
        public uint SPN_EP_fine
        {
            get => _SPN_EP_fine;
            set
            {
                // 0x1ffff is the largest 17-bit value.
                if (value > 0x1ffff)
                    throw new ArgumentOutOfRangeException(@"value", @"Must be <= 131071");
                _SPN_EP_fine = value;
            } 
        }
        /// <summary>
        /// Not written by Mux and not range-checked.
        /// </summary>
        public long SPN_real;

        public void Mux(MyBitWriter bw)
        {
            // 1 + 3 + 11 + 17 = 32 bits per fine entry.
            bw.SetBits(is_angle_change_point ? 1 : 0, 1);
            bw.SetBits(I_end_position_offset, 3);
            bw.SetBits(PTS_EP_fine, 11);
            bw.SetBits(SPN_EP_fine, 17);
        }
    }
}
