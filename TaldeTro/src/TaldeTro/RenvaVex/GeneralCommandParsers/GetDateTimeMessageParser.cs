/*
 * Reads the get-date-time reply by reusing SetDateTimeCommandParser's field layout (year at 4
 * through the 10 ms count at 11) and its tDateTime conversion. It reports GetDateTime as its sub
 * type instead of SetDateTime.
 */
namespace TaldeTro.RenvaVex.GeneralCommandParsers
{
    public class GetDateTimeMessageParser : SetDateTimeCommandParser
    {
        /// <summary>
        /// Matches the 12 bytes the inherited layout needs, ending at the byte read by
        /// HundredsOfSeconds.
        /// </summary>
        const int MinDataLen = 12;
        
        public GetDateTimeMessageParser(AvDrarorenProtocol.DrarorenPacket Packet)
            : base(Packet)
        {
        }

        protected override int GetMinimumDataLen()
        {
            return GetDateTimeMessageParser.MinDataLen;
        }

        protected override eGeneralMessageTypes GetSubType()
        {
            return GetDateTimeMessageParser.SubMessageType;
        }

        /// <summary>
        /// Hides the inherited static check, so packets are tested against GetDateTime rather than
        /// SetDateTime and scored with this type's derivation level.
        /// </summary>
        public new static int IsCompatible(AvDrarorenProtocol.DrarorenPacket packet)
        {
            int returnValue = 0;
            if (GeneralMessageParser.IsCompatible(packet, GetDateTimeMessageParser.SubMessageType,
                                            GetDateTimeMessageParser.MinDataLen, IsFixedLength))
            {
                returnValue = DrarorenMessageParser.GetParserDerivationLevel(typeof(GetDateTimeMessageParser));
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
