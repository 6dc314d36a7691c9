/*
 * Holds one clip's set of streams: a single primary video stream plus arrays of primary audio,
 * subtitle (PES), menu (IES), secondary video and secondary audio streams. Each stream points to a
 * project asset through LinkDataID and is addressed by a PID. Add and Replace look a data ID up
 * among the project's video, audio, PES and IES assets, in that order, then call AssignAssets to
 * relink every stream to its asset and to the project. Removal rebuilds the affected array and
 * renumbers the remaining PIDs from the base of their range. The ClipID setter rewrites matching
 * clip IDs in the play lists, and frame-rate, duration and HDR queries read the project and files
 * on disk.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.IO;

using BDEditor.Constants;
using Muxer.ObjectEditorAttributes;
using BDEditor.Utils;
using BDEditor.Project.Element;
using BDEditor.Project.PlayLists;
using BDEditor.Project.Data;

namespace BDEditor.Project.Clips
{
    /// <summary>
    /// The PropertyOrder, Category, DisplayName and ReadOnly attributes on the public properties
    /// drive how a clip is shown for editing. The XmlElement and XmlAttribute attributes name the
    /// elements the clip is serialized under.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(PropertySorter))]
    public class Clip : BBElement
    {
        /// <summary>
        /// Holds the owning project, typed as Object. GetProject casts it back to BBProject. It
        /// stays null until AssignAssets runs or Clone copies it, so the members that call
        /// GetProject need one of those to have happened first.
        /// </summary>
        [XmlIgnore]
        private Object m_project;

        /// <summary>
        /// A value of -1 means no clip ID has been assigned yet. The ClipID setter only rewrites
        /// play-list references when the old value is not -1.
        /// </summary>
        private int m_ClipID;
        private int m_clipStreamType;
        private ClipApplicationType m_applicationType;
        /// <summary>
        /// Stored duration. The DurationPTS getter returns it only when the application type and
        /// streams do not supply a duration of their own.
        /// </summary>
        private long m_durationPTS;

        private string m_name, m_fileName;

        /// <summary>
        /// The single primary video stream. AddVideo replaces this object outright, while
        /// SetEmptyVideo keeps it but unlinks it from its asset.
        /// </summary>
        private ClipStream m_video;
        private LangClipStream[] m_audio;
        private LangClipStream[] m_PES;
        private LangClipStream[] m_IES;
        /// <summary>
        /// Declared as ClipStream[], unlike the audio, PES and IES arrays. init still fills it with
        /// an empty LangClipStream[], which array covariance allows.
        /// </summary>
        private ClipStream[] m_secVideo;
        private LangClipStream[] m_secAudio;

        /// <summary>
        /// Serialized as an XML attribute. The constructor sets it to 1 again, so a new clip always
        /// starts with the value 1.
        /// </summary>
        [XmlAttribute]
        public int CPSUnit = 1;

        /// <summary>
        /// Returns null until a project has been attached by AssignAssets or Clone.
        /// </summary>
        public BBProject GetProject()
        {
            return (BBProject)m_project;
        }

        /// <summary>
        /// The clip ID starts unassigned (-1). init creates empty stream arrays so that Add can
        /// read their Length before any stream exists.
        /// </summary>
        public  Clip()
        {
            m_ClipID = -1;
            CPSUnit = 1;
            init();
        }

        /// <summary>
        /// Works out the frame-rate code from the first source that answers. The order is: this
        /// clip's own video file on disk; then another clip in a play list that uses this clip;
        /// then, for Type5 clips, the first menu stream's IES file. If none answers it returns 1.
        /// For example, a clip with no video sharing a play list with clip 00001, which has video,
        /// returns clip 00001's rate.
        /// </summary>
        public int GetFrameRate(BBProject project)
        {
            if (project == null)
            {
                // Without a project there are no play lists or assets to consult, so the default
                // of 1 is returned.
                return 1;
            }
            if (Video != null && Video.Asset != null && File.Exists(Video.Asset.FileName))
            {
                return FileUtils.GetMESFrameRate(Video.Asset.FileName);
            }
            if (project.PlayLists != null && project.PlayLists.PList != null)
            {
                for (int i = 0; i < project.PlayLists.PList.Length; i++)
                {
                    // Only play lists that report this clip's ID as used are searched, and only
                    // when they have play items.
                    if (project.PlayLists.PList[i].CheckIsClipUsed(this.ClipID) &&
                       project.PlayLists.PList[i].PlayItems != null)
                    {
                        for (int j = 0; j < project.PlayLists.PList[i].PlayItems.Length; j++)
                        {
                            // Play items hold the clip ID as a string such as "00001", which is
                            // parsed as a number. long.Parse throws on a string that is not
                            // numeric.
                            Clip clip = project.Clips.GetClipByBDID(long.Parse(project.PlayLists.PList[i].PlayItems[j].ClipID));
                            // The first other clip found decides the result, even when that clip
                            // has no video. This clip itself is skipped so that it does not
                            // recurse into itself.
                            if (clip != null && clip.ClipID != this.ClipID)
                            {
                                if (clip.HasVideo() == false)
                                {
                                    return 1;
                                }
                                // HasVideo has just confirmed that the other clip's video file
                                // exists, so the recursive call returns from its first branch and
                                // does not search the play lists again.
                                return clip.GetFrameRate(project);
                            }
                        }
                    }
                }
            }
            // Any exception while reading the IES frame rate is swallowed, and the method falls
            // through to the default of 1.
            try
            {
                if (ApplicationType == ClipApplicationType.Type5 && IES != null && IES.Length > 0)
                {
                    IESFile ies = project.Assets.GetIES(IES[0].LinkDataID);
                    if (ies != null)
                    {
                        return FileUtils.GetFrameRateIES(ies.FileName);
                    }
                }
            }
            catch
            {
            }
            return 1;
        }

        /// <summary>
        /// Returns true only when there is a video stream, the stream has an asset, and the asset's
        /// file exists on disk. A stream unlinked by SetEmptyVideo has a null Asset and so reports
        /// false.
        /// </summary>
        public bool HasVideo()
        {
            if (Video == null)
            {
                return false;
            }
            if (Video.Asset == null)
            {
                return false;
            }
            if (File.Exists(Video.Asset.FileName) == false)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Applies the same three checks as HasVideo, then also requires that Extension.IsHEVC
        /// accept the file's extension.
        /// </summary>
        public bool HasVideoHEVC()
        {
            if (Video == null)
            {
                return false;
            }
            if (Video.Asset == null)
            {
                return false;
            }
            if (File.Exists(Video.Asset.FileName) == false)
            {
                return false;
            }
            if (Extension.IsHEVC(Path.GetExtension(Video.Asset.FileName)) == true)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Matches ID against either the stream's LinkDataID or its own ID. Secondary audio is
        /// covered through IsInAudio, and secondary video through IsInVideo.
        /// </summary>
        public bool IsInClip(long ID)
        {
            if (IsInVideo(ID) == true)
            { return true; }
            if (IsInAudio(ID) == true)
            { return true; }
            if (IsInPES(ID) == true)
            { return true; }
            if (IsInIES(ID) == true)
            { return true; }
            return false;
        }
        /// <summary>
        /// When there is no primary video this returns false without looking at the secondary
        /// video. IsInSecVideo checks secondary video on its own.
        /// </summary>
        public bool IsInVideo(long ID)
        {
            if (m_video == null)
            {
                return false;
            }
            if (m_video.LinkDataID == ID || m_video.ID == ID)
            { return true; }
            if (m_secVideo == null)
            {
                return false;
            }
            for (int i = 0; i < m_secVideo.Length; i++)
            {
                if (m_secVideo[i].LinkDataID == ID || m_secVideo[i].ID == ID)
                { return true; }
            }
            return false;
        }
        /// <summary>
        /// Searches the primary audio array and then the secondary audio array. Either array may be
        /// null.
        /// </summary>
        public bool IsInAudio(long ID)
        {
            if (m_audio != null)
            {
                for (int i = 0; i < m_audio.Length; i++)
                {
                    if (m_audio[i].LinkDataID == ID || m_audio[i].ID == ID)
                    { return true; }
                }
            }
            if (m_secAudio != null)
            {
                for (int i = 0; i < m_secAudio.Length; i++)
                {
                    if (m_secAudio[i].LinkDataID == ID || m_secAudio[i].ID == ID)
                    { return true; }
                }
            }
            return false;
        }
        public bool IsInIES(long ID)
        {
            return isInStreams(ID, m_IES);
        }
        public bool IsInPES(long ID)
        {
            return isInStreams(ID, m_PES);
        }
        /// <summary>
        /// Unlike IsInVideo, this does not depend on whether a primary video stream exists.
        /// </summary>
        public bool IsInSecVideo(long ID)
        {
            return isInStreams(ID, m_secVideo);
        }

        /// <summary>
        /// Only secondary video counts here; secondary audio alone does not make this return true.
        /// </summary>
        public bool HasSecondary()
        {
            if (SecVideo != null && SecVideo.Length > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The audio, PES and IES arrays are passed in as ClipStream[] through array covariance,
        /// because LangClipStream derives from ClipStream. Null and empty arrays both give false.
        /// </summary>
        private bool isInStreams(long ID, ClipStream[] streams)
        {
            if (streams == null)
            { return false; }
            if (streams.Length == 0)
            { return false; }
            for (int i = 0; i < streams.Length; i++)
            {
                if (streams[i].LinkDataID == ID || streams[i].ID == ID)
                { return true; }
            }
            return false;
        }

        /// <summary>
        /// The SetEmpty methods blank matching streams in place. Each stream keeps its slot in the
        /// array and its PID, whereas removeStream shrinks the array and renumbers.
        /// </summary>
        public void SetEmptyAudio(long ID)
        {
            setEmpty(m_audio, ID);
        }
        public void SetEmptyPES(long ID)
        {
            setEmpty(m_PES, ID);
        }
        public void SetEmptyIES(long ID)
        {
            setEmpty(m_IES, ID);
        }
        public void SetEmptySecAudio(long ID)
        {
            setEmpty(m_secAudio, ID);
        }
        public void SetEmptySecVideo(long ID)
        {
            setEmpty(m_secVideo, ID);
        }

        /// <summary>
        /// Matches on LinkDataID only, not on the stream's own ID. Every matching stream is marked
        /// empty, and its data link and asset are cleared. The array object is changed in place, so
        /// the field that was passed in sees the changes.
        /// </summary>
        private void setEmpty(ClipStream[] streams, long ID)
        {
            if (streams == null)
            { return; }
            if (streams.Length == 0)
            { return; }
            for (int i = 0; i < streams.Length; i++)
            {
                if (streams[i].LinkDataID == ID)
                {
                    streams[i].EmptyStream = true;
                    streams[i].LinkDataID = 0;
                    streams[i].Asset = null;
                }
            }
        }

        /// <summary>
        /// Turns the secondary video array into a LangClipStream array using ToLangClipStream, so
        /// that removeStream can treat it like the other stream kinds. A null array gives null.
        /// </summary>
        private LangClipStream[] reassignStr(ClipStream[] streams)
        {
            if (streams == null)
            {
                return null;
            }
            LangClipStream[] result = new LangClipStream[streams.Length];
            for (int i = 0; i < streams.Length; i++)
            {
                result[i] = streams[i].ToLangClipStream();
            }
            return result;
        }

        /// <summary>
        /// Renumbers the PES and IES streams by their position, from the HDR base or the SDR base
        /// according to the primary video asset's IsHDR. Nothing changes when there is no video, no
        /// project, or no matching video asset.
        /// </summary>
        private void recalcPIDs(BBProject project)
        {
            if (Video == null)
            {
                return;
            }
            if (project == null)
            {
                return;
            }
            VideoFile vFile = project.Assets.GetVideo(Video.LinkDataID);
            if (vFile == null)
            {
                return;
            }
            if (PES != null)
            {
                for (int i = 0; i < PES.Length; i++)
                {
                    if (vFile.IsHDR())
                    {
                        PES[i].PID = StreamID.Presentation_Graphics_0_streamHDR + i;
                    }
                    else
                    {
                        PES[i].PID = StreamID.Presentation_Graphics_0_stream + i;
                    }
                }
            }

            if (IES != null)
            {
                for (int i = 0; i < IES.Length; i++)
                {
                    if (vFile.IsHDR())
                    {
                        IES[i].PID = StreamID.Interactive_Graphics_0_streamHDR + i;
                    }
                    else
                    {
                        IES[i].PID = StreamID.Interactive_Graphics_0_stream + i;
                    }
                }
            }
        }

        /// <summary>
        /// Builds a new primary video stream in place of any existing one, sets the clip's duration
        /// to the video's duration, and moves the subtitle and menu PIDs into the range that
        /// matches the new video. It returns the PID, or 0 when canAdd refuses; Add treats 0 as
        /// failure.
        /// </summary>
        public int AddVideo(long streamID, long dataID, string name, int PID, long offset, long duration, BBProject project, int frameRate)
        {
            if (canAdd(project, dataID) == false)
                return 0;

            Video = new ClipStream();
            Video.Type = ElementType.ClipVideo;
            Video.Name = name;
            Video.ID = streamID;
            Video.LinkDataID = dataID;
            Video.PID = PID;
            Video.Offset = offset;
            Video.DurationPTS = duration;
            Video.SetProject(project);
            Video.SetFrameRate(frameRate);
            DurationPTS = duration;
            recalcPIDs(project);
            return Video.PID;
        }

        /// <summary>
        /// Uses the project stored on the clip, so it needs AssignAssets or Clone to have run. The
        /// overload below takes the project as an argument instead.
        /// </summary>
        public bool IsHDR()
        {
            if (Video != null)
            {
                VideoFile vFile = GetProject().Assets.GetVideo(Video.LinkDataID);
                if (vFile != null)
                {
                    return vFile.IsHDR();
                }
            }
            return false;
        }
        public bool IsHDR(BBProject project)
        {
            if (Video != null)
            {
                VideoFile vFile = project.Assets.GetVideo(Video.LinkDataID);
                if (vFile != null)
                {
                    return vFile.IsHDR();
                }
            }
            return false;
        }

        /// <summary>
        /// init runs first so that every stream array exists before its Length is used. The stream
        /// kind is taken from the first asset lookup that succeeds: video, then audio, then PES,
        /// then IES. The PID is the base of the range plus the current count. For example, an SDR
        /// clip that already has two subtitles gets Presentation_Graphics_0_stream + 2. The method
        /// returns 0 when the data ID matches no asset or canAdd refuses.
        /// </summary>
        public int Add(long dataID, BBProject project, bool toSecondary)
        {
            init();
            int ret = 0;
            VideoFile vFile = project.Assets.GetVideo(dataID);
            if (vFile != null)
            {
                if (toSecondary == true)
                {
                    // Secondary HEVC video is numbered from VideoDolbyVision. removeStream
                    // renumbers such streams inside that same range.
                    if (Extension.IsHEVC(Path.GetExtension(vFile.FileName)) == true)
                    {
                        ret = AddSecVideo(project.GetID(), dataID, Path.GetFileName(vFile.FileName), StreamID.VideoDolbyVision + m_secVideo.Length, 0, vFile.Duration, project);
                    }
                    else
                    {
                        ret = AddSecVideo(project.GetID(), dataID, Path.GetFileName(vFile.FileName), StreamID.Video_Secondary_00 + m_secVideo.Length, 0, vFile.Duration, project);
                    }
                }
                else
                {
                    if (Extension.IsMVC(Path.GetExtension(vFile.FileName)) == true)
                    {
                        // canAdd is checked before ApplicationType is switched to Type8, so a
                        // refused add leaves the type unchanged.
                        if (canAdd(project, dataID) == false)
                        {
                            return 0;
                        }
                        ApplicationType = ClipApplicationType.Type8;
                        ret = AddVideo(project.GetID(), dataID, Path.GetFileName(vFile.FileName), StreamID.VideoMVC_Primary, 0, vFile.Duration, project, vFile.GetFrameRate());
                    }
                    else
                    {
                        ret = AddVideo(project.GetID(), dataID, Path.GetFileName(vFile.FileName), StreamID.Video_Primary, 0, vFile.Duration, project, vFile.GetFrameRate());
                    }
                }
            }
            else
            {
                AudioFile audio = project.Assets.GetAudio(dataID);
                if (audio != null)
                {
                    if (toSecondary == true)
                    {
                        ret = AddSecAudio(project.GetID(), dataID, Path.GetFileName(audio.FileName), StreamID.Audio_Secondary_00 + m_secAudio.Length, 0, audio.Duration, audio.Language, project);
                    }
                    else
                    {
                        ret = AddAudio(project.GetID(), dataID, Path.GetFileName(audio.FileName), StreamID.Audio_0_Primary + Audio.Length, 0, audio.Duration, audio.Language, project);
                    }
                }
                else
                {
                    PESFile pes = project.Assets.GetPES(dataID);
                    if (pes != null)
                    {
                        // The subtitle PID range follows the HDR state of the current primary
                        // video. If video is added later, recalcPIDs moves existing subtitles into
                        // the matching range.
                        if (IsHDR())
                        {
                            ret = AddPES(project.GetID(), dataID, Path.GetFileName(pes.FileName), StreamID.Presentation_Graphics_0_streamHDR + PES.Length, pes.StartTime, pes.Duration, pes.Language, project);
                        }
                        else
                        {
                            ret = AddPES(project.GetID(), dataID, Path.GetFileName(pes.FileName), StreamID.Presentation_Graphics_0_stream + PES.Length, pes.StartTime, pes.Duration, pes.Language, project);
                        }
                    }
                    else
                    {
                        IESFile ies = project.Assets.GetIES(dataID);
                        if (ies != null)
                        {
                            if (IsHDR())
                            {
                                ret = AddIES(project.GetID(), dataID, Path.GetFileName(ies.FileName), StreamID.Interactive_Graphics_0_streamHDR + IES.Length, ies.StartTime, ies.Duration, ies.Language, project);
                            }
                            else
                            {
                                ret = AddIES(project.GetID(), dataID, Path.GetFileName(ies.FileName), StreamID.Interactive_Graphics_0_stream + IES.Length, ies.StartTime, ies.Duration, ies.Language, project);
                            }
                        }
                    }
                }
            }
            // A stream was added, so every stream is relinked to its asset and to the project,
            // including the new one.
            if (ret != 0)
            {
                AssignAssets(project, project);
            }
            return ret;
        }

        /// <summary>
        /// startPID chooses both the array to edit and the base PID used for renumbering. Survivors
        /// are copied into a new array. Each is then numbered base plus its index, and the new PID
        /// is written back to its asset. It returns whether anything was removed; a null or empty
        /// array gives false and changes nothing.
        /// </summary>
        private bool removeStream(long ID, BBProject project, int startPID, int PID)
        {
            LangClipStream[] streams = null;
            if (BDEditor.Constants.StreamID.IsPrimaryAudio(startPID))
            {
                streams = m_audio;
            }
            if (BDEditor.Constants.StreamID.IsSecondaryAudio(startPID))
            {
                streams = m_secAudio;
            }
            if (BDEditor.Constants.StreamID.IsPresentation(startPID))
            {
                streams = m_PES;
            }
            if (BDEditor.Constants.StreamID.IsInteractive(startPID))
            {
                streams = m_IES;
            }
            if (BDEditor.Constants.StreamID.IsSecondaryVideo(startPID))
            {
                streams = reassignStr(m_secVideo);
            }
            if (streams == null)
            { return false; }
            if (streams.Length == 0)
            { return false; }

            bool found = false;
            // The result grows one element at a time, so it stays an empty array, never null, when
            // every stream is removed.
            LangClipStream[] ret = new LangClipStream[0];
            // PID 0 acts as a wildcard: every stream linked to ID is removed. For example, an
            // audio asset added twice goes completely. A nonzero PID removes only the stream
            // matching both ID and PID.
            if (PID == 0)
            {
                for (int i = 0; i < streams.Length; i++)
                {
                    if (streams[i].LinkDataID != ID)
                    {
                        Array.Resize(ref ret, ret.Length + 1);
                        ret[ret.Length - 1] = streams[i];
                    }
                    else
                    {
                        found = true;
                    }
                }
            }
            else
            {
                for (int i = 0; i < streams.Length; i++)
                {
                    if (streams[i].LinkDataID != ID || streams[i].PID != PID)
                    {
                        Array.Resize(ref ret, ret.Length + 1);
                        ret[ret.Length - 1] = streams[i];
                    }
                    else
                    {
                        found = true;
                    }
                }
            }
            for (int i = 0; i < ret.Length; i++)
            {
                // Renumbering closes any gap. Removing the second of three audio streams leaves
                // PIDs 4352 and 4353. Secondary video added from the HEVC base stays in that range.
                ret[i].PID = (StreamID.IsSecondaryVideo(startPID) && !StreamID.IsSecondaryVideo(ret[i].PID) ? StreamID.VideoDolbyVision : startPID) + i;

                // Looks up the asset behind each surviving stream so that the asset's PID stays
                // equal to the stream's new PID. If the lookup finds nothing, no asset is updated.
                BBFile file = null;
                if (BDEditor.Constants.StreamID.IsAudio(startPID))
                {
                    file = project.Assets.GetAudio(ret[i].LinkDataID);
                }
                if (BDEditor.Constants.StreamID.IsVideo(startPID))
                {
                    file = project.Assets.GetVideo(ret[i].LinkDataID);
                }
                if (BDEditor.Constants.StreamID.IsPresentation(startPID))
                {
                    file = project.Assets.GetPES(ret[i].LinkDataID);
                }
                if (BDEditor.Constants.StreamID.IsInteractive(startPID))
                {
                    file = project.Assets.GetIES(ret[i].LinkDataID);
                }

                if (file != null)
                {
                    file.PID = ret[i].PID;
                }
            }

            // The rebuilt array replaces the field for the selected kind. For secondary video,
            // m_secVideo now holds the LangClipStream elements produced by reassignStr.
            if (BDEditor.Constants.StreamID.IsPrimaryAudio(startPID))
            {
                m_audio = ret;
            }
            if (BDEditor.Constants.StreamID.IsSecondaryAudio(startPID))
            {
                m_secAudio = ret;
            }
            if (BDEditor.Constants.StreamID.IsPresentation(startPID))
            {
                m_PES = ret;
            }

            if (BDEditor.Constants.StreamID.IsInteractive(startPID))
            {
                m_IES = ret;
            }
            if (BDEditor.Constants.StreamID.IsSecondaryVideo(startPID))
            {
                m_secVideo = ret;
            }

            return found;
        }

        /// <summary>
        /// Primary audio streams are renumbered from Audio_0_Primary.
        /// </summary>
        public bool RemovePrimaryAudio(long ID, BBProject project, int PID)
        {
            return removeStream(ID, project, StreamID.Audio_0_Primary, PID);
        }
        /// <summary>
        /// Secondary audio streams are renumbered from Audio_Secondary_00.
        /// </summary>
        public bool RemoveSecondaryAudio(long ID, BBProject project, int PID)
        {
            return removeStream(ID, project, StreamID.Audio_Secondary_00, PID);
        }
        /// <summary>
        /// An HDR-range PID, or PID 0 on an HDR clip, renumbers the remaining subtitles from the
        /// HDR base. Any other PID renumbers them from the SDR base.
        /// </summary>
        public bool RemovePES(long ID, BBProject project, int PID)
        {
            if (BDEditor.Constants.StreamID.IsPresentationHDR(PID) || (PID == 0 && IsHDR(project)))
            {
                return removeStream(ID, project, StreamID.Presentation_Graphics_0_streamHDR, PID);
            }
            else
            {
                return removeStream(ID, project, StreamID.Presentation_Graphics_0_stream, PID);
            }
        }
        /// <summary>
        /// Unlike RemovePES, the renumbering base depends only on the clip's current HDR state,
        /// never on the PID passed in.
        /// </summary>
        public bool RemoveIES(long ID, BBProject project, int PID)
        {
            return removeStream(ID, project, IsHDR(project) ? StreamID.Interactive_Graphics_0_streamHDR : StreamID.Interactive_Graphics_0_stream, PID);
        }
        /// <summary>
        /// Starts from Video_Secondary_00. Streams that are not in the secondary video range are
        /// renumbered from VideoDolbyVision instead.
        /// </summary>
        public bool RemoveSecondaryVideo(long ID, BBProject project, int PID)
        {
            return removeStream(ID, project, StreamID.Video_Secondary_00, PID);
        }

        /// <summary>
        /// Unlinks the primary video from its asset but keeps the stream object. This happens only
        /// when its LinkDataID matches.
        /// </summary>
        public void SetEmptyVideo(long ID)
        {
            if (m_video == null)
            { return; }
            if (m_video.LinkDataID == ID)
            {
                m_video.EmptyStream = true;
                m_video.LinkDataID = 0;
                m_video.Asset = null;
            }
        }
        /// <summary>
        /// Clears the link the same way as SetEmptyVideo and then drops the stream, so Video
        /// becomes null. It returns false when nothing matched.
        /// </summary>
        public bool RemoveVideo(long ID)
        {
            if (m_video == null)
            { return false; }
            if (m_video.LinkDataID == ID)
            {
                m_video.EmptyStream = true;
                m_video.LinkDataID = 0;
                m_video.Asset = null;
                m_video = null;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns 0 for a null or empty array, so a negative duration never wins.
        /// </summary>
        private long getMaxDuration(ClipStream[] streams)
        {
            if (streams == null)
            {
                return 0;
            }
            long max = 0;
            for (int i = 0; i < streams.Length; i++)
            {
                if (streams[i].DurationPTS > max)
                {
                    max = streams[i].DurationPTS;
                }
            }
            return max;
        }

        /// <summary>
        /// Takes the largest of the stored duration field (not the DurationPTS getter) and the
        /// duration of every stream. For example, with a field of 0, video at 900000 and one audio
        /// stream at 950000, it returns 950000.
        /// </summary>
        public long GetMaxDuration()
        {
            long max = m_durationPTS;
            if (m_video != null)
            {
                if (m_video.DurationPTS > max)
                {
                    max = m_video.DurationPTS;
                }
            }

            long max_str = getMaxDuration(m_audio);
            if (max_str > max)
            {
                max = max_str;
            }

            max_str = getMaxDuration(m_PES);
            if (max_str > max)
            {
                max = max_str;
            }

            max_str = getMaxDuration(m_IES);
            if (max_str > max)
            {
                max = max_str;
            }

            max_str = getMaxDuration(m_secVideo);
            if (max_str > max)
            {
                max = max_str;
            }

            max_str = getMaxDuration(m_secAudio);
            if (max_str > max)
            {
                max = max_str;
            }
            return max;
        }

        /// <summary>
        /// Returns the language of the first primary audio stream with this PID, or an empty string
        /// when there is none.
        /// </summary>
        public string GetPrimaryAudioLanguage(int PID)
        {
            if (this.Audio == null)
            {
                return "";
            }
            for (int a = 0; a < this.Audio.Length; a++)
            {
                if (this.Audio[a].PID == PID)
                {
                    return this.Audio[a].Language;
                }
            }
            return "";
        }


        [PropertyOrder(10)]
        [ReadOnly(false)]
        [Category("Asset")]
        [DisplayName("Name")]
        [Description("")]
        public string Name
        {
            get
            {
                return m_name;
            }
            set
            {
                m_name = value;
            }
        }
        /// <summary>
        /// Returning false tells TypeDescriptor-based tools that Name has no value worth persisting
        /// or marking as changed.
        /// </summary>
        private bool ShouldSerializeName()
        {
            return false;
        }

        [DisplayName("FileName")]
        [ReadOnly(true)]
        [Category("Asset")]
        [Description("")]
        [PropertyOrder(20)]
        public string FileName
        {
            get
            {
                return m_fileName;
            }
            set
            {
                m_fileName = value;
            }
        }

        /// <summary>
        /// The setter refuses, with a warning box, a value that another clip already uses.
        /// Otherwise, when an assigned ID changes, it rewrites matching play items and sub play
        /// items to the new value formatted as five digits; for example, 7 becomes "00007". It then
        /// derives FileName, such as "00007" plus Extension.M2TS. SetClipID skips all of these
        /// steps.
        /// </summary>
        [PropertyOrder(50)]
        [Category("Properties")]
        [Description("")]
        [ReadOnly(false)]
        [DisplayName("ClipID")]
        public int ClipID
        {
            get
            {
                return m_ClipID;
            }
            set
            {
                // The duplicate check needs the project and its clip list. Clips whose ID equals
                // this clip's current ID are skipped, which includes this clip itself.
                if (m_project != null &&
                    GetProject().Clips != null &&
                    GetProject().Clips.clips != null &&
                    GetProject().Clips.clips.Length > 0)
                {
                    for (int i = 0; i < GetProject().Clips.clips.Length; i++)
                    {
                        if (GetProject().Clips.clips[i].ClipID != m_ClipID &&
                            GetProject().Clips.clips[i].ClipID == value)
                        {
                            MessageBox.Show(BDEditor.Constants.MessageBoxText.ClipIDUsed, BDEditor.Constants.MessageBoxText.ClipIDUsedHeader, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return;
                        }
                    }
                }
                if (m_ClipID != -1 && m_ClipID != value)
                {
                    if (this.GetProject() != null && this.GetProject().PlayLists != null && GetProject().PlayLists.PList != null)
                    {
                        for (int i = 0; i < GetProject().PlayLists.PList.Length; i++)
                        {
                            if (GetProject().PlayLists.PList[i].PlayItems != null && GetProject().PlayLists.PList[i].PlayItems.Length > 0)
                            {
                                for (int j = 0; j < GetProject().PlayLists.PList[i].PlayItems.Length; j++)
                                {
                                    // Play item clip IDs are compared numerically, so "00007"
                                    // matches 7. int.Parse throws if a stored ID is not numeric.
                                    if (int.Parse(GetProject().PlayLists.PList[i].PlayItems[j].ClipID) == m_ClipID)
                                    {
                                        GetProject().PlayLists.PList[i].PlayItems[j].ClipID = value.ToString("00000");
                                    }
                                }
                            }
                            if ((GetProject().PlayLists.PList[i].SubPaths != null) && (GetProject().PlayLists.PList[i].SubPaths.Length > 0))
                            {
                                for (int j = 0; j < GetProject().PlayLists.PList[i].SubPaths.Length; j++)
                                {
                                    if (GetProject().PlayLists.PList[i].SubPaths[j].SubPlayItems != null)
                                    {
                                        for (int k = 0; k < GetProject().PlayLists.PList[i].SubPaths[j].SubPlayItems.Length; k++)
                                        {
                                            if (int.Parse(GetProject().PlayLists.PList[i].SubPaths[j].SubPlayItems[k].ClipID) == m_ClipID)
                                            {
                                                GetProject().PlayLists.PList[i].SubPaths[j].SubPlayItems[k].ClipID = value.ToString("00000");
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // FileName is recomputed even when the value has not changed.
                m_ClipID = value;
                this.FileName = value.ToString("00000") + Extension.M2TS;
            }
        }
        private bool ShouldSerializeClipID()
        {
            return false;
        }

        [PropertyOrder(60)]
        [DisplayName("StreamType")]
        [Category("Properties")]
        [ReadOnly(true)]
        [Description("")]
        public int StreamType
        {
            get
            {
                return m_clipStreamType;
            }
            set
            {
                m_clipStreamType = value;
            }
        }

        [ReadOnly(true)]
        [TypeConverter(typeof(EnumTypeConverter))]
        [DisplayName("ApplicationType")]
        [PropertyOrder(70)]
        [Category("Properties")]
        [Description("")]
        public ClipApplicationType ApplicationType
        {
            get
            {
                return m_applicationType;
            }
            set
            {
                m_applicationType = value;
            }
        }

        /// <summary>
        /// For Type1 and Type8 clips with video, the getter returns the video's duration. For Type4
        /// clips with an audio array, it returns the longest audio duration; for example, audio at
        /// 100 and 300 gives 300, and an empty array gives 0. In every other case the stored field
        /// is returned. The setter always writes the field, so for those types a value that is set
        /// may not be the one read back.
        /// </summary>
        [PropertyOrder(80)]
        [Description("")]
        [DisplayName("DurationPTS")]
        [Category("Properties")]
        [ReadOnly(true)]
        public long DurationPTS
        {
            get
            {
                if (this.ApplicationType == ClipApplicationType.Type1 ||
                    this.ApplicationType == ClipApplicationType.Type8)
                {
                    if (Video != null)
                    {
                        return this.Video.DurationPTS;
                    }
                }
                if (this.ApplicationType == ClipApplicationType.Type4)
                {
                    if (this.Audio != null)
                    {
                        return getMaxDuration(this.Audio);
                    }
                }
                return m_durationPTS;
            }
            set
            {
                m_durationPTS = value;
            }
        }

        /// <summary>
        /// Formats the effective DurationPTS, not the stored field, as real time.
        /// </summary>
        [ReadOnly(true)]
        [Category("Properties")]
        [Description("")]
        [DisplayName("Duration (Real time)")]
        [PropertyOrder(90)]
        public string DurationReal
        {
            get
            {
                return BDEditor.Utils.Times.PTStoStr(DurationPTS);
            }
        }

        [Description("")]
        [DisplayName("Video")]
        [ReadOnly(true)]
        [PropertyOrder(150)]
        [XmlElement("Video")]
        [Category("Streams")]
        public ClipStream Video
        {
            get
            {
                return m_video;
            }
            set
            {
                m_video = (ClipStream)value;
            }
        }
        [XmlElement("Audio")]
        [TypeConverter(typeof(ArrayTypeConverter))]
        [PropertyOrder(160)]
        [Category("Streams")]
        [Description("")]
        [DisplayName("Audio")]
        [ReadOnly(true)]
        public LangClipStream[] Audio
        {
            get
            {
                return m_audio;
            }
            set
            {
                m_audio = (LangClipStream[])value;
            }
        }
        /// <summary>
        /// Stored in XML as "Subtitles"; the menu array below is stored as "Menu".
        /// </summary>
        [DisplayName("Subtitles")]
        [ReadOnly(true)]
        [TypeConverter(typeof(ArrayTypeConverter))]
        [Description("")]
        [PropertyOrder(170)]
        [Category("Streams")]
        [XmlElement("Subtitles")]
        public LangClipStream[] PES
        {
            get
            {
                return m_PES;
            }
            set
            {
                m_PES = value;
            }
        }
        [TypeConverter(typeof(ArrayTypeConverter))]
        [XmlElement("Menu")]
        [PropertyOrder(180)]
        [Category("Streams")]
        [ReadOnly(true)]
        [DisplayName("Menu")]
        [Description("")]
        public LangClipStream[] IES
        {
            get
            {
                return m_IES;
            }
            set
            {
                m_IES = value;
            }
        }
        [Description("")]
        [DisplayName("Secondary Video")]
        [ReadOnly(true)]
        [Category("Streams")]
        [PropertyOrder(190)]
        [XmlElement("SecVideo")]
        [TypeConverter(typeof(ArrayTypeConverter))]
        public ClipStream[] SecVideo
        {
            get
            {
                return m_secVideo;
            }
            set
            {
                m_secVideo = (ClipStream[])value;
            }
        }
        [TypeConverter(typeof(ArrayTypeConverter))]
        [DisplayName("Secondary Audio")]
        [PropertyOrder(200)]
        [XmlElement("SecAudio")]
        [Category("Streams")]
        [ReadOnly(true)]
        [Description("")]
        public LangClipStream[] SecAudio
        {
            get
            {
                return m_secAudio;
            }
            set
            {
                m_secAudio = (LangClipStream[])value;
            }
        }

        /// <summary>
        /// Assigns the ID directly, with no duplicate check, no play-list rewrite and no FileName
        /// update. Clone relies on this.
        /// </summary>
        public void SetClipID(int clipID)
        {
            m_ClipID = clipID;
        }

        /// <summary>
        /// Clears and rebuilds the clip node. Its icon index depends on the application type:
        /// Type1, Type2 and Type3 override the default. The video child is added only while its
        /// asset still exists in the project. The other streams are listed without an asset check,
        /// each kind with its own icon index. Passing noClipStreams true leaves only the clip node.
        /// </summary>
        public TreeNode ToTree(TreeNode nodeClip, BBProject project, bool noClipStreams)
        {
            nodeClip.Nodes.Clear();
            nodeClip.Text = this.Name;
            nodeClip.ImageIndex = 3;
            nodeClip.SelectedImageIndex = 3;
            nodeClip.Tag = this;

            if (this.ApplicationType == ClipApplicationType.Type1)
            {
                nodeClip.ImageIndex = 9;
                nodeClip.SelectedImageIndex = 9;
            }
            if (this.ApplicationType == ClipApplicationType.Type2)
            {
                nodeClip.ImageIndex = 1;
                nodeClip.SelectedImageIndex = 1;
            }
            if (this.ApplicationType == ClipApplicationType.Type3)
            {
                nodeClip.ImageIndex = 2;
                nodeClip.SelectedImageIndex = 2;
            }

            if (noClipStreams == false)
            {

                if (Video != null && project.Assets.GetVideo(Video.LinkDataID) != null)
                {
                    TreeNode node = new TreeNode();
                    node.Text = this.Video.Name;
                    node.Tag = Video;
                    nodeClip.Nodes.Add(node);
                }

                streamsToTree(Audio, 4, nodeClip);
                streamsToTree(PES, 5, nodeClip);
                streamsToTree(IES, 6, nodeClip);
                streamsToTree(SecVideo, 7, nodeClip);
                streamsToTree(SecAudio, 8, nodeClip);
            }
            return nodeClip;
        }

        /// <summary>
        /// Adds one child per stream, using the stream's name as the text and the stream itself as
        /// the Tag. A null array adds nothing.
        /// </summary>
        private void streamsToTree(ClipStream[] streams, int imageIndex, TreeNode nodeClip)
        {
            if (streams != null)
            {
                for (int i = 0; i < streams.Length; i++)
                {
                    TreeNode node = new TreeNode();
                    node.Text = streams[i].Name;
                    node.ImageIndex = imageIndex;
                    node.SelectedImageIndex = imageIndex;
                    node.Tag = streams[i];
                    nodeClip.Nodes.Add(node);
                }
            }
        }

        /// <summary>
        /// When streams are hidden, check boxes are switched on for the whole tree view, not just
        /// this node. The node is added at the root level.
        /// </summary>
        public TreeNode ToTree(TreeView treeView, BBProject project, bool noClipStreams)
        {
            TreeNode node = new TreeNode();

            if (noClipStreams == true)
            {
                treeView.CheckBoxes = true;
            }
            node = ToTree(node, project, noClipStreams);
            treeView.Nodes.Add(node);

            return node;
        }

        /// <summary>
        /// Always includes the stream children and does not touch the view's check box setting.
        /// </summary>
        public TreeNode ToTree(TreeView treeView, BBProject project)
        {
            TreeNode node = new TreeNode();
            node = ToTree(node, project, false);
            treeView.Nodes.Add(node);
            return node;
        }

        /// <summary>
        /// Replaces only null arrays with empty ones, so existing streams are kept. m_video is left
        /// as it is.
        /// </summary>
        private void init()
        {
            if (m_audio == null)
            {
                m_audio = new LangClipStream[0];
            }
            if (m_PES == null)
            {
                m_PES = new LangClipStream[0];
            }

            if (m_IES == null)
            {
                m_IES = new LangClipStream[0];
            }

            if (m_secVideo == null)
            {
                m_secVideo = new LangClipStream[0];
            }

            if (m_secAudio == null)
            {
                m_secAudio = new LangClipStream[0];
            }
        }

        /// <summary>
        /// Changes the first stream that matches both the data link and the PID, and reports
        /// whether one was found.
        /// </summary>
        private bool replaceLanguage(LangClipStream[] streams, long dataID, string newLanguage, int PID)
        {
            if (streams == null)
            {
                return false;
            }
            for (int i = 0; i < streams.Length; i++)
            {
                if (streams[i].LinkDataID == dataID && streams[i].PID == PID)
                {
                    streams[i].Language = newLanguage;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// First updates the STN tables of play items that reference this clip, and of those that
        /// reference it through their IES STN entries. It does so only when this clip has a stream
        /// for dataID with exactly this PID. It then updates the clip's own stream, searching
        /// primary audio, PES, IES and secondary audio in that order, and stops at the first match.
        /// The project and its play lists must be attached.
        /// </summary>
        public void ReplaceLanguage(long dataID, string newLanguage, int PID)
        {
            PlayItem[] pitems = this.GetProject().PlayLists.GetPlayItemsByClip(this);
            for (int i = 0; i < pitems.Length; i++)
            {
                int[] PIDs = getPID(dataID);
                for (int j = 0; j < PIDs.Length; j++)
                {
                    if (PIDs[j] == PID)
                    {
                        pitems[i].STNTable.SetSTNStreamLanguage(dataID, PIDs[j], newLanguage);
                    }
                }
            }

            pitems = this.GetProject().PlayLists.GetPlayItemsByClipInSTN_IES(this);
            for (int i = 0; i < pitems.Length; i++)
            {
                int[] PIDs = getPID(dataID);
                for (int j = 0; j < PIDs.Length; j++)
                {
                    if (PIDs[j] == PID)
                    {
                        pitems[i].STNTable.SetSTNStreamLanguage(dataID, PIDs[j], newLanguage);
                    }
                }
            }

            if (replaceLanguage(this.m_audio, dataID, newLanguage, PID))
            {
                return;
            }
            if (replaceLanguage(this.m_PES, dataID, newLanguage, PID))
            {
                return;
            }
            if (replaceLanguage(this.m_IES, dataID, newLanguage, PID))
            {
                return;
            }
            if (replaceLanguage(this.m_secAudio, dataID, newLanguage, PID))
            {
                return;
            }
        }

        /// <summary>
        /// Appends the PID of every stream linked to dataID. PIDs is passed by ref because
        /// Array.Resize replaces the array.
        /// </summary>
        private void getPID(long dataID, ClipStream[] streams, ref int[] PIDs)
        {
            if (streams == null)
            {
                return;
            }
            if (streams.Length == 0)
            {
                return;
            }
            for (int i = 0; i < streams.Length; i++)
            {
                if (streams[i].LinkDataID == dataID)
                {
                    Array.Resize(ref PIDs, PIDs.Length + 1);
                    PIDs[PIDs.Length - 1] = streams[i].PID;
                }
            }
        }

        /// <summary>
        /// Collects the PIDs of every stream linked to dataID: primary video first, then audio,
        /// PES, IES, secondary video and secondary audio. For example, one asset used as two audio
        /// streams gives two PIDs. An unknown ID gives an empty array.
        /// </summary>
        private int[] getPID(long dataID)
        {
            int[] PIDs = new int[0];
            if (Video != null && Video.LinkDataID == dataID)
            {
                Array.Resize(ref PIDs, PIDs.Length + 1);
                PIDs[PIDs.Length - 1] = Video.PID;
            }

            getPID(dataID, m_audio, ref PIDs);
            getPID(dataID, m_PES, ref PIDs);
            getPID(dataID, m_IES, ref PIDs);
            getPID(dataID, m_secVideo, ref PIDs);
            getPID(dataID, m_secAudio, ref PIDs);

            return PIDs;
        }

        /// <summary>
        /// A Type5 clip accepts only IES assets; anything else shows a stop message and returns
        /// false. Every other application type accepts any data ID.
        /// </summary>
        private bool canAdd(BBProject project, long dataID)
        {
            if (ApplicationType == ClipApplicationType.Type5)
            {
                IESFile ies = project.Assets.GetIES(dataID);
                if (ies == null)
                {
                    MessageBox.Show(BDEditor.Constants.MessageBoxText.Clip5AddError, BDEditor.Constants.MessageBoxText.Clip5AddErrorHeader, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Appends a secondary video stream, keeping the existing ones. It does not change the clip
        /// duration. It returns the PID, or 0 when canAdd refuses.
        /// </summary>
        public int AddSecVideo(long streamID, long dataID, string name, int PID, long offset, long duration, BBProject project)
        {
            if (canAdd(project, dataID) == false)
                return 0;

            if (m_secVideo == null)
                m_secVideo = new ClipStream[0];

            Array.Resize(ref m_secVideo, m_secVideo.Length + 1);
            m_secVideo[m_secVideo.Length - 1] = new ClipStream();
            m_secVideo[m_secVideo.Length - 1].Type = ElementType.ClipSecVideo;
            m_secVideo[m_secVideo.Length - 1].Name = name;
            m_secVideo[m_secVideo.Length - 1].ID = streamID;
            m_secVideo[m_secVideo.Length - 1].LinkDataID = dataID;
            m_secVideo[m_secVideo.Length - 1].PID = PID;
            m_secVideo[m_secVideo.Length - 1].Offset = offset;
            m_secVideo[m_secVideo.Length - 1].DurationPTS = duration;
            m_secVideo[m_secVideo.Length - 1].SetProject(project);
            return PID;
        }

        /// <summary>
        /// The array is passed by ref because Array.Resize replaces it, and this is how the new
        /// array reaches m_audio or m_secAudio. For Type4 clips the stored duration is set to the
        /// newest stream's duration, although the getter reports the longest audio stream anyway.
        /// </summary>
        private int addAudioStream(ref LangClipStream[] audio, long streamID, long dataID, string name, int PID, long offset, long duration, string language, ElementType elType, BBProject project)
        {
            if (audio == null)
            {
                audio = new LangClipStream[0];
            }
            Array.Resize(ref audio, audio.Length + 1);
            audio[audio.Length - 1] = new LangClipStream();
            audio[audio.Length - 1].Type = elType;
            audio[audio.Length - 1].Name = name;
            audio[audio.Length - 1].ID = streamID;
            audio[audio.Length - 1].LinkDataID = dataID;
            audio[audio.Length - 1].PID = PID;
            audio[audio.Length - 1].Offset = offset;
            audio[audio.Length - 1].DurationPTS = duration;
            audio[audio.Length - 1].Language = language;
            audio[audio.Length - 1].SetProject(project);
            if (ApplicationType == ClipApplicationType.Type4)
            {
                DurationPTS = duration;
            }
            return PID;
        }
        public int AddAudio(long streamID, long dataID, string name, int PID, long offset, long duration, string language, BBProject project)
        {
            if (canAdd(project, dataID) == false)
                return 0;

            return addAudioStream(ref m_audio, streamID, dataID, name, PID, offset, duration, language, ElementType.ClipPriAudio, project);
        }

        public int AddSecAudio(long streamID, long dataID, string name, int PID, long offset, long duration, string language, BBProject project)
        {
            if (canAdd(project, dataID) == false)
                return 0;

            return addAudioStream(ref m_secAudio, streamID, dataID, name, PID, offset, duration, language, ElementType.ClipSecAudio, project);
        }

        /// <summary>
        /// Refills an existing slot with a new asset and name but keeps the stream's ID and PID,
        /// and returns that PID. An empty slot gets a new stream first; because the parameter is
        /// ref, that new stream is written back into the array element.
        /// </summary>
        private int fillStream(ref ClipStream clipStream, ElementType streamType, long dataID, string name, long offset, long duration, BBProject project)
        {
            if (clipStream == null)
            {
                clipStream = new ClipStream();
            }
            clipStream.Type = streamType;
            clipStream.Name = name;
            clipStream.LinkDataID = dataID;
            clipStream.Offset = offset;
            clipStream.DurationPTS = duration;
            clipStream.SetProject(project);
            return clipStream.PID;
        }

        private int fillStream(ref LangClipStream clipStream, ElementType streamType, long dataID, string name, long offset, long duration, string language, BBProject project)
        {
            if (clipStream == null)
            {
                clipStream = new LangClipStream();
            }
            clipStream.Type = streamType;
            clipStream.Name = name;
            clipStream.LinkDataID = dataID;
            clipStream.Offset = offset;
            clipStream.DurationPTS = duration;
            clipStream.Language = language;
            clipStream.SetProject(project);
            return clipStream.PID;
        }

        /// <summary>
        /// Finds the stream by its stream ID, first among primary audio and then among secondary
        /// audio. It returns the kept PID, or 0 when no stream matches.
        /// </summary>
        public int ReplaceAudio(long streamID, long dataID, string name, int PID, long offset, long duration, string language)
        {
            for (int i = 0; i < Audio.Length; i++)
            {
                if (this.Audio[i].ID == streamID)
                {
                    return fillStream(ref this.Audio[i], ElementType.ClipPriAudio, dataID, name, offset, duration, language, GetProject());
                }
            }
            if (this.SecAudio != null)
            {
                for (int i = 0; i < this.SecAudio.Length; i++)
                {
                    if (this.SecAudio[i].ID == streamID)
                    {
                        return fillStream(ref this.SecAudio[i], ElementType.ClipSecAudio, dataID, name, offset, duration, language, GetProject());
                    }
                }
            }

            return 0;
        }


        /// <summary>
        /// Grows a local copy of the array and then assigns it back through the PES property. It
        /// returns the PID, or 0 when canAdd refuses.
        /// </summary>
        public int AddPES(long streamID, long dataID, string name, int PID, long offset, long duration, string language, BBProject project)
        {
            if (canAdd(project, dataID) == false)
                return 0;

            LangClipStream[] pes = this.PES;
            if (pes == null)
            {
                pes = new LangClipStream[0];
            }
            Array.Resize(ref pes, pes.Length + 1);
            pes[pes.Length - 1] = new LangClipStream();
            pes[pes.Length - 1].Type = ElementType.ClipPES;
            pes[pes.Length - 1].Name = name;
            pes[pes.Length - 1].ID = streamID;
            pes[pes.Length - 1].LinkDataID = dataID;
            pes[pes.Length - 1].PID = PID;
            pes[pes.Length - 1].Offset = offset;
            pes[pes.Length - 1].DurationPTS = duration;
            pes[pes.Length - 1].Language = language;
            pes[pes.Length - 1].SetProject(project);

            this.PES = pes;

            return PID;
        }

        /// <summary>
        /// Refills the subtitle stream whose ID matches, keeping its PID. A null slot is replaced
        /// by a new stream first. It returns 0 when no stream matches.
        /// </summary>
        public int ReplacePES(long streamID, long dataID, string name, int PID, long offset, long duration, string language, BBProject project)
        {
            for (int i = 0; i < this.PES.Length; i++)
            {
                if (this.PES[i].ID == streamID)
                {
                    if (PES[i] == null)
                    {
                        PES[i] = new LangClipStream();
                    }
                    PES[i].Type = ElementType.ClipPES;
                    PES[i].Name = name;
                    PES[i].LinkDataID = dataID;
                    PES[i].Offset = offset;
                    PES[i].DurationPTS = duration;
                    PES[i].Language = language;
                    PES[i].SetProject(project);

                    return PES[i].PID;
                }
            }
            return 0;
        }

        /// <summary>
        /// Appends a menu stream. For Type5 clips it sets the clip duration to one frame: 90000
        /// ticks divided by the frame rate read from the IES file. For example, 25 fps gives 3600.
        /// If reading the rate throws, the fallback divides 90000 by Times.GetFpS(1) using integer
        /// division.
        /// </summary>
        public int AddIES(long streamID, long dataID, string name, int PID, long offset, long duration, string language, BBProject project)
        {
            if (canAdd(project, dataID) == false)
                return 0;

            LangClipStream[] ies = this.IES;
            if (ies == null)
            {
                ies = new LangClipStream[0];
            }
            Array.Resize(ref ies, ies.Length + 1);
            ies[ies.Length - 1] = new LangClipStream();
            ies[ies.Length - 1].Type = ElementType.ClipIES;
            ies[ies.Length - 1].Name = name;
            ies[ies.Length - 1].ID = streamID;
            ies[ies.Length - 1].LinkDataID = dataID;
            ies[ies.Length - 1].PID = PID;
            ies[ies.Length - 1].Offset = offset;
            ies[ies.Length - 1].DurationPTS = duration;
            ies[ies.Length - 1].Language = language;
            ies[ies.Length - 1].SetProject(project);

            if (ApplicationType == ClipApplicationType.Type5)
            {
                try
                {
                    if (project != null)
                    {
                        IESFile ief = project.Assets.GetIES(dataID);
                        if (ief != null)
                        {
                            double fps = TimeUtils.GetFrameRate(FileUtils.GetFrameRateIES(ief.FileName));
                            DurationPTS = (long)((90000d / fps) * 1);
                        }
                    }
                }
                catch
                {
                    DurationPTS = 90000 / BDEditor.Utils.Times.GetFpS(1);
                }
            }

            // The grown array is assigned only after the duration step, which runs whether or not
            // the try block throws.
            IES = ies;
            return PID;
        }

        /// <summary>
        /// Refills the menu stream whose ID matches while keeping its PID. Unlike ReplacePES, it
        /// does not call SetProject. It returns 0 when no stream matches.
        /// </summary>
        public int ReplaceIES(long streamID, long dataID, string name, int PID, long offset, long duration, string language)
        {
            for (int i = 0; i < this.IES.Length; i++)
            {
                if (this.IES[i].ID == streamID)
                {
                    if (IES[i] == null)
                    {
                        IES[i] = new LangClipStream();
                    }
                    IES[i].Type = ElementType.ClipIES;
                    IES[i].Name = name;
                    IES[i].LinkDataID = dataID;
                    IES[i].Offset = offset;
                    IES[i].DurationPTS = duration;
                    IES[i].Language = language;

                    return IES[i].PID;
                }
            }
            return 0;
        }

        /// <summary>
        /// Looks every stream's asset up by LinkDataID in the first project and gives each stream
        /// the second project. m_project points at the first project while this runs and ends up as
        /// the second. The Asset links set here are what HasVideo and the file checks rely on, so
        /// this must run after streams or assets change.
        /// </summary>
        public void AssignAssets(BBProject project, BBProject value)
        {
            this.m_project = project;

            if (this.Video != null)
            {
                this.Video.Asset = project.Assets.GetVideo(this.Video.LinkDataID);
                this.Video.SetProject(value);
            }
            if (this.Audio != null)
            {
                for (int i = 0; i < this.Audio.Length; i++)
                {
                    this.Audio[i].Asset = project.Assets.GetAudio(this.Audio[i].LinkDataID);
                    this.Audio[i].SetProject(value);
                }
            }
            if (this.PES != null)
            {
                for (int i = 0; i < this.PES.Length; i++)
                {
                    this.PES[i].Asset = project.Assets.GetPES(this.PES[i].LinkDataID);
                    this.PES[i].SetProject(value);
                }
            }
            if (this.IES != null)
            {
                for (int i = 0; i < this.IES.Length; i++)
                {
                    this.IES[i].Asset = project.Assets.GetIES(this.IES[i].LinkDataID);
                    this.IES[i].SetProject(value);
                }
            }
            if (this.SecAudio != null)
            {
                for (int i = 0; i < this.SecAudio.Length; i++)
                {
                    this.SecAudio[i].Asset = project.Assets.GetAudio(this.SecAudio[i].LinkDataID);
                    this.SecAudio[i].SetProject(value);
                }
            }
            if (this.SecVideo != null)
            {
                for (int i = 0; i < this.SecVideo.Length; i++)
                {
                    this.SecVideo[i].Asset = project.Assets.GetVideo(this.SecVideo[i].LinkDataID);
                    this.SecVideo[i].SetProject(value);
                }
            }
            this.m_project = value;
        }

        /// <summary>
        /// Searches video, audio, PES, IES, secondary audio and then secondary video, and returns
        /// the first stream with the PID. It returns null when none has it.
        /// </summary>
        public ClipStream GetStreamByPID(int PID)
        {
            if (this.Video != null)
            {
                if (this.Video.PID == PID)
                {
                    return this.Video;
                }
            }

            if (this.Audio != null)
            {
                for (int i = 0; i < this.Audio.Length; i++)
                {
                    if (this.Audio[i].PID == PID)
                    {
                        return this.Audio[i];
                    }
                }
            }

            if (this.PES != null)
            {
                for (int i = 0; i < this.PES.Length; i++)
                {
                    if (this.PES[i].PID == PID)
                    {
                        return this.PES[i];
                    }
                }
            }
            if (this.IES != null)
            {
                for (int i = 0; i < this.IES.Length; i++)
                {
                    if (this.IES[i].PID == PID)
                    {
                        return this.IES[i];
                    }
                }
            }
            if (this.SecAudio != null)
            {
                for (int i = 0; i < this.SecAudio.Length; i++)
                {
                    if (this.SecAudio[i].PID == PID)
                    {
                        return this.SecAudio[i];
                    }
                }
            }
            if (this.SecVideo != null)
            {
                for (int i = 0; i < this.SecVideo.Length; i++)
                {
                    if (this.SecVideo[i].PID == PID)
                    {
                        return this.SecVideo[i];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Compares only the number of streams, not their content. A null array and an empty array
        /// count as equal. For example, two audio streams against two audio streams passes even if
        /// the languages differ.
        /// </summary>
        private bool checkStreamsCompatibility(ClipStream[] str1, ClipStream[] str2)
        {
            if (str1 != null && str1.Length == 0 && str2 == null)
            {
                return true;
            }
            if (str2 != null && str2.Length == 0 && str1 == null)
            {
                return true;
            }
            if (str1 == null && str2 != null)
            {
                return false;
            }
            if (str1 != null && str2 == null)
            {
                return false;
            }
            if (str1 == null && str2 == null)
            {
                return true;
            }
            if (str1.Length != str2.Length)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// An angle is accepted only when both clips have primary video, share the same application
        /// type, and have the same number of streams of every kind.
        /// </summary>
        public bool CheckAngle(Clip angle)
        {
            if (angle == null)
            {
                return false;
            }
            if (angle.ApplicationType != this.ApplicationType)
            {
                return false;
            }
            if (angle.m_video == null)
            {
                return false;
            }
            if (this.m_video == null)
            {
                return false;
            }
            if (!checkStreamsCompatibility(this.m_audio, angle.m_audio))
            {
                return false;
            }
            if (!checkStreamsCompatibility(this.m_PES, angle.m_PES))
            {
                return false;
            }
            if (!checkStreamsCompatibility(this.m_IES, angle.m_IES))
            {
                return false;
            }
            if (!checkStreamsCompatibility(this.m_secAudio, angle.m_secAudio))
            {
                return false;
            }
            if (!checkStreamsCompatibility(this.m_secVideo, angle.m_secVideo))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// A null array gives null. Otherwise each element's Clone result goes into a new array of
        /// the same length.
        /// </summary>
        public LangClipStream[] CloneStreams(LangClipStream[] streams)
        {
            LangClipStream[] newStreams = null;
            if (streams != null)
            {
                newStreams = new LangClipStream[streams.Length];
                for (int j = 0; j < streams.Length; j++)
                {
                    newStreams[j] = streams[j].Clone();
                }
            }
            return newStreams;
        }

        public ClipStream[] CloneStreams(ClipStream[] streams)
        {
            ClipStream[] newStreams = null;
            if (streams != null)
            {
                newStreams = new ClipStream[streams.Length];
                for (int j = 0; j < streams.Length; j++)
                {
                    newStreams[j] = streams[j].Clone();
                }
            }
            return newStreams;
        }

        /// <summary>
        /// SetClipID copies the ID without the setter's duplicate check and play-list rewrite.
        /// DurationPTS is copied through the getter, so the effective duration becomes the new
        /// clip's stored value. The stream references assigned first are then replaced by the
        /// results of Clone and CloneStreams.
        /// </summary>
        public Clip Clone()
        {
            Clip newClip = new Clip();

            newClip.ID = this.ID;
            newClip.Type = this.Type;
            newClip.m_project = this.GetProject();
            newClip.SetClipID(this.ClipID);
            newClip.StreamType = this.StreamType;
            newClip.ApplicationType = this.ApplicationType;
            newClip.DurationPTS = this.DurationPTS;
            newClip.Name = this.Name;
            newClip.FileName = this.FileName;
            newClip.Video = this.Video;
            newClip.Audio = this.Audio;
            newClip.PES = this.PES;
            newClip.IES = this.IES;
            newClip.SecVideo = this.SecVideo;
            newClip.SecAudio = this.SecAudio;
            if (Video != null)
            {
                newClip.Video = Video.Clone();
            }

            newClip.Audio = CloneStreams(Audio);
            newClip.PES = CloneStreams(PES);
            newClip.IES = CloneStreams(IES);
            newClip.SecVideo = CloneStreams(SecVideo);
            newClip.SecAudio = CloneStreams(SecAudio);
            return newClip;
        }

        /// <summary>
        /// Only Type1, Type2, Type5 and Type7 clips return true.
        /// </summary>
        public bool IsUHDAllowed()
        {
            if (this.ApplicationType != ClipApplicationType.Type1 &&
                this.ApplicationType != ClipApplicationType.Type2 &&
                this.ApplicationType != ClipApplicationType.Type5 &&
                this.ApplicationType != ClipApplicationType.Type7)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Uses the stored project, so it shows the default frame rate of 1 while no project is
        /// attached.
        /// </summary>
        [Description("")]
        [PropertyOrder(73)]
        [DisplayName("Frame Rate")]
        [ReadOnly(true)]
        [Category("Properties")]
        public string Framerate
        {
            get
            {
                return BDEditor.Utils.Times.FrameRateToStr(GetFrameRate(GetProject())) + " Hz";
            }
        }

        /// <summary>
        /// Converts the effective duration to a frame-based string at the clip's frame rate.
        /// </summary>
        [PropertyOrder(76)]
        [Description("")]
        [DisplayName("Duration")]
        [ReadOnly(true)]
        [Category("Properties")]
        public string Duration
        {
            get
            {
                return BDEditor.Utils.Times.PTStoFrameStr(DurationPTS, GetFrameRate(GetProject()));
            }
        }

        /// <summary>
        /// A match on the primary video goes through AddVideo. That builds a new stream, resets the
        /// clip duration and moves the subtitle and menu PIDs to the new video's range. A match on
        /// a secondary video refills that slot and keeps its PID. It returns 0 when no stream ID
        /// matches.
        /// </summary>
        public int ReplaceVideo(long streamID, long dataID, string name, int PID, long offset, long duration, string language, int frameRate)
        {
            if (this.Video.ID == streamID)
            {
                return AddVideo(streamID, dataID, name, PID, offset, duration, GetProject(), frameRate);
            }
            if (this.SecVideo != null)
            {
                for (int i = 0; i < this.SecVideo.Length; i++)
                {
                    if (this.SecVideo[i].ID == streamID)
                    {
                        return fillStream(ref this.SecVideo[i], ElementType.ClipSecVideo, dataID, name, offset, duration, GetProject());
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// Looks the asset up in the same order as Add. The PID arguments built here for audio, PES
        /// and IES are not used by those Replace methods, which keep each stream's existing PID.
        /// AssignAssets runs even when nothing was replaced.
        /// </summary>
        public int Replace(long dataID, long streamID, BBProject project)
        {
            int ret = 0;
            VideoFile vFile = project.Assets.GetVideo(dataID);
            if (vFile != null)
            {
                ret = ReplaceVideo(streamID, dataID, Path.GetFileName(vFile.FileName), StreamID.Video_Primary, 0, vFile.Duration, Extension.M2TS, vFile.GetFrameRate());
            }
            else
            {
                AudioFile audio = project.Assets.GetAudio(dataID);
                if (audio != null)
                {
                    ret = ReplaceAudio(streamID, dataID, Path.GetFileName(audio.FileName), StreamID.Audio_0_Primary + this.Audio.Length, 0, audio.Duration, audio.Language);
                }
                else
                {
                    PESFile pes = project.Assets.GetPES(dataID);
                    if (pes != null)
                    {
                        ret = ReplacePES(streamID, dataID, Path.GetFileName(pes.FileName), StreamID.Presentation_Graphics_0_stream + this.PES.Length, 0, pes.Duration, pes.Language, project);
                    }
                    else
                    {
                        IESFile ies = project.Assets.GetIES(dataID);
                        if (ies != null)
                        {
                            ret = ReplaceIES(streamID, dataID, Path.GetFileName(ies.FileName), StreamID.Interactive_Graphics_0_stream + this.IES.Length, 0, ies.Duration, ies.Language);
                        }
                    }
                }
            }

            this.AssignAssets(project, project);
            return ret;
        }
    }
}
