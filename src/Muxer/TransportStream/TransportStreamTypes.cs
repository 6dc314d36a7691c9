/*
 * PTS callback signatures plus frame-kind item codes, with 255 named eof.
 */
namespace Muxer.TransportStream
{
    public delegate void OnLastPES(uint PTS);

    public delegate void OnPES(uint PTS);

    public enum XuiItemType
    {
        header = 0,
        iFrame = 1,
        pFrame = 2,
        bFrame = 3,
        NEW_BUFFER = 4,
        eof = 255,
    }
}
