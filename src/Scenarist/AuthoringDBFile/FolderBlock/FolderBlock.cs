/*
 * Folder tree records for XML; StreamClipType serializes each ClipFolderType as a repeated Folder
 * element without a wrapper.
 */
using System.Xml;
using System.Xml.Serialization;
namespace Scenarist.AuthoringDBFile.FolderBlock
{
    //
    // macro Scenarist.Editor.FolderBlock.Folder_BlockType
    //
    public struct Folder_BlockType
    {
        /// <summary>
        /// Four editor folder sections, held by value.
        /// </summary>
        public DataEditorType DataEditor;
        public StreamEditorType StreamEditor;
        public StreamClipType StreamClip;
        public StreamSequenceKeyType StreamSequenceKey;
    }
    //
    // macro Scenarist.Editor.FolderBlock.StreamClipType
    //
    public struct StreamClipType
    {
        [XmlElement("Folder")]
        public ClipFolderType[] Folder;
    }
}
