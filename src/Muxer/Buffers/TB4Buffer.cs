using System.Collections.Generic;

namespace Muxer.Buffers
{
    /// <summary>
    /// Transport buffer TBn (512 bytes) in front of a T-STD chain. Each 188-byte packet enters
    /// whole: its transport header and stuffing (type 2), the PES header of a frame start (type 1)
    /// and the elementary data (type 0). GetSize() is in bits; OutPTS is the time stamp of the
    /// last data that left.
    /// </summary>
    public class TB4Buffer
    {
        private const int PES_HEADER = 17;
        private B4Buffer data = new B4Buffer();
        private long pts = -1L;
        private byte segmentID;
        public long OutPTS = -1L;
        public ulong emptyArrival;

        public long GetSize()
        {
            return this.data.GetSize();
        }

        public void AddVideo(int dataSize, int PES_data_size, long PTSOut, ulong currentArrival)
        {
            this.pts = PTSOut;
            this.data.Add((188 - PES_HEADER - dataSize) * 8L, PTSOut, 2, currentArrival);
            this.data.Add(PES_HEADER * 8L, PTSOut, 1, currentArrival);
            this.data.Add(dataSize * 8L, PTSOut, 0, currentArrival);
        }

        public void AddVideo(int dataSize, ulong currentArrival)
        {
            this.data.Add((188 - dataSize) * 8L, this.pts, 2, currentArrival);
            this.data.Add(dataSize * 8L, this.pts, 0, currentArrival);
        }

        public void AddIG(int dataSize, int PES_data_size, long PTSOut, byte segmentID)
        {
            this.segmentID = segmentID;
            this.AddVideo(dataSize, PES_data_size, PTSOut, 0UL);
        }

        public void AddIG(int dataSize, byte segmentID)
        {
            this.AddVideo(dataSize, 0UL);
        }

        public List<BFrame> RemoveData(int bits)
        {
            List<BFrame> list = this.data.RemoveData(bits);
            foreach (BFrame f in list)
            {
                if (f.type == 0)
                {
                    this.OutPTS = f.PTSOut;
                }
            }
            return list;
        }

        public List<BFrame> RemoveDataIG(int bits)
        {
            List<BFrame> list = this.RemoveData(bits);
            foreach (BFrame f in list)
            {
                f.segmentID = this.segmentID;
            }
            return list;
        }

        public void ShiftPTS(long delta)
        {
            this.data.ShiftPTS(delta);
            if (this.pts >= 0L)
            {
                this.pts += delta;
            }
        }

        public TB4Buffer Clone()
        {
            TB4Buffer b = (TB4Buffer)this.MemberwiseClone();
            b.data = this.data.Clone();
            return b;
        }
    }
}
