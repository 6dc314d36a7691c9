using System;
using System.ComponentModel;
using System.Drawing.Design;
using Muxer.ObjectEditorAttributes;
using Muxer.Utils;
using System.Xml;
using System.Xml.Serialization;
using System.Windows.Forms;
namespace Muxer.ClipInfo
{
    /// <summary>
    /// Clip information file. Info about clip interleaved stream.
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    public class Clpi : FilterablePropertyBase, IMuxer
    {
        //Array with all source packets
        public Int64[] SSPacks = new Int64[0];
        public Int64[] SSPacksStart = new Int64[0];

        //Array with all source packets timestamps
        public UInt64[] SSPackPTS = new UInt64[0];

        //Array with datalenght including not only package lenght, but prefixes and etc.
        public UInt64[] SSPackArr = new UInt64[0];
        public UInt64[] SSPackArrPrev = new UInt64[0];
        public UInt64[] SSPackArrStart = new UInt64[0];

        //Time intervals between two packets. Substituing this number into
        // Originaltime = Originaltime + (tD * 27000000)/90000
        // Whole formula = Original time = Original time + (SsPackets[CurrentSSPacket] *27000000)/(90000 * DatarateModifier)
        public double[] timeDif = new double[0];
        public Int64[]SSIndexMux = new Int64[0];
        /// <summary>
        /// Should be equal to "HDMV"
        /// </summary>
        private string typeIndicator = "HDMV";
        [PropertyOrder(10)]
        public string type_indicator
        {
            get { return typeIndicator; }
        }
        /// <summary>
        /// Must be "0200" for .clpi
        /// </summary>
        private string versionNumber = "0200"; 
        [TypeConverter(typeof(VersionNumberTypeConverter))]
        [PropertyOrder(20)]
        public string version_number
        {
            get { return versionNumber; }
            set { versionNumber = value; }
        }
        /// <summary>
        /// Limits the editor to the two listed version strings; GetStandardValuesExclusive blocks
        /// any other text typed in.
        /// </summary>
        private class VersionNumberTypeConverter : StringConverter
        {
            public override bool GetStandardValuesSupported(ITypeDescriptorContext ic)
            {
                return true;
            }
            public override bool GetStandardValuesExclusive(ITypeDescriptorContext ic)
            {
                return true;
            }
            public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext ic)
            {
                System.Collections.Specialized.StringCollection sc = new System.Collections.Specialized.StringCollection();
                sc.Add("0100");
                sc.Add("0200");
                return new TypeConverter.StandardValuesCollection(sc);
            }
        }
     
#region Info blocks 
        private uint fileIndex;
        [PropertyOrder(0)]
        public uint file_index
        {
            get { return fileIndex; }
            set { fileIndex = value; }
        }
        private ClipInfo clipInfo = new ClipInfo();
        /// <summary>
        /// Context-sensitive block. Contains info about stream
        /// </summary>
        [PropertyOrder(30)]
        public ClipInfo clip_info
        {
            get { return clipInfo; }
            set { clipInfo = value; }
        }

        /// <summary>
        /// Context-sensitive block
        /// </summary>
        private SequenceInfo sequenceInfo = new SequenceInfo();
        [PropertyOrder(40)]
        public SequenceInfo sequence_info
        {
            get { return sequenceInfo; }
            set { sequenceInfo = value; }
        }

        /// <summary>
        /// Context-sensitive block, contains PIDs offsets.
        /// </summary>
        private ProgramInfo programInfo = new ProgramInfo();
        [PropertyOrder(50)]
        public ProgramInfo program_info
        {
            get { return programInfo; }
            set { programInfo = value; }
        }

        /// <summary>
        /// Offsets for keyframes are stored there.
        /// </summary>
        private CPI cpiBlock = new CPI();
        [PropertyOrder(60)]
        public CPI cpi
        {
            get { return cpiBlock; }
            set { cpiBlock = value; }
        }

        /// <summary>
        /// SubPath entries. Not used in scenarist muxing.
        /// </summary>
        private ExtensionData extData = new ExtensionData();
        [PropertyOrder(70)]
        public ExtensionData extensionData
        {
            get { return extData; }
            set { extData = value; }
        }
#endregion

        /// <summary>
        /// One serializer is built once for the type and shared by every call to LoadFromXML.
        /// </summary>
        private static XmlSerializer xs = new XmlSerializer(typeof(Clpi));
        
        public static Clpi LoadFromXML(string fileName)
        {
            XmlTextReader reader = new XmlTextReader(fileName);
            // Setting XmlResolver to null stops the reader from resolving external entities or
            // DTDs named in the loaded XML.
            reader.XmlResolver = null;

            Clpi clpi = (Clpi)xs.Deserialize(reader);
            reader.Close();
            return clpi;
        }
        public void SaveToXML(string fileName)
        {
        }
        /// <summary>
        /// Muxes data
        /// </summary>
        /// <param name="bw">bitstream writer</param>
        public void Mux(MyBitWriter bw)
        {
            bw.WriteASCIIString(type_indicator);
            bw.WriteASCIIString(version_number);
            //reserving adresses
            bw.ReserveAddress("sequence_info_start_address", 4);
            bw.ReserveAddress("program_info_start_address", 4);
            bw.ReserveAddress("cpi_start_address", 4);
            bw.ReserveAddress("clip_mark_start_address", 4);
            bw.ReserveAddress("ext_data_start_address", 4);

            // Twelve zero bytes follow the address slots and come before clip_info.
            bw.FillByByte(0, 12);

            clip_info.Mux(bw);
            //filling sequence info metablock start address
            bw.WriteAddress("sequence_info_start_address");
            sequence_info.Mux(bw);
            //filling program info metablock start address
            bw.WriteAddress("program_info_start_address");
            program_info.Mux(bw);
            //filling CPI block address only if CPI block present
            bw.WriteAddress("cpi_start_address");
            // Application types 5, 6 and 8 get four zero bytes where the CPI block would go. Its
            // address is still written first, so it points at those zeros.
            if (clip_info.application_type == 5 || clip_info.application_type == 6 || clip_info.application_type == 8)
            {
                bw.FillByByte(0, 4);
            }
            else
            {
                cpi.Mux(bw);
            }
            //ClipMark is unused in current version of specifications and no need to worry about.
            bw.WriteAddress("clip_mark_start_address");
            bw.FillByByte(0, 4);
            if (extensionData != null)
            {
                if (clip_info.application_type == 8)
                {
                    // For application type 8 the extension data is handed this clip's CPI before
                    // Present() and Mux run, so its output can depend on it.
                    extensionData.cpi = cpi;
                }
                if (extensionData.Present())
                {
                    //ExtensionData presented
                    bw.WriteAddress("ext_data_start_address");
                    extensionData.Mux(bw);
                }
            }
        }

