using System;
using System.Collections;
using System.ComponentModel;

namespace ObroTo.Attributes
{
    /// <summary>
    /// A comparer that implements the IComparer interface.
    /// </summary>
    public class PropertySorter : IComparer
    {
        public PropertySorter() {
        }

        // Compares two PropertyDescriptor objects by using the CompareOrder method.
        public int Compare(Object x, Object y) {
            return CompareOrder(x, y);
        }

        // Created a comparer that compares the numeric values of the Order attribute 
        // bound to each object. If they are the same, it 
        // compares the strings alphabetically.
        public static int CompareOrder(object x, object y) {
            // The direct casts throw if anything other than PropertyDescriptor objects are sorted.
            PropertyDescriptor p1 = (PropertyDescriptor)x;
            PropertyDescriptor p2 = (PropertyDescriptor)y;

            int o1 = OrderAttribute.GetPositionOfProperty(p1);
            int o2 = OrderAttribute.GetPositionOfProperty(p2);
            
            // The orders are compared directly rather than by subtraction, so int.MaxValue cannot
            // overflow. Equal orders fall back to a culture-sensitive comparison of the names.
            if(o1 > o2)
                return 1;
            if(o1 == o2)
                return p1.Name.CompareTo(p2.Name);
            else
                return -1;
        }
	}
}
