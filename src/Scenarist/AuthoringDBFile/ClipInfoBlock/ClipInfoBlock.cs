/*
 * Holds growable arrays of play item references, sub play item references and clip stream entries,
 * all written by XmlSerializer as repeated elements. Each Add or Insert treats a null array as
 * empty, grows it by one with Array.Resize and fills the new last slot. Entries therefore keep
 * call order, and duplicates are accepted. LoopStreamType turns audio, video and IG assets into
 * stream entries, each with a stream type code, an object type code, the asset ID and timing.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
//------------------------------
using Scenarist.AuthoringDBFile.AssetBlock;

namespace Scenarist.AuthoringDBFile.ClipInfoBlock
{
    //==========================================
    // RefPlayItemInfo.

    public class RefPlayItemInfoListType
    {
        //-----
        [XmlElement("RefPlayItemInfo")]
        public RefPlayItemInfoType[] RefPlayItemInfo;

        //-------------------------------------------
        // Add().

        public void Add(int playListID, int playItemID, int angleID)
        {
            // A null array is treated as empty, so the first Add works on an object that has never
            // held entries.
            if (RefPlayItemInfo == null)
                RefPlayItemInfo = new RefPlayItemInfoType[0];

            // Resize copies the existing entries into an array one longer; with two entries the
            // array becomes length 3 and index 2 is the slot filled below.
            Array.Resize(ref RefPlayItemInfo, RefPlayItemInfo.Length + 1);
            // Length - 1 always addresses the slot just added by the resize.
            RefPlayItemInfo[RefPlayItemInfo.Length - 1].PlayListID = playListID;
            RefPlayItemInfo[RefPlayItemInfo.Length - 1].PlayItemID = playItemID;
            RefPlayItemInfo[RefPlayItemInfo.Length - 1].AngleID = angleID;
        }

        //-------------------------------------------
        // RefPlayItemInfoListType().

        public RefPlayItemInfoListType()
        {
        }
    }

    //==========================================
    // RefSubPlayItemInfo.

    public class RefSubPlayItemInfoListType
    {
        //-----
        [XmlElement("RefSubPlayItemInfo")]
        public RefSubPlayItemInfoType[] RefSubPlayItemInfo;

        //-------------------------------------------
        // Add().

        public void Add(int playListID, int subPathID, int subPlayItemID)
        {
            // Same growth pattern as RefPlayItemInfoListType.Add: null becomes empty, then one
            // slot is appended and filled.
            if (RefSubPlayItemInfo == null)
                RefSubPlayItemInfo = new RefSubPlayItemInfoType[0];

            Array.Resize(ref RefSubPlayItemInfo, RefSubPlayItemInfo.Length + 1);
            RefSubPlayItemInfo[RefSubPlayItemInfo.Length - 1].PlayListID = playListID;
            RefSubPlayItemInfo[RefSubPlayItemInfo.Length - 1].SubPathID = subPathID;
            RefSubPlayItemInfo[RefSubPlayItemInfo.Length - 1].SubPlayItemID = subPlayItemID;
        }

        //-------------------------------------------
        // RefSubPlayItemInfoListType().

        public RefSubPlayItemInfoListType()
        {
        }
    }

    //==========================================
    // LoopStreamType.

    public class LoopStreamType
    {
        //-----
        [XmlElement("ClipStreamInfo")]
        public ClipStreamInfoType[] ClipStreamInfo;

        //-------------------------------------------
        // Insert().

        public void Insert(int parentClipID, AudioAsset audio, bool isPrimary)
        {
            // Audio entries get object type 4, and their duration and offset are copied straight
            // from the asset.
            if (ClipStreamInfo == null)
                ClipStreamInfo = new ClipStreamInfoType[0];

            Array.Resize(ref ClipStreamInfo, ClipStreamInfo.Length + 1);

            ClipStreamInfo[ClipStreamInfo.Length - 1].ParentObjectID = parentClipID;
            // The isPrimary flag alone picks the stream type: 1 for primary audio, 5 otherwise.
            if (isPrimary)
                ClipStreamInfo[ClipStreamInfo.Length - 1].ClipStreamType = 1;
            else
                ClipStreamInfo[ClipStreamInfo.Length - 1].ClipStreamType = 5;

            ClipStreamInfo[ClipStreamInfo.Length - 1].StreamAssetID = audio.ID;
            ClipStreamInfo[ClipStreamInfo.Length - 1].StreamObjectType = 4;
            ClipStreamInfo[ClipStreamInfo.Length - 1].StreamTimeInfo.Duration = audio.Duration;
            ClipStreamInfo[ClipStreamInfo.Length - 1].StreamTimeInfo.OffsetFromVideo = audio.OffsetFromVideo;
        }

        //-------------------------------------------
        // Insert().

        public void Insert(int parentClipID, VideoAsset video)
        {
        }
        //-------------------------------------------
        // Insert().

        public void Insert(int parentClipID, VideoAsset video, int clipStreamType)
        {
            // Unlike the audio overload, the caller supplies the stream type here, and video
            // entries get object type 3.
            if (ClipStreamInfo == null)
                ClipStreamInfo = new ClipStreamInfoType[0];

            Array.Resize(ref ClipStreamInfo, ClipStreamInfo.Length + 1);

            ClipStreamInfo[ClipStreamInfo.Length - 1].ParentObjectID = parentClipID;
            ClipStreamInfo[ClipStreamInfo.Length - 1].ClipStreamType = clipStreamType;

            ClipStreamInfo[ClipStreamInfo.Length - 1].StreamAssetID = video.ID;
            ClipStreamInfo[ClipStreamInfo.Length - 1].StreamObjectType = 3;
            // Duration is read from the asset's m_duration field, while the offset comes from
            // OffsetFromVideo.
            ClipStreamInfo[ClipStreamInfo.Length - 1].StreamTimeInfo.Duration = video.m_duration;
            ClipStreamInfo[ClipStreamInfo.Length - 1].StreamTimeInfo.OffsetFromVideo = video.OffsetFromVideo;
        }

        //-------------------------------------------
        // Insert().

        public void Insert(int parentClipID, PGAsset pg, ulong offsetFromVideo)
        {
        }

        //-------------------------------------------
        // Insert().

        public void Insert(int parentClipID, TextSTAsset tst, ulong offsetFromVideo, ulong duration)
        {
        }

        //-------------------------------------------
        // Insert().

        public void Insert(int parentClipID, IGAsset ig, ulong offsetFromVideo)
        {
            // IG entries use stream type 3 and object type 6, and take their offset from the
            // argument rather than the asset.
            if (ClipStreamInfo == null)
                ClipStreamInfo = new ClipStreamInfoType[0];

            Array.Resize(ref ClipStreamInfo, ClipStreamInfo.Length + 1);

            ClipStreamInfo[ClipStreamInfo.Length - 1].ParentObjectID = parentClipID;
            ClipStreamInfo[ClipStreamInfo.Length - 1].ClipStreamType = 3;

            ClipStreamInfo[ClipStreamInfo.Length - 1].StreamAssetID = ig.ID;
            ClipStreamInfo[ClipStreamInfo.Length - 1].StreamObjectType = 6;
            // Duration is a fixed 2, not taken from the asset; in an unchecked context the uint
            // cast keeps only the low 32 bits of an offset above uint range.
            ClipStreamInfo[ClipStreamInfo.Length - 1].StreamTimeInfo.Duration = 2;
            ClipStreamInfo[ClipStreamInfo.Length - 1].StreamTimeInfo.OffsetFromVideo = (uint)offsetFromVideo;
        }
    }
}
