using System.Collections.Generic;

namespace DeviceInfo.AT2000.Monitoring
{
    /// <summary>
    /// List of known alarm levels associated to a monitoring device.
    /// </summary>
    public enum AlarmLevels : byte
    {
        /// <summary>
        /// The alarm is minor.
        /// </summary>
        Minor,
        /// <summary>
        /// The alarm is major.
        /// </summary>
        Major = 2,
        /// <summary>
        /// Link could not be established with the device.
        /// </summary>
        LinkLoss = 4,
        /// <summary>
        /// No alarm was triggered.
        /// </summary>
        NoAlarm = 254,
        /// <summary>
        /// The error associated trigged again.
        /// </summary>
        Restore = 255
    }
}
