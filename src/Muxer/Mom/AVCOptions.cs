/*
 * Holds on/off switches for checks on AVC stream fields. The switches are grouped by kind of
 * finding into five nested option objects, plus one standalone bool on the root. The root, each
 * group and each leaf bool carry editor and type converter attributes, and PropertyOrder gives the
 * position of each entry when edited. The AVCOptions constructor creates every group, and field
 * initializers set every group flag to true, so a new instance starts with every switch on.
 * Nothing shown here reads the flags; these classes only store them for the code that uses them.
 */
using System.ComponentModel;
using System.Drawing.Design;
using Muxer.ObjectEditorAttributes;

namespace Muxer.Mom
{
    /// <summary>
    /// The same editor and list converter pair appears on every nested group class, so the root and
    /// the groups are presented through the same types.
    /// </summary>
    [Editor(typeof(EWEditor), typeof(UITypeEditor))]
    [TypeConverter(typeof(BooleanErrorsWarningsListTypeConverter))]
    public class AVCOptions : FilterablePropertyBase
    {
        /// <summary>
        /// Backing field for the property below. The property adds no logic, so it behaves like the
        /// auto-properties that follow. The field is null until the constructor assigns it.
        /// </summary>
        CFieldValueNotCoincideWithSpecification m_cFieldValueNotCoincideWithSpecification;
        [DisplayName("Field value incorrect"), PropertyOrder(60), Description("Field value not coincide with the instructions in the specification.")]
        public CFieldValueNotCoincideWithSpecification FieldValueNotCoincideWithSpecification
        {
            get { return m_cFieldValueNotCoincideWithSpecification; }
            set {  m_cFieldValueNotCoincideWithSpecification = value; }
        }

        /// <summary>
        /// An auto-property whose instance comes from the constructor. No setter in this class
        /// checks its value, so a caller can replace a group, including with null.
        /// </summary>
        [Description("Field value not identical on all file length."), PropertyOrder(70), DisplayName("Field value changed")]
        public CHomogeneityError HomogeneityError { get; set; }

        [Description("Indefinite value for field."), PropertyOrder(80), DisplayName("Indefinite value for field")]
        public CIndefiniteValueForField IndefiniteValueForField { get; set; }

        [Description("Field value more then mast be by BD specification."), PropertyOrder(90), DisplayName("Field value is big")]
        public CBigValue BigValue { get; set; }

        [DisplayName("Incorrect combination"), PropertyOrder(100), Description("Incorrect combination of parametrs values.")]
        public CCombinationIncorrect CombinationIncorrect { get; set; }

