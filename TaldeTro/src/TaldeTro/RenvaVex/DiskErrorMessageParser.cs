using TaldeTro.AvDrarorenProtocol;

namespace TaldeTro.RenvaVex
{
	/// <summary>
	/// A disk error packet from the unit, with a one-byte data section like the system error.
	/// </summary>
	public class DiskErrorMessageParser : DrarorenMessageParser
	{
		private const int MinDataLen = 1;

		public DiskErrorMessageParser(DrarorenPacket Packet) : base(Packet)
		{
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
			return DrarorenPacket.PacketType.eDiskError;
		}
	}
}
