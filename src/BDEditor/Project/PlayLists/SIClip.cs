/*
 * Describes one sub-clip entry: an entry ID, an entry number and the clip it refers to, plus the
 * ID and Type inherited from BBElement. The attributes show the three values read-only under
 * Properties in a property grid, and Clone yields a separate object that can be changed without
 * touching the original.
 */
using System;
using System.ComponentModel;

using Muxer.ObjectEditorAttributes;
using BDEditor.Project.Element;
using System.Drawing.Design;
using System.ComponentModel.Design;

namespace BDEditor.Project.PlayLists
{
    [TypeConverter(typeof(PropertySorter))]
    public class SIClip : BBElement
    {

        private int subClipEntryID;
        private int subClipEntryNumber;
        private string clipId;

        /// <summary>
        /// Returns an empty string instead of the type name, so any display that calls ToString
        /// shows nothing for this entry.
        /// </summary>
        public override string ToString()
        {
            return "";
        }

        [PropertyOrder(10)]
        [DisplayName("SubClip Entry ID")]
        [ReadOnly(true), Category("Properties")]
        public int SubClipEntryID { get { return subClipEntryID; } set { subClipEntryID = value; } }

        [PropertyOrder(20)]
        [DisplayName("SubClip Entry Number")]
        [ReadOnly(true), Category("Properties")]
        public int SubClipEntryNumber { get { return subClipEntryNumber; } set { subClipEntryNumber = value; } }

        [PropertyOrder(30)]
        [DisplayName("Clip ID")]
        [ReadOnly(true), Category("Properties")]
        public string ClipID { get { return clipId; } set { clipId = value; } }

        // Methods
        public SIClip Clone()
        {
            // Copies all five values into a new object; only the clip ID string is shared.
            return new SIClip
            {
                ClipID = this.ClipID,
                ID = this.ID,
                SubClipEntryID = this.SubClipEntryID,
                SubClipEntryNumber = this.SubClipEntryNumber,
                Type = this.Type,
            };
        }
    }
}
