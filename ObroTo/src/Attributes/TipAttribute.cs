/*
 * Attaches a free-text tip to a property and reads it back from a PropertyDescriptor by searching
 * the attributes that AttributeUtil returns for that property.
 */
#region

using System;
using System.ComponentModel;

#endregion

namespace ObroTo.Attributes
{
    public class TipAttribute : Attribute
    {
        private string mTip;

        public TipAttribute(string tip)
        {
            mTip = tip;
        }

        public string Tip
        {
            get { return mTip; }
            set { mTip = value; }
        }

        public static string GetTipOfProperty(PropertyDescriptor prop)
        {
            AttributeCollection attributes = AttributeUtil.GetAttributes(prop);
            foreach (Attribute attribute in attributes)
            {
                // Exact type test, so an attribute derived from TipAttribute is not matched.
                if (attribute.GetType() == typeof(TipAttribute))
                {
                    return ((TipAttribute) attribute).Tip;
                }
            }

            // A property without a tip yields an empty string rather than null.
            return "";
        }
    }
}
