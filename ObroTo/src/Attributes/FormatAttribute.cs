/*
 * Attaches a display format to a property and turns property values into strings. An instance
 * holds one of three things: a custom .NET format string, a DefaultFormats preset resolved to a
 * format string whenever Format is read, or a callback. The static helpers take the first
 * FormatAttribute on a PropertyDescriptor and format through its virtual GetFormattedValue.
 * Without one, they fall back to ToString and a CaptionValueListAttribute lookup. A
 * NotAvailableException becomes its default value's text, and any other exception becomes Format
 * error.
 */
using System;
using System.Reflection;
using System.Globalization;
using System.ComponentModel;

namespace ObroTo.Attributes
{
	public class FormatAttribute : Attribute
	{
		/// <summary>
		/// None, Custom and DerivedCustom have no case in GetDefaultFormatString, so as presets
		/// they yield an empty format.
		/// </summary>
		public enum DefaultFormats
		{
            None = 0,
            Custom,
            DerivedCustom,
			ShortDate,
			LongDate,
			FullDateTime,
			ShortDateTime,
			SortableDateTime,
			ShortTime,
			LongTime,
			FloatWith1Decimal,
			FloatWith2Decimals,
			FloatWith3Decimals,
			Double_3_Digits_WithUnit,
			Numeric3,
			UInt32,
			F2,
			ExtendedDateTime
		}
		

		/// <summary>
		/// Called when value must be formatted.
		/// </summary>
		public delegate string FormatCallBackFunction(object Value);

		#region Private fields

		private string mCustomFormat = string.Empty;
		private DefaultFormats mDefaultFormat = DefaultFormats.None;
		/// <summary>
		/// Set only by the delegate constructor; when present it takes precedence over Format in
		/// GetFormattedValue.
		/// </summary>
		private FormatCallBackFunction mFormatCallback = null;

		#endregion

		#region Constructors

		/// <summary>
		/// Runs implicitly for subclasses. DerivedCustom maps to an empty Format, so a subclass
		/// that keeps the base GetFormattedValue gets plain ToString output.
		/// </summary>
		protected FormatAttribute()
		{
			mDefaultFormat = DefaultFormats.DerivedCustom;
		}

		public FormatAttribute(string format)
		{
			mCustomFormat = format;
			mDefaultFormat = DefaultFormats.Custom;
		}

		public FormatAttribute(DefaultFormats format)
		{
			mDefaultFormat = format;
		}

		public FormatAttribute(FormatCallBackFunction formatFunction)
		{
			mFormatCallback = formatFunction;
		}
		#endregion

		#region Public methods

		public string Format
		{
			get
			{
				// Recomputed on every read, so date and time patterns follow the current thread
				// culture at formatting time, not at attribute creation.
				string _format = string.Empty;

				if (mDefaultFormat == DefaultFormats.Custom)
					_format = mCustomFormat;
				else
					_format = FormatAttribute.GetDefaultFormatString(mDefaultFormat);

				return _format;
			}
		}
		
		public static string GetDefaultFormatString(DefaultFormats format)
		{
			string formatString = string.Empty;

			switch(format)
			{
				case FormatAttribute.DefaultFormats.ShortDate :
					formatString = DateTimeFormatInfo.CurrentInfo.ShortDatePattern;
					break;
					
				case FormatAttribute.DefaultFormats.LongDate :
					formatString = DateTimeFormatInfo.CurrentInfo.LongDatePattern;
					break;
					
				case FormatAttribute.DefaultFormats.ShortTime :
					formatString = DateTimeFormatInfo.CurrentInfo.ShortTimePattern;
					break;
					
				case FormatAttribute.DefaultFormats.LongTime :
					formatString = DateTimeFormatInfo.CurrentInfo.LongTimePattern;
					break;
					
				case FormatAttribute.DefaultFormats.FullDateTime :
					formatString = DateTimeFormatInfo.CurrentInfo.FullDateTimePattern;
					break;
					
				case FormatAttribute.DefaultFormats.ShortDateTime :
					// Two spaces separate date and time here, against one in ExtendedDateTime;
					// with en-US patterns this gives M/d/yyyy  h:mm tt.
					formatString = DateTimeFormatInfo.CurrentInfo.ShortDatePattern + "  " + 
						DateTimeFormatInfo.CurrentInfo.ShortTimePattern;
					break;
					
				case FormatAttribute.DefaultFormats.SortableDateTime :
					formatString = DateTimeFormatInfo.CurrentInfo.SortableDateTimePattern;
					break;
					
				case FormatAttribute.DefaultFormats.FloatWith1Decimal :
					formatString = "0.0";
					break;
				case FormatAttribute.DefaultFormats.FloatWith2Decimals :
					formatString = "0.00";
					break;
				case FormatAttribute.DefaultFormats.FloatWith3Decimals :
				// Shares the three-decimal pattern, so 1.23456 formats as 1.235; this method adds
				// no unit.
				case FormatAttribute.DefaultFormats.Double_3_Digits_WithUnit :
					formatString = "0.000";
					break;
				case FormatAttribute.DefaultFormats.Numeric3 :
					formatString = "N3";
					break;
				case FormatAttribute.DefaultFormats.UInt32 :
					formatString = "0";
					break;
				case FormatAttribute.DefaultFormats.F2 :
					formatString = "F2";
					break;
				case FormatAttribute.DefaultFormats.ExtendedDateTime :
					formatString = DateTimeFormatInfo.CurrentInfo.LongDatePattern + " " +
						DateTimeFormatInfo.CurrentInfo.LongTimePattern;
					break;
			}

			return formatString;
		}
		
