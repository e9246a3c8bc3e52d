/*
 * Tags properties with their native units and keeps one static table, shared by all instances,
 * that maps source units to display units and a value converter. Static helpers take a
 * PropertyDescriptor, find its UnitsAttribute through AttributeUtil.GetAttributes, and look up the
 * conversion keyed by that attribute's stored units. A found conversion changes the reported unit
 * name and abbreviation. It also changes values: Converter.Convert on the way out, and
 * ReverseConvert plus a TypeConverter on the way in. Registrations take effect on the next lookup,
 * including for attributes created earlier.
 */
#region

using System;
using System.Collections;
using System.ComponentModel;
using ObroTo.Units;

#endregion

namespace ObroTo.Attributes
{
    /// <summary>
    /// Tags a property with its native units; a global conversion registered for those units
    /// changes both the displayed name and the value.
    /// </summary>
    public class UnitsAttribute : Attribute
    {
        /// <summary>
        /// Native units of the tagged property. They serve as the lookup key into the conversion
        /// table and as the fallback name and abbreviation when nothing is registered.
        /// </summary>
        private UnitDefinition mUnits;

        /// <summary>
        /// One registry entry. SourceUnits is the key, DestinationUnits supplies the displayed name
        /// and abbreviation, and Converter maps values between the two.
        /// </summary>
        private class SystemUnitConvertion
        {
            public UnitDefinition SourceUnits;
            public UnitDefinition DestinationUnits;
            public IValueConverter Converter;
        }

        /// <summary>
        /// Static and shared by every attribute instance; at most one entry per source unit, which
        /// AddGlobalUnitConversion keeps by removing first.
        /// </summary>
        private static ArrayList mConversionList = new ArrayList();

        public UnitsAttribute()
        {
            // Stores UnitDefinition.CopyOf(UnitDefinition.None) instead of None itself. Lookups
            // compare with ==, so whether this instance matches a conversion registered for None
            // depends on how UnitDefinition defines equality.
            mUnits = UnitDefinition.CopyOf(UnitDefinition
                                               .None);
        }

        public UnitsAttribute(DefaultUnits units)
        {
            mUnits = new UnitDefinition(units);
        }

        public UnitsAttribute(string unitsName)
        {
            mUnits = new UnitDefinition(unitsName);
        }

        public UnitsAttribute(string unitsName, string unitsAbbreviation)
        {
            mUnits = new UnitDefinition(unitsName, unitsAbbreviation);
        }

        public string Abbreviation
        {
            get
            {
                // Looked up on every read, so the result follows whatever conversion is registered
                // at that moment.
                SystemUnitConvertion result = GetGlobalUnitConversion(mUnits);

                return (result != null)
                           ? result.DestinationUnits.Abbreviation
                           : mUnits.Abbreviation;
            }
        }

        public string Units
        {
            get
            {
                SystemUnitConvertion result = GetGlobalUnitConversion(mUnits);

                // Same lookup as Abbreviation, returning the destination name instead.
                return (result != null) ? result.DestinationUnits.Name : mUnits.Name;
            }
        }

        public static void AddGlobalUnitConversion(UnitDefinition source,
                                                   UnitDefinition
                                                       destination,
                                                   IValueConverter
                                                       converter)
        {
            // Removing first replaces any earlier conversion for the same source, so lookups never
            // see two.
            RemoveGlobalUnitConversion(source);

            var convert = new SystemUnitConvertion
                              {
                                  SourceUnits = source,
                                  DestinationUnits = destination,
                                  Converter = converter,
                              };

            // Appended at the end; order in the list does not matter because each source has at
            // most one entry.
            mConversionList.Add(convert);
        }

        private static SystemUnitConvertion GetGlobalUnitConversion(UnitDefinition
                                                                        source)
        {
            SystemUnitConvertion result = null;

            foreach (SystemUnitConvertion convert in mConversionList)
            {
                // Compares with ==, so the match depends on how UnitDefinition defines equality.
                if (convert.SourceUnits == source)
                {
                    result = convert;
                    break;
                }
            }

            return result;
        }

        public static void RemoveGlobalUnitConversion(UnitDefinition source)
        {
            SystemUnitConvertion existingConversion = GetGlobalUnitConversion(source);

            if (existingConversion != null)
            {
                // IndexOf finds the very entry just returned, because SystemUnitConvertion does
                // not override Equals and ArrayList.IndexOf therefore compares references.
                mConversionList.RemoveAt(mConversionList.IndexOf(existingConversion));
            }
        }

        public static UnitsAttribute FromUnits(UnitDefinition unit)
        {
            // The parameterless constructor first sets the None copy, then the initializer
            // replaces it with the given instance, which is stored as passed.
            var result = new UnitsAttribute {mUnits = unit};

            return result;
        }

