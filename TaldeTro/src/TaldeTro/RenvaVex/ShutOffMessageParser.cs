/*
 * Handles the shutoff-server message, which has no required data: MinDataLen is 0 and the section
 * is fixed-length. IsCompatible matches on the message type and returns the derivation level or 0.
 */
using TaldeTro.AvDrarorenProtocol;

namespace TaldeTro.RenvaVex
{
    public class ShutOffMessageParser : DrarorenMessageParser
    {
        private const int MinDataLen = 0;

        public ShutOffMessageParser(DrarorenPacket Packet)
            : base(Packet)
        {
            // Follows the same empty-packet setup as the other parsers. With a minimum of 0, the
            // requested size is zero.
            if (Packet.DataLength == 0)
            {
                SetDataSectionMinimumSize(GetMinimumDataLen());
            }
        }

        protected override int GetMinimumDataLen()
        {
            return MinDataLen;
        }

        public override DrarorenPacket.PacketType GetMessageType()
        {
            return MessageType;
        }

        public static int IsCompatible(DrarorenPacket packet)
        {
            if (DrarorenMessageParser.IsCompatible(packet, MessageType, MinDataLen, IsFixedLength))
                return DrarorenMessageParser.GetParserDerivationLevel(typeof(ShutOffMessageParser));
            else
                return 0;
        }

        public static DrarorenPacket.PacketType MessageType
        {
            get
            {
                return DrarorenPacket.PacketType.eShutoffServer;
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
