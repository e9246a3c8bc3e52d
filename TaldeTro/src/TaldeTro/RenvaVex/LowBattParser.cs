/*
 * Parser for the eBattlow packet, whose data holds one double at offset 0. An empty packet is
 * sized to the 8-byte minimum on construction, so BatteryVoltage can be set when building the
 * message, and IsCompatible scores matching packets by derivation level.
 */
using ObroTo.BufferParser;

namespace TaldeTro.RenvaVex
{
	/// <summary>
	/// Summary description for LowBattParser.
	/// </summary>
	public class LowBattParser : DrarorenMessageParser
	{
		/// <summary>
		/// Sizing applies only when the packet has no data, so data that was received is left as it
		/// is.
		/// </summary>
		public LowBattParser(TaldeTro.AvDrarorenProtocol.DrarorenPacket Packet) : base (Packet)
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

		/// <summary>
		/// Battery Voltage.
		/// </summary>
		public double BatteryVoltage
		{
			// Reads the double at offset 0, whose 8 bytes match MinimumDataLength.
			get
			{
				return GetDouble (0) ;
			}
			set
			{
				SetDouble (value, 0) ;
			}
		}

		#region Static public method assessor
		/// <summary>
		/// Returns 0 for a packet that is not eBattlow or is shorter than 8 bytes, otherwise the
		/// derivation level.
		/// </summary>
		static public int IsCompatible(TaldeTro.AvDrarorenProtocol.DrarorenPacket packet)
		{
			int Retour = 0;
			if (IsCompatible(packet, MessageType, MinimumDataLength, IsFixedLength) == true)
			{
				// The derivation level is determined by the following
				Retour = GetParserDerivationLevel(typeof(LowBattParser));
			}
			return Retour;
		}

		static public TaldeTro.AvDrarorenProtocol.DrarorenPacket.PacketType MessageType
		{
			get
			{
				return TaldeTro.AvDrarorenProtocol.DrarorenPacket.PacketType.eBattlow;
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
				return 8;
			}
		}
		#endregion Static public method assessors
	}
}
