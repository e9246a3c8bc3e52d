using System.Collections.Generic;

namespace DeviceInfo.Monitoring
{
    /// <summary>
    /// List of possible alarm severity levels.
    /// </summary>
    public enum AlarmSeverity : byte
    {
        /// <summary>
        /// The associated alarm got restored.
        /// </summary>
        Restore,
        /// <summary>
        /// The alarm is a simple message.
        /// </summary>
        Message,
        /// <summary>
        /// The alarm is a warning.
        /// </summary>
        Warning,
        /// <summary>
        /// The alarm is a minor alert.
        /// </summary>
        Minor,
        /// <summary>
        /// The alarm is a major alert.
        /// </summary>
        Major,
        /// <summary>
        /// The alarm is a critical alert.
        /// </summary>
        Critical,
        /// <summary>
        /// The alarm is something is really wrong.
        /// </summary>
        Trouble,
        /// <summary>
        /// The alarm severity is unknown.
        /// </summary>
        Unknown
    }
}
