using TaldeTro.AvChannelManager;

namespace TaldeTro.AvPacketManager
{
    /// <summary>
    /// A handler is the generic way to manage each individual socket
    /// stream
    /// </summary>
    public interface IPacketHandler
    {
        /// <summary>
        /// The function is called, as part of the Loading protocol software phase (GF_LOAD),
        /// when a new packet channel was created by the communication subsystem.
        /// </summary>
        /// <param name="Protocol">IProtocol Interface</param>
        void SetProtocolInterface(IProtocol Protocol);

        /// <summary>
        /// The function is called, as part of the Loading protocol software phase (GF_LOAD),
        /// when a new packet channel was created by the communication subsystem.
        /// </summary>
        /// <param name="PacketToSend">Packet To Send</param>
        /// <returns>true if successfull</returns>
        bool SendPacket(IPacket PacketToSend);

        /// <summary>
        /// Sets the Packet Event
        /// </summary>
        /// <param name="Event">Handler of Events</param>
        /// <returns>previous instance</returns>
        IPacketEvent SetPacketEvent(IPacketEvent Event);
    }
}
