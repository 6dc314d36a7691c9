/*
 * Array converter whose ConvertTo returns an empty string for every value and destination type.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace BDEditor.Properties
{
	internal class ArrayTypeConverter : ArrayConverter
	{
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType)
		{
			return "";
		}
	}
}
