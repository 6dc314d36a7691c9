/*
 * Models the video buffer chain TB1, MB1 and EB1: Add queues packet data into TB1 with its arrival
 * time, and Tick advances the model by the arrival time elapsed since the previous call. Each Tick
 * first lets EB1 remove frames due at PTSCurrent and raises bufferUnderflow for a removed frame
 * whose data is still in MB1. It then moves bits from MB1 to EB1 at Rbx1, limited by EB1's free
 * space, and finally moves bits from TB1 to MB1 at Rx1. Because MB1 feeds EB1 before TB1 refills
 * MB1, data entering MB1 in one tick reaches EB1 on the next tick at the earliest. Clone copies
 * the rate, timing and buffer state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Muxer.Events;

namespace Muxer.Buffers
{
    public class VideoBuffer : StreamBuffer
    {
        public TB4Buffer TB1;
        public B4Buffer MB1; //Multiplexing buffer.
        public B4Buffer EB1; //Elementary stream buffer. Contain Access Units.
        public double Rbx1;  //Rate at which data move from the Multiplexing Buffer to the Elementary stream buffer. The value is 40,000,000.
        //If changing this value make sure that it is more than required VideoBitrate + RSOverhead:( 
        public double Rx1;   //Rate at which data exit the transport buffer.
        public int deltaForGone188;
        public int bytesGoneForTick;
        public int bitsGoneForTick;
        public int PTS_DTS_Diff;

        public long EB1OverflowTimePcr;
        public long EB1OverflowTimePcr2;
        public ulong wasInBuffers;

        public OnBufferUnderflow bufferUnderflow;
        private long bufferUnderflowFrame;
        /// <summary>
        /// EB1.SIZE and MB1.SIZE are in bytes while GetSize is treated as bits, hence the multiply
        /// by 8 in Tick.
        /// </summary>
        public VideoBuffer(int PID) : base(PID)
        {
            this.TB1 = new TB4Buffer();
            this.MB1 = new B4Buffer();
            this.EB1 = new B4Buffer();
            this.Rbx1 = 40000000.0;
            this.Rx1 = 48000000.0;
            this.PTS_DTS_Diff = -1;

            this.MB1.SIZE = 40000;//B (!)
            this.EB1.SIZE = 3750000;//B (!)
        }

        public void Add(bool frameStart, int dataSize, int PES_data_size, long PTSOut, ulong currentArrival)
        {
            if (frameStart)
            {
                this.TB1.AddVideo(dataSize, PES_data_size, PTSOut, currentArrival);
            }
            else
            {
                this.TB1.AddVideo(dataSize, currentArrival);
            }
        }

        public override void Tick(ulong currArrival, ulong PTS2, ulong SPNCount)
        {
            ulong num = 0UL;
            // Unlike IGBuffer, an equal arrival still updates the timing fields, with a zero
            // interval.
            if (currArrival >= this.prevArrival)
            {
                num = currArrival - this.prevArrival;
                if (PTS2 >= this.START_PTS)
                {
                    this.FirstSampleOUTTime = (double)(currArrival * 90L) / 27000.0 - (double)PTS2 + (double)this.START_PTS;
                }
                this.PTSCurrent = (double)(currArrival * 90L) / 27000.0 - this.FirstSampleOUTTime + 131070.0;
                this.PTSCurrent = (double)PTS2 - (54000000 - 131070);
            }
            else
            {
                this.prevArrival = currArrival;
            }
            this.prevArrival = currArrival;

            ulong num2 = 0UL;
            // When TickVideo reports a removal, wasInBuffers becomes the current arrival minus the
            // value it returns in num2.
            if (this.EB1.TickVideo(this.PTSCurrent, PTS2, out num2))
            {
                this.EB1.arrivalGet = currArrival;
                this.wasInBuffers = currArrival - num2;
            }

            if(bufferUnderflow != null )
            {
                // Frames are checked only once SPNCount is above 0; a frame counts as an underflow
                // if it left EB1 while still present in MB1 and TB1.OutPTS is at most its PTS.
                if( SPNCount > 0 )
                {
                    for (int i=0; i<this.EB1.GoneFrames.Length; i++)
                    {
                        if (this.MB1.FramePresent(this.EB1.GoneFrames[i]) && TB1.OutPTS <= this.EB1.GoneFrames[i] && this.bufferUnderflowFrame != this.EB1.GoneFrames[i])
                        {
                            //raise the event only once per frame to avoid flooding with errors of the same frame
                            bufferUnderflow(this.PID, this.EB1.GoneFrames[i], this.PTSCurrent);
                            // Only the last reported frame is remembered, so repeats are
                            // suppressed just for consecutive hits on the same frame.
                            this.bufferUnderflowFrame = this.EB1.GoneFrames[i];
                        }
                    }
                }
            }

            // No fractional carry here: e.g. delta 2,700 gives 40,000,000 / 27,000,000 × 2,700 =
            // 4,000 bits, and any fraction is dropped.
            long num3 = (long)(this.Rbx1 / 2.7E+07 * (double)num);
            // Free room in bits; with SIZE 3,750,000 bytes EB1 holds 30,000,000 bits, and a
            // negative result is clamped so a full EB1 takes nothing.
            long num4 = (long)(this.EB1.SIZE * 8 - this.EB1.GetSize());
            if (num4 < 0L)
            {
                num4 = 0L;
            }
            if (this.EB1.GetSize() == 0L)
            {
                this.EB1.emptyArrival = currArrival;
            }
            if (num4 > 0L)
            {
                num3 = Math.Min(num3, num4);
                long num5 = 0L;
                if (this.MB1.GetSize() >= num3)
                {
                    num5 = num3;
                }
                else
                {
                    num5 = this.MB1.GetSize();
                }
                if (num5 > 0L)
                {
                    // Only type 0 frames completed here enter EB1, while TB1 passes both types 0
                    // and 1 into MB1.
                    List<BFrame> list = this.MB1.RemoveData((int)num5);
                    if (list.Count > 0)
                    {
                        this.MB1.arrivalGet = currArrival;
                    }
                    for (int j = 0; j < list.Count; j++)
                    {
                        if (list[j].type == 0)
                        {
                            this.EB1.Add(list[j].size, list[j].PTSOut, list[j].type, list[j].addArrival);
                            this.EB1.arrivalSet = currArrival;
                        }
                    }
                }
            }
            // Here the fraction is carried: Rx1 48,000,000 with delta 1,000 gives about 1,777.8
            // bits, so 1,777 move and 0.78 waits in prevBits.
            double num6 = this.Rx1 / 2.7E+07 * (double)num + this.prevBits;
            num3 = (long)num6;
            this.prevBits = num6 - (double)num3;
            long num7 = 0L;
            // When TB1 holds less than the budget it is emptied and the carry is cleared.
            if (this.TB1.GetSize() >= num3 )
            {
                num7 = num3;
            }
            else
            {
                num7 = this.TB1.GetSize();
                this.prevBits = 0.0;
            }
            List<BFrame> list2 = this.TB1.RemoveData((int)num7);
            for (int k = 0; k < list2.Count; k++)
            {
                if (list2[k].type == 0 || list2[k].type == 1)
                {
                    this.MB1.Add(list2[k].size, list2[k].PTSOut, list2[k].type, list2[k].addArrival);
                    this.MB1.arrivalSet = currArrival;
                }
            }
            if (this.MB1.GetSize() == 0)
            {
                // The counter is not reset on non-empty ticks, so emptyArrival is refreshed on
                // every seventh empty tick since the last refresh.
                this.MB1.emptyArrivalCount++;
            }
            if (this.MB1.GetSize() == 0 && this.MB1.emptyArrivalCount >= 7UL)
            {
                this.MB1.emptyArrival = currArrival;
                this.MB1.emptyArrivalCount = 0UL;
            }
            if (this.EB1.GetSize() == 0)
            {
                this.EB1.emptyArrival = currArrival;
            }
        }

        public long GetMainBufferSize100()
        {
            // Fill percentage of EB1: bits are converted to bytes and divided by SIZE, multiplying
            // first so integer division keeps precision; 15,000,000 bits gives 1,500,000,000 / 8 /
            // 3,750,000 = 50.
            return this.EB1.GetSize() * 100L / 8L / (long)this.EB1.SIZE;
        }

        /// <summary>
        /// TB1, MB1 and EB1 are cloned through their own Clone methods; the bufferUnderflow handler
        /// and the last reported frame are not copied, so the copy raises no events until a handler
        /// is set.
        /// </summary>
        public VideoBuffer Clone()
        {
            return new VideoBuffer(this.PID)
            {
                START_PTS = this.START_PTS,
                prevArrival = this.prevArrival,
                PTSCurrent = this.PTSCurrent,
                FirstSampleOUTTime = this.FirstSampleOUTTime,
                prevBits = this.prevBits,
                deltaForGone188 = this.deltaForGone188,
                Rbx1 = this.Rbx1,
                Rx1 = this.Rx1,
                bytesGoneForTick = this.bytesGoneForTick,
                bitsGoneForTick = this.bitsGoneForTick,
                PTS_DTS_Diff = this.PTS_DTS_Diff,
                EB1OverflowTimePcr = this.EB1OverflowTimePcr,
                EB1OverflowTimePcr2 = this.EB1OverflowTimePcr2,
                wasInBuffers = this.wasInBuffers,
                TB1 = this.TB1.Clone(),
                MB1 = this.MB1.Clone(),
                EB1 = this.EB1.Clone()
            };
        }
    }
}
