namespace DeviceInfo.AT2000.Monitoring
{
    /// <summary>
    /// Describes monitoring types.
    /// </summary>
    public enum MonitoringTypes : byte
    {
        /// <summary>
        /// Analog monitoring
        /// </summary>
        Analog,
        /// <summary>
        /// Digital monitoring
        /// </summary>
        Digital,
        /// <summary>
        /// Ingress monitoring
        /// </summary>
        Ingress,
        /// <summary>
        /// Unknown monitoring types.
        /// </summary>
        Unknown
    }
}
