/*
 * Converts text to the runtime type of an existing value and stores the result back through the
 * ref argument, returning whether the conversion succeeded.
 */
using System;
using System.Reflection;
using System.Drawing;
using System.ComponentModel;

namespace ObroTo
{
    public class StringConverter
	{
		public StringConverter()
		{
		}


        public static bool ConvertFromString(ref object val, string strText)
        {
            bool bRetVal = true;

            // A null val throws here, outside the try block, because its runtime type is what
            // selects the parser.
            Type valType = val.GetType();

            try
            {
                if (valType == typeof(string))
                {
                    val = strText;
                }
                else if (valType.IsEnum)
                {
                    val = EnumUtil.Parse(valType, strText);
                }
                else
                {
                    if (valType == typeof(Color))
                    {
                        ColorConverter c = new ColorConverter();
                        val = c.ConvertFrom(strText);
                    }
                    else
                    {
                        // Any other type uses its public Parse(string) found by reflection: an int
                        // val with text 42 becomes the boxed int 42. A type without that overload
                        // returns false and leaves val unchanged.
                        MethodInfo parseMethodInfo = valType.GetMethod("Parse", new Type[] { typeof(string) });
                        if (parseMethodInfo != null)
                        {
                            val = parseMethodInfo.Invoke(val, new object[] { strText });
                        }
                        else
                        {
                            bRetVal = false;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // A failed conversion leaves val as it was, since val is assigned only after a
                // conversion succeeds.
                bRetVal = false;
            }

            return bRetVal;
        }
	}
}
