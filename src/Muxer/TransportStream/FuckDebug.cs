/*
 * One public static int counter, shared process-wide, starting at zero.
 */
using Muxer.Utils;
using System.Security.Cryptography;

namespace Muxer.TransportStream {
    public static class FuckDebug {
        public static int FuckCount;
    }
}
