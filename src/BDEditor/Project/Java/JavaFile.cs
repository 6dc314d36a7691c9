/*
 * Names one Java file entry by file name and folder.
 */
namespace BDEditor.Project.Java
{
    public class JavaFile : VLElement
    {
        public string FileName;
        public string Folder;
    }
}
