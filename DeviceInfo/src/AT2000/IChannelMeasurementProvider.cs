using ObroTo.DataStructures;

namespace DeviceInfo.AT2000
{
    /// <summary>
    /// Defines an object or device which provides measurements for channels
    /// </summary>
    public interface IChannelMeasurementProvider
    {
        /// <summary>
        /// Gets all channel measurements
        /// </summary>
        /// <returns>An array of channel measurements</returns>
        ChannelMeasurement[] GetChannelMeasurements();

        /// <summary>
        /// Gets the number of channels managed
        /// </summary>
        /// <returns>The number of channels</returns>
        short GetNumberOfChannels();
    }
}
