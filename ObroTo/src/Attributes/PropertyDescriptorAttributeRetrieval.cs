using System;
using System.ComponentModel;

namespace ObroTo.Attributes
{
    /// <summary>
    /// Retrieves the attributes of a PropertyDescriptor.
    /// </summary>
    public class PropertyDescriptorAttributeRetrieval
    {   
        /// <summary>
        /// Abstract class. Do not construct a new instance.
        /// </summary>        
        protected PropertyDescriptorAttributeRetrieval() {
        }
        
        /// <summary>
        /// Return the AttributeCollection for this PropertyDescriptor
        /// Workaround CE .Net framework for achieving this functionality without security exceptions
        /// as normally thrown by GetPropertyInfo().
        /// </summary>
        /// <param name="pd">Property we're retrieving the attributes from</param>
        /// <returns>The attributes of the property</returns>
        public static AttributeCollection GetAttributes(PropertyDescriptor pd) {
            // On Windows CE the attributes are read by reflection. Elsewhere the descriptor's own
            // collection is used.
            if(Environment.OSVersion.Platform == PlatformID.WinCE){
                return GetAttributesCE(pd);
            } else {
                return GetAttributesNET(pd);
            }
        }
        
        protected static AttributeCollection GetAttributesCE(PropertyDescriptor pd) {
        	// Throws if the component type has no public property with this name, for example a
        	// synthetic descriptor.
        	object[] atts = pd.ComponentType.GetProperty(pd.Name).GetCustomAttributes(true);
        	Attribute[] attributes = new Attribute[atts.Length];
        	for(int i = 0; i < atts.Length; i++) {
        		// "as" leaves null in the slot for any entry that is not an Attribute.
        		attributes[i] = atts[i] as Attribute;
        	}
            return new AttributeCollection(attributes);
		}

        protected static AttributeCollection GetAttributesNET(PropertyDescriptor pd) {
        	return pd.Attributes;
        }
    }
}
