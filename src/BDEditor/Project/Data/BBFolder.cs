/*
 * A folder element in the project tree that carries a numeric ID and a name.
 */
using BDEditor.Project.Element;
using System;

namespace BDEditor.Project.Data
{
    [Serializable]
    public class BBFolder : BBElement
    {
        public long FolderID;

        public string Name;

        public BBFolder()
        {
            // Sets the element kind so folders can be told apart from other elements.
            Type = ElementType.Folder;
        }
    }
}
