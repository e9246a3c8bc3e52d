/*
 * Turns a boolean into one of two display texts. The texts either come straight from the caller
 * or, for a named preset, are looked up once during construction through AvResource's
 * InstMgr.GetString. GetFormattedValue overrides the base, so the FormatAttribute static helpers
 * call it when this is the first FormatAttribute on a property, and it returns TrueText or
 * FalseText.
 */
using System;
using ObroTo.Exceptions;

namespace ObroTo.Attributes
{
	/// <summary>
	/// Boolean custom format attribute handles a description of Boolean property values.
	/// </summary>
	public class BooleanCustomFormatAttribute : FormatAttribute
	{
		#region DefaultBooleanFormats

		/// <summary>
		/// Default boolean formats.
		/// </summary>
		public enum DefaultBooleanFormats
		{
			None,
			Custom,
			YesNo,
			VisibleHidden,
			ShownHidden,
			VisibleInvisible,
			ActiveInactive,
			CompletedNotCompleted,
			PendingDone,
			CompletedPending,
			OnOff,
			/// <summary>
			/// These aliases share the values of YesNo and None, so they reach the same switch
			/// cases, and BooleanFormat reports the primary name's value.
			/// </summary>
			Yes_No = YesNo,
			True_False = None
		};
		
		#endregion

		#region Private fiels
		
		/// <summary>
		/// A preset with no switch case keeps these initial texts; Custom passed to the enum
		/// constructor is one such preset.
		/// </summary>
		private DefaultBooleanFormats mBooleanFormat = DefaultBooleanFormats.None;
		private string mTrueText = "True";
		private string mFalseText = "False";
		#endregion
		
		#region Constructors

		/// <summary>
		/// The implicit call to the protected base constructor makes the inherited Format report
		/// DerivedCustom; both texts are stored as given, without any check.
		/// </summary>
		public BooleanCustomFormatAttribute(string trueText, string falseText)
		{
			mBooleanFormat = DefaultBooleanFormats.Custom;
			mTrueText = trueText;
			mFalseText = falseText;
		}

		public BooleanCustomFormatAttribute(DefaultBooleanFormats defaultFormat)
		{
			LoadDefaultFormat(defaultFormat);
		}

		#endregion
		
		#region Public methods

		public DefaultBooleanFormats BooleanFormat
		{
			get	{	return mBooleanFormat;	}
		}
		
		public string TrueText
		{
			get { return mTrueText; }
		}

		public string FalseText
		{
			get { return mFalseText; }
		}

		#endregion
		
		#region Private methods
		
		/// <summary>
		/// Loads an default format
		/// </summary>
		private void LoadDefaultFormat(DefaultBooleanFormats defaultFormat)
		{
			// Stored before the lookup, so BooleanFormat still reports the requested preset when
			// resource loading fails.
			mBooleanFormat = defaultFormat; 

			try
			{
				// Any exception from creating the resource object or from a lookup lands in the
				// catch below, which overwrites both texts, including one already loaded.
				AvResource avResource = new AvResource(null);							

				switch(defaultFormat)
				{
					case DefaultBooleanFormats.None :
						mTrueText = avResource.InstMgr.GetString("True");
						mFalseText = avResource.InstMgr.GetString("False");
						break;
					
					case DefaultBooleanFormats.YesNo :
						mTrueText = avResource.InstMgr.GetString("Yes");
						mFalseText = avResource.InstMgr.GetString("No");
						break;
						
					case DefaultBooleanFormats.VisibleHidden :
						mTrueText = avResource.InstMgr.GetString("Visible");
						mFalseText = avResource.InstMgr.GetString("Hidden");
						break;
						
					case DefaultBooleanFormats.ShownHidden :
						mTrueText = avResource.InstMgr.GetString("Shown");
						mFalseText = avResource.InstMgr.GetString("Hidden");
						break;
						
					case DefaultBooleanFormats.VisibleInvisible :
						mTrueText = avResource.InstMgr.GetString("Visible");
						mFalseText = avResource.InstMgr.GetString("Invisible");
						break;
						
					case DefaultBooleanFormats.ActiveInactive :
						mTrueText = avResource.InstMgr.GetString("Active");
						mFalseText = avResource.InstMgr.GetString("Inactive");
						break;
						
					case DefaultBooleanFormats.CompletedNotCompleted :
						mTrueText = avResource.InstMgr.GetString("Completed");
						mFalseText = avResource.InstMgr.GetString("NotCompleted");
						break;
						
                    case DefaultBooleanFormats.PendingDone:
						mTrueText = avResource.InstMgr.GetString("Pending");
						mFalseText = avResource.InstMgr.GetString("Done");
						break;

                    case DefaultBooleanFormats.CompletedPending:
                        mTrueText = avResource.InstMgr.GetString("Completed");
                        mFalseText = avResource.InstMgr.GetString("Pending");
                        break;

                    case DefaultBooleanFormats.OnOff:
                        mTrueText = avResource.InstMgr.GetString("On");
                        mFalseText = avResource.InstMgr.GetString("Off");
                        break;
				}
			}
			catch (Exception)
			{
				// Both texts get the same marker, so a failed lookup shows the same string for
				// true and for false.
				mTrueText = "Resource error";
				mFalseText = "Resource error";
			}
		}

		#endregion

		#region FormatAttribute

		/// <summary>
		/// <para>Returns a formatted custom Boolean string.</para>
		/// </summary>
		/// <param name="value">
		/// <para>True or False.</para>
		/// </param>
		/// <returns>
		/// <para>A custom description.</para>
		/// </returns>
		public override string GetFormattedValue(object value)
		{
			string outVal = string.Empty;

			// A boxed bool passes this check. A null value throws NullReferenceException at
			// GetType, and any other type throws the ArgumentException below; through the base
			// static helpers, either becomes the text Format error.
			if (value.GetType().IsAssignableFrom(typeof(bool)))
			{
				bool boolValue = (bool)value;
				
				if (boolValue)
					outVal = TrueText;
				else
					outVal = FalseText;
			}
			else
				throw new ArgumentException("BooleanCustomFormatAttribute can only format a Boolean value");
						
			return outVal;
		}
		#endregion

 
    }
}
