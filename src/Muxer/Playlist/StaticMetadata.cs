/*
 * Holds static mastering metadata entries (display primaries, white point, mastering luminance
 * range, MaxCLL and MaxFALL) and serializes them into a size-prefixed binary block.
 * StaticMetadataEntry is a plain data holder. StaticMetadata.Mux writes an 8-bit count and 24
 * padding bits, then one fixed 224-bit record per entry. GetBuffer runs Mux on a fresh writer and
 * returns its bytes.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Muxer.ObjectEditorAttributes;
using Muxer.Utils;

namespace Muxer.Playlist
{
    public class StaticMetadataEntry
    {
        public byte dynamic_range_type_ref;
        public uint[] display_primaries_x;
        public uint[] display_primaries_y;
        public uint white_point_x;
        public uint white_point_y;
        public uint max_display_mastering_luminance;
        public uint min_display_mastering_luminance;
        public uint MaxCLL;
        public uint MaxFALL;
        public int clipBDID = 0;

        /// <summary>
        /// Mux reads indices 0 to 2 of both arrays, so each array must keep at least three
        /// elements.
        /// </summary>
        public StaticMetadataEntry()
        {
            display_primaries_x = new uint[3];
            display_primaries_y = new uint[3];
        }
    }

    [TypeConverter(typeof(PropertySorter))]
    public class StaticMetadata : FilterablePropertyBase, IMuxer
    {
        StaticMetadataEntry[] _entries;

        [PropertyOrder(10)]
        public StaticMetadataEntry[] entries
        {
            get { return _entries; }
            set { _entries = value; }
        }

        /// <summary>
        /// A null array writes nothing. An empty array still writes the size field and a count of
        /// 0.
        /// </summary>
        public void Mux(MyBitWriter bw)
        {
            if (entries == null)
                return;

            bw.ReserveSize("ddddddddddddddddddd", 4);

            //length
            //number_of_entries
            bw.SetBits(entries.Length,8);
            //slack_data
            bw.SetBits(0,24);
            
            // Each record is 224 bits (28 bytes): 4-bit type and 28 reserved bits, six 16-bit
            // primaries, two 16-bit white-point values, then four 16-bit luminance and light-level
            // values.
            for (int i=0;i< entries.Length;i++)
            {
                //dynamic_range_type_ref
                bw.SetBits(entries[i].dynamic_range_type_ref, 4);
                //reserved_for_future_use
                bw.SetBits(0, 28);

                for (int j=0;j<3;j++)
                {
                    bw.SetBits(entries[i].display_primaries_x[j], 16);
                    bw.SetBits(entries[i].display_primaries_y[j], 16);
                }
                bw.SetBits(entries[i].white_point_x, 16);
                bw.SetBits(entries[i].white_point_y, 16);

                // Scales by 0.0001 and rounds up, then caps at 0xfffe. For example, 10000000
                // becomes 1000, and 10001 becomes 2 because 1.0001 rounds up.
                uint temp1 = (uint)Math.Ceiling(entries[i].max_display_mastering_luminance * 0.0001);
                temp1 = Math.Min(temp1, 0xfffe);
                bw.SetBits(temp1, 16);

                // Written unscaled and only capped. For example, 70000 is written as 65534.
                uint temp2 = Math.Min(entries[i].min_display_mastering_luminance, 0xfffe);
                bw.SetBits(temp2, 16);

                bw.SetBits(entries[i].MaxCLL, 16);
                bw.SetBits(entries[i].MaxFALL, 16);

            }

            // Must come after all records so the size covers the count, the padding and every
            // entry.
            bw.WriteSize("ddddddddddddddddddd");

        }

        public byte[] GetBuffer()
        {
            MyBitWriter bw = new MyBitWriter();
            Mux(bw);
            return bw.GetBuffer();
        }

    }
}
