namespace Scenarist.AuthoringDBFile.MUXInfo
{
    /// <summary>
    /// A block of the authoring DB that this program reads past: nothing reads its content.
    /// </summary>
    public class MUXInfoType
    {
    }
}
