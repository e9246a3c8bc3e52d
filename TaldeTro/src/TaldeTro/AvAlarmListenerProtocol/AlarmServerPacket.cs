using TaldeTro.AvDrarorenProtocol;

namespace TaldeTro.AvAlarmListenerProtocol
{
    /// <summary>
    /// A packet of the alarm listener. Alarms come as monitoring packets in Draroren frames (see
    /// the monitoring parsers), so the frame and its parsing are DrarorenPacket's. Nothing in the
    /// program starts the alarm listener.
    /// </summary>
    public class AlarmServerPacket : DrarorenPacket
    {
    }
}
