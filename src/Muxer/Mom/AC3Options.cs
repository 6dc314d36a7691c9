/*
 * Holds a set of named boolean switches for AC-3 streams, split into two groups with the same
 * shape. The Description text labels one group as fields that disagree with the specification and
 * the other as fields that change over the file length. The outer constructor creates one instance
 * of each group, so both properties hold an object until a setter replaces it. Each group carries
 * the flags bsid, fscod, frmsizecod and acmod, and all of them start true.
 */
using System.ComponentModel;
using System.Drawing.Design;
using Muxer.ObjectEditorAttributes;

namespace Muxer.Mom
{
	[Editor(typeof(EWEditor), typeof(UITypeEditor))]
	[TypeConverter(typeof(BooleanErrorsWarningsListTypeConverter))]



        
	public class AC3Options: FilterablePropertyBase
	{


        /// <summary>
        /// Backing field for the first group. The property setter replaces it wholesale, with no
        /// null check.
        /// </summary>
        private CFieldValueNotCoincideWithSpecification fieldValueNotCoincideWithSpecification;
        private CHomogeneityError homogeneityError;






		/// <summary>
		/// Order 50 puts this group ahead of the homogeneity group at 60 when items are sorted by
		/// PropertyOrder value.
		/// </summary>
		[PropertyOrder(50)]
		[Description("Field value not coincide with the instructions in the specification.")]
		[DisplayName("Field value incorrect")]
		public CFieldValueNotCoincideWithSpecification FieldValueNotCoincideWithSpecification
		{
			get { return fieldValueNotCoincideWithSpecification; }
			set { fieldValueNotCoincideWithSpecification = value; }
		}



		[DisplayName("Field value changed")]
		[Description("Field value not identical on all file length.")]
		[PropertyOrder(60)]
		public CHomogeneityError HomogeneityError
		{
			// The getter returns the stored instance itself, so changing a flag on the returned
			// object changes this options object.
			get { return homogeneityError; }
			set { homogeneityError = value; }
		}
		

		




		/// <summary>
		/// Builds both groups eagerly, so a new options object starts with all eight flags true
		/// without any further call.
		/// </summary>
		public AC3Options()
		{
            this.fieldValueNotCoincideWithSpecification = new CFieldValueNotCoincideWithSpecification();
            this.homogeneityError = new CHomogeneityError();
		}





        /// <summary>
        /// This is a nested type, so its full name is
        /// AC3Options.CFieldValueNotCoincideWithSpecification. It is distinct from the same-named
        /// classes in EC3Options and MLPOptions, and an instance of one cannot be assigned to
        /// another's property.
        /// </summary>
        [Editor(typeof(EWEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(BooleanErrorsWarningsListTypeConverter))]
        public class CFieldValueNotCoincideWithSpecification: FilterablePropertyBase
        {






            /// <summary>
            /// Each flag has one backing field with a double underscore, exposed through a property
            /// with the same name minus the prefix.
            /// </summary>
            private bool __bsid;
            private bool __fscod;
            private bool __frmsizecod;
            private bool __acmod;



            /// <summary>
            /// PropertyOrder runs 10, 20, 30, 40 in declaration order, so a flag inserted between
            /// two others needs a value in the gap.
            /// </summary>
            [Editor(typeof(EWEditor), typeof(UITypeEditor))]
            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [PropertyOrder(10)]
            public bool bsid
            {
                get { return __bsid; }
                set { this.__bsid = value; }
            }
            [Editor(typeof(EWEditor), typeof(UITypeEditor))]
            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [PropertyOrder(20)]
            public bool fscod
            {
                get { return __fscod; }
                set { this.__fscod = value; }
            }
            [Editor(typeof(EWEditor), typeof(UITypeEditor))]
            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [PropertyOrder(30)]
            public bool frmsizecod
            {
                get { return __frmsizecod; }
                set { this.__frmsizecod = value; }
            }
            [Editor(typeof(EWEditor), typeof(UITypeEditor))]
            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [PropertyOrder(40)]
            public bool acmod
            {
                get { return __acmod; }
                set { this.__acmod = value; }
            }
            /// <summary>
            /// Sets all four flags to true. Without these assignments they would stay at the bool
            /// default of false.
            /// </summary>
            public CFieldValueNotCoincideWithSpecification()
            {
                this.__bsid			    = true;
                this.__fscod			= true;
                this.__frmsizecod		= true;
                this.__acmod			= true;
            }
        }












        /// <summary>
        /// Mirrors the field-value group flag for flag, but as a separate class. A field added to
        /// one group is not added to the other unless both are edited.
        /// </summary>
        [Editor(typeof(EWEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(BooleanErrorsWarningsListTypeConverter))]
        public class CHomogeneityError: FilterablePropertyBase
        {






			
            private bool __bsid;
			
            private bool __fscod;
			
            private bool __frmsizecod;
			
            private bool __acmod;
            [Editor(typeof(EWEditor), typeof(UITypeEditor))]
            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [PropertyOrder(10)]
            public bool bsid
            {
                get { return __bsid; }
                set { this.__bsid = value; }
            }
            [Editor(typeof(EWEditor), typeof(UITypeEditor))]
            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [PropertyOrder(20)]
            public bool fscod
            {
                get { return __fscod; }
                set { this.__fscod = value; }
            }
            [Editor(typeof(EWEditor), typeof(UITypeEditor))]
            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [PropertyOrder(30)]
            public bool frmsizecod
            {
                get { return __frmsizecod; }
                set { this.__frmsizecod = value; }
            }
            [Editor(typeof(EWEditor), typeof(UITypeEditor))]
            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [PropertyOrder(40)]
            public bool acmod
            {
                get { return __acmod; }
                set { this.__acmod = value; }
            }
            public CHomogeneityError()
            {
                this.__bsid			    = true;
                this.__fscod			= true;
                this.__frmsizecod		= true;
                this.__acmod			= true;
            }
        }



	}
}
