/*
 * Models a two-stage buffer for a graphics stream. Add queues packet data into the transport
 * buffer TB3. Each Tick turns the elapsed arrival-clock time into bit budgets: it first drains
 * decoded data from CB3 at Rd3, then moves bits from TB3 into CB3 at Rx3, handing only type 0
 * frames to CB3. Fractional bits left from each budget are carried between ticks in remainebits
 * and prevBits, and unspent CB3 drain budget is kept in remainedEB3. PGBuffer runs the same logic
 * with its own rates.
 */
using System.Collections.Generic;

namespace Muxer.Buffers
{
    public class IGBuffer : StreamBuffer
    {
        public TB4Buffer TB3;
        public B4Buffer CB3; //Size should contain one ICS segment: 1 Mb
        public double Rx3; //In fact SegmentRate
        public double Rd3;
        public double Rc3;
        public int BitsGoneEB3ForTick;
        public int bitsGoneForTick;
        /// <summary>
        /// Fraction of a bit left from the last CB3 drain budget, added to the next one so
        /// truncation does not lose capacity.
        /// </summary>
        private double remainebits = 0;
        /// <summary>
        /// Drain budget that found nothing to remove in CB3; it is spent on DecodedObject after
        /// CB3.TickIG runs.
        /// </summary>
        public double remainedEB3;
        public IGBuffer(int PID) : base(PID)
        {
            this.TB3 = new TB4Buffer();
            this.CB3 = new B4Buffer();
            this.Rx3 = 48000000.0;
            this.Rd3 = 64000000.0;
            this.Rc3 = 128000000.0;
            this.CB3.SIZE = 1048576;//B (!)
        }

        /// <summary>
        /// frameStart picks the AddIG overload that also records the PES size, output PTS and
        /// segment ID; continuation data passes only its size and segment ID.
        /// </summary>
        public void Add(bool frameStart, int dataSize, int PES_data_size, long PTSOut, byte segmentID)
        {
            if (frameStart)
            {
                this.TB3.AddIG(dataSize, PES_data_size, PTSOut, segmentID);
            }
            else
            {
                this.TB3.AddIG(dataSize, segmentID);
            }
        }

        public override void Tick(ulong currArrival, ulong PTS2, ulong SPNCount)
        {
            ulong delta_T = 0UL;
            // Time only advances when arrival moves forward; otherwise delta_T stays 0 and no bits
            // move this tick.
            if (currArrival > this.prevArrival)
            {
                delta_T = currArrival - this.prevArrival;
                if (PTS2 >= this.START_PTS)
                {
                    this.FirstSampleOUTTime = (double)(currArrival * 90L) / 27000.0 - (double)PTS2 + (double)this.START_PTS;
                }
                this.PTSCurrent = PTS2 - (ulong)this.START_PTS + 131070UL;
            }
            else
                this.prevArrival = currArrival;

            this.prevArrival = currArrival;

            double num;
            long num2;
            long num3;

            if (this.CB3.DecodedObject > 0)
            {
                // The budget in bits is rate times delta_T over 27,000,000; e.g. Rd3 64,000,000
                // and delta_T 27,000 give 64,000 bits plus the carried fraction.
                num = this.Rd3 / 27000000.0 * (double)delta_T + this.remainebits;
                num2 = (long)num;
                this.remainebits = num - (double)num2;
                if (this.CB3.DecodedObject >= num2)
                {
                    num3 = num2;
                }
                else
                {
                    num3 = this.CB3.DecodedObject;
                    this.prevBits = 0.0;
                }

                // If DecodedObject was 60 and the budget 100.4, all 60 go and 40.4 is kept here
                // for the step after TickIG.
                this.remainedEB3 += num - (double)num3;
                this.CB3.DecodedObject -= num3;
            }

            this.CB3.TickIG(this.PTSCurrent);

            if (this.remainedEB3 > 0 && this.CB3.DecodedObject > 0)
            {
                if (this.CB3.DecodedObject >= this.remainedEB3)
                {
                    this.CB3.DecodedObject -= (long)this.remainedEB3;
                    this.remainedEB3 = 0;
                }
                else
                {
                    this.remainedEB3 -= this.CB3.DecodedObject;
                    this.CB3.DecodedObject = 0;
                }
            }

            num = this.Rx3 / 27000000.0 * (double)delta_T + this.prevBits;
            num2 = (long)num;
            this.prevBits = num - (double)num2;
            num3 = 0L;
            if (this.TB3.GetSize() >= num2)
            {
                num3 = num2;
            }
            else
            {
                num3 = this.TB3.GetSize();
                this.prevBits = 0.0;
            }

            List<BFrame> list2 = this.TB3.RemoveDataIG((int)num3);
            for (int k = 0; k < list2.Count; k++)
            {
                if (list2[k].type == 0)
                {
                    this.CB3.AddIG(list2[k].size, list2[k].PTSOut, list2[k].type, list2[k].segmentID);
                }
            }
        }
    }

    public class PGBuffer : IGBuffer
    {
        public PGBuffer(int PID) : base(PID)
        {
            this.CB3.SIZE = 1048576;//B (!)
            this.Rx3 = 48000000.0;
            this.Rd3 = 128000000.0;
            this.Rc3 = 256000000.0;
        }
    }
}
