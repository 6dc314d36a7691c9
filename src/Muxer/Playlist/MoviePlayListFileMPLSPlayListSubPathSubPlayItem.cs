/*
 * Describes one SubPlayItem of a SubPath and writes it as a size-prefixed record. Mux reserves a
 * 2-byte size and writes the clip file name and the fixed codec identifier. It then writes the
 * packed flags word, the STC id, the IN and OUT times, the sync item id and the sync PTS. Only
 * when is_multi_Clip_entries is set does it append a count, a zero byte and the sub clip entries,
 * each of which writes itself. The owning SubPath calls Mux once per item inside its own reserved
 * size.
 */
using Muxer.ObjectEditorAttributes;
using Muxer.Utils;
using System;
using System.ComponentModel;

namespace Muxer.Playlist
{
    [global::System.ComponentModel.TypeConverter(typeof(PropertySorter))]
    public class MoviePlayListFileMPLSPlayListSubPathSubPlayItem : FilterablePropertyBase, IMuxer
    {
        #region Private
        /// <summary>
        /// Written as-is by Mux, with no length check or padding, so the stored characters go
        /// straight into the record.
        /// </summary>
        private string clipInformationFileName;
        private string clipCodecIdentifier;
        private ConnectionCondition spConnectionCondition;
        private bool isMultiClipEntries;
        private byte refToStcId;
        private UInt32 subPlayItemInTime;
        private UInt32 subPlayItemOutTime;
        private UInt16 syncPlayItemId;
        private UInt32 syncStartPtsOfPlayItem;
        /// <summary>
        /// Shown in the editor and written by Mux only while is_multi_Clip_entries is true. Entries
        /// left here while the flag is false stay in memory but are not written.
        /// </summary>
        private MoviePlayListFileMPLSPlayListSubPathSubPlayItemSelect_is_multi_Clip_entriesMulti_clip_entriesSubClip_entry[] subClipEntries;
        #endregion

        public MoviePlayListFileMPLSPlayListSubPathSubPlayItem()
        {
            clipInformationFileName = "";
            // Clip_codec_identifier has no setter, so these four bytes, the kind of the clip's
            // stream as an angle's clip entry names it, are always what Mux writes for it.
            clipCodecIdentifier = "M2TS";
            spConnectionCondition = ConnectionCondition.cc1;
            // With the empty array, a multi-clip item writes a count of 1 and no entries.
            subClipEntries = new MoviePlayListFileMPLSPlayListSubPathSubPlayItemSelect_is_multi_Clip_entriesMulti_clip_entriesSubClip_entry[0];
        }

        #region Properties
        /// <summary>
        /// サブプレイアイテムのストリームファイル名。
        /// </summary>
        [PropertyOrder(10)]
        public string Clip_Information_file_name
        {
            get { return clipInformationFileName; }
            set { clipInformationFileName = value; }
        }
        [PropertyOrder(20)]
        public string Clip_codec_identifier
        {
            get { return clipCodecIdentifier; }
        }
        /// <summary>
        /// IN点とOUT点の繋がり方
        /// </summary>
        [TypeConverter(typeof(EnumTypeConverter))]
        [PropertyOrder(30)]
        public ConnectionCondition sp_connection_condition
        {
            get { return spConnectionCondition; }
            set { spConnectionCondition = value; }
        }
        /// <summary>
        /// 複数のクリップインジェクションを含んでいるかを示すフラグ。
        /// </summary>
        [PropertyOrder(40)]
        public bool is_multi_Clip_entries
        {
            get { return isMultiClipEntries; }
            set { isMultiClipEntries = value; }
        }
        /// <summary>
        /// このサブプレイアイテムが再生されるクロックのSTCのID。
        /// </summary>
        [PropertyOrder(50)]
        public byte ref_to_STC_id
        {
            get { return refToStcId; }
            set { refToStcId = value; }
        }
        /// <summary>
        /// サブプレイアイテムの再生開始時間。<br />
        /// 45KHzのクロック。
        /// </summary>
        [PropertyOrder(60)]
        public UInt32 SubPlayItem_IN_time
        {
            get { return subPlayItemInTime; }
            set { subPlayItemInTime = value; }
        }
        /// <summary>
        /// サブプレイアイテムの再生終了時間。<br />
        /// 45kHzのクロック。
        /// </summary>
        [PropertyOrder(70)]
        public UInt32 SubPlayItem_OUT_time
        {
            get { return subPlayItemOutTime; }
            set { subPlayItemOutTime = value; }
        }
        /// <summary>
        /// サブプレイアイテムが再生開始する時刻の基準とするメインプレイアイテムのIDで、メインパスのメインプレイアイテム番号。
        /// </summary>
        [PropertyOrder(80)]
        public UInt16 sync_PlayItem_id
        {
            get { return syncPlayItemId; }
            set { syncPlayItemId = value; }
        }
        /// <summary>
        /// サブプレイアイテムの再生開始時間と等しい、メインプレイアイテムの再生開始時間の値。
        /// </summary>
        [PropertyOrder(90)]
        public UInt32 sync_start_PTS_of_PlayItem
        {
            get { return syncStartPtsOfPlayItem; }
            set { syncStartPtsOfPlayItem = value; }
        }
        /// <summary>
        /// サブクリップエントリの一覧。
        /// </summary>
        [DynamicPropertyFilter("is_multi_Clip_entries","True")]
        [TypeConverter(typeof(ArrayTypeConverter))]
        [PropertyOrder(100)]
        public MoviePlayListFileMPLSPlayListSubPathSubPlayItemSelect_is_multi_Clip_entriesMulti_clip_entriesSubClip_entry[] Loop_subClip_entry
        {
            get { return subClipEntries; }
            set { subClipEntries = value; }
        }
        #endregion
        /// <summary>
        /// SubPlayItemに書き込む
        /// </summary>
        /// <param name="bw"></param>
        public void Mux(MyBitWriter bw)
        {
            // This size is 2 bytes wide, compared with the 1-byte StreamAttributes size and the
            // 4-byte SubPath size. It covers everything up to WriteSize, including the sub clip
            // entries.
            bw.ReserveSize("SubPlayItem", (byte)2);
            bw.WriteASCIIString(Clip_Information_file_name);
            bw.WriteASCIIString(Clip_codec_identifier);
            // 27 zero bits, the 4-bit connection condition and the 1-bit multi-clip flag add up to
            // exactly 32 bits. Enum values above 15 have no room in the condition field.
            bw.SetBits(value: 0, bitnum: 27);
            bw.SetBits((byte)sp_connection_condition, 4);
            bw.SetBits(is_multi_Clip_entries ? 1 : 0, 1);
            bw.SetBits(ref_to_STC_id, 8);
            // Both times go out as full 32-bit values, taken straight from the properties. Nothing
            // checks that OUT comes after IN.
            bw.SetBits(SubPlayItem_IN_time, 32);
            bw.SetBits(SubPlayItem_OUT_time, 32);
            bw.SetBits(sync_PlayItem_id, 16);
            bw.SetBits(sync_start_PTS_of_PlayItem, 32);
            if (is_multi_Clip_entries)
            {
                // The count written is one more than the array length: two entries give 3, and an
                // empty array gives 1. Because the field is 8 bits, at most 254 entries fit.
                bw.SetBits(Loop_subClip_entry.Length + 1, 8);
                // A single zero byte separates the count from the first entry.
                bw.FillByByte(bytenum: 1, value: 0);
                foreach (var clip in Loop_subClip_entry)
                {
                    clip.Mux(bw);
                }
            }
            bw.WriteSize("SubPlayItem");
        }
    }
}
