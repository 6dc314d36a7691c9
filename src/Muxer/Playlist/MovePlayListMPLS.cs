/*
 * Holds an MPLS movie playlist as editable objects. The attributes order and filter the properties
 * for a property grid, LoadFromXML builds an instance from XML through a shared XmlSerializer, and
 * Mux writes the binary form through MyBitWriter. Mux writes the header fields and reserves three
 * named address slots. It then writes AppInfoPlayList, PlayList, PlayListMark and, if present,
 * ExtensionData in that order, filling each address slot right before its section. MuxToFile runs
 * Mux on a fresh writer and writes the result to disk.
 */
using Muxer.ObjectEditorAttributes;
using Muxer.Utils;
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;

namespace Muxer.Playlist
{
    [TypeConverter(typeof(PropertySorter))]
    public class MoviePlayListFileMPLS : FilterablePropertyBase, IMuxer
    {
        /// <summary>
        /// Offers exactly the two version strings as a drop-down; marking the list exclusive keeps
        /// the grid from accepting other text.
        /// </summary>
        private class VersionNumberTypeConverter : StringConverter
        {
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }
            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
            {
                return true;
            }
            public override TypeConverter.StandardValuesCollection GetStandardValues(
                ITypeDescriptorContext context)
            {
                return new TypeConverter.StandardValuesCollection(new StringCollection() { "0300", "0200" });
            }
        }
        
        /// <summary>
        /// Created once and shared by every LoadFromXML call.
        /// </summary>
        private static XmlSerializer serializer = new XmlSerializer(typeof(MoviePlayListFileMPLS));

        /// <summary>
        /// type_indicator has no setter, so it stays "MPLS"; version_number starts at "0200".
        /// </summary>
        private String
            _type_indicator = "MPLS",
            _version_number = "0200";

        [PropertyOrder(30)]
        public MoviePlayListFileMPLSAppInfoPlayList AppInfoPlayList { get; set; }
        [PropertyOrder(40)]
        public MoviePlayListFileMPLSPlayList PlayList { get; set; }
        [PropertyOrder(50)]
        public MoviePlayListFileMPLSPlayListMark PlayListMark { get; set; }
        [PropertyOrder(60)]
        public MoviePlayListFileMPLSExtensionData ExtensionData { get; set; }

        [PropertyOrder(0)]
        public uint file_index { get; set; }

        [PropertyOrder(10)]
        public String type_indicator
        {
            get
            {
                return _type_indicator;
            }
        }
        [PropertyOrder(20)]
        [TypeConverter(typeof(VersionNumberTypeConverter))]
        public String version_number
        {
            get
            {
                return _version_number;
            }
            set
            {
                _version_number = value;
            }
        }
        public static MoviePlayListFileMPLS LoadFromXML(string fileName)
        {
            // DTD processing is prohibited and XmlResolver is null, so the reader resolves no DTDs
            // or external entities.
            XmlReader reader = new XmlTextReader(fileName) { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
            MoviePlayListFileMPLS cfg = (MoviePlayListFileMPLS)serializer.Deserialize(reader);
            reader.Close();

            return cfg;
        }
        public void SaveToXML(string fileName)
        {
        }
        public void Mux(MyBitWriter bw)
        {
            bw.WriteASCIIString(this.type_indicator);
            bw.WriteASCIIString(this.version_number);

            // Each slot is reserved under a name and later filled by WriteAddress with the same
            // name, so the three names must match the calls below.
            bw.ReserveAddress("PlayList_Start_Addr", 4);
            bw.ReserveAddress("PlayListMark_Start_Addr", 4);
            bw.ReserveAddress("ExtensionData_Start_Addr", 4);

            bw.FillByByte(0, 20);

            AppInfoPlayList.Mux(bw);

            // The address is written immediately before the section it labels, so whatever
            // WriteAddress records is taken where PlayList begins.
            bw.WriteAddress("PlayList_Start_Addr");
            PlayList.Mux(bw);

            bw.WriteAddress("PlayListMark_Start_Addr");
            PlayListMark.Mux(bw);

            // Without extension data, the ExtensionData_Start_Addr slot is never filled by
            // WriteAddress and keeps whatever ReserveAddress put there.
            if (ExtensionData.Present() )
            {
                // SS entries are appended only when there is one extension STN table per play
                // item. The original arrays are put back after ExtensionData is muxed, so each call
                // writes the same set of entries.
                PG_stream_entry_SS[][] savedPG = null;
                IG_stream_entry_SS[][] savedIG = null;
                if (ExtensionData.PresentSS() && ExtensionData.STNTable.Length == PlayList.Loop_PlayItem.Length)
                {
                    savedPG = new PG_stream_entry_SS[ExtensionData.STNTable.Length][];
                    savedIG = new IG_stream_entry_SS[ExtensionData.STNTable.Length][];
                    for (int i = 0; i < PlayList.Loop_PlayItem.Length; i++)
                    {
                        savedPG[i] = ExtensionData.STNTable[i].Loop_PG_stream;
                        savedIG[i] = ExtensionData.STNTable[i].Loop_IG_stream;
                        // One SS entry is appended per PG/textST stream of the play item, carrying
                        // its offset_sequence_id_ref; e.g. 1 existing entry and 2 streams give 3
                        // entries written.
                        for (int j = 0; j < PlayList.Loop_PlayItem[i].STN_table.Loop_PG_textST_stream.Length; j++)
                        {
                            PG_stream_entry_SS[] a = ExtensionData.STNTable[i].Loop_PG_stream;
                            // Array.Resize allocates a new array and copies into it, so savedPG[i]
                            // still references the untouched original that is put back after
                            // muxing.
                            Array.Resize<PG_stream_entry_SS>(ref a, a.Length + 1);
                            a[a.Length - 1] = new PG_stream_entry_SS();
                            a[a.Length - 1].PG_offset_sequence_id_ref = PlayList.Loop_PlayItem[i].STN_table.Loop_PG_textST_stream[j].offset_sequence_id_ref;
                            ExtensionData.STNTable[i].Loop_PG_stream = a;
                        }

                        // The IG loop mirrors the PG loop, appending one entry per IG stream with
                        // its offset_sequence_id_ref.
                        for (int j = 0; j < PlayList.Loop_PlayItem[i].STN_table.Loop_IG_stream.Length; j++)
                        {
                            IG_stream_entry_SS[] a = ExtensionData.STNTable[i].Loop_IG_stream;
                            Array.Resize<IG_stream_entry_SS>(ref a, a.Length + 1);
                            a[a.Length - 1] = new IG_stream_entry_SS();
                            a[a.Length - 1].IG_offset_sequence_id_ref = PlayList.Loop_PlayItem[i].STN_table.Loop_IG_stream[j].offset_sequence_id_ref;
                            ExtensionData.STNTable[i].Loop_IG_stream = a;
                        }
                    }
                }

                bw.WriteAddress("ExtensionData_Start_Addr");
                ExtensionData.Mux(bw);

                // savedPG stays null when the SS branch was skipped, so nothing is restored in
                // that case.
                if (savedPG != null)
                {
                    for (int i = 0; i < savedPG.Length; i++)
                    {
                        ExtensionData.STNTable[i].Loop_PG_stream = savedPG[i];
                        ExtensionData.STNTable[i].Loop_IG_stream = savedIG[i];
                    }
                }
            }
        }
        public void MuxToFile(string fileName)
        {
            MyBitWriter bw = new MyBitWriter();
            this.Mux(bw);
            bw.WriteToFile(fileName);
        }
        /// <summary>
        /// All four sections are created up front so Mux can call them on a new instance without
        /// null checks.
        /// </summary>
        public MoviePlayListFileMPLS()
        {
            this.AppInfoPlayList = new MoviePlayListFileMPLSAppInfoPlayList();
            this.PlayList = new MoviePlayListFileMPLSPlayList();
            this.PlayListMark = new MoviePlayListFileMPLSPlayListMark();
            this.ExtensionData = new MoviePlayListFileMPLSExtensionData();
        }
    }

