using System;

namespace DeviceInfo
{
    /// <summary>
    /// A device center acts as a gateway to all devices known of the system.
    /// </summary>
    public interface IDeviceCenter
    {
        #region Readable elements

        /// <summary>
        /// Retrieve a device by its unique identifier
        /// </summary>
        /// <param name="deviceGuid">unique identifier</param>
        /// <returns>A device</returns>
        IDevice this[Guid deviceGuid] { get; }


        /// <summary>
        /// Retrieve a device by its name
        /// </summary>
        /// <param name="deviceName">device name</param>
        /// <returns>A device</returns>
        IDevice this[string deviceName] { get; }

        /// <summary>
        /// Give an array of all known devices
        /// </summary>
        IDevice[] Devices { get; }

        #endregion

        #region Writable elements
        
        /// <summary>
        /// Creates a new device from scracth.
        /// The IDeviceCenter is used to determine the object type
        /// </summary>
        /// <returns>A specific device</returns>
        IDevice CreateNewDevice();

        /// <summary>
        /// Adds a new device to the internal storage
        /// </summary>
        /// <param name="device">Device object to add</param>
        void AddDevice(IDevice device);

        /// <summary>
        /// Updates a known device.
        /// </summary>
        /// <param name="device">Device object to write</param>
        void UpdateDevice(IDevice device);

        /// <summary>
        /// Remove a device from the known device list
        /// </summary>
        /// <param name="deviceIdentifier">device unique identifier</param>
        void RemoveDevice(Guid deviceIdentifier);

        #endregion
    } // EoI
}
