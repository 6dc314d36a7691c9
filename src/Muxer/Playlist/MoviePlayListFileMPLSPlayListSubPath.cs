/*
 * Describes one SubPath of a playlist and writes it together with its SubPlayItems. The SubPath
 * enum lists the path types the editor offers, each with its description. Mux reserves a 4-byte
 * size and writes a fixed header. Each SubPlayItem then writes itself, and the size is filled in
 * last. The second overload performs the same writes but can leave the reserved size open for its
 * caller.
 */
using Muxer.ObjectEditorAttributes;
using Muxer.Utils;
using System.ComponentModel;

namespace Muxer.Playlist
{
    [global::System.ComponentModel.TypeConverter(typeof(PropertySorter))]
    public class MoviePlayListFileMPLSPlayListSubPath : FilterablePropertyBase,IMuxer
    {
        #region Enum
        public enum SubPath
        {
            [Description("0x02 (Primary audio presentation path of the Browsable slideshow)")]
            sp02 = 0x2,
            [Description("0x03 (Interactive Graphics presentation menu)")]
            sp03 = 0x3,
            [Description("0x04 (Text subtitle presentation path)")]
            sp04 = 0x4,
            [Description("0x05 (Out-of-mux and Synchronous type ...)")]
            sp05 = 0x5,
            [Description("0x06 (Out-of-mux and Asynchronous type ...)")]
            sp06 = 0x6,
            [Description("0x07 (In-of-mux and Synchronous type ...)")]
            sp07 = 0x7,
            [Description("0x08 (MPEG-4 MVC Dependent view video stream for Stereoscopic Mode)")]
            sp08 = 0x8,
            [Description("0x09 (Stereoscopic Interactive Graphics presentation menu)")]
            sp09 = 0x9
        }
        #endregion
        #region Privates
        private SubPath subPathType;
        private bool isRepeatSubPath;
        /// <summary>
        /// Written in array order, each through its own Mux call.
        /// </summary>
        private MoviePlayListFileMPLSPlayListSubPathSubPlayItem[] subPlayItems;
        #endregion

        public MoviePlayListFileMPLSPlayListSubPath()
        {
            subPathType = SubPath.sp02;
            // With the empty array, Mux writes a count of 0 and no items.
            subPlayItems = new MoviePlayListFileMPLSPlayListSubPathSubPlayItem[0];
        }

        #region Properties
        /// <summary>
        /// SubPathの種別
        /// </summary>
        [TypeConverter(typeof(EnumTypeConverter))]
        [PropertyOrder(10)]
        public SubPath SubPath_type
        {
            get { return subPathType; }
            set { subPathType = value; }
        }
        /// <summary>
        /// SubPathを繰り返し再生するかどうか。
        /// </summary>
        [PropertyOrder(20)]
        public bool is_repeat_SubPath
        {
            get { return isRepeatSubPath; }
            set { isRepeatSubPath = value; }
        }
        /// <summary>
        /// SubPlayItemの反復回数
        /// </summary>
        [TypeConverter(typeof(ArrayTypeConverter))]
        [PropertyOrder(30)]
        public MoviePlayListFileMPLSPlayListSubPathSubPlayItem[] Loop_SubPlayItem
        {
            get { return subPlayItems; }
            set
            {
                subPlayItems = value;
            }
        }
        #endregion
        /// <summary>
        /// SubPathに書き込む。
        /// </summary>
        /// <param name="bw"></param>
        public void Mux(MyBitWriter bw)
        {
            bw.ReserveSize("SubPath", (byte)4);
            // After the size comes a 6-byte fixed header: this zero byte, the type byte, 15
            // reserved bits and the repeat bit (two bytes together), a zero byte, and the one-byte
            // item count.
            bw.FillByByte(bytenum: 1, value: 0);
            //SubPath_type
            bw.SetBits((byte)SubPath_type, 8);
            //reserved
            bw.SetBits(value: 0, bitnum: 15);
            //is_repeat_SubPath
            bw.SetBits(is_repeat_SubPath ? 1 : 0, 1);
            //reserved
            bw.FillByByte(bytenum: 1, value: 0);
            //SubPlayItem_count 
            bw.SetBits(Loop_SubPlayItem.Length, 8);
            // The count before this loop is 8 bits wide, so the array is meant to hold 0 to 255
            // items. Each item reserves and fills its own size, nested inside the SubPath size.
            foreach (MoviePlayListFileMPLSPlayListSubPathSubPlayItem subPlayItem in Loop_SubPlayItem)
            {
                subPlayItem.Mux(bw);
            }
            bw.WriteSize("SubPath");
        }

        /// <summary>
        /// Writes the same sequence as Mux(bw), so a layout change must be made in both overloads.
        /// When skipWriteSize is true, the "SubPath" size stays reserved but unfilled, and the
        /// caller is left to call WriteSize("SubPath") after writing anything else that belongs
        /// inside it.
        /// </summary>
        public void Mux(MyBitWriter bw, bool skipWriteSize)
        {
            bw.ReserveSize("SubPath", (byte)4);
            bw.FillByByte(bytenum: 1, value: 0);
            //SubPath_type
            bw.SetBits((byte)SubPath_type, 8);
            //reserved
            bw.SetBits(value: 0, bitnum: 15);
            //is_repeat_SubPath
            bw.SetBits(is_repeat_SubPath ? 1 : 0, 1);
            //reserved
            bw.FillByByte(bytenum: 1, value: 0);
            //SubPlayItem_count 
            bw.SetBits(Loop_SubPlayItem.Length, 8);
            foreach (MoviePlayListFileMPLSPlayListSubPathSubPlayItem subPlayItem in Loop_SubPlayItem)
            {
                subPlayItem.Mux(bw);
            }
            // When false, this overload produces the same bytes as Mux(bw).
            if (!skipWriteSize)
            bw.WriteSize("SubPath");
        }
    }
}
