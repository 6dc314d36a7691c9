/*
 * Groups MPEG-2 video option flags into five nested categories. Each category is a
 * FilterablePropertyBase subclass whose boolean properties all start true. The outer constructor
 * builds one instance of every category, so all five category properties are non-null after
 * construction until a caller replaces one through its public setter. Every class and every flag
 * carries a TypeConverter and the EWEditor UITypeEditor. DisplayName and Description give the
 * label and help text for each category, while only one flag, in CCombinationIncorrect, carries a
 * DisplayName of its own.
 */
using System.ComponentModel;
using Muxer.ObjectEditorAttributes;

namespace Muxer.Mom
{
    [TypeConverter(typeof(BooleanErrorsWarningsListTypeConverter))]
    [Editor(typeof(EWEditor), typeof(System.Drawing.Design.UITypeEditor))]
    public class M2VOptions : FilterablePropertyBase
    {
        /// <summary>
        /// The five category properties take order values 50, 60, 70, 80 and 90, matching the order
        /// in which they are declared.
        /// </summary>
        [PropertyOrder(50)]
        [DisplayName("Field value incorrect")]
        [Description("Field value not coincide with the instructions in the specification.")]
        public CFieldValueNotCoincideWithSpecification FieldValueNotCoincideWithSpecification
        {
            get;
            set;
        }

        [Description("Field value not identical on all file length.")]
        [DisplayName("Field value changed")]

        [PropertyOrder(60)]
        public CHomogeneityError HomogeneityError
        {
            get;
            set;
        }

        [PropertyOrder(70)]
        [Description("Indefinite value for field.")]
        [DisplayName("Indefinite value for field")]
        public CIndefiniteValueForField IndefiniteValueForField
        {
            get;
            set;
        }

        [PropertyOrder(80)]
        [DisplayName("Field value is big")]
        [Description("Field value more then mast be by BD specification.")]
        public CBigValue BigValue
        {
            get;
            set;
        }

        [PropertyOrder(90)]
        [DisplayName("Incorrect combination")]
        [Description("Incorrect combination of parametrs values.")]
        public CCombinationIncorrect CombinationIncorrect
        {
            get;
            set;
        }

        /// <summary>
        /// The categories share no state and none reads another during construction, so the order
        /// of these five assignments has no effect. Each M2VOptions gets its own category objects,
        /// so clearing a flag on one instance leaves other instances unchanged.
        /// </summary>
        public M2VOptions()
        {
            FieldValueNotCoincideWithSpecification = new CFieldValueNotCoincideWithSpecification();
            HomogeneityError = new CHomogeneityError();
            IndefiniteValueForField = new CIndefiniteValueForField();
            BigValue = new CBigValue();
            CombinationIncorrect = new CCombinationIncorrect();
        }

