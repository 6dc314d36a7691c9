using System.Linq;

namespace TelleRia
{
    /// <summary>
    /// Methods for reading a big-endian data types from binary file
    /// </summary>
    internal interface IBigReader : IBaseReader
    {
        /// <summary>
        /// Reads a boolean value from the input stream
        /// not byte or bit, but byte
        /// </summary>
        /// <returns>boolean value</returns>
        bool ReadBool();

        /// <summary>
        /// Reads 2 bytes from the input stream and gives a signed integer
        /// </summary>
        /// <returns>16 bit signed integer value</returns>
        short ReadInt16();

        /// <summary>
        /// Reads 4 bytes from the input stream and gives a signed integer
        /// </summary>
        /// <returns></returns>
        int ReadInt32();

        /// <summary>
        /// Reads 8 bytes from the input stream and gives a signet long integer
        /// </summary>
        /// <returns></returns>
        long ReadInt64();

        /// <summary>
        /// Reads 2 bytes from the input stream and gives an unsigned integer
        /// </summary>
        /// <returns></returns>
        ushort ReadUInt16();

        /// <summary>
        /// Reads 4 bytes from the input stream and gives an unsigned integer
        /// </summary>
        /// <returns></returns>
        uint ReadUInt32();

        /// <summary>
        /// Reads 8 bytes from the input stream ang gives an unsigned long integer
        /// </summary>
        /// <returns></returns>
        ulong ReadUInt64();
    }
}
