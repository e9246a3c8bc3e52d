using System;

using DeviceInfo.AT2000;
using ObroTo.BufferParser;

namespace TaldeTro.RenvaVex
{
	/// <summary>
	/// Summary description for NewModeCommandParser.
	/// </summary>
	public class NewModeCommandParser : DrarorenMessageParser
	{
		public override TaldeTro.AvDrarorenProtocol.DrarorenPacket.PacketType GetMessageType ()
		{
			return MessageType ;
		}

		public NewModeCommandParser(TaldeTro.AvDrarorenProtocol.DrarorenPacket Packet) : base (Packet)
		{
			// This will assure that the packet is intialize with default data
			if (Packet.DataLength == 0)
			{
				SetDataSectionMinimumSize(GetMinimumDataLen ()) ;
			}
		}

		#region Virtual override from DrarorenMessageParser
		protected override int GetMinimumDataLen ()
		{
			return MinDataLen;
		}
		#endregion Virtual override from DrarorenMessageParser

		const int MinDataLen = 1;

		/// <summary>
		/// This Byte describe the New Mode number.
		/// </summary>
		public eAT2000Modes ModeNumber
		{
			get
			{
				// The mode is the single data byte; any byte value is cast to eAT2000Modes.
				return (eAT2000Modes) GetByte (0);
			}
			set
			{
				SetByte ((byte) value, 0);
			}
		}

		#region Static public method assessor
		/// <summary>
		/// Returns zero on mismatch, otherwise the derivation level used to choose among parsers
		/// for the same packet.
		/// </summary>
		static public int IsCompatible (TaldeTro.AvDrarorenProtocol.DrarorenPacket packet)
		{
			int Retour = 0;
			if (IsCompatible(packet, MessageType, MinDataLen, IsFixedLength) == true)
			{
				// The derivation level is determined by the following
				Retour = GetParserDerivationLevel(typeof(NewModeCommandParser));
			}
			return Retour;
		}

		static public TaldeTro.AvDrarorenProtocol.DrarorenPacket.PacketType MessageType
		{
			get
			{
				return TaldeTro.AvDrarorenProtocol.DrarorenPacket.PacketType.eNewMode;
			}
		}

		static public bool IsFixedLength
		{
			get
			{
				return true;
			}
		}
		#endregion Static public method assessors

	}
}
