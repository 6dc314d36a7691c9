namespace TelleRia
{
    internal enum FileAccessMode
    {
        Read = 0,        // To open a file for reading, set the value of enAccessMode to Read
        ReadWrite = 1,   // To open an existing file for reading and writing, set the value of enAccessmode to ReadWrite
        /// <summary>
        /// Zero is Read, so a default-initialised mode opens for reading.
        /// </summary>
        Create = 2,
    }
}
