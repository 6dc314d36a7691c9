/*
 * Saves and loads editor projects as XML, either DES-encrypted through Save or plain through
 * Save2, and Load uses IsEncrypted to tell the two forms apart. Before encrypted serialization,
 * ProjectState detaches UI panels, event handlers and clip asset links from the project, and
 * RestoreState reattaches them. GetHash serializes the project with Signature cleared and joins
 * RIPEMD-160 and MD5 hex digests. Save stores that hash as the signature, and Load recomputes it
 * and logs an integrity error on mismatch. Both save paths write a ".temp" file first and replace
 * the target only after that write succeeds.
 */
namespace BDEditor.Project
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Security.Cryptography;
    using System.Windows.Forms;
    using System.Xml.Serialization;
    using BDEditor.Constants;
    using BDEditor.Events;
    using BDEditor.Project;
    using BDEditor.Project.Clips;
    using BDEditor.Project.Data;
    using BDEditor.Project.Element;
    using static BDEditor.Project.MovieObject;
    using BDEditor.Project.PlayLists;
    using BDEditor.StructureEditor;
    using BDEditor.Utils;
    using Muxer.Events;

    /// <summary>
    /// Класс для сохранения проекта.
    /// </summary>
    public static class BBProjectSaver
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsEncrypted(string fileName)
        {
            // The reader is created outside the try, so a missing or locked file throws out of
            // IsEncrypted to the caller instead of returning true.
            TextReader tr = new StreamReader(fileName);
            try
            {
                string sLine1 = tr.ReadLine();
                string sLine2 = tr.ReadLine();
                string sLine3 = tr.ReadLine();
                if (sLine2.IndexOf("encoding=\"UTF-8\"", StringComparison.OrdinalIgnoreCase) >= 0 && sLine3.IndexOf("<Project>") >= 0)
                {
                    tr.Close();
                    return false;
                }
                else
                {
                    // This is the layout XmlSerializer produces through a StreamWriter, as in
                    // Save2: the declaration on the first line and the root element on the second.
                    if (sLine1.IndexOf("encoding=\"UTF-8\"", StringComparison.OrdinalIgnoreCase) >= 0 && sLine2.IndexOf("<Project>") >= 0)
                    {
                        tr.Close();
                        return false;
                    }
                }
            }
            catch
            {
                tr.Close();
                //По идее несли произошло исключение, то все шифруется обязательно
                return true;
            }
            // Neither plain-XML layout matched, so the content is assumed to be ciphertext.
            tr.Close();
            return true;
        }

        /// <summary>
        /// Класс для сохранения состояния проекта.
        /// </summary>
        private class ProjectState
        {
            /// <summary>
            /// Panels are captured per index as plain objects and cast back to STPanel on restore.
            /// MovieObjects and Titles must therefore keep their lengths and order between capture
            /// and RestoreState, or panels land on the wrong items or indexing fails.
            /// </summary>
            private object[] movieObjectPanels;
            private object[] titlesPanels;
            private object firstPlayPanel;
            private object topMenuPanel;
            /// <summary>
            /// Project event handlers are saved here and nulled on the project for as long as the
            /// snapshot is held, then reassigned by RestoreState.
            /// </summary>
            private OnBufferUnderflow onBufferUnderflow;
            private OnUnrecognizedStream onUnrecognizedStream;
            private OnWriteTSPack onWriteTSPack;
            private OnSelectPanel onSelectPanel;

            /// <summary>
            /// Snapshots and detaches everything that is not project data: clip asset links, every
            /// panel and four event handlers. Each instance must be paired with RestoreState on the
            /// same project, otherwise the project stays without panels and handlers.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public ProjectState(BBProject project)
            {
                // A null value is passed to each clip's AssignAssets; RestoreState undoes this by
                // passing the project itself.
                BBProjectSaver.AssignAssetsToClips(project, null);
                movieObjectPanels = new object[project.MovieObjects.Length];
                for (int i = 0; i < project.MovieObjects.Length; i++)
                {
                    movieObjectPanels[i] = project.MovieObjects[i].GetPanel();
                    project.MovieObjects[i].SetPanel(null);
                }
                titlesPanels = new object[project.IndexFile.Titles.Length];
                for (int i = 0; i < project.IndexFile.Titles.Length; i++)
                {
                    titlesPanels[i] = project.IndexFile.Titles[i].GetPanel();
                    project.IndexFile.Titles[i].SetPanel(null);
                }
                firstPlayPanel = project.IndexFile.FirstPlay.GetPanel();
                project.IndexFile.FirstPlay.SetPanel(null);

                topMenuPanel = project.IndexFile.TopMenu.GetPanel();
                project.IndexFile.TopMenu.SetPanel(null);

                onBufferUnderflow = project.OnBufferUnderflow;
                onUnrecognizedStream = project.OnUnrecognizedStream;
                onWriteTSPack = project.OnWriteTSPack;
                onSelectPanel = project.OnSelectEvent;
                project.OnBufferUnderflow = null;
                project.OnUnrecognizedStream = null;
                project.OnWriteTSPack = null;
                project.OnSelectEvent = null;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void RestoreState(BBProject project)
            {
                // Reattaches clip asset links first, then puts each panel back at the index it was
                // taken from, then restores the handlers; these steps touch separate members, so
                // their relative order carries no dependency.
                BBProjectSaver.AssignAssetsToClips(project, project);
                for (int i = 0; i < project.MovieObjects.Length; i++)
                {
                    project.MovieObjects[i].SetPanel((STPanel)movieObjectPanels[i]);
                }
                for (int i = 0; i < project.IndexFile.Titles.Length; i++)
                {
                    project.IndexFile.Titles[i].SetPanel((STPanel)titlesPanels[i]);
                }
                project.IndexFile.FirstPlay.SetPanel((STPanel)firstPlayPanel);
                project.IndexFile.TopMenu.SetPanel((STPanel)topMenuPanel);

                project.OnSelectEvent = onSelectPanel;
                project.OnBufferUnderflow = onBufferUnderflow;
                project.OnUnrecognizedStream = onUnrecognizedStream;
                project.OnWriteTSPack = onWriteTSPack;
            }
        }

        /// <summary>
        /// Computes a 72-character lowercase hex string: 40 characters from the 20-byte RIPEMD-160
        /// digest followed by 32 from the 16-byte MD5 digest, both over the same serialized bytes.
        /// A byte of 0x0A contributes "0a". Besides returning the hash, it can modify Signature and
        /// ProjectInfo.Info on the project.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetHash(BBProject project)
        {
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();

            // An empty prefix mapped to an empty namespace stops XmlSerializer from emitting the
            // xsi and xsd namespace declarations, so the bytes depend only on project content.
            ns.Add("", "");
            ProjectState state = new ProjectState(project);
            // Signature is cleared during serialization so the hash never covers a previously
            // stored hash, then restored. Otherwise every save would feed the old signature into
            // the new one and loading could never reproduce it.
            string originalSignature = project.Signature;
            if (project.Signature != null)
            {
                project.Signature = null;
            }
            MemoryStream stream = new MemoryStream();
            
            // Projects marked "0400" are hashed in the shape of the Project040 type built from
            // this project, so their bytes differ from the current format.
            if (project.ProjectInfo.ProjectFileVersion == "0400")
            {
                XmlSerializer serializer = new XmlSerializer(typeof(BDEditor.Project040.BBProject));
                serializer.Serialize(stream, new BDEditor.Project040.BBProject(project), ns);
            }
            else
            {
                XmlSerializer serializer = new XmlSerializer(typeof(BDEditor.Project.BBProject));
                serializer.Serialize(stream, project, ns);
            }

            stream.Flush();
            project.Signature = originalSignature;
            // ComputeHash reads from the current position to the end, so the stream is rewound
            // before each digest; the second rewind is needed because the first digest leaves the
            // position at the end.
            stream.Seek(0, SeekOrigin.Begin);
            byte[] buffer = System.Security.Cryptography.RIPEMD160.Create().ComputeHash(stream);
            string hashString = "";
            for (int i = 0; i < buffer.Length; i++)
            {
                hashString += buffer[i].ToString("x2");
            }
            stream.Seek(0, SeekOrigin.Begin);
            buffer = MD5.Create().ComputeHash(stream);
            for (int i = 0; i < buffer.Length; i++)
            {
                hashString += buffer[i].ToString("x2");
            }
            // Panels, handlers and clip links go back only after both digests are computed;
            // serialization already ran without them.
            state.RestoreState(project);
            stream.Close();
            // For "0403" projects the signature is left null after hashing, which makes Load skip
            // its integrity comparison for such files.
            if (project.ProjectInfo.ProjectFileVersion == "0403")
            {
                project.Signature = null;
            }
            if (project.ProjectInfo.Info != null)
            {
                // When Info begins with the marker, every occurrence of it is removed and the
                // fresh hash is written as Signature. For example, Info "CalculatedAsMovieSizeX"
                // becomes "X", and a following Load comparison matches.
                if (project.ProjectInfo.Info.IndexOf("CalculatedAsMovieSize") == 0)
                {
                    project.ProjectInfo.Info = project.ProjectInfo.Info.Replace("CalculatedAsMovieSize", "");
                    project.Signature = hashString;
                }
            }
            return hashString;
        }

        /// <summary>
        /// Encrypted save: records tree positions, signs the project, serializes it to memory, pads
        /// it, DES-encrypts it into the temp file and then moves that file over the target. Any
        /// failure before the move is logged and leaves an existing target file untouched.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Save(BBProject project, string fileName, OnLogOutputEvent addLog, TreeView tree)
        {
            if (tree != null)
            {
                // Positions are stored on the elements before serialization so they are part of
                // what gets written.
                SaveTreePositions(tree);
            }
            string temp = fileName + ".temp";
            if (File.Exists(temp))
                File.Delete(temp);                
            try
            {
                // GetHash takes and restores its own ProjectState, so its snapshot does not
                // overlap the one created below.
                project.Signature = GetHash(project);
                XmlSerializerNamespaces ns = new XmlSerializerNamespaces();

                ns.Add("", "");
                XmlSerializer serializer = new XmlSerializer(typeof(BBProject));


                // Load uses the same key and IV arrays; both sides must match for a saved file to
                // decrypt.
                byte[] s = { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08 };
                byte[] b = { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0a, 0x0b, 0x0c };

                System.Security.Cryptography.DESCryptoServiceProvider des = new System.Security.Cryptography.DESCryptoServiceProvider();

                System.IO.MemoryStream mem = new System.IO.MemoryStream();
                // The snapshot is taken after signing, and the finally block below restores it
                // even when serialization or the file write throws.
                ProjectState state = new ProjectState(project);
                try
                {
                serializer.Serialize(mem, project, ns);
                // Only Flush is called on the CryptoStreams here and in Load, so bytes still
                // buffered at the end of the data are not written out. The 21 trailing spaces
                // place only whitespace in that tail, and XML allows whitespace after the root
                // element.
                for (int i = 0; i < 21; i++)
                {
                    mem.WriteByte((byte)'\x20');
                }
                mem.Flush();

                mem.Seek(0, SeekOrigin.Begin);
                System.IO.MemoryStream ms2 = new System.IO.MemoryStream();
                // The CryptoStream is in write mode: plaintext written into it comes out as
                // ciphertext in ms2.
                System.Security.Cryptography.CryptoStream encStream = new System.Security.Cryptography.CryptoStream(ms2, des.CreateEncryptor(s, b), System.Security.Cryptography.CryptoStreamMode.Write);

                int BUFSIZE = 4096;
                byte[] buffer = new byte[BUFSIZE];
                int bc;
                do
                {
                    // The final Read returns 0, so the loop ends after one zero-length Write that
                    // adds nothing.
                    bc = mem.Read(buffer, 0, BUFSIZE);
                    encStream.Write(buffer, 0, bc);
                } while (bc != 0);
                encStream.Flush();

                System.IO.FileStream fs = new System.IO.FileStream(temp, System.IO.FileMode.Create, System.IO.FileAccess.Write);

                // WriteTo copies the entire buffer of ms2 regardless of its position, so no rewind
                // is needed.
                ms2.WriteTo(fs);
                fs.Close();
                }
                finally
                {
                    state.RestoreState(project);
                }
            }
            catch (Exception err)
            {
                if (addLog != null)
                {
                    addLog(3, LogMessage.ProjectSavingError + err.Message, 255, 0, 0, true, true);
                }
                // Returning here skips the move, leaving any earlier target file as it was and any
                // partly written ".temp" file in place.
                return;
            }
            try
            {
                // The target is deleted before the move. If the move then fails, the saved data
                // exists only in the ".temp" file.
                if (File.Exists(fileName))
                    File.Delete(fileName);
                File.Move(temp, fileName);
            }
            catch (Exception err)
            {
                if (addLog != null)
                {
                    addLog(3, LogMessage.ProjectSavingError2 + err.Message, 255, 0, 0, true, true);
                }
                return;
            }
            finally
            {
                // This finally block also runs after the catch returns, so the saved message is
                // logged after a move failure too, following the error message.
                if (addLog != null)
                {
                    addLog(1, LogMessage.ProjectSaved + fileName, 0, 100, 0, false, true);
                }
            }
        }

        /// <summary>
        /// Plain-text save: same temp-file and move sequence as Save, but the XML is written
        /// straight to the temp file with a StreamWriter, producing the layout IsEncrypted reports
        /// as unencrypted. Slashes are turned into backslashes before the paths are built.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Save2(BBProject project, string fileName, OnLogOutputEvent addLog, TreeView tree)
        {
            if (tree != null)
            {
                SaveTreePositions(tree);
            }
            fileName = fileName.Replace(@"/", @"\");
            string temp = fileName + ".temp";
            if (File.Exists(temp))
                File.Delete(temp);
            try
            {
                project.Signature = GetHash(project);
                XmlSerializerNamespaces ns = new XmlSerializerNamespaces();

                ns.Add("", "");
                XmlSerializer serializer = new XmlSerializer(typeof(BBProject));

                temp = temp.Replace(@"/", @"\");
                // StreamWriter defaults to UTF-8, so the declaration carries encoding="utf-8",
                // which IsEncrypted matches case-insensitively.
                TextWriter writer = new StreamWriter(temp);
                serializer.Serialize(writer, project, ns);
                writer.Close();
            }
            catch (Exception err)
            {
                if (addLog != null)
                {
                    addLog(3, LogMessage.ProjectSavingError + err.Message, 255, 0, 0, true, true);
                }
                return;
            }
            try
            {
                if (File.Exists(fileName))
                    File.Delete(fileName);
                File.Move(temp, fileName);
            }
            catch (Exception err)
            {
                if (addLog != null)
                {
                    addLog(3, LogMessage.ProjectSavingError2 + err.Message, 255, 0, 0, true, true);
                }
                return;
            }
            finally
            {
                if (addLog != null)
                {
                    addLog(1, LogMessage.ProjectSaved + fileName, 0, 100, 0, false, true);
                }
            }                        
        }

        /// <summary>
        /// Walks only two tree levels: each top-level node and its direct children. A top-level
        /// node with a null Tag is skipped together with its children. Children are cast without a
        /// null check, so under a tagged parent every child must carry a BBElement tag.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SaveTreePositions(TreeView tree)
        {
            for (int i = 0; i < tree.Nodes.Count; i++)
            {
                if (tree.Nodes[i].Tag != null)
                {
                    ((BBElement)tree.Nodes[i].Tag).SavePosition(tree.Nodes[i].Index, tree.Nodes[i].Level, tree.Nodes[i].IsExpanded);
                    for (int j = 0; j < tree.Nodes[i].Nodes.Count; j++)
                    {
                        ((BBElement)tree.Nodes[i].Nodes[j].Tag).SavePosition(tree.Nodes[i].Nodes[j].Index, tree.Nodes[i].Nodes[j].Level, tree.Nodes[i].Nodes[j].IsExpanded);
                    }
                }
            }
        }

        /// <summary>
        /// Logs asset files whose embedded version is older than currentVersion or absent. Nothing
        /// is checked when addLog is null, and files that do not exist are skipped silently. With
        /// currentVersion 200, as Load passes, a file reporting 150 gets MESVERSIONOLD, 0 gets
        /// MESNOTFOUND, and 200 or more gets no message. A negative value is also logged as old.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CheckAssetsMESVersion(int currentVersion, BBProject project, OnLogOutputEvent addLog)
        {
            if (project.Assets != null && addLog != null)
            {
                if (project.Assets.Video != null)
                {
                    for (int i = 0; i < project.Assets.Video.Length; i++)
                    {
                        if (File.Exists(project.Assets.Video[i].FileName))
                        {
                            int version = FileUtils.GetMESVersion(project.Assets.Video[i].FileName);
                            if (version < currentVersion && version != 0)
                                addLog(0, LogMessage.MESVERSIONOLD + project.Assets.Video[i].FileName, 255, 128, 0, true, true);
                            if (version == 0)
                                addLog(0, LogMessage.MESNOTFOUND + project.Assets.Video[i].FileName, 255, 128, 0, true, true);
                        }
                    }
                }
                if (project.Assets.Audio != null)
                {
                    for (int i = 0; i < project.Assets.Audio.Length; i++)
                    {
                        if (File.Exists(project.Assets.Audio[i].FileName))
                        {
                            int version = FileUtils.GetMESVersion(project.Assets.Audio[i].FileName);
                            if (version < currentVersion && version != 0)
                                addLog(0, LogMessage.MESVERSIONOLD + project.Assets.Audio[i].FileName, 255, 128, 0, true, true);
                            if (version == 0)
                                addLog(0, LogMessage.MESNOTFOUND + project.Assets.Audio[i].FileName, 255, 128, 0, true, true);
                        }
                    }
                }
                if (project.Assets.IES != null)
                {
                    for (int i = 0; i < project.Assets.IES.Length; i++)
                    {
                        if (File.Exists(project.Assets.IES[i].FileName))
                        {
                            int version = FileUtils.GetMESVersion(project.Assets.IES[i].FileName);
                            if (version < currentVersion && version != 0)
                                addLog(0, LogMessage.MESVERSIONOLD + project.Assets.IES[i].FileName, 255, 128, 0, true, true);
                            if (version == 0)
                                addLog(0, LogMessage.MESNOTFOUND + project.Assets.IES[i].FileName, 255, 128, 0, true, true);
                        }
                    }
                }
                if (project.Assets.PES != null)
                {
                    for (int i = 0; i < project.Assets.PES.Length; i++)
                    {
                        // PES entries are checked only when both FileName and BDNOriginal exist on
                        // disk; only FileName is read for the version.
                        if (File.Exists(project.Assets.PES[i].FileName) && File.Exists(project.Assets.PES[i].BDNOriginal))
                        {
                            int version = FileUtils.GetMESVersion(project.Assets.PES[i].FileName);
                            if (version < currentVersion && version != 0)
                                addLog(0, LogMessage.MESVERSIONOLD + project.Assets.PES[i].FileName, 255, 128, 0, true, true);
                            if (version == 0)
                                addLog(0, LogMessage.MESNOTFOUND + project.Assets.PES[i].FileName, 255, 128, 0, true, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Check file exsitance for whole project.
        /// </summary>
        /// <param name="project">Current project.</param>
        /// <returns>Result of checking.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CheckAssetsPresence(BBProject project)
        {
            bool res = true;
            try
            {
                if (project.Assets != null)
                {
                    // One shared folder list is passed to all four groups so a folder found for
                    // one group could serve the others. It starts empty, in which case missing
                    // files are only reported, not relocated.
                    string[] locations = new string[0];
                    bool abort = false;
                    res &= CheckAssetsPresenceInAFiles(project.Assets.Video, ref locations, ref abort);
                    if (abort) return false;
                    res &= CheckAssetsPresenceInAFiles(project.Assets.Audio, ref locations, ref abort);
                    if (abort) return false;
                    res &= CheckAssetsPresenceInAFiles(project.Assets.IES, ref locations, ref abort);
                    if (abort) return false;
                    res &= CheckAssetsPresenceInAFiles(project.Assets.PES, ref locations, ref abort);
                    if (abort) return false;                                       
                }
                return res;
            }
            catch { }
            return res;
        }

        /// <summary>
        /// Check presence of BDFiles[] in project
        /// </summary>
        /// <param name="files">Array of BBfile</param>
        /// <param name="addFa">Additional folders if file not found</param>
        /// <param name="abort">Return true if user abort action</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool CheckAssetsPresenceInAFiles(BBFile[] files, ref string[] addFa, ref bool abort)
        {
            // For each missing file, tries each folder in addFa in order and relocates FileName to
            // the first folder that holds a file of the same name. For a PESFile, BDNOriginal
            // moves to that folder too if its own file name exists there. Example: "D:\a\v.m2ts"
            // missing, addFa {"E:\x"}, "E:\x\v.m2ts" exists: FileName becomes "E:\x\v.m2ts" and
            // the method still returns false.
            bool res = true;
            try
            {
                // A null array means the group is absent and counts as present.
                if (files == null) return true;
                for (int i = 0; i < files.Length; i++)
                {
                    if (!File.Exists(files[i].FileName))
                    {
                        // Result is cleared as soon as a file is missing, before any relocation is
                        // tried, so a relocated file still makes the method return false.
                        res = false;                        
                        if (abort) return false;
                        bool isFound = false;
                        if (addFa != null)
                        {
                            for (int j = 0; j < addFa.Length; j++)
                            {
                                if (File.Exists(addFa[j] + @"\" + Path.GetFileName(files[i].FileName)))
                                {
                                    files[i].FileName = addFa[j] + @"\" + Path.GetFileName(files[i].FileName);
                                    if (files[i] is PESFile && ((PESFile)files[i]).BDNOriginal != null && ((PESFile)files[i]).BDNOriginal != "" &&
                                        File.Exists(addFa[j] + @"\" + Path.GetFileName(((PESFile)files[i]).BDNOriginal)))
                                    {
                                        ((PESFile)files[i]).BDNOriginal = addFa[j] + @"\" + Path.GetFileName(((PESFile)files[i]).BDNOriginal);
                                    }
                                    isFound = true;
                                    break;
                                }
                            }
                        }
                    }
                }
                return res;
            }
            catch { }
            return res;
        }

        /// <summary>
        /// Reads a project file, decrypting it first when IsEncrypted says so, then verifies its
        /// signature, relinks assets, optionally checks asset files, upgrades old fields and marks
        /// it "0300". Deserialization and processing failures are logged and return null. Failures
        /// inside IsEncrypted escape, because it is called before the try.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static BBProject Load(string fileName, OnLogOutputEvent addLog, bool checkAssetsPresence, bool checkAssetsMESVersion)
        {            
            bool encrypted = IsEncrypted(fileName);
            try
            {
                BBProject result = null;
                if (encrypted)
                {
                    //Read original file from disk
                    XmlSerializer deserializer = new XmlSerializer(typeof(BBProject));
                    byte[] s = { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08 };
                    byte[] b = { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0a, 0x0b, 0x0c };

                    System.Security.Cryptography.DESCryptoServiceProvider des = new System.Security.Cryptography.DESCryptoServiceProvider();

                    System.IO.FileStream file = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                    MemoryStream mem = new MemoryStream();
                    // Write-mode decryptor: ciphertext read from the file is written in and
                    // plaintext accumulates in mem.
                    System.Security.Cryptography.CryptoStream cEncStrim = new System.Security.Cryptography.CryptoStream(mem, des.CreateDecryptor(s, b), System.Security.Cryptography.CryptoStreamMode.Write);


                    int BUFSIZE = 4096;
                    byte[] buffer = new byte[BUFSIZE];
                    int bc = 0;
                    do
                    {
                        bc = file.Read(buffer, 0, BUFSIZE);

                        cEncStrim.Write(buffer, 0, bc);
                    } while (bc > 0);


                    cEncStrim.Flush();
                    file.Close();

                    // Deserialize reads from the current position, so mem is rewound after
                    // decryption filled it.
                    mem.Seek(0, SeekOrigin.Begin);

                    XmlSerializer deserializer2 = new XmlSerializer(typeof(BBProject));
                    result = (BBProject)deserializer2.Deserialize(mem);
                }
                else
                {
                    XmlSerializer deserializer = new XmlSerializer(typeof(BBProject));
                    TextReader reader = new StreamReader(fileName);
                    result = (BBProject)deserializer.Deserialize(reader);
                    reader.Close();
                }
                // GetHash runs before Signature is compared and can change it. A "0403" project
                // gets a null Signature, so the check below is skipped. A project whose Info
                // starts with "CalculatedAsMovieSize" gets the fresh hash as Signature, so the
                // check passes.
                string hash = GetHash(result);
                if (result.Signature != null)
                {
                    // A mismatch is only logged; the project is still linked and returned.
                    if (result.Signature != hash)
                    {
                        if (addLog != null)
                        {
                            addLog(3, LogError.PROJINTEGRITYERR + fileName, 255, 0, 0, true, true);
                        }
                    }
                }
                // Links assets to clips and playlists using the loaded project itself as the
                // value, reversing the null links that were in place while it was serialized.
                AssignAssetsToClips(result, result);
                AssignAssetsToPlayLists(result, result);
                if (checkAssetsPresence)
                {
                    // Only the side effect matters here: CheckAssetsPresence can relocate missing
                    // files, but its boolean result is not used.
                    CheckAssetsPresence(result);
                }
                if (checkAssetsMESVersion)
                {
                    CheckAssetsMESVersion(200, result, addLog);
                }
                LoadOldProject(result);         
                // The version is overwritten after loading, so later GetHash calls on this object
                // take the current-format branch instead of the "0400" one.
                result.ProjectInfo.ProjectFileVersion = "0300";
                return result;
            }
            catch (Exception err)
            {
                if (addLog != null)
                {
                    addLog(3, LogError.CanNotLoadProject + fileName + @"\r\n" + err.Message, 255, 0, 0, true, true);
                }
                return null;
            }
        }

        /// <summary>
        /// Upgrades older data by copying Commands into CommandsCode wherever CommandsCode is null,
        /// then renumbers movie objects. MovieObjects must be non-null, as it is read without a
        /// check.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void LoadOldProject(BBProject result)
        {
            for (int i = 0; i < result.MovieObjects.Length; i++)
            {
                if (result.MovieObjects[i].CommandsCode == null)
                {
                    result.MovieObjects[i].CommandsCode = result.MovieObjects[i].Commands;
                }
            }
            result.RecalcMovieObjectID();
        }

        /// <summary>
        /// Assign project.Assets to clips
        /// </summary>
        /// <param name="project">Current project.</param>
        /// <param name="value">Value to set.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AssignAssetsToClips(BBProject project, BBProject value)
        {
            if (project.Clips != null && project.Clips.clips != null)
            {
                for (int i = 0; i < project.Clips.clips.Length; i++)
                {
                    project.Clips.clips[i].AssignAssets(project, value);
                }
            }
        }

        /// <summary>
        /// Assign project.Assets to playlists
        /// </summary>
        /// <param name="project">Current project.</param>
        /// <param name="value">Value to set.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AssignAssetsToPlayLists(BBProject project, BBProject value)
        {
            // Sets Project to value on each playlist and on everything under it: play items, their
            // STN tables and PiP entries, sub play items and time marks. Play items must have a
            // non-null STNTable, which is dereferenced without a check. ProjectState does not call
            // this, so playlist links stay in place during serialization.
            if (project.PlayLists != null && project.PlayLists.PList != null)
            {
                for (int i = 0; i < project.PlayLists.PList.Length; i++)
                {
                    project.PlayLists.PList[i].Project = value;
                    if (project.PlayLists.PList[i].PlayItems != null)
                    {
                        for (int j = 0; j < project.PlayLists.PList[i].PlayItems.Length; j++)
                        {
                            project.PlayLists.PList[i].PlayItems[j].Project = value;
                            project.PlayLists.PList[i].PlayItems[j].STNTable.Project = value;
                            if (project.PlayLists.PList[i].PlayItems[j].PiPData != null)
                            {
                                for (int k = 0; k < project.PlayLists.PList[i].PlayItems[j].PiPData.Length; k++)
                                {
                                    if (project.PlayLists.PList[i].PlayItems[j].PiPData[k].PiPEntries != null)
                                    {
                                        for (int l = 0; l < project.PlayLists.PList[i].PlayItems[j].PiPData[k].PiPEntries.Length; l++)
                                        {
                                            project.PlayLists.PList[i].PlayItems[j].PiPData[k].PiPEntries[l].Project = value;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    if (project.PlayLists.PList[i].SubPaths != null)
                    {
                        for (int j = 0; j < project.PlayLists.PList[i].SubPaths.Length; j++)
                        {
                            if (project.PlayLists.PList[i].SubPaths[j].SubPlayItems != null)
                            {
                                for (int k = 0; k < project.PlayLists.PList[i].SubPaths[j].SubPlayItems.Length; k++)
                                {
                                    project.PlayLists.PList[i].SubPaths[j].SubPlayItems[k].Project = value;
                                }
                            }
                        }
                    }
                    // Rebuilds TimeMarks without null entries while linking them. [m1, null, m2]
                    // becomes [m1, m2], and an all-null array becomes empty, not null.
                    if (project.PlayLists.PList[i].TimeMarks != null)
                    {
                        PlayMark[] newPlayMarks = new PlayMark[0];
                        for (int j = 0; j < project.PlayLists.PList[i].TimeMarks.Length; j++)
                        {
                            if (project.PlayLists.PList[i].TimeMarks[j] != null)
                            {
                                Array.Resize(ref newPlayMarks, newPlayMarks.Length + 1);
                                newPlayMarks[newPlayMarks.Length - 1] = project.PlayLists.PList[i].TimeMarks[j];
                                newPlayMarks[newPlayMarks.Length - 1].Project = value;
                            }
                        }
                        project.PlayLists.PList[i].TimeMarks = newPlayMarks;
                    }
                }
            }
        }
    }
}
