/*
 * Defines log entries for errors and warnings found while checking input; each entry stores its
 * severity and builds its message only when GetText is called. The abstract base keeps the
 * severity in Type and exposes IsError, and its bool constructor maps true to Error and false to
 * Warrning. Each subclass stores the values it reports in fields or properties and formats them
 * with string.Format on each GetText call, so later changes to those properties show up in the
 * text. Several subclasses use a GOPNumber of -1 to mean no GOP applies, and then produce the
 * message without the number.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Muxer.Mom
{
    public abstract class ErrorWarningLogItem
    {
        /// <summary>
        /// Takes the severity directly as an enum value; subclasses with a fixed severity use this
        /// constructor.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ErrorWarningLogItem(ErrorWarningInformation Type)
        {
            this.Type = Type;
        }

        /// <summary>
        /// true gives Error and false gives Warrning; for example, new ExceptionLogItem(false, e)
        /// is logged as a warning.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ErrorWarningLogItem(bool Type)
        {
            this.Type = Type ? ErrorWarningInformation.Error : ErrorWarningInformation.Warrning;
        }

        /// <summary>
        /// Each subclass builds its text from its own stored values; this is the only way the base
        /// exposes a message.
        /// </summary>
        public abstract string GetText();

        /// <summary>
        /// Type has a public setter, so a subclass constructor can change the severity after the
        /// base constructor has run, as the one-argument FieldNotPresentButNeedForCalculateLogItem
        /// constructor does.
        /// </summary>
        public ErrorWarningInformation Type
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        /// <summary>
        /// True only for Error; any other ErrorWarningInformation value, such as Warrning, reads as
        /// false.
        /// </summary>
        public bool IsError
        {
            [MethodImpl(MethodImplOptions.NoInlining)] 
            get { return Type == ErrorWarningInformation.Error; }
        }
    }

    /// <summary>
    /// Wraps an exception's message, with the severity taken from the bool.
    /// </summary>
    public class ExceptionLogItem : ErrorWarningLogItem
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ExceptionLogItem(bool Type, Exception exc)
            : base(Type)
        {
            this.text = "Message"; 
            // Reads exc.Message once during construction, so GetText returns that captured string;
            // a null exc throws a NullReferenceException here.
            this.text = exc.Message;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string GetText()
        {
            return this.text;
        }



        /// <summary>
        /// Set only in the constructor; the class has no setter for it.
        /// </summary>
        private string text;
    }


    /// <summary>
    /// Always a warning, whichever constructor is used, because both go through the parameterless
    /// one.
    /// </summary>
    public class IncorrectFileFormatLogItem : ErrorWarningLogItem
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IncorrectFileFormatLogItem()
            : base(ErrorWarningInformation.Warrning)
        {
            // Default text used when no message is passed in.
            this.text = "Expected other file format."; 
        }

        /// <summary>
        /// The parameterless constructor runs first and sets the default; this body then overwrites
        /// it, so passing null leaves the text null rather than the default.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IncorrectFileFormatLogItem(string text)
            : this()
        {
            this.text = text;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string GetText()
        {
            return (this.text);
        }



        private string text;
    }


    /// <summary>
    /// Severity depends on the constructor used: with a GOP number the entry is an Error, without
    /// one it becomes Warrning.
    /// </summary>
    public class FieldNotPresentButNeedForCalculateLogItem : ErrorWarningLogItem
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FieldNotPresentButNeedForCalculateLogItem(string fieldName, int GOPNumber)
            : base(ErrorWarningInformation.Error)
        {
            FieldName = fieldName;
            this.GOPNumber = GOPNumber;
        }


        /// <summary>
        /// The chained constructor stores -1 and sets Error; this body runs after it, so its
        /// Warrning replaces that Error.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FieldNotPresentButNeedForCalculateLogItem(string fieldName)
            : this(fieldName, -1)
        {
            this.Type = ErrorWarningInformation.Warrning;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string GetText()
        {
            // -1 is the marker stored by the one-argument constructor; every other value,
            // including other negatives, takes the longer message.
            if (GOPNumber == -1)
            {
                return string.Format( 
                    "Encoder input data not contain field '{0}', that need for calculate default value of this field in SPS. Calculation of default values for SPS not performed (but required by specification)."
                    , FieldName );
            }

            // {0} is filled with FieldName at each place it appears, and {1} appends GOPNumber
            // right after the closing text. For example, FieldName "x" with GOPNumber 5 names
            // «xtoSetIfAbsentOrIncorrect» and «xcorrection» and ends with 5.
            return string.Format(
                    "Encoder input data not contain field '{0}', that need for calculate default value of this field in SPS. Calculation of default values for SPS not performed (but required by specification)."
                    +"You can check value of this field in file, write down it value in config form field «{0}toSetIfAbsentOrIncorrect»,"
                    +"and change «{0}correction» to «SetByForm» in the «Time code config» form, or add MAIN options «/codingstandards" + Muxer.Devices.Mpeg2.USER_DATA + "./session0.user" + Muxer.Devices.Mpeg2.USER_DATA
                    +" STANDARDS VALLOWEDACQUISITIONINITFORCE=on"
                    +" STANDARDS VALLOWEDPUBLICATIONEXTCMD=on»"
                    +"{1}",
                    FieldName, GOPNumber ); 
        }


        /// <summary>
        /// GetText reads FieldName and GOPNumber each time it is called, so setting them after
        /// construction changes the message.
        /// </summary>
        public string FieldName { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public int GOPNumber { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
    }

    /// <summary>
    /// Reports a required field that is absent; the severity comes from the bool.
    /// </summary>
    public class FieldNotPresentButMustBeAccordingToSpecificationLogItem : ErrorWarningLogItem
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FieldNotPresentButMustBeAccordingToSpecificationLogItem(bool Type, string fieldName, int GOPNumber)
            : base(Type)
        {
            FieldName = fieldName;
            this.GOPNumber = GOPNumber;
        }


        /// <summary>
        /// Leaving out the GOP number stores -1, which selects the shorter message.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FieldNotPresentButMustBeAccordingToSpecificationLogItem(bool Type, string fieldName)
            : this(Type, fieldName, -1)
        {
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string GetText()
        {
            // With GOPNumber 12 the text is the sentence followed directly by 12; with -1 it is
            // the sentence alone.
            if (GOPNumber == -1)
            {
                return string.Format(
                        "Field '{0}' must be present to meet the specification requirements."
                        , FieldName );
            }

            return string.Format(
                    "Field '{0}' must be present to meet the specification requirements." 
                    + "{1}"
                    , FieldName
                    , GOPNumber
                    ); 
        }


        public string FieldName { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public int GOPNumber { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
    }

    /// <summary>
    /// Reports a wrong field value with no expected value to compare against; the severity comes
    /// from the bool.
    /// </summary>
    public class FieldValueNotCoincideWithSpecificationWithOutValueLogItem : ErrorWarningLogItem
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FieldValueNotCoincideWithSpecificationWithOutValueLogItem(bool Type, string fieldName, object fieldValue, int GOPNumber)
            : base(Type)
        {
            FieldName = fieldName;
            FieldValue = fieldValue;
            this.GOPNumber = GOPNumber;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public FieldValueNotCoincideWithSpecificationWithOutValueLogItem(bool Type, string fieldName, object fieldValue)
            : this(Type, fieldName, fieldValue, -1)
        {
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string GetText()
        {
            // FieldValue is an object, so string.Format renders it through ToString, and a null
            // value prints as empty text between the quotes.
            if (GOPNumber == -1)
            {
                return string.Format(
                        "Field '{0}' is incorrect (value = '{1}')."
                        , FieldName, FieldValue
                   );
            }

            return string.Format(
                    "Field '{0}' is incorrect (value = '{1}')." +              
                    "{2}",
                    FieldName, FieldValue, GOPNumber  
                ); 
        }


        public string FieldName { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public int GOPNumber { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public object FieldValue { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
    }

    /// <summary>
    /// Reports a wrong value together with the expected one, and appends fixed help text about
    /// setting the value in the options form.
    /// </summary>
    public class FieldValueNotCoincideWithSpecificationLogItem : ErrorWarningLogItem
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FieldValueNotCoincideWithSpecificationLogItem(bool ErrorOrWarning, string fieldName, object fieldValue, object correctValue,  int GOPNumber)
            : base(ErrorOrWarning)
        {
            FieldName = fieldName;
            FieldValue = fieldValue;
            CorrectValue = correctValue;
            this.GOPNumber = GOPNumber;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public FieldValueNotCoincideWithSpecificationLogItem(bool ErrorOrWarning, string fieldName, object fieldValue, object correctValue)
            : this(ErrorOrWarning, fieldName, fieldValue, correctValue, -1)
        {
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string GetText()
        {
            // Both branches share the same help text; only the GOP branch inserts {3}, the GOP
            // number, right after the first sentence and passes it as a fourth format argument.
            if (GOPNumber == -1)
            {
                return string.Format(
                            "Field '{0}' contain incorrect value '{1}', correct value = {2}."
                            + "\n You can set correct field value in the Options Form:\n\n"
                            + "For example, field 'sampling_frequency'\nconfigure as on the image:\n\n\n"
                            + "Columns:\n1st column - Field name\n2nd column - Conjunction type\n3rd column - Field's value is processed independently\n4th column - Field's value is processed at objects conjunction\n5th column - Field's value higher\n6th column - Field's default value\n"
                            + "Rows:\n1st row - value of field in file. Only six possible variations: 'Identical in all granules' | 'Changes occur only once in the middle of the file' | 'Changes occur only once in the end of the file' | 'Changes occur only once at a fixed point in the file' | 'Changes occur regularly' | 'Other'"
                            + "\n2nd rows - Over objects (stream chunks) only one variation is possible - 'Identical in all granules' | 'Changes occur only once in the middle of the file'; in other variations concatenation procedure will take value from specification."
                            + "\n\nDrawing: 'Field 'sampling_frequency''\n"
                            + "[img]https://docs.example/help/images/FieldValueNotCoincideWithSpecification.png[/img]\n\n\n\n"
                            + "After reading the description above and analysing the txt file containing error messages for which there is no \"Field '_Field_name_' contain incorrect value '_value_' message, you will understand how to change mode indexation from color to default"         
                            + "\n\nDetails in help about file 'ID53665612 - Error or warning at configure.txt.'"
                            , FieldName, FieldValue, CorrectValue
                            );
            }

            return string.Format(
                            "Field '{0}' contain incorrect value '{1}', correct value = {2}."
                            + "{3}"
                            + "\n You can set correct field value in the Options Form:\n\n"
                            + "For example, field 'sampling_frequency'\nconfigure as on the image:\n\n\n"
                            + "Columns:\n1st column - Field name\n2nd column - Conjunction type\n3rd column - Field's value is processed independently\n4th column - Field's value is processed at objects conjunction\n5th column - Field's value higher\n6th column - Field's default value\n"
                            + "Rows:\n1st row - value of field in file. Only six possible variations: 'Identical in all granules' | 'Changes occur only once in the middle of the file' | 'Changes occur only once in the end of the file' | 'Changes occur only once at a fixed point in the file' | 'Changes occur regularly' | 'Other'"
                            + "\n2nd rows - Over objects (stream chunks) only one variation is possible - 'Identical in all granules' | 'Changes occur only once in the middle of the file'; in other variations concatenation procedure will take value from specification."
                            + "\n\nDrawing: 'Field 'sampling_frequency''\n"
                            + "[img]https://docs.example/help/images/FieldValueNotCoincideWithSpecification.png[/img]\n\n\n\n"
                            + "After reading the description above and analysing the txt file containing error messages for which there is no \"Field '_Field_name_' contain incorrect value '_value_' message, you will understand how to change mode indexation from color to default"         
                            + "\n\nDetails in help about file 'ID53665612 - Error or warning at configure.txt.'"
                            , FieldName, FieldValue, CorrectValue
                            , GOPNumber);
        }


        /// <summary>
        /// CorrectValue, like FieldValue, can be any object; the message shows it through {2}
        /// without quotes, while the wrong value appears in quotes.
        /// </summary>
        public string FieldName { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public int GOPNumber { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public object FieldValue { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public object CorrectValue { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
    }
}
