/*
 * Holds a whole authoring project as thirty block fields, which XmlSerializer writes to one XML
 * file and reads back. It also repairs timing and frame-rate data that spans several blocks.
 * Blocks point at each other by integer IDs: a playlist names play items and sub-paths, a play
 * item or sub-play item names a clip, a sub-path names sub-play items, and a clip names stream
 * assets. The private helpers follow these chains through each block's Get methods.
 * CorrectTimesInPlayItems fits play item IN/OUT times and their marks to the span of the
 * referenced clip, and CorrectVideoParamsForPlayList copies a playlist's video frame rate onto its
 * IG asset.
 */
using System.Linq.Expressions;
using Scenarist.AuthoringDBFile.AssetBlock;
using Scenarist.AuthoringDBFile.ClipInfoBlock;
using Scenarist.AuthoringDBFile.CPCMFBlock;
using Scenarist.AuthoringDBFile.DownMixCoefficientBlock;
using Scenarist.AuthoringDBFile.FileRecords;
using Scenarist.AuthoringDBFile.IndexBlock;
using Scenarist.AuthoringDBFile.MFDeleteInfo;
using Scenarist.AuthoringDBFile.MUXInfo;
using Scenarist.AuthoringDBFile.PGIGTextSTBlock;
using Scenarist.AuthoringDBFile.PiPMetadataBlock;
using Scenarist.AuthoringDBFile.PLMarkBlock;
using Scenarist.AuthoringDBFile.ScenarioInfo;
using Scenarist.AuthoringDBFile.SimulatorInfo;
using Scenarist.AuthoringDBFile.SubPathBlock;
using Scenarist.AuthoringDBFile.SubPlayItemBlock;
using Scenarist.AuthoringDBFile.UOmasktableBlock;
using Scenarist.AuthoringDBFile.MetadataSceneInfo;
using System.Xml.Serialization;
using System.IO;

using Scenarist.AuthoringDBFile.CmdListBlock;
using Scenarist.AuthoringDBFile.FolderBlock;
using Scenarist.AuthoringDBFile.GPRListBlock;

using Scenarist.AuthoringDBFile.SKInfo;
using Scenarist.AuthoringDBFile.DownloaderInfo;
using Scenarist.AuthoringDBFile.BDJavaBlock;
using Scenarist.AuthoringDBFile.AACSInfoBlock;
using Scenarist.AuthoringDBFile.BDSystemUseInfoBlock;

using Scenarist.AuthoringDBFile.LayoutBlock;
using Scenarist.AuthoringDBFile.PlayItemBlock;
using Scenarist.AuthoringDBFile.PlayListBlock;

using Scenarist.AuthoringDBFile.ProjectInfo;
using STM.Events;

namespace Scenarist.AuthoringDBFile
{
    public class AuthoringDBFile
    {
        /// <summary>
        /// XmlSerializer writes public fields in declaration order, so moving one of these block
        /// fields changes where its element appears in the saved XML.
        /// </summary>
        public DBFileInfoType DBFileInfo;                               //Block 1
        public ProjectInfoType ProjectInfo;                             //Block 2
        public Asset_BlockType Asset_Block;                             //Block 3
        public PGIGTextST_BlockType PGIGTextST_Block;                   //Block 4
        public Folder_BlockType Folder_Block;                           //Block 5
        public PlayList_BlockType PlayList_Block;                       //Block 6
        public PlayItem_BlockType PlayItem_Block;                       //Block 7
        public PL_Mark_BlockType PL_Mark_Block;                         //Block 8
        public SubPath_BlockType SubPath_Block;                         //Block 9
        public SubPlayItem_BlockType SubPlayItem_Block;                 //Block 10
        public ClipInfo_BlockType ClipInfo_Block;                       //Block 11
        public DownMixCoefficient_BlockType DownMixCoefficient_Block;   //Block 12
        public UO_mask_table_BlockType UO_mask_table_Block;             //Block 13
        public PiPMetadata_BlockType PiPMetadata_Block;                 //Block 14
        public SK_InfoType SK_Info;                                     //Block 15
        public Index_BlockType Index_Block;                             //Block 16
        public CmdList_BlockType CmdList_Block;                         //Block 17
        public GPRList_BlockType GPRList_Block;                         //Block 18
        public Layout_BlockType Layout_Block;                           //Block 19
        public MUXInfoType MUXInfo;                                     //Block 20
        public DownloaderInfoType DownloaderInfo;                       //Block 21
        public ScenarioInfoType ScenarioInfo;                           //Block 22
        public BDJavaBlockType BDJava_Block;                            //Block 23
        public SimulatorInfoType SimulatorInfo;                         //Block 24
        public FileRecordsType FileRecords;                             //Block 25
        public AACSInfoBlockType AACSInfo_Block;                        //Block 26
        public CPCMFBlockType CPCMF_Block;                              //Block 27
        public BDSystemUseInfoBlockType BDSystemUseInfo_Block;          //Block 28
        public MetadataSceneInfoBlock MetadataSceneInfo_Block;          //Block 29
        public MFDeleteInfoBlock MFDeleteInfo_Block;                    //Block 30

