/*
 * Reads caption metadata from property descriptors to use as display text. Each lookup scans the
 * collection returned by AttributeUtil.GetAttributes and takes the first attribute whose runtime
 * type is exactly the requested one, so subclasses are not matched. GetStandardLabelCaption joins
 * the caption with the units abbreviation from UnitsAttribute to build a label.
 */
using System;
using System.ComponentModel.Design;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;

namespace ObroTo.Attributes
{
    public class CaptionArrayAttribute : Attribute
    {
        private string[] mArrCaption;
        public CaptionArrayAttribute(string[] arrCaption)
        {
            // The array reference is stored as given, so later changes to the caller's array show
            // through ArrayCaption.
            this.mArrCaption = arrCaption;
        }

        public string[] ArrayCaption
        {
            get { return mArrCaption; }
        }

        public static string[] GetArrayCaptionOfProperty(PropertyDescriptor prop)
        {
            AttributeCollection attributes = AttributeUtil.GetAttributes(prop);
            foreach (Attribute att in attributes)
            {
                if (att.GetType() == typeof(CaptionArrayAttribute))
                {
                    return ((CaptionArrayAttribute)att).ArrayCaption;
                }
            }

            // Returns null when no CaptionArrayAttribute is present. GetCaptionOfProperty instead
            // falls back to the property name.
            return null;
        }
    }

	public class CaptionAttribute : Attribute
	{
		private string mCaption = "";
		
		public CaptionAttribute(string Caption)
		{
			mCaption = Caption;
		}

		public string Caption 
		{
			get{return mCaption;}
			set{mCaption = value;}
		}

		public static string GetCaptionOfProperty(PropertyDescriptor prop)
		{
			AttributeCollection attributes = AttributeUtil.GetAttributes(prop);

			foreach(Attribute att in attributes)
			{
				if(att.GetType() == typeof(CaptionAttribute))
				{
					return ((CaptionAttribute)att).Caption;
				}
			}

			// Without a CaptionAttribute, the descriptor's Name is used as the caption.
			return prop.Name;
		}

        public static CaptionAttribute GetCaptionAttribute(PropertyDescriptor prop)
        {
            AttributeCollection attributes = AttributeUtil.GetAttributes(prop);

            foreach (Attribute att in attributes)
            {
                if (att.GetType() == typeof(CaptionAttribute))
                {
                    return (CaptionAttribute)att;
                }
            }

            return null;
        }

		public static void SetCaptionOfProperty(PropertyDescriptor prop,string caption)
		{
		}

		public static string GetStandardLabelCaption(PropertyDescriptor prop,string endCaptionSign)
		{
			string sCaption = string.Empty;
            string unsAbbreviationInatt = UnitsAttribute.GetUnitsAbbreviationOfProperty(prop);
            // With caption "Frequency", units "MHz" and sign ":", the result is "Frequency (MHz)
            // :". Without units it is "Frequency:". The space before the sign appears only in the
            // units case.
            if (unsAbbreviationInatt != string.Empty)
            {
                sCaption = GetCaptionOfProperty(prop) + " (" + unsAbbreviationInatt + ") " + endCaptionSign;
            }
            else
            {
                sCaption = GetCaptionOfProperty(prop) + endCaptionSign;
            }

            return sCaption;
        }

        public static string GetStandardLabelCaption(PropertyDescriptor prop)
        {
            // Uses ":" as the default closing sign.
            return GetStandardLabelCaption(prop, ":");
        }
	}
}
