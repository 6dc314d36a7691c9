/*
 * Supplies property-grid helpers. PropertySorter reorders an object's properties by their
 * PropertyOrderAttribute value. Unmarked properties count as 0, and ties are broken by name.
 * PropertyOrderPair carries each name and order and provides the comparison the sort uses.
 * DynamicPropertyFilterAttribute only stores a property name and value. EnumTypeConverter shows
 * enum members by their DescriptionAttribute text and turns such text back into the member.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace BDEditor.Properties
{
	public class PropertySorter : ExpandableObjectConverter
	{
		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		/// <summary>
		/// Builds one name/order pair per property, sorts the pairs, and then reorders the
		/// collection by the resulting list of names.
		/// </summary>
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(value, attributes);
			ArrayList arrayList = new ArrayList();
			foreach (PropertyDescriptor item in properties)
			{
				// Properties without the attribute count as order 0, so they sort among explicit
				// zeros and before any positive order.
				if (item.Attributes[typeof(PropertyOrderAttribute)] is PropertyOrderAttribute propertyOrderAttribute)
				{
					arrayList.Add(new PropertyOrderPair(item.Name, propertyOrderAttribute.Order));
				}
				else
				{
					arrayList.Add(new PropertyOrderPair(item.Name, 0));
				}
			}
			arrayList.Sort();
			ArrayList arrayList2 = new ArrayList();
			foreach (PropertyOrderPair item2 in arrayList)
			{
				arrayList2.Add(item2.Name);
			}
			// Every property name is in the array, so the returned collection follows the computed
			// order exactly.
			return properties.Sort((string[])arrayList2.ToArray(typeof(string)));
		}
	}
	[AttributeUsage(AttributeTargets.Property)]
	public class PropertyOrderAttribute : Attribute
	{
		private int propOrder;

		public int Order => propOrder;

		public PropertyOrderAttribute(int order)
		{
			propOrder = order;
		}
	}
	public class PropertyOrderPair : IComparable
	{
		private int propOrder;

		private string propName;

		public string Name => propName;

		public PropertyOrderPair(string name, int order)
		{
			propOrder = order;
			propName = name;
		}

		/// <summary>
		/// Lower Order sorts first, and equal orders fall back to a culture-sensitive name
		/// comparison. For example, (B,1) comes before (A,2), and (A,1) comes before (B,1). An
		/// argument that is not a pair fails the cast.
		/// </summary>
		public int CompareTo(object obj)
		{
			int order = ((PropertyOrderPair)obj).propOrder;
			if (order == propOrder)
			{
				string name = ((PropertyOrderPair)obj).propName;
				return string.Compare(propName, name);
			}
			if (order > propOrder)
			{
				return -1;
			}
			return 1;
		}
	}
	[AttributeUsage(AttributeTargets.Property, Inherited = true)]
	internal class DynamicPropertyFilterAttribute : Attribute
	{
		public string PropertyName { get; }

		public string PropertyValue { get; }

		public DynamicPropertyFilterAttribute(string propertyName, string propertyValue)
		{
			PropertyName = propertyName;
			PropertyValue = propertyValue;
		}
	}
	internal class EnumTypeConverter : EnumConverter
	{
		private Type EnumType;

		public EnumTypeConverter(Type type)
			: base(type)
		{
			EnumType = type;
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return destinationType == typeof(string);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// Uses the member's Description text when it has one, otherwise the member name.
			// Enum.GetName returns null for a value with no named member, and GetField then
			// throws.
			if (EnumType.GetField(Enum.GetName(EnumType, value)).GetCustomAttribute(typeof(DescriptionAttribute)) is DescriptionAttribute descriptionAttribute)
			{
				return descriptionAttribute.Description;
			}
			return value.ToString();
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			// A matching Description text wins; otherwise the string is parsed as a member name,
			// which throws for unknown text.
			FieldInfo[] fields = EnumType.GetFields();
			foreach (FieldInfo fieldInfo in fields)
			{
				if (fieldInfo.GetCustomAttribute(typeof(DescriptionAttribute)) is DescriptionAttribute descriptionAttribute && (string)value == descriptionAttribute.Description)
				{
					return Enum.Parse(EnumType, fieldInfo.Name);
				}
			}
			return Enum.Parse(EnumType, (string)value);
		}
	}
}
