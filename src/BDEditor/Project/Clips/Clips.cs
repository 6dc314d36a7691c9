/*
 * Keeps the project's Clip objects in one array that also serves as the XML serialization target,
 * and offers lookups, edits and tree rendering over it. Clips are built in two steps: AddClip
 * appends a new clip, then each Add* stream method (AddVideo, AddAudio, AddSecAudio, AddSecVideo,
 * AddPES, AddIES) fills whichever clip is last, so streams must be added right after their clip.
 * The SetEmpty methods clear one stream in the first clip holding it and return a clone taken
 * before the change, which RestoreClip can later put back by matching ID. Remove and InsertClip
 * work on array positions, Update checks clips against a VideoFile's duration, and the two ToTree
 * overloads fill a TreeView, filtering by application type.
 */
using BDEditor.Project.Data;
using BDEditor.Project.Element;
using System;
using System.Xml.Serialization;
using System.Windows.Forms;
using BDEditor.Utils;

namespace BDEditor.Project.Clips
{
    /// <summary>
    /// The array field starts null, so most methods check it first and return null, false, 0, -1 or
    /// an empty array when it is.
    /// </summary>
    [Serializable()]
    public class Clips
    {
        /// <summary>
        /// Serialized as repeated Clips elements with no wrapping array element; array order is the
        /// order used by the tree views, by the index Remove returns and by the Add* stream methods
        /// that target the last entry.
        /// </summary>
        [XmlElement("Clips")]
        public Clip[] clips = null;

        //******************************************************************
        // SetEmptyAudio
        //******************************************************************
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Clip SetEmptyAudio(long ID)
        {
            // A null list and an empty list both return null, the same result as when no clip
            // holds the stream.
            if (clips == null)
                return null;

            if (clips.Length == 0)
                return null;

            Clip returnClip = null;

            for (int i = 0; i < clips.Length; i++)
            {
                // Only the first clip holding the stream is changed; later clips with the same
                // stream ID are left alone.
                if (clips[i].IsInAudio(ID))
                {
                    // The clone is taken before SetEmptyAudio runs, so the caller gets the clip as
                    // it was and can hand it to RestoreClip to undo the change.
                    returnClip = clips[i].Clone();

                    clips[i].SetEmptyAudio(ID);

                    return returnClip;
                }
            }

            return returnClip;
        }

        //******************************************************************
        // SetEmptyPES
        //******************************************************************
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Clip SetEmptyPES(long ID)
        {
            if (clips == null)
                return null;

            if (clips.Length == 0)
                return null;

            Clip returnClip = null;

            for (int i = 0; i < clips.Length; i++)
            {
                // Same first-match pattern as SetEmptyAudio, using the PES membership test and
                // returning the pre-change clone.
                if (clips[i].IsInPES(ID))
                {
                    returnClip = clips[i].Clone();

                    clips[i].SetEmptyPES(ID);

                    return returnClip;
                }
            }

            return returnClip;
        }

        //******************************************************************
        // SetEmptyIES
        //******************************************************************
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Clip SetEmptyIES(long ID)
        {
            if (clips == null)
                return null;

            if (clips.Length == 0)
                return null;

            Clip returnClip = null;

            for (int i = 0; i < clips.Length; i++)
            {
                // Same first-match pattern, using the IES membership test; clips after the first
                // match are not touched.
                if (clips[i].IsInIES(ID))
                {
                    returnClip = clips[i].Clone();

                    clips[i].SetEmptyIES(ID);

                    return returnClip;
                }
            }

            return returnClip;
        }

        //******************************************************************
        // SetEmptySecAudio
        //******************************************************************
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Clip SetEmptySecAudio(long ID)
        {
            if (clips == null)
                return null;

            if (clips.Length == 0)
                return null;

            Clip returnClip = null;

            for (int i = 0; i < clips.Length; i++)
            {
                if (clips[i].IsInAudio(ID))
                {
                    returnClip = clips[i].Clone();

                    // As in the other SetEmpty methods, the clone from before the change is what
                    // gets returned.
                    clips[i].SetEmptySecAudio(ID);

                    return returnClip;
                }
            }

            return returnClip;
        }

        //******************************************************************
        // SetEmptySecVideo
        //******************************************************************
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Clip SetEmptySecVideo(long ID)
        {
            if (clips == null)
                return null;

            if (clips.Length == 0)
                return null;

            Clip returnClip = null;

            for (int i = 0; i < clips.Length; i++)
            {
                // The match looks at the secondary video streams themselves: IsInVideo sees them
                // only in a clip that has a primary video.
                if (clips[i].IsInSecVideo(ID))
                {
                    returnClip = clips[i].Clone();

                    clips[i].SetEmptySecVideo(ID);

                    return returnClip;
                }
            }

            return returnClip;
        }

