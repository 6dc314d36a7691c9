/*
 * A tree of on/off switches for VC-1 stream checks, grouped into five categories of field problems
 * and meant to be edited through the component-model designer attributes attached to every type
 * and property. VC1Options owns one object of each group class, and each group owns plain bool
 * flags, one per stream field or field pair, 23 flags in all. Every constructor switches all of
 * its flags on, so a freshly built VC1Options starts with every check enabled. The PropertyOrder,
 * DisplayName and Description attributes supply ordering, label and help text, while the
 * TypeConverter and Editor attributes name the types a designer uses to convert and edit each
 * node.
 */
using Muxer.ObjectEditorAttributes;
namespace Muxer.Mom
{
    using System.Drawing.Design;
    using System.Runtime.CompilerServices;
    using System.ComponentModel;

    /// <summary>
    /// The outer class and all five group classes carry the same list-level converter and editor
    /// pair, and every bool flag carries the single-flag converter with the same editor, so a
    /// designer treats groups and flags as two kinds of node.
    /// </summary>
    [TypeConverter(typeof(BooleanErrorsWarningsListTypeConverter)), Editor(typeof(EWEditor), typeof(UITypeEditor))]
    public class VC1Options : FilterablePropertyBase
    {
        /// <summary>
        /// The group properties use PropertyOrder values 60 to 100 in steps of ten. DisplayName
        /// gives the label shown in a property grid, and Description gives the help text under it.
        /// </summary>
        [PropertyOrder(60), DisplayName("Field value incorrect"), Description("Field value not coincide with the instructions in the specification.")]
        public CFieldValueNotCoincideWithSpecification FieldValueNotCoincideWithSpecification
        {
            // NoInlining stops the JIT from inlining these auto-property accessors, so every read
            // and write of a group or flag goes through a real method call.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        /// <summary>
        /// This group holds flags for fields whose value differs between parts of one file.
        /// </summary>
        [PropertyOrder(70), DisplayName("Field value changed"), Description("Field value not identical on all file length.")]
        public CHomogeneityError HomogeneityError
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        [PropertyOrder(80), DisplayName("Indefinite value for field"), Description("Indefinite value for field.")]
        public CIndefiniteValueForField IndefiniteValueForField
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        /// <summary>
        /// Attribute order on a member does not matter in C#, so listing Description first here
        /// changes nothing.
        /// </summary>
        [Description("Field value more then mast be by BD specification."), PropertyOrder(90), DisplayName("Field value is big")]
        public CBigValue BigValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        /// <summary>
        /// This group holds flags for pairs of fields whose values do not fit together.
        /// </summary>
        [PropertyOrder(100), DisplayName("Incorrect combination"), Description("Incorrect combination of parametrs values.")]
        public CCombinationIncorrect CombinationIncorrect
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        /// <summary>
        /// Each group gets its own new instance, so two VC1Options objects never share flag state
        /// through a group. The setters stay public, so a caller can later swap in another group
        /// object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public VC1Options()
        {
            this.FieldValueNotCoincideWithSpecification = new CFieldValueNotCoincideWithSpecification();
            this.HomogeneityError = new CHomogeneityError();
            this.IndefiniteValueForField = new CIndefiniteValueForField();
            this.BigValue = new CBigValue();
            this.CombinationIncorrect = new CCombinationIncorrect();
        }

        /// <summary>
        /// Field-value checks against the specification. Its six flags jump from order 20 to 100,
        /// leaving room between Level and the frame-rate fields.
        /// </summary>
        [TypeConverter(typeof(BooleanErrorsWarningsListTypeConverter)), Editor(typeof(EWEditor), typeof(UITypeEditor))]
        public class CFieldValueNotCoincideWithSpecification : FilterablePropertyBase
        {
            [PropertyOrder(10), TypeConverter(typeof(BooleanErrorWarningTypeConverter)), Editor(typeof(EWEditor), typeof(UITypeEditor))]
            public bool Profile
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get;
                [MethodImpl(MethodImplOptions.NoInlining)]
                set;
            }

            [PropertyOrder(20), TypeConverter(typeof(BooleanErrorWarningTypeConverter)), Editor(typeof(EWEditor), typeof(UITypeEditor))]
            public bool Level
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get;
                [MethodImpl(MethodImplOptions.NoInlining)]
                set;
            }

            /// <summary>
            /// FRAMERATENR and FRAMERATEDR are separate switches, so the two parts of the
            /// frame-rate field can be turned on or off independently.
            /// </summary>
            [PropertyOrder(100), TypeConverter(typeof(BooleanErrorWarningTypeConverter)), Editor(typeof(EWEditor), typeof(UITypeEditor))]
            public bool FRAMERATENR
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get;
                [MethodImpl(MethodImplOptions.NoInlining)]
                set;
            }

