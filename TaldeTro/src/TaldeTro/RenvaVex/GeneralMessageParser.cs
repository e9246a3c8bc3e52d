using System;
using TaldeTro.AvDrarorenProtocol;
using TaldeTro.RenvaVex.GeneralCommandParsers;

namespace TaldeTro.RenvaVex
{
	/// <summary>
	/// Base of the general command packets. Every one starts with a 4-byte general header: bytes
	/// 0..1 base header, byte 2 the sub type (eGeneralMessageTypes), byte 3 reserved; the fields of
	/// the sub types start at offset 4. The sub type is also kept in the packet header's SubType.
	/// </summary>
	public class GeneralMessageParser : DrarorenMessageParser
	{
		private const int GeneralHeaderLen = 4;
		private const int SubTypeOffset = 2;

		public GeneralMessageParser(DrarorenPacket Packet) : base(Packet)
		{
			// A new packet is sized to the header and stamped with this parser's sub type; a
			// received one must carry it, unless this parser takes any sub type.
			if (m_Packet.DataLength == 0)
			{
				SetDataSectionMinimumSize(GetMinimumDataLen());
				SubType = GetSubType();
			}
			else if ((GetSubType() != eGeneralMessageTypes.None) && (SubType != GetSubType()))
			{
				string lsMessage = String.Format("Packet can't be decoded: {0} packet in {1} parser",
					SubType.ToString(), GetSubType().ToString());
				throw new Exception(lsMessage);
			}
		}

		#region DrarorenMessageParser overrides
		public override DrarorenPacket.PacketType GetMessageType()
		{
			return MessageType;
		}

		protected override int GetMinimumDataLen()
		{
			return GeneralHeaderLen;
		}
		#endregion

		protected virtual eGeneralMessageTypes GetSubType()
		{
			return eGeneralMessageTypes.None;
		}

		public eGeneralMessageTypes SubType
		{
			get
			{
				return (eGeneralMessageTypes)GetByte(SubTypeOffset);
			}
			set
			{
				m_Packet.SubType = (byte)value;
				SetByte((byte)value, SubTypeOffset);
			}
		}

		#region static members
		/// <summary>
		/// None for a null packet, a packet of another type or one shorter than the general header.
		/// </summary>
		public static eGeneralMessageTypes GetSubType(DrarorenPacket packet)
		{
			eGeneralMessageTypes returnValue = eGeneralMessageTypes.None;
			if ((packet != null) && (packet.Type == MessageType) && (packet.DataLength >= GeneralHeaderLen))
			{
				returnValue = new GeneralMessageParser(packet).SubType;
			}
			return returnValue;
		}

		public static bool IsCompatible(DrarorenPacket packet, eGeneralMessageTypes subType, int minimumDataLen, bool fixedLength)
		{
			return DrarorenMessageParser.IsCompatible(packet, MessageType, minimumDataLen, fixedLength)
				&& (GetSubType(packet) == subType);
		}

		public static int IsCompatible(DrarorenPacket packet)
		{
			int returnValue = 0;
			if (DrarorenMessageParser.IsCompatible(packet, MessageType, GeneralHeaderLen, IsFixedLength))
			{
				returnValue = GetParserDerivationLevel(typeof(GeneralMessageParser));
			}
			return returnValue;
		}

		public static DrarorenPacket.PacketType MessageType
		{
			get { return DrarorenPacket.PacketType.eGeneralCommand; }
		}

		public static eGeneralMessageTypes SubMessageType
		{
			get { return eGeneralMessageTypes.None; }
		}

		public static bool IsFixedLength
		{
			get { return false; }
		}
		#endregion
	}
}
