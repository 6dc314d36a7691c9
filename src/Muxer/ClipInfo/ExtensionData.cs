/*
 * Writes an optional extension block that can hold up to three sub-structures: a list of 32-bit
 * extent start numbers, program info and CPI. Mux first builds an entry table with one row per
 * sub-structure that is set. Each row's length comes from a fixed formula or from a trial write
 * into a scratch MyBitWriter. The sub-structures then follow the table, and the reserved addresses
 * and sizes are filled in as they go. Present tells callers whether any sub-structure is set.
 */
using System;
using System.ComponentModel;
using Muxer.ObjectEditorAttributes;
using Muxer.Utils;

namespace Muxer.ClipInfo
{
    [TypeConverter(typeof(PropertySorter))]
    public class ExtentStartPoint : FilterablePropertyBase, IMuxer
    {
        /// <summary>
        /// Each value goes out as 32 bits, after a 16-bit zero field and a 16-bit count.
        /// </summary>
        public int[] SPN_extent_start;

        public void Mux(MyBitWriter bw)
        {
            bw.SetBits(0, 16);
            bw.SetBits(SPN_extent_start.Length, 16);
            for (int i = 0; i < SPN_extent_start.Length; i++)
                bw.SetBits(SPN_extent_start[i], 32);
        }

        public ExtentStartPoint()
        {
            SPN_extent_start = new int[0];
        }
    }

    [TypeConverter(typeof(PropertySorter))]
    public class ExtDataEntry
    {
        /// <summary>
        /// In the entry table ID1 and ID2 take 16 bits each and ext_data_length takes 32 bits.
        /// </summary>
        public int ID1;
        public int ID2;
        public int ext_data_start_address;
        public int ext_data_length;
        public byte[] Data;
    }

    [TypeConverter(typeof(PropertySorter))]
    public class ExtensionData : FilterablePropertyBase, IMuxer
    {
        public ExtDataEntry[] DataEntries;

        private ExtentStartPoint _extent_start_point;
        [PropertyOrder(10)]
        public ExtentStartPoint ExtentStartPoint
        {
            get => _extent_start_point;
            set => _extent_start_point = value;
        }

        private ProgramInfo _ProgramInfo;
        [PropertyOrder(20)]
        public ProgramInfo ProgramInfo
        {
            get => _ProgramInfo;
            set => _ProgramInfo = value;
        }

        private CPI _cpi;
        [PropertyOrder(30)]
        public CPI cpi
        {
            get => _cpi;
            set => _cpi = value;
        }

        /// <summary>
        /// Grows the array by one on each call, so rows keep the order in which Mux adds them; ID1
        /// is always 0x0002.
        /// </summary>
        void AddDataEntry(int ID2, int len)
        {
            Array.Resize(ref DataEntries, DataEntries.Length + 1);
            DataEntries[DataEntries.Length - 1] = new ExtDataEntry();
            DataEntries[DataEntries.Length - 1].ID1 = 0x0002;
            DataEntries[DataEntries.Length - 1].ID2 = ID2;
            DataEntries[DataEntries.Length - 1].ext_data_length = len;
        }

        /// <summary>
        /// Measures program info by muxing it into a throwaway writer, followed by the same
        /// FillByByte call the real write uses, and returns that writer's length.
        /// </summary>
        int ExtendedDataProgramInfo()
        {
            MyBitWriter bw = new MyBitWriter();
            ProgramInfo.Mux(bw);
            bw.FillByByte(0x00, 0x02);
            return bw.Length;
        }
        /// <summary>
        /// Uses the same trial-write approach for CPI; the scratch writer is then discarded.
        /// </summary>
        int ExtendedDataCPI()
        {
            MyBitWriter bw = new MyBitWriter();
            this.cpi.Mux(bw);
            return bw.Length;
        }

        /// <summary>
        /// Returns true when at least one of the three sub-structures is non-null.
        /// </summary>
        public bool Present()
        {
            if (ExtentStartPoint != null)
                return true;
            if (ProgramInfo != null)
                return true;
            if (cpi != null)
                return true;

            return false;
        }

        public void Mux(MyBitWriter bw)
        {
            int oldlen = -bw.Length;
            bw.ReserveSize(MagicAddresses.ExtensionDataStart, 4);
            bw.ReserveAddress(MagicAddresses.ExtensionDataEntriesStart, 4);
            bw.SetBits(0, 24);
            // AddDataEntry only appends, so DataEntries is rebuilt on each Mux call.
            DataEntries = new ExtDataEntry[0];
            if (ExtentStartPoint != null)
                AddDataEntry(0x0004, 8 + (ExtentStartPoint.SPN_extent_start.Length * 4));
            if (ProgramInfo != null)
                AddDataEntry(0x0005, ExtendedDataProgramInfo());
            if (cpi != null)
                AddDataEntry(0x0006, ExtendedDataCPI());

            // At most three rows can be added, so the count fits its 8 bits.
            bw.SetBits(DataEntries.Length, 8);
            for (int i = 0; i < DataEntries.Length; i++)
            {
                bw.SetBits(DataEntries[i].ID1, 16);
                bw.SetBits(DataEntries[i].ID2, 16);
                bw.ReserveAddress(MagicAddresses.ExtensionDataT + DataEntries[i].ID2.ToString(), 4);
                bw.SetBits(DataEntries[i].ext_data_length, 32);
            }
            // This runs after the whole table is written, so the address points just past the
            // table.
            bw.WriteAddress(MagicAddresses.ExtensionDataEntriesStart, oldlen);
            if (ExtentStartPoint != null)
            {
                bw.WriteAddress(MagicAddresses.ExtensionDataer, oldlen);
                bw.ReserveSize(MagicAddresses.ExtendedDataPointStructureStart, 4);
                ExtentStartPoint.Mux(bw);
                bw.WriteSize(MagicAddresses.ExtendedDataPointStructureStart);
            }
            if (ProgramInfo != null)
            {
                bw.WriteAddress(MagicAddresses.ExtendedDataProgramInfoStart, oldlen);
                ProgramInfo.Mux(bw, true);
                bw.FillByByte(0x00, 0x02);
                // The size reserved under programinfostart is closed here, after the two fill
                // bytes.
                bw.WriteSize(MagicAddresses.programinfostart);
            }
            if (cpi != null)
            {
                bw.WriteAddress(MagicAddresses.ExtendedDataCPIStart, oldlen);
                // Passing true leaves CPIStart open, and the next line closes it here, after the
                // CPI data.
                cpi.Mux(bw,true);
                bw.WriteSize(MagicAddresses.CPIStart);
            }

            // Closes the size reserved at the start, which spans the table and every sub-structure
            // written after it.
            bw.WriteSize(MagicAddresses.ExtensionDataStart);
        }

        public ExtensionData()
        {
            DataEntries = new ExtDataEntry[0];
        }
    }
}
