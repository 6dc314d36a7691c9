/*
 * Serializes the table of per-stream entry-point maps. It writes an 8-bit zero field and an 8-bit
 * stream count, then a header for each stream, then each stream's map. Each header ends in a
 * reserved four-byte address. The second loop fills that address just before writing the stream's
 * map, so all headers come before any map data.
 */
using System.ComponentModel;
using Muxer.ObjectEditorAttributes;
using Muxer.Utils;

namespace Muxer.ClipInfo
{
    [TypeConverter(typeof(PropertySorter))]
    public class EP_map : FilterablePropertyBase, IMuxer
    {
        private EP_map_entries[] _ep_map_entries;

        [PropertyOrder(10)]
        [TypeConverter(typeof(ArrayTypeConverter))]
        public EP_map_entries[] ep_map_entries
        {
            get => _ep_map_entries;
            set => _ep_map_entries = value;
        }

        public void Mux(MyBitWriter bw)
        {
            // The writer's length at entry, negated, is passed as the offset to every WriteAddress
            // call below.
            int oldlen = -bw.Length;
            bw.SetBits(0, 8);
            // Requires ep_map_entries to be non-null; the constructor starts it as an empty array,
            // which writes a count of 0 and no headers.
            bw.SetBits(ep_map_entries.Length, 8);

            int j = 0;
            foreach (EP_map_entries entry in ep_map_entries)
            {
                // Each header is 30 bits of stream identity plus the 16-bit coarse count and
                // 18-bit fine count, 64 bits in all, followed by the reserved address.
                entry.stream_PID_entries.Mux(bw);
                bw.SetBits(entry.ep_map_for_one_stream_PIDs.ep_coarses.Length, 16);
                bw.SetBits(entry.ep_map_for_one_stream_PIDs.ep_fine.Length, 18);
                // Keys are the prefix plus the index (0, 1, 2, ...), so both loops must walk the
                // array in the same order for each address to land in its own header.
                bw.ReserveAddress(MagicAddresses.EPMapEntry + j.ToString(), 4);
                j++; 
            }

            j = 0;
            foreach (EP_map_entries entry in ep_map_entries)
            {
                bw.WriteAddress(MagicAddresses.EPMapEntry + j.ToString(), oldlen);
                entry.ep_map_for_one_stream_PIDs.Mux(bw);
                j++;
            }
        }

        public EP_map()
        {
            _ep_map_entries = new EP_map_entries[0];
        }

    }

}
