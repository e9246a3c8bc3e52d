using TaldeTro.AT2000Communications;
using TaldeTro.AvChannelManager;
using TaldeTro.AvPacketManager;

namespace TaldeTro.CommunicationChannelManager
{
    /// <summary>
    /// Communication Channel Manager interface
    /// </summary>
    internal interface ICommunicationChannelManager
        :IConnectionEvent
        ,IChannelCreatorCreator
    {
        /// <summary>
        /// Gets the packet handler.
        /// </summary>
        /// <returns>IPacketHandler.</returns>
        IPacketHandler GetPacketHandler();

        /// <summary>
        /// Sets the traffic watcher.
        /// </summary>
        /// <param name="watcher">The watcher.</param>
        void SetTrafficWatcher( ITrafficWatcher watcher );

        /// <summary>
        /// Gets the reboot channel manager.
        /// </summary>
        /// <returns>IChannelManager.</returns>
        IChannelManager GetRebootChannelManager();

        /// <summary>
        /// Opens the connection.
        /// </summary>
        /// <param name="Manager">The manager.</param>
        /// <param name="PacketEventHandler">The packet event handler.</param>
        void OpenConnection(ICommunicationChannelManagerEvents Manager, IPacketEvent PacketEventHandler );

        /// <summary>
        /// Closes the connection.
        /// </summary>
        void CloseConnection();
    }
}
