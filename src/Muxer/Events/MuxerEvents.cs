/*
 * Callback signatures keyed by PID for buffer underflow at a PTS, stream data read, unrecognized
 * streams and written TS packets.
 */
namespace Muxer.Events
{
    public delegate void OnBufferUnderflow(int PID, long framePTS, double timePTS);

    public delegate void OnStreamReadEvent(int PID, byte[] data);

    public delegate void OnUnrecognizedStream(int PID);

    public delegate void OnWriteTSPack(int clipID, int PID, ulong timeStamp);
}
