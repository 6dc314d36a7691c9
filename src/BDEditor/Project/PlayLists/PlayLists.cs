/*
 * Holds the project's play lists in a plain array that grows one slot at a time with Array.Resize.
 * Its lookups walk play lists, their play items, sub paths, sub play items, marks and PiP entries
 * to find which one owns a given object, ID or clip. Clip matching mostly compares a play item's
 * string ClipID with the clip's numeric ID written as five digits. Update and RemoveFromSTN edit
 * play items in place and return the items they touched, and RestorePlayItems swaps items back in
 * by ID. ToTree rebuilds a TreeView from the array, and Clone2 converts the whole set to the
 * PlayLists2 type.
 */
using System;
using BDEditor.Project.Clips;
using BDEditor.Utils;
using BDEditor.Project.Element;
using BDEditor.Project.STNTable;
using System.Windows.Forms;
using BDEditor.Project.UOP;
using BDEditor.Project040;

namespace BDEditor.Project.PlayLists
{
    [Serializable()]
    public class PlayLists
    {
        /// <summary>
        /// Add, Remove and InsertPlayList replace this array rather than growing it in place, and
        /// most members treat a null value as an empty list.
        /// </summary>
        public PlayList[] PList;

        /// <summary>
        /// Starts with an empty array so that Length can be used right away.
        /// </summary>
        public PlayLists()
        {
            this.PList = new PlayList[0];
        }

        /// <summary>
        /// Appends a new play list at the end and returns it, with Type always set to PlayList. ID
        /// and playListID are stored as given with no check for duplicates; GetMaxBDID reports the
        /// highest PlayListID already in use.
        /// </summary>
        public PlayList Add(long ID, string name, int playListID, bool audioMix, bool losslessMayBypassMixed, PLPlaybackType playBackType, int playbackCount, bool randomAccess, UserOperations UOP, BBProject project)
        {
            if (PList == null)
                PList = new PlayList[0];
            // Resizing copies the old references into a new array one longer, and the empty last
            // slot is filled below.
            Array.Resize(ref PList, PList.Length + 1);
            PList[PList.Length - 1] = new PlayList();
            PList[PList.Length - 1].Type = ElementType.PlayList;
            PList[PList.Length - 1].ID = ID;
            PList[PList.Length - 1].Name = name;
            PList[PList.Length - 1].PlayListID = playListID;
            PList[PList.Length - 1].AudioMix = audioMix;
            PList[PList.Length - 1].LosslessMayBypassMixed = losslessMayBypassMixed;
            PList[PList.Length - 1].PlayBackType = playBackType;
            PList[PList.Length - 1].PlayBackCount = playbackCount;
            PList[PList.Length - 1].RandomAccess = randomAccess;
            PList[PList.Length - 1].UserOperations = UOP;
            PList[PList.Length - 1].Project = project;
            return PList[PList.Length - 1];
        }

        /// <summary>
        /// Returns the largest PlayListID, or -1 when the array is null or empty; for example, IDs
        /// 0, 3 and 1 give 3.
        /// </summary>
        public int GetMaxBDID()
        {
            if (this.PList == null)
                return -1;
            int id = -1;
            for (int i = 0; i < this.PList.Length; i++)
                if (this.PList[i].PlayListID > id)
                    id = this.PList[i].PlayListID;
            return id;
        }


        /// <summary>
        /// Clears the tree and lets each play list add its own nodes in array order. BeginUpdate
        /// and EndUpdate are paired on both paths so the control is redrawn only once.
        /// </summary>
        public void ToTree(TreeView treeView, BBProject project)
        {
            treeView.BeginUpdate();
            treeView.Nodes.Clear();
            if (this.PList == null)
            {
                treeView.EndUpdate();
                return;
            }
            for (int i = 0; i < PList.Length; i++)
                PList[i].ToTree(treeView, project);
            treeView.EndUpdate();
        }

