namespace TelleRia
{
    /// <summary>
    /// Defines base methods for writing to binary file
    /// </summary>
    internal interface IBaseWriter
    {
        /// <summary>
        /// Moves the input stream pushition to the beginning of output file
        /// </summary>
        void Rewind();

        void Flush();

        /// <summary>
        /// Puts a byte to the output stream 
        /// </summary>
        /// <param name="value">byte value</param>
        void WriteByte(byte value);

        /// <summary>
        /// Puts several byte into output stream
        /// </summary>
        /// <param name="array">bytes array</param>
        void WriteBytes(byte[] array);

        /// <summary>
        /// Puts several byte into output stream
        /// </summary>
        /// <param name="array">bytes array</param>
        /// <param name="offset">offset of writing part of source array</param>
        /// <param name="count">size of writing part of source array</param>
        void WriteBytes(byte[] array, uint offset, uint count);
    } // IBaseWriter
}
