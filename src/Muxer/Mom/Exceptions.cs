/*
 * Log entries that describe problems found while checking stream fields against allowed values, or
 * against the value seen earlier. Each class passes its ErrorOrWarning flag to the
 * ErrorWarningLogItem base and overrides GetText to build its message from stored fields. The
 * field-oriented items write Russian messages: they add a GOP or Frame suffix unless that number
 * is -1, and join NameValue pairs or allowed values with commas plus a fixed ending. The short
 * GOPIndex-based items at the end write fixed English messages with the index appended.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Muxer.Mom {
    /// <summary>
    /// Reports a field whose value is not one of a set of allowed values; the allowed values come
    /// in as a params array and are listed in the message.
    /// </summary>
    public class FieldValueNotCoincideWithSpecificationEnumLogItem : ErrorWarningLogItem {
        public string FieldName { get; set; }
        public int GOPNumber { get; set; }
        public object FieldValue { get; set; }
        public object[] CorrectValues { get; set; }
        /// <summary>
        /// Because correctValues is params, callers may list the allowed values inline after
        /// GOPNumber, and listing none gives an empty array.
        /// </summary>
        public FieldValueNotCoincideWithSpecificationEnumLogItem(bool ErrorOrWarning, string fieldName, object fieldValue, int GOPNumber, params object[] correctValues) : base(ErrorOrWarning) {
            FieldName = fieldName;
            FieldValue = fieldValue;
            CorrectValues = correctValues;
            this.GOPNumber = GOPNumber;
        }
        /// <summary>
        /// Each allowed value is turned into text with ToString, so a null element would throw
        /// here; for values 1 and 2 the list reads "1,2" followed by the fixed ending.
        /// </summary>
        public override string GetText() {
            List<string> names = new List<string>();
            foreach (var val in CorrectValues) {
                names.Add(val.ToString());
            }
            string str = String.Join(",", names.ToArray()) + "-ов";
            // -1 marks an entry with no GOP context, so the GOP suffix is left out of the message.
            if(GOPNumber==-1) {
                return String.Format("Поле \"{0}\" имеет значение {1}, а должно ровняться {2}", FieldName, FieldValue, str);
            } else {
                return String.Format("Поле \"{0}\" имеет значение {1}, а должно ровняться {2} в GOP={3}", FieldName, FieldValue, str, GOPNumber);
            }
        }
    }
    /// <summary>
    /// Reports a field value outside a range; the bounds are kept as objects and only formatted
    /// into the text, never compared here.
    /// </summary>
    public class FieldValueNotCoincideWithSpecificationRangeLogItem : ErrorWarningLogItem {
        public string FieldName { get; set; }

        public int GOPNumber { get; set; }
        public object FieldValue { get; set; }
        public object MinCorrectValue { get; set; }
        public object MaxCorrectValue { get; set; }
        public FieldValueNotCoincideWithSpecificationRangeLogItem(bool ErrorOrWarning, string fieldName, object fieldValue, int GOPNumber, object minCorrectValue, object maxCorrectValue) : base(ErrorOrWarning) {
            FieldName = fieldName;
            FieldValue = fieldValue;
            MinCorrectValue = minCorrectValue;
            MaxCorrectValue = maxCorrectValue;
            this.GOPNumber = GOPNumber;
        }

        public override string GetText() {
            if(GOPNumber == -1)
                return String.Format("Поле \"{0}\" имеет значение {1}, а должно изменяться от {2} до {3}", FieldName, FieldValue, MinCorrectValue, MaxCorrectValue);
            else
                return String.Format("Поле \"{0}\" имеет значение {1}, а должно изменяться от {2} до {3} в GOP={4}", FieldName, FieldValue, MinCorrectValue, MaxCorrectValue, GOPNumber);
        }
    }
    /// <summary>
    /// Reports a field whose value differs from the value it had before (PrevValue), tagged with a
    /// GOP number.
    /// </summary>
    public class HomogeneityErrorLogItem : ErrorWarningLogItem {
        public string FieldName { get; set; }
        public int GOPNumber { get; set; }
        public object FieldValue { get; set; }
        public object PrevValue { get; set; }
        public HomogeneityErrorLogItem(bool ErrorOrWarning, string fieldName, object fieldValue, int GOPNumber, object PrevValue) : base(ErrorOrWarning) {
            FieldName = fieldName;
            FieldValue = fieldValue;
            this.GOPNumber = GOPNumber;
            this.PrevValue = PrevValue;
        }

        public override string GetText() {
            if(GOPNumber == -1)
                return String.Format("Поле \"{0}\" имеет значение {1}, а должно ровняться {2}", FieldName, FieldValue, PrevValue);
            else
                return String.Format("Поле \"{0}\" имеет значение {1}, а должно ровняться {2} в GOP={3}", FieldName, FieldValue,PrevValue,GOPNumber);
        }
    }
    /// <summary>
    /// Like HomogeneityErrorLogItem but tagged with a frame number instead of a GOP number, with -1
    /// again meaning no location.
    /// </summary>
    public class AudioHomogeneityErrorLogItem : ErrorWarningLogItem {
        public string FieldName { get; set; }
        public int FrameNumber { get; set; }
        public object FieldValue { get; set; }
        public object PrevValue { get; set; }
        public AudioHomogeneityErrorLogItem(bool ErrorOrWarning, string fieldName, object fieldValue, int FrameNumber, object PrevValue) : base(ErrorOrWarning) {
            FieldName = fieldName;
            FieldValue = fieldValue;
            this.FrameNumber = FrameNumber;
            this.PrevValue = PrevValue;
        }

        public override string GetText() {
            if(FrameNumber == -1)
                return String.Format("Поле \"{0}\" имеет значение {1}, а должно ровняться {2}", FieldName, FieldValue, PrevValue);
            else
                return String.Format("Поле \"{0}\" имеет значение {1}, а должно ровняться {2} в Frame={3}", FieldName, FieldValue, PrevValue, FrameNumber);
        }
    }
    /// <summary>
    /// A plain name/value pair used by several log items to list the parameters that were in force
    /// when the problem was found.
    /// </summary>
    public class NameValue {
        public string Name;
        public object Value;

        public NameValue(string Name, object Value) {
            this.Name = Name;
            this.Value = Value;
        }
    }
    /// <summary>
    /// Reports a field that could not be derived from a set of parameters; the message depends on
    /// whether the entry is an error or a warning.
    /// </summary>
    public class IndefiniteValueForFieldLogItem:ErrorWarningLogItem {
        public string FieldName { get; set; }
        public int GOPNumber { get; set; }
        public object DefaultValue { get; set; }
        public NameValue[] NameValues { get; set; }
        /// <summary>
        /// defaultValue only appears in the warning message, as the value that will be used
        /// instead.
        /// </summary>
        public IndefiniteValueForFieldLogItem(bool ErrorOrWarning, string fieldName, object defaultValue, int GOPNumber,params NameValue[] name_values) : base(ErrorOrWarning) {
            FieldName = fieldName;
            DefaultValue = defaultValue;
            this.GOPNumber = GOPNumber;
            NameValues = name_values;
        }

        public override string GetText() {
            List<string> names = new List<string>();
            // Each pair is written as Name=Value; string concatenation turns a null Value into an
            // empty string, so a pair ("a", null) gives "a=".
            foreach (var NameValue in NameValues) {
                names.Add(NameValue.Name+"="+NameValue.Value);
            }
            string str = String.Join(",", names.ToArray()) + "-ов";
            // The error branch reports a decoding failure and leaves out DefaultValue, while the
            // warning branch reports that encoding fails and names DefaultValue as the substitute.
            if(IsError) {
                if(GOPNumber == -1) {
                    return String.Format("Ошибка декодирования поля \"{0}\"  при заданных параметрах {1}", FieldName,str);
                } else {
                    return String.Format("Ошибка декодирования поля \"{0}\"  при заданных параметрах {1} в GOP={2}", FieldName, str,GOPNumber);
                }
            } else {
                if(GOPNumber == -1) {
                    return String.Format("Не удается кодировать поле \"{0}\" при заданных параметрах {1}, будет использовано значение {2}", FieldName, str,DefaultValue);
                } else {
                    return String.Format("Не удается кодировать поле \"{0}\" при заданных параметрах {1}, будет использовано значение {2} в GOP={3}", FieldName, str, DefaultValue, GOPNumber);
                }
            }
        }
    }
    /// <summary>
    /// Reports a field value above a maximum, with an optional list of the parameters that set that
    /// maximum.
    /// </summary>
    public class BigValueLogItem : ErrorWarningLogItem {
        public string FieldName { get; set; }
        public int GOPNumber { get; set; }
        public object FieldValue { get; set; }
        public object MaxValue { get; set; }
        public NameValue[] NameValues { get; set; }
        public BigValueLogItem(bool ErrorOrWarning, string fieldName, object fieldValue, int GOPNumber, object MaxValue, params NameValue[] name_values) : base(ErrorOrWarning) {
            FieldName = fieldName;
            FieldValue = fieldValue;
            this.GOPNumber = GOPNumber;
            this.MaxValue = MaxValue;
            NameValues = name_values;
        }
        /// <summary>
        /// Passing a bare null to the params parameter binds it as the array itself, so NameValues
        /// is null rather than an array holding one null. GetText then takes the shorter message
        /// form. A five-argument call resolves to this overload, not the params one.
        /// </summary>
        public BigValueLogItem(bool ErrorOrWarning, string fieldName, object fieldValue, int GOPNumber, object MaxValue) : this(ErrorOrWarning, fieldName, fieldValue, GOPNumber, MaxValue, null) { }
        public override string GetText() {
            // A null NameValues means no parameter list was given. An empty array, from calling
            // the first constructor with nothing after MaxValue, takes the else branch and prints
            // only the fixed ending inside the angle brackets.
            if(NameValues == null) {
                if(GOPNumber == -1)
                    return String.Format("Поле \"{0}\" имеет слишком большое значение {1}, должно быть меньше {2}", FieldName, FieldValue, MaxValue);
                else
                    return String.Format("Поле \"{0}\" имеет слишком большое значение {1}, должно быть меньше {2} в GOP={3}", FieldName, FieldValue, MaxValue, GOPNumber);
            } else {
                List<string> names = new List<string>();
                foreach (var NameValue in NameValues) {
                    names.Add(NameValue.Name + "=" + NameValue.Value);
                }
                string str = String.Join(",", names.ToArray()) + "-ов";
                if(GOPNumber == -1)
                    return String.Format("Поле \"{0}\" имеет слишком большое значение {1}, должно быть меньше {2}, <{3}>", FieldName, FieldValue, MaxValue, str);
                else
                    return String.Format("Поле \"{0}\" имеет слишком большое значение {1}, должно быть меньше {2} в GOP={3}, <{4}>", FieldName, FieldValue, MaxValue, GOPNumber, str);
            }
        }
    }
    /// <summary>
    /// Reports a combination of parameter values that is invalid as a whole, with no single field
    /// or GOP attached.
    /// </summary>
    public class CombinationIncorrectLogItem : ErrorWarningLogItem {
        public NameValue[] NameValues { get; set; }
        public CombinationIncorrectLogItem(bool ErrorOrWarning, params NameValue[] name_values) : base(ErrorOrWarning) {
            NameValues = name_values;
        }

        /// <summary>
        /// Lists every pair as Name=Value joined by commas; an empty params call yields just the
        /// fixed ending in the message.
        /// </summary>
        public override string GetText() {
            List<string> names = new List<string>();
            foreach (var NameValue in NameValues) {
                names.Add(NameValue.Name + "=" + NameValue.Value);
            }
            string str = String.Join(",", names.ToArray()) + "-ов";
            return String.Format("Параметры {0} - некорректны",str);
        }
    }
    /// <summary>
    /// Reports a GOP whose frames carry more than one PicType value; the index is stored as a long
    /// and read only by GetText.
    /// </summary>
    public class PicTypeNotSameLogItem:ErrorWarningLogItem {
        private long GOPIndex;
        public PicTypeNotSameLogItem(bool ErrorOrWarning,long GOPIndex):base(ErrorOrWarning) {
            this.GOPIndex = GOPIndex;
        }
        public override string GetText() {
            return "In GOP with index " + GOPIndex.ToString() + " there are dirrrerent values of PicType";
        }
    }
    /// <summary>
    /// Reports that a GOP lacks an AUD unit, identified by GOP index.
    /// </summary>
    public class AUDUnitMissingLogItem:ErrorWarningLogItem {
        private long GOPIndex;
        public AUDUnitMissingLogItem(bool ErrorOrWarning,long GOPIndex):base(ErrorOrWarning) {
            this.GOPIndex = GOPIndex;
        }
        public override string GetText() {
            return "AUD unit missing in GOP with index " + GOPIndex.ToString();
        }
    }
    /// <summary>
    /// Reports that an open GOP was detected at the given GOP index.
    /// </summary>
    public class OpenGOPLogItem : ErrorWarningLogItem {
        private long GOPIndex;
        public OpenGOPLogItem(bool ErrorOrWarning, long GOPIndex) : base(ErrorOrWarning) {
            this.GOPIndex = GOPIndex;
        }
        public override string GetText() {
            return "Detected open GOP in GOP with index " + GOPIndex.ToString();
        }
    }
    /// <summary>
    /// Reports that aspect ratio information is missing in the given GOP.
    /// </summary>
    public class AspectRatioMissingLogItem : ErrorWarningLogItem {
        private long GOPIndex;
        public AspectRatioMissingLogItem(bool ErrorOrWarning, long GOPIndex) : base(ErrorOrWarning) {
            this.GOPIndex = GOPIndex;
        }
        public override string GetText() {
            return "Aspect ratio missing in GOP with index " + GOPIndex.ToString();
        }
    }
    /// <summary>
    /// Reports that frame rate information is missing in the given GOP.
    /// </summary>
    public class FrameRateMissingLogItem : ErrorWarningLogItem {
        private long GOPIndex;
        public FrameRateMissingLogItem(bool ErrorOrWarning, long GOPIndex) : base(ErrorOrWarning) {
            this.GOPIndex = GOPIndex;
        }
        public override string GetText() {
            return "Frame rate missing in GOP with index " + GOPIndex.ToString();
        }
    }
    /// <summary>
    /// Reports that the PTS of the first frame in the given GOP is wrong; unlike the field items,
    /// these index-based items always print the index, with no -1 special case.
    /// </summary>
    public class IFramePTSWrongLogItem : ErrorWarningLogItem {
        private long GOPIndex;
        public IFramePTSWrongLogItem(bool ErrorOrWarning, long GOPIndex) : base(ErrorOrWarning) {
            this.GOPIndex = GOPIndex;
        }
        public override string GetText() {
            return "PTS value of first frame in GOP is wrong - index = " + GOPIndex.ToString();
        }
    }
}
