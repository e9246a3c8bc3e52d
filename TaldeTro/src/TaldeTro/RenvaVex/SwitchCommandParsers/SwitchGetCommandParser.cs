/*
 * Builds and decodes switch get commands of the four kinds accepted by IsTypeSupported, with only
 * the four-byte header as data. GetSubType feeds both the base constructor's check and
 * ExpectResponse.
 */
using System;

using TaldeTro.AvPacketManager;
using TaldeTro.AvDrarorenProtocol;

namespace TaldeTro.RenvaVex.SwitchCommandParsers
{
    public class SwitchGetCommandParser : SwitchCommandParser
    {
        public SwitchGetCommandParser(DrarorenPacket Packet)
            : base(Packet) { }
        public SwitchGetCommandParser(DrarorenPacket Packet, eSwitchCommandTypes type)
            : base(Packet)
        {
            // Any kind not accepted by IsTypeSupported throws; an accepted kind overwrites the
            // sub-command the base constructor stamped.
            if (IsTypeSupported(type))
            {
                SubType = type;
            }
            else
            {
                throw (new Exception("Invalid sub switch command used"));
            }
        }
        static private bool IsTypeSupported(eSwitchCommandTypes type)
        {
            bool RetVal = false;
            switch (type)
            {
                case eSwitchCommandTypes.GetCurrentRPTPNumber:
                case eSwitchCommandTypes.GetMaxNumberOfRPTP:
                case eSwitchCommandTypes.GetListOfSelectedRPTP:
                case eSwitchCommandTypes.GetListOfAvailableRPTP:
                    RetVal = true;
                    break;
                default: break;
            }
            return RetVal;
        }
        protected override int GetMinimumDataLen()
        {
            return 4;
        }
        protected override eSwitchCommandTypes GetSubType()
        {
            // Falls back to SetRPTPExclusivly while the packet is empty or holds an unaccepted
            // kind. When decoding, the base constructor compares the stored sub-command with this
            // result, so a packet holding any other kind is rejected.
            eSwitchCommandTypes type = eSwitchCommandTypes.SetRPTPExclusivly;
            if ((m_Packet.DataLength != 0) && IsTypeSupported(SubType))
            {
                type = SubType;
            }
            return type;
        }
        public override bool ExpectResponse
        {
            get
            {
                // A response is expected only when GetSubType yields a kind that IsTypeSupported
                // accepts.
                return (IsTypeSupported(GetSubType()));
            }
        }
    }
}
