/*
 * Describes one ATC sequence. Mux writes a 32-bit start packet number, the STC sequence count and
 * an offset id, then each STC_sequence in array order.
 */
using System;
using System.ComponentModel;
using Muxer.ObjectEditorAttributes;
using Muxer.Utils;

namespace Muxer.ClipInfo
{
	[TypeConverter(typeof(PropertySorter))]
    public class ATC_sequence: FilterablePropertyBase, IMuxer
    {
        uint spn_ATC_start;
        [PropertyOrder(10)]
        public UInt32 SPN_ATC_start
        {
            get { return spn_ATC_start; }
            set { spn_ATC_start = value; }
        }
        byte offset_stc_id;
        [PropertyOrder(20)]
        public byte offset_STC_id
		{
			get { return offset_stc_id; }
			set { offset_stc_id = value; }
		}
        STC_sequence[] STC_sequence;
        [TypeConverter(typeof(ArrayTypeConverter))]
        [PropertyOrder(30)]
        public STC_sequence[] STC_sequences
        {
            get { return STC_sequence; }
            set { STC_sequence = value; }
        }

        
        
         public ATC_sequence()
        {
            // An empty array lets Mux write a count of 0 instead of failing on null.
            STC_sequences = new STC_sequence[0];
        }
        public void Mux(MyBitWriter bw)
        {
            bw.SetBits(SPN_ATC_start, 32);          // 32 bits
            // The count takes 8 bits, so at most 255 STC sequences fit.
            bw.SetBits(STC_sequences.Length, 8);    // 8 bits
            bw.SetBits(offset_STC_id, 8);           // 8 bits

            foreach (STC_sequence stc_seq in STC_sequences)
                stc_seq.Mux(bw);
        }
    }
}
