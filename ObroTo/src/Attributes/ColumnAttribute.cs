/*
 * Describes how a property is shown as a list column: header text, width, sort order and
 * alignment. Properties with no ColumnAttribute, or with no explicit order, get int.MaxValue.
 * SortProperties then uses ColumnSorter to place ordered columns first by ascending Order and to
 * break ties by property name. GetPropertyColumnAttribute sets the column's Name from the
 * descriptor each time it is looked up.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;

namespace ObroTo.Attributes
{
    /// <summary>
    /// Represents all the Column item attributes
    /// </summary>
    public class ColumnAttribute : Attribute
    {
        private string mText;
        /// <summary>
        /// No constructor sets this field. It is filled in by GetPropertyColumnAttribute.
        /// </summary>
        private string mName;
        private int mOrder;
        private int mWidth;
        private HorizontalAlignment mHorAlign;

        /// <summary>
        /// Defaults give empty text, width 0, order int.MaxValue and left alignment.
        /// </summary>
        public ColumnAttribute() : this("", 0) { }
        /// <summary>
        /// Leaving out the order gives int.MaxValue, which places the column after every column
        /// with an explicit order.
        /// </summary>
        public ColumnAttribute(string text, int width ) : this(text,width,int.MaxValue,HorizontalAlignment.Left){}

        public ColumnAttribute(string text, int width, int order) : this(text, width, order, HorizontalAlignment.Left) { }

        public ColumnAttribute(string text,int width, HorizontalAlignment horAlign): this(text,width,int.MaxValue,horAlign ) { }

        public ColumnAttribute(string text, int width, int order, HorizontalAlignment horAlign)
        {
            this.mText = text;
            this.mWidth = width;
            this.mHorAlign = horAlign;
            this.mOrder = order;
        }

        public string Text
        {
            get { return mText; }
        }

        public int Order
        {
            get { return mOrder; }
        }

        public int Width
        {
            get { return mWidth; }
        }

        public string Name
        {
            get { return mName; }
            set { mName = value; }
        }

        public HorizontalAlignment TextHorizontalAlign
        {
            get { return mHorAlign; }
        }

        /// <summary>
        /// If the property does not have a ColumnAttribute, int.Max is returned
        /// </summary>
        /// <param name="prop"></param>
        /// <returns></returns>
        public static int GetOrderOfProperty(PropertyDescriptor prop)
        {
            // A property marked ColumnAttribute("Name", 80, 2) gives 2. A property without the
            // attribute gives int.MaxValue.
            ColumnAttribute attb = GetPropertyColumnAttribute(prop);

            if (attb != null)
                return attb.Order;
            else
                return int.MaxValue;
        }

        public static ColumnAttribute GetPropertyColumnAttribute(PropertyDescriptor prop)
        {
            AttributeCollection attributes = AttributeUtil.GetAttributes(prop);

            foreach (Attribute att in attributes)
            {
                if (att.GetType() == typeof(ColumnAttribute))
                {
                    ((ColumnAttribute)att).Name = prop.Name;
                    // The matching instance has its Name set in place before it is returned.
                    return (ColumnAttribute)att;
                }
            }

            return null;
        }

        public static PropertyDescriptor[] SortProperties(PropertyDescriptorCollection propDescs)
        {
            PropertyDescriptor[] props = new PropertyDescriptor[propDescs.Count];
            // Copies the collection into an array because Array.Sort needs one.
            for (int i = 0; i < props.Length; i++) props[i] = propDescs[i];
            
            // With orders A=2, B unset, C=1 and D unset, the result is C, A, B, D. B and D share
            // int.MaxValue and are ordered by name.
            Array.Sort(props, 0, props.Length, new ColumnSorter());
            
            return props;
        }

        public class ColumnSorter : IComparer
        {
            public int Compare(object x, object y)
            {
                PropertyDescriptor xDesc = (PropertyDescriptor)x;
                PropertyDescriptor yDesc = (PropertyDescriptor)y;

                int xOrder = ColumnAttribute.GetOrderOfProperty(xDesc);
                int yOrder = ColumnAttribute.GetOrderOfProperty(yDesc);

                // Equal orders fall back to String.Compare on the names, which is
                // culture-sensitive.
                if (xOrder > yOrder)
                    return 1;
                else if (xOrder == yOrder)
                    return String.Compare(xDesc.Name, yDesc.Name);
                else
                    return -1;
            }
        }
    }
}
