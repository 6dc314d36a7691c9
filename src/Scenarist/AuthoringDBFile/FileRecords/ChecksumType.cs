namespace Scenarist.AuthoringDBFile.FileRecords
{
    /// <summary>
    /// The checksum kept with a file record; nothing reads its content.
    /// </summary>
    public struct ChecksumType
    {
    }
}
