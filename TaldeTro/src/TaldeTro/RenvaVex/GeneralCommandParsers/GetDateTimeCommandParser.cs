/*
 * Builds the get-date-time request, which carries no fields of its own and sets ExpectResponse to
 * true. IsCompatible returns this type's derivation level for a GetDateTime packet checked with a
 * 4-byte minimum, else 0.
 */
namespace TaldeTro.RenvaVex.GeneralCommandParsers
{
	public class GetDateTimeCommandParser : GeneralMessageParser 
	{
		public GetDateTimeCommandParser(AvDrarorenProtocol.DrarorenPacket Packet)
			: base(Packet)
		{
        }
 
		protected override eGeneralMessageTypes GetSubType()
		{
			return GetDateTimeCommandParser.SubMessageType;
		}

		public override bool ExpectResponse
		{
			get
			{
				return true;
			}
		}


		public static new int IsCompatible(AvDrarorenProtocol.DrarorenPacket packet)
		{
			int returnValue = 0;
			// Passes a literal 4, since this class has no GetMinimumDataLen override; the reply
			// parser checks the same sub type with 12.
			if(GeneralMessageParser.IsCompatible(packet,GetDateTimeCommandParser.SubMessageType
                                                ,4,GetDateTimeCommandParser.IsFixedLength))
			{
				returnValue = DrarorenMessageParser.GetParserDerivationLevel(typeof(GetDateTimeCommandParser));
			}
			return returnValue;
		}

        public new static eGeneralMessageTypes SubMessageType
        {
            get
            {
                return eGeneralMessageTypes.GetDateTime;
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
