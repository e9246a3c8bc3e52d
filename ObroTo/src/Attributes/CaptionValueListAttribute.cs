/*
 * Attaches to a property a list of caption/value pairs, kept as two parallel ArrayLists in which
 * the caption at index i belongs to the value at index i. Static helpers find the attribute on a
 * PropertyDescriptor by exact type match, and the first match wins. GetItem rebuilds a single pair
 * from one index.
 */
using System;
using System.Collections;
using System.Drawing.Design;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace ObroTo.Attributes
{
    /// <summary>
    /// Read-only pair of a display caption and the value it stands for.
    /// </summary>
    public class CaptionValueItem
    {
        private string mCaption = null;
        private object mValue = null;

        public CaptionValueItem(string caption, object val)
        {
            mCaption = caption;
            mValue = val;
        }

        public string Caption
        {
            get { return mCaption; }
        }

        public object Value
        {
            get { return mValue; }
        }
    }

    public class CaptionValueListAttribute : Attribute
    {
        private ArrayList mArrCaption = null;
        private ArrayList mArrValue = null;

        /// <summary>
        /// Splits the items, in order, into the caption and value lists, so the indexes of the two
        /// lists line up. A null array makes the foreach throw NullReferenceException.
        /// </summary>
        public CaptionValueListAttribute(CaptionValueItem[] arrCaptionValueItem)
        {
            ArrayList arrCapt = new ArrayList();
            ArrayList arrVal = new ArrayList();
            foreach (CaptionValueItem cvi in arrCaptionValueItem)
            {
                arrCapt.Add(cvi.Caption);
                arrVal.Add(cvi.Value);
            }

            mArrCaption = arrCapt;
            mArrValue = arrVal;
        }

        /// <summary>
        /// Copies both arrays into new ArrayLists. Their lengths are not compared, so GetItem with
        /// an index valid in only one list throws ArgumentOutOfRangeException.
        /// </summary>
        public CaptionValueListAttribute(string[] arrCaption, object[] arrValue)
        {
            mArrCaption = new ArrayList(arrCaption);
            mArrValue = new ArrayList(arrValue);
        }

        public CaptionValueItem GetItem(int index)
        {
            // The caption entry is cast to string. An index outside either list throws from
            // ArrayList.
            return new CaptionValueItem((string)this.CaptionList[index], this.ValueList[index]);
        }

        public ArrayList CaptionList
        {
            // Returns the stored list itself, so a caller's edits change the attribute's contents.
            get { return mArrCaption; }
        }

        public ArrayList ValueList
        {
            get { return mArrValue; }
        }

        /// <summary>
        /// Gets the value list of a PropertyDescriptor. If the PropertyDescriptor does not have any CaptionValueListAttribute, 
        /// it returns null. Else, all CaptionValueItem are returned
        /// </summary>
        /// <param name="prop"></param>
        /// <returns></returns>
        public static CaptionValueListAttribute GetPropertyCaptionValueListAttribute(PropertyDescriptor prop)
        {
            CaptionValueListAttribute capValList = null;
            AttributeCollection attributes = AttributeUtil.GetAttributes(prop);

            foreach (Attribute att in attributes)
            {
                if (att.GetType() == typeof(CaptionValueListAttribute))
                {
                    capValList = ((CaptionValueListAttribute)att);
                    break;
                }
            }

            // Null here means the property has no CaptionValueListAttribute.
            return capValList;
        }

        public static ArrayList GetCaptionListOfProperty(PropertyDescriptor prop)
        {
            AttributeCollection attributes = AttributeUtil.GetAttributes(prop);

            foreach (Attribute att in attributes)
            {
                if (att.GetType() == typeof(CaptionValueListAttribute))
                {
                    return ((CaptionValueListAttribute)att).CaptionList;
                }
            }

            // A missing attribute yields a new, empty list on each call instead of null, so
            // callers can iterate without a check.
            return new ArrayList();
        }

        public static ArrayList GetValueListOfProperty(PropertyDescriptor prop)
        {
            AttributeCollection attributes = AttributeUtil.GetAttributes(prop);

            foreach (Attribute att in attributes)
            {
                if (att.GetType() == typeof(CaptionValueListAttribute))
                {
                    return ((CaptionValueListAttribute)att).ValueList;
                }
            }

            // As for captions, a missing attribute gives a fresh empty list.
            return new ArrayList();
        }
    }
}
