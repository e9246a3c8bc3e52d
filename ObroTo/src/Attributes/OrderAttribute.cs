/*
 * Gives properties a numeric position and, through CategoryOrderAttribute, a category position.
 * Lookups match the exact attribute type, so OrderAttribute.GetOrderOfProperty does not find a
 * CategoryOrderAttribute, and the category lookup ignores a plain OrderAttribute. A missing
 * attribute gives int.MaxValue.
 */
using System;

namespace ObroTo.Attributes
{
    public class OrderAttribute : Attribute
    {
        private int mPosition = int.MaxValue - 1;

        public OrderAttribute(int Position)
        {
            mPosition = Position;
        }

        public int Position
        {
            get { return mPosition; }
        }

        public static int GetPositionOfProperty(System.ComponentModel.PropertyDescriptor prop)
        {
            OrderAttribute attb = GetOrderOfProperty(prop);
            if (attb != null)
            {
                // For OrderAttribute(3), this returns 3.
                return attb.Position;
            }
            else
            {
                // Int.MaxValue places properties without an order after all ordered ones.
                return int.MaxValue;
            }
        }

        public static OrderAttribute GetOrderOfProperty(System.ComponentModel.PropertyDescriptor prop)
        {
            System.ComponentModel.AttributeCollection attributes = AttributeUtil.GetAttributes(prop);

            foreach (Attribute att in attributes)
            {
                if (att.GetType() == typeof(OrderAttribute))
                {
                    return (OrderAttribute)att;
                }
            }

            return null;
        }
    }

    public class CategoryOrderAttribute : OrderAttribute
    {
        public CategoryOrderAttribute(int Order) : base(Order) { }

        /// <summary>
        /// The new keyword hides the base static method. A call written as
        /// OrderAttribute.GetPositionOfProperty still runs the base version.
        /// </summary>
        public static new int GetPositionOfProperty(System.ComponentModel.PropertyDescriptor prop)
        {
            System.ComponentModel.AttributeCollection attributes = AttributeUtil.GetAttributes(prop);

            foreach (Attribute att in attributes)
            {
                if (att.GetType() == typeof(CategoryOrderAttribute))
                {
                    return ((CategoryOrderAttribute)att).Position;
                }
            }

            return System.Int32.MaxValue;
        }
    }
}