            [PropertyOrder(110), TypeConverter(typeof(BooleanErrorWarningTypeConverter)), Editor(typeof(EWEditor), typeof(UITypeEditor))]
            public bool FRAMERATEDR
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get;
                [MethodImpl(MethodImplOptions.NoInlining)]
                set;
            }

            /// <summary>
            /// ASPECT_RATIO_FLAG and ASPECT_RATIO are also kept apart, so the flag bit and the
            /// ratio value are controlled one by one.
            /// </summary>
            [PropertyOrder(120), TypeConverter(typeof(BooleanErrorWarningTypeConverter)), Editor(typeof(EWEditor), typeof(UITypeEditor))]
            public bool ASPECT_RATIO_FLAG
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get;
                [MethodImpl(MethodImplOptions.NoInlining)]
                set;
            }

            [TypeConverter(typeof(BooleanErrorWarningTypeConverter)), PropertyOrder(130), Editor(typeof(EWEditor), typeof(UITypeEditor))]
            public bool ASPECT_RATIO
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get;
                [MethodImpl(MethodImplOptions.NoInlining)]
                set;
            }

            /// <summary>
            /// Every flag is set to true here. A flag added to this class without an assignment in
            /// this constructor would start false, the C# default for bool.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public CFieldValueNotCoincideWithSpecification()
            {
                this.Profile = true;
                this.Level = true;
                this.FRAMERATENR = true;
                this.FRAMERATEDR = true;
                this.ASPECT_RATIO_FLAG = true;
                this.ASPECT_RATIO = true;
            }
        }

        /// <summary>
        /// Nine flags, ordered 10 to 90, for fields that must hold the same value throughout the
        /// file.
        /// </summary>
        [TypeConverter(typeof(BooleanErrorsWarningsListTypeConverter)), Editor(typeof(EWEditor), typeof(UITypeEditor))]
        public class CHomogeneityError : FilterablePropertyBase
        {
            [PropertyOrder(10), TypeConverter(typeof(BooleanErrorWarningTypeConverter)), Editor(typeof(EWEditor), typeof(UITypeEditor))]
            public bool MAX_CODED_WIDTH
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get;
                [MethodImpl(MethodImplOptions.NoInlining)]
                set;
            }

            [PropertyOrder(20), TypeConverter(typeof(BooleanErrorWarningTypeConverter)), Editor(typeof(EWEditor), typeof(UITypeEditor))]
            public bool MAX_CODED_HEIGHT
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get;
                [MethodImpl(MethodImplOptions.NoInlining)]
                set;
            }

            /// <summary>
            /// ASPECT_RATIO, FRAMERATENR and FRAMERATEDR also appear in
            /// CFieldValueNotCoincideWithSpecification. They are different properties on different
            /// objects, so turning one off in this group leaves the other group's switch unchanged.
            /// </summary>
            [Editor(typeof(EWEditor), typeof(UITypeEditor)), TypeConverter(typeof(BooleanErrorWarningTypeConverter)), PropertyOrder(30)]
            public bool ASPECT_RATIO
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get;
                [MethodImpl(MethodImplOptions.NoInlining)]
                set;
            }

            [Editor(typeof(EWEditor), typeof(UITypeEditor)), TypeConverter(typeof(BooleanErrorWarningTypeConverter)), PropertyOrder(40)]
            public bool FRAMERATE_FLAG
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get;
                [MethodImpl(MethodImplOptions.NoInlining)]
                set;
            }

            [PropertyOrder(50), Editor(typeof(EWEditor), typeof(UITypeEditor)), TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            public bool FRAMERATENR
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get;
                [MethodImpl(MethodImplOptions.NoInlining)]
                set;
            }

            [PropertyOrder(60), Editor(typeof(EWEditor), typeof(UITypeEditor)), TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            public bool FRAMERATEDR
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get;
                [MethodImpl(MethodImplOptions.NoInlining)]
                set;
            }

            /// <summary>
            /// bit_rate and buffer_size also exist in CBigValue. Each group keeps its own copy, so
            /// the same field can be checked for homogeneity and for size separately.
            /// </summary>
            [PropertyOrder(70), TypeConverter(typeof(BooleanErrorWarningTypeConverter)), Editor(typeof(EWEditor), typeof(UITypeEditor))]
            public bool bit_rate
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get;
                [MethodImpl(MethodImplOptions.NoInlining)]
                set;
            }

            [TypeConverter(typeof(BooleanErrorWarningTypeConverter)), Editor(typeof(EWEditor), typeof(UITypeEditor)), PropertyOrder(80)]
            public bool buffer_size
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get;
                [MethodImpl(MethodImplOptions.NoInlining)]
                set;
            }

            [TypeConverter(typeof(BooleanErrorWarningTypeConverter)), PropertyOrder(90), Editor(typeof(EWEditor), typeof(UITypeEditor))]
            public bool INTERLACE
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get;
                [MethodImpl(MethodImplOptions.NoInlining)]
                set;
            }

            /// <summary>
            /// All nine flags are set to true. Like the other groups, a flag not assigned here
            /// would start false.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public CHomogeneityError()
            {
                this.MAX_CODED_WIDTH = true;
                this.MAX_CODED_HEIGHT = true;
                this.ASPECT_RATIO = true;
                this.FRAMERATE_FLAG = true;
                this.FRAMERATENR = true;
                this.FRAMERATEDR = true;
                this.bit_rate = true;
                this.buffer_size = true;
                this.INTERLACE = true;
            }
        }

        /// <summary>
        /// Two flags for fields whose value is undefined.
        /// </summary>
        [TypeConverter(typeof(BooleanErrorsWarningsListTypeConverter)), Editor(typeof(EWEditor), typeof(UITypeEditor))]
        public class CIndefiniteValueForField : FilterablePropertyBase
        {
            [Editor(typeof(EWEditor), typeof(UITypeEditor)), PropertyOrder(10), TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            public bool video_format
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get;
                [MethodImpl(MethodImplOptions.NoInlining)]
                set;
            }

            /// <summary>
            /// frame_rate here is a separate switch from the FRAMERATENR and FRAMERATEDR flags in
            /// the other groups.
            /// </summary>
            [TypeConverter(typeof(BooleanErrorWarningTypeConverter)), Editor(typeof(EWEditor), typeof(UITypeEditor)), PropertyOrder(20)]
            public bool frame_rate
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get;
                [MethodImpl(MethodImplOptions.NoInlining)]
                set;
            }

            /// <summary>
            /// Both flags start on.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public CIndefiniteValueForField()
            {
                this.video_format = true;
                this.frame_rate = true;
            }
        }

        /// <summary>
        /// Four flags, ordered 10 to 40, for fields whose value is larger than the specification
        /// allows.
        /// </summary>
        [TypeConverter(typeof(BooleanErrorsWarningsListTypeConverter)), Editor(typeof(EWEditor), typeof(UITypeEditor))]
        public class CBigValue : FilterablePropertyBase
        {
            /// <summary>
            /// number_of_field_in_GOP and number_of_B_frames exist only in this group, so no other
            /// group can switch these checks on or off.
            /// </summary>
            [TypeConverter(typeof(BooleanErrorWarningTypeConverter)), PropertyOrder(10), Editor(typeof(EWEditor), typeof(UITypeEditor))]
            public bool number_of_field_in_GOP
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get;
                [MethodImpl(MethodImplOptions.NoInlining)]
                set;
            }

            [Editor(typeof(EWEditor), typeof(UITypeEditor)), TypeConverter(typeof(BooleanErrorWarningTypeConverter)), PropertyOrder(20)]
            public bool number_of_B_frames
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get;
                [MethodImpl(MethodImplOptions.NoInlining)]
                set;
            }

            [PropertyOrder(30), Editor(typeof(EWEditor), typeof(UITypeEditor)), TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            public bool bit_rate
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get;
                [MethodImpl(MethodImplOptions.NoInlining)]
                set;
            }

            [PropertyOrder(40), Editor(typeof(EWEditor), typeof(UITypeEditor)), TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            public bool buffer_size
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get;
                [MethodImpl(MethodImplOptions.NoInlining)]
                set;
            }

            /// <summary>
            /// All four flags start on, matching the other groups, so every size check is active by
            /// default.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public CBigValue()
            {
                this.number_of_field_in_GOP = true;
                this.number_of_B_frames = true;
                this.bit_rate = true;
                this.buffer_size = true;
            }
        }

        /// <summary>
        /// Each flag in this group stands for a pair of fields rather than a single one.
        /// </summary>
        [TypeConverter(typeof(BooleanErrorsWarningsListTypeConverter)), Editor(typeof(EWEditor), typeof(UITypeEditor))]
        public class CCombinationIncorrect : FilterablePropertyBase
        {
            /// <summary>
            /// The property name joins the two field names with an underscore, because a C#
            /// identifier cannot contain ';'. DisplayName shows the pair with a semicolon instead,
            /// for example "video_format;frame_rate".
            /// </summary>
            [Editor(typeof(EWEditor), typeof(UITypeEditor)), TypeConverter(typeof(BooleanErrorWarningTypeConverter)), PropertyOrder(10), DisplayName("video_format;frame_rate")]
            public bool video_format_frame_rate
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get;
                [MethodImpl(MethodImplOptions.NoInlining)]
                set;
            }

            /// <summary>
            /// The label "level;video_format" names the level and video_format fields checked
            /// together by this one switch.
            /// </summary>
            [PropertyOrder(10), TypeConverter(typeof(BooleanErrorWarningTypeConverter)), Editor(typeof(EWEditor), typeof(UITypeEditor)), DisplayName("level;video_format")]
            public bool level_video_format
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get;
                [MethodImpl(MethodImplOptions.NoInlining)]
                set;
            }

            /// <summary>
            /// Both combination flags start on, so a new VC1Options checks both field pairs until a
            /// flag is cleared.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public CCombinationIncorrect()
            {
                this.video_format_frame_rate = true;
                this.level_video_format = true;
            }
        }
    }
}