        #region AddParams
        /// <summary>
        /// Counter for the next object ID to hand out. It is ignored by XML serialization, so after
        /// ReadFromXML it holds whatever the constructor set, which is 2.
        /// </summary>
        [XmlIgnore]
        public int IDCount;

        [XmlIgnore]
        public int LanguageManagerMOID;

        [XmlIgnore]
        public int LanguageManagerTitleBDID;

        /// <summary>
        /// Stored by CorrectVideoParamsForPlayList from its argument.
        /// </summary>
        private event OnAddLog addLogHandle;

        #endregion

        #region Класс

        /// <summary>
        /// XmlSerializer also runs this parameterless constructor when reading, so the blocks and
        /// defaults created here exist first and are then overwritten by the values found in the
        /// file.
        /// </summary>
        public AuthoringDBFile()
        {
            DBFileInfo = new DBFileInfoType();
            CreateBlocks();
            CorrectDefaultValues();
        }

        private void CreateBlocks()
        {
            // The counter starts at 2, and IncIDCount never lets it rest on 3.
            IDCount = 2;

            Asset_Block = new Asset_BlockType();
            PGIGTextST_Block = new PGIGTextST_BlockType();
            ClipInfo_Block = new ClipInfo_BlockType();
            Index_Block = new Index_BlockType();
            Layout_Block = new Layout_BlockType();
            ScenarioInfo = new ScenarioInfoType();
            FileRecords = new FileRecordsType();
            AACSInfo_Block = new AACSInfoBlockType();
            CPCMF_Block = new CPCMFBlockType();
            UO_mask_table_Block = new UO_mask_table_BlockType();
            CmdList_Block = new CmdList_BlockType();
            PlayList_Block = new PlayList_BlockType();
            PlayItem_Block = new PlayItem_BlockType();
            PL_Mark_Block = new PL_Mark_BlockType();
            SubPath_Block = new SubPath_BlockType();
            SubPlayItem_Block = new SubPlayItem_BlockType();
            BDJava_Block = new BDJavaBlockType();
            BDSystemUseInfo_Block = new BDSystemUseInfoBlockType();
            MetadataSceneInfo_Block = new MetadataSceneInfoBlock();
            MFDeleteInfo_Block = new MFDeleteInfoBlock();
            PiPMetadata_Block = new PiPMetadata_BlockType();

            // Only the DataEditor member of the folder block is set here. Folder_Block itself is
            // not assigned in this method.
            Folder_Block.DataEditor = new DataEditorType();
        }

        public int GetIDCount()
        {
            return IDCount;
        }

        /// <summary>
        /// Returns the value from before the increment. With IDCount at 2, a call with true returns
        /// 2 and leaves 4, because IncIDCount skips 3.
        /// </summary>
        public int GetIDCount(bool increaseCount)
        {
            int result = GetIDCount();

            if (increaseCount)
                IncIDCount();

            return result;
        }

        /// <summary>
        /// Successive GetIDCount(true) calls starting from 2 yield 2, 4, 5, 6, so ID 3 is never
        /// given out by this counter.
        /// </summary>
        public void IncIDCount()
        {
            IDCount++;
            if (IDCount == 3) //3 это сам проект
            {
                IDCount++;
            }
        }

        /// <summary>
        /// Fills the project info fields with text entries taken from the project's
        /// LanguageManager. ProjectInfo must already hold a LanguageManager when the constructor
        /// reaches this call.
        /// </summary>
        private void CorrectDefaultValues()
        {
            ProjectInfo.ApplicationVersion = ProjectInfo.LanguageManager.GetText(1748);
            ProjectInfo.BDROMVersion = ProjectInfo.LanguageManager.GetText(1772);
            ProjectInfo.ProjectName = ProjectInfo.LanguageManager.GetText(1784);
            ProjectInfo.OrganizationID = ProjectInfo.LanguageManager.GetText(1816);
            ProjectInfo.DiscID = ProjectInfo.LanguageManager.GetText(1836);
            ProjectInfo.LanguageCode = ProjectInfo.LanguageManager.GetText(1904);
        }