        /// <summary>
        /// Returns the first play list that owns a sub path with this ID, skipping play lists whose
        /// SubPaths is null.
        /// </summary>
        public PlayList GetBySubPath(long subPathID)
        {
            if (PList == null) return null;
            for (int i = 0; i < PList.Length; i++)
            {
                if (PList[i].SubPaths != null)
                    for (int j = 0; j < PList[i].SubPaths.Length; j++)
                    {
                        if (PList[i].SubPaths[j].ID == subPathID)
                            return PList[i];
                    }
            }
            return null;
        }

        /// <summary>
        /// Searches the play lists of the table's own Project, not this instance's array, for the
        /// first play item whose STN table has the same ID. An ID of 0 never matches, so two tables
        /// that both have ID 0 are not taken as the same table.
        /// </summary>
        public PlayItem GetPlayItemBySTNTable(STNTable.STNTable STNTable)
        {
            // Without a project there is nothing to search.
            if (STNTable.Project == null) return null;
            if (STNTable.Project.PlayLists != null && STNTable.Project.PlayLists.PList != null)
                for (int i = 0; i < STNTable.Project.PlayLists.PList.Length; i++)
                    if (STNTable.Project.PlayLists.PList[i].PlayItems != null)
                        for (int j = 0; j < STNTable.Project.PlayLists.PList[i].PlayItems.Length; j++)
                            if (STNTable.Project.PlayLists.PList[i].PlayItems[j].STNTable.ID != 0 &&
                                STNTable.Project.PlayLists.PList[i].PlayItems[j].STNTable.ID == STNTable.ID)
                                return STNTable.Project.PlayLists.PList[i].PlayItems[j];
            return null;
        }

        /// <summary>
        /// Runs the same search as GetPlayItemBySTNTable, but returns the play list that holds the
        /// matching item.
        /// </summary>
        public PlayList GetPlayListBySTNTable(STNTable.STNTable STNTable)
        {
            if (STNTable.Project == null) return null;
            if (STNTable.Project.PlayLists != null && STNTable.Project.PlayLists.PList != null)
                for (int i = 0; i < STNTable.Project.PlayLists.PList.Length; i++)
                    if (STNTable.Project.PlayLists.PList[i].PlayItems != null)
                        for (int j = 0; j < STNTable.Project.PlayLists.PList[i].PlayItems.Length; j++)
                            if (STNTable.Project.PlayLists.PList[i].PlayItems[j].STNTable.ID != 0 &&
                                STNTable.Project.PlayLists.PList[i].PlayItems[j].STNTable.ID == STNTable.ID)
                                return STNTable.Project.PlayLists.PList[i];
            return null;
        }

        /// <summary>
        /// Returns the first play list whose IsPlayItem accepts the ID.
        /// </summary>
        public PlayList GetPlayListByPlayItem(long ID)
        {
            if (this.PList == null)
                return null;
            if (this.PList.Length == 0)
                return null;
            for (int i = 0; i < this.PList.Length; i++)
                if (this.PList[i].IsPlayItem(ID))
                    return this.PList[i];
            return null;
        }

        /// <summary>
        /// Returns the first play list whose IsSubPathOrItem accepts the ID.
        /// </summary>
        public PlayList GetPlayListBySubPath(long ID)
        {
            if (this.PList == null)
                return null;
            if (this.PList.Length == 0)
                return null;
            for (int i = 0; i < this.PList.Length; i++)
                if (this.PList[i].IsSubPathOrItem(ID))
                    return this.PList[i];
            return null;
        }

        /// <summary>
        /// First narrows to play lists that accept the ID through IsSubPathOrItem, then returns the
        /// first of their sub paths whose IsSubItem accepts it. The long ID is cast to int for that
        /// last check.
        /// </summary>
        public SubPath GetSubPathBySubPlayItem(long ID)
        {
            if (this.PList == null)
                return null;
            if (this.PList.Length == 0)
                return null;

            for (int i = 0; i < this.PList.Length; i++)
                if (this.PList[i].IsSubPathOrItem(ID) && this.PList[i].SubPaths.Length != 0)
                    for (int j = 0; j < this.PList[i].SubPaths.Length; j++)
                        if (this.PList[i].SubPaths[j].IsSubItem((int)ID))
                            return this.PList[i].SubPaths[j];
            return null;
        }

