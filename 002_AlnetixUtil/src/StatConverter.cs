/*
 * Lets a property grid show a Stat as an expandable node labelled "Stat boost", with its Coeff,
 * Base and Value as child rows.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace AlnetixUtil
{
    public class StatConverter : ExpandableObjectConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(Stat) || destinationType == typeof(string);
        }
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                // Same text for every Stat, whatever its values.
                return "Stat boost";
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
