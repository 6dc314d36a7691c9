/*
 * Parses a video stream entry that carries two lists of reference numbers after the common video
 * attributes. Read2 constructs the object and chains into ReadSecondaryAttributes, which must call
 * ReadAttributes first because both read one after the other from the same reader position.
 */
using System.Collections.ObjectModel;
using TelleRia;

namespace BlbObjects
{
    internal class BlbPlayitemVideo2Stream: BlbPlayitemVideoStream
    {
        ReadOnlyCollection<uint> firstReferences;
        ReadOnlyCollection<uint> secondReferences;

        internal ReadOnlyCollection<uint> GetFirstReferences()
            => firstReferences;
        void SetFirstReferences(ReadOnlyCollection<uint> c)
            => firstReferences=c;

        internal ReadOnlyCollection<uint> GetSecondReferences()
            => secondReferences;
        void SetSecondReferences(ReadOnlyCollection<uint> c)
            => secondReferences=c;

        BlbPlayitemVideo2Stream(StreamInfo c)
            : base(c)
        {

        }

        /// <summary>
        /// Each list is a 16-bit count e, then e bytes, then one padding byte when e is odd. Each
        /// byte is stored plus one, so count 3 with bytes 0,4,7 calls Fill(4), skips one pad byte
        /// and yields 1,5,8.
        /// </summary>
        protected BlbPlayitemVideo2Stream ReadSecondaryAttributes(IBigReader c)
        {
            ReadAttributes(c);

            // Fill precedes each group of reads with that group's byte count.
            c.Fill(2);

            ushort e =c.ReadUInt16();
            uint h=e%2u;
            c.Fill(e+h);
            uint[]i=new uint[e];
            for (int m=0; m<e; m++)
                i[m]=c.ReadByte()+1u;
            for (long n=0; n<h; n++)
                c.ReadByte();
            SetFirstReferences(new ReadOnlyCollection<uint>(i));

            e =c.ReadUInt16();
            h=e%2u;
            c.Fill(e+h);
            i=new uint[e];
            for (int p=0; p<e; p++)
                i[p]=c.ReadByte()+1u;
            for (long s=0; s<h; s++)
                c.ReadByte();
            SetSecondReferences(new ReadOnlyCollection<uint>(i));

            return this;
        }

        internal static BlbPlayitemVideo2Stream Read2(IBigReader c, StreamInfo e)
            => new BlbPlayitemVideo2Stream(e)
                .ReadSecondaryAttributes(c);
    }
}
