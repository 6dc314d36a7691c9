using System.Linq;

namespace TelleRia
{
    /// <summary>
    /// Defines base methods for reading binary file
    /// </summary>
    internal interface IBaseReader
    {
        /// <summary>
        /// Input file size
        /// </summary>
        ulong Size { get; }

        /// <summary>
        /// Sets the input stream pushition.
        /// other methods are used unsigned for no need to cast value before
        /// </summary>
        /// <param name="value">absolute offset in the input stream</param>
        void SetPosition(uint value);

        /// <summary>
        /// Returns a byte from the input stream,
        /// </summary>
        /// <returns></returns>
        byte ReadByte();

        /// <summary>
        /// Returns several bytes from the input stream
        /// </summary>
        /// <param name="count">byte count to transfer from the input stream</param>
        /// <returns>byte array</returns>
        byte[] ReadBytes(uint count);

        /// <summary>
        /// Attempt to put bytes into array,
        /// copy it to the input stream
        /// need ensure that the array has exectly a size
        /// that was ask before
        /// </summary>
        /// <param name="buffer">array for receiving bytes</param>
        void ReadInto(byte[] buffer);

        /// <summary>
        /// Moves the input stream pushition to the specified posizion
        /// </summary>
        /// <param name="offset">absolute, to the beginning of file</param>
        void Seek(uint offset);

        void Fill(uint count);

        void Discard(uint count);

        string ReadString(uint count);
    } // IBaseReader
} // TelleRia