        /// <summary>
        /// Collects every play item, across all play lists, whose ClipID equals the clip's ID
        /// padded to five digits; for example, ClipID 12 matches "00012". The result is empty,
        /// never null.
        /// </summary>
        public PlayItem[] GetPlayItemsByClip(BDEditor.Project.Clips.Clip clip)
        {
            PlayItem[] playItems = new PlayItem[0];

            if (this.PList == null)
                return playItems;
            if (this.PList.Length == 0)
                return playItems;

            for (int i = 0; i < this.PList.Length; i++)
                if (this.PList[i].PlayItems != null)
                    for (int j = 0; j < this.PList[i].PlayItems.Length; j++)
                        if (this.PList[i].PlayItems[j].ClipID == clip.ClipID.ToString("00000"))
                        {
                            // The array grows by one for each hit, so the items keep play list
                            // order and then play item order.
                            Array.Resize(ref playItems, playItems.Length + 1);
                            playItems[playItems.Length - 1] = PList[i].PlayItems[j];
                        }
            return playItems;
        }

        /// <summary>
        /// Works like GetPlayItemsByClip, but a play list also counts when one of its sub paths of
        /// the four listed types has a sub play item that uses the clip. In that case all of the
        /// play list's play items are appended, and for each one that sub path is appended to
        /// subPaths. subPaths stays null if no sub path matched, and can be shorter than the result
        /// because direct play item matches add nothing to it.
        /// </summary>
        public PlayItem[] GetPlayItemsByClipIncludesSubPath(BDEditor.Project.Clips.Clip clip, out SubPath[] subPaths)
        {
            PlayItem[] playItems = new PlayItem[0];
            subPaths = null;
            if (this.PList == null)
                return playItems;
            if (this.PList.Length == 0)
                return playItems;

            for (int k = 0; k < this.PList.Length; k++)
            {
                if (this.PList[k].PlayItems != null)
                    for (int j = 0; j < this.PList[k].PlayItems.Length; j++)
                        if (this.PList[k].PlayItems[j].ClipID == clip.ClipID.ToString("00000"))
                        {
                            Array.Resize(ref playItems, playItems.Length + 1);
                            playItems[playItems.Length - 1] = PList[k].PlayItems[j];
                        }
                if (this.PList[k].SubPaths != null)
                    for (int i = 0; i < this.PList[k].SubPaths.Length; i++)
                        if (this.PList[k].SubPaths[i].SubPathType == SubPathType.InteractiveMenu ||
                            this.PList[k].SubPaths[i].SubPathType == SubPathType.In_mux_and_SyncSecondaryVideo ||
                            this.PList[k].SubPaths[i].SubPathType == SubPathType.Out_of_mux_and_AsyncSecondaryVideo ||
                            this.PList[k].SubPaths[i].SubPathType == SubPathType.Out_of_mux_and_SyncElementaryStreams)
                            if (this.PList[k].SubPaths[i].SubPlayItems != null)
                                for (int j = 0; j < this.PList[k].SubPaths[i].SubPlayItems.Length; j++)
                                    if (this.PList[k].SubPaths[i].SubPlayItems[j].ClipID == clip.ClipID.ToString("00000"))
                                    {
                                        // A play list without play items has nothing to add, so
                                        // the break leaves this sub path's loop.
                                        if (this.PList[k].PlayItems == null)
                                            break;
                                        for (int m = 0; m < this.PList[k].PlayItems.Length; m++)
                                        {
                                            Array.Resize(ref playItems, playItems.Length + 1);
                                            playItems[playItems.Length - 1] = PList[k].PlayItems[m];
                                            if (subPaths == null)
                                                subPaths = new SubPath[0];
                                            Array.Resize(ref subPaths, subPaths.Length + 1);
                                            subPaths[subPaths.Length - 1] = PList[k].SubPaths[i];
                                        }
                                        // Only the first matching sub play item of a sub path is
                                        // used, so the play list's items are added once per
                                        // matching sub path.
                                        break;
                                    }
            }
            return playItems;
        }

        
        /// <summary>
        /// Collects play items whose STN table has a Menu entry with the clip's ClipID, compared
        /// here as numbers rather than as five-digit strings. The break adds each play item at most
        /// once.
        /// </summary>
        public PlayItem[] GetPlayItemsByClipInSTN_IES(BDEditor.Project.Clips.Clip clip)
        {
            PlayItem[] playItems = new PlayItem[0];

            if (this.PList == null)
                return playItems;
            if (this.PList.Length == 0)
                return playItems;

            for (int i = 0; i < this.PList.Length; i++)
                if (this.PList[i].PlayItems != null)
                    for (int j = 0; j < this.PList[i].PlayItems.Length; j++)
                        if (this.PList[i].PlayItems[j].STNTable != null && this.PList[i].PlayItems[j].STNTable.Menu != null)
                            for (int k = 0; k < this.PList[i].PlayItems[j].STNTable.Menu.Length; k++)
                                if (this.PList[i].PlayItems[j].STNTable.Menu[k].ClipID == clip.ClipID)
                                {
                                    Array.Resize(ref playItems, playItems.Length + 1);
                                    playItems[playItems.Length - 1] = PList[i].PlayItems[j];
                                    break;
                                }
            return playItems;
        }

