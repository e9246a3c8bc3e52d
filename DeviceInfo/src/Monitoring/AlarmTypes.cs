using System.Collections.Generic;
using DeviceInfo.AT2000.Monitoring;

namespace DeviceInfo.Monitoring
{
    /// <summary>
    /// List of known alarm status.
    /// </summary>
    public enum AlarmTypes : ulong
    {
        /// <summary>
        /// Unknown alarm type.
        /// </summary>
        Unknown,

        /// <summary>
        /// System alarm.
        /// </summary>
        System,
        /// <summary>
        /// Ingress alarm.
        /// </summary>
        AT2X00Ingress,
        /// <summary>
        /// Performance alarm.
        /// </summary>
        AT2X00Performance
    }
}
