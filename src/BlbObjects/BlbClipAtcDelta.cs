/*
 * Parses one clip entry from an IBigReader into a record holding a data start offset and a clip
 * id. The static read factory builds an empty instance and has the private Read fill it, so the
 * setters stay private and instances come only from a reader.
 */
using TelleRia;

namespace BlbObjects
{
    internal class BlbClipAtcDelta
    {
        private uint dataStart;
        private int clipId;

        internal uint GetDataStart()
        {
            return dataStart;
        }
        private void SetDataStart(uint c)
        {
            dataStart = c;
        }
        internal int GetClipId()
        {
            return clipId;
        }
        private void SetClipId(int c)
        {
            clipId = c;
        }

        private BlbClipAtcDelta()
        {
        }

        private BlbClipAtcDelta Read(IBigReader c)
        {
            c.Fill(14u);
            SetDataStart(c.ReadUInt32());
            SetClipId(Blb.ParsePrefix(c.ReadString(5u)));
            // The five 16-bit values that follow are read, but none of them is stored.
            c.ReadUInt16();
            c.ReadUInt16();
            c.ReadUInt16();
            c.ReadUInt16();
            c.ReadUInt16();

            return this;
        }

        internal static BlbClipAtcDelta read(IBigReader c)
        {
            BlbClipAtcDelta d = new BlbClipAtcDelta();

            return d.Read(c);
        }
    }
}
