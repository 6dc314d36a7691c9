namespace TelleRia
{
    /// <summary>
    /// Methods for writing a big-endian data types to binary file
    /// </summary>
    internal interface IBigWriter : IBaseWriter
    {
        /// <summary>
        /// Writes a boolean value to the output stream
        /// </summary>
        /// <param name="value">true/false</param>
        void WriteBool(bool value);

        /// <summary>
        /// Writes a 16 bit signed integer value to the output stream
        /// </summary>
        /// <param name="value">16 bit signed integer</param>
        void WriteInt16(short value);

        /// <summary>
        /// Writes a 32 bit signed integer value to the output stream
        /// </summary>
        /// <param name="value">32 bit signed integer</param>
        void WriteInt32(int value);

        /// <summary>
        /// Writes a 64 bit signed integer to the output stream
        /// </summary>
        /// <param name="value">64 bit signed integer</param>
        void WriteInt64(long value);

        /// <summary>
        /// Writes a 16 bit unsigned integer to the output stream
        /// </summary>
        /// <param name="value">16 bit unsigned integer</param>
        void WriteUInt16(ushort value);

        /// <summary>
        /// Writes a 32 bit unsigned intr to the output stream 
        /// </summary>
        /// <param name="value">32 bit unsigned integer</param>
        void WriteUInt32(uint value);

        /// <summary>
        /// Writes a 64 bit unsigned integer to the output stream
        /// </summary>
        /// <param name="value">64 bit unsigned integer</param>
        void WriteUInt64(ulong value);
    }
}
