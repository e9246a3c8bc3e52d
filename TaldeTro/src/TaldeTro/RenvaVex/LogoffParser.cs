/*
 * Parser for the data-less eLogoff packet. IsCompatible scores a packet by derivation level when
 * it matches this type as fixed length with a minimum of zero data bytes.
 */
namespace TaldeTro.RenvaVex
{
	/// <summary>
	/// Summary description for LogoffParser.
	/// </summary>
	public class LogoffParser : DrarorenMessageParser
	{
		public LogoffParser(TaldeTro.AvDrarorenProtocol.DrarorenPacket Packet) : base (Packet)
		{
		}

		#region Abstract override from DrarorenMessageParser
		public override TaldeTro.AvDrarorenProtocol.DrarorenPacket.PacketType GetMessageType ()
		{
			return MessageType ;
		}
		#endregion Abstract override from DrarorenMessageParser

		#region Static public method assessor
		/// <summary>
		/// Returns 0 when the packet does not match, otherwise this parser's derivation level.
		/// </summary>
		static public int IsCompatible(TaldeTro.AvDrarorenProtocol.DrarorenPacket packet)
		{
			int Retour = 0;
			if (IsCompatible(packet, MessageType, MinimumDataLength, IsFixedLength) == true)
			{
				// The derivation level is determined by the following
				Retour = GetParserDerivationLevel(typeof(LogoffParser));
			}
			return Retour;
		}

		static public TaldeTro.AvDrarorenProtocol.DrarorenPacket.PacketType MessageType
		{
			get
			{
				return TaldeTro.AvDrarorenProtocol.DrarorenPacket.PacketType.eLogoff;
			}
		}

		static public bool IsFixedLength
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Zero, so a packet carrying no data still qualifies.
		/// </summary>
		static public int MinimumDataLength
		{
			get
			{
				return 0;
			}
		}
		#endregion Static public method assessors
	}
}
