/*
 * Provides thin wrappers over System.Enum for parsing names and listing names and values, plus a
 * lookup that turns a number into an enum object only when that number is defined.
 */
using System;

namespace ObroTo
{
   /// <summary>
   /// Summary description for EnumUtil.
   /// </summary>
   public class EnumUtil
   {
        /// <summary>
        /// Enum.Parse throws ArgumentException for text that names no member.
        /// </summary>
        public static object Parse(Type enumType, string stringToParse)
        {
            object obj = null;
            obj = Enum.Parse(enumType, stringToParse);
            return obj;
        }

        /// <summary>
        /// caseSensitive is handed to Enum.Parse's ignoreCase parameter, so true makes the match
        /// ignore case.
        /// </summary>
        public static object Parse(Type enumType, string stringToParse, bool caseSensitive)
        {
            object obj = null;
            obj = Enum.Parse(enumType, stringToParse, caseSensitive);
            return obj;
        }

        /// <summary>
        /// Tries only the underlying values 0 to 49, converting each with Enum.ToObject and
        /// comparing its name. Returns null for a null or non-enum type, an empty string, or no
        /// match.
        /// </summary>
        private static object CompactEnumParse(Type enumType, string stringToParse, bool caseSensitive)
        {
            object obj = null;
            if (enumType != null && enumType.IsEnum && stringToParse != string.Empty)
            {
                for (int iIndex = 0; iIndex < 50; iIndex++)
                {
                    object toTest = Enum.ToObject(enumType, iIndex);
                    if (caseSensitive)
                    {
                        if (toTest.ToString() == stringToParse)
                        {
                            obj = toTest;
                            break;
                        }
                    }
                    else
                    {
                        if (toTest.ToString().ToLower() == stringToParse.ToLower())
                        {
                            obj = toTest;
                            break;
                        }
                    }
                }
            }
            return obj;
        }

        /// <summary>
        /// Returns null instead of throwing when value is not defined in enumType.
        /// </summary>
        public static object GetEnumerationTypeValue(Type enumType, uint value)
        {
            object obj = null;
            if (Enum.IsDefined(enumType, value))
            {
                obj = Enum.ToObject(enumType, value);
            }
            return obj;
        }

        public static string[] GetNames(Type enumType)
        {
            string[] strings = null;
            strings = Enum.GetNames(enumType);
            return strings;
        } // method

        public static Array GetValues(Type enumType)
        {
            Array values = null;
            values = Enum.GetValues(enumType);
            return values;
        } // method
   } // class
} // namespace
