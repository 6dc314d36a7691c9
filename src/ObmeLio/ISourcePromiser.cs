/*
 * Sized source that opens an IByteStream from an offset, optionally limited in length.
 */
using TelleRia;
namespace ObmeLio
{
    internal interface ISourcePromiser
    {
        ulong Size { get; }
        IByteStream OpenStream(ulong offset = 0UL, ulong? length = null);
    }
}
