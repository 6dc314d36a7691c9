/*
 * Collects a project's video, audio, PES, IES and TES assets, keyed by clip ID, and drives MOM
 * generation for them. The Add methods append to one array per kind and ignore a file name already
 * registered for that kind; the Get methods filter those arrays by clip ID. The batch GenerateMOM
 * walks the video assets, then the audio assets, then the IES assets. For video and audio it calls
 * the per-file GenerateMOM, which identifies the stream type from its leading bytes through
 * OpenMedia and runs that media object's CreateMaps with a progress callback. A single static
 * abort flag, shared by all instances and reset by the constructor, is polled between assets and
 * read by the callback during generation.
 */
using System;
using System.Windows.Forms;
using BDEditor.Utils;
using STM.Events;
using Muxer.Mom;
using System.IO;
using STM.Constants;
using Scenarist.AuthoringDBFile;
using System.IO.Compression;
using System.Management;

namespace Scenarist.ProjectGenerator.Assets
{
    public class AssetsList
    {
        /// <summary>
        /// Each kind starts as an empty array and grows by one element per accepted Add call, so
        /// Length equals the number of file names registered for that kind, compared
        /// case-insensitively.
        /// </summary>
        private Asset[] m_video;
        private Asset[] m_audio;
        private Asset[] m_pes;
        private Asset[] m_ies;
        private Asset[] m_tes;
        private static int m_totalSilence;
        private static int m_totalSilenceUsed;
        private static string m_decodingAudio;
        /// <summary>
        /// Static, so every instance and every running generation share one flag; the per-file
        /// GenerateMOM pins it with fixed so the progress callback can read it through a pointer
        /// while CreateMaps runs.
        /// </summary>
        public static bool m_abortFlag = false;
        public AssetsList()
        {
            m_video = new Asset[0];
            m_audio = new Asset[0];
            m_pes = new Asset[0];
            m_ies = new Asset[0];
            m_tes = new Asset[0];
            // Because the flag is static, this clears any abort left by an earlier run, including
            // one requested through another instance.
            m_abortFlag = false;
        }
        public bool IsAbortState()
        {
            return m_abortFlag;
        }
        public void AddVideo(string filename, int clipID, int PID, uint offsetFromVideo, string virtualFolder)
        {
            // A name already registered as video, compared case-insensitively, is ignored, so the
            // first call's clip ID, PID, offset and folder are kept.
            if (VideoExists(filename))
                return;
            System.Array.Resize<Asset>(ref m_video, m_video.Length + 1);
            m_video[m_video.Length - 1] = new Asset();
            m_video[m_video.Length - 1].FileName = filename;
            m_video[m_video.Length - 1].ClipID = clipID;
            m_video[m_video.Length - 1].PID = PID;
            m_video[m_video.Length - 1].OffsetFromVideo = offsetFromVideo;
            m_video[m_video.Length - 1].virtualFolder = virtualFolder;
        }

