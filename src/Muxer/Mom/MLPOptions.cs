/*
 * Holds two groups of named boolean switches for MLP streams. The Description text labels them as
 * fields that disagree with the specification and fields that change over the file length. Unlike
 * AC3Options and EC3Options, the two groups here carry different flag sets, and the outer
 * properties are ordered at 10 and 20 rather than 50 and 60. The outer constructor builds both
 * groups, and each group's constructor sets all of its flags to true.
 */
using System.ComponentModel;
using System.Drawing.Design;
using Muxer.ObjectEditorAttributes;

namespace Muxer.Mom
{
	[Editor(typeof(EWEditor), typeof(UITypeEditor))]
	[TypeConverter(typeof(BooleanErrorsWarningsListTypeConverter))]



        
	public class MLPOptions: FilterablePropertyBase
	{


        /// <summary>
        /// Assigned in the constructor. A null passed to the setter is stored as is, because the
        /// setter does not check it.
        /// </summary>
        private CFieldValueNotCoincideWithSpecification fieldValueNotCoincideWithSpecification;
        private CHomogeneityError homogeneityError;






		/// <summary>
		/// Order 10 puts this group ahead of the homogeneity group at 20.
		/// </summary>
		[PropertyOrder(10)]
		[Description("Field value not coincide with the instructions in the specification.")]
		[DisplayName("Field value incorrect")]
		public CFieldValueNotCoincideWithSpecification FieldValueNotCoincideWithSpecification
		{
			get { return fieldValueNotCoincideWithSpecification; }
			set { fieldValueNotCoincideWithSpecification = value; }
		}



		[DisplayName("Field value changed")]
		[Description("Field value not identical on all file length.")]
		[PropertyOrder(20)]
		public CHomogeneityError HomogeneityError
		{
			get { return homogeneityError; }
			set { homogeneityError = value; }
		}
		

		




		/// <summary>
		/// Builds both groups, giving six flags in all, each set true.
		/// </summary>
		public MLPOptions()
		{
            this.fieldValueNotCoincideWithSpecification = new CFieldValueNotCoincideWithSpecification();
            this.homogeneityError = new CHomogeneityError();
		}








        /// <summary>
        /// Has two flags only. bitrate_is_not_variable has no counterpart in the homogeneity group,
        /// which uses variable_rate instead.
        /// </summary>
        [Editor(typeof(EWEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(BooleanErrorsWarningsListTypeConverter))]
        public class CFieldValueNotCoincideWithSpecification: FilterablePropertyBase
        {






            private bool __audio_sampling_frequency;
            private bool __bitrate_is_not_variable;
            /// <summary>
            /// audio_sampling_frequency exists in both groups as separate fields, so setting it
            /// false here leaves the homogeneity copy unchanged.
            /// </summary>
            [Editor(typeof(EWEditor), typeof(UITypeEditor))]
            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [PropertyOrder(10)]
            public bool audio_sampling_frequency
            {
                get { return __audio_sampling_frequency; }
                set { this.__audio_sampling_frequency = value; }
            }
            [Editor(typeof(EWEditor), typeof(UITypeEditor))]
            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [PropertyOrder(20)]
            public bool bitrate_is_not_variable
            {
                get { return __bitrate_is_not_variable; }
                set { this.__bitrate_is_not_variable = value; }
            }
            /// <summary>
            /// Both flags start true rather than at the bool default of false.
            /// </summary>
            public CFieldValueNotCoincideWithSpecification()
            {
                this.__audio_sampling_frequency = true;
                this.__bitrate_is_not_variable  = true;
            }
        }












        /// <summary>
        /// Has four flags, audio_sampling_frequency, variable_rate, substreams and substream_info,
        /// ordered 10 to 40 in declaration order.
        /// </summary>
        [Editor(typeof(EWEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(BooleanErrorsWarningsListTypeConverter))]
        public class CHomogeneityError: FilterablePropertyBase
        {






			
            private bool __audio_sampling_frequency;
			
            private bool __variable_rate;
			
            private bool __substreams;
			
            private bool __substream_info;
            [Editor(typeof(EWEditor), typeof(UITypeEditor))]
            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [PropertyOrder(10)]
            public bool audio_sampling_frequency
            {
                get { return __audio_sampling_frequency; }
                set { this.__audio_sampling_frequency = value; }
            }
            [Editor(typeof(EWEditor), typeof(UITypeEditor))]
            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [PropertyOrder(20)]
            public bool variable_rate
            {
                get { return __variable_rate; }
                set { this.__variable_rate = value; }
            }
            [Editor(typeof(EWEditor), typeof(UITypeEditor))]
            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [PropertyOrder(30)]
            public bool substreams
            {
                get { return __substreams; }
                set { this.__substreams = value; }
            }
            [Editor(typeof(EWEditor), typeof(UITypeEditor))]
            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [PropertyOrder(40)]
            public bool substream_info
            {
                get { return __substream_info; }
                set { this.__substream_info = value; }
            }
            /// <summary>
            /// Sets all four homogeneity flags true. It runs when the MLPOptions constructor
            /// creates this group.
            /// </summary>
            public CHomogeneityError()
            {
                this.__audio_sampling_frequency = true;
                this.__variable_rate            = true;
                this.__substreams               = true;
                this.__substream_info           = true;
            }
        }



	}
}
