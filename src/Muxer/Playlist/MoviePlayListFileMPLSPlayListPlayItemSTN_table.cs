/*
 * Builds the stream tables of a playlist play item and serializes them through MyBitWriter.
 * MoviePlayListFileMPLSPlayListPlayItemSTN_table writes a length-prefixed header of per-category
 * counts, then every entry, category by category in the same order as the counts. STN_table_SS has
 * an empty Mux and does its writing in MuxSS: a flag, per-stream offset data for primary video,
 * then PG and IG entries, padding, and optionally its length. The plain table's entry types all
 * derive from one Loop base whose Mux writes a stream entry and then its attributes. The
 * constructors shown replace every array and child object with an empty or new one, so Mux does
 * not meet null on a default instance.
 */
using Muxer.ObjectEditorAttributes;
using Muxer.Utils;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Muxer.Playlist
{
    /// <summary>
    /// Only MuxSS produces bytes; the interface Mux is overridable but writes nothing.
    /// </summary>
    [System.ComponentModel.TypeConverterAttribute(typeof(Muxer.ObjectEditorAttributes.PropertySorter))]
    public class STN_table_SS : Muxer.ObjectEditorAttributes.FilterablePropertyBase, IMuxer
    {
        /// <summary>
        /// Written into a one-bit field and also handed to every IG entry's Mux.
        /// </summary>
        public byte Fixed_offset_during_PopUp_flag;
        /// <summary>
        /// Each primary video entry here is followed in MuxSS by its number_of_offset_sequences.
        /// </summary>
        private MoviePlayListFileMPLSPlayListPlayItemSTN_tablePrimary_video_stream[] Loop_primary_video_streamField;

        [PropertyOrder(10)]
        [TypeConverterAttribute(typeof(Muxer.ObjectEditorAttributes.ArrayTypeConverter))]
        [System.Xml.Serialization.XmlArrayItemAttribute("primary_video_stream", IsNullable = false)]
        public MoviePlayListFileMPLSPlayListPlayItemSTN_tablePrimary_video_stream[] Loop_primary_video_stream
        {
            get
            {
                return this.Loop_primary_video_streamField;
            }
            set
            {
                this.Loop_primary_video_streamField = value;
            }
        }

        private PG_stream_entry_SS[] Loop_PG_streamField;

        [PropertyOrder(30)]
        [TypeConverterAttribute(typeof(Muxer.ObjectEditorAttributes.ArrayTypeConverter))]
        [System.Xml.Serialization.XmlArrayItemAttribute("PG_SS_stream", IsNullable = false)]
        public PG_stream_entry_SS[] Loop_PG_stream
        {
            get
            {
                return this.Loop_PG_streamField;
            }
            set
            {
                this.Loop_PG_streamField = value;
            }
        }

        private IG_stream_entry_SS[] Loop_IG_streamField;

        [PropertyOrder(40)]
        [TypeConverterAttribute(typeof(Muxer.ObjectEditorAttributes.ArrayTypeConverter))]
        [System.Xml.Serialization.XmlArrayItemAttribute("IG_SS_stream", IsNullable = false)]
        public IG_stream_entry_SS[] Loop_IG_stream
        {
            get
            {
                return this.Loop_IG_streamField;
            }
            set
            {
                this.Loop_IG_streamField = value;
            }
        }

        /// <summary>
        /// Virtual and empty, so calling Mux on this class through IMuxer writes nothing; the data
        /// is only produced by MuxSS.
        /// </summary>
        public virtual void Mux(MyBitWriter bw)
        {

        }

        /// <summary>
        /// When skipWriteSize is true, the reserved length slot is not updated by this call.
        /// </summary>
        public void MuxSS(MyBitWriter bw, bool skipWriteSize)
        {
            // Reserves a two-byte slot under the key "length", which WriteSize at the end fills
            // once the body size is known.
            bw.ReserveSize("length", 2);
            bw.SetBits(Fixed_offset_during_PopUp_flag, 1);
            // The flag bit plus fifteen zero bits make the two-byte header after the length.
            bw.SetBits(0, 15);
            for (int k = 0; k < this.Loop_primary_video_stream.Length; k++)
            {
                MoviePlayListFileMPLSPlayListPlayItemSTN_tablePrimary_video_stream port = this.Loop_primary_video_stream[k];
                port.Mux(bw);
                // After each entry's own Mux, ten zero bits and the 6-bit offset sequence count
                // add two bytes per primary video stream.
                bw.SetBits(0, 10);
                bw.SetBits(port.number_of_offset_sequences, 6);
            }
            // PG entries write through their own Mux with no extra fields, unlike primary video.
            for (int i = 0; i < this.Loop_PG_stream.Length; i++)
            {
                PG_stream_entry_SS port = this.Loop_PG_stream[i];
                port.Mux(bw);
            }
            for (int j = 0; j < this.Loop_IG_stream.Length; j++)
            {
                IG_stream_entry_SS port = this.Loop_IG_stream[j];
                // IG entries also receive the pop-up flag, so their output can depend on it.
                port.Mux(bw, Fixed_offset_during_PopUp_flag);
            }
            // Pads with two zero bytes when the writer's Length is not a multiple of four; for
            // example a Length of 22 becomes 24.
            if (bw.Length % 4 != 0)
            {
                bw.FillByByte(0, 2);
            }
            // Padding precedes WriteSize, so any size WriteSize derives from the current position
            // includes the pad bytes.
            if (!skipWriteSize)
            {
                bw.WriteSize("length");
            }
        }

        public STN_table_SS()
        {
            // Empty arrays make each loop in MuxSS run zero times instead of failing on a null
            // Length.
            this.Loop_primary_video_stream = new MoviePlayListFileMPLSPlayListPlayItemSTN_tablePrimary_video_stream[0];
            this.Loop_PG_stream = new PG_stream_entry_SS[0];
            this.Loop_IG_stream = new IG_stream_entry_SS[0];
        }
    }

    /// <summary>
    /// Entries are grouped into seven arrays; the enhancement layer array reuses the primary video
    /// entry type.
    /// </summary>
    [System.ComponentModel.TypeConverterAttribute(typeof(Muxer.ObjectEditorAttributes.PropertySorter))]
    public class MoviePlayListFileMPLSPlayListPlayItemSTN_table : Muxer.ObjectEditorAttributes.FilterablePropertyBase, IMuxer
    {
        private MoviePlayListFileMPLSPlayListPlayItemSTN_tablePrimary_video_stream[] Loop_primary_video_streamField;

        [PropertyOrder(10)]
        [TypeConverterAttribute(typeof(Muxer.ObjectEditorAttributes.ArrayTypeConverter))]
        [System.Xml.Serialization.XmlArrayItemAttribute("primary_video_stream", IsNullable = false)]
        public MoviePlayListFileMPLSPlayListPlayItemSTN_tablePrimary_video_stream[] Loop_primary_video_stream
        {
            get
            {
                return this.Loop_primary_video_streamField;
            }
            set
            {
                this.Loop_primary_video_streamField = value;
            }
        }

        private MoviePlayListFileMPLSPlayListPlayItemSTN_tablePrimary_audio_stream[] Loop_primary_audio_streamField;

        [PropertyOrder(20)]
        [TypeConverterAttribute(typeof(Muxer.ObjectEditorAttributes.ArrayTypeConverter))]
        [System.Xml.Serialization.XmlArrayItemAttribute("primary_audio_stream", IsNullable = false)]
        public MoviePlayListFileMPLSPlayListPlayItemSTN_tablePrimary_audio_stream[] Loop_primary_audio_stream
        {
            get
            {
                return this.Loop_primary_audio_streamField;
            }
            set
            {
                this.Loop_primary_audio_streamField = value;
            }
        }

        private MoviePlayListFileMPLSPlayListPlayItemSTN_tablePG_textST_stream[] Loop_PG_textST_streamField;

        [PropertyOrder(30)]
        [TypeConverterAttribute(typeof(Muxer.ObjectEditorAttributes.ArrayTypeConverter))]
        [System.Xml.Serialization.XmlArrayItemAttribute("PG_textST_stream", IsNullable = false)]
        public MoviePlayListFileMPLSPlayListPlayItemSTN_tablePG_textST_stream[] Loop_PG_textST_stream
        {
            get
            {
                return this.Loop_PG_textST_streamField;
            }
            set
            {
                this.Loop_PG_textST_streamField = value;
            }
        }

        private MoviePlayListFileMPLSPlayListPlayItemSTN_tableIG_stream[] Loop_IG_streamField;

        [PropertyOrder(40)]
        [TypeConverterAttribute(typeof(Muxer.ObjectEditorAttributes.ArrayTypeConverter))]
        [System.Xml.Serialization.XmlArrayItemAttribute("IG_stream", IsNullable = false)]
        public MoviePlayListFileMPLSPlayListPlayItemSTN_tableIG_stream[] Loop_IG_stream
        {
            get
            {
                return this.Loop_IG_streamField;
            }
            set
            {
                this.Loop_IG_streamField = value;
            }
        }

        private MoviePlayListFileMPLSPlayListPlayItemSTN_tableSecondary_audio_stream[] Loop_secondary_audio_streamField;

        [PropertyOrder(50)]
        [TypeConverterAttribute(typeof(Muxer.ObjectEditorAttributes.ArrayTypeConverter))]
        [System.Xml.Serialization.XmlArrayItemAttribute("secondary_audio_stream", IsNullable = false)]
        public MoviePlayListFileMPLSPlayListPlayItemSTN_tableSecondary_audio_stream[] Loop_secondary_audio_stream
        {
            get
            {
                return this.Loop_secondary_audio_streamField;
            }
            set
            {
                this.Loop_secondary_audio_streamField = value;
            }
        }

        private MoviePlayListFileMPLSPlayListPlayItemSTN_tableSecondary_video_stream[] Loop_secondary_video_streamField;

        [PropertyOrder(60)]
        [TypeConverterAttribute(typeof(Muxer.ObjectEditorAttributes.ArrayTypeConverter))]
        [System.Xml.Serialization.XmlArrayItemAttribute("secondary_video_stream", IsNullable = false)]
        public MoviePlayListFileMPLSPlayListPlayItemSTN_tableSecondary_video_stream[] Loop_secondary_video_stream
        {
            get
            {
                return this.Loop_secondary_video_streamField;
            }
            set
            {
                this.Loop_secondary_video_streamField = value;
            }
        }

        private MoviePlayListFileMPLSPlayListPlayItemSTN_tablePrimary_video_stream[] Loop_enhancement_layer_video_streamField;

        [PropertyOrder(70)]
        [TypeConverterAttribute(typeof(Muxer.ObjectEditorAttributes.ArrayTypeConverter))]
        [System.Xml.Serialization.XmlArrayItemAttribute("enhancement_layer_video_stream", IsNullable = false)]
        public MoviePlayListFileMPLSPlayListPlayItemSTN_tablePrimary_video_stream[] Loop_enhancement_layer_video_stream
        {
            get
            {
                return this.Loop_enhancement_layer_video_streamField;
            }
            set
            {
                this.Loop_enhancement_layer_video_streamField = value;
            }
        }

        public void Mux(MyBitWriter bw)
        {
            // Same reserve-then-fill length pattern as MuxSS, but here WriteSize is called
            // unconditionally at the end.
            bw.ReserveSize("length", 2);
            // Header after the length: 2 zero bytes, six 8-bit counts, 1 zero byte, the
            // enhancement layer count, then 4 zero bytes, 14 bytes in all.
            bw.FillByByte(0, 2);
            // Each count is an 8-bit field, so a category can describe at most 255 entries.
            bw.SetBits(this.Loop_primary_video_stream.Length, 8);
            bw.SetBits(this.Loop_primary_audio_stream.Length, 8);
            bw.SetBits(this.Loop_PG_textST_stream.Length, 8);
            bw.SetBits(this.Loop_IG_stream.Length, 8);
            bw.SetBits(this.Loop_secondary_audio_stream.Length, 8);
            bw.SetBits(this.Loop_secondary_video_stream.Length, 8);
            // This zero byte sits between the secondary video count and the enhancement layer
            // count.
            bw.FillByByte(0, 1);
            bw.SetBits(this.Loop_enhancement_layer_video_stream.Length, 8);
            bw.FillByByte(0, 4);

            // Entry blocks follow in exactly the order of the counts above; reordering these loops
            // would pair each count with the wrong entries.
            foreach (var p in Loop_primary_video_stream)
            {
                p.Mux(bw);
            }

            foreach (var p in Loop_primary_audio_stream)
            {
                p.Mux(bw);
            }

            foreach (var p in Loop_PG_textST_stream)
            {
                p.Mux(bw);
            }

            foreach (var p in Loop_IG_stream)
            {
                p.Mux(bw);
            }

            foreach (var p in Loop_secondary_audio_stream)
            {
                p.Mux(bw);
            }

            foreach (var p in Loop_secondary_video_stream)
            {
                p.Mux(bw);
            }

            foreach (var p in Loop_enhancement_layer_video_stream)
            {
                p.Mux(bw);
            }
            // Fills the slot reserved at the start; unlike MuxSS, this method adds no padding.
            bw.WriteSize("length");
        }

        public MoviePlayListFileMPLSPlayListPlayItemSTN_table()
        {
            // Each array starts empty, so a new table writes seven zero counts and no entries.
            this.Loop_primary_video_stream = new MoviePlayListFileMPLSPlayListPlayItemSTN_tablePrimary_video_stream[0];
            this.Loop_primary_audio_stream = new MoviePlayListFileMPLSPlayListPlayItemSTN_tablePrimary_audio_stream[0];
            this.Loop_PG_textST_stream = new MoviePlayListFileMPLSPlayListPlayItemSTN_tablePG_textST_stream[0];
            this.Loop_IG_stream = new MoviePlayListFileMPLSPlayListPlayItemSTN_tableIG_stream[0];
            this.Loop_secondary_audio_stream = new MoviePlayListFileMPLSPlayListPlayItemSTN_tableSecondary_audio_stream[0];
            this.Loop_secondary_video_stream = new MoviePlayListFileMPLSPlayListPlayItemSTN_tableSecondary_video_stream[0];
            this.Loop_enhancement_layer_video_stream = new MoviePlayListFileMPLSPlayListPlayItemSTN_tablePrimary_video_stream[0];
        }
    }

    /// <summary>
    /// Shared base of every entry type in MoviePlayListFileMPLSPlayListPlayItemSTN_table; its Mux
    /// is virtual, so subtypes may change what is written.
    /// </summary>
    [System.ComponentModel.TypeConverterAttribute(typeof(Muxer.ObjectEditorAttributes.PropertySorter))]
    public class MoviePlayListFileMPLSPlayListPlayItemSTN_tableLoop : Muxer.ObjectEditorAttributes.FilterablePropertyBase, IMuxer
    {
        private MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_entry stream_entryField;

        [PropertyOrder(10)]
        public MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_entry stream_entry
        {
            get
            {
                return this.stream_entryField;
            }
            set
            {
                this.stream_entryField = value;
            }
        }

        private MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_attributes stream_attributesField;

        [PropertyOrder(20)]
        public MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_attributes stream_attributes
        {
            get
            {
                return this.stream_attributesField;
            }
            set
            {
                this.stream_attributesField = value;
            }
        }

        /// <summary>
        /// Neither field is written by this Mux; number_of_offset_sequences is read by
        /// STN_table_SS.MuxSS for primary video streams.
        /// </summary>
        public byte number_of_offset_sequences;
        public byte offset_sequence_id_ref;

        /// <summary>
        /// Writes the stream entry, then its attributes; both are non-null after construction, but
        /// a setter can assign null, which makes this throw.
        /// </summary>
        public virtual void Mux(MyBitWriter bw)
        {
            stream_entry.Mux(bw);
            stream_attributes.Mux(bw);
        }

        public MoviePlayListFileMPLSPlayListPlayItemSTN_tableLoop()
        {
            // Child objects are created up front so Mux can run on a default instance;
            // offset_sequence_id_ref starts at 255.
            this.stream_entryField = new MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_entry();
            this.stream_attributesField = new MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_attributes();
            this.offset_sequence_id_ref = 255;
        }
    }

    /// <summary>
    /// Adds no members and writes exactly as the base; the separate type gives primary video
    /// entries their own class in the arrays.
    /// </summary>
    [System.ComponentModel.TypeConverterAttribute(typeof(Muxer.ObjectEditorAttributes.PropertySorter))]
    public class MoviePlayListFileMPLSPlayListPlayItemSTN_tablePrimary_video_stream : MoviePlayListFileMPLSPlayListPlayItemSTN_tableLoop
    {
    }

    [System.ComponentModel.TypeConverterAttribute(typeof(Muxer.ObjectEditorAttributes.PropertySorter))]
    public class MoviePlayListFileMPLSPlayListPlayItemSTN_tablePrimary_audio_stream : MoviePlayListFileMPLSPlayListPlayItemSTN_tableLoop
    {
    }

    [System.ComponentModel.TypeConverterAttribute(typeof(Muxer.ObjectEditorAttributes.PropertySorter))]
    public class MoviePlayListFileMPLSPlayListPlayItemSTN_tablePG_textST_stream : MoviePlayListFileMPLSPlayListPlayItemSTN_tableLoop
    {
    }

    [System.ComponentModel.TypeConverterAttribute(typeof(Muxer.ObjectEditorAttributes.PropertySorter))]
    public class MoviePlayListFileMPLSPlayListPlayItemSTN_tableIG_stream : MoviePlayListFileMPLSPlayListPlayItemSTN_tableLoop
    {
        /// <summary>
        /// XmlIgnore keeps ClipID out of serialized XML, so after deserialization it holds the
        /// constructor's -1 until code sets it.
        /// </summary>
        [XmlIgnore]
        public int ClipID;

        public MoviePlayListFileMPLSPlayListPlayItemSTN_tableIG_stream()
        {
            ClipID = -1;
        }
    }
}
