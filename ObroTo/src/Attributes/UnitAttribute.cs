/*
 * Marks a property with a unit name and abbreviation, and finds that marker again from a
 * PropertyDescriptor by scanning the attributes AttributeUtil returns. Callers get null when the
 * property carries no unit.
 */
#region

using System;
using System.ComponentModel;

#endregion

namespace ObroTo.Attributes
{
    public class UnitAttribute : Attribute
    {
        private string mUnitName;
        private string mUnitAbbreviation;

        public UnitAttribute(string unitName, string unitAbbreviation)
        {
            mUnitName = unitName;
            mUnitAbbreviation = unitAbbreviation;
        }

        public string Abbreviation
        {
            get { return mUnitAbbreviation; }
        }

        public string Name
        {
            get { return mUnitName; }
        }

        public static UnitAttribute GetPropertyUnitAttribute(PropertyDescriptor prop)
        {
            UnitAttribute result = null;

            AttributeCollection attributes = AttributeUtil.GetAttributes(prop);
            foreach (Attribute attribute in attributes)
            {
                // Exact type comparison, so subclasses of UnitAttribute are skipped; the break
                // keeps the first match found.
                if (attribute.GetType() == typeof(UnitAttribute))
                {
                    result = (UnitAttribute) attribute;
                    break;
                }
            }

            // Stays null when no UnitAttribute was found, so callers must check before reading
            // Name or Abbreviation.
            return result;
        }
    }
}
