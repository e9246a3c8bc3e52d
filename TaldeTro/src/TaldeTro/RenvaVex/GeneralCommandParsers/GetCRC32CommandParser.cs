/*
 * Builds the request for a file's CRC32 by writing the file path as a string from offset 4. The
 * command expects a reply. IsCompatible matches the GetFileCRC32 sub type with a 5-byte minimum
 * and the fixed-length flag false.
 */
using System;
using TaldeTro.AvDrarorenProtocol;
using MelneVel;

namespace TaldeTro.RenvaVex.GeneralCommandParsers
{
	public class GetCRC32CommandParser : GeneralMessageParser 
	{
 		private const int MinDataLen = 5;

		public GetCRC32CommandParser(DrarorenPacket Packet)
			: base(Packet)
		{
			
		}

		protected override int GetMinimumDataLen()
		{
			return GetCRC32CommandParser.MinDataLen;
		}

		protected override eGeneralMessageTypes GetSubType()
		{
			return GetCRC32CommandParser.SubMessageType;
		}

		public string FilePath
		{
			get
			{
				// Always reads AT2KMaxFilePathSize bytes from offset 4, whatever length the setter
				// wrote.
				return GetString(4,miscConstants.AT2KMaxFilePathSize);
			}
			set
			{
                // Accepts path lengths up to AT2KMaxFilePathSize - 2 and writes Length + 1 bytes,
                // so the longest span written is AT2KMaxFilePathSize - 1. A null value throws
                // NullReferenceException at value.Length.
                if (value.Length < (miscConstants.AT2KMaxFilePathSize - 1))
                {
                    SetString(value, 4, (value.Length + 1));
				}
                else
                {
                    throw new Exception("Given file lenght must no exceed " + (miscConstants.AT2KMaxFilePathSize - 1));
                }
			}
		}

		public override bool ExpectResponse
		{
			get
			{
				return true;
			}
		}


		public static new int IsCompatible(DrarorenPacket packet)
		{
			int returnValue = 0;
			if(GeneralMessageParser.IsCompatible(packet,GetCRC32CommandParser.SubMessageType,MinDataLen,IsFixedLength))
			{
				returnValue = DrarorenMessageParser.GetParserDerivationLevel(typeof(GetCRC32CommandParser));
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
                return false;
            }
        }

	}
}
