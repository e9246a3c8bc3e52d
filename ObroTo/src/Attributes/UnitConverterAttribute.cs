/*
 * Value converters applied as attributes on properties: a property carries one subclass of
 * UnitConverterAttribute, and the static Convert and ReverseConvert find that subclass through
 * AttributeUtil and call its instance methods. When no converter is attached, the value comes back
 * unchanged. The two subclasses here rescale frequencies to megahertz and back.
 */
#region

using System;
using System.ComponentModel;

#endregion

namespace ObroTo.Attributes
{
    public abstract class UnitConverterAttribute : Attribute
    {
        public static UnitConverterAttribute GetUnitConverterOfProperty(PropertyDescriptor prop)
        {
            AttributeCollection attributes = AttributeUtil.GetAttributes(prop);

            foreach (Attribute attribute in attributes)
            {
                var attType = attribute.GetType();

                // IsSubclassOf matches any derived converter but not the abstract base itself; the
                // first one in the collection wins.
                if (attType.IsSubclassOf(typeof(UnitConverterAttribute)))
                {
                    return (UnitConverterAttribute) attribute;
                }
            }

            return null;
        }

        public static object Convert(PropertyDescriptor prop, object Value)
        {
            UnitConverterAttribute converter = GetUnitConverterOfProperty(prop);

            if (converter != null)
                return converter.Convert(Value);

            // No converter on the property means the value passes through untouched.
            return Value;
        }

        public static object ReverseConvert(PropertyDescriptor prop, object Value)
        {
            UnitConverterAttribute converter = GetUnitConverterOfProperty(prop);

            if (converter != null)
                return converter.ReverseConvert(Value);

            return Value;
        }

        public abstract object Convert(object Value);

        public abstract object ReverseConvert(object Value);

        /// <summary>
        /// Type of the value that Convert produces; both subclasses here produce double.
        /// </summary>
        public abstract System.Type ConvertType { get; }
    }

    public class HzToMHz : UnitConverterAttribute
    {
        public override object Convert(object Value)
        {
            // Goes through the value's string form, so 2500000 gives 2.5; text that double.Parse
            // cannot read throws FormatException.
            return (double.Parse(Value.ToString())/1e6);
        }

        public override object ReverseConvert(object Value)
        {
            return (double.Parse(Value.ToString())*1e6);
        }

        public override System.Type ConvertType
        {
            get { return typeof (double); }
        }
    }

    public class KHzToMHz : UnitConverterAttribute
    {
        public override object Convert(object Value)
        {
            return (System.Convert.ToDouble(Value)/1000.0);
        }

        public override object ReverseConvert(object Value)
        {
            return (System.Convert.ToDouble(Value)*1000.0);
        }

        public override System.Type ConvertType
        {
            get { return typeof (double); }
        }
    }
}
