using System;
using TaldeTro.AvChannelManager;

namespace TaldeTro.AvPacketManager
{
    /// <summary>
    /// This interface allows the packet manager respond to the communication
    /// channel with a packetized response.
    /// </summary>
    public interface IPacketEvent
    {
        /// <summary>
        /// This function is called when a new packet arrives. A response packet
        /// should be returned if the class can create a response.
        /// </summary>
        /// <param name="Packet">A received packet</param>
        /// <returns>A response packet. NULL if response was needed</returns>
        IPacket OnReceivedpacket(IPacket Packet);

        /// <summary>
        /// Called when the send operation has completed
        /// </summary>
        void OnSendCompleted();

        /// <summary>
        /// Called when an exception has occoured
        /// </summary>
        /// <param name="e">The exception object</param>
        void OnError(Exception e);
    }
}
