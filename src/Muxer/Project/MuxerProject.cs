/*
 * Stores a disc-authoring project (clips, clip infos, play lists, BD-J objects, movie object,
 * index table and extra files), loads and saves it as XML, and writes it out as a BDMV folder
 * tree. Mux drives that work: it pairs AVC and MVC clips found in play list sub-paths, muxes clips
 * on the calling thread and on worker threads, interleaves paired clips into .ssif files, then
 * writes the binary info files with copies under BDMV\BACKUP. The worker threads share the aborted
 * flag, finishedCount and a message queue that the calling thread drains through OnProgress and
 * again after joining them. The pair lookups read ssifPairs, which only Mux fills, so they give
 * results only during or after a Mux call.
 */
using Muxer.BDJO;
using Muxer.ClipInfo;
using Muxer.IndexTable;
using Muxer.MovieObject;
using Muxer.ObjectEditorAttributes;
using Muxer.Playlist;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using Muxer.Utils;

namespace Muxer.Project
{
  [TypeConverter(typeof (PropertySorter))]
  public class MuxerProject
  {
    public uint TS_recording_rate;
    public int Disc_type;
    [XmlIgnore]
    public MuxerProject.OnAbortDelegate abortDelegate;
    [XmlIgnore]
    public Muxer.Events.OnBufferUnderflow OnBufferUnderflow;
    [XmlIgnore]
    public Muxer.Events.OnUnrecognizedStream OnUnrecognizedStream;
    [XmlIgnore]
    public Muxer.Events.OnWriteTSPack OnWriteTSPack;
    private string mesManagerDir;
    private Clip[] clips;
    private Muxer.ClipInfo.Clpi[] clipInfos;
    private Muxer.Playlist.MoviePlayListFileMPLS[] moviePlayLists;
    private Muxer.BDJO.BDJO[] bdjos;
    private Muxer.MovieObject.MovieObjectFile movieObject;
    private Muxer.IndexTable.IndexTableFile indexTable;
    private FilesForCopy[] otherFiles;
    /// <summary>
    /// Built once in the static constructor and shared by every load and save; XmlSerializer
    /// generates its serialization code when it is constructed, so one reused instance avoids
    /// paying that cost again.
    /// </summary>
    public static XmlSerializer xmlSerializer;
    /// <summary>
    /// Shared stop flag read by the calling thread, the worker threads and the interleave thread;
    /// set through abortDelegate or by a queued error message, and cleared at the end of Mux.
    /// </summary>
    private bool aborted;
    /// <summary>
    /// Set by Mux. OnProgress maps each clip's fraction onto the local bar (0..1000) and adds 1000
    /// per finished item to the full bar.
    /// </summary>
    private ProgressBar localProgressBar;
    private ProgressBar fullProgressBar;
    /// <summary>
    /// Counts clips muxed and, without the interleave thread, pairs interleaved in the current Mux
    /// call; it is the base of the full progress bar.
    /// </summary>
    private int finishedCount;
    private Clip[] excludedClips;
    private string outputDir;
    private OnLogOutputEvent logOutput;
    private List<string> threadMessages;
    public string ip;
    public string hid;
    /// <summary>
    /// Rebuilt by CollectSSIFPairs at the start of each Mux; the pair lookups, WaitsForAVCClip and
    /// both interleave paths read it.
    /// </summary>
    private MuxerProject.SSIF[] ssifPairs;