		/// <summary>
		/// Returns propertys format or a empty string if no format command is found.
		/// </summary>
		public static string GetPropertyFormat(PropertyDescriptor prop)
		{
			string format = string.Empty;

			FormatAttribute attribute = FormatAttribute.GetPropertyFormatAttribute(prop);
			if (attribute != null)
				format = attribute.Format;
			
			return format;
		}


		/// <summary>
		/// Returns propertys format attribute or a null reference 
		/// if no format attribute is found.
		/// </summary>
		public static FormatAttribute GetPropertyFormatAttribute(PropertyDescriptor prop)
		{
			FormatAttribute attribute = null;

			// The is test also matches subclasses, so a BooleanCustomFormatAttribute counts; only
			// the first match in collection order is used.
			AttributeCollection attributes = AttributeUtil.GetAttributes(prop);
			foreach (Attribute at in attributes)
				if (at is FormatAttribute)
				{
					attribute = (FormatAttribute)at;
					break;
				}

			return attribute;
		}

		public static string GetFormattedValue(PropertyDescriptor prop, object val) 
		{
			string dispValue = string.Empty;

			try
			{
				// A null prop returns an empty string. Without a FormatAttribute, a null val
				// throws at ToString and ends as Format error. With a CaptionValueListAttribute,
				// the caption at the index of val in ValueList replaces the ToString text.
				if (prop != null)
				{
					FormatAttribute formatAttribute = FormatAttribute.GetPropertyFormatAttribute(prop);
					if (formatAttribute != null)
						dispValue = formatAttribute.GetFormattedValue(val);
					else
					{
						dispValue = val.ToString();
						CaptionValueListAttribute captionAttribute = CaptionValueListAttribute.GetPropertyCaptionValueListAttribute(prop);
						if (captionAttribute != null)
							dispValue = (string)captionAttribute.CaptionList[captionAttribute.ValueList.IndexOf(val)];
					}
				}	
			}
			catch(Exceptions.NotAvailableException nae)
			{
				// A null DefaultValue leaves the result empty.
				if (nae.DefaultValue !=null)
					dispValue = nae.DefaultValue.ToString();
			}
			catch (Exception)
			{
				dispValue = "Format error";
			}
			
			return dispValue;
		}

		
		public static string GetPropertyFormattedValue(PropertyDescriptor prop, object propertyContainer)
		{
			string outVal = string.Empty;

			try
			{
				
				// If either argument is null, an empty string is returned. Otherwise the value is
				// read, passed through UnitsAttribute.GetOutputConvertedValue, and then formatted
				// as in GetFormattedValue above.
				if (prop != null && propertyContainer != null)
				{
					// Get value
					object propertyValue = "Format Error";

					// A TargetInvocationException that the check below does not rethrow is
					// dropped, and formatting goes on with whatever propertyValue holds, which is
					// the placeholder string above when the getter failed.
					try
					{
						propertyValue = prop.GetValue(propertyContainer);
						propertyValue = UnitsAttribute.GetOutputConvertedValue(prop, propertyValue);
					}
					catch (TargetInvocationException tie)
					{
						if (tie.InnerException != null && tie.InnerException.GetType().IsAssignableFrom(typeof(ObroTo.Exceptions.NotAvailableException)))
						{
							// A fresh NotAvailableException carries the getter's DefaultValue out
							// to the outer catch, which turns it into display text.
							Exceptions.NotAvailableException exp = new Exceptions.NotAvailableException(((Exceptions.NotAvailableException)tie.InnerException).DefaultValue);
							throw exp;
						}
					}
					
					// Get attribute
					FormatAttribute formatAttribute = FormatAttribute.GetPropertyFormatAttribute(prop);
					if (formatAttribute != null)
						outVal = formatAttribute.GetFormattedValue(propertyValue);
					else
					{
						outVal = propertyValue.ToString();
						CaptionValueListAttribute captionAttribute = CaptionValueListAttribute.GetPropertyCaptionValueListAttribute(prop);
						if (captionAttribute != null)
							outVal = (string)captionAttribute.CaptionList[captionAttribute.ValueList.IndexOf(propertyValue)];
					}
				}	
			}
			catch(Exceptions.NotAvailableException nae)
			{
				if (nae.DefaultValue !=null)
					outVal = nae.DefaultValue.ToString();
			}
			catch (Exception)
			{
				outVal = "Format error";
			}

			return outVal;
		}

		public virtual object Parse(string formattedValue, Type type)
		{
			return null;
		}

		/// <summary>
		/// Returns a formatted string representation of a value.
		/// </summary>
		public virtual string GetFormattedValue(object value)
		{
			string formattedValue = string.Empty;
				
			// Null yields an empty string before any callback or format is tried.
			if (value != null)
			{
				// The callback result is returned as is. Otherwise reflection looks for a public
				// ToString(string) on the runtime type, so 3.14159 with FloatWith2Decimals gives
				// 3.14. A type without that overload, such as bool, falls back to ToString().
				if (this.mFormatCallback != null)
					return mFormatCallback(value);
				else if (Format != string.Empty)
				{
					Type type = value.GetType();
					MethodInfo toStringInfo = type.GetMethod("ToString", new Type[]{typeof(string)});

					if (toStringInfo != null)
						formattedValue = (string)toStringInfo.Invoke(value, new object[]{this.Format});
					else
						formattedValue = value.ToString();
				}
				else
					formattedValue = value.ToString();
			}

			return formattedValue;
		}
		
		#endregion
	}
}