        //******************************************************************
        // SetEmptyVideo
        //******************************************************************
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Clip SetEmptyVideo(long ID)
        {
            if (clips == null)
                return null;

            if (clips.Length == 0)
                return null;

            Clip returnClip = null;

            for (int i = 0; i < clips.Length; i++)
            {
                // Matches on the primary video test; the clip is cloned before its video is
                // emptied.
                if (clips[i].IsInVideo(ID))
                {
                    returnClip = clips[i].Clone();

                    clips[i].SetEmptyVideo(ID);

                    return returnClip;
                }
            }

            return returnClip;
        }

        //******************************************************************
        // GetMaxClipID
        //******************************************************************
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int GetMaxClipID()
        {
            // -1 stands for no clips, so a caller taking max + 1 as the next ClipID gets 0 on an
            // empty list; with ClipIDs 0, 3 and 2 the result is 3 and the next would be 4.
            int max = -1;

            if (clips == null)
                return max;

            for (int i = 0; i < clips.Length; i++)
            {
                if (clips[i].ClipID > max)
                    max = clips[i].ClipID;
            }

            return max;
        }

        //******************************************************************
        // AddClip
        //******************************************************************
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Clip AddClip(long ID, int clipID, int applicationType, int streamType, string name, string fileName)
        {
            // A null list is turned into an empty one so the resize below yields a one-element
            // array.
            if (clips == null)
                clips = new Clip[0];

            Array.Resize<Clip>(ref clips, clips.Length + 1);

            clips[clips.Length - 1] = new Clip();

            clips[clips.Length - 1].Type = ElementType.Clip;

            clips[clips.Length - 1].ID = ID;

            clips[clips.Length - 1].ClipID = clipID;

            // The int is cast to ClipApplicationType without a range check, so a number outside
            // the enum is stored as is.
            clips[clips.Length - 1].ApplicationType = (ClipApplicationType)applicationType;

            clips[clips.Length - 1].StreamType = streamType;

            clips[clips.Length - 1].Name = name;

            clips[clips.Length - 1].FileName = fileName;

            // The stored instance itself is returned, so the caller's edits change the list, and
            // the Add* stream calls that follow go to this same clip while it stays last.
            return clips[clips.Length - 1];
        }

        //******************************************************************
        // AddSecVideo
        //******************************************************************
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AddSecVideo(long streamID, long dataID, string name, int PID, long offset, long duration, BBProject project)
        {
            // Streams always go to the last clip in the array, which is the one AddClip most
            // recently appended; with no clips the call does nothing.
            if (clips == null)
                return;

            if (clips.Length == 0)
                return;

            clips[clips.Length - 1].AddSecVideo(streamID, dataID, name, PID, offset, duration, project);
        }

        //******************************************************************
        // AddAudio
        //******************************************************************
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AddAudio(long streamID, long dataID, string name, int PID, long offset, long duration, string language, BBProject project)
        {
            // As with AddSecVideo, a null or empty list drops the stream without notice.
            if (clips == null)
                return;

            if (clips.Length == 0)
                return;

            clips[clips.Length - 1].AddAudio(streamID, dataID, name, PID, offset, duration, language, project);
        }

        //******************************************************************
        // AddSecAudio
        //******************************************************************
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AddSecAudio(long streamID, long dataID, string name, int PID, long offset, long duration, string language, BBProject project)
        {
            if (clips == null)
                return;

            if (clips.Length == 0)
                return;

            clips[clips.Length - 1].AddSecAudio(streamID, dataID, name, PID, offset, duration, language, project);
        }

        //******************************************************************
        // AddPES
        //******************************************************************
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AddPES(long streamID, long dataID, string name, int PID, long offset, long duration, string language, BBProject project)
        {
            if (clips == null)
                return;

            if (clips.Length == 0)
                return;

            clips[clips.Length - 1].AddPES(streamID, dataID, name, PID, offset, duration, language, project);
        }

        //******************************************************************
        // AddIES
        //******************************************************************
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AddIES(long streamID, long dataID, string name, int PID, long offset, long duration, string language, BBProject project)
        {
            if (clips == null)
                return;

            if (clips.Length == 0)
                return;

            clips[clips.Length - 1].AddIES(streamID, dataID, name, PID, offset, duration, language, project);
        }

