namespace Scenarist.AuthoringDBFile.FolderBlock
{
    /// <summary>
    /// Folder trees of the stream editor and of the stream sequence keys; nothing reads them.
    /// </summary>
    public class StreamEditorType
    {
    }

    public class StreamSequenceKeyType
    {
    }
}
