namespace BDEditor.Utils
{
    // Structure for storing DVD time
    public struct TDVDTime
    {
        /// <summary>
        /// Each field is a byte, so values run from 0 to 255 only.
        /// </summary>
        public byte Hour;
        public byte Minute;
        public byte Second;
        public byte Frame;
    }
}
