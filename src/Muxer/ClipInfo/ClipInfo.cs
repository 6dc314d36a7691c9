/*
 * Holds the clip-level fields of a clip information structure for editing and serializes them into
 * a bit stream. Mux writes a length-prefixed block in a fixed order: reserved bytes, the stream
 * and application type, the ATC delta flag, the recording rate and packet count, padding, and then
 * the nested TS type info block. After that it writes the ATC delta entries only when is_ATC_delta
 * is set, and the font entries only when application_type is 6. Add_ATC_Delta keys entries by a
 * five-digit clip name and turns the flag on, so whatever it stores is written by the next Mux.
 */
using System;
using System.ComponentModel;
using Muxer.ObjectEditorAttributes;
using Muxer.Utils;
using System.Windows.Forms;
namespace Muxer.ClipInfo
{
    /// <summary>
    /// Metadata block which contains information about clip and stream general propeties.
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    public class ClipInfo : FilterablePropertyBase, IMuxer
    {
        
        /// <summary>
        /// Type of the clip stream.
        /// </summary>
        private byte clipStreamType = 1;
        /// <summary>
        /// There is no setter and the field is only initialized, so every block this class muxes
        /// carries stream type 1.
        /// </summary>
        [PropertyOrder(10)]
        public byte Clip_stream_type
        {
            get { return clipStreamType; }
        }
        /// <summary>
        /// Must be 1 for normal clips.
        /// </summary>
        private class ApplicationTypeConverter : ByteConverter
        {
            /// <summary>
            /// Any code outside 1 through 7, including 0, is shown as "Reserved".
            /// </summary>
            public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
            {
                switch ((byte)value)
                {
                    case 1: return "Main TS";
                    case 2: return "Main Path (PiP Secondary Only)";
                    case 3: return "Sub Path (Sync Main TS & no STCs)";
                    case 4: return "Sub Path(Sync Main TS & cross - linked additional spn numbered STCs)";
                    case 5: return "PiP Secondary TS";
                    case 6: return "Muxable_Sub Path(subclip)";
                    case 7: return "Archive Path";
                    default: return "Reserved";
                }
            }
            /// <summary>
            /// Only the seven exact labels are recognized. Any other string, including "Reserved"
            /// or null, converts to 0 rather than throwing.
            /// </summary>
            public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
            {
                string val = (string)value;
                switch (val)
                {
                    case "Main TS": return (byte)1;
                    case "Main Path (PiP Secondary Only)": return (byte)2;
                    case "Sub Path (Sync Main TS & no STCs)": return (byte)3;
                    case "Sub Path(Sync Main TS & cross - linked additional spn numbered STCs)": return (byte)4;
                    case "PiP Secondary TS": return (byte)5;
                    case "Muxable_Sub Path(subclip)": return (byte)6;
                    case "Archive Path": return (byte)7;
                }
                return (byte)0;
            }
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }
            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
            {
                return true;
            }
            public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                // Each listed code round-trips through ConvertTo and ConvertFrom back to the same
                // byte.
                return new TypeConverter.StandardValuesCollection(new byte[] { 1, 2, 3, 4, 5, 6, 7 });
            }
        }
        private byte applicationType = 1;
        /// <summary>
        /// Code 6 also decides whether Mux writes the font section, and font_files is filtered on
        /// the same value.
        /// </summary>
        [TypeConverter(typeof(ApplicationTypeConverter))]
        [PropertyOrder(20)]
        public byte application_type
        {
            get { return applicationType; }
            set { applicationType = value; }
        }
        private bool isAtcDelta;
        /// <summary>
        /// Must be 1 for not subclips
        /// </summary>
        [PropertyOrder(30)]
        public bool is_ATC_delta
        {
            get { return isAtcDelta; }
            set { isAtcDelta = value; }
        }
        private uint tsRecordingRate = 6000000;
        /// <summary>
        /// Data rate in bytes per second.
        /// </summary>
        [PropertyOrder(40)]
        public uint TS_recording_rate
        {
            get { return tsRecordingRate; }
            set { tsRecordingRate = value; }
        }
        private uint numberOfSourcePackets = 1;
        /// <summary>
        /// Number of packets in stream
        /// </summary>
        [PropertyOrder(50)]
        public uint number_of_source_packets
        {
            get { return numberOfSourcePackets; }
            set { numberOfSourcePackets = value; }
        }
		/// <summary>
		/// The size slot is opened first and closed last under the same key, so everything written
		/// in between counts in clip_info_length, including the nested and optional sections.
		/// Anything written after WriteSize would fall outside that length.
		/// </summary>
		public void Mux(MyBitWriter bw)
		{
			//reserving length
			bw.ReserveSize("clip_info_length",4);
			bw.FillByByte(0,2); //reserved
			
			bw.SetBits(Clip_stream_type,8);
			bw.SetBits(application_type,8);
            // If used then only must be 1 with version 0100
			bw.SetBits(is_ATC_delta?1:0,32);
			bw.SetBits(TS_recording_rate,32);
			bw.SetBits(number_of_source_packets,32);
			bw.FillByByte(0,128); //reserved
            //hardcoding TS_type_info to mux BD-only streams.
            ts_type_info_block.Mux(bw);
            // Entries assigned directly while the flag is off are skipped. Add_ATC_Delta avoids
            // this by setting the flag itself.
            if (is_ATC_delta)
            {
                bw.FillByByte(0, 1); //reserved
                // The entry count is an 8-bit field, so the array must stay within 255 entries for
                // the count to fit.
                bw.SetBits(atc_delta_entries.Length, 8);
                foreach (ATC_delta delta in atc_delta_entries)
                    delta.Mux(bw);
            }
            // Value 6 is the "Muxable_Sub Path(subclip)" code from ApplicationTypeConverter.
            if (application_type == 6)
            {
                bw.FillByByte(0, 1); //reserved
                bw.SetBits(font_files.Length, 8);
                foreach (ClipInfoFont font in font_files)
                    font.Mux(bw);
            }
            //writing clip_info length
            bw.WriteSize("clip_info_length");
	    }

        /// <summary>
        /// Muxes to file
        /// </summary>
        /// <param name="fileName">Name of .clip_info file</param>
        public void MuxToFile(string fileName)
        {
            // A fresh writer for each call means the file holds only this block, starting at its
            // length field.
            MyBitWriter bw = new MyBitWriter();
            Mux(bw);
            bw.WriteToFile(fileName);
        }
        private TS_type_info_block tsTypeInfoBlock = new TS_type_info_block();
        [PropertyOrder(60)]
        public TS_type_info_block ts_type_info_block
        {
            get { return tsTypeInfoBlock; }
            set { tsTypeInfoBlock = value; }
        }
        /// <summary>
        /// An empty default lets the loops in Mux and Add_ATC_Delta run zero times instead of
        /// failing on null.
        /// </summary>
        private ATC_delta[] atcDeltaEntries = new ATC_delta[0];
        /// <summary>
        /// This property is shown only when is_ATC_delta is true, which matches the condition Mux
        /// uses to write these entries.
        /// </summary>
        [PropertyOrder(70)]
        [DynamicPropertyFilter("is_ATC_delta", "True")]
        [TypeConverter(typeof(ArrayTypeConverter))]
        public ATC_delta[] atc_delta_entries
        {
            get { return atcDeltaEntries; }
            set { atcDeltaEntries = value; }
        }
        private ClipInfoFont[] fontFiles = new ClipInfoFont[0];
        [DynamicPropertyFilter("application_type", "6")]
        [PropertyOrder(80)]
        [TypeConverter(typeof(ArrayTypeConverter))]
        public ClipInfoFont[] font_files//Only for Subclip
        {
            get { return fontFiles; }
            set { fontFiles = value; }
        }
        /// <summary>
        /// Adds ATC_delta
        /// If ATC_delta with corresponding ID present, then updates ATC_delta value. Else, adds anew ATC_Delta block.
        /// </summary>
        /// <param name="ATC_delta_value">Delta in 45 Khz unit.</param>
        /// <param name="following_ClipID">ClipID file number (without extension) of file closest by comparision of TimeIn following current clip timeout.</param>
        /// <returns></returns>
        public bool Add_ATC_Delta(uint ATC_delta_value, uint following_ClipID)
        {
            // This guards against a null array assigned through the setter, so the search and
            // Array.Resize below always have an array.
            if (atc_delta_entries == null)
            {
                atc_delta_entries = new ATC_delta[0];
            }
            // is_ATC_delta is set with every delta added, also to an existing empty array, so Mux
            // writes the entries.
            is_ATC_delta = true;
            // The first entry with a matching name gets its delta overwritten and the method
            // returns true, so this method never adds a duplicate name.
            for (int i = 0; i < atc_delta_entries.Length; i++)
            {
                // The comparison uses the five-digit zero-padded form, so 42 matches "00042" but
                // not "42".
                if (atc_delta_entries[i].following_Clip_Information_file_name == following_ClipID.ToString("D5"))
                {
                    atc_delta_entries[i].atc_delta = ATC_delta_value;
                    return true;
                }
            }
            // Array.Resize hands back a copy one slot longer, and the last slot gets the new
            // entry. For example, two entries plus clip 7 gives three, with the last named
            // "00007".
            ATC_delta[] newDeltas = atc_delta_entries;
            Array.Resize(ref newDeltas, newDeltas.Length + 1);
            newDeltas[newDeltas.Length - 1] = new ATC_delta();
            newDeltas[newDeltas.Length - 1].atc_delta = ATC_delta_value;
            newDeltas[newDeltas.Length - 1].following_Clip_Information_file_name = following_ClipID.ToString("D5");
            atc_delta_entries = newDeltas;
            // Returning false means an entry was appended rather than updated.
            return false;
        }
    }
}
