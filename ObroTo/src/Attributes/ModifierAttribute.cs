using System;
using System.ComponentModel;

namespace ObroTo.Attributes
{
    /// <summary>
    /// User wants to specify a custom Modifier
    /// </summary>
    public class ModifierAttribute : System.Attribute
    {
        /// <summary>
        /// The increment and both limits are kept as plain objects. Their runtime type is not
        /// checked against ModifierType, so callers must cast them to the matching type.
        /// </summary>
        private Type mModifierType;
        private object mIncrement;
        private object mMin;
        private object mMax;

        public ModifierAttribute(Type modifierType, object increment, object min, object max)
        {
            mModifierType = modifierType;
            mIncrement = increment;
            mMin = min;
            mMax = max;
        }

        /// <summary>
        /// Increment/Decrement amount
        /// </summary>
        public object Increment
        {
            get
            {
                return mIncrement;
            }
        }

        /// <summary>
        /// Minimum value we can take
        /// </summary>
        public object Min
        {
            get
            {
                return mMin;
            }
        }

        /// <summary>
        /// Maximum value we can take
        /// </summary>
        public object Max
        {
            get
            {
                return mMax;
            }
        }

        public Type ModifierType
        {
            get
            {
                return mModifierType;
            }
        }

        /// <summary>
        /// Retrieve the ModifierAttribute of this PropertyDescriptor
        /// If none is found it will return null.
        /// </summary>
        /// <param name="prop">Property we're retrieving the attribute from</param>
        /// <returns>ModifierAttribute or null if none found</returns>
        public static ModifierAttribute GetModifierOfProperty(System.ComponentModel.PropertyDescriptor prop)
        {
            System.ComponentModel.AttributeCollection atts = AttributeUtil.GetAttributes(prop);
            foreach (System.Attribute att in atts)
            {
                // "is" also matches subclasses. The first ModifierAttribute in the collection is
                // returned.
                if (att is ModifierAttribute)
                {
                    ModifierAttribute val = (ModifierAttribute)att;
                    return val;
                }
            }
            return null;
        }
    }
}
