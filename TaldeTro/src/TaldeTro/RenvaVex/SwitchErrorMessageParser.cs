/*
 * Wraps a fixed-length switch error packet whose data section holds at least one byte; it adds no
 * field accessors of its own.
 */
using TaldeTro.AvPacketManager;
using TaldeTro.AvDrarorenProtocol;
using TaldeTro.AvChannelManager;

namespace TaldeTro.RenvaVex
{
    public class SwitchErrorMessageParser : DrarorenMessageParser
    {
        private const int MinDataLen = 1;
        public SwitchErrorMessageParser(DrarorenPacket Packet)
            : base(Packet)
        {
            // Only an empty packet is sized to the one-byte minimum; a decoded packet is left as
            // received.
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
            return SwitchErrorMessageParser.MessageType;
        }
        public static int IsCompatible(DrarorenPacket packet)
        {
            int lvl = 0;
            // Returns this type's derivation level when the packet is a fixed-length switch error
            // with at least one data byte, or 0 otherwise.
            if (IsCompatible(packet, MessageType, MinDataLen, IsFixedLength))
            {
                lvl = GetParserDerivationLevel(typeof(SwitchErrorMessageParser));
            }
            return lvl;
        }
        public static DrarorenPacket.PacketType MessageType
        {
            get { return DrarorenPacket.PacketType.eSwitchError; }
        }
        public static bool IsFixedLength
        {
            get { return true; }
        }

    }
}
