using System;
using System.ComponentModel;

namespace ObroTo.Attributes
{
    /// <summary>
    /// Assign a validation template to a edit draw control
    /// The subclass decides what the template is going to contain
    /// </summary>
    public abstract class ValidationAttribute : System.Attribute
    {
        /// <summary>
        /// Return true if the value is valid
        /// </summary>
        /// <param name="Value">Value to validate</param>
        /// <returns>True if value valid, False otherwise</returns>
        public abstract bool Validate(object Value);

        /// <summary>
        /// Retrieve the ValidationAttribute for this PropertyDescriptor
        /// It will search for a ValidationAttribute that is a superClass
        /// If none is found it will return null
        /// </summary>
        /// <param name="prop">Property we're retrieving the attribute from</param>
        /// <returns>ValidationAttribute or null if none found</returns>
        public static ValidationAttribute GetValidationAttributeOfProperty(System.ComponentModel.PropertyDescriptor prop)
        {
            System.ComponentModel.AttributeCollection atts = AttributeUtil.GetAttributes(prop);
            foreach (System.Attribute att in atts)
            {
                // IsSubclassOf is strictly true, so the abstract base class itself never matches.
                // The first concrete validator found wins.
                if (att.GetType().IsSubclassOf(typeof(ValidationAttribute)))
                {
                    ValidationAttribute val = (ValidationAttribute)att;
                    return val;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Specifies a valid range
    /// </summary>
    public class IntRangeValidationAttribute : ValidationAttribute
    {
        private int mMin = 0;
        private int mMax = 0;

        /// <summary>
        /// Both bounds are inclusive. No check makes sure that Min is at most Max. If Min is
        /// greater than Max, every value fails.
        /// </summary>
        public IntRangeValidationAttribute(int Min, int Max)
        {
            mMin = Min;
            mMax = Max;
        }

        public override bool Validate( object Value )
        {
            // The direct unboxing cast throws for null, and for any boxed type other than int,
            // long and short included.
            if (mMin <= (int)Value && (int)Value <= mMax)
                return true;
            else
                return false;
        }
    }
}
