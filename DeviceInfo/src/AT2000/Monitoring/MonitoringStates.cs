using System.Collections.Generic;

namespace DeviceInfo.AT2000.Monitoring
{
    /// <summary>
    /// List of possible monitoring states.
    /// </summary>
    public enum MonitoringStates
    {
        /// <summary>
        /// The monitoring state is unknown
        /// </summary>
        Unknown,
        /// <summary>
        /// The monitoring service is running.
        /// </summary>
        Running = 82, // 'R'
        /// <summary>
        /// The monitoring service is stopped.
        /// </summary>
        Stopped = 83, // 'S'
        /// <summary>
        /// The monitoring service is paused.
        /// </summary>
        Paused = 80, // 'P'
        /// <summary>
        /// The monitoring service encountered an error.
        /// </summary>
        Error = 69, // 'E'
        /// <summary>
        /// The datalogger is currently transfering data.
        /// </summary>
        Transferring = 85, // 'U' - Uploading
        /// <summary>
        /// The datalogger has finished to transfer its data.
        /// </summary>
        Transferred = 67 // 'C' - uploaded/complete
    }
}
