/*
 * Writes the program info block: a reserved size slot, a zero byte, an 8-bit sequence count, then
 * each program_sequence in order.
 */
using System.ComponentModel;
using Muxer.ObjectEditorAttributes;
using Muxer.Utils;

namespace Muxer.ClipInfo
{
	[TypeConverter(typeof(PropertySorter))]
    public class ProgramInfo: FilterablePropertyBase, IMuxer
    {
        program_sequence[] program_seqs;
        [PropertyOrder(10)]
        [TypeConverter(typeof(ArrayTypeConverter))]
        public program_sequence[] program_sequences
        {
            get { return program_seqs; }
            set { program_seqs = value; }
        }

        public ProgramInfo()
        {
            program_seqs = new program_sequence[0];
        }

        #region CPI-Scte27 Section
        public void Mux(MyBitWriter bw)
        {
            // The slot is reserved under key "48334" and filled by WriteSize with the same key
            // once the children are written, so both keys must match.
            bw.ReserveSize("48334", 4);
            bw.FillByByte(0x0, 1);
            bw.SetBits(program_sequences.Length, 8); // 8 bits

            foreach (program_sequence ps in program_sequences)
                ps.Mux(bw);

            bw.WriteSize("48334");
        }
        #endregion

        /// <summary>
        /// When skipWriteSize is true, the reserved slot is left for the caller to fill by calling
        /// WriteSize("48334").
        /// </summary>
        public void Mux(MyBitWriter bw, bool skipWriteSize)
        {
            bw.ReserveSize("48334", 4);
            bw.FillByByte(0x0, 1);
            bw.SetBits(program_sequences.Length, 8); // 8 bits

            foreach (program_sequence ps in program_sequences)
                ps.Mux(bw);

            if (!skipWriteSize) bw.WriteSize("48334");
        }

    }
}
