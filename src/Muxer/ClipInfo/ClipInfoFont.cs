/*
 * Holds one font file name, which Mux writes as five ASCII characters followed by a zero byte.
 */
using Muxer.ObjectEditorAttributes;
using Muxer.Utils;
using System;
using System.ComponentModel;



namespace Muxer.ClipInfo
{
    [TypeConverter(typeof(PropertySorter))]
    public class ClipInfoFont : FilterablePropertyBase, IMuxer
    {
        string fontname;
        [PropertyOrder(10)]
        public string font_file_name
        {
            get { return fontname; }
            set
            {
                // Only five-character names are accepted, matching the 40 bits Mux writes; the
                // constructor's default is assigned without this check.
                if (value.Length != 5) throw new ArgumentOutOfRangeException(this.Name, "54900");
                fontname = value;
            }
        }

        public ClipInfoFont()
        {
            fontname = NtspScenarist.Properties.Resources.STR_789;
        }

        public void Mux(MyBitWriter bw)
        {
            bw.WriteASCIIString(font_file_name); // 40 bits
            bw.FillByByte(0x0, 1);               // 8 bits
        }
    }
}
