/*
 * Holds one stream's part of the entry-point table: the stream's identity and its coarse and fine
 * entries. Stream_PID_entries writes the identity. EP_map_entries only pairs it with the stream's
 * map and has no Mux of its own, because EP_map writes the two halves in separate passes.
 */
using System.ComponentModel;
using Muxer.ObjectEditorAttributes;
using Muxer.Utils;

namespace Muxer.ClipInfo
{
    [TypeConverter(typeof(PropertySorter))]
    public class Stream_PID_entries : FilterablePropertyBase ,IMuxer
    {
        /// <summary>
        /// Written in 4 bits, so every listed value fits.
        /// </summary>
        public enum EP_stream_type
        {
            [Description("1 (video type1)")] epst1 = 1,
            [Description("3 (Primary audio)")] epst3 = 3,
            [Description("4 (Secondary audio)")] epst4 = 4,
            [Description("6 (Presentation Graphics)")] epst6 = 6,
            [Description("7 (Interactive Graphics)")] epst7 = 7
        }

        private ushort _stream_PID;
        [PropertyOrder(10)]
        public ushort stream_PID
        {
            get => _stream_PID;
            set => _stream_PID = value;
        }

        private EP_stream_type _ep_stream_type;
        [PropertyOrder(20)]
        [TypeConverter(typeof(EnumTypeConverter))]
        public EP_stream_type ep_stream_type
        {
            get => _ep_stream_type; 
            set => _ep_stream_type = value; 
        }

        /// <summary>
        /// Writes 30 bits: a 16-bit PID, 10 zero bits and the 4-bit type.
        /// </summary>
        public void Mux(MyBitWriter bw)
        {
            bw.SetBits(stream_PID, 16);
            bw.SetBits(0, 10);
            bw.SetBits((int) ep_stream_type, 4);
        }

        /// <summary>
        /// Defaults to type 1 so a new entry always holds a listed value.
        /// </summary>
        public Stream_PID_entries()
        {
            ep_stream_type = EP_stream_type.epst1;
        }
    }

    [TypeConverter(typeof(PropertySorter))]
    public class EP_map_entries : FilterablePropertyBase
    {
        Stream_PID_entries _stream_PID_entries;
        [PropertyOrder(10)]
        public Stream_PID_entries stream_PID_entries
        {
            get => _stream_PID_entries;
            set => _stream_PID_entries = value;
        }

        EP_map_for_one_stream_PID _ep_map_for_one_stream_PIDs;
        [PropertyOrder(20)]
        public EP_map_for_one_stream_PID ep_map_for_one_stream_PIDs
        {
            get => _ep_map_for_one_stream_PIDs;
            set => _ep_map_for_one_stream_PIDs = value;
        }

        /// <summary>
        /// Both parts are created here so that EP_map.Mux can dereference them without null checks.
        /// </summary>
        public EP_map_entries()
        {
            _stream_PID_entries = new Stream_PID_entries();
            _ep_map_for_one_stream_PIDs = new EP_map_for_one_stream_PID();
        }
    }
}
