/*
 * Describes one play item and serializes it through Mux into a size-prefixed record. Mux writes
 * the clip name and codec identifier strings, packed flag and connection fields, the IN and OUT
 * times, the nested UO mask table, still settings, the optional multi-clip entries and the STN
 * table, in that order. Two properties steer the layout: still_mode decides whether still_time is
 * written or zeroed, and is_multi_angle decides whether multi_clip_entries is written at all. The
 * constructor fills every nested object so Mux can run on a fresh instance.
 */
namespace Muxer.Playlist
{
    using Muxer;
    using Muxer.ObjectEditorAttributes;
    using Muxer.Utils;
    using System;
    using System.ComponentModel;
    using System.Drawing.Design;

    [TypeConverter(typeof(PropertySorter))]
    public class MoviePlayListFileMPLSPlayListPlayItem : FilterablePropertyBase, IMuxer
    {
        private string Clip_Information_file_name_fieldField;
        private string Clip_codec_identifier_fieldField;
        private bool is_multi_angle_fieldField;
        private ConnectionCondition connection_condition_fieldField;
        private byte STC_id_reference_fieldField;
        private uint IN_time_fieldField;
        private uint OUT_time_fieldField;
        private MoviePlayListFileMPLSAppInfoPlayListUO_mask_table UO_mask_table_fieldField;
        private bool PlayItem_random_access_flag_fieldField;
        private MoviePlayListFileMPLSPlayListPlayItem.StillMode still_mode_fieldField;
        private ushort still_time_fieldField;
        private MoviePlayListFileMPLSPlayListPlayItemMulti_clip_entries multi_clip_entries_fieldField;
        private MoviePlayListFileMPLSPlayListPlayItemSTN_table STN_table_fieldField;

        [PropertyOrder(10)]
        public string Clip_Information_file_name
        {
            get
            {
                return this.Clip_Information_file_name_fieldField;
            }
            set
            {
                this.Clip_Information_file_name_fieldField = value;
            }
        }

        /// <summary>
        /// Read-only: the value comes from the constructor and cannot be changed through the
        /// property, yet Mux writes it for every item.
        /// </summary>
        [PropertyOrder(20)]
        public string Clip_codec_identifier
        {
            get
            {
                return this.Clip_codec_identifier_fieldField;
            }
        }

        [PropertyOrder(30)]
        public bool is_multi_angle
        {
            get
            {
                return this.is_multi_angle_fieldField;
            }
            set
            {
                this.is_multi_angle_fieldField = value;
            }
        }

        [PropertyOrder(40)]
        [TypeConverter(typeof(EnumTypeConverter))]
        public ConnectionCondition connection_condition
        {
            get
            {
                return this.connection_condition_fieldField;
            }
            set
            {
                this.connection_condition_fieldField = value;
            }
        }

        /// <summary>
        /// The property name differs from its backing field STC_id_reference_fieldField; Mux writes
        /// it as one full byte.
        /// </summary>
        [PropertyOrder(50)]
        public byte ref_to_STC_id
        {
            get
            {
                return this.STC_id_reference_fieldField;
            }
            set
            {
                this.STC_id_reference_fieldField = value;
            }
        }

        /// <summary>
        /// IN_time and OUT_time are each written as 32 bits, IN_time first, with no check between
        /// them.
        /// </summary>
        [PropertyOrder(60)]
        public uint IN_time
        {
            get
            {
                return this.IN_time_fieldField;
            }
            set
            {
                this.IN_time_fieldField = value;
            }
        }

        [PropertyOrder(70)]
        public uint OUT_time
        {
            get
            {
                return this.OUT_time_fieldField;
            }
            set
            {
                this.OUT_time_fieldField = value;
            }
        }

        [PropertyOrder(80)]
        public MoviePlayListFileMPLSAppInfoPlayListUO_mask_table UO_mask_table
        {
            get
            {
                return this.UO_mask_table_fieldField;
            }
            set
            {
                this.UO_mask_table_fieldField = value;
            }
        }

        [PropertyOrder(90)]
        public bool PlayItem_random_access_flag
        {
            get
            {
                return this.PlayItem_random_access_flag_fieldField;
            }
            set
            {
                this.PlayItem_random_access_flag_fieldField = value;
            }
        }

        [TypeConverter(typeof(EnumTypeConverter))]
        [PropertyOrder(100)]
        public MoviePlayListFileMPLSPlayListPlayItem.StillMode still_mode
        {
            get
            {
                return this.still_mode_fieldField;
            }
            set
            {
                this.still_mode_fieldField = value;
            }
        }

