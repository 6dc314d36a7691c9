/*
 * Computes a flag that is 1 unless the count exceeds one and the two values are both above one or
 * are exactly 0 and 1 in either order.
 */
using System.Runtime.CompilerServices;

namespace Muxer.Mom
{
    public partial class Hevc : MediaFile
    {
        private partial class video_sequence
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            private byte DeriveFlag(byte count, byte first, byte second)
            {
                byte result = 1;
                if (count > 1)
                {
                    if (first > 1 && second > 1)
                    {
                        result = 0;
                    }
                    // Mixed pairs such as (1, 1) or (2, 0) match no test and keep 1.
                    if(first == 0 && second == 1)
                    {
                        result = 0;
                    }
                    if(first == 1 && second == 0)
                    {
                        result = 0;
                    }
                }
                return result;
            }
        }
    }
}
