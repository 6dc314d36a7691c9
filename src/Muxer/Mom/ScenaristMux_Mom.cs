/*
 * Provides property-grid support. A custom type descriptor base hides properties whose filter
 * attribute does not match the current value of another property. A converter orders properties by
 * an order attribute and then by name. Enum and array converters change how values are displayed.
 * A set of error/warning converters and a paint editor all classify a value through
 * ErrorWarningUtils, which walks bools and nested objects recursively. The same base class also
 * holds caption helpers that find the next free numeric id.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using Muxer.Mom;

namespace Muxer.ObjectEditorAttributes
{
    /// <summary>
    /// Marks a property as visible only when the string form of the sibling property named by the
    /// first argument occurs somewhere inside the second argument. GetFilteredProperties tests this
    /// with a plain substring search, not a regular-expression match.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true)]
    class DynamicPropertyFilterAttribute : Attribute
    {
        private string filterPropertyName;
        private string regexp;

        public string FilterPropertyName()
        {
            return filterPropertyName;
        }

        public string Regexp()
        {
            return regexp;
        }

        public DynamicPropertyFilterAttribute(string filterPropertyName, string regexp)
        {
            this.filterPropertyName = filterPropertyName;
            this.regexp = regexp;
        }
    }

    public partial class FilterablePropertyBase : ICustomTypeDescriptor
    {
        /// <summary>
        /// Raises id to one past the number that follows template in the trimmed caption. For
        /// template "Item " and caption " Item 7 " with id 5, the remainder "7" parses, so id
        /// becomes 8. If the remainder is not an integer, id stays unchanged. Calling this over
        /// every caption leaves id one past the largest number found.
        /// </summary>
        protected void TestNextId(string caption, string template, ref int id)
        {
            if (!caption.Trim().StartsWith(template)) return;

            caption = caption.Trim().Substring(template.Length);
            int nActTest;
            if (int.TryParse(caption, out nActTest))
            {
                if (nActTest >= id)
                {
                    id = nActTest + 1;
                }
            }
        }

        /// <summary>
        /// Same as TestNextId, but only for captions that also end with DEF_PASTEID_TAG. For "Item
        /// 3*" the remainder "3*" loses its last character and parses as 3, so id becomes at least
        /// 4.
        /// </summary>
        protected void TestNextPasteId(string caption, string template, ref int id)
        {
            if (!caption.Trim().StartsWith(template) || !caption.Trim().EndsWith(DEF_PASTEID_TAG)) return;

            caption = caption.Trim().Substring(template.Length);
            // Drops exactly one trailing character, which matches the one-character length of
            // DEF_PASTEID_TAG.
            caption = caption.Substring(0, caption.Length - 1);
            int nActTest;
            if (int.TryParse(caption, out nActTest))
            {
                if (nActTest >= id)
                {
                    id = nActTest + 1;
                }
            }
        }

        /// <summary>
        /// The base returns -1 without doing anything. Derived classes override this and Insert.
        /// </summary>
        public virtual int Add(int index)
        {
            //abstract control
            return -1;
        }

        public virtual int Insert(System.Windows.Forms.TreeNode node, int index)
        {
            //abstract control
            return -1;
        }

        /// <summary>
        /// The base sets every out value to empty or zero and returns false. Derived classes
        /// override it to supply their own parameters.
        /// </summary>
        protected virtual bool ParametersForNextId(out byte Level, out string PropertyName, out long MaxValue, out string[] SetTooPropertyNames)
        {
            //abstract control
            Level = 0;
            PropertyName = "";
            MaxValue = 0;
            SetTooPropertyNames = null;
            return false;
        }

        /// <summary>
        /// Builds the property list the grid sees. A property is kept if it has no
        /// DynamicPropertyFilterAttribute, or if any one of its filter attributes matches.
        /// </summary>
        protected PropertyDescriptorCollection GetFilteredProperties(Attribute[] attributes)
        {
            // Passing true for noCustomTypeDesc makes TypeDescriptor read plain reflection
            // metadata instead of calling back into this class's own GetProperties, which would
            // recurse.
            PropertyDescriptorCollection pdcColl = TypeDescriptor.GetProperties(this, attributes, true);
            PropertyDescriptorCollection pdcs = new PropertyDescriptorCollection(new PropertyDescriptor[] { });
            foreach (PropertyDescriptor pd in pdcColl)
            {
                bool found = false;
                bool filters = false;
                foreach (Attribute a in pd.Attributes)
                {
                    if (a is DynamicPropertyFilterAttribute)
                    {
                        filters = true;
                        DynamicPropertyFilterAttribute dpf = (DynamicPropertyFilterAttribute)a;
                        // The controlling property is looked up in the unfiltered collection, so
                        // it can steer visibility even when it is hidden itself.
                        PropertyDescriptor pdf = pdcColl[dpf.FilterPropertyName()];
                        // The controlling value is turned into a string and searched for in the
                        // pattern text. For example, pattern "ModeA,ModeB" with value ModeB keeps
                        // the property.
                        if (dpf.Regexp().IndexOf(pdf.GetValue(this).ToString()) > -1)	//control via Regexp()
                        {
                            found = true;
                        }
                    }
                }
                if ((!filters) || found)
                {
                    pdcs.Add(pd);	//control via the DynamicPropertyFilterAttribute
                }
            }

            return pdcs;
        }
        /// <summary>
        /// This method and the other ICustomTypeDescriptor members below pass true to
        /// TypeDescriptor, so they return the default metadata for this instance. Only the property
        /// lists go through the filter.
        /// </summary>
        public TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }

        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }

        EventDescriptorCollection ICustomTypeDescriptor.GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        public string GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }

        /// <summary>
        /// Returns this so every property descriptor reads and writes values on this same instance.
        /// </summary>
        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }

        public AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }

        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            return GetFilteredProperties(attributes);
        }

        /// <summary>
        /// The parameterless form goes through the same filter, with an empty attribute array.
        /// </summary>
        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties()
        {
            return GetFilteredProperties(new Attribute[0]);
        }

        public object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        public PropertyDescriptor GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(this, true);
        }

        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }

        public string GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }

        /// <summary>
        /// Returns an empty string instead of the type name.
        /// </summary>
        public override string ToString()
        {
            return "";
        }
    }

    /// <summary>
    /// Expandable converter that returns the object's properties sorted by
    /// PropertyOrderAttribute.Order, ascending, and then by name.
    /// </summary>
    public class PropertySorter : ExpandableObjectConverter
    {
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, Object value, Attribute[] attributes)
        {
            // Gets the properties through TypeDescriptor, so a FilterablePropertyBase value
            // arrives here already filtered.
            PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(value, attributes);
            ArrayList arOrder = new ArrayList();
            foreach (PropertyDescriptor pd in pdc)
            {
                Attribute attr = pd.Attributes[typeof(PropertyOrderAttribute)];
                if (attr != null)
                {
                    PropertyOrderAttribute poa = (PropertyOrderAttribute)attr;
                    // A property without the attribute is given order 0. So with A at order 2, B
                    // without the attribute and C at order 1, the result is B, C, A.
                    arOrder.Add(new PropertyOrderPair(pd.Name, poa.Order));
                }
                else arOrder.Add(new PropertyOrderPair(pd.Name, 0));
            }
            arOrder.Sort();
            ArrayList ar = new ArrayList();
            foreach (PropertyOrderPair pop in arOrder)
            {
                ar.Add(pop.Name);

            }

            // Every property name is in the array, so the sort fixes the position of each
            // property.
            return pdc.Sort((string[])ar.ToArray(typeof(string)));

        }



    }
    /// プロパティの並べる順番を表すクラス
    [AttributeUsage(AttributeTargets.Property)]
    public class PropertyOrderAttribute : Attribute
    {
        /// <summary>
        /// The position key read by PropertySorter. Lower values come first, and 0 is the default
        /// for properties without this attribute.
        /// </summary>
        private int order;
        /// コンストラクタ
        public PropertyOrderAttribute(int order)
        {
            this.order = order;
        }
        public int Order
        {
            get { return order; }
        }
    }

    /// <summary>
    /// Pairs a property name with its order so an ArrayList can sort them through CompareTo.
    /// </summary>
    public class PropertyOrderPair : IComparable
    {
        private int order;
        private string name;
        public string Name
        {
            get { return name; }
        }
        public PropertyOrderPair(string name, int order)
        {
            this.order = order;
            this.name = name;
        }

        /// <summary>
        /// Sorts by ascending order and then by string.Compare on the names, which is
        /// culture-sensitive. The argument must be a PropertyOrderPair, or the cast throws.
        /// </summary>
        public int CompareTo(object obj)
        {
            int objOrder = ((PropertyOrderPair)obj).order;
            // same order: compare by name
            if (objOrder == order)
            {
                string objName = ((PropertyOrderPair)obj).name;
                return string.Compare(name, (objName));
            }
            else
            {

                // different order
                if (objOrder > order) return -1; else return 1;
            }
        }
    }

    // ==========================================================
    // 　　各種Enumのコンバータ
    // ==========================================================
    class EnumTypeConverter : EnumConverter
    {
        /// <summary>
        /// Displays and parses enum values through the DescriptionAttribute on each enum field.
        /// </summary>
        private Type type;

        public EnumTypeConverter(Type type) : base(type)
        {
            this.type = type;
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string);
        }

        public override Object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture,
            Object value, Type destinationType)
        {
            // Looks up the field with the value's name and returns its Description. Without the
            // attribute it returns the plain name.
            DescriptionAttribute attribute = (DescriptionAttribute)Attribute.GetCustomAttribute(type.GetField(Enum.GetName(type, value)),
                typeof(DescriptionAttribute));
            if (attribute != null)
            {
                return attribute.Description;
            }
            else
            {
                return value.ToString();
            }
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return (sourceType == typeof(string));
        }

        /// <summary>
        /// Scans the fields for a Description equal to the text and returns the first match.
        /// Otherwise the text is parsed as an enum name, and Enum.Parse throws on unknown text. For
        /// a field Fast described as "High speed", both "High speed" and "Fast" give Fast.
        /// </summary>
        public override Object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture,
            Object value)
        {
            System.Reflection.FieldInfo[] fis = type.GetFields();
            foreach (System.Reflection.FieldInfo fi in fis)
            {
                DescriptionAttribute attribute = (DescriptionAttribute)Attribute.GetCustomAttribute(fi, typeof(DescriptionAttribute));
                if ((attribute != null) && ((string)value) == attribute.Description)
                {
                    return Enum.Parse(type, fi.Name);
                }
            }
            return Enum.Parse(type, (string)value);
        }
    }

    // ==========================================================
    // 　　配列型のコンバータ（Length=をつけて表示する）
    // ==========================================================
    class ArrayTypeConverter : ArrayConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string);
        }

        public override Object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture,
            Object value, Type destinationType)
        {
            // A three-element array is shown as "(Length=3)".
            return "(Length=" + ((value as System.Array).Length).ToString() + ")";
        }
    }

    // ==========================================================
    // 　　Error/Warning判定ユーティリティ
    // ==========================================================
    static class ErrorWarningUtils
    {
        /// <summary>
        /// Classifies a value. Null and true count as error, and false counts as warning. Any other
        /// object is judged by its writable properties, recursively. For {A=true, B=false} the
        /// result is mixed. An object with no writable properties counts as warning.
        /// </summary>
        public static ErrorOrWarning IsErrorOrWarning(Object value)
        {
            if (value == null) return ErrorOrWarning.error;
            if (value.GetType() == typeof(bool)) return ((bool)value) ? ErrorOrWarning.error : ErrorOrWarning.warning;
            PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(value);
            bool isError = false;
            bool isAllError = true;
            ErrorOrWarning result;
            // Read-only properties are skipped both here and in CreateDefaultInstance, so both
            // walk the same set of properties.
            foreach (PropertyDescriptor pd in pdc)
            {
                if (pd.IsReadOnly) continue;
                result = IsErrorOrWarning(pd.GetValue(value));

                switch (result)
                {
                    // An error result sets isError and leaves isAllError alone, while any warning
                    // clears isAllError. Together the two flags tell all-error, all-warning and
                    // mixed apart.
                    case ErrorOrWarning.error:
                        isError |= true;
                        isAllError &= true;
                        break;
                    case ErrorOrWarning.mixed:
                        // A mixed child decides the whole result at once, so the remaining
                        // properties are not visited.
                        return ErrorOrWarning.mixed;
                    case ErrorOrWarning.warning:
                        isError |= false;
                        isAllError &= false;
                        break;
                }
            }
            if (!isError)
            {
                return ErrorOrWarning.warning;
            }
            else
            {
                if (isAllError)
                {
                    return ErrorOrWarning.error;
                }
                else
                {
                    return ErrorOrWarning.mixed;
                }
            }
        }

        /// <summary>
        /// Creates an instance through its parameterless constructor, sets every writable bool to
        /// isError and replaces each other writable property with a recursively built instance.
        /// IsErrorOrWarning then reports the result as error when isError is true and as warning
        /// otherwise.
        /// </summary>
        public static Object CreateDefaultInstance(Type type, bool isError)
        {
            PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(type);
            Object dataErr = Activator.CreateInstance(type);
            foreach (PropertyDescriptor pd in pdc)
            {
                if (pd.IsReadOnly) continue;
                // The nested type comes from the value the constructor left in the property, not
                // from the declared type, so each such property must be non-null after
                // construction.
                if (pd.GetValue(dataErr).GetType() == typeof(bool))
                {
                    pd.SetValue(dataErr, isError);
                }
                else
                {
                    pd.SetValue(dataErr, CreateDefaultInstance(pd.GetValue(dataErr).GetType(), isError));
                }
            }
            return dataErr;
        }


    }

    public partial class BooleanErrorsWarningsListTypeConverter : PropertySorter
    {
        // ComboBox
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }
        /// <summary>
        /// Offers exactly two dropdown entries, an all-error instance followed by an all-warning
        /// instance. Because the values are marked exclusive, the user can only pick one of the
        /// two.
        /// </summary>
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(new ArrayList() {
				ErrorWarningUtils.CreateDefaultInstance(context.PropertyDescriptor.PropertyType, true),
				ErrorWarningUtils.CreateDefaultInstance(context.PropertyDescriptor.PropertyType, false)
			});
        }

        // String-->BooleanErrorsWarningsプロパティ
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string)) return true;
            return base.CanConvertFrom(context, sourceType);
        }
        public override Object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, Object value)
        {
            String strValu = value as string;
            if (strValu != null)
            {
                // Only text equal to DEF_ERROR_TXT_NAME builds an all-error instance. Any other
                // string, including the mixed label, builds an all-warning instance.
                return ErrorWarningUtils.CreateDefaultInstance(context.PropertyDescriptor.PropertyType, strValu == DEF_ERROR_TXT_NAME);
            }
            return base.ConvertFrom(context, culture, value);
        }

        // BooleanErrorsWarningsプロパティ-->String
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string)) return true;
            return base.CanConvertTo(context, destinationType);
        }
        public override Object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture,
            Object value, Type destinationType)
        {
            // Labels are produced only when a context is present. Otherwise the sorter base
            // handles the conversion.
            if (destinationType == typeof(string) && value != null && context != null)
            {
                // The label follows the same classification that EWEditor uses to choose its
                // colour.
                switch (ErrorWarningUtils.IsErrorOrWarning(value))
                {
                    case ErrorOrWarning.warning:
                        return DEF_WARNING_TXT_NAME;
                    case ErrorOrWarning.error:
                        return DEF_ERROR_TXT_NAME;
                    default:
                        return DEF_MIXED_TXT_NAME;
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }


    }


    partial class BooleanErrorWarningTypeConverter : BooleanConverter
    {
        /// <summary>
        /// Shows a single bool with the shared labels, so true becomes "Error" and false becomes
        /// "Warning".
        /// </summary>
        public override Object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture,
            Object value, Type destinationType)
        {
            return (((bool)value) ? DEF_ERROR_TXT_NAME : DEF_WARNING_TXT_NAME);
        }

        public override Object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, Object value)
        {
            // Only the exact error label parses to true, and every other string parses to false.
            return ((string)value == DEF_ERROR_TXT_NAME);
        }
    }


    // ==========================================================
    // 　　BooleanErrorsWarningsプロパティ-->ColorEditor
    // ==========================================================
    public class EWEditor : System.Drawing.Design.UITypeEditor
    {
        /// <summary>
        /// Draws a colour swatch next to error/warning values in the property grid.
        /// </summary>
        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override void PaintValue(System.Drawing.Design.PaintValueEventArgs pve)
        {
            // Orange stands for warning, crimson for error, and coral for mixed.
            switch (ErrorWarningUtils.IsErrorOrWarning(pve.Value))
            {
                case ErrorOrWarning.warning:
                    pve.Graphics.FillRectangle(System.Drawing.Brushes.Orange, pve.Bounds);
                    break;
                case ErrorOrWarning.error:
                    pve.Graphics.FillRectangle(System.Drawing.Brushes.Crimson, pve.Bounds);
                    break;
                default:
                    pve.Graphics.FillRectangle(System.Drawing.Brushes.Coral, pve.Bounds);
                    break;
            }
			// Non-bool values get a white strip at the right with a small black triangle, matching
			// the dropdown from BooleanErrorsWarningsListTypeConverter.
			if (pve.Value.GetType() != typeof(bool))
			{
				// ComboBox
				System.Drawing.Rectangle b = pve.Bounds;
				// Moves the left edge to seven pixels short of the swatch width. The white fill
				// and the triangle points at offsets 2 to 5 from that edge then sit at the right
				// end.
				b.X = b.Width - 7;
				pve.Graphics.FillRectangle(System.Drawing.Brushes.White, b);
				pve.Graphics.FillPolygon(System.Drawing.Brushes.Black, new System.Drawing.Point[] {
					new System.Drawing.Point (b.Left+2, b.Top+5), new System.Drawing.Point (b.Left+5, b.Top+5),
					new System.Drawing.Point (b.Left+3, b.Top+7), new System.Drawing.Point (b.Left+2, b.Top+5)});
			}
        }
    }
    // The labels and the paste tag that the partial classes above name; their other parts are not in
    // the first commit.
    public partial class FilterablePropertyBase
    {
        /// <summary>
        /// TestNextPasteId strips exactly one character for this tag, so it has to stay a single
        /// character.
        /// </summary>
        protected const string DEF_PASTEID_TAG = "*";

        /// <summary>
        /// Gives the runtime type name, so each derived class reports its own name.
        /// </summary>
        protected string Name
        {
            get { return GetType().Name; }
        }
    }

    public partial class BooleanErrorsWarningsListTypeConverter
    {
        /// <summary>
        /// These strings are both displayed and parsed back by ConvertFrom, so changing one changes
        /// which input text is accepted.
        /// </summary>
        internal const string DEF_ERROR_TXT_NAME = "Error";
        internal const string DEF_WARNING_TXT_NAME = "Warning";
        internal const string DEF_MIXED_TXT_NAME = "Mixed";
    }

    partial class BooleanErrorWarningTypeConverter
    {
        /// <summary>
        /// Aliases the list converter's labels so the single-bool and the object converters show
        /// identical text.
        /// </summary>
        const string DEF_ERROR_TXT_NAME = BooleanErrorsWarningsListTypeConverter.DEF_ERROR_TXT_NAME;
        const string DEF_WARNING_TXT_NAME = BooleanErrorsWarningsListTypeConverter.DEF_WARNING_TXT_NAME;
    }

    // Property-grid editors of a stream file name and of its map (MES) file name.
    class MSFileEditor : System.Windows.Forms.Design.FileNameEditor
    {
    }

    class MesFileEditor : System.Windows.Forms.Design.FileNameEditor
    {
        /// <summary>
        /// Sets the filter after base initialization so that only .mes files are offered.
        /// </summary>
        protected override void InitializeDialog(System.Windows.Forms.OpenFileDialog openFileDialog)
        {
            base.InitializeDialog(openFileDialog);
            openFileDialog.Filter = "MES (*.mes)|*.mes";
        }
    }
}
