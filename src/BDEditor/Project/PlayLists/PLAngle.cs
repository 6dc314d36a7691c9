/*
 * Holds one playlist angle: an angle ID, an angle number and the clip it plays, plus the ID and
 * Type inherited from BBElement. The attributes show these values as read-only entries under a
 * Properties category in a property grid, and Clone gives a separate copy.
 */
using System;
using System.ComponentModel;


using Muxer.ObjectEditorAttributes;
using BDEditor.Project.Element;

namespace BDEditor.Project.PlayLists
{
    [TypeConverter(typeof(PropertySorter))]
    public class PLAngle : BBElement
    {

        private int angleID;
        private int angleNumber;
        private string clipID;

        [PropertyOrder(10)]
        [DisplayName("Angle ID")]
        [ReadOnly(true), Category("Properties")]
        public int AngleID { get { return angleID; } set { angleID = value; } }

        [PropertyOrder(20)]
        [DisplayName("Angle Number")]
        [ReadOnly(true), Category("Properties")]
        public int AngleNumber { get { return angleNumber; } set { angleNumber = value; } }

        [PropertyOrder(30)]
        [DisplayName("Clip ID")]
        [ReadOnly(true), Category("Properties")]
        public string ClipID { get { return clipID; } set { clipID = value; } }

        public override string ToString()
        {
            return "";
        }
        /// <summary>
        /// Builds a new instance from all five values; the clip ID string is shared, which strings
        /// allow because they cannot change.
        /// </summary>
        public PLAngle Clone()
        {
            return new PLAngle
            {
                AngleID = this.AngleID,
                AngleNumber = this.AngleNumber,
                ClipID = this.ClipID,
                ID = this.ID,
                Type = this.Type
            };
        }
    }
}
