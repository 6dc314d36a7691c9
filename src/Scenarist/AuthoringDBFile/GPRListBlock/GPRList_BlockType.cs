namespace Scenarist.AuthoringDBFile.GPRListBlock
{
    /// <summary>
    /// The general purpose register list of the authoring DB; nothing reads its content.
    /// </summary>
    public struct GPRList_BlockType
    {
    }
}
