/*
 * Collects the angles of a multi-angle playlist item, together with flags for seamless angle
 * switching and for whether audio differs between angles. Add is the only code here that builds
 * the list. It grows the array by one, creates a PLAngle for the given clip and numbers it from
 * its position. IDs and numbers therefore stay in step as long as angles are appended through Add.
 * The rules linking the two flags are given in the Description text that the property grid shows.
 */
using System;
using System.ComponentModel;

using Muxer.ObjectEditorAttributes;
using BDEditor.Project.Element;

namespace BDEditor.Project.PlayLists
{
    [TypeConverter(typeof(PropertySorter))]
    public class PLAngles
    {

        private bool isDifferentAudios;		// Specifies whether different audios are used or not if Multi Angle is used.
        private bool isSeamlessAngleChange;	// Specifies whether Angles can be switched seamless or not.
        private PLAngle[] angles;

        
        

        [PropertyOrder(10)]
        [DisplayName("IsDifferentAudios")]
        [ReadOnly(true), Category("Properties")]
        [Description(" If IsSeamlessAngleChange is set to \"True\" and IsDifferentAudios is set to \"True\", audio streams associated with the same PID value in multiple Clip stream files used by the PlayItem have different audio stream contents.\n If IsSeamlessAngleChange is set to \"True\" and IsDifferentAudios is set to \"False\", audio streams associated with the same PID value in multiple Clip stream files used by the PlayItem shall be bit-for-bit identical.\n If IsSeamlessAngleChange is set to \"False\", IsDifferentAudios has no meaning and shall be set to \"False\". ")]
        public bool IsDifferentAudios { get { return isDifferentAudios; } set { isDifferentAudios = value; } }

        [DisplayName("IsSeamlessAngleChange")]
        [ReadOnly(true), Category("Properties")]
        [PropertyOrder(20)]
        [Description("This flag indicates that whether the multi angle structure is prepared for seamless angle change or not. Value \"True\" is for Seamless angle change.")]
        public bool IsSeamlessAngleChange { get { return isSeamlessAngleChange; } set { isSeamlessAngleChange = value; } }

        [DisplayName("Angles")]
        [TypeConverter(typeof(ArrayTypeConverter))]
        [ReadOnly(true), Category("Properties")]
        [PropertyOrder(30)]
        [Description("")]
        public PLAngle[] Angles { get { return angles; } set { angles = value; } }

        public override string ToString()
        {
            return "";
        }

        // Methods
        public void Add(string clipID)
        {
            // A null array is treated as empty, so the first Add on a new instance needs no setup.
            if (angles == null)
            {
                angles = new PLAngle[0];
            }
            // Array.Resize copies into a new array on each call, so code still holding the
            // previous array reference will not see the new entry.
            Array.Resize(ref angles, angles.Length + 1);
            angles[angles.Length - 1] = new PLAngle();
            angles[angles.Length - 1].ClipID = clipID;
            // The ID is the zero-based index and the number is the one-based position: the first
            // call gives ID 0 and number 1, and the third gives ID 2 and number 3. If Angles was
            // set earlier, numbering continues from that array's length. No check stops the same
            // clip ID from being added twice.
            angles[angles.Length - 1].AngleID = angles.Length - 1;
            angles[angles.Length - 1].AngleNumber = angles.Length;
        }
    }
}
