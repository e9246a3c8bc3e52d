using System;

using ObroTo.DataStructures;

namespace DeviceInfo
{
    /// <summary>
    /// A device is a general purpose class containing general description information.<br />
    /// This interface MUST be implemented in order to use the LWDeviceInfo API.
    /// </summary>
    public interface IDevice
    {
        #region Informative elements

        /// <summary>
        /// <ul>
        /// <li>SAFE: Gets a unique identifier for the device to whom this object refers</li>
        /// <li>EDITABLE: The unique identifier is determined on object creation</li>
        /// </ul>
        /// </summary>
        Guid Identifier { get; }

        /// <summary>
        /// <ul>
        /// <li>SAFE: Gets or sets the name of the device to whom this object refers</li>
        /// <li>EDITABLE: The device name is determined on object creation and may be changed by calling IDevice.SetProperty(CommonDeviceProperties.Name, object);</li>
        /// </ul>
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// <ul>
        /// <li>SAFE: Gets or sets the designer/manufacturer of the device to whom this object refers</li>
        /// <li>EDITABLE: The manufacturer name is determined on object creation and may be changed by calling IDevice.SetProperty(CommonDeviceProperties.Manufacturer, object);</li>
        /// </ul>
        /// </summary>
        string Manufacturer { get; set; }

        /// <summary>
        /// <ul>
        /// <li>SAFE: Gets or sets the model of the device to whom this object refers</li>
        /// <li>EDITABLE: The model is determined on object creation and may be changed by calling IDevice.SetProperty(CommonDeviceProperties.Model, object);</li>
        /// </ul>
        /// </summary>
        string Model { get; set; }

        /// <summary>
        /// <ul>
        /// <li>SAFE: Gets or sets the description of the device to whom this object refers</li>
        /// <li>EDITABLE: The description is determined on object creation and may be changed by calling IDevice.SetProperty(CommonDeviceProperties.Description, object);</li>
        /// </ul>
        /// </summary>
        string Description { get; set; }

        /// <summary>
        /// <ul>
        /// <li>SAFE: Returns the list of names for the possible properties</li>
        /// <li>EDITABLE: The property list may be extended by calling IDevice.SetProperty(string propertyName, object propertyValue) with a new property name</li>
        /// </ul>
        /// </summary>
        string[] PropertyNames { get; }

        /// <summary>
        /// Returns an object containing the requested property
        /// </summary>
        /// <param name="propertyName">Property name (you can use a custom prefix to add property namespaces)</param>
        /// <param name="objectToFill">Object container for the selected property</param>
        /// <returns>Returns the property of the specified type</returns>
        object GetProperty(string propertyName, object objectToFill);

        /// <summary>
        /// Sets a specific property using a generic object
        /// </summary>
        /// <param name="propertyName">Property name (you can use a custom prefix to add property namespaces)</param>
        /// <param name="propertyValue">Property value</param>
        void SetProperty(string propertyName, object propertyValue);

        /// <summary>
        /// Returns the string form of the property
        /// </summary>
        /// <param name="propertyName">Property name (you can use a custom prefix to add property namespaces)</param>
        /// <returns>String representation of the property</returns>
        string GetPropertyAsString(string propertyName);


        #endregion
    }
}
