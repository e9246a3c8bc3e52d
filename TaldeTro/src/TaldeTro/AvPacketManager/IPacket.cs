namespace TaldeTro.AvPacketManager
{
    /// <summary>
    /// Description of IPacket.
    /// </summary>
    public interface IPacket
    {
        /// <summary>
        /// Gets a buffer that represents the formated abstract packet
        /// for transmission
        /// </summary>
        /// <returns></returns>
        byte[] GetMessageBuffer();

        /// <summary>
        /// Gets the AV acknowledgment packet if one is expected is this packet is sent
        /// </summary>
        /// <returns>IPacket.</returns>
        IPacket GetAckPacket();
    }
}
