namespace Muxer.Buffers
{
    /// <summary>
    /// Audio chain of the T-STD: TB4 (512 bytes) leaks at Rx4 into the main buffer B4, from which
    /// each frame is taken whole at its PTS. Sizes of B4 are bytes, occupancies bits.
    /// </summary>
    public class AudioBuffer : StreamBuffer
    {
        public TB4Buffer TB4;
        public B4Buffer B4;
        public double Rx4;
        public int deltaForGone188;
        public int bitsGoneTBForTick;

        public AudioBuffer(int PID) : base(PID)
        {
            this.TB4 = new TB4Buffer();
            this.B4 = new B4Buffer();
            this.Rx4 = 2000000.0;
        }

        public void Add(bool frameStart, int dataSize, long PTSOut)
        {
            if (frameStart)
            {
                this.TB4.AddVideo(dataSize, dataSize, PTSOut, this.prevArrival);
            }
            else
            {
                this.TB4.AddVideo(dataSize, this.prevArrival);
            }
        }

        public override void Tick(ulong currArrival, ulong PTS2, ulong SPNCount)
        {
            ulong num = 0UL;
            if (currArrival >= this.prevArrival)
            {
                num = currArrival - this.prevArrival;
                this.PTSCurrent = (double)PTS2 - (54000000 - 131070);
            }
            this.prevArrival = currArrival;
            ulong gone;
            this.B4.TickVideo(this.PTSCurrent, PTS2, out gone);
            double bits = this.Rx4 / 2.7E+07 * (double)num + this.prevBits;
            long n = (long)bits;
            this.prevBits = bits - (double)n;
            if (this.TB4.GetSize() < n)
            {
                n = this.TB4.GetSize();
                this.prevBits = 0.0;
            }
            foreach (BFrame f in this.TB4.RemoveData((int)n))
            {
                // Transport and PES headers leave the chain at the exit of TB4.
                if (f.type == 0)
                {
                    this.B4.Add(f.size, f.PTSOut, f.type, f.addArrival);
                    this.B4.arrivalSet = currArrival;
                }
            }
            if (this.TB4.GetSize() == 0L)
            {
                this.TB4.emptyArrival = currArrival;
            }
            if (this.B4.GetSize() == 0L)
            {
                this.B4.emptyArrival = currArrival;
            }
        }

        /// <summary>
        /// Appends the frames of another clip's buffer of the same PID that lie after the last
        /// frame this one holds (seamless connection).
        /// </summary>
        public void AddFramesFrom(AudioBuffer src)
        {
            BFrame[] own = this.B4.frames;
            long last = own.Length > 0 ? own[own.Length - 1].PTSOut : long.MinValue;
            foreach (BFrame f in src.B4.frames)
            {
                if (f.PTSOut > last)
                {
                    this.B4.Add(f.size, f.PTSOut, f.type, f.addArrival);
                }
            }
        }

        public AudioBuffer Clone()
        {
            AudioBuffer b = (AudioBuffer)this.MemberwiseClone();
            b.TB4 = this.TB4.Clone();
            b.B4 = this.B4.Clone();
            if (this.BufferExt is AudioBuffer)
            {
                b.BufferExt = ((AudioBuffer)this.BufferExt).Clone();
            }
            return b;
        }
    }
}
