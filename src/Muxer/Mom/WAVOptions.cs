/*
 * Holds the WAV check switches for a property editor. A single nested group covers fields whose
 * value is indefinite and holds one audio_data_payload_size flag. The WAVOptions constructor
 * creates that group, and the flag starts as true.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Muxer.ObjectEditorAttributes;

namespace Muxer.Mom
{
    [Editor(typeof(EWEditor), typeof(System.Drawing.Design.UITypeEditor))]
    [TypeConverter(typeof(BooleanErrorsWarningsListTypeConverter))]
    public class WAVOptions : FilterablePropertyBase
    {
        [Editor(typeof(EWEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(BooleanErrorsWarningsListTypeConverter))]
        public class CIndefiniteValueForField : FilterablePropertyBase
        {
            /// <summary>
            /// Unlike the DTS flags, this property carries no DisplayName attribute.
            /// </summary>
            [Editor(typeof(EWEditor), typeof(System.Drawing.Design.UITypeEditor))]
            [TypeConverter(typeof(BooleanErrorWarningTypeConverter))]
            [PropertyOrder(10)]
            public bool audio_data_payload_size
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get;
                [MethodImpl(MethodImplOptions.NoInlining)]
                set;
            }

            /// <summary>
            /// The only flag in the group starts as true.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public CIndefiniteValueForField()
            {
                audio_data_payload_size = true;
            }
        }

        /// <summary>
        /// The group is created here, so IndefiniteValueForField is not null after construction.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public WAVOptions()
        {
            IndefiniteValueForField = new CIndefiniteValueForField();
        }


        /// <summary>
        /// Carries order 30 and is the only property at this level.
        /// </summary>
        [PropertyOrder(30)]
        [Description("Indefinite value for field.")]
        [DisplayName("Indefinite value for field")]
        public CIndefiniteValueForField IndefiniteValueForField
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }
    }
}
