/*
 * Returns a property descriptor's attribute collection, either straight from the descriptor or, in
 * the private variant, by reading the custom attributes off the component type's reflected
 * property.
 */
using System;
using System.ComponentModel;

namespace ObroTo.Attributes
{
    public class AttributeUtil
    {

        public static System.ComponentModel.AttributeCollection GetAttributes(System.ComponentModel.PropertyDescriptor pd)
        {
            AttributeCollection ac = null;
            ac = pd.Attributes;
            return ac;
        }

        private static System.ComponentModel.AttributeCollection GetAttributesCF(System.ComponentModel.PropertyDescriptor pd)
        {
            // Passing true includes inherited attributes. Any returned object that is not an
            // Attribute becomes null through the as cast.
            object[] attrs = pd.ComponentType.GetProperty(pd.Name).GetCustomAttributes(true);
            Attribute[] arrAttr = new Attribute[attrs.Length];
            for (int i = 0; i < attrs.Length; i++)
            {
                arrAttr[i] = attrs[i] as Attribute;
            }
            return new AttributeCollection(arrAttr);
        }
    }
}
