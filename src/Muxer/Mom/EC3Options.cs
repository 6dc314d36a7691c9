/*
 * Uses the same two-group layout of boolean field switches as AC3Options, here for a stream type
 * whose flag set is bsid, fscod, acmod, numblkscod, strmtyp and substreamid. The outer object owns
 * one field-value group and one homogeneity group, both built in its constructor. Each group
 * defines its own six flags and sets all of them true on construction. Nothing links a flag in one
 * group to the matching flag in the other.
 */
using System.ComponentModel;
using System.Drawing.Design;
using Muxer.ObjectEditorAttributes;

namespace Muxer.Mom
{
	[Editor(typeof(EWEditor), typeof(UITypeEditor))]
	[TypeConverter(typeof(BooleanErrorsWarningsListTypeConverter))]



        
	public class EC3Options: FilterablePropertyBase
	{


        /// <summary>
        /// Both group fields are assigned in the constructor and otherwise only through the
        /// property setters, which store whatever reference they receive, including null.
        /// </summary>
        private CFieldValueNotCoincideWithSpecification fieldValueNotCoincideWithSpecification;
        private CHomogeneityError homogeneityError;






		/// <summary>
		/// Orders 50 and 60 match the values AC3Options uses for its two groups.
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
			// Returns the live group object rather than a copy, so edits made through it show up
			// on every holder of this EC3Options.
			get { return homogeneityError; }
			set { homogeneityError = value; }
		}
		

		




		/// <summary>
		/// Each new EC3Options gets its own pair of group instances. Two options objects share
		/// flags only if a setter assigns the same group object to both.
		/// </summary>
		public EC3Options()
		{
            this.fieldValueNotCoincideWithSpecification = new CFieldValueNotCoincideWithSpecification();
            this.homogeneityError = new CHomogeneityError();
		}





        /// <summary>
        /// Shares its name with AC3Options.CFieldValueNotCoincideWithSpecification but is a
        /// different type. Compared with it, this group drops frmsizecod and adds numblkscod,
        /// strmtyp and substreamid.
        /// </summary>
        [Editor(typeof(EWEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(BooleanErrorsWarningsListTypeConverter))]
        public class CFieldValueNotCoincideWithSpecification: FilterablePropertyBase
        {






            /// <summary>
            /// Six flags, one per field name, declared in the same order as their PropertyOrder
            /// values.
            /// </summary>
            private bool __bsid;
            private bool __fscod;
            private bool __acmod;
            private bool __numblkscod;
            private bool __strmtyp;
            private bool __substreamid;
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
            /// <summary>
            /// acmod sits at 30 here, the slot where AC3Options puts frmsizecod, so the same field
            /// name can carry different order values in the two types.
            /// </summary>
            [Editor(typeof(EWEditor), typeof(UITypeEditor))]
            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [PropertyOrder(30)]
            public bool acmod
            {
                get { return __acmod; }
                set { this.__acmod = value; }
            }
            [Editor(typeof(EWEditor), typeof(UITypeEditor))]
            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [PropertyOrder(40)]
            public bool numblkscod
            {
                get { return __numblkscod; }
                set { this.__numblkscod = value; }
            }
            [Editor(typeof(EWEditor), typeof(UITypeEditor))]
            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [PropertyOrder(50)]
            public bool strmtyp
            {
                get { return __strmtyp; }
                set { this.__strmtyp = value; }
            }
            /// <summary>
            /// This is the last flag, at order 60. A flag added after it needs a value above 60 to
            /// keep declaration order and PropertyOrder in step.
            /// </summary>
            [Editor(typeof(EWEditor), typeof(UITypeEditor))]
            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [PropertyOrder(60)]
            public bool substreamid
            {
                get { return __substreamid; }
                set { this.__substreamid = value; }
            }
            /// <summary>
            /// All six flags start true. Leaving one out of this constructor would leave it at the
            /// bool default of false.
            /// </summary>
            public CFieldValueNotCoincideWithSpecification()
            {
                this.__bsid			    = true;
                this.__fscod			= true;
                this.__acmod			= true;
                this.__numblkscod		= true;
                this.__strmtyp			= true;
                this.__substreamid	    = true;
            }
        }












        /// <summary>
        /// Holds the same six flags as the field-value group in the same order. A field added to
        /// one group is not added to the other unless both are edited.
        /// </summary>
        [Editor(typeof(EWEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(BooleanErrorsWarningsListTypeConverter))]
        public class CHomogeneityError: FilterablePropertyBase
        {






			
            private bool __bsid;
			
            private bool __fscod;
			
            private bool __acmod;
			
            private bool __numblkscod;
			
            private bool __strmtyp;
			
            private bool __substreamid;
            /// <summary>
            /// Uses the same 10-to-60 ordering as the field-value group, so each matching flag has
            /// the same PropertyOrder value in both groups.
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
            public bool acmod
            {
                get { return __acmod; }
                set { this.__acmod = value; }
            }
            [Editor(typeof(EWEditor), typeof(UITypeEditor))]
            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [PropertyOrder(40)]
            public bool numblkscod
            {
                get { return __numblkscod; }
                set { this.__numblkscod = value; }
            }
            [Editor(typeof(EWEditor), typeof(UITypeEditor))]
            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [PropertyOrder(50)]
            public bool strmtyp
            {
                get { return __strmtyp; }
                set { this.__strmtyp = value; }
            }
            [Editor(typeof(EWEditor), typeof(UITypeEditor))]
            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [PropertyOrder(60)]
            public bool substreamid
            {
                get { return __substreamid; }
                set { this.__substreamid = value; }
            }
            /// <summary>
            /// Sets the six homogeneity flags to true. It runs separately from the field-value
            /// group's constructor, so changing defaults here does not affect that group.
            /// </summary>
            public CHomogeneityError()
            {
                this.__bsid			    = true;
                this.__fscod			= true;
                this.__acmod			= true;
                this.__numblkscod		= true;
                this.__strmtyp			= true;
                this.__substreamid	    = true;
            }
        }



	}
}
