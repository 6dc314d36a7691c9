/*
 * Holds the HEVC option flags: a nested group of three flags under IndefiniteValueForField, plus
 * one standalone ShiftDTSForBPyramides flag. Every flag is true after construction. The
 * System.ComponentModel TypeConverter and Editor attributes attach converters and a UITypeEditor
 * to both classes and their boolean properties, which property-grid style editors read when
 * showing and editing them.
 */
using System.ComponentModel;
using Muxer.ObjectEditorAttributes;

namespace Muxer.Mom
{
    [TypeConverter(typeof(BooleanErrorsWarningsListTypeConverter))]
    [Editor(typeof(EWEditor), typeof(System.Drawing.Design.UITypeEditor))]
    public class HEVCOptions : FilterablePropertyBase
    {
        /// <summary>
        /// The nested group has order value 80 and the standalone flag has 200, so the group is
        /// listed with the lower value of the two.
        /// </summary>
        [PropertyOrder(80)]
        [Description("Indefinite value for field.")]
        [DisplayName("Indefinite value for field")]
        public CIndefiniteValueForField IndefiniteValueForField
        {
            get;
            set;
        }

        [PropertyOrder(200)]
        [DisplayName("Shift DTS For B Pyramides")]
        [Description("Shift DTS For B Pyramides")]
        public bool ShiftDTSForBPyramides
        {
            get;
            set;
        }

        /// <summary>
        /// Builds the nested group up front, so IndefiniteValueForField is non-null after
        /// construction until a caller assigns over it through the public setter. The DTS shift
        /// flag also starts enabled.
        /// </summary>
        public HEVCOptions()
        {
            IndefiniteValueForField = new CIndefiniteValueForField();
            ShiftDTSForBPyramides = true;
        }

        /// <summary>
        /// This nested type is separate from M2VOptions.CIndefiniteValueForField, which has only
        /// video_format. The two share a name but not a type, so neither can be assigned to the
        /// other.
        /// </summary>
        [TypeConverter(typeof(BooleanErrorsWarningsListTypeConverter))]
        [Editor(typeof(EWEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public class CIndefiniteValueForField:FilterablePropertyBase
        {
            [PropertyOrder(10)]
            [Editor(typeof(EWEditor), typeof(System.Drawing.Design.UITypeEditor))]
            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            public bool video_format
            {
                get;
                set;
            }

            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [Editor(typeof(EWEditor), typeof(System.Drawing.Design.UITypeEditor))]
            [PropertyOrder(20)]
            public bool frame_rate
            {
                get;
                set;
            }

            [Editor(typeof(EWEditor), typeof(System.Drawing.Design.UITypeEditor))]
            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [PropertyOrder(30)]
            public bool aspect_ration
            {
                get;
                set;
            }

            /// <summary>
            /// All three flags start true, so a new instance has every flag in this group set until
            /// a caller clears one.
            /// </summary>
            public CIndefiniteValueForField()
            {
                this.video_format = true;
                this.frame_rate = true;
                this.aspect_ration = true;
            }
        }
    }
}