        /// <summary>
        /// Returns each play list that uses the clip, at most once. It checks the play items first
        /// and, only if none match, the sub play items of the sub paths. Play lists whose PlayItems
        /// is null are skipped even when a sub path uses the clip.
        /// </summary>
        public PlayList[] GetPlayListByClip(BDEditor.Project.Clips.Clip clip)
        {
            PlayList[] playList = new PlayList[0];

            if (this.PList == null)
                return playList;
            if (this.PList.Length == 0)
                return playList;

            for (int i = 0; i < this.PList.Length; i++)
                if (this.PList[i].PlayItems != null)
                {
                    // found lets the sub path search run only when no play item matched, and stops
                    // both of its loops after the first hit.
                    bool found = false;
                    for (int j = 0; j < this.PList[i].PlayItems.Length; j++)
                        if (this.PList[i].PlayItems[j].ClipID == clip.ClipID.ToString("00000"))
                        {
                            Array.Resize(ref playList, playList.Length + 1);
                            playList[playList.Length - 1] = this.PList[i];
                            found = true;
                            break;
                        }
                    if (!found)
                        if (this.PList[i].SubPaths != null)
                            for (int k = 0; k < this.PList[i].SubPaths.Length; k++)
                                if (this.PList[i].SubPaths[k].SubPlayItems != null)
                                {
                                    for (int j = 0; j < this.PList[i].SubPaths[k].SubPlayItems.Length; j++)
                                        if (this.PList[i].SubPaths[k].SubPlayItems[j].ClipID == clip.ClipID.ToString("00000"))
                                        {
                                            Array.Resize(ref playList, playList.Length + 1);
                                            playList[playList.Length - 1] = this.PList[i];
                                            found = true;
                                            break;
                                        }
                                    if (found)
                                        break;
                                }
                }
            return playList;
        }

        /// <summary>
        /// Asks each play list whether it uses the clip and records the PlayListIDs of those that
        /// do. playLists is an empty array, not null, even when false is returned.
        /// </summary>
        public bool CheckIsClipUsed(int clipID, out int[] playLists)
        {
            playLists = new int[0];
            bool found = false;
            if (this.PList == null)
                return false;
            if (this.PList.Length == 0)
                return false;
            for (int i = 0; i < this.PList.Length; i++)
                if (this.PList[i].CheckIsClipUsed(clipID))
                {
                    Array.Resize(ref playLists, playLists.Length + 1);
                    playLists[playLists.Length - 1] = this.PList[i].PlayListID;
                    found = true;
                }
            return found;
        }