        /// <summary>
        /// Flags under the "Field value incorrect" category. There are seven, with order values 10
        /// and then 40 through 90 in steps of ten, so 20 and 30 are not used in this class.
        /// </summary>
        [TypeConverter(typeof(BooleanErrorsWarningsListTypeConverter))]
        [Editor(typeof(EWEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public class CFieldValueNotCoincideWithSpecification : FilterablePropertyBase
        {
            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [Editor(typeof(EWEditor), typeof(System.Drawing.Design.UITypeEditor))]
            [PropertyOrder(10)]
            public bool low_delay
            {
                get;
                set;
            }

            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [Editor(typeof(EWEditor), typeof(System.Drawing.Design.UITypeEditor))]
            [PropertyOrder(40)]
            public bool frame_rate_code
            {
                get;
                set;
            }

            [Editor(typeof(EWEditor), typeof(System.Drawing.Design.UITypeEditor))]
            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [PropertyOrder(50)]
            public bool aspect_ration
            {
                get;
                set;
            }

            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [Editor(typeof(EWEditor), typeof(System.Drawing.Design.UITypeEditor))]
            [PropertyOrder(60)]
            public bool display_horisontal_size
            {
                get;
                set;
            }

            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [Editor(typeof(EWEditor), typeof(System.Drawing.Design.UITypeEditor))]
            [PropertyOrder(70)]
            public bool display_vertical_size
            {
                get;
                set;
            }

            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [Editor(typeof(EWEditor), typeof(System.Drawing.Design.UITypeEditor))]
            [PropertyOrder(80)]
            public bool profile_and_level_indicator
            {
                get;
                set;
            }

            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [Editor(typeof(EWEditor), typeof(System.Drawing.Design.UITypeEditor))]
            [PropertyOrder(90)]
            public bool display_extension_parameters
            {
                get;
                set;
            }

            /// <summary>
            /// All seven flags start true. Together with the outer constructor, this means a
            /// freshly built M2VOptions has every flag in this category set.
            /// </summary>
            public CFieldValueNotCoincideWithSpecification()
            {
                low_delay = true;
                frame_rate_code = true;
                aspect_ration = true;
                display_horisontal_size = true;
                display_vertical_size = true;
                profile_and_level_indicator = true;
                display_extension_parameters = true;
            }
        }

        /// <summary>
        /// Flags under the "Field value changed" category: ten in all, with order values 10 through
        /// 100 in steps of ten. Some names, such as profile_and_level_indicator and
        /// frame_rate_code, also appear in CFieldValueNotCoincideWithSpecification. Each is a
        /// separate property on a separate class, so setting one leaves the same-named flag in the
        /// other category as it was.
        /// </summary>
        [TypeConverter(typeof(BooleanErrorsWarningsListTypeConverter))]
        [Editor(typeof(EWEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public class CHomogeneityError : FilterablePropertyBase
        {
            [Editor(typeof(EWEditor), typeof(System.Drawing.Design.UITypeEditor))]
            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [PropertyOrder(10)]
            public bool profile_and_level_indicator
            {
                get;
                set;
            }

            [Editor(typeof(EWEditor), typeof(System.Drawing.Design.UITypeEditor))]
            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [PropertyOrder(20)]
            public bool horizontal_size_value
            {
                get;
                set;
            }

            [Editor(typeof(EWEditor), typeof(System.Drawing.Design.UITypeEditor))]
            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [PropertyOrder(30)]
            public bool vertical_size_value
            {
                get;
                set;
            }

            [Editor(typeof(EWEditor), typeof(System.Drawing.Design.UITypeEditor))]
            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [PropertyOrder(40)]
            public bool aspect_ratio_information
            {
                get;
                set;
            }

            [Editor(typeof(EWEditor), typeof(System.Drawing.Design.UITypeEditor))]
            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [PropertyOrder(50)]
            public bool frame_rate_code
            {
                get;
                set;
            }

            [Editor(typeof(EWEditor), typeof(System.Drawing.Design.UITypeEditor))]
            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [PropertyOrder(60)]
            public bool bit_rate_value
            {
                get;
                set;
            }

            [Editor(typeof(EWEditor), typeof(System.Drawing.Design.UITypeEditor))]
            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [PropertyOrder(70)]
            public bool bit_rate_extension
            {
                get;
                set;
            }

            [Editor(typeof(EWEditor), typeof(System.Drawing.Design.UITypeEditor))]
            [PropertyOrder(80)]
            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            public bool vbv_buffer_size_value
            {
                get;
                set;
            }

            [Editor(typeof(EWEditor), typeof(System.Drawing.Design.UITypeEditor))]
            [PropertyOrder(90)]
            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            public bool vbv_buffer_size_extension
            {
                get;
                set;
            }

            [Editor(typeof(EWEditor), typeof(System.Drawing.Design.UITypeEditor))]
            [PropertyOrder(100)]
            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            public bool progressive_sequence
            {
                get;
                set;
            }

            /// <summary>
            /// All ten flags start true, assigned in the same order as their order values.
            /// </summary>
            public CHomogeneityError()
            {
                profile_and_level_indicator = true;
                horizontal_size_value = true;
                vertical_size_value = true;
                aspect_ratio_information = true;
                frame_rate_code = true;
                bit_rate_value = true;
                bit_rate_extension = true;
                vbv_buffer_size_value = true;
                vbv_buffer_size_extension = true;
                progressive_sequence = true; 
            }
        }

        /// <summary>
        /// Holds a single flag, video_format. The HEVC type of the same name also has frame_rate
        /// and aspect_ration, so code written against one of these two types cannot be pointed at
        /// the other.
        /// </summary>
        [TypeConverter(typeof(BooleanErrorsWarningsListTypeConverter))]
        [Editor(typeof(EWEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public class CIndefiniteValueForField : FilterablePropertyBase
        {
            [Editor(typeof(EWEditor), typeof(System.Drawing.Design.UITypeEditor))]
            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [PropertyOrder(10)]
            public bool video_format
            {
                get;
                set;
            }

            /// <summary>
            /// The single flag starts true, like every flag in this file.
            /// </summary>
            public CIndefiniteValueForField()
            {
                this.video_format = true;
            }
        }

        /// <summary>
        /// Flags under the "Field value is big" category: four in all, with order values 10 to 40.
        /// They use the compact auto-property layout but behave like the flags in the other
        /// categories.
        /// </summary>
        [TypeConverter(typeof(BooleanErrorsWarningsListTypeConverter))]       
        [Editor(typeof(EWEditor),typeof(System.Drawing.Design.UITypeEditor))]
        public class CBigValue : FilterablePropertyBase
        { 
            [Editor(typeof(EWEditor),typeof(System.Drawing.Design.UITypeEditor))] 
            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [PropertyOrder(10)]
            public bool number_of_field_in_GOP
            { get; set; }  

            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [Editor(typeof(EWEditor),typeof(System.Drawing.Design.UITypeEditor))]    
            [PropertyOrder(20)]
            public bool number_of_B_frames
            { get; set; }
    
            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [Editor(typeof(EWEditor),typeof(System.Drawing.Design.UITypeEditor))]
            [PropertyOrder(30)]
            public bool bit_rate
            { get; set; }
    
        
            [Editor(typeof(EWEditor),typeof(System.Drawing.Design.UITypeEditor))]    
            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [PropertyOrder(40)]
            public bool vbv_buffer_size
            { get; set; }

            /// <summary>
            /// All four flags start true.
            /// </summary>
            public CBigValue()
            {
                this.number_of_field_in_GOP= true;
                this.number_of_B_frames= true;     
                this.bit_rate= true;                
                this.vbv_buffer_size= true;            
            }
        }

        /// <summary>
        /// Flags under the "Incorrect combination" category. It has one flag, which covers a pair
        /// of fields rather than a single field.
        /// </summary>
        [TypeConverter(typeof(BooleanErrorsWarningsListTypeConverter))]       
        [Editor(typeof(EWEditor),typeof(System.Drawing.Design.UITypeEditor))]
        public class CCombinationIncorrect:FilterablePropertyBase
        {   
            /// <summary>
            /// The display name joins the two field names with a semicolon. The property name uses
            /// an underscore instead, because a semicolon cannot appear in a C# identifier, so the
            /// display name and the reflected property name differ.
            /// </summary>
            [DisplayName("video_format;frame_rate")]
            [Editor(typeof(EWEditor),typeof(System.Drawing.Design.UITypeEditor))]            
            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [PropertyOrder(10)]        
            public bool video_format_frame_rate
            {get;set;}  
            
            /// <summary>
            /// The flag starts true, like every other flag in M2VOptions. A new instance therefore
            /// has all of its categories fully set.
            /// </summary>
            public CCombinationIncorrect()
            {
                this.video_format_frame_rate=true;               
            }
        }
    }
}
