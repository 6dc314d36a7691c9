namespace Scenarist.AuthoringDBFile.DownloaderInfo
{
    /// <summary>
    /// A block of the authoring DB that this program reads past: nothing reads its content.
    /// </summary>
    public class DownloaderInfoType
    {
    }
}
