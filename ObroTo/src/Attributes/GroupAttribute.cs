using System;
using System.ComponentModel;

namespace ObroTo.Attributes
{
    /// <summary>
    /// Assign the property to a group of values
    /// </summary>
    public class GroupAttribute : System.Attribute
    {
        private string mGroupID;
        private string mParentGroupID;
        private string mGroupCaption;

        //Order of no order is int.MaxValue
        private int mGroupOrder = int.MaxValue;

        /// <summary>
        /// Construct a new GroupAttribute
        /// </summary>
        /// <param name="parentGroupID">ID of the parent group (top-level if none)</param>
        /// <param name="groupID">ID of this group, if same then same instance is used.</param>
        /// <param name="groupCaption">Caption of this group</param>
        public GroupAttribute( string parentGroupID, string groupID, string groupCaption )
        {
            mParentGroupID = parentGroupID;
            mGroupID = groupID;
            mGroupCaption = groupCaption;
        }

        /// <summary>
        /// Construct a new GroupAttribute
        /// </summary>
        /// <param name="parentGroupID">ID of the parent group (top-level if none)</param>
        /// <param name="groupID">ID of this group, if same then same instance is used.</param>
        /// <param name="groupCaption">Caption of this group</param>
        /// <param name="groupOrder">Order of this group (if not assigned at end)</param>
        public GroupAttribute(string parentGroupID, string groupID, string groupCaption, int groupOrder)
        {
            mParentGroupID = parentGroupID;
            mGroupID = groupID;
            mGroupCaption = groupCaption;
            // Only this constructor sets an explicit order. The three-argument form keeps
            // int.MaxValue.
            mGroupOrder = groupOrder;
        }

        /// <summary>
        /// Retrieve the ID of this group
        /// </summary>
        public string GroupID
        {
            get
            {
                return mGroupID;
            }
        }

        /// <summary>
        /// Retrieve the ID of the parent group
        /// </summary>
        public string ParentGroupID
        {
            get
            {
                return mParentGroupID;
            }
        }

        /// <summary>
        /// Retrieve the Caption of this group
        /// </summary>
        public string GroupCaption
        {
            get
            {
                return mGroupCaption;
            }
        }

        /// <summary>
        /// Retrieve the Position of this particular group in relation to others in same parent. Where number say 6 it will have higher position than 5
        /// </summary>
        public int GroupOrder
        {
            get
            {
                return mGroupOrder;
            }
        }

        /// <summary>
        /// Retrieve the GroupAttribute of this PropertyDescriptor
        /// If none is found it will return null
        /// </summary>
        /// <param name="prop">Property we're retrieving the attribute from</param>
        /// <returns>GroupAttribute or null if none found</returns>
        public static GroupAttribute GetPropertyGroupAttribute(System.ComponentModel.PropertyDescriptor prop)
        {
            System.ComponentModel.AttributeCollection atts = AttributeUtil.GetAttributes(prop);
            foreach (System.Attribute att in atts)
            {
                // This uses an exact type match, so a subclass of GroupAttribute is not found
                // here. FormatValidatorAttribute and ModifierAttribute lookups use "is" and do
                // accept subclasses.
                if (att.GetType() == typeof(GroupAttribute))
                {
                    GroupAttribute val = (GroupAttribute)att;
                    return val;
                }
            }
            return null;
        }

        /// <summary>
        /// Retrieve the GroupCaption of this PropertyDescriptor
        /// If none is found it will return the name of the property defined in code
        /// </summary>
        /// <param name="prop">Property we're retrieving the attribute from</param>
        /// <returns>Caption of group or name of property if none defined</returns>
        public static string GetGroupCaptionOfProperty(System.ComponentModel.PropertyDescriptor prop)
        {
            // This repeats the exact-type search of GetPropertyGroupAttribute. The property name
            // is the fallback caption when no group is found.
            System.ComponentModel.AttributeCollection atts = AttributeUtil.GetAttributes(prop);
            foreach (System.Attribute att in atts)
            {
                if (att.GetType() == typeof(GroupAttribute))
                {
                    GroupAttribute val = (GroupAttribute)att;
                    return val.GroupCaption;
                }
            }
            // This is the code name of the property, not a display name.
            return prop.Name;
        }

        /// <summary>
        /// Support for group ordering, Get the order of the group requested, if no order defined returns int.MaxValue
        /// </summary>
        /// <param name="prop">Property we're retrieving the order from</param>
        public static int GetGroupOrderOfProperty(System.ComponentModel.PropertyDescriptor prop)
        {
            // The int.MaxValue fallback matches the default of an unordered group, so a property
            // with no group sorts the same as an unordered group.
            System.ComponentModel.AttributeCollection atts = AttributeUtil.GetAttributes(prop);
            foreach (System.Attribute att in atts)
            {
                if (att.GetType() == typeof(GroupAttribute))
                {
                    GroupAttribute val = (GroupAttribute)att;
                    return val.GroupOrder;
                }
            }
            // Same value as the mGroupOrder default, so ungrouped and unordered properties sort
            // together at the end.
            return int.MaxValue;
        }
    }
}