        /// <summary>
        /// Muxes data to file
        /// </summary>
        /// <param name="fileName">Name of the file</param>
        public void MuxToFile(string fileName)
        {
            MyBitWriter bw = new MyBitWriter();
            Mux(bw);
            bw.WriteToFile(fileName);
        }
        /// <summary>
        /// Gets timecode of start from atc sequences
        /// </summary>
        /// <returns>timecode</returns>
        public Int64 GetStartTime()
        {
            Int64 ret = -1;
            //Earliest PTS from atc sequences
            if (sequence_info != null)
            {
                if (sequence_info.ATC_sequences != null)
                {
                    if (sequence_info.ATC_sequences.Length > 0)
                    {
                        if (sequence_info.ATC_sequences[0].STC_sequences != null)
                        {
                            if (sequence_info.ATC_sequences[0].STC_sequences.Length > 0)
                            {
                                // presentation_start_time is doubled, so a value of 45000 gives
                                // 90000. The result is -1 when there is no ATC or STC sequence to
                                // read it from.
                                return sequence_info.ATC_sequences[0].STC_sequences[0].presentation_start_time * 2u;
                            }
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// BDAV clip SPNs by default aren't in source packets, they are in 16-byte alligned units. Muxed BDAV streams need SPNs in source packets. This method recalcs SPNs in 16-byte unit into source packets.
        /// </summary>
        /// <returns></returns>
        public bool RecalcRealSPNInFines()
        {
            if (cpi == null)
                return false;
            if (cpi.ep_map == null)
                return false;
            if (cpi.ep_map.ep_map_entries == null)
                return false;
            if (cpi.ep_map.ep_map_entries.Length == 0)
                return false;
            if (cpi.ep_map.ep_map_entries[0].ep_map_for_one_stream_PIDs == null)
                return false;
            if (cpi.ep_map.ep_map_entries[0].ep_map_for_one_stream_PIDs.ep_coarses == null)
                return false;
            if (cpi.ep_map.ep_map_entries[0].ep_map_for_one_stream_PIDs.ep_fine == null)
                return false;
            if (cpi.ep_map.ep_map_entries[0].ep_map_for_one_stream_PIDs.ep_coarses.Length == 0)
                return false;
            if (cpi.ep_map.ep_map_entries[0].ep_map_for_one_stream_PIDs.ep_fine.Length == 0)
                return false;

            Int32 coarsesLenght = cpi.ep_map.ep_map_entries[0].ep_map_for_one_stream_PIDs.ep_coarses.Length;

            Int32 finesLength = cpi.ep_map.ep_map_entries[0].ep_map_for_one_stream_PIDs.ep_fine.Length;

            Int32 j = 0;
            Int64 timeshift = 0;
            // Only ep_map_entries[0] is recalculated; any further stream entries in the EP map
            // keep their SPN_real values.
            for (Int32 k = 0; k < finesLength; k++)
            {
                // Moves to the next coarse entry once its ref_to_EP_fine_id reaches the current
                // fine index. Coarse entries must be sorted by ref_to_EP_fine_id; the index only
                // ever moves forward, so an out-of-order entry is never visited.
                if (j < (coarsesLenght - 1) && (Int32)cpi.ep_map.ep_map_entries[0].ep_map_for_one_stream_PIDs.ep_coarses[j+1].ref_to_EP_fine_id == k)
                    j++;
                // timeshift changes only on the fine entry a coarse entry points at. Fine entries
                // before the first coarse reference keep a timeshift of 0, and later ones carry
                // the last value found.
                if ((Int32)cpi.ep_map.ep_map_entries[0].ep_map_for_one_stream_PIDs.ep_coarses[j].ref_to_EP_fine_id == k)
                    timeshift = cpi.ep_map.ep_map_entries[0].ep_map_for_one_stream_PIDs.ep_coarses[j].SPN_EP_coarse & Convert.ToInt32("1111111111111000000", 2);

                // SPN_real joins the upper bits taken from the coarse entry with the fine entry's
                // low bits by OR, so the fine value is expected to fit in the bits the mask
                // clears; a fine value wider than that would blend into the coarse part instead of
                // being added.
                cpi.ep_map.ep_map_entries[0].ep_map_for_one_stream_PIDs.ep_fine[k].SPN_real = timeshift | cpi.ep_map.ep_map_entries[0].ep_map_for_one_stream_PIDs.ep_fine[k].SPN_EP_fine;
            }
            return true;
        }
    }
}
