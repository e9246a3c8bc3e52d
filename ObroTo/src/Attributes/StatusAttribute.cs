/*
 * Flags a property as a status value: GetStatusOfProperty scans the attributes AttributeUtil
 * returns for that property and returns the flag of the first StatusAttribute it finds.
 */
using System;
using System.ComponentModel;

namespace ObroTo.Attributes
{
    public class StatusAttribute : System.Attribute
    {
        private bool mIsStatusAttribute;

        public StatusAttribute(bool isStatusAttribute)
        {
            this.mIsStatusAttribute = isStatusAttribute;
        }

        public bool IsStatusAttribute
        {
            get { return this.mIsStatusAttribute; }
        }

        public static bool GetStatusOfProperty(PropertyDescriptor prop)
        {
            AttributeCollection attributes = AttributeUtil.GetAttributes(prop);
            foreach (Attribute attr in attributes)
            {
                if (attr.GetType() == typeof(StatusAttribute))
                {
                    return ((StatusAttribute)attr).IsStatusAttribute;
                }
            }

            // A property without the attribute is treated the same as one marked false.
            return false;
        }
    }
}
