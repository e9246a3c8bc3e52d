/*
 * Reuses the port-list layout of SwitchPortListMessageParser unchanged; it only expects, and
 * stamps on new packets, the GetListOfAvailableRPTP sub-command.
 */
using TaldeTro.AvPacketManager;
using TaldeTro.AvDrarorenProtocol;
namespace TaldeTro.RenvaVex.SwitchCommandParsers
{
    public class SwitchAvailableListMessageParser : SwitchPortListMessageParser
    {
        public SwitchAvailableListMessageParser(DrarorenPacket Packet)
            : base(Packet) { }
        protected override eSwitchCommandTypes GetSubType()
        {
            return eSwitchCommandTypes.GetListOfAvailableRPTP;
        }
    }
}