        #region Serialize

        /// <summary>
        /// The empty prefix mapped to the empty namespace keeps the serializer from adding the xsi
        /// and xsd namespace declarations to the root element. StreamWriter writes UTF-8 and
        /// replaces any existing file of that name. Fields marked XmlIgnore are not written.
        /// </summary>
        public void WriteToXML(string fileName)
        {
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            ns.Add(string.Empty, string.Empty);
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(AuthoringDBFile));
            TextWriter textWriter = new StreamWriter(fileName);
            xmlSerializer.Serialize(textWriter, this, ns);
            textWriter.Close();
        }

        /// <summary>
        /// Builds a new instance through the parameterless constructor and then fills the
        /// serialized fields from the file. Fields marked XmlIgnore keep their constructor values.
        /// </summary>
        public static AuthoringDBFile ReadFromXML(string fileName)
        {
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(AuthoringDBFile));
            TextReader textReader = new StreamReader(fileName);
            AuthoringDBFile result = (AuthoringDBFile)xmlSerializer.Deserialize(textReader);
            textReader.Close();
            return result;
        }

        #endregion

        #region Correct Time In PlayItems

        /// <summary>
        /// Resolves play item, then clip, then the first video stream of that clip, then the video
        /// asset. It returns null if the item is null, the clip is not found, or the clip has no
        /// video streams.
        /// </summary>
        private VideoAsset GetAssetForPlayItem(PlayItemType pi)
        {
            if (pi != null)
            {
                ClipInfoType ci = ClipInfo_Block.GetClip(pi.clip_info_id_ref);
                if (ci != null && ci.Loop_VideoStream != null && ci.Loop_VideoStream.ClipStreamInfo != null &&
                    ci.Loop_VideoStream.ClipStreamInfo.Length != 0)
                {
                    return Asset_Block.VideoInfo.GetAsset(ci.Loop_VideoStream.ClipStreamInfo[0].StreamAssetID);
                }
            }

            return null;
        }

        /// <summary>
        /// Only the first play item of the playlist decides the video asset. The result is null
        /// when the playlist has no play item refs or that first item is not found.
        /// </summary>
        private VideoAsset GetVideoAsset(PlayList_type pl)
        {
            if (pl.PlayItemIDList.PlayItem_id_ref == null) return null;
            if (pl.PlayItemIDList.PlayItem_id_ref.Length == 0) return null;
            if (pl.PlayItemIDList.PlayItem_id_ref.Length != 0)
            {
                PlayItemType pi = PlayItem_Block.GetPlayItem(pl.PlayItemIDList.PlayItem_id_ref[0]);
                if (pi == null) return null;
                return GetAssetForPlayItem(pi);
            }

            return null;
        }

        /// <summary>
        /// Walks the sub-paths in list order and each one's sub-play items in order. It returns the
        /// IG asset of the first clip found that has an IG stream, using that clip's first IG
        /// stream. Missing sub-paths, sub-play items or clips are skipped rather than ending the
        /// search.
        /// </summary>
        private IGAsset GetIGAsset(PlayList_type pl)
        {
            if (pl.SubPathIDList == null) return null;
            if (pl.SubPathIDList.SubPath_id_ref == null) return null;
            if (pl.SubPathIDList.SubPath_id_ref.Length == 0)
                return null;

            for (int i = 0; i < pl.SubPathIDList.SubPath_id_ref.Length; i++)
            {
                SubPathType sp = SubPath_Block.GetSubPath(pl.SubPathIDList.SubPath_id_ref[i]);
                if (sp == null) continue;

                if (sp.SubPlayItemIDList.SubPlayItemIDRef != null && sp.SubPlayItemIDList.SubPlayItemIDRef.Length != 0)
                {
                    for (int j = 0; j < sp.SubPlayItemIDList.SubPlayItemIDRef.Length; j++)
                    {
                        SubPlayItemType spi =
                            SubPlayItem_Block.GetSubPlayItem(sp.SubPlayItemIDList.SubPlayItemIDRef[j]);
                        if (spi == null) continue;
                        
                        ClipInfoType ci = ClipInfo_Block.GetClip(spi.clip_info_id_ref);
                        if (ci != null && ci.LoopIGStream != null && ci.LoopIGStream.ClipStreamInfo != null &&
                            ci.LoopIGStream.ClipStreamInfo.Length != 0)
                        {
                            return Asset_Block.IGInfo.GetAsset(ci.LoopIGStream.ClipStreamInfo[0].StreamAssetID);
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Despite its name, this returns the start of the clip: the OffsetFromVideo of the first
        /// video stream, or of the first IG stream if there is no video. It returns -1 when the
        /// clip has neither.
        /// </summary>
        private long GetOutTime(ClipInfoType ci)
        {
            if (ci.Loop_VideoStream != null && ci.Loop_VideoStream.ClipStreamInfo != null &&
                ci.Loop_VideoStream.ClipStreamInfo.Length != 0)
            {
                return (long)ci.Loop_VideoStream.ClipStreamInfo[0].StreamTimeInfo.OffsetFromVideo;
            }

            if (ci.LoopIGStream != null && ci.LoopIGStream.ClipStreamInfo != null &&
                ci.LoopIGStream.ClipStreamInfo.Length != 0)
            {
                return (long)ci.LoopIGStream.ClipStreamInfo[0].StreamTimeInfo.OffsetFromVideo;
            }

            return -1;
        }

        /// <summary>
        /// Despite its name, this returns the end of the clip, offset plus duration. For
        /// ApplicationType 2 it is the largest end among the first video stream and all primary
        /// audio streams. For example, video ending at 4000 and audio at 4200 give 4200. That
        /// branch starts from 0 and so never returns -1.
        /// </summary>
        private long GetInTime(ClipInfoType ci)
        {
            if (ci.ApplicationType == 2)
            {
                long value = 0;
                if (ci.Loop_VideoStream != null && ci.Loop_VideoStream.ClipStreamInfo != null &&
                    ci.Loop_VideoStream.ClipStreamInfo.Length != 0)
                {
                    value = (long) (ci.Loop_VideoStream.ClipStreamInfo[0].StreamTimeInfo.OffsetFromVideo +
                                   ci.Loop_VideoStream.ClipStreamInfo[0].StreamTimeInfo.Duration);
                }

                if (ci.LoopPrimaryAudioStream != null && ci.LoopPrimaryAudioStream.ClipStreamInfo != null)
                {
                    for(int i=0;i<ci.LoopPrimaryAudioStream.ClipStreamInfo.Length;i++)
                    {
                        if ((long) (ci.LoopPrimaryAudioStream.ClipStreamInfo[i].StreamTimeInfo.OffsetFromVideo +
                                    ci.LoopPrimaryAudioStream.ClipStreamInfo[i].StreamTimeInfo.Duration) > value)
                        {
                            value = (long)(ci.LoopPrimaryAudioStream.ClipStreamInfo[i].StreamTimeInfo.OffsetFromVideo +
                                           ci.LoopPrimaryAudioStream.ClipStreamInfo[i].StreamTimeInfo.Duration);
                        }
                    }
                }

                return value;
            }

            // For other application types, the first video stream decides the end, then the first
            // IG stream. With neither, the result is -1.
            if (ci.Loop_VideoStream != null && ci.Loop_VideoStream.ClipStreamInfo != null &&
                ci.Loop_VideoStream.ClipStreamInfo.Length != 0)
            {
                return  (long)(ci.Loop_VideoStream.ClipStreamInfo[0].StreamTimeInfo.OffsetFromVideo +
                              ci.Loop_VideoStream.ClipStreamInfo[0].StreamTimeInfo.Duration);
            }

            if (ci.LoopIGStream != null && ci.LoopIGStream.ClipStreamInfo != null &&
                ci.LoopIGStream.ClipStreamInfo.Length != 0)
            {
                return (long)(ci.LoopIGStream.ClipStreamInfo[0].StreamTimeInfo.OffsetFromVideo +
                              ci.LoopIGStream.ClipStreamInfo[0].StreamTimeInfo.Duration);
            }

            return -1;
        }


        /// <summary>
        /// Play items whose clip has a nonzero VideoFileTimeStamp are left alone. The clip times
        /// are halved to get play item units. For example, a clip with start 1000 and end 4000
        /// gives the item range 500 to 2000.
        /// </summary>
        public void CorrectTimesInPlayItems(OnAddLog addLogHandle)
        {
            if (PlayItem_Block.PlayItem == null) return;
            if (PlayItem_Block.PlayItem.Length == 0) return;

            for (int i = 0; i < PlayItem_Block.PlayItem.Length; i++)
            {
                ClipInfoType ci = ClipInfo_Block.GetClip(PlayItem_Block.PlayItem[i].clip_info_id_ref);
                if (ci != null)
                {
                    if (ci.VideoFileTimeStamp != 0)
                        continue;
                    
                    // outTime is the clip start and inTime the clip end, as GetOutTime and
                    // GetInTime compute them.
                    long outTime = GetOutTime(ci);
                    long inTime = GetInTime(ci);
                    // An item that starts beyond the clip's halved end is remapped whole onto the
                    // clip range, and its marks are rescaled with it.
                    if (outTime != -1 && inTime != -1 &&
                        (ulong) (PlayItem_Block.PlayItem[i].IN_time) > (ulong) inTime / 2)
                    {
                        bool first = true;
                        // Ratio of clip span, halved to item units, to item span, e.g. clip span 4000
                        // over item span 1000 gives 2, so a mark at 300 moves to 600.
                        double dur = (double)(inTime - outTime) / 2.0 / (PlayItem_Block.PlayItem[i].OUT_time - PlayItem_Block.PlayItem[i].IN_time);
                        // Marks belong to this item when they share its ParentObjectID and point
                        // at its IDinPlayList.
                        for (int j = 0; PL_Mark_Block.PL_Mark != null && j < PL_Mark_Block.PL_Mark.Length; j++)
                        {
                            if (PL_Mark_Block.PL_Mark[j].ParentObjectID ==
                                PlayItem_Block.PlayItem[i].ParentObjectID &&
                                PL_Mark_Block.PL_Mark[j].ref_to_PlayItem_id ==
                                PlayItem_Block.PlayItem[i].IDinPlayList)
                            {
                                // The first matching mark in array order is pinned to 0. Each
                                // later one is multiplied by dur, using the item span from before
                                // IN/OUT are rewritten below.
                                if (first)
                                {
                                    PL_Mark_Block.PL_Mark[j].mark_time_stamp = 0;
                                }
                                else
                                {
                                    PL_Mark_Block.PL_Mark[j].mark_time_stamp =
                                        (ulong) (PL_Mark_Block.PL_Mark[j].mark_time_stamp * dur);
                                }
                                first = false;
                            }
                        }
                        PlayItem_Block.PlayItem[i].IN_time = (uint)outTime / 2;
                        PlayItem_Block.PlayItem[i].OUT_time = (uint)inTime / 2;
                        GetAssetForPlayItem(PlayItem_Block.PlayItem[i]);
                    }

                    // Clamps an item that starts before the clip start. For example, IN 200
                    // against a clip start of 1000 becomes 500.
                    if (outTime != -1 && PlayItem_Block.PlayItem[i].IN_time < (ulong)outTime / 2)
                    {
                        PlayItem_Block.PlayItem[i].IN_time = (uint)outTime / 2;
                        if (GetAssetForPlayItem(PlayItem_Block.PlayItem[i]) != null)
                        {
                            PlayItem_Block.PlayItem[i].IN_time = (uint)outTime / 2;
                        }
                    }

                    // Clamps an item that ends past the clip end. For example, OUT 2500 against a
                    // clip end of 4000 becomes 2000.
                    if (inTime != -1 && PlayItem_Block.PlayItem[i].OUT_time > (ulong) inTime / 2)
                    {
                        PlayItem_Block.PlayItem[i].OUT_time = (uint)inTime / 2;
                        if (GetAssetForPlayItem(PlayItem_Block.PlayItem[i]) != null)
                        {
                            PlayItem_Block.PlayItem[i].OUT_time = (uint)inTime / 2;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For each non-null playlist, the frame rate of the video asset behind its first play item
        /// is copied to the first IG asset found under its sub-paths. An IG frame rate of -1 is
        /// left unchanged, as is any playlist without a video or IG asset.
        /// </summary>
        public void CorrectVideoParamsForPlayList(OnAddLog addLogHandle)
        {
            if (PlayList_Block.PlayList == null) return;
            if (PlayList_Block.PlayList.Length == 0) return;

            this.addLogHandle = addLogHandle;
            for (int i = 0; i < PlayList_Block.PlayList.Length; i++)
            {
                if (PlayList_Block.PlayList[i] != null)
                {
                    VideoAsset video = GetVideoAsset(PlayList_Block.PlayList[i]);
                    if (video != null)
                    {
                        int frameRate = video.FrameRate;
                        IGAsset ig = GetIGAsset(PlayList_Block.PlayList[i]);
                        if (ig != null)
                        {
                            int dataFr = ig.VideoFrameRate;
                            if (dataFr != -1 && frameRate != dataFr)
                            {
                                ig.VideoFrameRate = frameRate;
                            }
                        }
                    }
                }
            }
        }

        public void OffsetTimesInPresentationsAccordingToVideoFileTimeStamp()
        {
        }
        public void SkipNoRefClips(OnAddLog addLog)
        {
        }
        #endregion
    }
        #endregion
}