    [PropertyOrder(1)]
    public string MESManagerDir
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.mesManagerDir;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        // Also sets the static MESManager.TempDir, so MESManager sees the directory most recently
        // assigned on any project, including the value set while XML is deserialized.
        this.mesManagerDir = value;
        MESManager.MESManager.TempDir = value;
      }
    }

    [PropertyOrder(10)]
    [TypeConverter(typeof (ArrayTypeConverter))]
    public Clip[] Clips
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.clips;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.clips = value;
      }
    }

    [TypeConverter(typeof (ArrayTypeConverter))]
    [PropertyOrder(20)]
    public Muxer.ClipInfo.Clpi[] ClipInfos
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.clipInfos;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.clipInfos = value;
      }
    }

    [PropertyOrder(30)]
    [TypeConverter(typeof (ArrayTypeConverter))]
    public MoviePlayListFileMPLS[] MoviePlayLists
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.moviePlayLists;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.moviePlayLists = value;
      }
    }

    [TypeConverter(typeof (ArrayTypeConverter))]
    [PropertyOrder(35)]
    public Muxer.BDJO.BDJO[] Bdjos
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.bdjos;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.bdjos = value;
      }
    }

    [PropertyOrder(40)]
    public MovieObjectFile MovieObject
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.movieObject;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.movieObject = value;
      }
    }

    [PropertyOrder(50)]
    public IndexTableFile IndexTable
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.indexTable;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.indexTable = value;
      }
    }

    [TypeConverter(typeof (ArrayTypeConverter))]
    [PropertyOrder(60)]
    public FilesForCopy[] OtherFiles
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.otherFiles;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.otherFiles = value;
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static MuxerProject LoadFromXML(string fileName)
    {
      // XmlResolver is null, so the reader resolves no external DTDs or entities that the file
      // references. The serializer builds the object through the parameterless constructor and
      // then sets public fields and properties; elements missing from the file leave the
      // constructor's empty arrays in place.
      XmlReader xmlReader = new XmlTextReader(fileName) { XmlResolver = null };
      MuxerProject muxerProject = (MuxerProject) MuxerProject.xmlSerializer.Deserialize(xmlReader);
      xmlReader.Close();
      return muxerProject;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static MuxerProject LoadFromXML(Stream stream)
    {
      // Same as the file overload but reads from the caller's stream; closing an XmlTextReader
      // built on a stream also closes that stream.
      XmlReader xmlReader = new XmlTextReader(stream) { XmlResolver = null };
      MuxerProject muxerProject = (MuxerProject) MuxerProject.xmlSerializer.Deserialize(xmlReader);
      xmlReader.Close();
      return muxerProject;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SaveToXML(string fileName)
    {
      XmlWriterSettings xmlWriterSetting;
      // Writes tab-indented XML in UTF-16 (Encoding.Unicode). The private arrays are written
      // through their public properties, and members marked XmlIgnore are left out.
      XmlWriterSettings xmlWriterSetting1 = new XmlWriterSettings()
      {
        Indent=true,
        IndentChars = "\t",
        Encoding=Encoding.Unicode
      };
      xmlWriterSetting = xmlWriterSetting1;
      XmlWriter xmlWriter = XmlWriter.Create(fileName, xmlWriterSetting);
      MuxerProject.xmlSerializer.Serialize(xmlWriter, this);
      xmlWriter.Close();
    }

    /// <summary>
    /// Progress callback for clips muxed on the calling thread and for InterleaveSSIF; value is the
    /// fraction done, 0..1. With Maximum 1000, value 0.25 gives a local bar of 250, and with two
    /// items finished the full bar shows 2 * 1000 + 250 = 2250. It also drains queued worker
    /// messages and polls abortDelegate.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnProgress(float value, out bool abort)
    {
      this.localProgressBar.Value = (int) (value * this.localProgressBar.Maximum);
      this.fullProgressBar.Value = this.finishedCount * 1000 + this.localProgressBar.Value;
      // Queued lines are logged in order. The first one marked "@error@" is logged with mode 3,
      // without its marker, then it sets aborted and throws, which leaves it and any later lines
      // in the queue. With no logOutput the queue is only cleared, so worker errors are not raised
      // here.
      if (this.threadMessages.Count > 0)
      {
        if (this.logOutput != null)
        {
          for (int index = 0; index < this.threadMessages.Count; ++index)
          {
            int mode = 1;
            if (this.threadMessages[index].IndexOf("@error@") == 0)
            {
              this.threadMessages[index] = this.threadMessages[index].Replace("@error@", "");
              mode = 3;
            }
            this.logOutput(mode, this.threadMessages[index], 60, 60, 60, false, true);
            if (mode == 3)
            {
              this.aborted = true;
              throw new Exception(this.threadMessages[index]);
            }
          }
        }
        this.threadMessages.Clear();
      }
      if (this.abortDelegate != null)
        this.abortDelegate(out this.aborted);
      abort = this.aborted;
    }

    /// <summary>
    /// Progress callback handed to clips muxed on worker threads: it ignores value and touches
    /// neither a progress bar nor the log, only polling abortDelegate and reporting the shared
    /// aborted flag.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnProgress2(float value, out bool abort)
    {
      if (this.abortDelegate != null)
        this.abortDelegate(out this.aborted);
      abort = this.aborted;
    }

    /// <summary>
    /// Returns the position in ClipInfos, not in Clips, of the first clip info with the given
    /// file_index, or -1 when none matches.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public int GetClipIndexInListByID(int file_index)
    {
      for (int index = 0; index < this.ClipInfos.Length; ++index)
      {
        if ((int) this.ClipInfos[index].file_index == file_index)
          return index;
      }
      return -1;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public Muxer.ClipInfo.Clpi GetClipInfoByID(uint file_index)
    {
      foreach (Muxer.ClipInfo.Clpi clipInfo in this.ClipInfos)
      {
        if (clipInfo.file_index == file_index)
          return clipInfo;
      }
      return null;
    }

    /// <summary>
    /// Takes each requested id in input order and adds the first clip info with that id that is not
    /// already collected. Ids with no match are skipped, and an all-miss result is null rather than
    /// an empty list. Example: ids {3, 3} with a single clip info 3 yield one entry, since the
    /// second pass finds it already in the list.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public List<Muxer.ClipInfo.Clpi> GetClipInfoByID(List<int> file_index)
    {
      List<Muxer.ClipInfo.Clpi> clpiList = new List<Muxer.ClipInfo.Clpi>();
      for (int index1 = 0; index1 < file_index.Count; ++index1)
      {
        foreach (Muxer.ClipInfo.Clpi clipInfo in this.ClipInfos)
        {
          if ((long) clipInfo.file_index == (long) file_index[index1] && !clpiList.Contains(clipInfo))
          {
            clpiList.Add(clipInfo);
            break;
          }
        }
      }
      return clpiList.Count == 0 ? null : clpiList;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public Clip GetClipM2TSByID(uint file_index)
    {
      // uint.MaxValue is treated as no clip, so null comes back without a search.
      if (file_index == uint.MaxValue)
        return null;
      foreach (Clip clip in this.Clips)
      {
        if (clip.file_index == file_index)
          return clip;
      }
      return null;
    }

    /// <summary>
    /// Follows the same rules as the clip-info list overload, applied to Clips: input order, no
    /// duplicates, and null when nothing matches.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public List<Clip> GetClipM2TSByID(List<int> file_index)
    {
      List<Clip> clipList = new List<Clip>();
      for (int index1 = 0; index1 < file_index.Count; ++index1)
      {
        foreach (Clip clip in this.Clips)
        {
          if ((long) clip.file_index == (long) file_index[index1] && !clipList.Contains(clip))
          {
            clipList.Add(clip);
            break;
          }
        }
      }
      return clipList.Count == 0 ? null : clipList;
    }

    /// <summary>
    /// Returns the first SSIndexMux entry, in array order, that is greater than start, or
    /// SSPacks.Length when none is. With SSIndexMux {3, 7} and 10 packs, start 0 gives 3, start 3
    /// gives 7 and start 7 gives 10, which ends the caller's loop.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private int NextMuxIndex(Muxer.ClipInfo.Clpi clipInfo, int start)
    {
      for (int index = 0; index < clipInfo.SSIndexMux.Length; ++index)
      {
        if ((int) clipInfo.SSIndexMux[index] > start)
          return (int) clipInfo.SSIndexMux[index];
      }
      return clipInfo.SSPacks.Length;
    }

    /// <summary>
    /// Rebuilds the extent start lists of a paired AVC and MVC clip info. Both lists begin with 0
    /// and gain one entry per mux boundary of avcInfo, so they always end with equal lengths, which
    /// InterleaveSSIF relies on when it walks them side by side. Each entry is the pack value at
    /// the boundary times 32, so a pack value of 5 gives 160.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void BuildExtentStartPoints(Muxer.ClipInfo.Clpi avcInfo, Muxer.ClipInfo.Clpi mvcInfo, OnLogOutputEvent onLog)
    {
      // With no packs on either side nothing is rebuilt, and any earlier ExtentStartPoint stays as
      // it was, or stays null.
      if (avcInfo.SSPacks.Length == 0 || mvcInfo.SSPacks.Length == 0)
        return;
      // Mismatches are only logged, with mode 0 and the "@error@" marker, and the rebuild below
      // still runs. PTS values are compared only when the counts match, and only the first
      // differing PTS is reported.
      if (avcInfo.SSPacks.Length != mvcInfo.SSPacks.Length)
      {
        if (onLog != null)
          onLog(0, "@error@Total SSPacks count not equal in " + avcInfo.file_index.ToString(Culture.Str) + ":" + mvcInfo.file_index.ToString(Culture.Str), 0, 0, 0, false, true);
      }
      else
      {
        for (int index = 0; index < avcInfo.SSPacks.Length; ++index)
        {
          if (avcInfo.SSPackPTS[index] != mvcInfo.SSPackPTS[index])
          {
            if (onLog != null)
              onLog(0, "@error@PTS not equal in " + avcInfo.file_index.ToString(Culture.Str) + ":" + mvcInfo.file_index.ToString(Culture.Str) + " SSPack:" + avcInfo.SSPackPTS[index].ToString(), 0, 0, 0, false, true);
            break;
          }
        }
      }
      // Missing extension data is created on both sides before each list is reset to the single
      // entry 0.
      if (avcInfo.extensionData == null)
        avcInfo.extensionData = new Muxer.ClipInfo.ExtensionData();
      avcInfo.extensionData.ExtentStartPoint = new Muxer.ClipInfo.ExtentStartPoint();
      avcInfo.extensionData.ExtentStartPoint.SPN_extent_start = new int[1];
      avcInfo.extensionData.ExtentStartPoint.SPN_extent_start[0] = 0;
      if (mvcInfo.extensionData == null)
        mvcInfo.extensionData = new Muxer.ClipInfo.ExtensionData();
      mvcInfo.extensionData.ExtentStartPoint = new Muxer.ClipInfo.ExtentStartPoint();
      mvcInfo.extensionData.ExtentStartPoint.SPN_extent_start = new int[1];
      mvcInfo.extensionData.ExtentStartPoint.SPN_extent_start[0] = 0;
      avcInfo.RecalcRealSPNInFines();
      mvcInfo.RecalcRealSPNInFines();
      int index1;
      // Each iteration moves to the next mux boundary after the current pack. The loop ends at
      // the shorter eye's SSPacks count, at the latest when NextMuxIndex returns SSPacks.Length.
      for (index1 = this.NextMuxIndex(avcInfo, 0); index1 < Math.Min(avcInfo.SSPacks.Length, mvcInfo.SSPacks.Length); index1 = this.NextMuxIndex(avcInfo, index1))
      {
        // Both lists take the pack value at the same index1, so entry k of one eye lines up with
        // entry k of the other.
        Array.Resize<int>(ref avcInfo.extensionData.ExtentStartPoint.SPN_extent_start, avcInfo.extensionData.ExtentStartPoint.SPN_extent_start.Length + 1);
        avcInfo.extensionData.ExtentStartPoint.SPN_extent_start[avcInfo.extensionData.ExtentStartPoint.SPN_extent_start.Length - 1] = (int) avcInfo.SSPacks[index1] * 32;
        Array.Resize<int>(ref mvcInfo.extensionData.ExtentStartPoint.SPN_extent_start, mvcInfo.extensionData.ExtentStartPoint.SPN_extent_start.Length + 1);
        mvcInfo.extensionData.ExtentStartPoint.SPN_extent_start[mvcInfo.extensionData.ExtentStartPoint.SPN_extent_start.Length - 1] = (int) mvcInfo.SSPacks[index1] * 32;
      }
    }

    /// <summary>
    /// Writes BDMV\SSIF\&lt;a's id&gt;.ssif by alternating extents of the two muxed .m2ts files,
    /// with each file's extent sizes read from its ExtentStartPoint list. Ids are zero-padded to
    /// five digits, so file_index 12 gives 00012.m2ts and 00012.ssif. Both inputs are read from
    /// destDir\BDMV\STREAM, so the clips must already be muxed there.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void InterleaveSSIF(Muxer.ClipInfo.Clpi a, Muxer.ClipInfo.Clpi b, string destDir, OnLogOutputEvent onLog)
    {
      Directory.CreateDirectory(destDir + "\\BDMV\\SSIF");
      string path1 = destDir + "\\BDMV\\STREAM\\" + a.file_index.ToString("D5", Culture.Str) + ".m2ts";
      string path2 = destDir + "\\BDMV\\STREAM\\" + b.file_index.ToString("D5", Culture.Str) + ".m2ts";
      // A missing input file or a missing extent list is reported through onLog.
      if (!File.Exists(path1) && onLog != null)
      {
        onLog(0, "File not found:" + path1, 0, 0, 0, false, true);
      }
      else
      {
        if (!File.Exists(path2) && onLog != null)
        {
          onLog(0, "File not found:" + path2, 0, 0, 0, false, true);
        }
        else
        {
          if (a.extensionData.ExtentStartPoint == null && onLog != null)
          {
            onLog(0, "Series empty file:" + path1 + ".cpi.xml - use Lavf53 or appropriate muxer", 0, 0, 0, false, true);
          }
          else
          {
            if (b.extensionData.ExtentStartPoint == null && onLog != null)
            {
              onLog(0, "Series empty file:" + path2 + ".cpi.xml - use Lavf53 or appropriate muxer", 0, 0, 0, false, true);
            }
            else
            {
              FileStream fileStream1 = new FileStream(path1, FileMode.Open);
              FileStream fileStream2 = new FileStream(path2, FileMode.Open);
              FileStream fileStream3 = new FileStream(destDir + "\\BDMV\\SSIF\\" + a.file_index.ToString("D5", Culture.Str) + ".ssif", FileMode.Create);
              if (onLog != null)
                onLog(1, "Interleaving " + a.file_index.ToString("D5", Culture.Str) + ".m2ts", 0, 0, 0, false, true);
              try
              {
                // Each step sizes extent index of both files in 192-byte packets: starts 0 and 160
                // give 160 * 192 = 30720 bytes, and the last extent runs from its start to the end
                // of the file. The step count comes from a's list, and b's list is read at the
                // same index.
                for (int index = 0; index < a.extensionData.ExtentStartPoint.SPN_extent_start.Length; ++index)
                {
                  long count1;
                  if (index == a.extensionData.ExtentStartPoint.SPN_extent_start.Length - 1)
                  {
                    count1 = fileStream1.Length - (long) a.extensionData.ExtentStartPoint.SPN_extent_start[index] * 192L;
                  }
                  else
                  {
                    count1 = (a.extensionData.ExtentStartPoint.SPN_extent_start[index + 1] - a.extensionData.ExtentStartPoint.SPN_extent_start[index]) * 192;
                  }
                  long count2;
                  if (index == b.extensionData.ExtentStartPoint.SPN_extent_start.Length - 1)
                  {
                    count2 = fileStream2.Length - (long) b.extensionData.ExtentStartPoint.SPN_extent_start[index] * 192L;
                  }
                  else
                  {
                    count2 = (b.extensionData.ExtentStartPoint.SPN_extent_start[index + 1] - b.extensionData.ExtentStartPoint.SPN_extent_start[index]) * 192;
                  }
                  // One buffer holds both extents, with b's bytes first and a's right after: for
                  // 19200 bytes of b and 30720 of a, b fills 0..19199 and a fills 19200..49919.
                  // The write uses the byte counts the two reads returned.
                  byte[] numArray2 = new byte[count1 + count2];
                  long num1 = (long) fileStream1.Read(numArray2, (int) count2, (int) count1);
                  long num2 = (long) fileStream2.Read(numArray2, 0, (int) count2);
                  fileStream3.Write(numArray2, 0, (int) (num1 + num2));
                  // Progress is the share of extents done, so 3 of 10 gives 0.3. An exception from
                  // OnProgress, such as a queued worker error, is dropped here, but OnProgress has
                  // already set aborted in that case, so the loop stops at the check below.
                  try
                  {
                    this.OnProgress((float) index / (float) a.extensionData.ExtentStartPoint.SPN_extent_start.Length, out this.aborted);
                  }
                  catch
                  {
                  }
                  // Pumps the current thread's window message queue between extents.
                  Application.DoEvents();
                  if (this.aborted)
                    break;
                }
              }
              catch (Exception e)
              {
                // Any read or write failure ends the interleave of this pair; the message is
                // logged and the three streams are still closed below.
                if (onLog != null)
                  onLog(0, "Series empty file:" + path1 + " - " + e.Message, 0, 0, 0, false, true);
              }
              fileStream1.Close();
              fileStream2.Close();
              fileStream3.Close();
            }
          }
        }
      }
    }

    /// <summary>
    /// The MVC id comes first and the AVC id second; a pair matches only when both ids agree.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private bool ContainsSSIFPair(
      MuxerProject.SSIF[] pairs,
      int mVCClipId,
      int aVCClipId)
    {
      for (int index = 0; index < pairs.Length; ++index)
      {
        if (pairs[index].clipBDID_AVC == aVCClipId && pairs[index].clipBDID_MVC == mVCClipId)
          return true;
      }
      return false;
    }

    /// <summary>
    /// Derives AVC/MVC pairs from play lists. Each sub play item of an extension sub-path of type
    /// sp08 names the MVC clip, and the main play item at its sync_PlayItem_id names the AVC clip.
    /// Clip file names are parsed as decimal ids, so "00012" gives 12. Play lists without extension
    /// data are skipped, pairs already present are not added again, and the array grows by one per
    /// new pair.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void CollectSSIFPairs(out MuxerProject.SSIF[] pairs)
    {
      pairs = new MuxerProject.SSIF[0];
      for (int index1 = 0; index1 < this.MoviePlayLists.Length; ++index1)
      {
        if (this.MoviePlayLists[index1].ExtensionData != null && this.MoviePlayLists[index1].ExtensionData.subPathes != null)
        {
          for (int index2 = 0; index2 < this.MoviePlayLists[index1].ExtensionData.subPathes.Length; ++index2)
          {
            if (this.MoviePlayLists[index1].ExtensionData.subPathes[index2].SubPath_type == MoviePlayListFileMPLSPlayListSubPath.SubPath.sp08 && this.MoviePlayLists[index1].ExtensionData.subPathes[index2].Loop_SubPlayItem != null)
            {
              for (int index3 = 0; index3 < this.MoviePlayLists[index1].ExtensionData.subPathes[index2].Loop_SubPlayItem.Length; ++index3)
              {
                // A name that fails to parse, or a sync_PlayItem_id outside Loop_PlayItem, throws,
                // and the catch drops only that sub play item.
                try
                {
                  int int32_1 = int.Parse(this.MoviePlayLists[index1].ExtensionData.subPathes[index2].Loop_SubPlayItem[index3].Clip_Information_file_name);
                  int syncPlayItemId = this.MoviePlayLists[index1].ExtensionData.subPathes[index2].Loop_SubPlayItem[index3].sync_PlayItem_id;
                  int int32_2 = int.Parse(this.MoviePlayLists[index1].PlayList.Loop_PlayItem[syncPlayItemId].Clip_Information_file_name);
                  if (!this.ContainsSSIFPair(pairs, int32_1, int32_2))
                  {
                    // SSIF is a struct, so the fields are set directly on the array element after
                    // the resize and not on a copy.
                    Array.Resize<MuxerProject.SSIF>(ref pairs, pairs.Length + 1);
                    pairs[pairs.Length - 1].clipBDID_AVC = int32_2;
                    pairs[pairs.Length - 1].clipBDID_MVC = int32_1;
                  }
                }
                catch
                {
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Same search as GetClipInfoByID but with a signed id; both sides are compared as long, so no
    /// value wraps.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private Muxer.ClipInfo.Clpi FindClipInfo(int file_id)
    {
      for (int index = 0; index < this.ClipInfos.Length; ++index)
      {
        if ((long) this.ClipInfos[index].file_index == (long) file_id)
          return this.ClipInfos[index];
      }
      return null;
    }

    /// <summary>
    /// Maps an MVC clip id to the AVC id of the first pair that holds it, or -1 when none does.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private int GetAVCByMVC(int mVCId)
    {
      for (int index = 0; index < this.ssifPairs.Length; ++index)
      {
        if (this.ssifPairs[index].clipBDID_MVC == mVCId)
          return this.ssifPairs[index].clipBDID_AVC;
      }
      return -1;
    }

    /// <summary>
    /// Maps an AVC clip id to the MVC id of the first pair that holds it, or -1 when none does.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private int GetMVCByAVC(int aVCId)
    {
      for (int index = 0; index < this.ssifPairs.Length; ++index)
      {
        if (this.ssifPairs[index].clipBDID_AVC == aVCId)
          return this.ssifPairs[index].clipBDID_MVC;
      }
      return -1;
    }

    /// <summary>
    /// Worker loop run by threads #1 and #2. It walks Clips in order and muxes each clip that is
    /// not excluded, not taken, not muxed, allowed in threads and not waiting on its AVC partner.
    /// Status lines go to threadMessages instead of the log, and clips report progress through
    /// OnProgress2, which touches no progress bar.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void MuxThread()
    {
      string name = Thread.CurrentThread.Name;
      int index1 = 0;
      foreach (Clip clip in this.Clips)
      {
        ++index1;
        // After PromoteLargestClip the first clip is the largest thread-eligible one, and it is
        // left to the calling thread; when nothing was promoted, the first clip is still skipped
        // here.
        if (index1 >= 2)
        {
          if (this.aborted)
            break;
          // Paired clips were marked not AllowMuxInThread by Mux, so they fail this check and are
          // muxed by the calling thread.
          if (!this.IsExcluded((int) clip.file_index) && !clip.InProcess && !clip.IsMuxed && clip.AllowMuxInThread && !this.WaitsForAVCClip((int) clip.file_index))
          {
            Muxer.ClipInfo.Clpi info1 = null;
            // For a clip on the MVC side of a pair, info1 becomes the clip info of its AVC
            // partner, after a busy wait that pumps messages until that partner is muxed.
            if (clip.IsSSIFClip)
            {
              int mVCId = this.GetAVCByMVC((int) clip.file_index);
              if (mVCId != -1)
              {
                for (int index2 = 0; index2 < this.Clips.Length; ++index2)
                {
                  if ((long) this.Clips[index2].file_index == (long) mVCId)
                  {
                    while (!this.Clips[index2].IsMuxed)
                      Application.DoEvents();
                    info1 = this.GetClipInfoByID((uint) mVCId);
                    break;
                  }
                }
              }
            }
            try
            {
              // Checked again and set under the lock, so of the threads that passed the check
              // above only one takes the clip.
              lock (clip)
              {
                if (clip.InProcess || clip.IsMuxed)
                  continue;
                clip.InProcess = true;
              }
              Muxer.ClipInfo.Clpi info2 = null;
              // For a clip on the AVC side, its MVC partner is muxed first with the last argument
              // true. That output file is then deleted and the partner is marked unmuxed, so it is
              // muxed again in the normal pass, and its clip info goes in as info2.
              if (clip.IsSSIFClip)
              {
                int aVCId = this.GetMVCByAVC((int) clip.file_index);
                if (aVCId != -1)
                {
                  Clip clip1 = null;
                  for (int index2 = 0; index2 < this.Clips.Length; ++index2)
                  {
                    if ((long) this.Clips[index2].file_index == (long) aVCId)
                    {
                      info2 = this.GetClipInfoByID((uint) aVCId);
                      clip1 = this.Clips[index2];
                      break;
                    }
                  }
                  if (info2 != null && clip1 != null)
                  {
                    string outputPath = this.outputDir + "\\BDMV\\STREAM\\" + clip1.file_index.ToString("D5", Culture.Str) + ".m2ts";
                    clip1.Mux(outputPath, this.GetClipInfoByID(clip1.file_index), this.logOutput, this.GetClipM2TSByID(clip1.PrevClipBDID), this.GetClipInfoByID(clip1.PrevClipBDID), 0, this.GetClipM2TSByID(clip1.MainEyePrevClipID), null, null, true);
                    if (File.Exists(outputPath))
                      File.Delete(outputPath);
                    clip1.IsMuxed = false;
                  }
                }
              }
              // The thread name (#1 or #2) prefixes each queued line, so log entries show which
              // worker handled the clip.
              this.threadMessages.Add(name + " Issued muxing clip " + clip.file_index.ToString("D5", Culture.Str) + ".m2ts ..");
              clip.progress = new Clip.OnProgressDelegate(this.OnProgress2);
              clip.Mux(this.outputDir + "\\BDMV\\STREAM\\" + clip.file_index.ToString("D5", Culture.Str) + ".m2ts", this.GetClipInfoByID(clip.file_index), this.logOutput, this.GetClipM2TSByID(clip.PrevClipBDID), this.GetClipInfoByID(clip.PrevClipBDID), 0, this.GetClipM2TSByID(clip.MainEyePrevClipID), info1, info2, false);
              Application.DoEvents();
              ++this.finishedCount;
              this.threadMessages.Add(name + " Done clip " + clip.file_index.ToString("D5", Culture.Str) + ".m2ts .. Done");
            }
            catch (Exception ex)
            {
              // Failures are queued with the "@error@" marker instead of thrown, so the worker
              // goes on to later clips and the error comes up when a drainer reads the queue.
              this.threadMessages.Add("@error@" + name + " Error muxing clip " + clip.file_index.ToString("D5", Culture.Str) + ".m2ts .. Error: " + ex.Message);
            }
          }
        }
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private bool IsExcluded(int id)
    {
      foreach (Clip clip in this.excludedClips)
      {
        if ((long) clip.file_index == (long) id)
          return true;
      }
      return false;
    }

    /// <summary>
    /// Moves the largest clip that is still allowed on worker threads and not excluded to the front
    /// of Clips, and bars it from worker threads, so the calling thread starts with it while the
    /// workers take the rest. Sizes come from GetSizeM2TS. On a tie the earlier clip wins because
    /// the test is strictly greater, and if no eligible clip has a size above 0, Clips is left
    /// unchanged.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void PromoteLargestClip()
    {
      ulong len = 0;
      int index1 = -1;
      for (int index2 = 0; index2 < this.Clips.Length; ++index2)
      {
        if (this.Clips[index2].AllowMuxInThread && this.Clips[index2].GetSizeM2TS() > len && !this.IsExcluded((int) this.Clips[index2].file_index))
        {
          len = this.Clips[index2].GetSizeM2TS();
          index1 = index2;
        }
      }
      if (index1 == -1)
        return;
      this.Clips[index1].AllowMuxInThread = false;
      List<Clip> clipList = this.Clips.ToList<Clip>();
      Clip clip = this.Clips[index1];
      clipList.Remove(clip);
      clipList.Insert(0, clip);
      // Clips is replaced by a new array, so a reference held to the old array keeps the old
      // order.
      this.Clips = clipList.ToArray();
    }

    /// <summary>
    /// Interleave loop run by thread #3 in high mode. It sweeps ssifPairs again and again and
    /// interleaves each pair as soon as both clips are muxed and neither is interleaved yet. A
    /// sweep in which any found pair still has an unmuxed clip leaves flag false and starts another
    /// sweep with no pause; pairs whose clip infos are missing never hold the loop up. On abort the
    /// next sweep breaks at once with flag still true, which ends the loop.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void interleavedThread()
    {
      bool flag = false;
      if (this.ssifPairs.Length == 0)
        return;
      while (!flag)
      {
        flag = true;
        for (int index = 0; index < this.ssifPairs.Length; ++index)
        {
          if (this.aborted)
            break;
          Muxer.ClipInfo.Clpi a = this.FindClipInfo(this.ssifPairs[index].clipBDID_AVC);
          Muxer.ClipInfo.Clpi b = this.FindClipInfo(this.ssifPairs[index].clipBDID_MVC);
          if (a != null && b != null)
          {
            Clip clip1 = this.GetClipM2TSByID(a.file_index);
            Clip clip2 = this.GetClipM2TSByID(b.file_index);
            // IsInterleaved on both clips keeps a pair from being interleaved a second time in a
            // later sweep.
            if (clip1.IsMuxed && clip2.IsMuxed && !clip1.IsInterleaved && !clip2.IsInterleaved)
            {
              this.BuildExtentStartPoints(a, b, this.logOutput);
              this.InterleaveSSIF(a, b, this.outputDir, this.logOutput);
              clip1.IsInterleaved = true;
              clip2.IsInterleaved = true;
            }
            if (!clip1.IsMuxed || !clip2.IsMuxed)
            {
              flag = false;
            }
          }
        }
      }
    }

    /// <summary>
    /// True for an MVC-side clip whose AVC partner is not yet muxed, or is missing from Clips;
    /// unpaired clips and AVC-side clips give false. Both clip loops use it to hold an MVC clip
    /// back until its partner is done.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private bool WaitsForAVCClip(int mVCClipId)
    {
      bool flag = false;
      for (int index = 0; index < this.ssifPairs.Length; ++index)
      {
        if (this.ssifPairs[index].clipBDID_MVC == mVCClipId)
        {
          flag = true;
          break;
        }
      }
      if (!flag)
        return false;
      int aVCId = this.GetAVCByMVC(mVCClipId);
      if (aVCId != -1)
      {
        for (int index = 0; index < this.Clips.Length; ++index)
        {
          if ((long) this.Clips[index].file_index == (long) aVCId)
            return !this.Clips[index].IsMuxed;
        }
      }
      return true;
    }

    /// <summary>
    /// Builds the whole disc folder under Path. Clips are muxed first, on this thread and on worker
    /// threads, and paired clips are interleaved; then the CLIPINF, PLAYLIST and BDJO files,
    /// MovieObject.bdmv, index.bdmv and the extra files are written, with copies under BDMV\BACKUP.
    /// highMuxMode adds a second muxing worker and a separate interleave thread. A muxing failure
    /// on this thread, or a queued worker error, ends Mux with an exception.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Mux(
      string Path,
      ProgressBar fullProgress,
      ProgressBar localProgress,
      OnLogOutputEvent logCompile,
      bool highMuxMode)
    {
      this.outputDir = Path;
      this.logOutput = logCompile;
      DateTime now = DateTime.Now;
      this.ssifPairs = new MuxerProject.SSIF[0];
      this.CollectSSIFPairs(out this.ssifPairs);
      if (this.Clips != null && this.Clips.Length != 0)
      {
        Directory.CreateDirectory(Path + "\\BDMV\\STREAM");
        this.localProgressBar = localProgress;
        this.fullProgressBar = fullProgress;
        localProgress.Minimum = 0;
        localProgress.Maximum = 1000;
        localProgress.Value = 0;
        fullProgress.Minimum = 0;
        fullProgress.Value = 0;
        // Each clip and each pair is worth 1000 on the full bar, matching the local bar's 0..1000
        // range: 4 clips and 1 pair give a maximum of 5000.
        fullProgress.Maximum = (this.Clips.Length + this.ssifPairs.Length) * 1000;
        this.finishedCount = 0;
        this.excludedClips = new Clip[0];
        // Every clip on either side of a pair is flagged as an SSIF clip and kept off the worker
        // threads, so the calling thread handles all paired clips.
        foreach (MuxerProject.SSIF ssif in this.ssifPairs)
        {
          foreach (Clip clip in this.Clips)
          {
            if ((long) ssif.clipBDID_AVC == (long) clip.file_index || (long) ssif.clipBDID_MVC == (long) clip.file_index)
            {
              clip.IsSSIFClip = true;
              clip.AllowMuxInThread = false;
            }
          }
        }
        this.PromoteLargestClip();
        // Thread #1 always runs. Threads #2 and #3 run only in highMuxMode, and in that mode all
        // three get AboveNormal priority.
        Thread thread1 = new Thread(new ThreadStart(this.MuxThread));
        thread1.Name = "#1";
        if (highMuxMode)
          thread1.Priority = ThreadPriority.AboveNormal;
        thread1.Start();
        Thread thread2 = null;
        Thread thread3 = null;
        if (highMuxMode)
        {
          thread2 = new Thread(new ThreadStart(this.MuxThread));
          thread2.Name = "#2";
          thread2.Priority = ThreadPriority.AboveNormal;
          thread2.Start();
          thread3 = new Thread(new ThreadStart(this.interleavedThread));
          thread3.Name = "#3 (Interleave)";
          thread3.Priority = ThreadPriority.AboveNormal;
          thread3.Start();
        }
        // The calling thread walks Clips with the same checks as MuxThread except
        // AllowMuxInThread, so it also takes the promoted first clip and every paired clip. The
        // lock lets it and the workers compete for the remaining clips without muxing any clip
        // twice.
        foreach (Clip clip in this.Clips)
        {
          if (this.aborted)
            break;
          if (!this.IsExcluded((int) clip.file_index) && !clip.InProcess && !clip.IsMuxed && !this.WaitsForAVCClip((int) clip.file_index))
          {
            Muxer.ClipInfo.Clpi info1 = null;
            if (clip.IsSSIFClip)
            {
              int mVCId = this.GetAVCByMVC((int) clip.file_index);
              if (mVCId != -1)
              {
                for (int index = 0; index < this.Clips.Length; ++index)
                {
                  if ((long) this.Clips[index].file_index == (long) mVCId)
                  {
                    while (!this.Clips[index].IsMuxed)
                      Application.DoEvents();
                    info1 = this.GetClipInfoByID((uint) mVCId);
                    break;
                  }
                }
              }
            }
            try
            {
              lock (clip)
              {
                if (clip.InProcess || clip.IsMuxed)
                  continue;
                clip.InProcess = true;
              }
              Muxer.ClipInfo.Clpi info2 = null;
              if (clip.IsSSIFClip)
              {
                int aVCId = this.GetMVCByAVC((int) clip.file_index);
                if (aVCId != -1)
                {
                  Clip clip1 = null;
                  for (int index = 0; index < this.Clips.Length; ++index)
                  {
                    if ((long) this.Clips[index].file_index == (long) aVCId)
                    {
                      info2 = this.GetClipInfoByID((uint) aVCId);
                      clip1 = this.Clips[index];
                      break;
                    }
                  }
                  if (info2 != null && clip1 != null)
                  {
                    string outputPath = Path + "\\BDMV\\STREAM\\" + clip1.file_index.ToString("D5", Culture.Str) + ".m2ts";
                    clip1.Mux(outputPath, this.GetClipInfoByID(clip1.file_index), logCompile, this.GetClipM2TSByID(clip1.PrevClipBDID), this.GetClipInfoByID(clip1.PrevClipBDID), 0, this.GetClipM2TSByID(clip1.MainEyePrevClipID), null, null, true);
                    // On this thread the AVC-side clip itself is also muxed once with the last
                    // argument true, right after its partner and before the partner's output is
                    // deleted; its normal mux follows below.
                    clip.Mux(Path + "\\BDMV\\STREAM\\" + clip.file_index.ToString("D5", Culture.Str) + ".m2ts", this.GetClipInfoByID(clip.file_index), logCompile, this.GetClipM2TSByID(clip.PrevClipBDID), this.GetClipInfoByID(clip.PrevClipBDID), 0, this.GetClipM2TSByID(clip.MainEyePrevClipID), info1, info2, true);
                    if (File.Exists(outputPath))
                      File.Delete(outputPath);
                    clip1.IsMuxed = false;
                  }
                }
              }
              if (logCompile != null)
                logCompile(1, "muxing clip " + clip.file_index.ToString("D5", Culture.Str) + ".m2ts ..", 0, 0, 0, false, true);
              // OnProgress moves the progress bars and drains queued worker messages while this
              // clip is muxed.
              clip.progress = new Clip.OnProgressDelegate(this.OnProgress);
              clip.Mux(Path + "\\BDMV\\STREAM\\" + clip.file_index.ToString("D5", Culture.Str) + ".m2ts", this.GetClipInfoByID(clip.file_index), logCompile, this.GetClipM2TSByID(clip.PrevClipBDID), this.GetClipInfoByID(clip.PrevClipBDID), 0, this.GetClipM2TSByID(clip.MainEyePrevClipID), info1, info2, false);
              localProgress.Value = 0;
              Application.DoEvents();
              ++this.finishedCount;
              if (logCompile != null)
                logCompile(1, "Done clip " + clip.file_index.ToString("D5", Culture.Str) + ".m2ts .. Done", 0, 0, 0, false, true);
            }
            catch (Exception ex)
            {
              // Unlike the workers, the calling thread rethrows: the message gains the clip id,
              // for example " clip:12", and the original exception is kept as the inner exception.
              if (logCompile != null)
                logCompile(3, "Error on clip " + clip.file_index.ToString("D5", Culture.Str) + ".m2ts .. Done", 100, 0, 0, false, true);
              throw new Exception(ex.Message + " clip:" + clip.file_index.ToString(Culture.Str), ex);
            }
          }
        }
        // Waits for worker #1 while it is in the Running state, pumping messages on every tenth
        // spin and aborting it once aborted is set; Join then covers the other states, such as a
        // thread that is blocked.
        int num2 = 0;
        while (thread1.ThreadState == ThreadState.Running)
        {
          ++num2;
          if (num2 % 10 == 0)
            Application.DoEvents();
          if (this.aborted)
            thread1.Abort();
        }
        thread1.Join();
        if (thread2 != null)
        {
          int num3 = 0;
          while (thread2.ThreadState == ThreadState.Running)
          {
            ++num3;
            if (num3 % 10 == 0)
              Application.DoEvents();
            if (this.aborted)
              thread2.Abort();
          }
          thread2.Join();
        }
        // Worker lines queued after the last OnProgress call are logged here by the same rules:
        // the first "@error@" line sets aborted and throws before thread #3 is waited for.
        if (this.threadMessages.Count > 0)
        {
          if (logCompile != null)
          {
            for (int index = 0; index < this.threadMessages.Count; ++index)
            {
              int mode = 1;
              if (this.threadMessages[index].IndexOf("@error@") == 0)
              {
                this.threadMessages[index] = this.threadMessages[index].Replace("@error@", "");
                mode = 3;
              }
              logCompile(mode, this.threadMessages[index], 60, 60, 60, false, true);
              if (mode == 3)
              {
                this.aborted = true;
                throw new Exception(this.threadMessages[index]);
              }
            }
          }
          this.threadMessages.Clear();
        }
        if (thread3 != null)
        {
          int num3 = 0;
          while (thread3.ThreadState == ThreadState.Running)
          {
            ++num3;
            if (num3 % 10 == 0)
              Application.DoEvents();
            if (this.aborted)
              thread3.Abort();
          }
          thread3.Join();
        }
      }
      // Without the interleave thread, pairs are interleaved here after all muxing, but only when
      // the index table's SS_content_exist_flag is 1; each interleaved pair counts as one finished
      // item.
      if (!highMuxMode && this.IndexTable.AppInfoBDMV.SS_content_exist_flag == 1)
      {
        for (int index = 0; index < this.ssifPairs.Length; ++index)
        {
          if (this.aborted)
            break;
          Muxer.ClipInfo.Clpi a = this.FindClipInfo(this.ssifPairs[index].clipBDID_AVC);
          Muxer.ClipInfo.Clpi b = this.FindClipInfo(this.ssifPairs[index].clipBDID_MVC);
          if (a != null && b != null)
          {
            this.BuildExtentStartPoints(a, b, logCompile);
            this.InterleaveSSIF(a, b, Path, logCompile);
            localProgress.Value = 0;
            ++this.finishedCount;
          }
        }
      }
      if (highMuxMode)
        Thread.CurrentThread.Priority = ThreadPriority.Normal;
      // Each clip info is written as CLIPINF\<id>.clpi with a five-digit id, so file_index 7 gives
      // 00007.clpi. An abort stops the loop, but the partly written folder is still copied to
      // BACKUP.
      if (this.ClipInfos != null && this.ClipInfos.Length != 0)
      {
        Directory.CreateDirectory(Path + "\\BDMV\\CLIPINF\\");
        foreach (Muxer.ClipInfo.Clpi clipInfo in this.ClipInfos)
        {
          if (this.aborted)
            break;
          clipInfo.MuxToFile(Path + "\\BDMV\\CLIPINF\\" + clipInfo.file_index.ToString("D5", Culture.Str) + ".clpi");
        }
        // The clip info files are also placed in BDMV\BACKUP\CLIPINF.
        Utils.Utils.CopyFolder(Path + "\\BDMV\\CLIPINF\\", Path + "\\BDMV\\BACKUP\\CLIPINF\\");
      }
      // Play lists follow the same pattern as clip infos, written as .mpls files and then copied
      // to BACKUP.
      if (this.MoviePlayLists != null && this.MoviePlayLists.Length != 0)
      {
        Directory.CreateDirectory(Path + "\\BDMV\\PLAYLIST\\");
        foreach (MoviePlayListFileMPLS moviePlayListFileMPlS in this.MoviePlayLists)
        {
          if (this.aborted)
            break;
          moviePlayListFileMPlS.MuxToFile(Path + "\\BDMV\\PLAYLIST\\" + moviePlayListFileMPlS.file_index.ToString("D5", Culture.Str) + ".mpls");
        }
        Utils.Utils.CopyFolder(Path + "\\BDMV\\PLAYLIST\\", Path + "\\BDMV\\BACKUP\\PLAYLIST\\");
      }
      // BD-J objects are written as .bdjo files. A failed BACKUP copy is ignored here, and the
      // same copy is made again near the end of Mux.
      if (this.Bdjos != null && this.Bdjos.Length != 0)
      {
        Directory.CreateDirectory(Path + "\\BDMV\\BDJO\\");
        foreach (Muxer.BDJO.BDJO bdjo in this.Bdjos)
        {
          if (this.aborted)
            break;
          bdjo.MuxToFile(Path + "\\BDMV\\BDJO\\" + bdjo.file_index.ToString("D5", Culture.Str) + ".bdjo");
        }
        try
        {
          Utils.Utils.CopyFolder(Path + "\\BDMV\\BDJO\\", Path + "\\BDMV\\BACKUP\\BDJO\\");
        }
        catch
        {
        }
      }
      // MovieObject.bdmv and index.bdmv, with their backup copies, are written only when the run
      // was not aborted.
      if (!this.aborted)
      {
        Directory.CreateDirectory(Path + "\\CERTIFICATE");
        // BDMV\BACKUP is made here too, as a project with no clips, play lists or BD-J objects has
        // none yet; the backups overwrite those of an earlier mux into the same folder.
        Directory.CreateDirectory(Path + "\\BDMV\\BACKUP");
        this.MovieObject.MuxToFile(Path + "\\BDMV\\MovieObject.bdmv");
        File.Copy(Path + "\\BDMV\\MovieObject.bdmv", Path + "\\BDMV\\BACKUP\\MovieObject.bdmv", true);
        this.IndexTable.MuxToFile(Path + "\\BDMV\\index.bdmv");
        File.Copy(Path + "\\BDMV\\index.bdmv", Path + "\\BDMV\\BACKUP\\index.bdmv", true);
      }
      // Each extra file goes to Path followed directly by DestinationFile, so the destination has
      // to begin with a separator: "C:\out" + "a.txt" gives "C:\outa.txt", which lies outside Path
      // and is skipped. Any copy failure is ignored, so one bad entry does not stop the others.
      if (this.OtherFiles != null && this.OtherFiles.Length != 0)
      {
        foreach (FilesForCopy filesForCopy in this.OtherFiles)
        {
          if (this.aborted)
            break;
          try
          {
            string destinationPath = Path + filesForCopy.DestinationFile;
            if (!MuxerProject.IsInsideFolder(Path, destinationPath))
              continue;
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(destinationPath));
            File.Copy(filesForCopy.SourceFile, destinationPath, true);
          }
          catch
          {
          }
        }
      }
      // The BDJO backup copy is repeated here whether or not the project has BD-J objects; any
      // failure is ignored.
      try
      {
        Utils.Utils.CopyFolder(Path + "\\BDMV\\BDJO\\", Path + "\\BDMV\\BACKUP\\BDJO\\");
      }
      catch
      {
      }
      // aborted is cleared so that the next Mux starts without a pending abort. The full bar is
      // reset, and the time since the start of Mux is logged when a log callback exists.
      this.aborted = false;
      fullProgress.Value = 0;
      TimeSpan timeSpan = DateTime.Now.Subtract(now);
      if (logCompile == null)
        return;
      logCompile(1, string.Format("Takes:{0}, 2D ONLY", (object) timeSpan.ToString()), 0, 0, 0, false, true);
    }

    /// <summary>
    /// True when the full path of target lies under baseDir. A separator is added to the base
    /// before the prefix test, so with base C:\out the target C:\out\a.txt passes but C:\outx\a.txt
    /// does not. GetFullPath resolves ".." segments before the comparison, and case is ignored.
    /// </summary>
    private static bool IsInsideFolder(string baseDir, string target)
    {
      string root = System.IO.Path.GetFullPath(baseDir + "\\");
      if (!root.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
        root += System.IO.Path.DirectorySeparatorChar;
      return System.IO.Path.GetFullPath(target).StartsWith(root, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Starts each collection as an empty array and creates empty MovieObject and IndexTable
    /// objects, so a new project has no null collections. XmlSerializer also calls this constructor
    /// before it fills in values from the file.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public MuxerProject()
    {
      this.TS_recording_rate = 6000000U;
      this.clips = new Clip[0];
      this.clipInfos = new Muxer.ClipInfo.Clpi[0];
      this.moviePlayLists = new Muxer.Playlist.MoviePlayListFileMPLS[0];
      this.bdjos = new Muxer.BDJO.BDJO[0];
      this.movieObject = new Muxer.MovieObject.MovieObjectFile();
      this.indexTable = new Muxer.IndexTable.IndexTableFile();
      this.otherFiles = new FilesForCopy[0];
      this.outputDir = "";
      this.threadMessages = new List<string>();
      this.ip = "";
      this.hid = "";
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    static MuxerProject()
    {
      MuxerProject.xmlSerializer = new XmlSerializer(typeof (MuxerProject));
    }

    public delegate void OnAbortDelegate(out bool abort);

    /// <summary>
    /// One pair of clip ids: the AVC id comes from a main play item and the MVC id from the sub
    /// play item synced to it.
    /// </summary>
    public struct SSIF
    {
      public int clipBDID_AVC;
      public int clipBDID_MVC;
    }
  }
}
