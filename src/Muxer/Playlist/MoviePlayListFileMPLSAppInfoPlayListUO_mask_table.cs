/*
 * Holds a set of on/off mask flags and serializes them as a fixed 64-bit block through Mux. Each
 * property is a plain get/set over its own bool field, with no validation or cross-checks between
 * flags. Mux walks the flags in a fixed sequence and writes each one as a single bit. It inserts
 * zero bits at six places: two leading bits, four single bits between groups, and a 30-bit tail.
 * The play item serializer calls Mux on its own table between OUT_time and the random-access flag,
 * so the 64-bit width is part of that record's layout.
 */
namespace Muxer.Playlist
{
    using Muxer;
    using Muxer.ObjectEditorAttributes;
    using Muxer.Utils;
    using System;
    using System.ComponentModel;
    using System.Drawing.Design;

    /// <summary>
    /// The PropertyOrder values step by 10 and skip 10, 20, 70, 100, 230 and 330, which lines up
    /// with the reserved zero bits Mux writes. Mux does not read these attributes, so changing them
    /// never moves a bit.
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    public class MoviePlayListFileMPLSAppInfoPlayListUO_mask_table : FilterablePropertyBase, IMuxer
    {
        /// <summary>
        /// Every backing field starts false, so a newly built table serializes as 64 zero bits
        /// until properties are set.
        /// </summary>
        private bool chapter_search_mask_field;
        private bool time_search_mask_field;
        private bool skip_to_next_point_mask_field;
        private bool skip_back_to_previous_point_mask_field;
        private bool stop_mask_field;
        private bool pause_on_mask_field;
        private bool still_off_mask_field;
        private bool forward_play_mask_field;
        private bool backward_play_mask_field;
        private bool resume_mask_field;
        private bool move_up_selected_button_mask_field;
        private bool move_down_selected_button_mask_field;
        private bool move_left_selected_button_mask_field;
        private bool move_right_selected_button_mask_field;
        private bool select_button_mask_field;
        private bool activate_button_mask_field;
        private bool select_button_and_activate_mask_field;
        private bool primary_audio_stream_number_change_mask_field;
        private bool angle_number_change_mask_field;
        private bool popup_on_mask_field;
        private bool popup_off_mask_field;
        private bool PG_textST_enable_disable_mask_field;
        private bool PG_textST_stream_number_change_mask_field;
        private bool secondary_video_enable_disable_mask_field;
        private bool secondary_video_stream_number_change_mask_field;
        private bool secondary_audio_enable_disable_mask_field;
        private bool secondary_audio_stream_number_change_mask_field;
        private bool PiP_PG_textST_stream_number_change_mask_field;

        /// <summary>
        /// Written at bit 2 in write order, right after the two leading reserved bits; true writes
        /// 1 and false writes 0.
        /// </summary>
        [PropertyOrder(30)]
        public bool chapter_search_mask
        {
            get
            {
                return this.chapter_search_mask_field;
            }
            set
            {
                this.chapter_search_mask_field = value;
            }
        }

        /// <summary>
        /// Written at bit 3 in write order, directly after chapter_search_mask.
        /// </summary>
        [PropertyOrder(40)]
        public bool time_search_mask
        {
            get
            {
                return this.time_search_mask_field;
            }
            set
            {
                this.time_search_mask_field = value;
            }
        }

        /// <summary>
        /// Written at bit 4 in write order.
        /// </summary>
        [PropertyOrder(50)]
        public bool skip_to_next_point_mask
        {
            get
            {
                return this.skip_to_next_point_mask_field;
            }
            set
            {
                this.skip_to_next_point_mask_field = value;
            }
        }

        /// <summary>
        /// Written at bit 5 in write order; the next bit, 6, is a reserved zero before stop_mask.
        /// </summary>
        [PropertyOrder(60)]
        public bool skip_back_to_previous_point_mask
        {
            get
            {
                return this.skip_back_to_previous_point_mask_field;
            }
            set
            {
                this.skip_back_to_previous_point_mask_field = value;
            }
        }

        /// <summary>
        /// Written at bit 7 in write order, after the reserved bit 6.
        /// </summary>
        [PropertyOrder(80)]
        public bool stop_mask
        {
            get
            {
                return this.stop_mask_field;
            }
            set
            {
                this.stop_mask_field = value;
            }
        }

        /// <summary>
        /// Written at bit 8 in write order; the reserved bit 9 follows it.
        /// </summary>
        [PropertyOrder(90)]
        public bool pause_on_mask
        {
            get
            {
                return this.pause_on_mask_field;
            }
            set
            {
                this.pause_on_mask_field = value;
            }
        }

        /// <summary>
        /// Written at bit 10 in write order, after the reserved bit 9.
        /// </summary>
        [PropertyOrder(110)]
        public bool still_off_mask
        {
            get
            {
                return this.still_off_mask_field;
            }
            set
            {
                this.still_off_mask_field = value;
            }
        }

        /// <summary>
        /// Written at bit 11 in write order.
        /// </summary>
        [PropertyOrder(120)]
        public bool forward_play_mask
        {
            get
            {
                return this.forward_play_mask_field;
            }
            set
            {
                this.forward_play_mask_field = value;
            }
        }

        /// <summary>
        /// Written at bit 12 in write order.
        /// </summary>
        [PropertyOrder(130)]
        public bool backward_play_mask
        {
            get
            {
                return this.backward_play_mask_field;
            }
            set
            {
                this.backward_play_mask_field = value;
            }
        }

        /// <summary>
        /// Written at bit 13 in write order.
        /// </summary>
        [PropertyOrder(140)]
        public bool resume_mask
        {
            get
            {
                return this.resume_mask_field;
            }
            set
            {
                this.resume_mask_field = value;
            }
        }

        /// <summary>
        /// Written at bit 14 in write order, the first of the four selected-button direction flags,
        /// which occupy bits 14 to 17.
        /// </summary>
        [PropertyOrder(150)]
        public bool move_up_selected_button_mask
        {
            get
            {
                return this.move_up_selected_button_mask_field;
            }
            set
            {
                this.move_up_selected_button_mask_field = value;
            }
        }

        /// <summary>
        /// Written at bit 15 in write order.
        /// </summary>
        [PropertyOrder(160)]
        public bool move_down_selected_button_mask
        {
            get
            {
                return this.move_down_selected_button_mask_field;
            }
            set
            {
                this.move_down_selected_button_mask_field = value;
            }
        }

        /// <summary>
        /// Written at bit 16 in write order.
        /// </summary>
        [PropertyOrder(170)]
        public bool move_left_selected_button_mask
        {
            get
            {
                return this.move_left_selected_button_mask_field;
            }
            set
            {
                this.move_left_selected_button_mask_field = value;
            }
        }

        /// <summary>
        /// Written at bit 17 in write order, the last of the direction flags.
        /// </summary>
        [PropertyOrder(180)]
        public bool move_right_selected_button_mask
        {
            get
            {
                return this.move_right_selected_button_mask_field;
            }
            set
            {
                this.move_right_selected_button_mask_field = value;
            }
        }

        /// <summary>
        /// Written at bit 18 in write order.
        /// </summary>
        [PropertyOrder(190)]
        public bool select_button_mask
        {
            get
            {
                return this.select_button_mask_field;
            }
            set
            {
                this.select_button_mask_field = value;
            }
        }

        /// <summary>
        /// Written at bit 19 in write order.
        /// </summary>
        [PropertyOrder(200)]
        public bool activate_button_mask
        {
            get
            {
                return this.activate_button_mask_field;
            }
            set
            {
                this.activate_button_mask_field = value;
            }
        }

        /// <summary>
        /// Written at bit 20 in write order; it is a separate bit from select_button_mask and
        /// activate_button_mask, and nothing here ties the three together.
        /// </summary>
        [PropertyOrder(210)]
        public bool select_button_and_activate_mask
        {
            get
            {
                return this.select_button_and_activate_mask_field;
            }
            set
            {
                this.select_button_and_activate_mask_field = value;
            }
        }

        /// <summary>
        /// Written at bit 21 in write order; the reserved bit 22 follows it.
        /// </summary>
        [PropertyOrder(220)]
        public bool primary_audio_stream_number_change_mask
        {
            get
            {
                return this.primary_audio_stream_number_change_mask_field;
            }
            set
            {
                this.primary_audio_stream_number_change_mask_field = value;
            }
        }

        /// <summary>
        /// Written at bit 23 in write order, after the reserved bit 22.
        /// </summary>
        [PropertyOrder(240)]
        public bool angle_number_change_mask
        {
            get
            {
                return this.angle_number_change_mask_field;
            }
            set
            {
                this.angle_number_change_mask_field = value;
            }
        }

        /// <summary>
        /// Written at bit 24 in write order; popup_off_mask is the independent bit 25, so both may
        /// be true at once.
        /// </summary>
        [PropertyOrder(250)]
        public bool popup_on_mask
        {
            get
            {
                return this.popup_on_mask_field;
            }
            set
            {
                this.popup_on_mask_field = value;
            }
        }

        /// <summary>
        /// Written at bit 25 in write order.
        /// </summary>
        [PropertyOrder(260)]
        public bool popup_off_mask
        {
            get
            {
                return this.popup_off_mask_field;
            }
            set
            {
                this.popup_off_mask_field = value;
            }
        }

        /// <summary>
        /// Written at bit 26 in write order.
        /// </summary>
        [PropertyOrder(270)]
        public bool PG_textST_enable_disable_mask
        {
            get
            {
                return this.PG_textST_enable_disable_mask_field;
            }
            set
            {
                this.PG_textST_enable_disable_mask_field = value;
            }
        }

        /// <summary>
        /// Written at bit 27 in write order.
        /// </summary>
        [PropertyOrder(280)]
        public bool PG_textST_stream_number_change_mask
        {
            get
            {
                return this.PG_textST_stream_number_change_mask_field;
            }
            set
            {
                this.PG_textST_stream_number_change_mask_field = value;
            }
        }

        /// <summary>
        /// Written at bit 28 in write order.
        /// </summary>
        [PropertyOrder(290)]
        public bool secondary_video_enable_disable_mask
        {
            get
            {
                return this.secondary_video_enable_disable_mask_field;
            }
            set
            {
                this.secondary_video_enable_disable_mask_field = value;
            }
        }

        /// <summary>
        /// Written at bit 29 in write order.
        /// </summary>
        [PropertyOrder(300)]
        public bool secondary_video_stream_number_change_mask
        {
            get
            {
                return this.secondary_video_stream_number_change_mask_field;
            }
            set
            {
                this.secondary_video_stream_number_change_mask_field = value;
            }
        }

        /// <summary>
        /// Written at bit 30 in write order.
        /// </summary>
        [PropertyOrder(310)]
        public bool secondary_audio_enable_disable_mask
        {
            get
            {
                return this.secondary_audio_enable_disable_mask_field;
            }
            set
            {
                this.secondary_audio_enable_disable_mask_field = value;
            }
        }

        /// <summary>
        /// Written at bit 31 in write order, the last bit of the first 32.
        /// </summary>
        [PropertyOrder(320)]
        public bool secondary_audio_stream_number_change_mask
        {
            get
            {
                return this.secondary_audio_stream_number_change_mask_field;
            }
            set
            {
                this.secondary_audio_stream_number_change_mask_field = value;
            }
        }

        /// <summary>
        /// Written at bit 33 in write order, after the reserved bit 32; the 30-bit zero tail
        /// follows it.
        /// </summary>
        [PropertyOrder(340)]
        public bool PiP_PG_textST_stream_number_change_mask
        {
            get
            {
                return this.PiP_PG_textST_stream_number_change_mask_field;
            }
            set
            {
                this.PiP_PG_textST_stream_number_change_mask_field = value;
            }
        }

        /// <summary>
        /// Appends exactly 64 bits (8 bytes) to bw: 2+4+1+2+1+12+1+9+1+1+30. Flags go out in the
        /// order of the SetBits calls below, not in property order, so inserting or moving a call
        /// shifts the bit position of every later flag.
        /// </summary>
        public void Mux(MyBitWriter bw)
        {
            // Bits 0 and 1 are two reserved zero bits written ahead of the first flag.
            bw.SetBits(0, 2);
            // Each flag becomes a 1-bit field through the conditional; for example,
            // chapter_search_mask = true writes 1 at bit 2.
            bw.SetBits(this.chapter_search_mask ? ((System.UInt64)1) : ((System.UInt64)0), 1);
            bw.SetBits(this.time_search_mask ? ((System.UInt64)1) : ((System.UInt64)0), 1);
            bw.SetBits(this.skip_to_next_point_mask ? ((System.UInt64)1) : ((System.UInt64)0), 1);
            bw.SetBits(this.skip_back_to_previous_point_mask ? ((System.UInt64)1) : ((System.UInt64)0), 1);
            // Bit 6 is a reserved zero between skip_back_to_previous_point_mask (bit 5) and
            // stop_mask (bit 7).
            bw.SetBits(0, 1);
            bw.SetBits(this.stop_mask ? ((System.UInt64)1) : ((System.UInt64)0), 1);
            bw.SetBits(this.pause_on_mask ? ((System.UInt64)1) : ((System.UInt64)0), 1);
            // Bit 9 is a reserved zero; still_off_mask follows at bit 10.
            bw.SetBits(0, 1);
            bw.SetBits(this.still_off_mask ? ((System.UInt64)1) : ((System.UInt64)0), 1);
            bw.SetBits(this.forward_play_mask ? ((System.UInt64)1) : ((System.UInt64)0), 1);
            bw.SetBits(this.backward_play_mask ? ((System.UInt64)1) : ((System.UInt64)0), 1);
            bw.SetBits(this.resume_mask ? ((System.UInt64)1) : ((System.UInt64)0), 1);
            bw.SetBits(this.move_up_selected_button_mask ? ((System.UInt64)1) : ((System.UInt64)0), 1);
            bw.SetBits(this.move_down_selected_button_mask ? ((System.UInt64)1) : ((System.UInt64)0), 1);
            bw.SetBits(this.move_left_selected_button_mask ? ((System.UInt64)1) : ((System.UInt64)0), 1);
            bw.SetBits(this.move_right_selected_button_mask ? ((System.UInt64)1) : ((System.UInt64)0), 1);
            bw.SetBits(this.select_button_mask ? ((System.UInt64)1) : ((System.UInt64)0), 1);
            bw.SetBits(this.activate_button_mask ? ((System.UInt64)1) : ((System.UInt64)0), 1);
            bw.SetBits(this.select_button_and_activate_mask ? ((System.UInt64)1) : ((System.UInt64)0), 1);
            bw.SetBits(this.primary_audio_stream_number_change_mask ? ((System.UInt64)1) : ((System.UInt64)0), 1);
            // Bit 22 is a reserved zero after primary_audio_stream_number_change_mask at bit 21.
            bw.SetBits(0, 1);
            bw.SetBits(this.angle_number_change_mask ? ((System.UInt64)1) : ((System.UInt64)0), 1);
            bw.SetBits(this.popup_on_mask ? ((System.UInt64)1) : ((System.UInt64)0), 1);
            bw.SetBits(this.popup_off_mask ? ((System.UInt64)1) : ((System.UInt64)0), 1);
            bw.SetBits(this.PG_textST_enable_disable_mask ? ((System.UInt64)1) : ((System.UInt64)0), 1);
            bw.SetBits(this.PG_textST_stream_number_change_mask ? ((System.UInt64)1) : ((System.UInt64)0), 1);
            bw.SetBits(this.secondary_video_enable_disable_mask ? ((System.UInt64)1) : ((System.UInt64)0), 1);
            bw.SetBits(this.secondary_video_stream_number_change_mask ? ((System.UInt64)1) : ((System.UInt64)0), 1);
            bw.SetBits(this.secondary_audio_enable_disable_mask ? ((System.UInt64)1) : ((System.UInt64)0), 1);
            bw.SetBits(this.secondary_audio_stream_number_change_mask ? ((System.UInt64)1) : ((System.UInt64)0), 1);
            // Bit 32 is a reserved zero, the first bit of the second 32-bit half; the PiP flag
            // follows at bit 33.
            bw.SetBits(0, 1);
            bw.SetBits(this.PiP_PG_textST_stream_number_change_mask ? ((System.UInt64)1) : ((System.UInt64)0), 1);
            // Adds a tail of 30 zero bits: 34 bits have been written by this point, and 34 + 30 =
            // 64 completes the table.
            bw.SetBits(0, 30);
        }
    }
}
