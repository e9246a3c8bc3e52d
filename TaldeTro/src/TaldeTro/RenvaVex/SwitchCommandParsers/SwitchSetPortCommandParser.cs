/*
 * Builds and decodes the switch commands ClearRPTP, SetRPTPExclusivly, ToggleRPTP and
 * AddRPTPToSelection, each carrying a single port word at data offset 4, which gives a six-byte
 * minimum. Kind selection mirrors SwitchGetCommandParser, but with this set of accepted kinds.
 */
using System;

using TaldeTro.AvPacketManager;
using TaldeTro.AvDrarorenProtocol;

namespace TaldeTro.RenvaVex.SwitchCommandParsers
{
    public class SwitchSetPortCommandParser : SwitchCommandParser
    {
        public SwitchSetPortCommandParser(DrarorenPacket Packet)
            : base(Packet) { }

        public SwitchSetPortCommandParser(DrarorenPacket Packet, eSwitchCommandTypes type)
            : base(Packet)
        {
            if (Packet.DataLength != 0)
            {
                //this constructor makes no sence for packet sent to AT2000.
                throw (new Exception("Constructor reserver for creation, not for decoding"));
            }

            // Only the four kinds accepted by IsTypeSupported may be stamped; any other throws.
            if (IsTypeSupported(type))
            {
                SubType = type;
            }
            else
            {
                throw (new Exception("Invalid sub switch command used"));
            }

        }
        protected override int GetMinimumDataLen()
        {
            return 6;
        }
        static private bool IsTypeSupported(eSwitchCommandTypes type)
        {
            bool RetVal = false;
            switch (type)
            {
                case eSwitchCommandTypes.ClearRPTP:
                case eSwitchCommandTypes.SetRPTPExclusivly:
                case eSwitchCommandTypes.ToggleRPTP:
                case eSwitchCommandTypes.AddRPTPToSelection:
                    RetVal = true;
                    break;
                default: break;
            }
            return RetVal;
        }

        /// <summary>
        /// Returns the stored sub-command when the packet has data and holds an accepted kind,
        /// otherwise SetRPTPExclusivly. The base constructor stamps this value on new packets and
        /// compares against it when decoding, rejecting packets of other kinds.
        /// </summary>
        protected override eSwitchCommandTypes GetSubType()
        {
            eSwitchCommandTypes type = eSwitchCommandTypes.SetRPTPExclusivly;
            if ((m_Packet.DataLength != 0) && IsTypeSupported(SubType))
            {
                type = SubType;
            }
            return type;
        }

        /// <summary>
        /// Word at offset 4, just after the sub-command word.
        /// </summary>
        public UInt16 PortNumber
        {
            get
            {
                return GetUShort(4);
            }
            set
            {
                SetUShort(value, 4);
            }
        }
    }
}