        /// <summary>
        /// The filter names still_mode and for_finite, the same condition under which Mux writes
        /// still_time; under other modes the stored value is kept but not written.
        /// </summary>
        [DynamicPropertyFilter("still_mode", "for_finite")]
        [PropertyOrder(110)]
        public ushort still_time
        {
            get
            {
                return this.still_time_fieldField;
            }
            set
            {
                this.still_time_fieldField = value;
            }
        }

        /// <summary>
        /// The filter mirrors Mux: multi_clip_entries is written only while is_multi_angle is true,
        /// and otherwise the object is kept but skipped.
        /// </summary>
        [PropertyOrder(120)]
        [DynamicPropertyFilter("is_multi_angle", "True")]
        public MoviePlayListFileMPLSPlayListPlayItemMulti_clip_entries multi_clip_entries
        {
            get
            {
                return this.multi_clip_entries_fieldField;
            }
            set
            {
                this.multi_clip_entries_fieldField = value;
            }
        }

        [PropertyOrder(130)]
        public MoviePlayListFileMPLSPlayListPlayItemSTN_table STN_table
        {
            get
            {
                return this.STN_table_fieldField;
            }
            set
            {
                this.STN_table_fieldField = value;
            }
        }

        /// <summary>
        /// Writes the record body between ReserveSize and WriteSize, which take the same BytesFlow
        /// value. The size slot is 2 bytes here, against 4 in the playlist block.
        /// </summary>
        public void Mux(MyBitWriter bw)
        {
            long ____sizepos_1 = bw.ReserveSize(

                BytesFlow.Instance.GetBytesFromFlow(77660)
            , 2
            );
            bw.WriteASCIIString(Clip_Information_file_name);
            bw.WriteASCIIString(Clip_codec_identifier);
            // 11 zero bits, the 1-bit multi-angle flag and the 4-bit connection condition fill
            // exactly 16 bits; for example, is_multi_angle = true packs as 11 zeros, then 1, then
            // the condition in 4 bits.
            bw.SetBits(0, 11);
            bw.SetBits(is_multi_angle ? ((System.UInt64)1) : ((System.UInt64)0), 1);
            bw.SetBits((byte)connection_condition, 4);
            bw.SetBits(ref_to_STC_id, 8);
            bw.SetBits(IN_time, 32);
            bw.SetBits(OUT_time, 32);
            // The nested table appends its fixed 64 bits here.
            UO_mask_table.Mux(bw);
            // The random-access flag plus 7 zero bits make one byte; still_mode then takes the
            // next byte.
            bw.SetBits(PlayItem_random_access_flag ? ((System.UInt64)1) : ((System.UInt64)0), 1);
            bw.SetBits(0, 7);
            bw.SetBits((byte)still_mode, 8);
            // The still-time field is always 16 bits wide: for_finite writes still_time and other
            // modes write zeros, so still_time = 500 with for_infinite still writes 0.
            if ((still_mode == StillMode.for_finite))
            {
                bw.SetBits(still_time, 16);
            }
            else
            {
                bw.SetBits(0, 16);
            }
            // Written only for multi-angle items, so toggling is_multi_angle changes the record
            // length.
            if (is_multi_angle)
            {
                multi_clip_entries.Mux(bw);
            }
            // STN_table is written unconditionally, so it must not be null.
            STN_table.Mux(bw);
            bw.WriteSize(BytesFlow.Instance.GetBytesFromFlow(77660));
        }

        /// <summary>
        /// Default strings come from BytesFlow, the connection condition starts at cc1, and the
        /// nested objects are created so Mux does not dereference null.
        /// </summary>
        public MoviePlayListFileMPLSPlayListPlayItem()
        {
            this.Clip_Information_file_name_fieldField = BytesFlow.Instance.GetBytesFromFlow(788);
            this.Clip_codec_identifier_fieldField = BytesFlow.Instance.GetBytesFromFlow(77738);
            this.connection_condition_fieldField = ConnectionCondition.cc1;
            this.UO_mask_table_fieldField = new MoviePlayListFileMPLSAppInfoPlayListUO_mask_table();
            this.multi_clip_entries_fieldField = new MoviePlayListFileMPLSPlayListPlayItemMulti_clip_entries();
            this.STN_table_fieldField = new MoviePlayListFileMPLSPlayListPlayItemSTN_table();
        }

        /// <summary>
        /// Cast to byte and written as 8 bits; only for_finite causes still_time to be written.
        /// </summary>
        public enum StillMode
        {
            [Description("0 (Not still)")]
            no_still = 0,
            [Description("1 (Finite duration)")]
            for_finite = 1,
            [Description("2 (Infinite duration)")]
            for_infinite = 2,
        }
    }
}
