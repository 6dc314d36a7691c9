/*
 * Holds one frame's output timestamp, size, type code, segment ID and arrival value as public
 * fields. The constructors set subsets of these fields. Clone copies all five fields into a new
 * instance, including addArrival, which no constructor sets.
 */
using System;


namespace Muxer.Buffers
{
    public class BFrame
    {
        public long PTSOut;
        public long size;
        public int type;
        public byte segmentID;
        public UInt64 addArrival;

        public BFrame(long PTSOut, int type)
        {
            this.PTSOut = PTSOut;
            this.size = 0;
            this.type = type;
        }
        public BFrame(long data, int type, long PTS)
        {
            this.size = data;
            this.type = type;
            this.PTSOut = PTS;
        }

        public BFrame(long data, int type, long PTS, byte segmentID)
        {
            this.size = data;
            this.type = type;
            this.PTSOut = PTS;
            this.segmentID = segmentID;
        }

        public BFrame Clone()
        {
            // The (0,0) constructor only gives a starting object; the initializer then overwrites
            // every field with this frame's values.
            return new BFrame(0,0)
            {
                PTSOut = this.PTSOut,
                size = this.size,
                type = this.type,
                segmentID = this.segmentID,
                addArrival = this.addArrival
            };
        }
    }
}
