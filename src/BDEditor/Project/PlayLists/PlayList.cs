/*
 * Models one playlist in a Blu-ray authoring project and keeps three arrays for it: main-path
 * PlayItems, SubPaths with their SubPlayItems, and time marks. It also renders the playlist into a
 * WinForms tree and into a positioned panel on a diagram. Editing helpers append, insert and
 * delete elements. After each edit they keep the position-based numbers (PlayItemID, SubPathID,
 * MarkID) equal to array indexes, either by assigning them directly or through the Recalc methods
 * that callers invoke. Query methods answer clip usage, duration, sub-path kinds and mark
 * collisions, and several of them need the XML-ignored Project reference to be attached before
 * they run. Clone and Clone2 build copies of the whole tree into this type or into the PlayList2
 * type.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Linq;
using System.Runtime.CompilerServices;
using Muxer.ObjectEditorAttributes;
using BDEditor.Constants;
using BDEditor.Project.Element;
using BDEditor.Project;
using BDEditor.Utils;
using BDEditor.Project.UOP;
using BDEditor.Project.Clips;
using BDEditor.Events;
using System.Xml.Serialization;
using BDEditor.Project040;

namespace BDEditor.Project.PlayLists
{
    /// <summary>
    /// Every element carries two identities: the long ID inherited from the base class, which the
    /// editor uses to find elements, and a small per-array number (PlayItemID, SubPathID, MarkID).
    /// AddPlayItem, AddSubPath and AddTimeMark set the array number to the element's index at
    /// append time. DeletePlayItem, DeleteSubPath and the Recalc methods restore index equality
    /// after removals or insertions.
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    [Serializable()]
    public class PlayList : VLElement
    {
        /// <summary>
        /// Excluded from XML, so after loading it stays null until a caller assigns it. While it is
        /// null, the PlayListID setter skips its duplicate check, and the clip lookups in the
        /// HasSecondary family throw inside their try blocks, which makes them report false.
        /// </summary>
        [XmlIgnore()]
        public BBProject Project = null;

        /// <summary>
        /// Display name; the Name setter also pushes it to the panel caption.
        /// </summary>
        private string m_name;
        private int m_playListID = 0;
        /// <summary>
        /// Starts at the enum member whose value is zero.
        /// </summary>
        private PLPlaybackType m_playBackType = 0;
        private int m_playBackCount = 0;
        private UserOperations m_userOperations;
        private bool m_randomAccess;
        private bool m_audioMix;
        private bool m_losslessMayBypassMixed;
        /// <summary>
        /// Main-path items in playback order; PlayItemID of each entry is expected to equal its
        /// index.
        /// </summary>
        private PlayItem[] m_playItems;
        /// <summary>
        /// Sub-paths; each SubPathID is expected to equal its index, and the STN tables of the
        /// PlayItems refer to sub-paths by that number.
        /// </summary>
        private SubPath[] m_subPaths;
        /// <summary>
        /// Time marks, expected by CheckTimeMarks to be sorted by RefToPI and then by TimePTS
        /// within one PlayItem.
        /// </summary>
        private PlayMark[] m_timeMarks;

        [DisplayName("Name")]
        [PropertyOrder(10)]
        [Category("Properties")]
        [ReadOnly(false)]
        public string Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_name;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Besides storing the name, the setter updates the attached panel, if any, so the
                // visual element shows the new caption right away; Refresh forces an immediate
                // repaint.
                this.m_name = value;
                if (this.GetPanel() != null)
                {
                    this.GetPanel().Text = this.m_name;
                    this.GetPanel().Refresh();
                }
            }
        }

        /// <summary>
        /// Follows the ShouldSerialize{Property} pattern that component-model tooling such as the
        /// PropertyGrid looks up. Returning false reports the value as never differing from its
        /// default, so the grid does not show it as modified. The other ShouldSerialize methods
        /// below work the same way for their properties.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ShouldSerializeName()
        {
            return false;
        }

        [DisplayName("PlayList ID")]
        [PropertyOrder(15)]
        [Category("Properties")]
        [ReadOnly(false)]
        public int PlayListID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_playListID;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The uniqueness check runs only when a project with at least one playlist is
                // attached; otherwise any value is accepted.
                if (this.Project != null && this.Project.PlayLists != null && this.Project.PlayLists.PList != null && this.Project.PlayLists.PList.Length != 0)
                {
                    for (int i = 0; i < this.Project.PlayLists.PList.Length; i = i + 1)
                    {
                        // Skipping lists whose ID equals the current m_playListID excludes this
                        // list itself, so reassigning the current value passes. Example: lists
                        // hold 1, 2 and 3 and this list is 2; setting 3 hits the third list and is
                        // rejected, while setting 2 or 4 is stored.
                        if (this.Project.PlayLists.PList[i].PlayListID != this.m_playListID && this.Project.PlayLists.PList[i].PlayListID == value)
                        {
                            // A rejected value produces only a warning dialog and an early return:
                            // the old ID stays in place and no exception reaches the caller.
                            MessageBox.Show(MessageBoxText.PLBDIDUsed, StringDecrypt.GetString("BD0D014F"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            return;
                        }
                    }
                }
                this.m_playListID = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ShouldSerializePlayListID()
        {
            return false;
        }

        [DisplayName("Playback Type")]
        [TypeConverter(typeof(EnumTypeConverter))]
        [PropertyOrder(20)]
        [Category("Properties")]
        [Description("This field indicates the type of playback for PlayItems in the PlayList. If the PlayList is a Progressive PlayList, this field shall be set to \"Sequential\".")]
        [ReadOnly(false)]
        public PLPlaybackType PlayBackType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_playBackType;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.m_playBackType = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ShouldSerializePlayBackType()
        {
            return false;
        }

        [DisplayName("Playback Count")]
        [PropertyOrder(23)]
        [Category("Properties")]
        [Description("If the PlayList Playback Type is set to \"Random\" or \"Shuffle\", this field indicates the number of PlayItems to be played in the current Random or Shuffle playback session. This value shall be greater than or equal to 1.")]
        [ReadOnly(false)]
        public int PlayBackCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_playBackCount;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.m_playBackCount = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ShouldSerializePlayBackCount()
        {
            return false;
        }

        /// <summary>
        /// Marked read-only for the grid but still settable from code. Clone and Clone2 call
        /// UserOperations.Clone(), so the value must not be null when a playlist is cloned.
        /// </summary>
        [DisplayName("User Operations")]
        [PropertyOrder(80)]
        [Category("Properties")]
        [Description("This structure determines permissions of User Operation for the duration of the corresponding PlayList.")]
        [ReadOnly(true)]
        public UserOperations UserOperations
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_userOperations;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.m_userOperations = value;
            }
        }

        [DisplayName("Random Access Flag")]
        [PropertyOrder(30)]
        [Category("Properties")]
        [Description("  If Random Access Flag is set to \"True\", it indicates that the BD Player restricts user operation(s) that direct to jump to the PlayList with the flag from outside of the PlayList and direct to start playback from any position of the PlayList. \"Resume\" user operation is not affected by the PlayList Random Access Flag. Even if the BD Player received such the operations the BD Player shall start playback from beginning of the PlayList.\n  If this flag is set to \"False\", the BD Player may start playback from any position of the PlayList with the flag.")]
        [ReadOnly(false)]
        public bool RandomAccess
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_randomAccess;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.m_randomAccess = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ShouldSerializeRandomAccess()
        {
            return false;
        }

        [DisplayName("Audio Mix Flag")]
        [PropertyOrder(40)]
        [Category("Properties")]
        [Description("  This flag indicates the condition of PlayList whether Secondary audio mixing and/or Interactive audio mixing are applied to the PlayList.\n  If Audio Mix Flag is set to \"False\", it indicates that neither Secondary audio mixing nor Interactive audio mixing is applied to the PlayList.\n  If Audio Mix Flag is set to \"True\", it indicates that Secondary audio mixing and/or Interactive audio mixing may or may not be applied to the PlayList.")]
        [ReadOnly(false)]
        public bool AudioMix
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_audioMix;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.m_audioMix = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ShouldSerializeAudioMix()
        {
            return false;
        }

        [DisplayName("Lossless May Bypass Mixed Flag")]
        [PropertyOrder(50)]
        [Category("Properties")]
        [Description("This flag indicates if Content Provider prefers output of lossless audio takes precedence in a case a lossless audio track is selected as Primary audio.")]
        [ReadOnly(false)]
        public bool LosslessMayBypassMixed
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_losslessMayBypassMixed;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.m_losslessMayBypassMixed = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ShouldSerializeLosslessMayBypassMixed()
        {
            return false;
        }

        /// <summary>
        /// Read-only in the grid, which shows the array through ArrayTypeConverter; the editing
        /// methods below replace or resize the backing field directly rather than going through
        /// this setter.
        /// </summary>
        [DisplayName("PlayItems")]
        [TypeConverter(typeof(ArrayTypeConverter))]
        [PropertyOrder(100)]
        [Category("Properties")]
        [Description(" The PlayItem specifies a time based playing interval from the StartTime until the EndTime. The playing interval refers to a single Clip when the PlayItem does not have a multi-angle structure. The playing interval refers to more that one Clip when the PlayItem has a multi-angle structure.\n When a PlayList is composed of two or more PlayItems and Playback Type field in the PlayList is set to \"Sequential playback\", the playing intervals of these PlayItems shell be placed in line without a time gap or overlap.")]
        [ReadOnly(true)]
        public PlayItem[] PlayItems
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_playItems;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.m_playItems = value;
            }
        }

        [DisplayName("SubPaths")]
        [TypeConverter(typeof(ArrayTypeConverter))]
        [PropertyOrder(110)]
        [Category("Properties")]
        [Description("A SubPath provides an auxiliary presentation associated with the main path. One or more sub paths may be attached to the main path.")]
        [ReadOnly(true)]
        public SubPath[] SubPaths
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_subPaths;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.m_subPaths = value;
            }
        }

        [PropertyOrder(120)]
        [DisplayName("Time Marks")]
        [TypeConverter(typeof(ArrayTypeConverter))]
        [Category("Properties")]
        [Description("")]
        [ReadOnly(true)]
        public PlayMark[] TimeMarks
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_timeMarks;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.m_timeMarks = value;
            }
        }

        /// <summary>
        /// Starts with non-null empty arrays and a fresh UserOperations, so a new playlist can be
        /// appended to, cloned and drawn right away. The setters still allow null, which is why the
        /// methods below keep their null checks.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayList()
        {
            this.Type = ElementType.PlayList;
            this.UserOperations = new UserOperations();
            this.PlayItems = new PlayItem[0];
            this.SubPaths = new SubPath[0];
            this.TimeMarks = new PlayMark[0];
        }

        /// <summary>
        /// Collects the PlayItemID of every main-path item whose ClipID parses to clipBDID, in
        /// array order. The result is empty when there are no items or no matches. Angle clips are
        /// not examined here, unlike in CheckIsClipUsed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int[] GetPlayItems(int clipBDID)
        {
            int[] res = new int[0];

            if (this.PlayItems == null)
            {
                return res;
            }

            for (int i = 0; i < this.PlayItems.Length; i = i + 1)
            {
                // ClipID is kept as a string; int.Parse throws FormatException for a non-numeric
                // value, and nothing here catches it.
                if (int.Parse(this.PlayItems[i].ClipID) == clipBDID)
                {
                    // The result grows by one slot per match, so its length always equals the
                    // match count.
                    Array.Resize(ref res, res.Length + 1);
                    res[res.Length - 1] = this.PlayItems[i].PlayItemID;
                }
            }

            return res;
        }

        /// <summary>
        /// Returns an empty string instead of the type name, so any control that falls back on
        /// ToString shows nothing for a playlist.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            return "";
        }

        /// <summary>
        /// Scans for the largest PlayItemID. It returns -1 for a null or empty array, so max + 1
        /// gives 0 as the first free number. Example: IDs 0, 1 and 2 give 2.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetMaxPlayItemBDID()
        {
            if (this.m_playItems == null)
            {
                return -1;
            }

            int res = -1;
            for (int i = 0; i < this.m_playItems.Length; i = i + 1)
            {
                if (this.m_playItems[i].PlayItemID > res)
                {
                    res = this.m_playItems[i].PlayItemID;
                }
            }

            return res;
        }

        /// <summary>
        /// Same scan over SubPathID, with -1 when there are no sub-paths.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetMaxSubPathBDID()
        {
            if (this.m_subPaths == null)
            {
                return -1;
            }

            int res = -1;
            for (int i = 0; i < this.m_subPaths.Length; i = i + 1)
            {
                if (this.m_subPaths[i].SubPathID > res)
                {
                    res = this.m_subPaths[i].SubPathID;
                }
            }

            return res;
        }

        /// <summary>
        /// Same scan over MarkID, with -1 when there are no time marks.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetMaxTimeMarkBDID()
        {
            if (this.m_timeMarks == null)
            {
                return -1;
            }

            int res = -1;
            for (int i = 0; i < this.m_timeMarks.Length; i = i + 1)
            {
                if (this.m_timeMarks[i].MarkID > res)
                {
                    res = this.m_timeMarks[i].MarkID;
                }
            }

            return res;
        }

        /// <summary>
        /// Adds OUTTime − INTime of every PlayItem, in the same time units as those fields.
        /// Example: items (1000, 5000) and (200, 3200) give 4000 + 3000 = 7000. Gaps between items
        /// play no part, and an empty or null list gives 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public long GetDuration()
        {
            if (this.PlayItems == null)
            {
                return 0L;
            }

            if (this.PlayItems.Length == 0)
            {
                return 0L;
            }

            long res = 0L;
            for (int i = 0; i < this.PlayItems.Length; i = i + 1)
            {
                res += this.PlayItems[i].OUTTime - this.PlayItems[i].INTime;
            }

            return res;
        }

        /// <summary>
        /// True as soon as any sub-path has the MVC dependent stereo video type. Unlike the
        /// HasSecondary methods, it needs neither Project nor SubPlayItems.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool HasStereoMVC()
        {
            if (this.SubPaths == null)
            {
                return false;
            }

            if (this.SubPaths.Length == 0)
            {
                return false;
            }

            // Any exception raised while reading the sub-paths, for example from a null array
            // entry, ends the search with false rather than propagating.
            try
            {
                for (int i = 0; i < this.SubPaths.Length; i = i + 1)
                {
                    if (this.SubPaths[i].SubPathType == SubPathType.MVC_Depended_Stereo_Video)
                    {
                        return true;
                    }
                }

                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Same scan as HasStereoMVC, looking for the in-mux synchronous enhancement video type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool HasEnhancementLayer()
        {
            if (this.SubPaths == null)
            {
                return false;
            }

            if (this.SubPaths.Length == 0)
            {
                return false;
            }

            try
            {
                for (int i = 0; i < this.SubPaths.Length; i = i + 1)
                {
                    if (this.SubPaths[i].SubPathType == SubPathType.In_mux_SyncEnhanementVideo)
                    {
                        return true;
                    }
                }

                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Looks at sub-paths of the three secondary kinds listed below and returns true only when
        /// one of their SubPlayItems names a clip that Project.Clips can find. A matching type
        /// whose clip IDs resolve to nothing does not count.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool HasSecondary()
        {
            if (this.SubPaths == null)
            {
                return false;
            }

            if (this.SubPaths.Length == 0)
            {
                return false;
            }

            try
            {
                for (int i = 0; i < this.SubPaths.Length; i = i + 1)
                {
                    if (this.SubPaths[i].SubPathType == SubPathType.In_mux_and_SyncSecondaryVideo || this.SubPaths[i].SubPathType == SubPathType.Out_of_mux_and_AsyncSecondaryVideo || this.SubPaths[i].SubPathType == SubPathType.Out_of_mux_and_SyncElementaryStreams)
                    {
                        // A matching sub-path without SubPlayItems ends the whole search with
                        // false at once; later sub-paths are not examined.
                        if (this.SubPaths[i].SubPlayItems == null)
                        {
                            return false;
                        }

                        for (int j = 0; j < this.SubPaths[i].SubPlayItems.Length; j = j + 1)
                        {
                            // ClipID is parsed as long here. A parse failure or a null Project
                            // throws and is turned into false by the catch below.
                            if (this.Project.Clips.GetClipByBDID(long.Parse(this.SubPaths[i].SubPlayItems[j].ClipID)) != null)
                            {
                                return true;
                            }
                        }
                    }
                }

                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Same lookup as HasSecondary, restricted to the out-of-mux asynchronous secondary video
        /// type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool HasSecondaryOutMuxAsync()
        {
            if (this.SubPaths == null)
            {
                return false;
            }

            if (this.SubPaths.Length == 0)
            {
                return false;
            }

            try
            {
                for (int i = 0; i < this.SubPaths.Length; i = i + 1)
                {
                    if (this.SubPaths[i].SubPathType == SubPathType.Out_of_mux_and_AsyncSecondaryVideo)
                    {
                        if (this.SubPaths[i].SubPlayItems == null)
                        {
                            return false;
                        }

                        for (int j = 0; j < this.SubPaths[i].SubPlayItems.Length; j = j + 1)
                        {
                            if (this.Project.Clips.GetClipByBDID(long.Parse(this.SubPaths[i].SubPlayItems[j].ClipID)) != null)
                            {
                                return true;
                            }
                        }
                    }
                }

                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Same lookup as HasSecondary, restricted to the out-of-mux synchronous elementary stream
        /// type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool HasSecondaryOutMuxSync()
        {
            if (this.SubPaths == null)
            {
                return false;
            }

            if (this.SubPaths.Length == 0)
            {
                return false;
            }

            try
            {
                for (int i = 0; i < this.SubPaths.Length; i = i + 1)
                {
                    if (this.SubPaths[i].SubPathType == SubPathType.Out_of_mux_and_SyncElementaryStreams)
                    {
                        if (this.SubPaths[i].SubPlayItems == null)
                        {
                            return false;
                        }

                        for (int j = 0; j < this.SubPaths[i].SubPlayItems.Length; j = j + 1)
                        {
                            if (this.Project.Clips.GetClipByBDID(long.Parse(this.SubPaths[i].SubPlayItems[j].ClipID)) != null)
                            {
                                return true;
                            }
                        }
                    }
                }

                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Same lookup as HasSecondary, restricted to the in-mux synchronous secondary video type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool HasSecondaryInMuxSync()
        {
            if (this.SubPaths == null)
            {
                return false;
            }

            if (this.SubPaths.Length == 0)
            {
                return false;
            }

            try
            {
                for (int i = 0; i < this.SubPaths.Length; i = i + 1)
                {
                    if (this.SubPaths[i].SubPathType == SubPathType.In_mux_and_SyncSecondaryVideo)
                    {
                        if (this.SubPaths[i].SubPlayItems == null)
                        {
                            return false;
                        }

                        for (int j = 0; j < this.SubPaths[i].SubPlayItems.Length; j = j + 1)
                        {
                            if (this.Project.Clips.GetClipByBDID(long.Parse(this.SubPaths[i].SubPlayItems[j].ClipID)) != null)
                            {
                                return true;
                            }
                        }
                    }
                }

                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Appends one child node per time mark to nodePlayList. The label text, icon and colour of
        /// each node depend on whether the mark fits its PlayItem. The playlist used for lookups
        /// comes from the node's Tag, not from this, so the Tag must already point at a playlist;
        /// ToTree sets it to this first.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TimeMarksToTree(TreeNode nodePlayList)
        {
            if (nodePlayList != null)
            {
                // The cast throws InvalidCastException if the Tag holds some other object; a null
                // Tag gives null and takes the plain-label path below.
                PlayList playList = (PlayList)nodePlayList.Tag;
                long offset = 0L;
                int playItemID = -1;
                bool without_playItem = false;
                int frameRate = 1;
                // With no usable playlist, or with a single PlayItem starting at time 0, labels
                // show only the mark's own Time string. In every other case they are decorated
                // with a frame position and the PlayItem index.
                if (playList == null || playList.PlayItems == null || (playList.PlayItems.Length == 1 && playList.PlayItems[0].INTime == 0L))
                {
                    without_playItem = true;
                }

                if (this.m_timeMarks != null)
                {
                    for (int i = 0; i < this.m_timeMarks.Length; i = i + 1)
                    {
                        string time = this.m_timeMarks[i].Time;

                        if (!without_playItem)
                        {
                            // The offset and frame rate are recomputed only when RefToPI changes
                            // from the previous mark, which saves work when consecutive marks
                            // share a PlayItem. The frame rate starts at 1 and keeps its last
                            // value when RefToPI is past the end of the array.
                            if (playItemID != this.m_timeMarks[i].RefToPI)
                            {
                                playItemID = this.m_timeMarks[i].RefToPI;
                                offset = Times.GetPlayItemOffset(playList, playItemID);
                                if (playList.PlayItems.Length > playItemID)
                                {
                                    frameRate = playList.PlayItems[playItemID].GetFrameRate();
                                }
                            }

                            // Builds a zero-padding format from the digit count of the highest
                            // PlayItem index. Example: 12 items give "11", two digits, so the
                            // format is "00" and index 3 prints as "03". With 1 to 10 items the
                            // format is "0".
                            string str = "".PadRight((playList.PlayItems.Length - 1).ToString().Length, '0');
                            // The label becomes the frame string of TimePTS plus the PlayItem
                            // offset, followed in parentheses by the raw Time and the padded PI
                            // index.
                            time = Times.PTStoFrameStr(this.m_timeMarks[i].TimePTS + offset, frameRate) + " (" + time + " PI:" + playItemID.ToString(str) + ")";
                        }

                        // A non-empty mark name is appended after the time text.
                        if (this.m_timeMarks[i].Name.Length > 0)
                        {
                            time = time + " " + this.m_timeMarks[i].Name;
                        }

                        TreeNode treeNodeTimeMark = new TreeNode(time);
                        // Icon 4 is the default; the checks below may replace it with 9, 7 or 8.
                        treeNodeTimeMark.ImageIndex = 4;
                        treeNodeTimeMark.SelectedImageIndex = 4;
                        treeNodeTimeMark.Tag = this.m_timeMarks[i];

                        // The icon checks run only when the Tag playlist and its PlayItems exist,
                        // so marks under a null Tag keep icon 4.
                        if (playList != null && playList.PlayItems != null)
                        {
                            // A mark whose RefToPI is past the last PlayItem, or whose TimePTS
                            // lies outside that item's INTime..OUTTime range, gets icon 9 and red
                            // text. Because || short-circuits, the index is checked before it is
                            // used, so an index that is too large never reaches the array access.
                            if (
                                this.m_timeMarks[i].RefToPI > playList.PlayItems.Length - 1 ||
                                this.m_timeMarks[i].TimePTS < playList.PlayItems[this.m_timeMarks[i].RefToPI].INTime ||
                                this.m_timeMarks[i].TimePTS > playList.PlayItems[this.m_timeMarks[i].RefToPI].OUTTime)
                            {
                                treeNodeTimeMark.ImageIndex = 9;
                                treeNodeTimeMark.SelectedImageIndex = 9;
                                treeNodeTimeMark.ForeColor = System.Drawing.Color.Red;
                            }
                            else if (this.m_timeMarks[i].RefToPI == 0 && this.m_timeMarks[i].TimePTS <= playList.PlayItems[0].INTime)
                            {
                                // Icon 7 marks the start of the first PlayItem. The earlier branch
                                // already caught TimePTS below INTime, so in practice this matches
                                // TimePTS equal to INTime of item 0.
                                treeNodeTimeMark.ImageIndex = 7;
                                treeNodeTimeMark.SelectedImageIndex = 7;
                            }
                            else if (this.m_timeMarks[i].MarkType == TimeMarkType.LinkPoint)
                            {
                                // Link-point marks that fit their PlayItem get icon 8.
                                treeNodeTimeMark.ImageIndex = 8;
                                treeNodeTimeMark.SelectedImageIndex = 8;
                            }
                        }

                        nodePlayList.Nodes.Add(treeNodeTimeMark);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the given node from scratch. It sets the playlist caption with its duration,
        /// then adds children in this order: user operations, PlayItems, SubPaths with their
        /// SubPlayItems and clips, then time marks. It returns the same node.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TreeNode ToTree(TreeNode nodePlayList, BBProject project)
        {
            // Clearing first makes repeated calls replace the old children rather than add
            // duplicates.
            nodePlayList.Nodes.Clear();

            nodePlayList.Text = this.Name + Times.GetPlayListDuration(this);
            nodePlayList.ImageIndex = 0;
            nodePlayList.SelectedImageIndex = 0;
            // The Tag must be set before TimeMarksToTree runs at the end, because that method
            // reads the playlist back from this Tag.
            nodePlayList.Tag = this;

            // The user-operations node always comes first and carries the UserOperations object in
            // its Tag, so the caller can edit it through the selection.
            TreeNode TreeNodeUOP = new TreeNode(StringDecrypt.GetString("BD0C1C82"));
            TreeNodeUOP.ImageIndex = 5;
            TreeNodeUOP.SelectedImageIndex = 5;
            TreeNodeUOP.Tag = this.UserOperations;
            nodePlayList.Nodes.Add(TreeNodeUOP);

            if (this.m_playItems != null)
            {
                for (int i = 0; i < this.m_playItems.Length; i = i + 1)
                {
                    // Each PlayItem builds its own subtree; null is passed as its second argument.
                    TreeNode TreeNodePI = this.m_playItems[i].ToTree(project, null);
                    nodePlayList.Nodes.Add(TreeNodePI);
                }
            }

            if (this.m_subPaths != null)
            {
                for (int i = 0; i < this.m_subPaths.Length; i = i + 1)
                {
                    // Each sub-path node holds one child per SubPlayItem, and each of those holds
                    // nodes for the clips it uses that the project can find.
                    TreeNode TreeNodeSP = new TreeNode(this.m_subPaths[i].Name);
                    TreeNodeSP.ImageIndex = 2;
                    TreeNodeSP.SelectedImageIndex = 2;
                    TreeNodeSP.Tag = this.m_subPaths[i];

                    if (this.m_subPaths[i].SubPlayItems != null)
                    {
                        for (int j = 0; j < this.m_subPaths[i].SubPlayItems.Length; j = j + 1)
                        {
                            TreeNode TreeNodeSPI = new TreeNode(this.m_subPaths[i].SubPlayItems[j].Name);
                            TreeNodeSPI.ImageIndex = 3;
                            TreeNodeSPI.SelectedImageIndex = 3;
                            TreeNodeSPI.Tag = this.m_subPaths[i].SubPlayItems[j];

                            // The main clip of the SubPlayItem is added only when the project
                            // finds it. A non-numeric ClipID throws from int.Parse, and a null
                            // project throws here whenever a SubPlayItem exists.
                            Clip clip = project.Clips.GetClipByBDID(int.Parse(this.m_subPaths[i].SubPlayItems[j].ClipID));
                            if (clip != null)
                            {
                                TreeNode TreeNodeMVC = new TreeNode(clip.Name);
                                TreeNodeMVC.ImageIndex = 6;
                                TreeNodeMVC.SelectedImageIndex = 6;
                                TreeNodeMVC.Tag = clip;
                                TreeNodeSPI.Nodes.Add(TreeNodeMVC);
                            }

                            // Multi-clip SubPlayItems add one more clip node for every SubClip
                            // whose ClipID resolves, after the main clip node.
                            if (this.m_subPaths[i].SubPlayItems[j].IsMultiClip)
                            {
                                if (this.m_subPaths[i].SubPlayItems[j].SubClips != null)
                                {
                                    for (int k = 0; k < this.m_subPaths[i].SubPlayItems[j].SubClips.Length; k = k + 1)
                                    {
                                        clip = project.Clips.GetClipByBDID(int.Parse(this.m_subPaths[i].SubPlayItems[j].SubClips[k].ClipID));
                                        if (clip != null)
                                        {
                                            TreeNode TreeNodeMVC = new TreeNode(clip.Name);
                                            TreeNodeMVC.ImageIndex = 6;
                                            TreeNodeMVC.SelectedImageIndex = 6;
                                            TreeNodeMVC.Tag = clip;
                                            TreeNodeSPI.Nodes.Add(TreeNodeMVC);
                                        }
                                    }
                                }
                            }

                            TreeNodeSP.Nodes.Add(TreeNodeSPI);

                        }
                    }

                    nodePlayList.Nodes.Add(TreeNodeSP);
                }
            }

            // Time marks go last, after PlayItems and SubPaths.
            this.TimeMarksToTree(nodePlayList);

            return nodePlayList;
        }

        /// <summary>
        /// Creates a new root node, fills it through the other overload, appends it to the end of
        /// the view's root collection and returns it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TreeNode ToTree(TreeView treeView, BBProject project)
        {
            TreeNode nodePlayList = new TreeNode();
            nodePlayList = this.ToTree(nodePlayList, project);
            treeView.Nodes.Add(nodePlayList);
            return nodePlayList;
        }

        /// <summary>
        /// Converts the flag to 1 for true and 0 for false, then delegates to the byte overload,
        /// which casts it to UOPType.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayItem AddPlayItem(string name, long ID, int clipID, bool isMultiAngle, byte concon, long INTime, long OUTTime, UserOperations UOP, bool randomAccess, int stillMode, int stillTime, BBProject project)
        {
            byte rand = 0;
            if(randomAccess)
            {
                rand = 1;
            }

            return this.AddPlayItem(name, ID, clipID, isMultiAngle, concon, INTime, OUTTime, UOP, rand, stillMode, stillTime, project);
        }

        /// <summary>
        /// Appends a new PlayItem and fills it from the arguments, then returns it. Its PlayItemID
        /// is its index in the array, and its STN table gets a fresh ID from project.GetID(). The
        /// project must not be null, since GetID is called on it. The enum fields are cast from the
        /// raw numbers without any range check.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayItem AddPlayItem(string name, long ID, int clipID, bool isMultiAngle, byte concon, long INTime, long OUTTime, UserOperations UOP, byte randomAccess, int stillMode, int stillTime, BBProject project)
        {
            if (this.m_playItems == null)
            {
                this.m_playItems = new PlayItem[0];
            }

            // The array grows by one slot on each call, and the new item always lands at the end.
            Array.Resize(ref this.m_playItems, this.m_playItems.Length + 1);
            this.m_playItems[this.m_playItems.Length - 1] = new PlayItem();
            this.m_playItems[this.m_playItems.Length - 1].Project = project;
            this.m_playItems[this.m_playItems.Length - 1].STNTable.Project = project;
            this.m_playItems[this.m_playItems.Length - 1].STNTable.ID = project.GetID();
            this.m_playItems[this.m_playItems.Length - 1].Type = ElementType.PlayItem;
            this.m_playItems[this.m_playItems.Length - 1].ID = ID;
            this.m_playItems[this.m_playItems.Length - 1].Name = name;
            // Example: appending to a list of 3 items gives the new one index 3 and PlayItemID 3.
            this.m_playItems[this.m_playItems.Length - 1].PlayItemID = this.m_playItems.Length - 1;
            // ClipID is stored as a decimal string; the lookups elsewhere parse it back with
            // int.Parse or long.Parse.
            this.m_playItems[this.m_playItems.Length - 1].ClipID = clipID.ToString();
            this.m_playItems[this.m_playItems.Length - 1].IsMultiAngle = isMultiAngle;
            this.m_playItems[this.m_playItems.Length - 1].ConnectionCondition = (ConnectionCondition)concon;
            this.m_playItems[this.m_playItems.Length - 1].INTime = INTime;
            this.m_playItems[this.m_playItems.Length - 1].OUTTime = OUTTime;
            this.m_playItems[this.m_playItems.Length - 1].UserOperations = UOP;
            this.m_playItems[this.m_playItems.Length - 1].RandomAccess = (UOPType)randomAccess;
            this.m_playItems[this.m_playItems.Length - 1].StillMode = (StillMode)stillMode;
            this.m_playItems[this.m_playItems.Length - 1].StillTime = stillTime;

            return this.m_playItems[this.m_playItems.Length-1];
        }

        /// <summary>
        /// Matches on the inherited long ID, not on PlayItemID.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsPlayItem(long ID)
        {
            if (this.m_playItems == null)
            {
                return false;
            }

            if (this.m_playItems.Length == 0)
            {
                return false;
            }

            for (int i = 0; i < this.m_playItems.Length; i = i + 1)
            {
                if (this.m_playItems[i].ID == ID)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// True if the ID belongs to any sub-path or to any SubPlayItem inside one; the sub-path
        /// itself is tested before its items.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsSubPathOrItem(long ID)
        {
            if (this.m_subPaths == null)
            {
                return false;
            }

            if (this.m_subPaths.Length == 0)
            {
                return false;
            }

            for (int i = 0; i < this.m_subPaths.Length; i = i + 1)
            {
                if (this.m_subPaths[i].ID == ID)
                {
                    return true;
                }

                if (this.m_subPaths[i].SubPlayItems != null)
                {
                    if (this.m_subPaths[i].SubPlayItems.Length != 0)
                    {
                        for (int j = 0; j < this.m_subPaths[i].SubPlayItems.Length; j = j + 1)
                        {
                            if (this.m_subPaths[i].SubPlayItems[j].ID == ID)
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Rebuilds the array without every item whose ID matches, then renumbers the remaining
        /// items from 0. It returns the index of the last removed item, or 0 when the array is
        /// empty or nothing matched.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int DeletePlayItem(long ID)
        {
            if (this.m_playItems == null)
            {
                return 0;
            }

            if (this.m_playItems.Length == 0)
            {
                return 0;
            }

            // Keeps its value of 0 unless a match is found.
            int index = 0;
            PlayItem[] newData = new PlayItem[0];

            for (int i = 0; i < this.m_playItems.Length; i = i + 1)
            {
                if (this.m_playItems[i].ID != ID)
                {
                    Array.Resize(ref newData, newData.Length + 1);
                    newData[newData.Length - 1] = this.m_playItems[i];
                }
                else
                {
                    // With duplicate IDs, each match overwrites index, so the last removed
                    // position is returned.
                    index = i;
                }
            }

            // Renumbering keeps PlayItemID equal to the index. Example: removing the item at index
            // 1 of 0, 1, 2 leaves 0 and 1.
            for (int i = 0; i < newData.Length; i = i + 1)
            {
                newData[i].PlayItemID = i;
            }

            this.m_playItems = newData;

            return index;
        }

        /// <summary>
        /// Removes every sub-path with the given ID and renumbers the rest. It also rewrites the
        /// references to their old numbers in every PlayItem's STN table.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DeleteSubPath(long ID)
        {
            if (this.m_subPaths == null)
            {
                return;
            }

            if (this.m_subPaths.Length == 0)
            {
                return;
            }

            SubPath[] newData = new SubPath[0];
            SubPath deletedItem = null;
            for (int i = 0; i < this.m_subPaths.Length; i = i + 1)
            {
                if (this.m_subPaths[i].ID != ID)
                {
                    Array.Resize(ref newData, newData.Length + 1);
                    newData[newData.Length - 1] = this.m_subPaths[i];
                }
                else
                {
                    deletedItem = this.m_subPaths[i];
                }
            }

            // With no match the method returns before renumbering, so the stored array and the STN
            // tables stay unchanged.
            if (deletedItem == null)
            {
                return;
            }

            // Survivors are handled in array order, and each STN table is told to map the
            // survivor's old SubPathID to its new index before that SubPathID is changed.
            for (int i = 0; i < newData.Length; i = i + 1)
            {
                if (this.m_playItems != null)
                {
                    for (int j = 0; j < this.m_playItems.Length; j = j + 1)
                    {
                        if (this.m_playItems[j].STNTable != null)
                        {
                            // Example: sub-paths 0, 1 and 2 with 1 deleted leave survivors 0 and
                            // 2, giving calls ChangeSubPathID(0, 0) and then ChangeSubPathID(2,
                            // 1).
                            this.m_playItems[j].STNTable.ChangeSubPathID(newData[i].SubPathID, i);
                        }
                    }
                }

                newData[i].SubPathID = i;
            }

            this.m_subPaths = newData;
        }

        /// <summary>
        /// Appends a new sub-path and returns it. Its SubPathID is its index, and the int type is
        /// cast to SubPathType without any range check. It starts with no SubPlayItems assigned
        /// here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SubPath AddSubPath(long ID, string name, int subPathType, bool isRepeat)
        {
            if (this.m_subPaths == null)
            {
                this.m_subPaths = new SubPath[0];
            }

            Array.Resize(ref this.m_subPaths, this.m_subPaths.Length + 1);
            this.m_subPaths[this.m_subPaths.Length - 1] = new SubPath();
            this.m_subPaths[this.m_subPaths.Length - 1].Type = ElementType.SubPath;
            this.m_subPaths[this.m_subPaths.Length - 1].Name = name;
            this.m_subPaths[this.m_subPaths.Length - 1].ID = ID;
            this.m_subPaths[this.m_subPaths.Length - 1].SubPathID = this.m_subPaths.Length - 1;
            this.m_subPaths[this.m_subPaths.Length - 1].SubPathType = (SubPathType)subPathType;
            this.m_subPaths[this.m_subPaths.Length - 1].IsRepeat = isRepeat;

            return this.m_subPaths[this.m_subPaths.Length-1];
        }

        /// <summary>
        /// Appends a mark whose TimePTS is already relative to the PlayItem given by refToPI.
        /// MarkID becomes the new index, and the project is stored on the mark.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayMark AddTimeMark(long timePTS, int markType, int refToPI, BBProject project, string name = "")
        {
            if (this.m_timeMarks == null)
            {
                this.m_timeMarks = new PlayMark[0];
            }

            Array.Resize(ref this.m_timeMarks, this.m_timeMarks.Length + 1);
            this.m_timeMarks[this.m_timeMarks.Length - 1] = new PlayMark();
            this.m_timeMarks[this.m_timeMarks.Length - 1].Project = project;
            this.m_timeMarks[this.m_timeMarks.Length - 1].Type = ElementType.TimeMark;
            this.m_timeMarks[this.m_timeMarks.Length - 1].MarkID = this.m_timeMarks.Length - 1;
            this.m_timeMarks[this.m_timeMarks.Length - 1].TimePTS = timePTS;
            this.m_timeMarks[this.m_timeMarks.Length - 1].MarkType = (TimeMarkType)markType;
            this.m_timeMarks[this.m_timeMarks.Length - 1].RefToPI = refToPI;
            this.m_timeMarks[this.m_timeMarks.Length - 1].Name = name;

            return this.m_timeMarks[this.m_timeMarks.Length - 1];
        }

        /// <summary>
        /// Converts a time on the playlist's combined timeline into a PlayItem index and a PTS
        /// within that item, then appends the mark through the other overload.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayMark AddTimeMark(long timePTS, int markType, BBProject project, string name = "")
        {
            int refToPI = 0;
            long INTime = 0L;
            long INTime2 = 0L;

            if (this.PlayItems != null && this.PlayItems.Length != 0)
            {
                // pos is the running end of the item currently examined, measured on the joined
                // timeline. INTime is where that item starts on the joined timeline, and INTime2
                // is its own INTime.
                long pos = this.PlayItems[0].OUTTime - this.PlayItems[0].INTime;
                INTime2 = this.PlayItems[0].INTime;
                // A time exactly at the end of an item moves to the next item. Example: items
                // (1000, 5000) and (200, 3200) with timePTS 5000: pos is 4000 ≤ 5000, so refToPI
                // becomes 1, INTime 4000 and INTime2 200.
                while (pos <= timePTS)
                {
                    // Times past the end stay on the last PlayItem, so the stored PTS can exceed
                    // its OUTTime.
                    if (refToPI == this.PlayItems.Length - 1)
                    {
                        break;
                    }

                    refToPI = refToPI + 1;
                    INTime = pos;
                    INTime2 = this.PlayItems[refToPI].INTime;
                    pos = pos + this.PlayItems[refToPI].OUTTime - this.PlayItems[refToPI].INTime;
                }
            }

            // Continuing the example: 5000 − 4000 + 200 = 1200 on item 1, while timePTS 3000 gives
            // 3000 − 0 + 1000 = 4000 on item 0. Without PlayItems the time is stored unchanged
            // with refToPI 0.
            return this.AddTimeMark((timePTS - INTime) + INTime2, markType, refToPI, project, name);
        }

        /// <summary>
        /// Puts an existing mark at index through ArrayUtils.Insert. MarkIDs are not renumbered
        /// here; RecalcTimeMarkID does that.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InsertTimeMark(PlayMark pm, int index)
        {
            if (this.m_timeMarks == null)
            {
                this.m_timeMarks = new PlayMark[0];
            }

            ArrayUtils.Insert(ref this.m_timeMarks, index, pm);
        }

        /// <summary>
        /// Resets every MarkID to its array index, for use after insertions or deletions.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RecalcTimeMarkID()
        {
            if (this.m_timeMarks == null)
            {
                return;
            }

            if (this.m_timeMarks.Length == 0)
            {
                return;
            }

            for (int i = 0; i < this.m_timeMarks.Length; i = i + 1)
            {
                this.m_timeMarks[i].MarkID = i;
            }
        }

        /// <summary>
        /// Keeps every mark for which != playMark holds and returns the position of the last one
        /// removed, or 0 when none is removed. MarkIDs of the remaining marks are left unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int DeleteTimeMark(PlayMark playMark)
        {
            if (this.m_timeMarks == null)
            {
                return 0;
            }

            if (this.m_timeMarks.Length == 0)
            {
                return 0;
            }

            PlayMark[] newData = new PlayMark[0];
            int index = 0;

            for (int i = 0; i < this.m_timeMarks.Length; i = i + 1)
            {
                if (this.m_timeMarks[i] != playMark)
                {
                    Array.Resize(ref newData, newData.Length + 1);
                    newData[newData.Length - 1] = this.m_timeMarks[i];
                }
                else
                {
                    index = i;
                }
            }

            // The array is replaced even when nothing was removed, as a new array with the same
            // contents.
            this.m_timeMarks = newData;

            return index;
        }

        /// <summary>
        /// True when clipID appears as a PlayItem clip, as any angle clip of a PlayItem, or as a
        /// SubPlayItem clip. Each ClipID is parsed with int.Parse, which throws on non-numeric
        /// text.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool CheckIsClipUsed(int clipID)
        {
            if (this.PlayItems != null)
            {
                for (int i = 0; i < this.PlayItems.Length; i = i + 1)
                {
                    if (int.Parse(this.PlayItems[i].ClipID) == clipID)
                    {
                        return true;
                    }

                    // Angle clips are examined after the item's own clip and only when both the
                    // Angles object and its inner array exist.
                    if (this.PlayItems[i].Angles != null && this.PlayItems[i].Angles.Angles != null)
                    {
                        for (int k = 0; k < this.PlayItems[i].Angles.Angles.Length; k = k + 1)
                        {
                            if (int.Parse(this.PlayItems[i].Angles.Angles[k].ClipID) == clipID)
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            // Sub-path clips are checked only after no PlayItem matched.
            if (this.SubPaths != null)
            {
                for (int i = 0; i < this.SubPaths.Length; i = i + 1)
                {
                    if (this.SubPaths[i].SubPlayItems != null)
                    {
                        for (int j = 0; j < this.SubPaths[i].SubPlayItems.Length; j = j + 1)
                        {
                            if (int.Parse(this.SubPaths[i].SubPlayItems[j].ClipID) == clipID)
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Places this playlist at (startX, startY) with the given size and lays out its PlayItems
        /// and SubPaths in one row below it. It returns the horizontal space used, so a caller can
        /// place the next playlist to the right.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int Align(BBProject project, int startY, int startX, int width, int height, int distX)
        {
            // An element without an ID gets a new one from the project before any connection is
            // created.
            if (this.ID == 0L)
            {
                this.ID = project.GetID();
            }

            // Connections are rebuilt from scratch below, one blue link to each PlayItem and
            // SubPath, so stale links from earlier layouts disappear.
            this.Connections = new VLConnection[0];

            int countX = 0;
            this.Top = startY;
            this.Left = startX;
            this.Width = width;
            this.Height = height;

            if (this.GetPanel() != null)
            {
                this.GetPanel().Top = this.Top;
                this.GetPanel().Left = this.Left;
                this.GetPanel().Width = this.Width;
                this.GetPanel().Height = this.Height;
            }

            if (this.PlayItems != null)
            {
                for (int i = 0; i < this.PlayItems.Length; i = i + 1)
                {
                    // Children start one row lower, at startY + height + distX, so distX also
                    // serves as the vertical gap. Each child starts at startX plus the widths
                    // returned by the children before it.
                    countX += this.PlayItems[i].Align(project, startY + height + distX, startX + countX, width, height, distX);
                    this.AddConnection(this.PlayItems[i].ID, System.Drawing.Color.Blue);
                }
            }

            if (this.SubPaths != null)
            {
                for (int i = 0; i < this.SubPaths.Length; i = i + 1)
                {
                    countX += this.SubPaths[i].Align(project, startY + height + distX, startX + countX, width, height, distX);
                    this.AddConnection(this.SubPaths[i].ID, System.Drawing.Color.Blue);
                }
            }

            // The result is at least one slot wide. Example: width 100 and distX 20 with no
            // children return 120, while two children returning 120 each give 240.
            int newCountX = width + distX;

            countX = Math.Max(countX, newCountX);

            return countX;
        }

        /// <summary>
        /// Builds a new playlist with copied layout and flag values and with element-by-element
        /// Clone copies of the connections, PlayItems, SubPaths, time marks and user operations.
        /// The clone receives the same panel and Project as the source.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayList Clone()
        {
            // The constructor already supplies empty arrays, so a null array in the source leaves
            // an empty one in the clone rather than null.
            PlayList res = new PlayList()
            {
                Left = this.Left,
                Top = this.Top,
                Width = this.Width,
                Height = this.Height,
                Type = this.Type,
                AudioMix = this.AudioMix,
                UserOperations = this.UserOperations.Clone()
            };

            if (this.Connections != null)
            {
                res.Connections = new VLConnection[this.Connections.Length];

                for (int i = 0; i < this.Connections.Length; i = i + 1)
                {
                    res.Connections[i] = this.Connections[i].Clone();
                }
            }

            res.Height = this.Height;
            res.ID = this.ID;
            res.Left = this.Left;
            res.LosslessMayBypassMixed = this.LosslessMayBypassMixed;
            res.Name = this.Name;
            res.SetPanel(this.GetPanel());
            res.PlayBackCount = this.PlayBackCount;
            res.PlayBackType = this.PlayBackType;

            if (this.PlayItems != null)
            {
                res.PlayItems = new PlayItem[this.PlayItems.Length];

                for (int i = 0; i < this.PlayItems.Length; i = i + 1)
                {
                    res.PlayItems[i] = this.PlayItems[i].Clone();
                }
            }

            // PlayListID is assigned while res.Project is still null, so the setter's duplicate
            // check does not run and the clone keeps the source's number.
            res.PlayListID = this.PlayListID;
            res.Project = this.Project;
            res.RandomAccess = this.RandomAccess;

            if (this.SubPaths != null)
            {
                res.SubPaths = new SubPath[this.SubPaths.Length];

                for (int i = 0; i < this.SubPaths.Length; i = i + 1)
                {
                    res.SubPaths[i] = this.SubPaths[i].Clone();
                }
            }

            if (this.TimeMarks != null)
            {
                res.TimeMarks = new PlayMark[this.TimeMarks.Length];

                for (int i = 0; i < this.TimeMarks.Length; i = i + 1)
                {
                    res.TimeMarks[i] = this.TimeMarks[i].Clone();
                }
            }

            return res;
        }

        /// <summary>
        /// Copies STN tables from pList onto this list's PlayItems by position, only when both
        /// lists have the same number of items. A null table in the source leaves the existing one
        /// here in place.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CopySTN(PlayList pList)
        {
            if (this.m_playItems == null)
            {
                return;
            }

            if (pList.m_playItems == null)
            {
                return;
            }

            // Differing item counts make the method return without copying any table, rather than
            // copying only part of them.
            if (this.m_playItems.Length != pList.m_playItems.Length)
            {
                return;
            }

            for (int i = 0; i < this.m_playItems.Length; i = i + 1)
            {
                if (pList.m_playItems[i].STNTable != null)
                {
                    this.m_playItems[i].STNTable = pList.m_playItems[i].STNTable;
                }
            }
        }

        /// <summary>
        /// Inserts an existing sub-path at index through ArrayUtils.Insert. Unlike InsertTimeMark,
        /// a null array makes it return without inserting. SubPathIDs are not renumbered;
        /// RecalcSubPathIDs does that.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InsertSubPath(SubPath subPath, int index)
        {
            if (this.m_subPaths == null)
            {
                return;
            }

            ArrayUtils.Insert(ref this.m_subPaths, index, subPath);
        }

        /// <summary>
        /// Resets every SubPathID to its index. Unlike DeleteSubPath, it does not update the STN
        /// tables that refer to the old numbers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RecalcSubPathIDs()
        {
            if (this.m_subPaths == null)
            {
                return;
            }

            for (int i = 0; i < this.m_subPaths.Length; i = i + 1)
            {
                this.m_subPaths[i].SubPathID = i;
            }
        }

        /// <summary>
        /// Reports mark problems through addLog without changing anything: references past the last
        /// PlayItem, RefToPI going down between neighbours, and TimePTS going down within one
        /// PlayItem. Each message carries the PlayListID and the MarkID.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CheckTimeMarks(OnLogOutputEvent addLog)
        {
            if (this.TimeMarks == null)
            {
                return;
            }

            if (this.TimeMarks.Length == 0)
            {
                return;
            }

            // With no PlayItems, lastRef stays -1, so every mark with a RefToPI of 0 or more is
            // reported.
            int lastRef = -1;
            if (this.PlayItems != null && this.PlayItems.Length != 0)
            {
                lastRef = this.PlayItems[this.PlayItems.Length - 1].PlayItemID;
            }

            for (int i = 0; i < this.TimeMarks.Length; i = i + 1)
            {
                // The limit is the PlayItemID of the last item rather than the array length, which
                // agrees with it as long as PlayItemIDs match indexes.
                if (this.TimeMarks[i].RefToPI > lastRef)
                {
                    addLog(3, StringDecrypt.GetString("BD0D0593") + this.PlayListID.ToString(StringDecrypt.GetString("BD0D0320")) + StringDecrypt.GetString("BD0D0FFF") + this.TimeMarks[i].MarkID.ToString(), 0, 0, 0, false, true);
                }
            }

            // The second pass compares each mark with the one just before it, so the marks must be
            // sorted by PlayItem first and then by time.
            for (int i = 0; i < this.TimeMarks.Length; i = i + 1)
            {
                if (i != 0)
                {
                    if (this.TimeMarks[i].RefToPI < this.TimeMarks[i - 1].RefToPI)
                    {
                        addLog(3, StringDecrypt.GetString("BD0D0DAD") + this.PlayListID.ToString(StringDecrypt.GetString("BD0D0320")) + StringDecrypt.GetString("BD0D0FFF") + this.TimeMarks[i].MarkID.ToString(), 0, 0, 0, false, true);
                    }

                    // PTS order is compared only between neighbours on the same PlayItem; times on
                    // different PlayItems are never compared.
                    if (this.TimeMarks[i].RefToPI == this.TimeMarks[i - 1].RefToPI)
                    {
                        if (this.TimeMarks[i].TimePTS < this.TimeMarks[i - 1].TimePTS)
                        {
                            addLog(3, StringDecrypt.GetString("BD0D0D4A") + this.PlayListID.ToString(StringDecrypt.GetString("BD0D0320")) + StringDecrypt.GetString("BD0D0FFF") + this.TimeMarks[i].MarkID.ToString(), 0, 0, 0, false, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Lists each clip number once, in first-seen order: PlayItem clips first, then SubPlayItem
        /// clips. Angle clips are not included.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int[] GetUsedClips()
        {
            int[] res = new int[0];

            if (this.PlayItems != null)
            {
                for (int i = 0; i < this.PlayItems.Length; i = i + 1)
                {
                    int clipID = int.Parse(this.PlayItems[i].ClipID);

                    // The membership test keeps duplicates out, so a clip used by several items
                    // appears once.
                    if (!ArrayUtils.IsInList(clipID, res))
                    {
                        ArrayUtils.AddToList(ref res, clipID);
                    }
                }
            }

            // This loop reads SubPlayItems.Length of each sub-path directly, so it expects every
            // sub-path to have a SubPlayItems array.
            if (this.SubPaths != null)
            {
                for (int i = 0; i < this.SubPaths.Length; i = i + 1)
                {
                    for (int j = 0; j < this.SubPaths[i].SubPlayItems.Length; j = j + 1)
                    {
                        int clipID = int.Parse(this.SubPaths[i].SubPlayItems[j].ClipID);

                        if (!ArrayUtils.IsInList(clipID, res))
                        {
                            ArrayUtils.AddToList(ref res, clipID);
                        }
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// True if any sub-path has exactly the given type; null or empty sub-paths give false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsSubPathType(SubPathType subPathType)
        {
            if (this.m_subPaths == null)
            {
                return false;
            }

            if (this.m_subPaths.Length == 0)
            {
                return false;
            }

            for (int i = 0; i < this.m_subPaths.Length; i = i + 1)
            {
                if (this.m_subPaths[i].SubPathType == subPathType)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Checks whether another mark already sits at the same PTS on the same PlayItem. Passing
        /// the mark being edited as mark excludes it from the comparison, so a mark never collides
        /// with itself.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool HasTimeMarkAt(long PTS, int RefToPI, PlayMark mark = null)
        {
            for (int i = 0; i < this.TimeMarks.Length; i = i + 1)
            {
                if (this.TimeMarks[i] != mark)
                {
                    if (this.TimeMarks[i].TimePTS == PTS && this.TimeMarks[i].RefToPI == RefToPI)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Same test, comparing the Time strings instead of PTS values, so two times match only
        /// when their text is identical.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool HasTimeMarkAt(string Time, int RefToPI, PlayMark mark = null)
        {
            for (int i = 0; i < this.TimeMarks.Length; i = i + 1)
            {
                if (this.TimeMarks[i] != mark)
                {
                    if (this.TimeMarks[i].Time == Time && this.TimeMarks[i].RefToPI == RefToPI)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Takes the frame rate from the first PlayItem and falls back to 1 when there is no
        /// project or no PlayItem. Apart from the null check, the project argument is not used.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetFrameRate(BBProject project)
        {
            if (project == null)
            {
                return 1;
            }

            if (this.PlayItems == null)
            {
                return 1;
            }

            if (this.PlayItems.Length == 0)
            {
                return 1;
            }

            return this.PlayItems[0].GetFrameRate();
        }

        /// <summary>
        /// Takes the main video from the first PlayItem and returns null when there is no project
        /// or no PlayItem.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetMainVideo(BBProject project)
        {
            if (project == null)
            {
                return null;
            }

            if (this.PlayItems == null)
            {
                return null;
            }

            if (this.PlayItems.Length == 0)
            {
                return null;
            }

            return this.PlayItems[0].GetMainVideo();
        }

        /// <summary>
        /// Builds the same copy as Clone, but into a PlayList2. Time marks are converted with
        /// Clone2 into PlayMark2 objects, and Project is not assigned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayList2 Clone2()
        {
            PlayList2 res = new PlayList2()
            {
                Left = this.Left,
                Top = this.Top,
                Width = this.Width,
                Height = this.Height,
                Type = this.Type,
                AudioMix = this.AudioMix,
                UserOperations = this.UserOperations.Clone()
            };

            if (this.Connections != null)
            {
                res.Connections = new VLConnection[this.Connections.Length];

                for (int i = 0; i < this.Connections.Length; i = i + 1)
                {
                    res.Connections[i] = this.Connections[i].Clone();
                }
            }

            res.Height = this.Height;
            res.ID = this.ID;
            res.Left = this.Left;
            res.LosslessMayBypassMixed = this.LosslessMayBypassMixed;
            res.Name = this.Name;
            res.SetPanel(this.GetPanel());
            res.PlayBackCount = this.PlayBackCount;
            res.PlayBackType = this.PlayBackType;

            if (this.PlayItems != null)
            {
                res.PlayItems = new PlayItem[this.PlayItems.Length];

                for (int i = 0; i < this.PlayItems.Length; i = i + 1)
                {
                    res.PlayItems[i] = this.PlayItems[i].Clone();
                }
            }

            // No Project is assigned before this point, so the PlayListID copy is not checked
            // against any list.
            res.PlayListID = this.PlayListID;
            res.RandomAccess = this.RandomAccess;

            if (this.SubPaths != null)
            {
                res.SubPaths = new SubPath[this.SubPaths.Length];

                for (int i = 0; i < this.SubPaths.Length; i = i + 1)
                {
                    res.SubPaths[i] = this.SubPaths[i].Clone();
                }
            }

            if (this.TimeMarks != null)
            {
                res.TimeMarks = new PlayMark2[this.TimeMarks.Length];

                for (int i = 0; i < this.TimeMarks.Length; i = i + 1)
                {
                    res.TimeMarks[i] = this.TimeMarks[i].Clone2();
                }
            }

            return res;
        }
    }
}
