using System;
using System.ComponentModel;

namespace ObroTo.Attributes
{
    /// <summary>
    /// Defines an attribute that identifies a property as visible or not.
    /// This property is dependant on support within a Reflection enabled
    /// object browser, NOT on native object support.
    /// </summary>
    public class VisibleAttribute : Attribute
    {
        bool mVisible;
        bool mChildVisible;

        /// <summary>
        /// Constructor which identifies if this attribute is visible
        /// to the user.  Inherits child visible configuration to the object
        /// </summary>
        /// <param name="visible">if the attribute is visible</param>
        public VisibleAttribute(bool visible) : this(visible, true)
        {
        }

        /// <summary>
        /// Constructor which identifies if this attribute is visible
        /// to the user, and if child elements should be visible to the user.
        /// </summary>
        /// <param name="visible">if the attribute is visible</param>
        /// <param name="childVisible">if the child element attribute is visible</param>
        public VisibleAttribute(bool visible, bool childVisible)
        {
            // The single-argument constructor passes true here, so children stay visible unless a
            // caller says otherwise.
            mVisible = visible;
            mChildVisible = childVisible;
        }

        /// <summary>
        /// Defines if the specified attribute is to be visible
        /// to the user, affected by object support of Reflection.
        /// </summary>
        public bool Visible
        {
            get { return mVisible; }
        }

        /// <summary>
        /// Defines if the child element indicated by the attribute instance
        /// is visible, affected by object support of Reflection.
        /// </summary>
        public bool ChildVisible
        {
            get { return mChildVisible; }
        }

        /// <summary>
        /// Based on the provided property member, reflects the specific
        /// type to determine if the property is visible according to
        /// VisibleAttribute Types.
        /// </summary>
        /// <param name="prop">the property type</param>
        /// <returns>Is property visible</returns>
        public static bool GetVisibleOfProperty(PropertyDescriptor prop)
        {
            // Only Visible is consulted, so ChildVisible has no effect on this result.
            VisibleAttribute visible = GetPropertyVisibleAttribute(prop);

            //If it doesn't have it, set to visible or if it has it, then use the visible property
            return (visible == null || (visible.Visible == true));
        }

        /// <summary>
        /// Based on the provided property member, reflects the specific
        /// type to find the VisibleAttribute applied to the property.
        /// </summary>
        /// <param name="prop">the property type</param>
        /// <returns>The property's VisibleAttribute, or null if it has none</returns>
        public static VisibleAttribute GetPropertyVisibleAttribute(PropertyDescriptor prop)
        {
            //Get the attribute information of the metadata
            AttributeCollection attributes = AttributeUtil.GetAttributes(prop);

            //Check each attribute against the 'Visible' type
            foreach (Attribute attribute in attributes)
            {
                // This is an exact type match, so an attribute derived from VisibleAttribute is
                // skipped and the property counts as having none.
                if (attribute.GetType() == typeof(VisibleAttribute))
                {
                    // If several are present, the first one in the collection wins.
                    return (VisibleAttribute)attribute;
                }
            }

            // A null result makes GetVisibleOfProperty report the property as visible.
            return null;
        }
    }
}
