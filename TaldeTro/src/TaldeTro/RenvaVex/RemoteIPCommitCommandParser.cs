/*
 * Parses and builds the remote TCP/IP command message, whose data section of at least 4 bytes
 * carries a subcommand in byte 2. A packet that arrives with no data is set up as a new outgoing
 * command: the section is sized to the minimum and the subcommand is set to Commit.
 */
using TaldeTro.AvDrarorenProtocol;

namespace TaldeTro.RenvaVex
{
    public class RemoteIPCommitCommandParser : DrarorenMessageParser
    {
        public enum SubCommands
        {
            Unused = 0,
            Commit = 1
        }

        private const int MinDataLen = 4;

        public RemoteIPCommitCommandParser(DrarorenPacket Packet)
            : base(Packet)
        {
            // Only an empty packet is set up. A packet that already has data keeps its bytes and
            // its subcommand.
            if (m_Packet.DataLength == 0)
            {
                SetDataSectionMinimumSize(GetMinimumDataLen());
                SubType = SubCommands.Commit;
            }
        }

        public override DrarorenPacket.PacketType GetMessageType()
        {
            return MessageType;
        }

        protected override int GetMinimumDataLen()
        {
            return MinDataLen;
        }

        /// <summary>
        /// Byte 2 is cast to SubCommands: 0 reads as Unused and 1 as Commit.
        /// </summary>
        public SubCommands SubType
        {
            get
            {
                return (SubCommands)GetByte(2);
            }
            set
            {
                SetByte((byte)value, 2);
            }
        }

        /// <summary>
        /// Returns the derivation level for a fixed-length packet of this message type with at
        /// least 4 bytes of data. Otherwise it returns 0.
        /// </summary>
        public static int IsCompatible(DrarorenPacket packet)
        {
            if (DrarorenMessageParser.IsCompatible(packet, MessageType, MinDataLen, IsFixedLength))
                return DrarorenMessageParser.GetParserDerivationLevel(typeof(RemoteIPCommitCommandParser));
            else
                return 0;
        }

        public static DrarorenPacket.PacketType MessageType
        {
            get
            {
                return DrarorenPacket.PacketType.eRemoteTCPIPCommand;
            }
        }

        public static bool IsFixedLength
        {
            get
            {
                return true;
            }
        }

    }
}
