using System.Collections;

namespace ObroTo.Xml
{
    public enum ConnectionTypes
    {
        Unknown,
        Serial,
        TcpIp
    }

    /// <summary>
    /// A named connection to a device, with its settings by name.
    /// </summary>
    public interface IConnectionInfo
    {
        string Name { get; }

        ConnectionTypes Type { get; }

        Hashtable Settings { get; }
    }

    /// <summary>
    /// The link-level identifiers and retry policy of an AT instrument connection.
    /// </summary>
    public interface IAtConnectionInfo
    {
        byte LocalIdentifier { get; }

        byte DistantIdentifier { get; }

        byte RetryCount { get; }

        /// <summary>Milliseconds.</summary>
        uint RetryDelay { get; }
    }

    public interface ITcpIpConnectionInfo
    {
        string HostName { get; }

        ushort Port { get; }
    }

    public interface ISerialConnectionInfo
    {
        string ComPort { get; }

        uint BaudRate { get; }
    }

    public interface IAtTcpIpConnectionInfo : IAtConnectionInfo, ITcpIpConnectionInfo
    {
    }

    public interface IAtSerialConnectionInfo : IAtConnectionInfo, ISerialConnectionInfo
    {
    }

    /// <summary>
    /// Keeps a second record of the TCP/IP devices of a device list, by identifier.
    /// </summary>
    public interface IAvDeviceSaver
    {
        uint CreateNewDeviceIndex(AvDeviceConfigurations configurations);

        bool DeviceExists(uint id, AvDeviceConfigurations configurations);

        void UpdateDeviceEntry(uint id, string name, string host, ushort port);
    }
}