        /// <summary>
        /// Rebuilds the array without any play list that has this PlayListID and returns the index
        /// it held. It returns 0 when nothing matched or the array is null or empty, and the last
        /// index when several matched. For example, IDs 5, 7 and 9 with 7 removed leave 5 and 9 and
        /// return 1.
        /// </summary>
        public int Remove(int playListID)
        {
            if (this.PList == null)
                return 0;
            if (this.PList.Length == 0)
                return 0;
            PlayList[] playLists = new PlayList[0];
            int index = 0;
            for (int i = 0; i < this.PList.Length; i++)
                if (this.PList[i].PlayListID != playListID)
                {
                    Array.Resize(ref playLists, playLists.Length + 1);
                    playLists[playLists.Length - 1] = this.PList[i];
                }
                else
                    index = i;
            this.PList = playLists;

            return index;
        }

        /// <summary>
        /// Finds the play item whose PiP data holds this entry, compared with ==, and skips null
        /// play lists and null play items along the way.
        /// </summary>
        public PlayItem GetPlayItemByPiP(PiPEntry pip)
        {
            if (pip == null)
                return null;
            if (this.PList == null)
                return null;
            for(int i = 0; i< this.PList.Length; i++)
                if (this.PList[i] != null && this.PList[i].PlayItems != null)
                    for (int j = 0; j < this.PList[i].PlayItems.Length; j++)
                        if (this.PList[i].PlayItems[j] != null && this.PList[i].PlayItems[j].PiPData != null)
                            for (int k = 0; k < this.PList[i].PlayItems[j].PiPData.Length; k++)
                                if (this.PList[i].PlayItems[j].PiPData[k].PiPEntries != null)
                                    for (int l = 0; l < this.PList[i].PlayItems[j].PiPData[k].PiPEntries.Length; l++)
                                        if (this.PList[i].PlayItems[j].PiPData[k].PiPEntries[l] == pip)
                                            return this.PList[i].PlayItems[j];
            return null;
        }

        /// <summary>
        /// Finds the play list that holds the mark and returns its play item at the mark's RefToPI
        /// index. An index out of range throws inside the try and yields null.
        /// </summary>
        public PlayItem GetPlayItemByMark(PlayMark mark)
        {
            if (mark == null)
                return null;
            if (this.PList == null)
                return null;
            try
            {
                for (int i = 0; i < this.PList.Length; i++)
                    if (this.PList[i] != null && this.PList[i].PlayItems != null && this.PList[i].TimeMarks != null)
                        for (int j = 0; j < this.PList[i].TimeMarks.Length; j++)
                            if (this.PList[i].TimeMarks[j] == mark)
                                return this.PList[i].PlayItems[mark.RefToPI];
            }
            catch { return null; }
            return null;
        }

        /// <summary>
        /// Runs the same search as GetPlayItemByMark but returns the play list itself.
        /// </summary>
        public PlayList GetPlayListByMark(PlayMark mark)
        {
            if (mark == null)
                return null;
            if (this.PList == null)
                return null;
            try
            {
                for (int i = 0; i < this.PList.Length; i++)
                    if (this.PList[i] != null && this.PList[i].PlayItems != null && this.PList[i].TimeMarks != null)
                        for (int j = 0; j < this.PList[i].TimeMarks.Length; j++)
                            if (this.PList[i].TimeMarks[j] == mark)
                                return this.PList[i];
            }
            catch { return null; }
            return null;
        }

        /// <summary>
        /// Puts the play list at index; ArrayUtils.Insert does the work on the array.
        /// </summary>
        public void InsertPlayList(PlayList playList, int index)
        {
            ArrayUtils.Insert(ref this.PList, index, playList);
        }

