/*
 * Parser for the eLogon packet, a fixed-length message with at least 1 data byte. The constructor
 * gives an empty packet that one-byte minimum, and IsCompatible scores matching packets by
 * derivation level.
 */
namespace TaldeTro.RenvaVex
{
	/// <summary>
	/// Summary description for LogonParser.
	/// </summary>
	public class LogonParser : DrarorenMessageParser
	{
		/// <summary>
		/// A packet without data is sized to GetMinimumDataLen, 1 byte, so that byte can be read
		/// and written before anything else fills it.
		/// </summary>
		public LogonParser(TaldeTro.AvDrarorenProtocol.DrarorenPacket Packet) : base (Packet)
		{
			// This will assure that the packet is intialize with default data
			if (Packet.DataLength == 0)
			{
				SetDataSectionMinimumSize(GetMinimumDataLen ()) ;
			}
		}

		#region Abstract override from DrarorenMessageParser
		protected override int GetMinimumDataLen ()
		{
			return MinimumDataLength;
		}

		public override TaldeTro.AvDrarorenProtocol.DrarorenPacket.PacketType GetMessageType ()
		{
			return MessageType ;
		}
		#endregion Abstract override from DrarorenMessageParser

		#region Static public method assessor
		/// <summary>
		/// Returns 0 when the packet does not match the type, length or fixed-length rule,
		/// otherwise this parser's derivation level.
		/// </summary>
		static public int IsCompatible(TaldeTro.AvDrarorenProtocol.DrarorenPacket packet)
		{
			int Retour = 0;
			if (IsCompatible(packet, MessageType, MinimumDataLength, IsFixedLength) == true)
			{
				// The derivation level is determined by the following
				Retour = GetParserDerivationLevel(typeof(LogonParser));
			}
			return Retour;
		}

		static public TaldeTro.AvDrarorenProtocol.DrarorenPacket.PacketType MessageType
		{
			get
			{
				return TaldeTro.AvDrarorenProtocol.DrarorenPacket.PacketType.eLogon;
			}
		}

		static public bool IsFixedLength
		{
			get
			{
				return true;
			}
		}

		static public int MinimumDataLength
		{
			get
			{
				return 1;
			}
		}
		#endregion Static public method assessors
	}
}
