/*
 * Holds one movie object of a disc-authoring project: its command script, its flags and its place
 * in the visual editor. References to titles, playlists and other movie objects are pulled from
 * the script, first by a text scan and, if that throws, by compiling the script and reading its
 * operands. AddConnections, Align, ToTree and ToBDCPSMovieObject all start from GetReferences and
 * resolve each number through the project. Align also lays out any referenced playlists that are
 * not yet aligned in a row beneath this element and returns the width that row used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using BDEditor.Utils;
using Muxer.ObjectEditorAttributes;
using BDEditor.Project.CPS;
using System.ComponentModel;
using BDEditor.Project.PlayLists;
using Muxer.BdcCompiler;

namespace BDEditor.Project
{
    [Serializable]
    [TypeConverter(typeof(PropertySorter))]
    public class MovieObject : VLElement
    {
        /// <summary>
        /// Raw command script text; every reference lookup parses this string again, so edits show
        /// up on the next call.
        /// </summary>
        public string Commands;
        public bool Changed;

        public string CommandsCode;
        public int CommandsCodeSelectionStart;
        public int CommandsCodeSelectionLength;

        string m_name;
        int m_BDID;
        bool m_resumeIntention;
        bool m_menuCall;
        bool m_titleSearch;

        /// <summary>
        /// Serialized as an XML attribute rather than an element; the constructor sets it to 1.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public int CPSUnit;

        #region Parameters
        [DisplayName("Name")]
        [Category("Properties")]
        [ReadOnly(false)]
        [PropertyOrder(3)]
        public string Name
        {
            get { return m_name; }
            // Besides storing the name, keeps the element's panel caption in step, but only once a
            // panel exists.
            set
            {
                m_name = value;
                if (GetPanel() != null)
                {
                    GetPanel().Text = m_name;
                    GetPanel().Refresh();
                }
            }
        }
        /// <summary>
        /// ShouldSerialize methods follow the component-model convention read by tools such as the
        /// property grid; returning false makes them treat the value as unchanged from its default.
        /// </summary>
        private bool ShouldSerializeName()
        {
            return false;
        }
        
        [ReadOnly(true)]
        [Category("Properties")]
        [DisplayName("MovieObject ID")]
        [PropertyOrder(5)]
        public int BDID
        {
            get { return m_BDID; }
            set { m_BDID = value; }
        }
        private bool ShouldSerializeBDID()
        {
            return false;
        }

        [DisplayName("ResumeIntention")]
        [Category("Flags")]
        [ReadOnly(false)]
        [PropertyOrder(10)]
        public MOResumeFlags ResumeIntention
        {
            // The flag is stored as a bool: true means Suspended and false means Discarded.
            get
            {
                if (m_resumeIntention)
                    return MOResumeFlags.Suspended;
                return MOResumeFlags.Discarded;
            }
            set
            {
                // Only Discarded clears the flag; any other enum value sets it.
                if (value == MOResumeFlags.Discarded)
                    m_resumeIntention = false;
                else m_resumeIntention = true;
            }
        }
        private bool ShouldSerializeResumeIntention()
        {
            return false;
        }
        
        [ReadOnly(false)]
        [Category("Flags")]
        [DisplayName("MenuCall")]
        [PropertyOrder(20)]
        public MOFlags MenuCall
        {
            // The stored bool has the opposite sense to the shown value: true means Disabled.
            get
            {
                if (m_menuCall)
                    return MOFlags.Disabled;
                return MOFlags.Enabled;
            }
            set
            {
                if (value == MOFlags.Disabled)
                    m_menuCall = true;
                else m_menuCall = false;
            }
        }
        private bool ShouldSerializeMenuCall()
        {
            return false;
        }

        [ReadOnly(false)]
        [Category("Flags")]
        [DisplayName("TitleSearch")]
        [PropertyOrder(30)]
        public MOFlags TitleSearch
        {
            get
            {
                // Uses the same inverted storage as MenuCall: true in m_titleSearch shows as
                // Disabled.
                if (m_titleSearch)
                    return MOFlags.Disabled;
                return MOFlags.Enabled;
            }
            set
            {
                if (value == MOFlags.Disabled)
                    m_titleSearch = true;
                else m_titleSearch = false;
            }
        }
        private bool ShouldSerializeTitleSearch()
        {
            return false;
        }
        #endregion

        /// <summary>
        /// The new element starts with an empty name and script, CPS unit 1, and its element type
        /// marked as a movie object.
        /// </summary>
        public MovieObject()
        {
            m_name = "";
            CPSUnit = 1;
            Commands = "";
            Changed = false;
            Type = Project.Element.ElementType.MovieObject;
        }

        //functions
        private bool isDigit(char value)
        {
            // Accepts decimal digits plus 'x' and a through f, so hex literals such as 0x1f count
            // as one run; only lowercase letters match, which fits the lowercased text the scanner
            // passes in.
            if (value == '0')
                return true;
            if (value == '1')
                return true;
            if (value == '2')
                return true;
            if (value == '3')
                return true;
            if (value == '4')
                return true;
            if (value == '5')
                return true;
            if (value == '6')
                return true;
            if (value == '7')
                return true;
            if (value == '8')
                return true;
            if (value == '9')
                return true;

            if (value == 'x')
                return true;
            if (value == 'a')
                return true;
            if (value == 'b')
                return true;
            if (value == 'c')
                return true;
            if (value == 'd')
                return true;
            if (value == 'e')
                return true;
            if (value == 'f')
                return true;
            return false;
        }

        private int getDigitLength(string value, int index)
        {
            // Returns the length of the number run that starts at index, from 1 to 7 characters.
            // It returns -1 if the first character is not a number character or if the run reaches
            // 8 characters. It reads up to seven characters ahead, and the scanner's space padding
            // supplies them.
            if (!isDigit(value[index]))
                return -1;
            if (!isDigit(value[index + 1]))
                return 1;
            if (!isDigit(value[index + 2]))
                return 2;
            if (!isDigit(value[index + 3]))
                return 3;
            if (!isDigit(value[index + 4]))
                return 4;
            if (!isDigit(value[index + 5]))
                return 5;
            if (!isDigit(value[index + 6]))
                return 6;
            if (!isDigit(value[index + 7]))
                return 7;

            return -1;
        }

        private int getInt(string value, int index)
        {
            // For example, "12 " gives length 2 and parses as decimal 12, while "0x1f " gives
            // length 4, is seen as hex from the 'x', and "1f" parses as 31.
            int length = getDigitLength(value, index);

            if (length == -1)
                return -1;

            string numbervalue = value.Substring(index, length);

            bool hexValue = false;

            // A run counts as hex only when it is longer than two characters and its second
            // character is 'x'. Runs such as "ab" fall through to int.Parse, which throws;
            // GetReferences catches that.
            if ((length > 2) && (numbervalue[1] == 'x'))
                hexValue = true;

            if (hexValue)
                return int.Parse(numbervalue.Remove(0, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
            return int.Parse(numbervalue);
        }
        /// <summary>
        /// Scans the script text for keyword forms and collects the distinct numbers after them. It
        /// writes straight into the caller's out arrays, so values found before an exception stay
        /// there.
        /// </summary>
        private void getReferences_internal(out int[] titles, out int[] playLists, out int[] mos)
        {
            titles = new int[0];
            playLists = new int[0];
            mos = new int[0];

            if (Commands == null)
                return;

            // Lowercasing makes the keyword match case-insensitive. The 20 trailing spaces give
            // the digit lookahead characters to read past the end of the script.
            string tvalue = Commands.ToLower() + "                    ";

            if (tvalue.Length > 10)
            {
                // The bound equals the unpadded script length, so a keyword can only start inside
                // the real text.
                for (int i = 0; i < tvalue.Length - 20; i++)
                {
                    // IndexOf with count equal to the keyword length only finds a match that
                    // starts exactly at i. Both title keywords are 11 characters long, so one
                    // offset serves both.
                    if (tvalue.IndexOf("jump title ", i, "jump title ".Length) == i || tvalue.IndexOf("play title ", i, "play title ".Length) == i)
                    {
                        // getInt gives -1 when no number follows, and -1 is then stored like any
                        // other reference.
                        int value = getInt(tvalue, i + "jump title ".Length);
                        if (!Utils.ArrayUtils.IsInList(value, titles))
                        {
                            Array.Resize<int>(ref titles, titles.Length + 1);
                            titles[titles.Length - 1] = value;
                        }
                    }

                    if (tvalue.IndexOf("jump playlist ", i, "jump playlist ".Length) == i)
                    {
                        int value = getInt(tvalue, i + "jump playlist ".Length);
                        if (!Utils.ArrayUtils.IsInList(value, playLists))
                        {
                            Array.Resize<int>(ref playLists, playLists.Length + 1);
                            playLists[playLists.Length - 1] = value;
                        }
                    }

                    if (tvalue.IndexOf("play playlist ", i, "play playlist ".Length) == i || tvalue.IndexOf("play playlist ", i, "play playlist ".Length) == i)
                    {
                        int value = getInt(tvalue, i + "play playlist ".Length);
                        if (!Utils.ArrayUtils.IsInList(value, playLists))
                        {
                            Array.Resize<int>(ref playLists, playLists.Length + 1);
                            playLists[playLists.Length - 1] = value;
                        }
                    }

                    // The number follows the space that ends whichever keyword matched.
                    if (tvalue.IndexOf("jump moviescriptstart ", i, "jump moviescriptstart ".Length) == i || tvalue.IndexOf("jump mo ", i, "jump mo ".Length) == i)
                    {
                        // For "jump mo 3" the search for a space starts at i+5 and finds the one
                        // at i+7, so the number is read from i+8.
                        int value = getInt(tvalue, tvalue.IndexOf(' ', i + "jump ".Length) + 1);
                        if (!Utils.ArrayUtils.IsInList(value, mos))
                        {
                            Array.Resize<int>(ref mos, mos.Length + 1);
                            mos[mos.Length - 1] = value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the export record for this object: each clip used by each referenced playlist is
        /// added with that clip's own CPS unit.
        /// </summary>
        public BDCPSMovieObject ToBDCPSMovieObject(BBProject project)
        {
            BDCPSMovieObject cpsmo = new BDCPSMovieObject(this.BDID, this.CPSUnit);

            // Any exception, such as a failed clip lookup, stops adding clips and is swallowed, so
            // the record may hold only some clips.
            try
            {
                int[] titles;
                int[] playlists;
                int[] mos;
                this.GetReferences(out titles, out playlists, out mos, project);

                for (int i = 0; i < playlists.Length; i++)
                {
                    PlayList temp = project.GetPlayList(playlists[i]);

                    if (temp != null)
                    {
                        int[] clips = temp.GetUsedClips();
                        for (int j = 0; j < clips.Length; j++)
                        {
                            cpsmo.AddClip(clips[j], project.Clips.GetClipByBDID(clips[j]).CPSUnit);
                        }
                    }
                }
            }
            catch { }

            // The object's CPS unit is set on the result again after the clip loop, whether or not
            // that loop finished.
            cpsmo.CPSUnit = this.CPSUnit;

            return cpsmo;
        }

        /// <summary>
        /// The outputs start empty. The text scan is tried first and its result is returned as soon
        /// as it finishes without throwing.
        /// </summary>
        public void GetReferences(out int[] titles, out int[] playLists, out int[] mos, BBProject project)
        {
            titles = new int[0];
            playLists = new int[0];
            mos = new int[0];

            try
            {
                getReferences_internal(out titles, out playLists, out mos);
                return;
            }
            catch { }

            // Reached only when the scan threw. Values it had already found stay in the outputs,
            // and the compiled pass appends only numbers not already listed.
            if (Commands != null && Commands != "")
            {
                List<Muxer.BdcCompiler.HDMVCompiler.CompileError> ce = new List<Muxer.BdcCompiler.HDMVCompiler.CompileError>();
                string warnings;
                uint[] instructions = Muxer.BdcCompiler.HDMVCompiler.Compile(Commands, Muxer.BdcCompiler.HDMVCompiler.CompilationType.MovieObject, out ce, out warnings, project.GetCompilerNames());

                // Instructions are read only when compilation reported no errors; with errors, the
                // outputs keep whatever the scan had already put in them.
                if (ce.Count == 0)
                {
                    // Each instruction spans three words. The first word is compared with fixed
                    // opcode values and the second is collected as the referenced number; any
                    // trailing words that do not fill a group are skipped.
                    for (int i = 0; i < instructions.Length / 3; i++)
                    {
                        if (instructions[3 * i + 0] == 0x21810000 | instructions[3 * i + 0] == 0x21830000)
                        {
                            int value = (int)instructions[3 * i + 1];
                            if (!Utils.ArrayUtils.IsInList(value, titles))
                            {
                                Array.Resize<int>(ref titles, titles.Length + 1);
                                titles[titles.Length - 1] = value;
                            }
                        }

                        if (instructions[3 * i + 0] == 0x22800000 | instructions[3 * i + 0] == 0x42C20000 | instructions[3 * i + 0] == 0x42C10000)
                        {
                            int value = (int)instructions[3 * i + 1];
                            if (!Utils.ArrayUtils.IsInList(value, playLists))
                            {
                                Array.Resize<int>(ref playLists, playLists.Length + 1);
                                playLists[playLists.Length - 1] = value;
                            }
                        }

                        if (instructions[3 * i + 0] == 0x21820000 | instructions[3 * i + 0] == 0x21800000)
                        {
                            int value = (int)instructions[3 * i + 1];
                            if (!Utils.ArrayUtils.IsInList(value, mos))
                            {
                                Array.Resize<int>(ref mos, mos.Length + 1);
                                mos[mos.Length - 1] = value;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws reference lines: red to titles, green to movie objects and blue to playlists. A
        /// reference whose target cannot be resolved gets no line.
        /// </summary>
        public void AddConnections(BBProject project)
        {
            int[] titles = null;
            int[] playLists = null;
            int[] mos = null;
            GetReferences(out titles, out playLists, out mos, project);

            for (int i = 0; i < titles.Length; i++)
            {
                // Titles and movie objects are resolved twice: first the numbered entry, then the
                // visual element that shares its ID.
                Index.IndexTitle title = project.GetTitle(titles[i]);
                if (title == null)
                    continue;

                VLElement vltitle = project.GetVLElement(title.ID);

                if (vltitle == null)
                    continue;

                this.AddConnection(vltitle.ID, Color.Red);
            }

            for (int i = 0; i < mos.Length; i++)
            {
                MovieObject mo = project.GetMovieObject(mos[i]);
                if (mo == null)
                    continue;

                VLElement vlmo = project.GetVLElement(mo.ID);

                if (vlmo == null)
                    continue;

                this.AddConnection(vlmo.ID, Color.Green);
            }

            for (int i = 0; i < playLists.Length; i++)
            {
                PlayList pl = project.GetPlayList(playLists[i]);
                if (pl == null)
                    continue;

                // Playlists are themselves visual elements, so the playlist's own ID is the
                // connection target.
                this.AddConnection(pl.ID, Color.Blue);
            }
        }

        /// <summary>
        /// Puts this element at the given position and size and rebuilds its connections from
        /// scratch. Each referenced playlist that is unaligned, or every one when forceAlign is
        /// set, is laid out one row below, side by side.
        /// </summary>
        public int Align(BBProject project, int startY, int startX, int width, int height, int distX, bool forceAlign)
        {
            // An ID of 0 means none has been assigned yet, so a fresh one is taken from the
            // project.
            if (this.ID == 0)
                this.ID = project.GetID();

            // Existing connections are cleared so that repeated alignment does not duplicate
            // lines.
            this.Connections = new VLConnection[0];
            int drawWidth = 0;
            this.Top = startY;
            this.Left = startX;
            this.Width = width;
            this.Height = height;

            if (this.GetPanel() != null)
            {
                this.GetPanel().Top = Top;
                this.GetPanel().Left = Left;
                this.GetPanel().Width = Width;
                this.GetPanel().Height = Height;
            }

            int[] titles = null;
            int[] playLists = null;
            int[] mos = null;

            this.GetReferences(out titles, out playLists, out mos, project);

            for (int i = 0; i < titles.Length; i++)
            {
                Index.IndexTitle title = project.GetTitle(titles[i]);

                if (title == null)
                    continue;

                VLElement vltitle = project.GetVLElement(title.ID);

                if (vltitle == null)
                    continue;

                AddConnection(vltitle.ID, Color.Red);
            }

            for (int i = 0; i < mos.Length; i++)
            {
                MovieObject mo = project.GetMovieObject(mos[i]);
                if (mo == null)
                    continue;

                VLElement vlmo = project.GetVLElement(mo.ID);

                if (vlmo == null)
                    continue;

                AddConnection(vlmo.ID, Color.Green);
            }

            for (int i = 0; i < playLists.Length; i++)
            {
                PlayList pl = project.GetPlayList(playLists[i]);
                if (pl == null)
                    continue;

                if (!pl.IsAligned() | forceAlign)
                {
                    // The next row starts startY plus height plus distX down. Each playlist is
                    // placed at startX plus the width used so far, and its returned width is added
                    // to the total.
                    drawWidth += pl.Align(project, startY + height + distX, startX + drawWidth, width, height, distX);
                }

                AddConnection(pl.ID, Color.Blue);
            }
            // The result is at least one slot wide. With width 100, distX 20 and two laid-out
            // playlists returning 120 each, it returns 240; with none it returns 120.
            drawWidth = Math.Max(drawWidth, width + distX);

            return drawWidth;
        }

        public TreeNode ToTree(TreeNode titleNode, BBProject project)
        {
            // A movie object with no name is shown by its index in the project, as in "MovieObject
            // 2".
            string strName = "MovieObject " + project.GetMovieObjectIndex(this).ToString();
            if (this.Name != "")
                strName = this.Name;

            TreeNode node = new TreeNode(strName);
                    node.ImageIndex = 2; node.SelectedImageIndex = 2;
                    node.Tag = this;
                    // A "Commands" child is added only for a non-empty script. It lists each
                    // resolvable referenced playlist, with its duration, and that playlist's play
                    // items beneath it.
                    if (this.Commands != null && this.Commands != "")
                    {
                        TreeNode commandsNode = new TreeNode("Commands");
                        if (project != null)
                            commandsNode.Tag = this;
                        commandsNode.ImageIndex = 3; commandsNode.SelectedImageIndex = 3;

                        int[] titles;
                        int[] playLists;
                        int[] mos;
                        this.GetReferences(out titles, out playLists, out mos, project);
                        for (int i = 0; i < playLists.Length; i++)
                        {
                            // project is used here even though the Tag above is set only when
                            // project is non-null, so this branch needs a project.
                            PlayList plI = project.GetPlayList(playLists[i]);
                            if (plI == null)
                                continue;

                            TreeNode ptmp = new TreeNode(plI.Name + Utils.Times.GetPlayListDuration(plI));
                            ptmp.ImageIndex = 4; ptmp.SelectedImageIndex = 4;
                            ptmp.Tag = plI;

                            commandsNode.Nodes.Add(ptmp);
                            if (plI.PlayItems != null)
                            {
                                for (int j = 0; j < plI.PlayItems.Length; j++)
                                {
                                    TreeNode tmp = new TreeNode(plI.PlayItems[j].Name);
                                    tmp.ImageIndex = 5; tmp.SelectedImageIndex = 5;
                                    tmp.Tag = plI.PlayItems[j];
                                    ptmp.Nodes.Add(tmp);
                                }
                            }
                        }

                        node.Nodes.Add(commandsNode);
                    }
                    // The new node is attached under the given title node and also returned to the
                    // caller.
                    titleNode.Nodes.Add(node);
                    return node;
        }
    }
}
