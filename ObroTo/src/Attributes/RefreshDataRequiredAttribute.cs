/*
 * Flags a property as needing a data refresh: GetRefreshDataRequiredProperty gets the property's
 * attributes through AttributeUtil and returns the flag of the first RefreshDataRequiredAttribute
 * it finds.
 */
using System;
using System.ComponentModel;

namespace ObroTo.Attributes
{
public class RefreshDataRequiredAttribute : System.Attribute
{
    private bool mRefreshDataRequired;

    public RefreshDataRequiredAttribute(bool refreshDataRequired)
    {
        this.mRefreshDataRequired = refreshDataRequired;
    }

    public bool RefreshDataRequired
    {
        get{ return this.mRefreshDataRequired; }
    }

    public static bool GetRefreshDataRequiredProperty(PropertyDescriptor prop)
    {
        AttributeCollection attributes = AttributeUtil.GetAttributes(prop);
        foreach(Attribute attr in attributes)
        {
            // The type test is exact, so a subclass of this attribute is not matched, and a
            // property with no match reads as false.
            if(attr.GetType() == typeof(RefreshDataRequiredAttribute))
            {
                return ((RefreshDataRequiredAttribute)attr).RefreshDataRequired;
            }
        }

        return false;
    }
}

}