        public void AddAudio(string filename, int clipID, int PID, string language, uint offsetFromVideo, string virtualFolder)
        {
            // An .xml path, matched in any letter case, is redirected to the .pcm beside it with
            // the same base name, e.g. C:\a\track.xml becomes C:\a\track.pcm; the duplicate check
            // then runs on the rewritten name.
            if(Path.GetExtension(filename).ToLower() == ".xml")
            {
                filename = Path.GetDirectoryName(filename) + "\\" + Path.GetFileNameWithoutExtension(filename) + ".pcm";
            }
            if (AudioExists(filename))
                return;
            System.Array.Resize<Asset>(ref m_audio, m_audio.Length + 1);
            m_audio[m_audio.Length - 1] = new Asset();
            m_audio[m_audio.Length - 1].FileName = filename;
            m_audio[m_audio.Length - 1].ClipID = clipID;
            m_audio[m_audio.Length - 1].PID = PID;
            m_audio[m_audio.Length - 1].Language = language;
            m_audio[m_audio.Length - 1].OffsetFromVideo = offsetFromVideo;
            m_audio[m_audio.Length - 1].virtualFolder = virtualFolder;
        }
        /// <summary>
        /// Attaches the split files made from a WAV to the first audio asset whose base name
        /// matches originalWAVFile, ignoring extension and case, so track.pcm matches track.wav;
        /// the method returns after that first match, so later matches are left unchanged.
        /// </summary>
        public void AddAudioWAVParams(string originalWAVFile, string[] afiles, int channelMode, bool deleteOriginalPCM)
        {
            if (m_audio == null)
                return;
            if (m_audio.Length == 0)
                return;
            for (int i = 0; i < m_audio.Length; i++)
            {
                // When afiles is null no entry qualifies and nothing changes, not even
                // channelMode.
                if(Path.GetFileNameWithoutExtension(m_audio[i].FileName).ToLower()==Path.GetFileNameWithoutExtension(originalWAVFile).ToLower() && afiles != null)
                {
                    for (int j = 0; j < afiles.Length; j++)
                    {
                        // The list is created inside the inner loop, so an empty afiles array
                        // leaves it null while channelMode is still set.
                        if (m_audio[i].afiles == null)
                            m_audio[i].afiles = new string[0];
                        // Names containing _backup, matched case-sensitively, are never attached;
                        // with deleteOriginalPCM they are also deleted from disk.
                        if (afiles[j].IndexOf("_backup") >= 0)
                        {
                            if(deleteOriginalPCM)
                                File.Delete(afiles[j]);
                            continue;
                        }
                        System.Array.Resize<string>(ref m_audio[i].afiles, m_audio[i].afiles.Length + 1);
                        m_audio[i].afiles[m_audio[i].afiles.Length - 1] = afiles[j];
                    }
                    m_audio[i].channelMode = channelMode;
                    return;
                }
            }
        }
        public void AddPES(string filename, int clipID, int PID, string language, ulong startPTS, string virtualFolder)
        {
            if (PESExists(filename))
                return;
            System.Array.Resize<Asset>(ref m_pes, m_pes.Length + 1);
            m_pes[m_pes.Length - 1] = new Asset();
            m_pes[m_pes.Length - 1].FileName = filename;
            m_pes[m_pes.Length - 1].ClipID = clipID;
            m_pes[m_pes.Length - 1].PID = PID;
            m_pes[m_pes.Length - 1].Language = language;
            // startPTS is stored in the 32-bit OffsetFromVideo; in the default unchecked context
            // the cast keeps only the low 32 bits, so 0x100000005 is stored as 5.
            m_pes[m_pes.Length - 1].OffsetFromVideo = (uint)startPTS;
            m_pes[m_pes.Length - 1].virtualFolder = virtualFolder;
        }
        public void AddIES(string filename, int clipID, int PID, string language, ulong startPTS, string virtualFolder, int videoFrameRate, bool isSubpathMenu)
        {
            if (IESExists(filename))
                return;
            System.Array.Resize<Asset>(ref m_ies, m_ies.Length + 1);
            m_ies[m_ies.Length - 1] = new Asset();
            m_ies[m_ies.Length - 1].FileName = filename;
            m_ies[m_ies.Length - 1].ClipID = clipID;
            m_ies[m_ies.Length - 1].PID = PID;
            m_ies[m_ies.Length - 1].Language = language;
            m_ies[m_ies.Length - 1].OffsetFromVideo = (uint)startPTS;
            m_ies[m_ies.Length - 1].virtualFolder = virtualFolder;
            // Only IES assets record the video frame rate and the subpath-menu flag, and their
            // start PTS is truncated to 32 bits in the same way as for PES.
            m_ies[m_ies.Length - 1].VideoFrameRate = videoFrameRate;
            m_ies[m_ies.Length - 1].IsSubpathMenu = isSubpathMenu;
        }
        public void AddTES(string filename, int clipID, int PID, string language, ulong startPTS)
        {
            if (TESExists(filename))
                return;
            System.Array.Resize<Asset>(ref m_tes, m_tes.Length + 1);
            m_tes[m_tes.Length - 1] = new Asset();
            m_tes[m_tes.Length - 1].FileName = filename;
            m_tes[m_tes.Length - 1].ClipID = clipID;
            m_tes[m_tes.Length - 1].PID = PID;
            m_tes[m_tes.Length - 1].Language = language;
            // Unlike PES and IES, no virtual folder is recorded for TES assets.
            m_tes[m_tes.Length - 1].OffsetFromVideo = (uint)startPTS;
        }
        /// <summary>
        /// The five Exists helpers each scan their array linearly and compare the ToLower forms, so
        /// names that differ only in letter case count as the same file; a null given or stored
        /// name throws.
        /// </summary>
        private bool VideoExists(string filename)
        {
            for (int i = 0; i < m_video.Length; i++)
            {
                if (m_video[i].FileName.ToLower() == filename.ToLower())
                    return true;
            }
            return false;
        }
        private bool AudioExists(string filename)
        {
            for (int i = 0; i < m_audio.Length; i++)
            {
                if (m_audio[i].FileName.ToLower() == filename.ToLower())
                    return true;
            }
            return false;
        }
        private bool PESExists(string filename)
        {
            for (int i = 0; i < m_pes.Length; i++)
            {
                if (m_pes[i].FileName.ToLower() == filename.ToLower())
                    return true;
            }
            return false;
        }
        private bool IESExists(string filename)
        {
            for (int i = 0; i < m_ies.Length; i++)
            {
                if (m_ies[i].FileName.ToLower() == filename.ToLower())
                    return true;
            }
            return false;
        }
        private bool TESExists(string filename)
        {
            for (int i = 0; i < m_tes.Length; i++)
            {
                if (m_tes[i].FileName.ToLower() == filename.ToLower())
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Identifies the stream format from the first 11 bytes and returns the matching MediaFile
        /// subclass; input that is unrecognised or too short raises an exception with the same
        /// message.
        /// </summary>
        private MediaFile OpenMedia(string name)
        {
            byte[] s = new byte[11];

            FileStream fs;
            // Opened with FileShare.None and closed in finally before any checks, so this method's
            // handle is released before the MediaFile is constructed, even when the read fails.
            fs = new FileStream(name, FileMode.Open, FileAccess.Read, FileShare.None);
            try
            {
                long vLengRes = fs.Length;

                // Files shorter than 11 bytes are rejected here, since the checks below read up to
                // s[10].
                if (fs.Read(s, 0, 11) != 11)
                    throw new Exception("Unknown input file type. Unsupported or corrupted input file.");
            }
            finally
            {
                fs.Close();
            }

            if ((s[0] == 0x00) && (s[1] == 0x00) && (s[2] == 0x01) && (s[3] == 0xb3))
            {   //MPEG-2 (M2V)
                return new M2v(name);
            }
            else if ((s[0] == 0x00) && (s[1] == 0x00) && (s[2] == 0x00) && (s[3] == 0x01) && (s[4] == 0x09))
            {   //MPEG-4 AVC (H.264) - Base
                return new Avc(name);
            }
            else if ((s[0] == 0x00) && (s[1] == 0x00) && (s[2] == 0x00) && (s[3] == 0x01) && (s[4] == 0x18))
            {   //MPEG-4 MVC (H.264) - Dependent
                return new Mvc(name);
            }
            else if ((s[0] == 0x00) && (s[1] == 0x00) && (s[2] == 0x01) && (s[3] == 0x0F))
            {   //VC-1 (WMV9)
                return new Vc1(name);
            }
            else if ((s[0] == 0x0B) && (s[1] == 0x77))
            {   //Dolby Digital or Dolby Digital Plus (AC-3, E-AC-3)!
                // bsid is the top five bits of byte 5: for example, s[5] = 0x80 gives (0x80 >> 3)
                // & 0x1F = 16 and selects Ec3, while s[5] = 0x40 gives 8 and selects Ac3.
                int bsid = (s[5] >> 3) & 0x1F;
                if (bsid == 16)
                {   // E-AC-3
                    return new Ec3(name);
                }
                else
                {   // AC-3
                    return new Ac3(name);
                }
            }

            else if ((s[4] == 0xF8) && (s[5] == 0x72) && (s[6] == 0x6F))
            {   //Dolby TrueHD or Dolby High Definition frames
                // If bytes 4 to 6 match but byte 7 is neither value, control leaves this chain and
                // continues into the separate if chain below instead of failing at once.
                if ((s[7] == 0xBA) || (s[7] == 0xBB))
                {
                    return new Mlp(name);
                }
            }
            // This begins a new if chain, reached only when nothing above returned; its final else
            // throws for any remaining input.
            if ((s[0] == 0x7F) && (s[1] == 0xFE) && (s[2] == 0x80) && (s[3] == 0x01))
            {   //DTS headers (DTS or DTS HD-HRA or DTS-ES)
                return new Dts(name);
            }
            else if ((s[0] == 0x64) && (s[1] == 0x58) && (s[2] == 0x20) && (s[3] == 0x25))
            {   //DTS HD or DTS HD Master
                return new DtsHD_LBR(name);
            }
            else if ((s[0] == 0x52) && (s[1] == 0x49) && (s[2] == 0x46) && (s[3] == 0x46) && (s[8] == 0x57) && (s[9] == 0x41) && (s[10] == 0x56))
            {   //WAVE Form
                return new Wav(name);
            }
            else
                throw new Exception("Unknown input file type. Unsupported or corrupted input file.");
        }
        public unsafe bool GenerateMOM(string fileName, ProgressBar progressBar, OnAddLog OnLogOutput, int PID)
        {
            // Reports success without doing any work when the MES file already exists; this check
            // uses the name as passed, before any .sxvu substitution.
            if (File.Exists(MESManager.MESManager.GetMESFileName(fileName)))
                return true;
            MediaFile mf;
            DateTime startTime = DateTime.Now;
            try
            {
                // A sibling <base>_component.sxvu takes precedence, e.g. D:\v\clip.m2v is replaced
                // by D:\v\clip_component.sxvu when that file exists; that name is then used for
                // type detection, generation and the log lines.
                string fileNameSXVU = Path.GetDirectoryName(fileName) + "\\" + Path.GetFileNameWithoutExtension(fileName) + "_component.sxvu";
                if (File.Exists(fileNameSXVU))
                    fileName = fileNameSXVU;
                mf = OpenMedia(fileName);
                // fixed pins the static flag so its address stays valid while the callback
                // dereferences it on each progress report; CreateMaps therefore has to complete
                // inside this block, and the pointer must not be used after it.
                fixed (bool* abortFlag = &(m_abortFlag))
                {
                    ObraRel.MOMGenerator.MOMProgressCallBack pcb = new ObraRel.MOMGenerator.MOMProgressCallBack(progressBar, abortFlag);
                    mf.progress = new MediaFile.OnProgressDelegate(pcb.OnProgress);
                    progressBar.Minimum = 0;
                    // The bar runs from 0 to the media's own MaxProgress, and the callback writes
                    // raw progress values straight into it.
                    progressBar.Maximum = mf.MaxProgress();
                    progressBar.Value = 0;
                    Options opts = Options.Load();

                    mf.CreateMaps(opts, true, null);

                    pcb = null;
                }
            }
            catch (Exception ex)
            {
                // Any failure, from an unknown format in OpenMedia to an error in CreateMaps, is
                // logged and returned as false rather than propagated.
                OnLogOutput(3, ex.Message, 255, 0, 0, false);
                return false;
            }
            DateTime endTime = DateTime.Now;
            TimeSpan elapsedTime = endTime.Subtract(startTime);
            // An abort is noticed only after CreateMaps returns, and it is reported as failure
            // even though no exception occurred.
            if (m_abortFlag)
            {
                OnLogOutput(3, "MOM file generation aborted for asset: " + fileName, 255, 0, 0, true);
                return false;
            }
            // The bar is reset only on success; aborted or failed runs leave it at the value the
            // callback last set.
            progressBar.Value = 0;
            // TimeSpan.ToString formats the elapsed time, e.g. 00:01:05.2500000 for 65.25 seconds.
            OnLogOutput(1, string.Format("Finished MOM generation for asset {0}. (Generation time: {1})", Path.GetFileName(fileName), elapsedTime.ToString()), 0, 0, 0, false);
            return true;
        }
        /// <summary>
        /// Per-file results are ignored, so one failed asset does not stop the rest of the batch.
        /// </summary>
        public void GenerateMOM(OnProgressEvent onProgressAudio, OnAddLog onLog, ProgressBar progressBar, ProgressBar progressBarTotal, OnAbort onAbort)
        {
            if (progressBarTotal != null)
            {
                progressBarTotal.Minimum = 0;
                progressBarTotal.Value = 0;
                // The total bar takes one step per video and audio asset, before that asset is
                // examined, so skipped or failed assets still advance it; for example, 2 videos
                // and 3 audios give a maximum of 5.
                progressBarTotal.Maximum = m_video.Length + m_audio.Length;
            }
            if (m_video.Length != 0 || m_audio.Length != 0)
            {
                for (int i = 0; i < m_video.Length; i++)
                {
                    // An abort seen here returns from the whole method, which skips the audio and
                    // IES work.
                    if (m_abortFlag)
                        return;
                    if (progressBarTotal != null)
                    {
                        progressBarTotal.Value++;
                        // DoEvents lets the UI handle pending messages, including repaints, while
                        // this loop runs on the calling thread.
                        Application.DoEvents();
                    }
                    // Missing video files are skipped without a log entry.
                    if (File.Exists(m_video[i].FileName))
                        GenerateMOM(m_video[i].FileName, progressBar, onLog, m_video[i].PID);
                }
                // An abort seen inside PostAudio ends only the audio loop; the IES pass below
                // still runs.
                PostAudio(false, onLog, progressBar, progressBarTotal, onAbort, false);
            }
            if (m_ies.Length != 0)
            {
                // IES assets are processed even when there is no video or audio, and they advance
                // neither progress bar.
                for (int i = 0; i < m_ies.Length; i++)
                    FileUtils.GenerateIESMOM(m_ies[i].FileName);
            }
        }
        /// <summary>
        /// Runs per-file MOM generation for each audio asset, with the same abort polling and
        /// total-bar stepping as the video loop.
        /// </summary>
        private void PostAudio(bool touchedFile, OnAddLog onLog, ProgressBar progressBar, ProgressBar progressBarTotal, OnAbort onAbort, bool fromOtherThanSilenceFilesCreation)
        {
            for (int i = 0; i < m_audio.Length; i++)
            {
                if (m_abortFlag)
                    return;
                if (progressBarTotal != null)
                {
                    progressBarTotal.Value++;
                    Application.DoEvents();
                }
                // An asset is skipped here only when it has no attached split files and its main
                // file is missing; when split files are attached, the size check below still runs
                // on the main file name.
                if (m_audio[i].afiles == null && !File.Exists(m_audio[i].FileName))
                    continue;
                // Zero-length audio files are skipped.
                if (FileUtils.FileSize(m_audio[i].FileName) == 0)
                    continue;
                GenerateMOM(m_audio[i].FileName, progressBar, onLog, m_audio[i].PID);
            }

        }

        public void InsertVideo(AuthoringDBFile.AuthoringDBFile project)
        {
        }
        public void InsertAudio(AuthoringDBFile.AuthoringDBFile project)
        {
        }

        /// <summary>
        /// Each Get method returns a new array of the assets with the given clip ID, in
        /// registration order, or an empty array, never null, when there are none.
        /// </summary>
        public Asset[] GetVideo(int clipID)
        {
            Asset[] list = new Asset[0];
            for (int i = 0; i < m_video.Length; i++)
            {
                if (m_video[i].ClipID == clipID)
                {
                    System.Array.Resize<Asset>(ref list, list.Length + 1);
                    list[list.Length - 1] = m_video[i];
                }
            }
            return list;
        }
        /// <summary>
        /// Filters the audio assets the same way GetVideo filters video.
        /// </summary>
        public Asset[] GetAudio(int clipID)
        {
            Asset[] list = new Asset[0];
            for (int i = 0; i < m_audio.Length; i++)
            {
                if (m_audio[i].ClipID == clipID)
                {
                    System.Array.Resize<Asset>(ref list, list.Length + 1);
                    list[list.Length - 1] = m_audio[i];
                }
            }
            return list;
        }
        public Asset[] GetPES(int clipID)
        {
            Asset[] list = new Asset[0];
            for (int i = 0; i < m_pes.Length; i++)
            {
                if (m_pes[i].ClipID == clipID)
                {
                    System.Array.Resize<Asset>(ref list, list.Length + 1);
                    list[list.Length - 1] = m_pes[i];
                }
            }
            return list;
        }
        public Asset[] GetTES(int clipID)
        {
            Asset[] list = new Asset[0];
            for (int i = 0; i < m_tes.Length; i++)
            {
                if (m_tes[i].ClipID == clipID)
                {
                    System.Array.Resize<Asset>(ref list, list.Length + 1);
                    list[list.Length - 1] = m_tes[i];
                }
            }
            return list;
        }
        /// <summary>
        /// IES lookup filters only by clip ID; the subpath-menu flag plays no part in the match.
        /// </summary>
        public Asset[] GetIES(int clipID)
        {
            Asset[] list = new Asset[0];
            for (int i = 0; i < m_ies.Length; i++)
            {
                if (m_ies[i].ClipID == clipID)
                {
                    System.Array.Resize<Asset>(ref list, list.Length + 1);
                    list[list.Length - 1] = m_ies[i];
                }
            }
            return list;
        }
    }
}
