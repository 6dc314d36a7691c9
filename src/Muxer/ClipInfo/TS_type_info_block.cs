/*
 * Writes a fixed TS type info block: a 2-byte length slot, the byte 128, the "HDMV" identifier,
 * then 25 zero bytes, with the length filled in at the end.
 */
using System.ComponentModel;
using Muxer.ObjectEditorAttributes;
using Muxer.Utils;
using System.Windows.Forms;
namespace Muxer.ClipInfo
{
    [TypeConverter(typeof(PropertySorter))]
    public class TS_type_info_block : FilterablePropertyBase, IMuxer
    {
        private string formatIdentifier = "HDMV";
        public string Format_identifier
        {
            get { return formatIdentifier; }
        }

        public void Mux(MyBitWriter bw)
        {
            bw.ReserveSize("ts_type_info_length", 2);
            bw.SetBits(128,8);
            bw.WriteASCIIString(Format_identifier);
            bw.FillByByte(0, 9); //Reserved_zero_bytes
            bw.FillByByte(0,16); //Any_format_specific_data
            // This closes the size slot reserved at the start.
            bw.WriteSize("ts_type_info_length");
        }
    }
}