    /// <summary>
    /// AppInfoPlayList section: written as a length field followed by a fixed run of fields and
    /// flags.
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    public class MoviePlayListFileMPLSAppInfoPlayList : FilterablePropertyBase, IMuxer
    {
        /// <summary>
        /// Mux writes each value as its 8-bit number.
        /// </summary>
        public enum PlayListPlaybackType
        {
            [Description("1 (Sequential)")]
            sequential = 1,
            [Description("2 (Random)")]
            random = 2,
            [Description("3 (Shuffle)")]
            shuffle = 3
        }
        [PropertyOrder(10)]
        [TypeConverter(typeof(EnumTypeConverter))]
        public PlayListPlaybackType PlayList_playback_type { get; set; }
        /// <summary>
        /// Shown in the grid only for random or shuffle, matching Mux, which writes it only in
        /// those cases.
        /// </summary>
        [PropertyOrder(20)]
        [DynamicPropertyFilter("PlayList_playback_type", "random,shuffle")]
        public UInt16 playback_count
        {
            get;
            set;
        }
        [PropertyOrder(20)]
        public MoviePlayListFileMPLSAppInfoPlayListUO_mask_table UO_mask_table
        {
            get;
            set;
        }
        [PropertyOrder(30)]
        public Boolean PlayList_random_access_flag
        {
            get;
            set;
        }
        [PropertyOrder(40)]
        public Boolean audio_mix_app_flag
        {
            get;
            set;
        }
        [PropertyOrder(50)]
        public Boolean lossless_may_bypass_mixer_flag
        {
            get;
            set;
        }
        /// <summary>
        /// Body layout is a zero byte, the 8-bit playback type, 16 bits of playback_count or zeros,
        /// the UO mask table, then 3 flag bits padded with 13 zero bits; e.g. shuffle with count 5
        /// begins 00 03 00 05, and sequential begins 00 01 00 00.
        /// </summary>
        public void Mux(MyBitWriter bw)
        {
            bw.ReserveSize("AppInfoPlayList", 4);

            bw.FillByByte(0, 1);
            bw.SetBits((int)this.PlayList_playback_type, 8);
            if (this.PlayList_playback_type == PlayListPlaybackType.random ||
                this.PlayList_playback_type == PlayListPlaybackType.shuffle)
            {
                bw.SetBits(this.playback_count, 16);
            }
            else
            {
                bw.FillByByte(0, 2);
            }
            this.UO_mask_table.Mux(bw);

            bw.SetBits(this.PlayList_random_access_flag ? 1 : 0, 1);
            bw.SetBits(this.audio_mix_app_flag ? 1 : 0, 1);
            bw.SetBits(this.lossless_may_bypass_mixer_flag ? 1 : 0, 1);
            bw.SetBits(0, 13);

            // WriteSize fills the slot reserved at the start under the same name, so it must come
            // after the whole body.
            bw.WriteSize("AppInfoPlayList");
        }
        public MoviePlayListFileMPLSAppInfoPlayList()
        {
            // Defaults to sequential, so playback_count is hidden and written as zeros until the
            // type changes.
            this.PlayList_playback_type = PlayListPlaybackType.sequential;
            UO_mask_table = new MoviePlayListFileMPLSAppInfoPlayListUO_mask_table();
        }
    }
}
