/*
 * Plain records for clip stream data, references to play items and sub play items, and stream
 * timing.
 */
using System;
namespace Scenarist.AuthoringDBFile.ClipInfoBlock
{
    //
    // hand made
    // macro Scenarist.Editor.ClipInfoBlock.ClipStreamInfoType
    //
    public struct ClipStreamInfoType
    {
        public Int32 ParentObjectID;
        public Int32 ClipStreamType;
        public Int32 StreamAssetID;
        public Int32 StreamObjectType;
        /// <summary>
        /// Nested by value, so each ClipStreamInfoType carries its own copy of the timing.
        /// </summary>
        public StreamTimeInfoType StreamTimeInfo;
    }
    //
    // hand made
    // macro Scenarist.Editor.ClipInfoBlock.RefPlayItemInfoType
    //
    public struct RefPlayItemInfoType
    {
        /// <summary>
        /// The three IDs are stored independently, and nothing here checks that they refer to
        /// existing objects.
        /// </summary>
        public Int32 PlayListID;
        public Int32 PlayItemID;
        public Int32 AngleID;
    }
    //
    // hand made
    // macro Scenarist.Editor.ClipInfoBlock.RefSubPlayItemInfoType
    //
    public struct RefSubPlayItemInfoType
    {
        public Int32 PlayListID;
        public Int32 SubPathID;
        public Int32 SubPlayItemID;
    }
    //
    // hand made
    // macro Scenarist.Editor.ClipInfoBlock.StreamTimeInfoType
    //
    public struct StreamTimeInfoType
    {
        /// <summary>
        /// Offset is 32-bit while Duration and OffsetFromVideo are 64-bit, so Offset has the
        /// smaller range.
        /// </summary>
        public UInt32 Offset;
        public UInt64 Duration;
        public UInt64 OffsetFromVideo;
    }
}
