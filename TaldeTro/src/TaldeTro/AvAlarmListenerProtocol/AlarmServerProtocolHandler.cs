/*
 * Hands each IProtocol request for the next packet in a buffer straight to
 * AlarmServerPacket.ParseNextPacket, so the channel layer can read the alarm server packet format.
 */
using TaldeTro.AvChannelManager;
using TaldeTro.AvPacketManager;

namespace TaldeTro.AvAlarmListenerProtocol
{
    public class AlarmServerProtocolHandler : IProtocol
    {
        public AlarmServerProtocolHandler()
        {

        }

        #region IProtocol Members

        public IPacket ParseNextPacket(IMultipleBuffer buffer)
        {
            return AlarmServerPacket.ParseNextPacket(buffer);
        }

        #endregion
    }
}
