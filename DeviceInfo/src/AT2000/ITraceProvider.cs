namespace DeviceInfo.AT2000
{
    /// <summary>
    /// Interface for a trace provider
    /// </summary>
	public interface ITraceProvider
	{
        /// <summary>
        /// Gets a 16bits trace from a trace provider
        /// </summary>
        /// <returns>short[] trace data</returns>
		short[] GetTrace();
	}
}