        //******************************************************************
        // Update
        //******************************************************************
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Clip[] Update(VideoFile video, bool update, bool returnClips)
        {
            // A null list returns null, but a list with no matching clips returns an empty array,
            // so callers must handle both.
            if (clips == null)
                return null;

            Clip[] updateClips = new Clip[0];

            for (int i = 0; i < clips.Length; i++)
            {
                bool updated = false;

                // Only clips of application type Type1 or Type8 whose primary Video links to this
                // VideoFile's ID are examined.
                if (clips[i].ApplicationType == ClipApplicationType.Type1 ||
                    clips[i].ApplicationType == ClipApplicationType.Type8)
                {
                    if (clips[i].Video != null && clips[i].Video.LinkDataID == video.ID)
                    {
                        // Example: video.Duration 900 against DurationPTS 1000 marks the clip, and
                        // with update true its DurationPTS becomes 900; a video duration of 1000
                        // or 1200 leaves the clip unmarked.
                        if (video.Duration < clips[i].DurationPTS)
                        {
                            // With update false nothing is changed and the result only reports
                            // which clips would be shortened.
                            if (update)
                                clips[i].DurationPTS = video.Duration;

                            Array.Resize<Clip>(ref updateClips, updateClips.Length + 1);

                            updateClips[updateClips.Length - 1] = clips[i];

                            updated = true;
                        }

                        // returnClips also lists linked clips that needed no change; the updated
                        // flag keeps a shortened clip from being added twice.
                        if (returnClips)
                        {
                            if (!updated)
                            {
                                Array.Resize<Clip>(ref updateClips, updateClips.Length + 1);

                                updateClips[updateClips.Length - 1] = clips[i];
                            }
                        }
                    }
                }
            }

            return updateClips;
        }

        //******************************************************************
        // ToTree
        //******************************************************************
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ToTree(TreeView treeView, BBProject project, bool noClipStreams)
        {
            // The tree is cleared before the null check, so a null list leaves an empty tree
            // rather than stale nodes.
            treeView.Nodes.Clear();

            if (clips == null)
                return;

            for (int i = 0; i < clips.Length; i++)
            {
                clips[i].ToTree(treeView, project, noClipStreams);
            }
        }

        //******************************************************************
        // Present3D
        //******************************************************************
        public bool Present3D()
        {
            if (clips == null)
                return false;

            for (int i = 0; i < clips.Length; i++)
            {
                // Stops at the first clip of application type Type8.
                if (clips[i].ApplicationType == ClipApplicationType.Type8)
                {
                    return true;
                }
            }

            return false;
        }

        //******************************************************************
        // ToTree
        //******************************************************************
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ToTree(TreeView treeView, BBProject project, bool subPlayItemOnly, bool mainTSItemOnly, int subPathType)
        {
            // Cleared first, as in the other overload, so a null list still empties the tree.
            treeView.Nodes.Clear();

            if (clips == null)
                return;

            for (int i = 0; i < clips.Length; i++)
            {
                // The subPathType checks only drop clips; a clip that passes them still has to
                // pass the subPlayItemOnly or mainTSItemOnly test below. For subPathType 3 only
                // Type5 clips remain.
                if (subPathType == 3)
                {
                    if (clips[i].ApplicationType != ClipApplicationType.Type5)
                        continue;
                }

                // For subPathType 5, 6 or 7 with subPlayItemOnly set, only Type7 and Type1 pass; a
                // Type1 clip is then shown only if HasSecondary is true, because Type1 is not in
                // the list below.
                if (subPathType == 5 || subPathType == 6 || subPathType == 7)
                {
                    if (subPlayItemOnly)
                    {
                        if (clips[i].ApplicationType != ClipApplicationType.Type7 &&
                            clips[i].ApplicationType != ClipApplicationType.Type1)
                            continue;
                    }
                }

                // subPathType 8 drops Type5 clips whatever the other flags are.
                if (subPathType == 8)
                {
                    if (clips[i].ApplicationType == ClipApplicationType.Type5)
                        continue;
                }

                // subPlayItemOnly takes precedence: when it is set, mainTSItemOnly is ignored.
                if (subPlayItemOnly)
                {
                    if (clips[i].ApplicationType == ClipApplicationType.Type4 ||
                        clips[i].ApplicationType == ClipApplicationType.Type5 ||
                        clips[i].ApplicationType == ClipApplicationType.Type6 ||
                        clips[i].ApplicationType == ClipApplicationType.Type7 ||
                        clips[i].ApplicationType == ClipApplicationType.Type8 || 
                        clips[i].HasSecondary())
                    {
                        clips[i].ToTree(treeView, project);
                    }
                }
                else
                {
                    // Example: subPathType 0, subPlayItemOnly false and mainTSItemOnly true show
                    // Type1, Type2 and Type3 clips only; with both flags false every clip is
                    // shown.
                    if (mainTSItemOnly)
                    {
                        if (clips[i].ApplicationType == ClipApplicationType.Type1 ||
                            clips[i].ApplicationType == ClipApplicationType.Type2 ||
                            clips[i].ApplicationType == ClipApplicationType.Type3)
                        {
                            clips[i].ToTree(treeView, project);
                        }
                    }
                    else
                    {
                        clips[i].ToTree(treeView, project);
                    }
                }
            }
        }

