using TaldeTro.AvDrarorenProtocol;

namespace TaldeTro.RenvaVex
{
	/// <summary>
	/// A DCP packet from the unit, handed as it is to the notification callback.
	/// </summary>
	public class DCPCommandParser : DrarorenMessageParser
	{
		public DCPCommandParser(DrarorenPacket Packet) : base(Packet)
		{
		}

		public override DrarorenPacket.PacketType GetMessageType()
		{
			return DrarorenPacket.PacketType.eDCP;
		}
	}
}
