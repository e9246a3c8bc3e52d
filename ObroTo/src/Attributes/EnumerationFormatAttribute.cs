/*
 * Turns enum values into display text and back, for use as a format attribute. The constructor
 * picks one of three text sources: a string array paired by position with the enum's names, a
 * dictionary supplied by the caller and keyed by name, or resource strings in the enum's assembly.
 * GetFormattedValue looks up a value's name in that table and otherwise builds text with
 * GetDisplayableName. Parse goes the other way by formatting every value of the target type and
 * comparing.
 */
using System;
using System.Resources;
using System.Reflection;
using System.Collections;
using CC = System.ComponentModel;

namespace ObroTo.Attributes
{
	/// <summary>
	/// The EnumerationFormat provides text to represent the enumerations used by the AT2.
	/// </summary>
	public class EnumerationFormatAttribute : FormatAttribute
	{
        /// <summary>
        /// None makes GetFormattedValue use GetDisplayableName for every value; Custom makes it
        /// check mStrings first.
        /// </summary>
        public enum DefaultEnumerations
        {
            None,
            Custom
        } //enum

		private DefaultEnumerations mFormat  = DefaultEnumerations.None;
		private IDictionary         mStrings = null;
		private string              mError   = null;

		/// <summary>
		/// Pairs strings[i] with the i-th name from EnumUtil.GetNames; a null argument or a count
		/// mismatch leaves the format at None.
		/// </summary>
		public EnumerationFormatAttribute(Enum enumeration, string[] strings)
		{
			if(enumeration == null || strings == null)
				return; 

			string[] names = ObroTo.EnumUtil.GetNames(enumeration.GetType());

			if(names.Length != strings.Length)
				return; 

			mFormat = DefaultEnumerations.Custom;
			mStrings = new Hashtable();

			for(int i=0; i<names.Length; i++)
				mStrings.Add(names[i], strings[i]);
		}

		public EnumerationFormatAttribute(IDictionary strings)
		{
			mFormat = DefaultEnumerations.Custom;
			mStrings = strings;
		}

		public EnumerationFormatAttribute(Type enumType)
		{
			// Resources auto loading
			LoadFromResources(enumType);
		}

        public DefaultEnumerations EnumFormat
        {
            get {return mFormat; }
        } // prop

		private void LoadFromResources(Type enumType)
		{
            if(enumType == null)
				return;

			Assembly ass = Assembly.GetAssembly(enumType);
			if(ass == null)
				return;

			// The resource base name is the simple name of the assembly that declares the enum.
			ResourceManager rm = new ResourceManager(ass.GetName().Name, ass);

			string[] names = Enum.GetNames(enumType);

			string enumName = enumType.Name;
			mStrings = new Hashtable();
			mFormat = DefaultEnumerations.Custom;

			foreach(string name in names)
            {
				try
				{
                    // For an enum Color and a value Red, the key looked up is Color.Red.
                    string searchName = enumName + "." + name;

					// The looked-up string is stored; entries without a resource text fall back
					// to GetDisplayableName when formatted.
					string str = rm.GetString(searchName);
					if(str != null)
						mStrings[name] = str;
				}
				catch(Exception)
				{
					GetDisplayableName(name);
				}
			}
		}

		public static string GetDisplayableName(Enum value)
		{
			return GetDisplayableName(value.ToString());
		}

		/// <summary>
		/// Example trace: eFastMode_2 becomes eFastMode 2 once the underscore is replaced. It then
		/// loses the leading e because the next letter is upper case, and gets a space at the
		/// lower-to-upper step, giving Fast Mode 2.
		/// </summary>
		public static string GetDisplayableName(string value)
		{
			string displayName = "";
			if(value == null)
				return displayName;

			displayName = value;
			displayName = displayName.TrimStart(' ', '_');
			displayName = displayName.TrimEnd('_');
			displayName = displayName.Replace("_", " ");

			if(displayName.Length > 1)
				if(displayName[0] == 'e' && Char.IsUpper(displayName[1]))
					displayName = displayName.Remove(0, 1);

			char prevChar, currChar = displayName[0];

			for(int i=1; i<displayName.Length; i++)
			{
				prevChar = currChar;
				currChar = displayName[i];
				if(Char.IsLower(prevChar) && Char.IsUpper(currChar) ||
					Char.IsNumber(prevChar) && Char.IsLetter(currChar) ||
					Char.IsLetter(prevChar) && Char.IsNumber(currChar))
				{
					// currChar still holds the character that was shifted right, so ++i steps over
					// the inserted space; for Mode2A this yields Mode 2 A.
					displayName = displayName.Insert(i, " ");
					++i;
				}
			}
			return displayName;
		}

		// formatAttribute

		// overrides
		public override Object Parse(string formattedValue, Type type)
		{
			// Returns null when type is null, is not an enum, or no value matches. Formatted text
			// is tried first, then the raw value name, and both comparisons are case-sensitive.
			Object obj = null;

            if(type != null && type.IsEnum)
			{
				Array values = Enum.GetValues(type);

				foreach (Object value in values)
				{
					if (GetFormattedValue(value) == formattedValue)
					{
						obj = value;
						break;
					}
				}
				if (obj == null)
				{
                    foreach (Object value in values)
					{
						if (value.ToString() == formattedValue)
						{
							obj = value;
							break;
						}
					}
				}
			}
			return obj;
		}

        public override string GetFormattedValue(object value)
        {
            string strResult = string.Empty;
            if (value is Enum)
            {
                if (mError != null)
                {
                    strResult = mError;
                }
                else
                {
                    // Keys are the names given by ToString; a value with no entry gets its text
                    // from GetDisplayableName.
                    if (mFormat == DefaultEnumerations.None || !mStrings.Contains(value.ToString()))
                    {
                        strResult = ObroTo.Attributes.EnumerationFormatAttribute.GetDisplayableName((Enum)value);
                    }
                    else
                    {
                        strResult = (string)mStrings[value.ToString()];
                    }
                }
            }
            else
            {
                throw new ArgumentException("EnumerationFormatAttribute can only format a defined Enum value");
            }
            return strResult;
        }
    } // class
} // namespace
