/*
 * Describes one STC sequence: a PCR PID plus a start packet number and presentation start and end
 * times. Mux writes them as 16+32+32+32 bits. GetSTC_delta derives a scaled span from the end
 * time.
 */
using System;
using System.ComponentModel;
using Muxer.ObjectEditorAttributes;
using Muxer.Utils;

namespace Muxer.ClipInfo
{
	[TypeConverter(typeof(PropertySorter))]
    public class STC_sequence : FilterablePropertyBase, IMuxer
    {
        ushort pcr_pid;
        [PropertyOrder(10)]
        public UInt16 PCR_PID
        {
            get { return pcr_pid; }
            set { pcr_pid = value; }
        }

        UInt32 spn_stc_start;
        [PropertyOrder(20)]
        public UInt32 SPN_STC_start
        {
            get { return spn_stc_start; }
            set { spn_stc_start = value; }
        }

        
        UInt32 presentation_start_time_count;
        [PropertyOrder(30)]
        public UInt32 presentation_start_time
		{
			get { return presentation_start_time_count; }
			set { presentation_start_time_count = value; }
		}

        UInt32 presentation_end_time_count;
        [PropertyOrder(40)]
        public UInt32 presentation_end_time
		{
			get { return presentation_end_time_count; }
			set { presentation_end_time_count = value; }
		}
        
        public void Mux(MyBitWriter bw)
        {
            bw.SetBits(PCR_PID, 16);                // 16 bits
            bw.SetBits(SPN_STC_start, 32);          // 32 bits
            bw.SetBits(presentation_start_time, 32);// 32 bits
            bw.SetBits(presentation_end_time, 32);  // 32 bits
        }
        public STC_sequence()
        {
            // New sequences default to PID 0x1001 until it is set.
            PCR_PID = 0x1001;
        }
        public long GetSTC_delta(long start_time)
        {
            try
            {
                // The uint end time is widened to long before subtracting, so a start_time after
                // the end gives a negative result. For example, end 1000 and start 400 gives 600 ×
                // 2 × 300 = 360000.
                return ((presentation_end_time - start_time) * 2 * 300);
            }
            catch
            {
                return 0;
            }
        }
    }
}
