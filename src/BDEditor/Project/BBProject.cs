/*
 * Holds a whole authoring project as one XML-serializable object: info, settings, assets, clips,
 * playlists, index titles, movie objects, Java objects, CPS units and aliases. Runtime-only state
 * such as the abort flag, callbacks and UI selection is kept out of the saved XML by XmlIgnore.
 * ProjectInfo.MaxID is a shared counter that GetID advances for each new movie object, and a movie
 * object's array position becomes its BDID after every add or delete. Query methods match assets
 * against the clips that use them to find codecs, frame rates and an estimated disc size, and look
 * up titles, playlists and Java objects by number. SaveCPSStruct copies CPS unit numbers onto
 * clips, movie objects and titles. FillFromScenarist rebuilds the project from an AuthoringDBFile
 * in a fixed order of fill and assign steps.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using BDEditor.Constants;
using BDEditor.Project.Index;
using BDEditor.Project.Data;
using System.IO;
using System.Web;
using BDEditor.Project.CPS;
using BDEditor.Utils;
using BDEditor.Project.Java;
using BDEditor.Project.PlayLists;
using BDEditor.Project.Registers;
using BDEditor.Events;
using BDEditor.Project.Clips;
using Muxer.Events;
using System.Windows.Forms;

using Scenarist5.AuthoringDBFile;
namespace BDEditor.Project
{
    /// <summary>
    /// Main class in BDEditor also is used in STM
    /// </summary>
    [Serializable()]
    public partial class BBProject
    {
        #region Variables
        /// <summary>
        /// OnMuxerAbort reports this flag through its out parameter. XmlIgnore keeps it out of the
        /// saved project, so a reloaded project starts with the field's default of false.
        /// </summary>
        [XmlIgnore]
        public bool AbortFlag = false;

        /// <summary>
        /// These delegate fields are runtime hooks only; XmlIgnore leaves them out of the saved
        /// XML, and after a reload they are null until assigned again.
        /// </summary>
        [XmlIgnore]
        public OnBufferUnderflow OnBufferUnderflow;

        [XmlIgnore]
        public OnUnrecognizedStream OnUnrecognizedStream;

        [XmlIgnore]
        public OnWriteTSPack OnWriteTSPack;

        /// <summary>
        /// Holds MaxID, the counter GetID advances, and BDVersion, which the ID file builder and
        /// the disc type warning both read.
        /// </summary>
        public BBProjectInfo ProjectInfo;
        public BBProjectSettings2 ProjectSettings;

        public BDEditor.Project.Data.Assets Assets;
        public BDEditor.Project.Clips.Clips Clips;
        public BDEditor.Project.PlayLists.PlayLists PlayLists;
        public BDEditor.Project.Index.IndexFile IndexFile;
        /// <summary>
        /// After RecalcMovieObjectID, the array position of each entry equals its BDID.
        /// GetMovieObject and DeleteMovieObject address entries by that position.
        /// </summary>
        public MovieObject[] MovieObjects;
        public BDEditor.Project.Java.JavaData Java;
        public CPSUnits CPS;
        public BBNames Aliases;
        /// <summary>
        /// Internal signature and time to know whether project was changed
        /// </summary>
        public String Signature;

        /// <summary>
        /// Not serialized; the constructor sets both strings to empty, so a fresh project never
        /// holds null here.
        /// </summary>
        [XmlIgnore]
        public string ip;
        [XmlIgnore]
        public string hid;

        /// <summary>
        /// Panel selected by user...
        /// </summary>
        [XmlIgnore]
        private object m_selectedPanel;
        /// <summary>
        /// Selection callback; like the other XmlIgnore fields, it is lost on save and reload.
        /// </summary>
        [XmlIgnore]
        public OnSelectPanel OnSelectEvent;

        #endregion

        #region Init

        /// <summary>
        /// Creates every serialized section except Java, CPS and Aliases, which are not assigned
        /// and stay null. Both starting movie objects take consecutive IDs from GetID; with MaxID
        /// at 0, for example, they get 1 and 2. BDID is not set here, because RecalcMovieObjectID
        /// is not called.
        /// </summary>
        public BBProject()
        {
            ProjectInfo = new BBProjectInfo();
            ProjectSettings = new BBProjectSettings2();

            Assets = new BDEditor.Project.Data.Assets();
            Clips = new BDEditor.Project.Clips.Clips();
            PlayLists = new BDEditor.Project.PlayLists.PlayLists();
            IndexFile = new BDEditor.Project.Index.IndexFile();
            ip = "";
            hid = "";
            MovieObjects = new MovieObject[2];
            MovieObjects[0] = new MovieObject();
            MovieObjects[0].ID = GetID();

            MovieObjects[1] = new MovieObject();
            MovieObjects[1].ID = GetID();

            //FirstPlay top menu
            IndexFile.TopMenu.Object = 1;
        }

        #endregion

        /// <summary>
        /// Pre-increments and then returns the counter, so the returned value is also the new
        /// MaxID; from MaxID 5, the call stores and returns 6.
        /// </summary>
        public long GetID()
        {
            ProjectInfo.MaxID++;
            return ProjectInfo.MaxID;
        }

        /// <summary>
        /// Project contains HEVC video?
        /// </summary>
        public bool HasHEVCInClips()
        {
            // No assets or an empty video list means no HEVC, and the loop below is skipped.
            if (Assets == null) return false;
            if (Assets.Video == null) return false;
            if (Assets.Video.Length == 0) return false;

            for (int videoIndex = 0; videoIndex < Assets.Video.Length; videoIndex++)
            {
                // The comparison lower-cases both sides, so ".HEVC" and ".hevc" match alike. The
                // extension is taken three times, once per constant.
                if (Path.GetExtension(Assets.Video[videoIndex].FileName).ToLower() == BDEditor.Constants.FileExtensions.HEVC.ToLower() ||
                    Path.GetExtension(Assets.Video[videoIndex].FileName).ToLower() == BDEditor.Constants.FileExtensions.H265.ToLower() ||
                    Path.GetExtension(Assets.Video[videoIndex].FileName).ToLower() == BDEditor.Constants.FileExtensions.HH265.ToLower())
                {
                    // A matching asset counts only if some clip references its asset ID; HEVC
                    // files that were imported but never placed in a clip are ignored.
                    if (Clips.GetClipByDataID(Assets.Video[videoIndex].ID) != null)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns false with no video assets. Otherwise it returns false as soon as a clip uses a
        /// video whose extension is in the second group and whose height is at most 1080 or width
        /// at most 1920, or a clip uses a video with any other extension. If neither happens, it
        /// returns true once the flag has been set. An asset in the first extension group sets the
        /// flag whether or not a clip uses it.
        /// </summary>
        public bool HasOnly_UHDVideoInClips()
        {
            if (Assets == null) return false;
            if (Assets.Video == null) return false;
            if (Assets.Video.Length == 0) return false;

            // The flag keeps a project with no qualifying video from returning true.
            bool hasHEVC = false;
            for (int videoIndex = 0; videoIndex < Assets.Video.Length; videoIndex++)
            {
                if (Path.GetExtension(Assets.Video[videoIndex].FileName).ToLower() == BDEditor.Constants.FileExtensions.HEVC.ToLower() ||
                    Path.GetExtension(Assets.Video[videoIndex].FileName).ToLower() == BDEditor.Constants.FileExtensions.H265.ToLower() ||
                    Path.GetExtension(Assets.Video[videoIndex].FileName).ToLower() == BDEditor.Constants.FileExtensions.HH265.ToLower())
                {
                    hasHEVC = true;
                }
                else
                    if (Path.GetExtension(Assets.Video[videoIndex].FileName).ToLower() == BDEditor.Constants.FileExtensions.AVC.ToLower() ||
                        Path.GetExtension(Assets.Video[videoIndex].FileName).ToLower() == BDEditor.Constants.FileExtensions.H264.ToLower() ||
                        Path.GetExtension(Assets.Video[videoIndex].FileName).ToLower() == BDEditor.Constants.FileExtensions.HH264.ToLower() ||
                        Path.GetExtension(Assets.Video[videoIndex].FileName).ToLower() == BDEditor.Constants.FileExtensions.M4V.ToLower())
                    {
                        // Only assets that a clip references are tested; an unused low-resolution
                        // second-group file does not cause false.
                        if (Clips.GetClipByDataID(Assets.Video[videoIndex].ID) != null)
                        {
                            hasHEVC = true;
                            // Either dimension alone rejects: 3840x2160 passes, 1920x1080 fails,
                            // and 3840x1080 fails on height even though its width is above 1920.
                            if (Assets.Video[videoIndex].Height <= 1080 || Assets.Video[videoIndex].Width <= 1920)
                            {
                                return false;
                            }
                        }
                    }
                    else
                    {
                        // A clip-used video with any other extension ends the check with false.
                        if (Clips.GetClipByDataID(Assets.Video[videoIndex].ID) != null)
                        {
                            return false;
                        }
                    }
            }
            if (hasHEVC == false)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Looks up audio assets by file name; the first clip that contains any of them supplies
        /// its frame rate through GetFrameRate. If no clip contains them, it falls back to the
        /// frame rate of the first video asset file. The value 1 is the default.
        /// </summary>
        public int GetFrameRateAudio(string fileName)
        {
            AudioFile[] audioFiles = Assets.GetAudio(fileName);
            // With no matching audio asset, 1 is returned at once and the video fallback further
            // down is never reached.
            if (audioFiles == null) return 1;
            if (audioFiles.Length == 0) return 1;

            for (int audioIndex = 0; audioIndex < audioFiles.Length; audioIndex++)
            {
                if (Clips != null)
                {
                    if (Clips.clips != null)
                    {
                        for (int clipIndex = 0; clipIndex < Clips.clips.Length; clipIndex++)
                        {
                            // The clips are scanned in array order for each audio asset, so the
                            // first clip found decides, even if later clips differ.
                            if (Clips.clips[clipIndex].IsInAudio(audioFiles[audioIndex].ID))
                            {
                                return Clips.clips[clipIndex].GetFrameRate(this);
                            }
                        }
                    }
                }
            }

            // Reached only when audio assets exist but no clip contains them; the first video
            // asset's file stands in for the whole project.
            if (Assets.Video != null && Assets.Video.Length != 0)
            {
                return FileUtils.GetMESFrameRate(Assets.Video[0].FileName);
            }

            return 1;
        }

        /// <summary>
        /// Prefers the file on disk: when it exists, fps comes from FileUtils.GetPESInfo, and the
        /// hours and minutes it also returns are discarded. Otherwise the frame rate comes from the
        /// first clip that contains a PES asset with that file name, with 1 as the default.
        /// </summary>
        public int GetFrameRatePES(string fileName)
        {
            if (System.IO.File.Exists(fileName))
            {
                int hours = 0;
                int min = 0;
                int fps = 0;

                FileUtils.GetPESInfo(fileName, out hours, out min, out fps);
                return fps;
            }

            PESFile[] pesFiles = Assets.GetPES(fileName);
            if (pesFiles == null) return 1;
            if (pesFiles.Length == 0) return 1;

            for (int audioIndex = 0; audioIndex < pesFiles.Length; audioIndex++)
            {
                if (Clips != null)
                {
                    if (Clips.clips != null)
                    {
                        for (int clipIndex = 0; clipIndex < Clips.clips.Length; clipIndex++)
                        {
                            if (Clips.clips[clipIndex].IsInPES(pesFiles[audioIndex].ID))
                            {
                                return Clips.clips[clipIndex].GetFrameRate(this);
                            }
                        }
                    }
                }
            }
            return 1;
        }

        /// <summary>
        /// Works like GetFrameRatePES: an existing file is read directly through
        /// FileUtils.GetFrameRateIES; otherwise the first clip that contains a matching IES asset
        /// gives the rate, and 1 is the default.
        /// </summary>
        public int GetFrameRateIES(string fileName)
        {
            if (System.IO.File.Exists(fileName))
            {
                return FileUtils.GetFrameRateIES(fileName);
            }

            IESFile[] iesFiles = Assets.GetIES(fileName);
            if (iesFiles == null) return 1;
            if (iesFiles.Length == 0) return 1;

            for (int iesIndex = 0; iesIndex < iesFiles.Length; iesIndex++)
            {
                if (Clips != null)
                {
                    if (Clips.clips != null)
                    {
                        for (int clipIndex = 0; clipIndex < Clips.clips.Length; clipIndex++)
                        {
                            if (Clips.clips[clipIndex].IsInIES(iesFiles[iesIndex].ID))
                            {
                                return Clips.clips[clipIndex].GetFrameRate(this);
                            }
                        }
                    }
                }
            }
            return 1;
        }

        /// <summary>
        /// Grows the array by one, gives the new entry a fresh ID, then renumbers every BDID. The
        /// returned index is the new object's BDID; with two objects present, it returns 2.
        /// </summary>
        public int AddMovieObject()
        {
            Array.Resize<MovieObject>(ref MovieObjects, MovieObjects.Length + 1);
            MovieObjects[MovieObjects.Length - 1] = new MovieObject();
            MovieObjects[MovieObjects.Length - 1].ID = GetID();
            RecalcMovieObjectID();

            return MovieObjects.Length - 1;
        }

        /// <summary>
        /// MOID is an array position, not the ID field. The array is rebuilt without that position,
        /// and an out-of-range value keeps every entry. Either way the BDIDs are renumbered, so
        /// every object after the removed one moves down by one. Index titles that refer to objects
        /// by number are not changed here.
        /// </summary>
        public void DeleteMovieObject(int MOID)
        {
            if (MovieObjects == null) return;
            if (MovieObjects.Length == 0) return;

            MovieObject[] movieObs = new MovieObject[0];
            for (int moIndex = 0; moIndex < MovieObjects.Length; moIndex++)
            {
                if (moIndex != MOID)
                {
                    // The new array grows by one for each kept entry, so it ends one shorter than
                    // before when MOID is in range.
                    Array.Resize<MovieObject>(ref movieObs, movieObs.Length + 1);
                    movieObs[movieObs.Length - 1] = MovieObjects[moIndex];
                }
            }
            MovieObjects = movieObs;
            RecalcMovieObjectID();
        }

        /// <summary>
        /// Update MOID by sequential order!!
        /// </summary>
        public void RecalcMovieObjectID()
        {
            // BDID becomes the position: after deleting entry 0 of three, the remaining two get
            // BDID 0 and 1.
            if (MovieObjects != null)
            {
                for (int moIndex = 0; moIndex < MovieObjects.Length; moIndex++)
                {
                    MovieObjects[moIndex].BDID = moIndex;                    
                }
            }
        }

        /// <summary>
        /// Returns title number in disc needed to be opened
        /// </summary>
        /// <param name="MOID"></param>
        /// <returns></returns>
        public int GetTitleNumberForMO(int MOID)
        {
            // This method has a side effect: a missing FirstPlay or TopMenu is created empty so
            // the comparisons below cannot fail on null.
            if (IndexFile.FirstPlay == null) IndexFile.FirstPlay = new IndexTitle();
            if (IndexFile.TopMenu == null) IndexFile.TopMenu = new IndexTitle();

            // Return codes: -1 for FirstPlay, 0 for TopMenu, position plus one for a listed title,
            // and -2 when nothing refers to the object. FirstPlay wins when several entries share
            // the same object.
            if (IndexFile.FirstPlay.Object == MOID) return -1;
            if (IndexFile.TopMenu.Object == MOID) return 0;

            if (IndexFile.Titles != null)
            {
                for (int titleIndex = 0; titleIndex < IndexFile.Titles.Length; titleIndex++)
                {
                    if (IndexFile.Titles[titleIndex].Object == MOID) return titleIndex + 1;
                }
            }

            return -2;
        }

        #region Muxing

        /// <summary>
        /// Increments progressbar step
        /// </summary>
        /// <param name="progressBar"></param>
        private void incProgress(ProgressBar progressBar)
        {
            // Stops at Maximum instead of overflowing, which would throw. Application.DoEvents
            // runs even when no bar is given, so pending window messages are still handled between
            // long steps.
            if (progressBar != null)
            {
                if (progressBar.Value + 1 <= progressBar.Maximum)
                {
                    progressBar.Value += 1;
                }
            }
            Application.DoEvents();
        }

        /// <summary>
        /// Is the clip should be muxed?
        /// </summary>
        /// <param name="muxClips"></param>
        /// <param name="clipBDID"></param>
        /// <returns></returns>
        public bool NeedToMuxClip(int[] muxClips, int clipBDID)
        {
            // A null list means mux every clip. An empty array is different: it matches nothing,
            // so no clip is muxed.
            if (muxClips == null) return true;
             
            for (int clipIndex = 0; clipIndex < muxClips.Length; clipIndex++)
            {
                if(muxClips[clipIndex] == clipBDID) return true;
            }
            return false;
        }
        /// <summary>
        /// ID.BDMV file is a required one. It contains organization and DiscID...
        /// </summary>
        /// <param name="idFileName"></param>
        private void createIDBDMV(string idFileName)
        {
            // An existing file is left untouched. Otherwise a 104-byte buffer is built: fixed
            // values in bytes 0 to 7, the version byte in byte 5, and bytes 40 to 59 filled from
            // hex strings in the settings. Unused bytes stay zero.
            if (System.IO.File.Exists(idFileName)) return;
            byte[] data = new byte[104];
            data[0] = 0x42;
            data[1] = 0x44;
            data[2] = 0x49;
            data[3] = 0x44;

            data[4] = 0x30;

            #region Version

            data[5] = 0x32;

            //3.00/3.10
            if (ProjectInfo.BDVersion == "300")
            {
                data[5] = 0x33;
            }
            #endregion

            data[6] = 0x30;
            data[7] = 0x30;
            // Bytes 40 to 59 are filled with 0xFF first, so any byte whose hex pair fails to parse
            // keeps 0xFF.
            for (int byteIndex = 40; byteIndex <= 59; byteIndex++)
            {
                data[byteIndex] = 0xFF;
            }

            int index = 0;


            #region Organization ID

            try
            {
                // Four bytes are taken from Disc_Organization_ID as hex pairs. "0A1B", for
                // example, gives 0x0A and 0x1B in bytes 40 and 41, and the Substring calls for
                // bytes 42 and 43 run past the end and leave 0xFF.
                for (int byteIndex = 40; byteIndex < 44; byteIndex++)
                {
                    try
                    {
                        // The inner catch swallows null, short or non-hex input for this single
                        // byte only, so the remaining bytes are still tried.
                        data[byteIndex] = (byte)(Convert.ToInt32(ProjectSettings.Disc_Organization_ID.Substring(index, 2), 16));
                    }
                    catch
                    {
                    }
                    // The index advances even after a failed pair, so each byte stays tied to the
                    // same two characters of the string.
                    index += 2;
                }
            }
            catch
            {
            }

            #endregion

            index = 0;
            #region DiscID - 16 Bytes
            try
            {
                // Sixteen bytes, 44 to 59, from Disc_ID, parsed the same way: each hex pair that
                // parses sets its byte, and each bad pair leaves 0xFF.
                for (int byteIndex = 44; byteIndex <= 59; byteIndex++)
                {
                    try
                    {
                        data[byteIndex] = (byte)(Convert.ToInt32(ProjectSettings.Disc_ID.Substring(index, 2), 16));
                    }
                    catch
                    {
                    }
                    index += 2;
                }
            }
            catch
            {
            }
            #endregion

            // Written only after the whole buffer is built; the existence check at the top means
            // this runs for a new file only.
            FileUtils.AddToFile(idFileName, data);
        }

        

        /// <summary>
        /// Returns true only when the user dismisses a warning with anything other than OK.
        /// Projects whose video is only UHD must use BDVersion 300. Otherwise a version below 300
        /// with HEVC in clips also warns: "200" plus a used .hevc file shows the message. int.Parse
        /// throws if BDVersion is not numeric.
        /// </summary>
        private bool breakFromUserBDTypeIncorrect()
        {
            if (this.HasOnly_UHDVideoInClips())
            {
                if (int.Parse(ProjectInfo.BDVersion) != 300)
                {
                    if (MessageBox.Show(BDEditor.Constants.MessageBoxText.ProjectContainsUHD, "Warning", System.Windows.Forms.MessageBoxButtons.OKCancel,
                        System.Windows.Forms.MessageBoxIcon.Error) != DialogResult.OK)
                    {
                        return true;
                    }
                }
            }
            else
                if ((int.Parse(ProjectInfo.BDVersion) < 300) && (this.HasHEVCInClips()))
                {
                    if (MessageBox.Show(BDEditor.Constants.MessageBoxText.ProjectContainsUHD, "Warning", System.Windows.Forms.MessageBoxButtons.OKCancel,
                        System.Windows.Forms.MessageBoxIcon.Error) != DialogResult.OK)
                    {
                        return true;
                    }
                }
            return false;
        }

        /// <summary>
        /// Reports AbortFlag through the out parameter; setting the flag is the only way to change
        /// what this returns.
        /// </summary>
        public void OnMuxerAbort(out bool abort)
        {
            abort = this.AbortFlag;
        }

        #endregion

        #region GetSpecific

        /// <summary>
        /// Gets total number of playitems in project
        /// </summary>
        /// <returns></returns>
        public int GetNumberOfPlayItems()
        {
            // Adds up the play items of every playlist; a null collection at any level counts as
            // zero.
            int playItems = 0;
            if (this.PlayLists != null)
            {
                if (this.PlayLists.PList != null)
                {
                    for (int playListIndex = 0; playListIndex < this.PlayLists.PList.Length; playListIndex++)
                    {
                        if (this.PlayLists.PList[playListIndex].PlayItems != null)
                        {
                            playItems += this.PlayLists.PList[playListIndex].PlayItems.Length;
                        }
                    }
                }
            }
            return playItems;
        }

        /// <summary>
        /// Gets maximal Left value from playlists/playitems/subpaths
        /// </summary>
        /// <returns></returns>
        public int GetMaxLeftPlayList()
        {
            // Takes the largest Left over playlists, their play items, subpaths and sub play
            // items. The search starts from 0, so if every value is negative the result is 0.
            int left = 0;
            if (this.PlayLists != null)
            {
                if (this.PlayLists.PList != null)
                {
                    for (int playListIndex = 0; playListIndex < this.PlayLists.PList.Length; playListIndex++)
                    {
                        if (this.PlayLists.PList[playListIndex].Left > left)
                        {
                            left = this.PlayLists.PList[playListIndex].Left;
                        }
                        if (this.PlayLists.PList[playListIndex].PlayItems != null)
                        {
                            for (int playItemIndex = 0; playItemIndex < this.PlayLists.PList[playListIndex].PlayItems.Length; playItemIndex++)
                            {
                                if (this.PlayLists.PList[playListIndex].PlayItems[playItemIndex].Left > left)
                                {
                                    left = this.PlayLists.PList[playListIndex].PlayItems[playItemIndex].Left;
                                }
                            }
                        }
                        if (this.PlayLists.PList[playListIndex].SubPaths != null)
                        {
                            for (int subPathIndex = 0; subPathIndex < this.PlayLists.PList[playListIndex].SubPaths.Length; subPathIndex++)
                            {
                                if (this.PlayLists.PList[playListIndex].SubPaths[subPathIndex].Left > left)
                                {
                                    left = this.PlayLists.PList[playListIndex].SubPaths[subPathIndex].Left;
                                }

                                if (this.PlayLists.PList[playListIndex].SubPaths[subPathIndex].SubPlayItems != null)
                                {
                                    for (int subPlayItemIndex = 0; subPlayItemIndex < this.PlayLists.PList[playListIndex].SubPaths[subPathIndex].SubPlayItems.Length; subPlayItemIndex++)
                                    {
                                        if (this.PlayLists.PList[playListIndex].SubPaths[subPathIndex].SubPlayItems[subPlayItemIndex].Left > left)
                                        {
                                            left = this.PlayLists.PList[playListIndex].SubPaths[subPathIndex].SubPlayItems[subPlayItemIndex].Left;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return left;
        }

        /// <summary>
        /// Gets maximal Left value from movieobjects
        /// </summary>
        /// <returns></returns>
        public int GetMaxLeftMovieObject()
        {
            // Same maximum over movie objects, also starting at 0, so an empty or null array gives
            // 0.
            int left = 0;
            if (MovieObjects != null)
            {
                for (int moIndex = 0; moIndex < MovieObjects.Length; moIndex++)
                {
                    if (MovieObjects[moIndex].Left > left)
                    {
                        left = MovieObjects[moIndex].Left;
                    }
                }
            }
            return left;
        }

        /// <summary>
        /// The loop is a bounds-checked index: BDID is taken as the array position, and a negative
        /// or too-large value gives null. The result matches the BDID field only while
        /// RecalcMovieObjectID has kept the two in step.
        /// </summary>
        public MovieObject GetMovieObject(int BDID)
        {
            if (MovieObjects == null) return null;
            if (MovieObjects.Length == 0) return null;

            for (int moIndex = 0; moIndex < MovieObjects.Length; moIndex++)
            {
                if (moIndex == BDID)
                {
                    return MovieObjects[moIndex];
                }
            }
            return null;
        }

        /// <summary>
        /// Matches by reference, not by ID; an equal but separate object gives -1.
        /// </summary>
        public int GetMovieObjectIndex(MovieObject mo)
        {
            if (MovieObjects == null) return -1;
            if (MovieObjects.Length == 0) return -1;

            for (int moIndex = 0; moIndex < MovieObjects.Length; moIndex++)
            {
                if (MovieObjects[moIndex] == mo) return moIndex;
            }
            return -1;
        }

        /// <summary>
        /// Each Java object's number is taken from its FileName by StringUtils.FileNameToInt; the
        /// first entry whose number equals BDID is returned.
        /// </summary>
        public BDJOFile GetJavaObject(int BDID)
        {
            if (this.Java == null) return null;
            if (this.Java.BDJObjects == null) return null;
            if (this.Java.BDJObjects.Length == 0) return null;

            for (int javaIndex = 0; javaIndex < this.Java.BDJObjects.Length; javaIndex++)
            {
                if (BDEditor.Utils.StringUtils.FileNameToInt(this.Java.BDJObjects[javaIndex].FileName) == BDID)
                {
                    return this.Java.BDJObjects[javaIndex];
                }
            }
            return null;
        }

        public BDEditor.Project.Index.IndexTitle GetTitle(int BDID)
        {
            if (IndexFile == null) return null;
            // 65535 selects FirstPlay and 0 selects TopMenu; any other number n selects
            // Titles[n-1] by position, so 3 returns Titles[2].
            if (BDID == 65535)
            {
                return IndexFile.FirstPlay; 
            }
            if (BDID == 0)
            {
                return IndexFile.TopMenu;
            }

            if (IndexFile.Titles == null) return null;

            for (int titleIndex = 0; titleIndex < IndexFile.Titles.Length; titleIndex++)
            {
                #region TitleNumber = 1...999
                if (titleIndex + 1 == BDID)
                {
                    return IndexFile.Titles[titleIndex];
                }
                #endregion
            }
            return null;
        }

        public BDEditor.Project.PlayLists.PlayList GetPlayList(int BDID)
        {
            if (this.PlayLists == null) return null;
            if (this.PlayLists.PList == null) return null;

            // Unlike GetTitle, the match here is on the PlayListID field, not on array position.
            for (int playListIndex = 0; playListIndex < this.PlayLists.PList.Length; playListIndex++)
            {
                if (this.PlayLists.PList[playListIndex].PlayListID == BDID)
                {
                    return this.PlayLists.PList[playListIndex];
                }
            }
            return null;
        }
        #endregion

        #region Time marks

        /// <summary>
        /// Checks time marks inclusion
        /// </summary>
        /// <param name="addLog"></param>
        public void CheckTimeMarks(OnLogOutputEvent addLog)
        {
            // Only PList is checked for null; each playlist does its own time mark checking and
            // logs through addLog.
            if (this.PlayLists.PList == null) return;
            for (int playListIndex = 0; playListIndex < this.PlayLists.PList.Length; playListIndex++)
            {
                this.PlayLists.PList[playListIndex].CheckTimeMarks(addLog);
            }
        }

        #endregion

        #region CPS
        /// <summary>
        /// Copies the first CPS unit reported for each clip, each movie object (looked up by BDID)
        /// and each index title that points at a movie object, and writes 0 when the list is empty.
        /// Titles of other object types keep their previous CPSUnit. BDIDs should be current, so
        /// RecalcMovieObjectID must have run after the last add or delete.
        /// </summary>
        public void SaveCPSStruct(BDCPSStruct cps)
        {
            if (this.Clips != null)
            {
                if (this.Clips.clips != null)
                {
                    for (int clipIndex = 0; clipIndex < this.Clips.clips.Length; clipIndex++)
                    {
                        int[] cpsClip = cps.GetClipCPS(this.Clips.clips[clipIndex].ClipID);
                        if (cpsClip.Length != 0)
                        {
                            this.Clips.clips[clipIndex].CPSUnit = cpsClip[0];
                        }
                        else
                        {
                            this.Clips.clips[clipIndex].CPSUnit = 0;
                        }
                    }
                }
            }

            if (MovieObjects != null)
            {
                for (int moIndex = 0; moIndex < MovieObjects.Length; moIndex++)
                {
                    // The lookup uses BDID rather than the ID field, so stale BDIDs would pick up
                    // another object's unit.
                    int[] cpsMO = cps.GetMovieObjectCPS(MovieObjects[moIndex].BDID);
                    if (cpsMO.Length != 0)
                    {
                        MovieObjects[moIndex].CPSUnit = cpsMO[0];
                    }
                    else
                    {
                        MovieObjects[moIndex].CPSUnit = 0;
                    }
                }
            }

            if (IndexFile != null)
            {
                if (IndexFile.FirstPlay != null)
                {
                    if (IndexFile.FirstPlay.ObjectType == ObjectType.MovieObject)
                    {
                        // Titles are looked up by their TitleNumber field, not by their position
                        // in the list.
                        int[] cpsTitle = cps.GetTitleCPS(IndexFile.FirstPlay.TitleNumber);
                        if (cpsTitle.Length != 0)
                        {
                            IndexFile.FirstPlay.CPSUnit = cpsTitle[0];
                        }
                        else
                        {
                            IndexFile.FirstPlay.CPSUnit = 0;
                        }
                    }
                }
                if (IndexFile.TopMenu != null)
                {
                    if (IndexFile.TopMenu.ObjectType == ObjectType.MovieObject)
                    {
                        int[] cpsTitle = cps.GetTitleCPS(IndexFile.TopMenu.TitleNumber);
                        if (cpsTitle.Length != 0)
                        {
                            IndexFile.TopMenu.CPSUnit = cpsTitle[0];
                        }
                        else
                        {
                            IndexFile.TopMenu.CPSUnit = 0;
                        }
                    }
                }
                if (IndexFile.Titles != null)
                {
                    for (int titleIndex = 0; titleIndex < IndexFile.Titles.Length; titleIndex++)
                    {
                        if (IndexFile.Titles[titleIndex].ObjectType == ObjectType.MovieObject)
                        {
                            int[] cpsTitle = cps.GetTitleCPS(IndexFile.Titles[titleIndex].TitleNumber);
                            if (cpsTitle.Length != 0)
                            {
                                IndexFile.Titles[titleIndex].CPSUnit = cpsTitle[0];
                            }
                            else
                            {
                                IndexFile.Titles[titleIndex].CPSUnit = 0;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the stored unit minus one: CPSUnit 3 gives 2, and the 0 that SaveCPSStruct
        /// writes for no unit gives -1, the same as not found. 65535 and 0 select FirstPlay and
        /// TopMenu as in GetTitle, but other titles are matched by TitleNumber.
        /// </summary>
        public int CpsUnitIndexForTitle(int titleNumber)
        {
            if (titleNumber == 65535)
            {
                return IndexFile.FirstPlay.CPSUnit - 1;
            }
            if (titleNumber == 0)
            {
                return IndexFile.TopMenu.CPSUnit - 1;
            }

            for (int titleIndex = 0; titleIndex < IndexFile.Titles.Length; titleIndex++)
            {
                if (IndexFile.Titles[titleIndex].TitleNumber == titleNumber)
                {
                    return IndexFile.Titles[titleIndex].CPSUnit - 1;
                }
            }
            return -1;
        }

        /// <summary>
        /// Matches on ClipID and applies the same minus-one rule, so a clip with unit 0 also
        /// returns -1.
        /// </summary>
        public int CpsUnitIndexForClip(int clipNumber)
        {
            for (int clipIndex = 0; clipIndex < this.Clips.clips.Length; clipIndex++)
            {
                if (this.Clips.clips[clipIndex].ClipID == clipNumber)
                {
                    return this.Clips.clips[clipIndex].CPSUnit - 1;
                }
            }
            return -1;
        }
        #endregion

        #region Size
        /// <summary>
        /// Calculates assumed BD size...
        /// </summary>
        /// <returns></returns>
        public long GetEstimatedBDSize(out int usedVideos, out int usedAudios, out int usedMenus, out int usedSubtitles)
        {
            // Every count starts at zero, so the early return below also leaves zeros.
            usedVideos = 0;
            usedAudios = 0;
            usedMenus = 0;
            usedSubtitles = 0;
   
            long totalSize = 0;
            // Without clips the size is 0. The size counts only assets that clips refer to, and it
            // counts per reference, so a file used by two clips is added twice.
            if (this.Clips.clips == null) return 0;
            if (this.Clips != null)
            {
                for (int clipIndex = 0; clipIndex < this.Clips.clips.Length; clipIndex++)
                {
                    #region Video
                    if (this.Clips.clips[clipIndex].Video != null)
                    {
                        // A LinkDataID with no matching asset is skipped, adding neither to the
                        // count nor to the size.
                        BDEditor.Project.Data.VideoFile video = Assets.GetVideo(this.Clips.clips[clipIndex].Video.LinkDataID);
                        if (video != null)
                        {
                            usedVideos++;
                            totalSize += FileUtils.FileSize(video.FileName);
                        }
                    }
                    if (this.Clips.clips[clipIndex].SecVideo != null)
                    {
                        for (int secVideoIndex = 0; secVideoIndex < this.Clips.clips[clipIndex].SecVideo.Length; secVideoIndex++)
                        {
                            BDEditor.Project.Data.VideoFile video = Assets.GetVideo(this.Clips.clips[clipIndex].SecVideo[secVideoIndex].LinkDataID);
                            if (video != null)
                            {
                                usedVideos++;
                                totalSize += FileUtils.FileSize(video.FileName);
                            }
                        }
                    }
                    #endregion
                    #region Audio
                    if (this.Clips.clips[clipIndex].Audio != null)
                    {
                        for (int audioIndex = 0; audioIndex < this.Clips.clips[clipIndex].Audio.Length; audioIndex++)
                        {
                            BDEditor.Project.Data.AudioFile audio = Assets.GetAudio(this.Clips.clips[clipIndex].Audio[audioIndex].LinkDataID);
                            if (audio != null)
                            {
                                usedAudios++;
                                totalSize += FileUtils.FileSize(audio.FileName);

                                // For primary audio, a companion XML file with the same base name
                                // is added when it exists in the BACKUP location. The path is
                                // built by plain concatenation, with no separator inserted between
                                // the parts.
                                string fileName = System.IO.Path.GetDirectoryName(audio.FileName) + BDEditor.Constants.Directories.BACKUP + System.IO.Path.GetFileNameWithoutExtension(audio.FileName) + FileExtensions.XML;
                                if (File.Exists(fileName))
                                {
                                    totalSize += FileUtils.FileSize(fileName);
                                }
                            }
                        }
                    }

                    // Secondary audio counts toward usedAudios, but no companion XML is checked
                    // for it.
                    if (this.Clips.clips[clipIndex].SecAudio != null)
                    {
                        for (int audioIndex = 0; audioIndex < this.Clips.clips[clipIndex].SecAudio.Length; audioIndex++)
                        {
                            BDEditor.Project.Data.AudioFile audio = Assets.GetAudio(this.Clips.clips[clipIndex].SecAudio[audioIndex].LinkDataID);
                            if (audio != null)
                            {
                                usedAudios++;
                                totalSize += FileUtils.FileSize(audio.FileName);
                            }
                        }
                    }
                    #endregion
                    #region Menu
                    // IES streams are counted as menus and PES streams as subtitles in the out
                    // values.
                    if (this.Clips.clips[clipIndex].IES != null)
                    {
                        for (int iesIndex = 0; iesIndex < this.Clips.clips[clipIndex].IES.Length; iesIndex++)
                        {
                            BDEditor.Project.Data.IESFile ies = Assets.GetIES(this.Clips.clips[clipIndex].IES[iesIndex].LinkDataID);
                            if (ies != null)
                            {
                                usedMenus++;
                                totalSize += FileUtils.FileSize(ies.FileName);
                            }
                        }
                    }
                    #endregion

                    #region Subtitles
                    if (this.Clips.clips[clipIndex].PES != null)
                    {
                        for (int pesIndex = 0; pesIndex < this.Clips.clips[clipIndex].PES.Length; pesIndex++)
                        {
                            BDEditor.Project.Data.PESFile pes = Assets.GetPES(this.Clips.clips[clipIndex].PES[pesIndex].LinkDataID);
                            if (pes != null)
                            {
                                usedSubtitles++;
                                totalSize += FileUtils.FileSize(pes.FileName);
                            }
                        }
                    }
                    #endregion
                }
            }

            return totalSize;
        }
        #endregion

        #region Scenarist compatibility
        /// <summary>
        /// Returns false only for a null source. Settings are replaced with defaults, while
        /// ProjectInfo is kept and only its version and UHD type are updated. Each assign step runs
        /// after the collections it links have been filled, and index titles and movie objects come
        /// after playlists. Only fillAssets receives mainForm.
        /// </summary>
        public bool FillFromScenarist(Scenarist5.AuthoringDBFile.AuthoringDBFile scenarist, ObraRel.FormSTMMain mainForm)
        {
            if (scenarist == null) return false;

            this.ProjectSettings = new BBProjectSettings2();

            this.ProjectInfo.BDVersion = scenarist.DiscProjectInfo.ProjectInfo.BDROMVersion;

            #region UHD type flag
            // Transfer rate values 2 to 6 map to UHD flags; any other value leaves UHDType as it
            // was.
            switch (scenarist.Disc.BDCMFInfo_Block.BDCMFInfo.DiscInfo.BDInfo.MaxTransferRate)
            {
                case 2:
                    this.ProjectInfo.UHDType = UHDFlag.NONE;
                    break;
                case 3:
                    this.ProjectInfo.UHDType = UHDFlag.UHD54;
                    break;
                case 4:
                    this.ProjectInfo.UHDType = UHDFlag.UHD108;
                    break;
                case 5:
                    this.ProjectInfo.UHDType = UHDFlag.UHD144;
                    break;
                case 6:
                    this.ProjectInfo.UHDType = UHDFlag.UHD288;
                    break;
            }
            #endregion

            this.fillAssets(scenarist, mainForm);
            this.fillClips(scenarist);

            BDEditor.Project.BBProjectSaver.AssignAssetsToClips(this, this);

            this.fillPlayLists(scenarist);
            BDEditor.Project.BBProjectSaver.AssignAssetsToPlayLists(this, this);

            this.fillIndexTitlesAndMovieObjects(scenarist);
            this.fillJava(scenarist);

            return true;
        }

        #endregion
    }
}
