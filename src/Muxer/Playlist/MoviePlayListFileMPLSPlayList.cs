/*
 * Serializes a playlist block: a size field, two reserved zero bytes, 16-bit counts of play items
 * and sub-paths, then every play item followed by every sub-path. Each element muxes itself into
 * the same writer. Both arrays start empty and are exposed as plain get/set properties.
 */
namespace Muxer.Playlist
{
    using Muxer;
    using Muxer.ObjectEditorAttributes;
    using Muxer.Utils;
    using System.ComponentModel;
    using System.Drawing.Design;

    [TypeConverter(typeof(PropertySorter))]
    public class MoviePlayListFileMPLSPlayList : FilterablePropertyBase, IMuxer
    {
        private MoviePlayListFileMPLSPlayListPlayItem[] PlayItem_fieldField;
        private MoviePlayListFileMPLSPlayListSubPath[] SubPath_fieldField;

        [TypeConverter(typeof(ArrayTypeConverter))]
        [PropertyOrder(10)]
        public MoviePlayListFileMPLSPlayListPlayItem[] Loop_PlayItem
        {
            get
            {
                return this.PlayItem_fieldField;
            }
            set
            {
                this.PlayItem_fieldField = value;
            }
        }

        [PropertyOrder(20)]
        [TypeConverter(typeof(ArrayTypeConverter))]
        public MoviePlayListFileMPLSPlayListSubPath[] Loop_SubPath
        {
            get
            {
                return this.SubPath_fieldField;
            }
            set
            {
                this.SubPath_fieldField = value;
            }
        }

        public void Mux(MyBitWriter bw)
        {
            // Reserves a 4-byte size slot before the body. WriteSize at the end passes the same
            // BytesFlow value, so change both calls together.
            long ____sizepos_1 = bw.ReserveSize(

                BytesFlow.Instance.GetBytesFromFlow(77598)
            , 4
            );
            bw.FillByByte(0, 2);
            // Counts come from the array Length, so a null array set through a property throws
            // here; a new instance writes 0 and 0.
            bw.SetBits(Loop_PlayItem.Length, 16);
            bw.SetBits(Loop_SubPath.Length, 16);
            // Bodies follow both counts: all play items first, then all sub-paths, each in array
            // order.
            foreach (MoviePlayListFileMPLSPlayListPlayItem _x in Loop_PlayItem)
            {
                _x.Mux(bw);
            }
            foreach (MoviePlayListFileMPLSPlayListSubPath _x in Loop_SubPath)
            {
                _x.Mux(bw);
            }
            bw.WriteSize(BytesFlow.Instance.GetBytesFromFlow(77598));
        }

        public MoviePlayListFileMPLSPlayList()
        {
            this.PlayItem_fieldField = new MoviePlayListFileMPLSPlayListPlayItem[0];
            this.SubPath_fieldField = new MoviePlayListFileMPLSPlayListSubPath[0];
        }
    }
}
