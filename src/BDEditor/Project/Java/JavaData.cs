/*
 * Holds a project's Java assets in three arrays: BD-J object files, JAR files and meta files
 * grouped by folder. The list and tree methods fill WinForms controls from those arrays. The
 * delete methods rebuild an array without the matching entries and replace the field, and the
 * lookups search BD-J objects by bare file name or by ID. File-name matches compare only the name
 * part of each stored path, so same-named entries in different folders are treated alike.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace BDEditor.Project.Java
{
    [Serializable]
    public class JavaData
    {
        public BDJOFile[] BDJObjects;
        public JavaFile[] JARFiles;
        public JavaFile[] MetaFiles;
        public void BDJOToList(ListBox list)
        {
            list.Items.Clear();
            // A null or empty array leaves the list cleared.
            if (BDJObjects == null) return;
            if (BDJObjects.Length == 0) return;
            for (int i = 0; i < BDJObjects.Length; i++)
                list.Items.Add(Path.GetFileName(BDJObjects[i].FileName));
        }

        /// <summary>
        /// Removes every BD-J object whose file name, without its directory, equals fileName; it
        /// expects BDJObjects to be non-null, unlike the list and lookup methods.
        /// </summary>
        public void DeleteBDJO(string fileName)
        {
            BDJOFile[] newBDJOs = new BDJOFile[0];
            for (int i = 0; i < BDJObjects.Length; i++)
                if (Path.GetFileName(BDJObjects[i].FileName) != fileName)
                {
                    Array.Resize(ref newBDJOs, newBDJOs.Length + 1);
                    newBDJOs[newBDJOs.Length - 1] = BDJObjects[i];
                }
            
            BDJObjects = newBDJOs;
        }

        public string GetBDJOFileName(string bdjo)
        {
            if (BDJObjects == null) return null;
            for (int i = 0; i < BDJObjects.Length; i++)
                if (Path.GetFileName(BDJObjects[i].FileName) == bdjo)
                    return BDJObjects[i].FileName;
            return null;
        }

        /// <summary>
        /// An index outside the array removes nothing and still replaces the array with an equal
        /// copy.
        /// </summary>
        public void DeleteBDJO(int index)
        {
            BDJOFile[] newBDJOs = new BDJOFile[0];
            for (int i = 0; i < BDJObjects.Length; i++)
                if (i != index)
                {
                    Array.Resize(ref newBDJOs, newBDJOs.Length + 1);
                    newBDJOs[newBDJOs.Length - 1] = BDJObjects[i];
                }
            BDJObjects = newBDJOs;
        }

        /// <summary>
        /// Returns the index of the last removed match and hands that JAR back through jarFile.
        /// When nothing matches it returns 0 and jarFile stays null, so check jarFile before
        /// relying on the index.
        /// </summary>
        public int DeleteJAR(string fileName, out JavaFile jarFile)
        {
            int deleteIndex = 0;
            jarFile = null;
            JavaFile[] newJARs = new JavaFile[0];
            for (int i = 0; i < JARFiles.Length; i++)
                if (Path.GetFileName(JARFiles[i].FileName) != fileName)
                {
                    Array.Resize(ref newJARs, newJARs.Length + 1);
                    newJARs[newJARs.Length - 1] = JARFiles[i];
                }
                else
                {
                    deleteIndex = i;
                    jarFile = JARFiles[i];
                }
            JARFiles = newJARs;
            return deleteIndex;
        }

        public void DeleteJAR(int index)
        {
            JavaFile[] newJARs = new JavaFile[0];
            for (int i = 0; i < JARFiles.Length; i++)
                if (i != index)
                {
                    Array.Resize(ref newJARs, newJARs.Length + 1);
                    newJARs[newJARs.Length - 1] = JARFiles[i];
                }
            JARFiles = newJARs;
        }

        /// <summary>
        /// Drops every meta file whose Folder equals folderName exactly; an unknown folder leaves
        /// the contents unchanged.
        /// </summary>
        public void DeleteMetaFolder(string folderName)
        {
            JavaFile[] newJARs = new JavaFile[0];
            for (int i = 0; i < MetaFiles.Length; i++)
                if (MetaFiles[i].Folder != folderName)
                {
                    Array.Resize(ref newJARs, newJARs.Length + 1);
                    newJARs[newJARs.Length - 1] = MetaFiles[i];
                }
            MetaFiles = newJARs;
        }

        /// <summary>
        /// An entry is removed only when both FileName and Folder match jFile; the return value
        /// works as in DeleteJAR: the last match's index, or 0 when none matched.
        /// </summary>
        public int DeleteMetaFile(JavaFile jFile)
        {
            int deleteIndex = 0;
            JavaFile[] newMetas = new JavaFile[0];
            for (int i = 0; i < MetaFiles.Length; i++)
                if ((MetaFiles[i].FileName != jFile.FileName) || (MetaFiles[i].Folder != jFile.Folder))
                {
                    Array.Resize(ref newMetas, newMetas.Length + 1);
                    newMetas[newMetas.Length - 1] = MetaFiles[i];
                }
                else
                {
                    deleteIndex = i;
                }

            MetaFiles = newMetas;
            return deleteIndex;
        }

        public void JARToList(ListBox list)
        {
            list.Items.Clear();
            if (JARFiles == null) return;
            if (JARFiles.Length == 0) return;
            for (int i = 0; i < JARFiles.Length; i++)
                list.Items.Add(Path.GetFileName(JARFiles[i].FileName));
        }

        /// <summary>
        /// Searches only top-level nodes, which is where MetaToTree puts folder nodes.
        /// </summary>
        private TreeNode getNodeByText(TreeView tree, string text)
        {
            if (tree.Nodes.Count == 0) return null;
            for (int i = 0; i < tree.Nodes.Count; i++)
                if (tree.Nodes[i].Text == text)
                    return tree.Nodes[i];
            return null;
        }

        /// <summary>
        /// Builds one top-level node per distinct folder, in order of first appearance, with each
        /// file as a child tagged with its JavaFile; for example files a in X, b in Y, c in X give
        /// X{a, c} and Y{b}.
        /// </summary>
        public void MetaToTree(TreeView tree)
        {
            tree.Nodes.Clear();
            if (MetaFiles == null) return;
            if (MetaFiles.Length == 0) return;
            for (int i = 0; i < MetaFiles.Length; i++)
            {
                TreeNode tNode = getNodeByText(tree, MetaFiles[i].Folder);
                if (tNode == null) tNode = tree.Nodes.Add(MetaFiles[i].Folder);
                TreeNode node = tNode.Nodes.Add(MetaFiles[i].FileName);
                node.ImageIndex = -1;
                node.SelectedImageIndex = -1;
                node.Tag = MetaFiles[i];
            }
        }
        public BDEditor.Project.Java.BDJOFile GetObject(long ID)
        {
            if (BDJObjects == null) return null;
            for (int i = 0; i < BDJObjects.Length; i++)
                if (BDJObjects[i].ID == ID)
                    return BDJObjects[i];
            return null;
        }
    }
}