        /// <summary>
        /// Each play item whose ID equals one in pItems is replaced by that pItems entry, and the
        /// replaced items are returned in play list order, or null when nothing matched. Passing
        /// the returned array back in swaps the earlier items in again.
        /// </summary>
        public PlayItem[] RestorePlayItems(PlayItem[] pItems)
        {
            if (pItems == null)
                return null;
            if (PList == null) return null;
            PlayItem[] _pItems = null;
            for (int j = 0; j < this.PList.Length; j++)
                if (this.PList[j] != null && this.PList[j].PlayItems != null)
                    for (int i = 0; i < this.PList[j].PlayItems.Length; i++)
                        for (int k = 0; k < pItems.Length; k++)
                            if (this.PList[j].PlayItems[i].ID == pItems[k].ID)
                            {
                                if (_pItems == null)
                                    _pItems = new PlayItem[0];
                                Array.Resize(ref _pItems, _pItems.Length + 1);
                                _pItems[_pItems.Length - 1] = this.PList[j].PlayItems[i];
                                this.PList[j].PlayItems[i] = pItems[k];
                                break;
                            }
            return _pItems;
        }

        /// <summary>
        /// Checks each play item that uses the clip against the clip's DurationPTS and returns the
        /// items whose times are out of range. Times are rewritten and PIDs refreshed only when
        /// update is true, so with update false the method only reports. With resetOutTime, any
        /// OUTTime other than the duration also counts.
        /// </summary>
        public PlayItem[] Update(BBProject project, BDEditor.Project.Clips.Clip clip, bool update, bool resetOutTime = false)
        {
            PlayItem[] playItems = this.GetPlayItemsByClip(clip);
            PlayItem[] _playItems = new PlayItem[0];

            PlayList[] playLists = this.GetPlayListByClip(clip);
            bool playListChanged = false;

            if (playItems != null && playItems.Length != 0)
                for (int i = 0; i < playItems.Length; i++)
                {
                    if (update)
                        playItems[i].UpdatePIDs(project, clip);
                    // chached keeps an item from being added more than once when several checks
                    // fire for it.
                    bool chached = false;
                    // An empty or reversed range is reset to the whole clip; for example, IN 500
                    // and OUT 300 become IN 0 and OUT equal to the duration.
                    if (playItems[i].INTime >= playItems[i].OUTTime)
                    {
                        if (update)
                        {
                            playItems[i].INTime = 0;
                            playItems[i].OUTTime = clip.DurationPTS;
                        }
                        Array.Resize(ref _playItems, _playItems.Length + 1);
                        _playItems[_playItems.Length - 1] = playItems[i];
                        chached = true;
                    }
                    // An IN time at or past the end of the clip points at no content, so it is
                    // moved back to 0.
                    if (playItems[i].INTime >= clip.DurationPTS)
                    {
                        if (update)
                            playItems[i].INTime = 0;
                        if (!chached)
                        {
                            Array.Resize(ref _playItems, _playItems.Length + 1);
                            _playItems[_playItems.Length - 1] = playItems[i];
                            chached = true;
                        }
                    }
                    if (playItems[i].OUTTime > clip.DurationPTS|| 
                        (resetOutTime && playItems[i].OUTTime != clip.DurationPTS))
                    {
                        if (update)
                            playItems[i].OUTTime = clip.DurationPTS;
                        if (!chached)
                        {
                            Array.Resize(ref _playItems, _playItems.Length + 1);
                            _playItems[_playItems.Length - 1] = playItems[i];
                            chached = true;
                        }
                    }
                    // Checks the length against the times as earlier steps left them; when
                    // updating, an IN past the duration goes back to 0 and OUT is set to the
                    // duration minus IN.
                    if (playItems[i].OUTTime - playItems[i].INTime > clip.DurationPTS)
                    {
                        if (update)
                        {
                            if (playItems[i].INTime > clip.DurationPTS)
                                playItems[i].INTime = 0;
                            playItems[i].OUTTime = clip.DurationPTS - playItems[i].INTime;
                        }
                        if (!chached)
                        {
                            Array.Resize(ref _playItems, _playItems.Length + 1);
                            _playItems[_playItems.Length - 1] = playItems[i];
                            chached = true;
                        }
                    }
                    if (chached)
                        playListChanged = true;
                }

            // Sub play items of the dependent stereo view are realigned whenever a play item
            // changed, or whenever the clip's ApplicationType is Type4 even if nothing changed.
            if (playListChanged ||
                clip.ApplicationType == BDEditor.Project.Clips.ClipApplicationType.Type4)
                if (playLists != null)
                    for (int i = 0; i < playLists.Length; i++)
                        if (playLists[i].SubPaths != null)
                        {
                            for (int j = 0; j < playLists[i].SubPaths.Length; j++)
                            {
                                if (playLists[i].SubPaths[j].SubPathType == SubPathType.MVC_Depended_Stereo_Video &&
                                    playLists[i].SubPaths[j].SubPlayItems != null)
                                    for (int k = 0; k < playLists[i].SubPaths[j].SubPlayItems.Length; k++)
                                        try
                                        {
                                            // The k-th sub play item takes the times of the k-th
                                            // play item; a missing item throws and is skipped by
                                            // the catch.
                                            playLists[i].SubPaths[j].SubPlayItems[k].INTime = playLists[i].PlayItems[k].INTime;
                                            playLists[i].SubPaths[j].SubPlayItems[k].OUTTime = playLists[i].PlayItems[k].OUTTime;
                                        }
                                        catch { }

                                // The first sub play item of a browsable slideshow audio sub path
                                // is stretched to cover the whole clip, from 0 to DurationPTS.
                                if (playLists[i].SubPaths[j].SubPathType == SubPathType.PrimaryAudio_BrowsableSlideshow &&
                                    playLists[i].SubPaths[j].SubPlayItems != null &&
                                    playLists[i].SubPaths[j].SubPlayItems.Length != 0)
                                        try
                                        {
                                            playLists[i].SubPaths[j].SubPlayItems[0].INTime = 0;
                                            playLists[i].SubPaths[j].SubPlayItems[0].OUTTime = clip.DurationPTS;
                                        }
                                        catch { }
                            }
                        }
            return _playItems;
        }