        public static string GetUnitsOfProperty(PropertyDescriptor prop)
        {
            // Stays empty when the property carries no UnitsAttribute.
            string result = string.Empty;

            AttributeCollection attributes = AttributeUtil.GetAttributes(prop);
            // No break here, so with several UnitsAttribute instances the last one wins, unlike
            // the abbreviation and attribute lookups, which take the first.
            foreach (Attribute attribute in attributes)
            {
                // Accepts the exact UnitsAttribute type through the first clause and derived
                // attribute types through IsSubclassOf.
                if (attribute.GetType() == typeof(UnitsAttribute) ||
                    attribute.GetType().IsInstanceOfType(typeof(UnitsAttribute)) ||
                    attribute.GetType().IsSubclassOf(typeof(UnitsAttribute)))
                {
                    result = ((UnitsAttribute) attribute).Units;
                }
            }

            return result;
        }

        /// <summary>
        /// Native to display units; returns sourceValue unchanged when the property has no
        /// UnitsAttribute or no conversion is registered.
        /// </summary>
        public static object GetOutputConvertedValue(PropertyDescriptor prop, object sourceValue)
        {
            object result = sourceValue;

            UnitsAttribute unitsAttribute = GetPropertyUnitsAttribute(prop);

            if (unitsAttribute != null)
            {
                // The key is the attribute's native units. Its displayed Units and Abbreviation
                // play no part in choosing the converter.
                SystemUnitConvertion convert = GetGlobalUnitConversion(unitsAttribute.mUnits);

                if (convert != null)
                {
                    // The converter decides the returned type. It can differ from sourceValue's
                    // type, since no conversion back is applied on this path.
                    result = convert.Converter.Convert(sourceValue);
                }
            }

            return result;
        }

        /// <summary>
        /// Display to native units, then converted back to the type of the input where possible, so
        /// a float stays a float.
        /// </summary>
        public static object GetInputConvertedValue(PropertyDescriptor prop,
                                                    object sourceValue)
        {
            object result = sourceValue;

            UnitsAttribute unitsAttribute = GetPropertyUnitsAttribute(prop);

            if (unitsAttribute != null)
            {
                SystemUnitConvertion convert = GetGlobalUnitConversion(unitsAttribute.mUnits);

                if (convert != null)
                {
                    // ReverseConvert must return a non-null value, and sourceValue must be
                    // non-null, because GetType is called on both just below.
                    result = convert.Converter.ReverseConvert(sourceValue);

                    TypeConverter typeConverter = TypeDescriptor.GetConverter(result.GetType());
                    // If the TypeConverter for the result's type cannot produce the input's type,
                    // the value from ReverseConvert is returned in its own type.
                    if (typeConverter != null && typeConverter.CanConvertTo(sourceValue.GetType()))
                    {
                        result = typeConverter.ConvertTo(result, sourceValue.GetType());
                    }
                }
            }

            return result;
        }

        public static UnitsAttribute GetPropertyUnitsAttribute(PropertyDescriptor prop)
        {
            UnitsAttribute result = null;

            // Attributes come from AttributeUtil, so the set examined is whatever that helper
            // gathers for the descriptor.
            AttributeCollection attributes = AttributeUtil.GetAttributes(prop);
            foreach (Attribute attribute in attributes)
            {
                if (attribute.GetType() == typeof(UnitsAttribute) ||
                    attribute.GetType().IsInstanceOfType(typeof(UnitsAttribute)) ||
                    attribute.GetType().IsSubclassOf(typeof(UnitsAttribute)))
                {
                    result = (UnitsAttribute) attribute;
                    // Stops at the first match, so with several UnitsAttribute instances the
                    // earliest in the collection is used. If none matches, null is returned, and
                    // both value-conversion methods then pass the value through unchanged.
                    break;
                }
            }

            return result;
        }

        public static string GetUnitsAbbreviationOfProperty(PropertyDescriptor prop)
        {
            string result = string.Empty;

            AttributeCollection attributes = AttributeUtil.GetAttributes(prop);
            foreach (Attribute attribute in attributes)
            {
                if (attribute.GetType() == typeof(UnitsAttribute) ||
                    attribute.GetType().IsInstanceOfType(typeof(UnitsAttribute)) ||
                    attribute.GetType().IsSubclassOf(typeof(UnitsAttribute)))
                {
                    // Abbreviation already applies any registered conversion, so callers receive
                    // the display abbreviation, not the native one.
                    result = ((UnitsAttribute) attribute).Abbreviation;
                    break;
                }
            }

            return result;
        }
    }
}
