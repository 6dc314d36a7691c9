using System.Collections.Generic;

namespace Muxer.Buffers
{
    /// <summary>
    /// One buffer of the T-STD chain (MBn, EBn, Bn, CBn): an ordered list of frame parts, each
    /// with its size in bits, its decoding time stamp (90 kHz) and its type (0 elementary data,
    /// 1 PES header). SIZE is the capacity in bytes, GetSize() the occupancy in bits.
    /// </summary>
    public class B4Buffer
    {
        private List<BFrame> list = new List<BFrame>();
        private long size;
        public int SIZE;
        public long DecodedObject;
        public long[] GoneFrames = new long[0];
        public long maxFrameDuration;
        private long lastFramePTS = -1L;
        public ulong emptyArrival;
        public ulong emptyArrivalCount;
        public ulong arrivalGet;
        public ulong arrivalSet;

        public BFrame[] frames
        {
            get { return this.list.ToArray(); }
        }

        /// <summary>
        /// Bits held, including an object being decoded (graphics).
        /// </summary>
        public long GetSize()
        {
            return this.size + this.DecodedObject;
        }

        public void Add(long size, long PTSOut, int type, ulong addArrival)
        {
            if (size <= 0L)
            {
                return;
            }
            BFrame last = this.list.Count > 0 ? this.list[this.list.Count - 1] : null;
            if (last != null && last.PTSOut == PTSOut && last.type == type)
            {
                last.size += size;
            }
            else
            {
                this.list.Add(new BFrame(size, type, PTSOut) { addArrival = addArrival });
                if (type == 0)
                {
                    if (this.lastFramePTS >= 0L && PTSOut - this.lastFramePTS > this.maxFrameDuration)
                    {
                        this.maxFrameDuration = PTSOut - this.lastFramePTS;
                    }
                    this.lastFramePTS = PTSOut;
                }
            }
            this.size += size;
        }

        public void AddIG(long size, long PTSOut, int type, byte segmentID)
        {
            this.Add(size, PTSOut, type, 0UL);
            this.list[this.list.Count - 1].segmentID = segmentID;
        }

        /// <summary>
        /// Instantaneous decoding: every frame whose time has come leaves the buffer. Their times
        /// go to GoneFrames; arrival is the time the last of them entered the chain.
        /// </summary>
        public bool TickVideo(double PTSCurrent, ulong PTS2, out ulong arrival)
        {
            arrival = 0UL;
            List<long> gone = new List<long>();
            while (this.list.Count > 0 && this.list[0].PTSOut <= PTSCurrent)
            {
                BFrame f = this.list[0];
                this.list.RemoveAt(0);
                this.size -= f.size;
                arrival = f.addArrival;
                if (!gone.Contains(f.PTSOut))
                {
                    gone.Add(f.PTSOut);
                }
            }
            this.GoneFrames = gone.ToArray();
            return gone.Count > 0;
        }

        /// <summary>
        /// Graphics: a segment whose decoding time has come moves to the decoder (DecodedObject),
        /// which the owner drains at the decoding rate.
        /// </summary>
        public void TickIG(double PTSCurrent)
        {
            while (this.list.Count > 0 && this.list[0].PTSOut <= PTSCurrent)
            {
                BFrame f = this.list[0];
                this.list.RemoveAt(0);
                this.size -= f.size;
                this.DecodedObject += f.size;
            }
        }

        /// <summary>
        /// Takes bits from the head of the buffer, splitting a part when needed.
        /// </summary>
        public List<BFrame> RemoveData(int bits)
        {
            List<BFrame> removed = new List<BFrame>();
            long left = bits;
            while (left > 0 && this.list.Count > 0)
            {
                BFrame f = this.list[0];
                BFrame part = f.Clone();
                if (f.size <= left)
                {
                    this.list.RemoveAt(0);
                }
                else
                {
                    part.size = left;
                    f.size -= left;
                }
                left -= part.size;
                this.size -= part.size;
                removed.Add(part);
            }
            return removed;
        }

        public bool FramePresent(long PTS)
        {
            return this.list.Exists(f => f.PTSOut == PTS && f.type == 0 && f.size > 0);
        }

        public long GetMinFramePTS()
        {
            long min = long.MaxValue;
            foreach (BFrame f in this.list)
            {
                if (f.type == 0 && f.PTSOut < min)
                {
                    min = f.PTSOut;
                }
            }
            return min == long.MaxValue ? 0L : min;
        }

        /// <summary>
        /// Duration of one frame: the step between the first two frames held, else the largest
        /// step seen.
        /// </summary>
        public long GetDurationPTS()
        {
            long first = -1L;
            foreach (BFrame f in this.list)
            {
                if (f.type != 0)
                {
                    continue;
                }
                if (first < 0L)
                {
                    first = f.PTSOut;
                }
                else if (f.PTSOut != first)
                {
                    return f.PTSOut - first;
                }
            }
            return this.maxFrameDuration;
        }

        public long GetFirstFrameSize()
        {
            if (this.list.Count == 0)
            {
                return 0L;
            }
            long pts = this.list[0].PTSOut;
            long s = 0L;
            foreach (BFrame f in this.list)
            {
                if (f.PTSOut == pts)
                {
                    s += f.size;
                }
            }
            return s;
        }

        public void CorrectEmptyArrival(ulong startArrival)
        {
            if (this.emptyArrival < startArrival)
            {
                this.emptyArrival = startArrival;
            }
        }

        public void ShiftPTS(long delta)
        {
            foreach (BFrame f in this.list)
            {
                f.PTSOut += delta;
            }
            if (this.lastFramePTS >= 0L)
            {
                this.lastFramePTS += delta;
            }
        }

        public B4Buffer Clone()
        {
            B4Buffer b = (B4Buffer)this.MemberwiseClone();
            b.list = this.list.ConvertAll(f => f.Clone());
            b.GoneFrames = (long[])this.GoneFrames.Clone();
            return b;
        }
    }
}
