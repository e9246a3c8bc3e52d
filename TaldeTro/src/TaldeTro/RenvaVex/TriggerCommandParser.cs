/*
 * Encodes a trigger packet of two fixed data bytes: an acquisition count at offset 0 and a
 * reset-buffer flag at offset 1.
 */
using TaldeTro.AvPacketManager;
using TaldeTro.AvDrarorenProtocol;

namespace TaldeTro.RenvaVex
{
    public class TriggerCommandParser : DrarorenMessageParser
    {
        private const int MinDataLen = 2;

        public TriggerCommandParser(DrarorenPacket packet)
            : base(packet)
        {
            // New, empty packets are grown to two bytes so both fields can be written; received
            // packets keep their data.
            if (packet.DataLength == 0)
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
            return TriggerCommandParser.MessageType;
        }

        /// <summary>
        /// One byte, so counts run from 0 to 255.
        /// </summary>
        public byte AcquisitionCount
        {
            get
            {
                return GetByte(0);
            }
            set
            {
                SetByte(value, 0);
            }
        }

        /// <summary>
        /// Stored in the byte at offset 1 through the base class's bool helpers.
        /// </summary>
        public bool ResetBuffer
        {
            get
            {
                return GetBool(1);
            }
            set
            {
                SetBool(value,1);
            }
        }


        public static int IsCompatible(DrarorenPacket packet)
        {
            int lvl = 0;
            // Non-zero only for a fixed-length trigger packet with at least two data bytes.
            if (IsCompatible(packet, MessageType, MinDataLen, IsFixedLength))
            {
                lvl = GetParserDerivationLevel(typeof(RemoteIPCommitCommandParser));
            }
            return lvl;
        }

        public static DrarorenPacket.PacketType MessageType
        {
            get { return DrarorenPacket.PacketType.eTrigger; }
        }

        public static bool IsFixedLength
        {
            get { return true; }
        }

    }
}
