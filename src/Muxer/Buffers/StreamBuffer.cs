namespace Muxer.Buffers
{
    /// <summary>
    /// Base of the decoder-buffer models kept per PID (VideoBuffer, AudioBuffer, IGBuffer). Times
    /// are 27 MHz arrival ticks and 90 kHz PTS values; BufferExt holds a second model of the same
    /// PID (the extension buffer of a two-part audio stream).
    /// </summary>
    public abstract class StreamBuffer
    {
        public int PID;
        public ulong prevArrival;
        public ulong START_PTS;
        public double PTSCurrent;
        public double FirstSampleOUTTime;
        public double prevBits;
        public StreamBuffer BufferExt;

        protected StreamBuffer(int PID)
        {
            this.PID = PID;
        }

        public abstract void Tick(ulong currArrival, ulong PTS2, ulong SPNCount);

        /// <summary>
        /// Moves every frame held by the model by delta (90 kHz), as when the buffers of one clip
        /// are carried into the next one.
        /// </summary>
        public virtual void ShiftPTS(long delta)
        {
            foreach (System.Reflection.FieldInfo f in this.GetType().GetFields())
            {
                object b = f.GetValue(this);
                if (b is B4Buffer)
                {
                    ((B4Buffer)b).ShiftPTS(delta);
                }
                if (b is TB4Buffer)
                {
                    ((TB4Buffer)b).ShiftPTS(delta);
                }
            }
            if (this.BufferExt != null)
            {
                this.BufferExt.ShiftPTS(delta);
            }
        }
    }
}
