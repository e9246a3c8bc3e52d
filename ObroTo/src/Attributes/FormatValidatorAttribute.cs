using System;
using System.ComponentModel;
using System.Net;

namespace ObroTo.Attributes
{
    /// <summary>
    /// Permet de spécifier une format spécifique pour la valeur passée en paramètre
    /// Par exemple l'adresse MAC ( HH-HH-HH-HH-HH-HH )
    /// </summary>
    public class FormatValidatorAttribute : System.Attribute
    {
        /// <summary>
        /// Define the way we check the data set
        /// </summary>
        public enum FormatValidatorType
        {
            /// <summary>
            /// User sets their own Pattern in the constructor
            /// </summary>
            CUSTOM = 0,
            /// <summary>
            /// HH-HH-HH-HH-HH-HH
            /// </summary>
            MAC_ADDRESS = 1,
            /// <summary>
            /// 192.168.125.220:8080 to 192.168.125.220
            /// </summary>
            IP_ADDRESS = 2
        }

        /// <summary>
        /// Defines How we parse the input
        /// </summary>
        private FormatValidatorType mFormatValidator;

        /// <summary>
        /// Specify how to validate the value inserted
        /// </summary>
        public FormatValidatorAttribute(FormatValidatorType type) : this(type, "") { }

        private string mCustomFormatPattern = "";
        /// <summary>
        /// Allows user to specify the pattern to check for
        /// </summary>
        public FormatValidatorAttribute(FormatValidatorType type, string customFormatPattern)
        {
            mFormatValidator = type;
            mCustomFormatPattern = customFormatPattern;
        }

        /// <summary>
        /// Return this FVA's Type
        /// </summary>
        public FormatValidatorType FormatType
        {
            get
            {
                return mFormatValidator;
            }
        }

        /// <summary>
        /// Check the value's format against this attribute's type/pattern
        /// </summary>
        /// <param name="strFormat">Value's string</param>
        /// <returns>True if the format is from the type defined for this class, false otherwise</returns>
        public bool IsValidFormat(string strFormat)
        {
            // CUSTOM is checked against the pattern string passed to the constructor. Every other
            // type goes through the type-based overload, which never sees the custom pattern.
            if (mFormatValidator == FormatValidatorType.CUSTOM)
                return IsValidFormat(mCustomFormatPattern, strFormat);
            else
                return IsValidFormat(mFormatValidator, strFormat);
        }

        /// <summary>
        /// Check the value's format against the given FormatValidatorType
        /// </summary>
        public static bool IsValidFormat(FormatValidatorType type, string strFormat)
        {
            switch (type)
            {
                // CUSTOM has no fixed pattern here, so this overload accepts any input for it. The
                // instance method sends CUSTOM to the pattern overload instead.
                case FormatValidatorType.CUSTOM: //"Not allowed to call directly, only here to give compiler a return output", 
                    return true; 

                //Check Mac Address, HH-HH-HH-HH-HH-HH where H is Hex Digit otherwise invalid
                case FormatValidatorType.MAC_ADDRESS:
                    // 'H' stands for one hex digit in either case, and each '-' must match itself
                    // exactly, so the whole value must be exactly 17 characters.
                    return IsValidFormat("HH-HH-HH-HH-HH-HH", strFormat);

                //Check IP Data
                case FormatValidatorType.IP_ADDRESS:
                    return IsValidIPFormat(strFormat);
            }

            // Any enum value outside the cases above is accepted as valid.
            return true;
        }

        public static bool IsValidIPFormat(string strIP)
        {
            //If doesn't error out then its correct
            try
            {
                // IndexOf returns 0 only when the character is the first one. So this branch runs
                // unless the string starts with both '.' and ':', which is impossible, and the
                // long.Parse branch is never reached.
                if (strIP.IndexOf('.') != 0 || strIP.IndexOf(':') != 0)
                    IPAddress.Parse(strIP);
                else
                    new IPAddress(long.Parse(strIP)); 
            }
            catch
            {
                // Any parse failure, including a null string, counts as an invalid format.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks the format against the given pattern
        /// </summary>
        public static bool IsValidFormat(string strPattern, string strFormat)
        {
            // The pattern walk and the input walk move in lockstep, one character each per step.
            // The final check compares the two counts.
            int iChkIndex = 0, iIndex = 0;
            try
            {
                //Check each char to see if format is as requested
                for (iIndex = 0; iIndex < strPattern.Length; iIndex++, iChkIndex++)
                {
                    switch (strPattern[iIndex])
                    {
                        //This only checks for char input where we need HEX input
                        //Expand Char for Alpha and 0-9 Format
                        case 'H':
                            // An input shorter than the pattern fails on an index out of range
                            // here or in the default branch. The catch below turns that into
                            // false.
                            if (!Uri.IsHexDigit(strFormat[iChkIndex]))
                                return false;

                            break;

                        default:
                            if (strPattern[iIndex] != strFormat[iChkIndex])
                                return false;
                            // Any pattern character other than 'H' is a literal and must match
                            // exactly.
                            break;
                    }
                }
            }
            catch { return false; }

            //Make certain last one has ended at the same position otherwise
            //  results came back without error but first data might have been matched rest irrelevant
            return iIndex == iChkIndex && (strFormat == null || iChkIndex == strFormat.Length);
        }

        /// <summary>
        /// Retrieve the FormatValidatorAttribute of this PropertyDescriptor
        /// If none is found it will return null
        /// </summary>
        /// <param name="prop">Property we're retrieving the attribute from</param>
        /// <returns>FormatValidatorAttribute or null if none found</returns>
        public static FormatValidatorAttribute GetPropertyFormatValidatorAttribute(System.ComponentModel.PropertyDescriptor prop)
        {
            // Returns the first FormatValidatorAttribute found, subclasses included. Any later
            // ones are ignored.
            System.ComponentModel.AttributeCollection atts = AttributeUtil.GetAttributes(prop);
            foreach (System.Attribute att in atts)
            {
                if(att is FormatValidatorAttribute)
                {
                    FormatValidatorAttribute val = (FormatValidatorAttribute)att;
                    return val;
                }
            }
            return null;
        }
    }
}
