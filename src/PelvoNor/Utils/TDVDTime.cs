/*
 * Hour, minute, second and frame, each a byte from 0 to 255, with no validation.
 */
namespace PelvoNor.Utils
{
    public struct TDVDTime
    {
        public byte Hour;
        public byte Minute;
        public byte Second;
        public byte Frame;
    }
}
