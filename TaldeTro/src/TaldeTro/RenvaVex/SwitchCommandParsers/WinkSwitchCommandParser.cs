/*
 * Encodes the wink switch status command: switch ID at data offset 4, tap at 6 and state at 8, all
 * covered by the ten-byte minimum.
 */
using System;
using TaldeTro.AvPacketManager;
using TaldeTro.AvDrarorenProtocol;
using TaldeTro.AvChannelManager;
using BrariLin;

namespace TaldeTro.RenvaVex.SwitchCommandParsers
{
    public class WinkSwitchCommandParser : SwitchCommandParser
    {
        public WinkSwitchCommandParser(DrarorenPacket Packet)
            : base(Packet) 
            {
			    // Stamps SetWinkSwitchStatus on every constructed parser, decoded ones included,
			    // after the base constructor has already checked it.
			    SubType = eSwitchCommandTypes.SetWinkSwitchStatus;
            }
        protected override eSwitchCommandTypes GetSubType()
        {
            return eSwitchCommandTypes.SetWinkSwitchStatus;
        }
        protected override int GetMinimumDataLen()
        {
            return 10;
        }
		
     	public enum eWinkSwitckStates
		{
             Off = 0x0000,
			Attenuate = 0x0001,
            On = 0x0002
		};
        public UInt16 WinkSwitchId
        {
            get { return GetUShort(4); }
            set { SetUShort(value, 4); }
        }
        public UInt16 WinkSwitchTap
        {
            get { return GetUShort(6); }
            set { SetUShort(value, 6); }
        }
        public eWinkSwitckStates WinkSwitchStatus
        {
            // Words other than 0, 1 or 2 are cast through as unnamed states.
            get { return (eWinkSwitckStates)GetUShort(8); }
            set { SetUShort((UInt16)value, 8); }
        }
    }
}
