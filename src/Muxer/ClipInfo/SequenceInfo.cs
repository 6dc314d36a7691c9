/*
 * Writes the sequence info block: a reserved size slot, a zero byte, an 8-bit ATC sequence count,
 * then each ATC_sequence with its nested STC sequences.
 */
using System.ComponentModel;
using Muxer.ObjectEditorAttributes;
using Muxer.Utils;

namespace Muxer.ClipInfo
{
	[TypeConverter(typeof(PropertySorter))]
    public class SequenceInfo : FilterablePropertyBase, IMuxer
    {
        ATC_sequence[] ATC_sequence;
        [TypeConverter(typeof(ArrayTypeConverter))]
        [PropertyOrder(10)]
        public ATC_sequence[] ATC_sequences
        {
            get { return ATC_sequence; }
            set { ATC_sequence = value; }
        }

        public SequenceInfo()
        {
            ATC_sequences = new ATC_sequence[0];
            
        }
        public void Mux(MyBitWriter bw)
        {
            // The size is reserved under key "48606" and filled by the matching WriteSize after
            // all children are written.
            bw.ReserveSize("48606", 4);
            bw.FillByByte(0x0, 1);
            // An 8-bit count limits the array to 255 entries.
            bw.SetBits(ATC_sequences.Length, 8);          // 8 bits

            foreach (ATC_sequence atc_seq in ATC_sequences)
                atc_seq.Mux(bw);

            bw.WriteSize("48606");
        
        }
    }
}