        /// <summary>
        /// Unlike the grouped entries, this is a bare bool directly on the root, without the
        /// per-flag converter and editor attributes. Its order of 200 places it after the groups,
        /// which use 60 to 100.
        /// </summary>
        [Description("Shift DTS For B Pyramides"), DisplayName("Shift DTS For B Pyramides"), PropertyOrder(200)]
        public bool ShiftDTSForBPyramides { get; set; }
        /// <summary>
        /// Creates a fresh object for every group, so each AVCOptions owns its own flags, and
        /// changing a flag on one instance leaves every other instance unchanged.
        /// </summary>
        public AVCOptions()
        {
            FieldValueNotCoincideWithSpecification = new CFieldValueNotCoincideWithSpecification();
            HomogeneityError = new CHomogeneityError();
            IndefiniteValueForField = new CIndefiniteValueForField();
            BigValue = new CBigValue();
            CombinationIncorrect = new CCombinationIncorrect();
            // An auto-property bool would start as false. This assignment makes the standalone
            // switch start as true, like the group flags.
            ShiftDTSForBPyramides = true;
        }
        /// <summary>
        /// Group of flags for fields whose value disagrees with the specification. It has no
        /// explicit constructor; the field initializers below give every flag its starting value of
        /// true.
        /// </summary>
        [Editor(typeof(EWEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(BooleanErrorsWarningsListTypeConverter))]
        public class CFieldValueNotCoincideWithSpecification : FilterablePropertyBase
        {
            /// <summary>
            /// Field initializers run when the AVCOptions constructor creates this group, so each
            /// flag is true at that point unless it is assigned later.
            /// </summary>
            bool m_Profile = true;
            bool m_Level = true;
            bool m_fixed_frame_rate_flag = true;
            bool m_gaps_in_frame_num_value_allowed_flag = true;
            bool m_low_delay_hrd_flag = true;


            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [Editor(typeof(EWEditor), typeof(UITypeEditor))]
            [PropertyOrder(10)] public bool Profile
            {
                get { return m_Profile; }
                set { m_Profile = value; }
            }
            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [Editor(typeof(EWEditor), typeof(UITypeEditor))]
            [PropertyOrder(20)] public bool Level
            {
                get { return m_Level; }
                set { m_Level = value; }
            }

            /// <summary>
            /// Orders in this group are 10, 20, 60, 70 and 90, leaving unused values between the
            /// entries.
            /// </summary>
            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [Editor(typeof(EWEditor), typeof(UITypeEditor))]
            [PropertyOrder(60)] public bool fixed_frame_rate_flag
            {
                get { return m_fixed_frame_rate_flag; }
                set { m_fixed_frame_rate_flag = value; }
            }
            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [Editor(typeof(EWEditor), typeof(UITypeEditor))]
            [PropertyOrder(70)] public bool gaps_in_frame_num_value_allowed_flag
            {
                get { return m_gaps_in_frame_num_value_allowed_flag; }
                set { m_gaps_in_frame_num_value_allowed_flag = value; }
            }
            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [Editor(typeof(EWEditor), typeof(UITypeEditor))]
            [PropertyOrder(90)] public bool low_delay_hrd_flag
            {
                get { return m_low_delay_hrd_flag; }
                set { m_low_delay_hrd_flag = value; }
            }
        }

        /// <summary>
        /// Group of flags for fields whose value changes over the length of the file. It has ten
        /// flags, with orders 10 through 100 in steps of 10.
        /// </summary>
        [Editor(typeof(EWEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(BooleanErrorsWarningsListTypeConverter))]
        public class CHomogeneityError : FilterablePropertyBase
        {
            bool m_profile_idc = true;
            bool m_level_idc = true;
            bool m_pic_width_in_mbs_minus1 = true;
            bool m_pic_height_in_map_units_minus1 = true;
            bool m_aspect_ratio_idc = true;
            bool m_frame_rate = true;
            bool m_bit_rate = true;
            bool m_cpb_size = true;
            bool m_frame_mbs_only_flag = true;
            bool m_entropy_coding_mode_flag = true;

            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [Editor(typeof(EWEditor), typeof(UITypeEditor))]
            [PropertyOrder(10)] public bool profile_idc
            {
                get { return m_profile_idc; }
                set { m_profile_idc = value; }
            }
            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [Editor(typeof(EWEditor), typeof(UITypeEditor))]
            [PropertyOrder(20)] public bool level_idc
            {
                get { return m_level_idc; }
                set { m_level_idc = value; }
            }
            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [Editor(typeof(EWEditor), typeof(UITypeEditor))]
            [PropertyOrder(30)] public bool pic_width_in_mbs_minus1
            {
                get { return m_pic_width_in_mbs_minus1; }
                set { m_pic_width_in_mbs_minus1 = value; }
            }
            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [Editor(typeof(EWEditor), typeof(UITypeEditor))]
            [PropertyOrder(40)] public bool pic_height_in_map_units_minus1
            {
                get { return m_pic_height_in_map_units_minus1; }
                set { m_pic_height_in_map_units_minus1 = value; }
            }
            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [Editor(typeof(EWEditor), typeof(UITypeEditor))]
            [PropertyOrder(50)] public bool aspect_ratio_idc
            {
                get { return m_aspect_ratio_idc; }
                set { m_aspect_ratio_idc = value; }
            }
            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [Editor(typeof(EWEditor), typeof(UITypeEditor))]
            [PropertyOrder(60)] public bool frame_rate
            {
                // frame_rate also exists in CIndefiniteValueForField. The two are separate fields
                // on separate objects, so setting one leaves the other as it was.
                get { return m_frame_rate; }
                set { m_frame_rate = value; }
            }
            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [Editor(typeof(EWEditor), typeof(UITypeEditor))]
            [PropertyOrder(70)] public bool bit_rate
            {
                // bit_rate here and bit_rate in CBigValue are independent flags. The same holds
                // for cpb_size in these two groups, so turning one off does not affect the other.
                get { return m_bit_rate; }
                set { m_bit_rate = value; }

            }
            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [Editor(typeof(EWEditor), typeof(UITypeEditor))]
            [PropertyOrder(80)] public bool cpb_size
            {
                get { return m_cpb_size; }
                set { m_cpb_size = value; }
            }
            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [Editor(typeof(EWEditor), typeof(UITypeEditor))]
            [PropertyOrder(90)] public bool frame_mbs_only_flag
            {
                get { return m_frame_mbs_only_flag; }
                set { m_frame_mbs_only_flag = value; }
            }
            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [Editor(typeof(EWEditor), typeof(UITypeEditor))]
            [PropertyOrder(100)] public bool entropy_coding_mode_flag
            {
                get { return m_entropy_coding_mode_flag; }
                set { m_entropy_coding_mode_flag = value; }
            }
        }

        /// <summary>
        /// Group of flags for fields reported with an indefinite value. It has three flags, with
        /// orders 10 to 30.
        /// </summary>
        [Editor(typeof(EWEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(BooleanErrorsWarningsListTypeConverter))]
        public class CIndefiniteValueForField : FilterablePropertyBase
        {
            bool m_video_format = true;
            bool m_frame_rate = true;
            bool m_aspect_ration = true;


            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [Editor(typeof(EWEditor), typeof(UITypeEditor))]
            [PropertyOrder(10)] public bool video_format
            {
                get { return m_video_format; }
                set { m_video_format = value; }
            }
            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [Editor(typeof(EWEditor), typeof(UITypeEditor))]
            [PropertyOrder(20)] public bool frame_rate
            {
                get { return m_frame_rate; }
                set { m_frame_rate = value; }
            }
            /// <summary>
            /// No DisplayName is set here, so the label shown for this property is its name as
            /// written. Renaming it changes that label, and it also changes any code that finds the
            /// property by name.
            /// </summary>
            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [Editor(typeof(EWEditor), typeof(UITypeEditor))]
            [PropertyOrder(30)] public bool aspect_ration
            {
                get { return m_aspect_ration; }
                set { m_aspect_ration = value; }
            }
        }

        /// <summary>
        /// Group of flags for values above the allowed limit. It has four flags, with orders 10 to
        /// 40, and like the other groups they all start as true.
        /// </summary>
        [Editor(typeof(EWEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(BooleanErrorsWarningsListTypeConverter))]
        public class CBigValue : FilterablePropertyBase
        {
            bool m_number_of_field_in_GOP = true;
            bool m_number_of_B_frames = true;
            bool m_bit_rate = true;
            bool m_cpb_size = true;

            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [Editor(typeof(EWEditor), typeof(UITypeEditor))]
            [PropertyOrder(10)] public bool number_of_field_in_GOP 
            {
                get { return m_number_of_field_in_GOP ; }
                set { m_number_of_field_in_GOP  = value; }
            }
            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [Editor(typeof(EWEditor), typeof(UITypeEditor))]
            [PropertyOrder(20)] public bool number_of_B_frames 
            {
                get { return m_number_of_B_frames ; }
                set { m_number_of_B_frames  = value; }
            }
            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [Editor(typeof(EWEditor), typeof(UITypeEditor))]
            [PropertyOrder(30)] public bool bit_rate 
            {
                get { return m_bit_rate ; }
                set { m_bit_rate  = value; }
            }
            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [Editor(typeof(EWEditor), typeof(UITypeEditor))]
            [PropertyOrder(40)] public bool cpb_size 
            {
                get { return m_cpb_size ; }
                set { m_cpb_size  = value; }
            }
        }

        /// <summary>
        /// Group of flags for incorrect combinations of field values. Unlike the other groups, each
        /// flag here has a DisplayName that lists the fields in the combination.
        /// </summary>
        [Editor(typeof(EWEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(BooleanErrorsWarningsListTypeConverter))]
        public class CCombinationIncorrect : FilterablePropertyBase
        {
            bool m_video_format_frame_rate = true;
            bool m_profile_level_video_format = true;

            /// <summary>
            /// The label joins the field names with semicolons, while the property name has to use
            /// underscores because a C# identifier cannot contain ';'. For example, video_format
            /// and frame_rate become "video_format;frame_rate".
            /// </summary>
            [DisplayName("video_format;frame_rate")]

            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [Editor(typeof(EWEditor), typeof(UITypeEditor))]
            [PropertyOrder(10)]
            public bool video_format_frame_rate
            {
                get { return m_video_format_frame_rate; }
                set { m_video_format_frame_rate = value; }
            }
            /// <summary>
            /// Same naming scheme with three fields: profile, level and video_format.
            /// </summary>
            [DisplayName("profile;level;video_format")]

            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [Editor(typeof(EWEditor), typeof(UITypeEditor))]
            [PropertyOrder(10)]
            public bool profile_level_video_format
            {
                get { return m_profile_level_video_format; }
                set { m_profile_level_video_format = value; }
            }
        }
    }
}
