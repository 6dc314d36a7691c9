/*
 * Holds one ATC delta entry for clip information. Mux writes a 32-bit count, two five-character
 * ASCII strings and a zero byte, which is 15 bytes by its inline bit counts.
 */
using System;
using System.ComponentModel;
using Muxer.ObjectEditorAttributes;
using Muxer.Utils;

namespace Muxer.ClipInfo
{
	[TypeConverter(typeof(PropertySorter))]
    public class ATC_delta: FilterablePropertyBase, IMuxer
    {
        uint atc_delta_count;
        [PropertyOrder(10)]
        public UInt32 atc_delta
        {
            get { return atc_delta_count; }
            set { atc_delta_count = value; }
        }

        string following_Clip_Information_filename;
        [PropertyOrder(20)]
        public String following_Clip_Information_file_name
        {
            get { return following_Clip_Information_filename; }
            set
            {
                // Any length other than five is rejected, which keeps the string at the fixed 40
                // bits Mux expects; a null value fails on Length before the check.
                if (value.Length != 5) throw new ArgumentOutOfRangeException(this.Name, "54898");
                following_Clip_Information_filename = value;
            }
        }

        string following_Clip_codec_identifier;
        [PropertyOrder(30)]
        public String Clip_codec_identifier
        {
            // The codec identifier has no setter, so Mux always writes the value the constructor
            // loaded.
            get { return following_Clip_codec_identifier; }
        }
      
        public ATC_delta()
        {
            // Both defaults come from resources and are assigned directly, so they skip the length
            // check.
            following_Clip_Information_filename = NtspScenarist.Properties.Resources.STR_12021;
            following_Clip_codec_identifier = NtspScenarist.Properties.Resources.STR_12022;
        }

        public void Mux(MyBitWriter bw)
        {
            bw.SetBits(atc_delta, 32);               //32 bits
            bw.WriteASCIIString(following_Clip_Information_file_name);//40 bits
            bw.WriteASCIIString(Clip_codec_identifier); // 40 bits
            bw.FillByByte(0x0, 1);                   // 8 bits
        }
    }
}
