/*
 * Holds the DTS per-field check switches that are shown in a property editor. They come as two
 * groups of bool flags: one for field values that differ from the specification, and one for field
 * values that change along the file. The DTSOptions constructor creates one instance of each
 * nested group, so both properties hold objects until a setter replaces them. Every flag in both
 * groups starts as true. The Editor and TypeConverter attributes hand editing and text conversion
 * to EWEditor and the two converters, while DisplayName, Description and PropertyOrder supply
 * labels, help text and ordering.
 */
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.CompilerServices;
using Muxer.ObjectEditorAttributes;

namespace Muxer.Mom
{
    /// <summary>
    /// The Editor and TypeConverter attributes on a class apply wherever a value of that type is
    /// itself shown as a property; groups use the list converter, single flags the single
    /// converter.
    /// </summary>
    [TypeConverter(typeof(BooleanErrorsWarningsListTypeConverter))]
    [Editor(typeof(EWEditor), typeof(UITypeEditor))]
    public class DTSOptions : FilterablePropertyBase
    {
        /// <summary>
        /// Holds five flags, one for each DTS header field checked against the specification; like
        /// its parent it derives from FilterablePropertyBase, so it can sit as a nested property.
        /// </summary>
        [Editor(typeof(EWEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(BooleanErrorsWarningsListTypeConverter))]
        public class CFieldValueNotCoincideWithSpecification : FilterablePropertyBase
        {
            /// <summary>
            /// PropertyOrder values in this group run 10, 20, 30, 50, 60 and rank the entries; no
            /// entry here uses 40.
            /// </summary>
            [Editor(typeof(EWEditor), typeof(UITypeEditor))]
            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [PropertyOrder(10)]
            [DisplayName("Duration of synchronized frame")]
            public bool duration_of_synchronized_frame
            {
                // NoInlining on each accessor keeps the JIT from inlining the auto-property get
                // and set; every property in these files carries it.
                [MethodImpl(MethodImplOptions.NoInlining)]
                get;
                [MethodImpl(MethodImplOptions.NoInlining)]
                set;
            }
            
            [Editor(typeof(EWEditor), typeof(UITypeEditor))]
            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [PropertyOrder(20)]
            [DisplayName("Sampling frequency")]
            public bool sampling_frequency
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get;
                [MethodImpl(MethodImplOptions.NoInlining)]
                set;
            }

            [Editor(typeof(EWEditor), typeof(UITypeEditor))]
            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [PropertyOrder(30)]
            [DisplayName("Bit rate")]
            public bool bitrate
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get;
                [MethodImpl(MethodImplOptions.NoInlining)]
                set;
            }

            [Editor(typeof(EWEditor), typeof(UITypeEditor))]
            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [PropertyOrder(50)]
            [DisplayName("Audio channel arrangement")]
            public bool audio_channel_arrangement
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get;
                [MethodImpl(MethodImplOptions.NoInlining)]
                set;
            }

            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [Editor(typeof(EWEditor), typeof(UITypeEditor))]
            [PropertyOrder(60)]
            [DisplayName("Low frequency effects flag")]
            public bool low_frequency_effects_flag
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get;
                [MethodImpl(MethodImplOptions.NoInlining)]
                set;
            }

            /// <summary>
            /// All five flags start as true; they are independent auto-properties, so the order of
            /// these assignments has no effect.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public CFieldValueNotCoincideWithSpecification()
            {
                duration_of_synchronized_frame = true;
                sampling_frequency = true;
                bitrate = true;
                audio_channel_arrangement = true;
                low_frequency_effects_flag = true;
            }
        }

        /// <summary>
        /// Holds flags for fields whose value must stay identical along the whole file: the same
        /// fields as the other group plus extension_assignment, with bit rate ranked before
        /// sampling frequency here (20 vs 30), the reverse of the other group.
        /// </summary>
        [Editor(typeof(EWEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(BooleanErrorsWarningsListTypeConverter))]
        public class CHomogeneityError : FilterablePropertyBase
        {
            [Editor(typeof(EWEditor), typeof(UITypeEditor))]
            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [PropertyOrder(10)]
            [DisplayName("Duration of synchronized frame")]
            public bool duration_of_synchronized_frame
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get;
                [MethodImpl(MethodImplOptions.NoInlining)]
                set;
            }

            [Editor(typeof(EWEditor), typeof(UITypeEditor))]
            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [PropertyOrder(20)]
            [DisplayName("Bit rate")]
            public bool bitrate
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get;
                [MethodImpl(MethodImplOptions.NoInlining)]
                set;
            }

            [Editor(typeof(EWEditor), typeof(UITypeEditor))]
            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [PropertyOrder(30)]
            [DisplayName("Sampling frequency")]
            public bool sampling_frequency
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get;
                [MethodImpl(MethodImplOptions.NoInlining)]
                set;
            }

            [Editor(typeof(EWEditor), typeof(UITypeEditor))]
            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [PropertyOrder(40)]
            [DisplayName("Audio channel arrangement")]
            public bool audio_channel_arrangement
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get;
                [MethodImpl(MethodImplOptions.NoInlining)]
                set;
            }

            [Editor(typeof(EWEditor), typeof(UITypeEditor))]
            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [PropertyOrder(50)]
            [DisplayName("Low frequency effects flag")]
            public bool low_frequency_effects_flag
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get;
                [MethodImpl(MethodImplOptions.NoInlining)]
                set;
            }

            /// <summary>
            /// Only this group has an extension_assignment flag, and its order of 60 places it
            /// last.
            /// </summary>
            [Editor(typeof(EWEditor), typeof(UITypeEditor))]
            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [PropertyOrder(60)]
            [DisplayName("Extension assignment")]
            public bool extension_assignment
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get;
                [MethodImpl(MethodImplOptions.NoInlining)]
                set;
            }

            /// <summary>
            /// Sets all six flags to true, so a new DTSOptions starts with every homogeneity check
            /// on.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public CHomogeneityError()
            {
                duration_of_synchronized_frame = true;
                bitrate = true;
                sampling_frequency = true;
                audio_channel_arrangement = true;
                low_frequency_effects_flag = true;
                extension_assignment = true;
            }
        }


        /// <summary>
        /// Both groups are created here, so code reading FieldValueNotCoincideWithSpecification or
        /// HomogeneityError on a new instance gets an object, not null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DTSOptions()
        {
            FieldValueNotCoincideWithSpecification = new CFieldValueNotCoincideWithSpecification();
            HomogeneityError = new CHomogeneityError();
        }

        /// <summary>
        /// The Description text goes to the editor's help area and DisplayName to its label; the
        /// public setter lets the whole group be replaced, including with null.
        /// </summary>
        [Description("Field value not coincide with the instructions in the specification.")]
        [DisplayName("Field value incorrect")]
        [PropertyOrder(10)]
        public CFieldValueNotCoincideWithSpecification FieldValueNotCoincideWithSpecification
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        /// <summary>
        /// Ranked after the specification group by PropertyOrder 20; it is replaceable through its
        /// setter like the other group.
        /// </summary>
        [Description("Field value not identical on all file length.")]
        [DisplayName("Field value changed")]
        [PropertyOrder(20)]
        public CHomogeneityError HomogeneityError
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }
    }
}
