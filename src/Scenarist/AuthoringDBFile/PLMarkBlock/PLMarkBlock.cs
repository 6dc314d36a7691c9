/*
 * Holds a playlist's marks as an XML-serializable array, one record per mark with its parent
 * playlist, play item, timestamp and duration. Insert grows the array by one and fills in an
 * entry-point mark. CorrectInTime, GetMarkTime and SetMarkTime act only on the last element, which
 * right after Insert is the mark just added. The lookups scan the whole array, either by parent ID
 * or by mark ID.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
 
namespace Scenarist.AuthoringDBFile.PLMarkBlock
{
    /// <summary>
    /// One mark record; ID is written as an XML attribute and the other public fields as child
    /// elements.
    /// </summary>
    public class PL_MarkType
    {
        [XmlAttribute] public Int32 ID;
        public string Name;
        public Int32 ParentObjectID;
        public string mark_type;
        public Int32 ref_to_PlayItem_id;
        public UInt64 mark_time_stamp;
        public Int32 entry_ES_PID;
        public uint duration;
    }

    public class PL_Mark_BlockType
    {
        /// <summary>
        /// Serialized as repeated PL_Mark elements with no wrapper element; it stays null until the
        /// first Insert or deserialization.
        /// </summary>
        [XmlElement("PL_Mark")] public PL_MarkType[] PL_Mark;
        public void Insert(int ID,
                              int parentPlayList, //ParentObject id
                              int playItemIDinPlayList,
                              long markTime,
                              long duration)
        {
            if (PL_Mark == null){PL_Mark = new PL_MarkType[0];}

            // Array.Resize copies everything into a new array one slot longer, so each Insert
            // costs time in proportion to the mark count.
            Array.Resize(ref this.PL_Mark, this.PL_Mark.Length + 1); this.PL_Mark[this.PL_Mark.Length - 1] = new PL_MarkType();

            this.PL_Mark[this.PL_Mark.Length - 1].ID = ID;
            // The suffix is the new length, so the third mark inserted is named entry_mark_3.
            this.PL_Mark[this.PL_Mark.Length - 1].Name = "entry_mark_" + PL_Mark.Length.ToString();
            this.PL_Mark[this.PL_Mark.Length - 1].ParentObjectID = parentPlayList;
            this.PL_Mark[this.PL_Mark.Length - 1].mark_type = "ENTRY_POINT";
            this.PL_Mark[this.PL_Mark.Length - 1].ref_to_PlayItem_id = playItemIDinPlayList;
            // In an unchecked context a negative markTime wraps to a large value, and duration
            // keeps only its low 32 bits.
            this.PL_Mark[this.PL_Mark.Length - 1].mark_time_stamp = (UInt64)markTime; 
            this.PL_Mark[this.PL_Mark.Length - 1].entry_ES_PID = 0xFFFF;
            this.PL_Mark[this.PL_Mark.Length - 1].duration = (uint)duration;
            
        }

        public void CorrectInTime(uint TimeOffset)
        {
            if (PL_Mark == null) { return; }
            if (PL_Mark.Length == 0) { return; }
            // Stamp 100 with offset 30 gives 70; an offset above the stamp wraps around in an
            // unchecked context.
            this.PL_Mark[this.PL_Mark.Length - 1].mark_time_stamp -= TimeOffset;
        }

        public UInt64 GetMarkTime()
        {
            // Returns 0 both when there are no marks and when the last mark is at time zero.
            if (PL_Mark == null) return 0;
            if (PL_Mark.Length == 0) return 0;
            return this.PL_Mark[this.PL_Mark.Length - 1].mark_time_stamp;
        }
        public void SetMarkTime(UInt64 markTime)
        {
            if (PL_Mark == null) { return; }
            if (PL_Mark.Length == 0) { return; }
            this.PL_Mark[this.PL_Mark.Length - 1].mark_time_stamp = markTime;
        }

        public int GetMarksNumber(int playListID)
        {
            if (PL_Mark == null) return 0;
            if (PL_Mark.Length == 0) return 0;
            int markNum = 0;
            for (int i = 0; i < PL_Mark.Length; i++)
            {
                if (PL_Mark[i].ParentObjectID == playListID)
                { markNum++; }
            }
            return markNum;
        }
        /// <summary>
        /// Returns the first mark with a matching ID, or null when none matches.
        /// </summary>
        public PL_MarkType GetPLMark(int ID)
        {
            if (PL_Mark == null) return null;
            for (int i = 0; i < PL_Mark.Length; i++)
            { if (PL_Mark[i].ID == ID) { return PL_Mark[i]; } }
            return null;
        }
    }
}
