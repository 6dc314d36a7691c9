/*
 * Records a file's path, size, UTC times as strings and checksum; the times are not parsed here.
 */
#region using
#endregion
namespace Scenarist.AuthoringDBFile.FileRecords
{
    //
    // macro Scenarist.Editor.FileRecords.FileRecordType
    //
    public struct FileRecordType
    {
        public string FilePath;
        public long Size;
        public string CreationTimeUtc;
        public string LastWriteTimeUtc;
        public ChecksumType Checksum;
    }
}
