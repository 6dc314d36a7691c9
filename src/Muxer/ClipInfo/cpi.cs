/*
 * Writes the CPI block: a reserved four-byte size, 12 zero bits, a 4-bit type that is always 1,
 * then the EP_map. The two-argument Mux lets a caller skip closing the size so it can close the
 * size itself, as ExtensionData does.
 */
using System.ComponentModel;
using System.Windows.Forms.Design;
using Muxer.ObjectEditorAttributes;
using Muxer.Utils;

namespace Muxer.ClipInfo
{
    [TypeConverter(typeof(PropertySorter))]
    public class CPI : FilterablePropertyBase, IMuxer
    {
        /// <summary>
        /// Fixed at 1 and read-only; it fills the 4-bit type field.
        /// </summary>
        public byte CPI_type => 1;

        private EP_map _ep_map;
        [PropertyOrder(10)]
        public EP_map ep_map
        {
            get => _ep_map;
            set => _ep_map = value;
        }

        public void Mux(MyBitWriter bw)
        {
            bw.ReserveSize(MagicAddresses.CPIStart, 4);
            bw.SetBits(0, 12);
            bw.SetBits(CPI_type, 4);
            // Requires ep_map to be non-null; the constructor supplies an empty one.
            ep_map.Mux(bw);
            bw.WriteSize(MagicAddresses.CPIStart);
        }

        public void Mux(MyBitWriter bw, bool skipWriteSize)
        {
            bw.ReserveSize(MagicAddresses.CPIStart, 4);
            bw.SetBits(0, 12);
            bw.SetBits(CPI_type, 4);
            ep_map.Mux(bw);
            // With true the CPIStart size stays open, and the caller must write it.
            if (!skipWriteSize)
                bw.WriteSize(MagicAddresses.CPIStart);
        }
        public CPI()
        {
            _ep_map = new EP_map();
        }
    }
}