        //******************************************************************
        // GetClip
        //******************************************************************
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Clip GetClip(long ID)
        {
            // Matches the element ID, not the ClipID that GetClipByBDID uses; the first match is
            // returned.
            if (clips == null)
                return null;

            for (int i = 0; i < clips.Length; i++)
            {
                if (clips[i].ID == ID)
                    return clips[i];
            }

            return null;
        }

        //******************************************************************
        // RestoreClip
        //******************************************************************
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void RestoreClip(Clip clip)
        {
            if (clips == null)
                return;

            for (int i = 0; i < clips.Length; i++)
            {
                // Replaces the stored reference at the same index by element ID; a clip whose ID
                // is not in the list is not added.
                if (clips[i].ID == clip.ID)
                {
                    clips[i] = clip;
                    return;
                }
            }
        }

        //******************************************************************
        // GetClipByBDID
        //******************************************************************
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Clip GetClipByBDID(long ClipID)
        {
            if (clips == null)
                return null;

            for (int i = 0; i < clips.Length; i++)
            {
                // The long argument is compared with the int ClipID, so values outside the int
                // range never match.
                if (clips[i].ClipID == ClipID)
                    return clips[i];
            }

            return null;
        }

        //******************************************************************
        // GetClipsByDataID
        //******************************************************************
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Clip[] GetClipsByDataID(long streamID)
        {
            Clip[] foundClips = new Clip[0];

            if (clips == null)
                return foundClips;

            for (int i = 0; i < clips.Length; i++)
            {
                // Every clip for which IsInClip is true is collected in list order; an empty array
                // means none hold the stream.
                if (clips[i].IsInClip(streamID))
                {
                    Array.Resize<Clip>(ref foundClips, foundClips.Length + 1);

                    foundClips[foundClips.Length - 1] = clips[i];
                }
            }

            return foundClips;
        }

        //******************************************************************
        // GetClipByDataID
        //******************************************************************
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Clip GetClipByDataID(long streamID)
        {
            if (clips == null)
                return null;

            for (int i = 0; i < clips.Length; i++)
            {
                // Returns only the first clip holding the stream, where GetClipsByDataID returns
                // all of them.
                if (clips[i].IsInClip(streamID))
                    return clips[i];
            }

            return null;
        }

        //******************************************************************
        // Remove
        //******************************************************************
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int Remove(long clipID)
        {
            if (clips == null)
                return 0;

            Clip[] removeClips = new Clip[0];

            int index = 0;

            for (int i = 0; i < clips.Length; i++)
            {
                // Every clip with the given element ID is dropped, not only the first, by
                // rebuilding the array from the rest.
                if (clips[i].ID != clipID)
                {
                    Array.Resize<Clip>(ref removeClips, removeClips.Length + 1);

                    removeClips[removeClips.Length - 1] = clips[i];
                }
                else
                {
                    // index ends as the position of the last matching clip and stays 0 when
                    // nothing matched, the same value as a match at position 0. Example: IDs 7, 9,
                    // 7 with 7 removed leave [9] and return 2.
                    index = i;
                }
            }

            clips = removeClips;

            return index;
        }

        //******************************************************************
        // InsertClip
        //******************************************************************
        public void InsertClip(Clip clip, int index)
        {
            // No null or range check is made here; what happens on a null list or an index past
            // the end is up to ArrayUtils.Insert.
            ArrayUtils.Insert<Clip>(ref clips, index, clip);
        }

        //******************************************************************
        // AddVideo
        //******************************************************************
        public void AddVideo(long streamID, long dataID, string name, int PID, long offset, long duration, BBProject project, int frameRate)
        {
            // Like the other Add* stream methods, this adds to the last clip and does nothing on a
            // null or empty list; frameRate is passed on with the stream.
            if (clips == null)
                return;

            if (clips.Length == 0)
                return;

            clips[clips.Length - 1].AddVideo(streamID, dataID, name, PID, offset, duration, project, frameRate);
        }
    }
}
