using System.Collections.Generic;

namespace DeviceInfo
{
    /// <summary>
    /// List of common device properties
    /// </summary>
    public enum CommonDeviceProperties
    {
        /// <summary>
        /// cf: IDevice.Identifier
        /// </summary>
        Identifier,
        /// <summary>
        /// cf: IDevice.Name
        /// </summary>
        Name,
        /// <summary>
        /// cf: IDevice.Manufacturer
        /// </summary>
        Manufacturer,
        /// <summary>
        /// cf: IDevice.Model
        /// </summary>
        Model,
        /// <summary>
        /// cf: IDevice.Description
        /// </summary>
        Description,
        /// <summary>
        /// A unique identified for this device
        /// </summary>
        SerialNumber,
        /// <summary>
        /// defines the type of remote interface (serial/ethernet@COM:1+x;opt3)
        /// </summary>
        RemoteInterfaceType,
        /// <summary>
        /// serial connection settings (baud rate)
        /// </summary>
        SerialConnectionSettings,
        /// <summary>
        /// ethernet connection settings (host ip@tcp:1092+x;opt1-2)
        /// </summary>
        EthernetConnectionSettings
    }
}
