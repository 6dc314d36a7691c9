/*
 * Holds two process-wide mutable values, a flag starting false and an integer starting at zero,
 * which any code in the assembly can read or change.
 */
using System.Runtime.CompilerServices;

namespace Muxer.TransportStream
{
    internal static class debug
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        static debug()
        {
        }

        public static bool INFO = false;
        public static int INT = 0;

    }
}
