/*
 * Wraps a transaction request message: the command is one byte at data offset 4 and the
 * transaction number is a 16-bit word at offset 5.
 */
using System;

using TaldeTro.AvPacketManager;
using TaldeTro.AvDrarorenProtocol;

namespace TaldeTro.RenvaVex.GeneralCommandParsers
{
    public class TransactionCommandParser : GeneralMessageParser
    {
        public TransactionCommandParser(DrarorenPacket Packet)
            : base(Packet)
        {
        }
        protected override int GetMinimumDataLen()
        {
            // Seven bytes end right after the transaction number word at offsets 5 and 6.
            return 7;
        }
        protected override eGeneralMessageTypes GetSubType()
        {
            return eGeneralMessageTypes.TransactionRequest;
        }

        public TransactionCommands TransactionCommand
        {
            get
            {
                // A byte that matches no defined TransactionCommands value is reported as Unknown
                // instead of being cast through.
                TransactionCommands Commands = TransactionCommands.Unknown;
                byte val = GetByte(4);
                if (System.Enum.IsDefined(typeof(TransactionCommands), (int)val))
                {
                    Commands = (TransactionCommands)val;
                }
                return Commands;
            }
            set
            {
                // Only the low byte of the enum value is stored.
                SetByte((byte)value, 4);
            }
        }
        public UInt16 TransactionNumber
        {
            get
            {
                return GetUShort(5);
            }
            set
            {
                SetUShort(value, 5);
            }
        }
    }
}
