using TaldeTro.AvChannelManager;

namespace TaldeTro.AvPacketManager
{
    /// <summary>
    /// The XP protocol interface information. It is used on every new
    /// channel creation to enable a link between the communication channel
    /// and the IPacketHandler (link communication packet level and below)
    /// </summary>
    public interface IProtocol
    {
        /// <summary>
        /// This function tries to parse the next packet. If the entire
        /// packet is available in the buffer, it returns an instance
        /// else (if the full data is not available) it returns null.
        /// </summary>
        /// <param name="buffer"></param>
        /// <returns></returns>
        IPacket ParseNextPacket(IMultipleBuffer buffer);
    }
}
