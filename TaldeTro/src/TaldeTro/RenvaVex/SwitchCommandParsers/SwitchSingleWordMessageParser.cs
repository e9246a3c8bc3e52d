/*
 * Extends the get command with a 16-bit result word at data offset 4 and raises the minimum data
 * length to six bytes to hold it; the sub-command checks are inherited from
 * SwitchGetCommandParser.
 */
using System;
using TaldeTro.AvPacketManager;
using TaldeTro.AvDrarorenProtocol;
using BrariLin;

namespace TaldeTro.RenvaVex.SwitchCommandParsers
{
    public class SwitchSingleWordMessageParser : SwitchGetCommandParser
    {
        public  SwitchSingleWordMessageParser(DrarorenPacket Packet)
            : base(Packet) { }

        protected override int GetMinimumDataLen()
        {
            return 6;
        }

        public UInt16 SwitchCommandResult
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