        /// <summary>
        /// For every play item, asks its STN table to remove the stream with this clip ID and PID.
        /// Returns copies of the items that changed, or null if none did.
        /// </summary>
        public PlayItem[] RemoveFromSTN(int clipID, int PID)
        {
            PlayItem[] _playItems = null;
            for (int i = 0; i < PList.Length; i++)
            {
                for (int j = 0; j < PList[i].PlayItems.Length; j++)
                {
                    // The clone is taken before RemoveStream runs, so it keeps the table as it was
                    // before removal.
                    PlayItem pi = PList[i].PlayItems[j].Clone();
                    if (PList[i].PlayItems[j].STNTable.RemoveStream(clipID, PID))
                    {
                        if (_playItems == null)
                            _playItems = new PlayItem[0];
                        Array.Resize(ref _playItems, _playItems.Length + 1);
                        _playItems[_playItems.Length - 1] = pi;
                    }
                }
            }
            return _playItems;
        }

        /// <summary>
        /// Builds a PlayLists2 whose array holds each play list's own Clone2 result in the same
        /// order. With a null PList, the new object's array is left as its constructor made it.
        /// </summary>
        public BDEditor.Project040.PlayLists2 Clone2()
        {
            BDEditor.Project040.PlayLists2 pls2 = new BDEditor.Project040.PlayLists2();
            if (this.PList != null)
            {
                pls2.PList = new BDEditor.Project040.PlayList2[0];
                for (int i = 0; i < this.PList.Length; i++)
                {
                    Array.Resize(ref pls2.PList, pls2.PList.Length + 1);
                    pls2.PList[pls2.PList.Length - 1] = this.PList[i].Clone2();
                }
            }
            return pls2;
        }
    }
}
