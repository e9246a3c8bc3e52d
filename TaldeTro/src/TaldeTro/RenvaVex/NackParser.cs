using System;
using ObroTo.BufferParser;

namespace TaldeTro.RenvaVex
{
	/// <summary>
	/// Summary description for NackParser.
	/// </summary>
	public class NackParser : DrarorenMessageParser
	{

		/// <summary>
		/// This enum describe all the Nack possible code that can be return from a
		/// Nack packet parser.
		/// </summary>
		public enum NackCodes
		{
			eFullPipe = 0x00,
			eBusySystem = 0x01,
			eNoLogon = 0x02,
			eNotSameMode = 0x03,
			eNoMaster = 0x04,
			eWaitRXSettings = 0x05,
			eAlreadyLoggedOn = 0x06,
			eCommandNotValid = 0x07,
			eCommandAlreadyExectued = 0x08,
			eModeAlreadyRunning = 0x09,
			eMultiUserSameMode = 0x0A,
			eBusyCopyingData = 0x0B,
			eTransferPacketError = 0x0C,
			eTransferCancelRequest = 0x0D,
			eFuturOption = 0x63,
		}

		/// <summary>
		/// Only an empty packet is given the one-byte default code.
		/// </summary>
		public NackParser(TaldeTro.AvDrarorenProtocol.DrarorenPacket Packet) : base (Packet)
		{
			// This will assure that the packet is intialize with default data
			if (Packet.DataLength == 0)
			{
				SetDataSectionMinimumSize(GetMinimumDataLen ()) ;
			}
		}

		#region Abstract override from DrarorenMessageParser
		public override TaldeTro.AvDrarorenProtocol.DrarorenPacket.PacketType GetMessageType ()
		{
			return MessageType ;
		}
		#endregion Abstract override from DrarorenMessageParser

		#region Virtual override from DrarorenMessageParser
		protected override int GetMinimumDataLen ()
		{
			return MinDataLen;
		}
		#endregion Virtual override from DrarorenMessageParser

		const int MinDataLen = 1;

		/// <summary>
		/// This Byte describe the Nack code.
		/// </summary>
		public byte NackValue
		{
			get
			{
				return GetByte (0);
			}
			set
			{
				SetByte (value, 0);
			}
		}

		/// <summary>
		/// Nack Code.
		/// </summary>
		public NackCodes NackCode
		{
			get
			{
				// NackValue and NackCode read the same byte 0; any byte value is cast to
				// NackCodes, listed or not.
				return (NackCodes) GetByte (0);
			}
			set
			{
				SetByte ((byte) value, 0);
			}
		}

		#region Static public method assessor
		/// <summary>
		/// Uses the one-byte minimum, so a Nack packet without its code byte does not match.
		/// </summary>
		static public int IsCompatible (TaldeTro.AvDrarorenProtocol.DrarorenPacket packet)
		{
			int Retour = 0;
			if (IsCompatible(packet, MessageType, MinDataLen, IsFixedLength) == true)
			{
				// The derivation level is determined by the following
				Retour = GetParserDerivationLevel(typeof(NackParser));
			}
			return Retour;
		}

		static public TaldeTro.AvDrarorenProtocol.DrarorenPacket.PacketType MessageType
		{
			get
			{
				return TaldeTro.AvDrarorenProtocol.DrarorenPacket.PacketType.eNack;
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
