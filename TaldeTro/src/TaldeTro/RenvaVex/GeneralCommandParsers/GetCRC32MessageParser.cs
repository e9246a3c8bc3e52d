/*
 * Reads and writes the CRC32 reply: a 4-byte checksum at offset 4 and a 4-byte file length at
 * offset 8. It shares the GetFileCRC32 sub type with GetCRC32CommandParser. IsCompatible tells the
 * two apart only by this class's 12-byte minimum and its fixed-length flag of true.
 */
using System;

namespace TaldeTro.RenvaVex.GeneralCommandParsers
{
	public class GetCRC32MessageParser : GeneralMessageParser 
	{
		/// <summary>
		/// 12 is the end of FileLength, which occupies bytes 8 to 11.
		/// </summary>
		const int MinDataLen = 12;

		public GetCRC32MessageParser(AvDrarorenProtocol.DrarorenPacket Packet)
			: base(Packet)
		{
		}

		protected override int GetMinimumDataLen()
		{
			return GetCRC32MessageParser.MinDataLen;
		}

		protected override eGeneralMessageTypes GetSubType()
		{
			return GetCRC32MessageParser.SubMessageType;
		}

		public UInt32 CRC32
		{
			get
			{
				
				return GetUint32(4);
			}
			set
			{
				SetUint32(value,4);
			}
		}

		public UInt32 FileLength
		{
			get
			{
				
				return GetUint32(8);
			}
			set
			{
				SetUint32(value,8);
			}
		}

        public new static int IsCompatible(AvDrarorenProtocol.DrarorenPacket packet)
		{
			int returnValue = 0;
			if(GeneralMessageParser.IsCompatible(packet,GetCRC32MessageParser.SubMessageType,GetCRC32MessageParser.MinDataLen,GetCRC32MessageParser.IsFixedLength))
			{
				returnValue = DrarorenMessageParser.GetParserDerivationLevel(typeof(GetCRC32MessageParser));
			}
			return returnValue;
		}

		public new static eGeneralMessageTypes SubMessageType
		{
			get
			{
				return eGeneralMessageTypes.GetFileCRC32;
			}
		}

		public new static bool IsFixedLength
		{
			get
			{
				return true;
			}
		}
	}
}
