/*
 * Wraps a fixed-length system error packet with at least one data byte; apart from type matching
 * it adds no accessors.
 */
using TaldeTro.AvChannelManager;
using TaldeTro.AvPacketManager;
using TaldeTro.AvDrarorenProtocol;
using BrariLin;

namespace TaldeTro.RenvaVex
{
	public class SystemErrorMessageParser : DrarorenMessageParser
	{
		private const int MinDataLen = 1;

		public SystemErrorMessageParser(DrarorenPacket Packet) : base(Packet)
		{
			// Only an empty packet is grown to the one-byte minimum, so received data is not
			// resized.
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
			return SystemErrorMessageParser.MessageType;
		}

        public static int IsCompatible(DrarorenPacket packet)
        {
            int lvl = 0;
            // Returns a non-zero level only for a fixed-length system error packet that meets the
            // one-byte minimum.
            if (IsCompatible(packet, MessageType, MinDataLen, IsFixedLength))
            {
                lvl = GetParserDerivationLevel(typeof(SystemErrorMessageParser));
            }
            return lvl;
        }
        public static DrarorenPacket.PacketType MessageType
        {
            get { return DrarorenPacket.PacketType.eSystemError; }
        }
	
        public static bool IsFixedLength
        {
            get { return true; }
        }

	}
}
