/*
 * Builds and recognizes the firmware-version request among general messages. The request carries
 * no fields of its own, and ExpectResponse is true. IsCompatible checks for the FirmwareVersion
 * sub type with a 4-byte minimum, then returns this type's derivation level, or 0 if the check
 * fails.
 */
using MelneVel;

namespace TaldeTro.RenvaVex.GeneralCommandParsers
{
    public class FirmwareVersionCommandParser : GeneralMessageParser
    {
        public FirmwareVersionCommandParser(AvDrarorenProtocol.DrarorenPacket Packet)
            : base(Packet)
        {
        }

        protected override eGeneralMessageTypes GetSubType()
        {
            return SubMessageType;
        }

        public override bool ExpectResponse
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Shares the FirmwareVersion sub type and fixed-length flag with
        /// FirmwareVersionMessageParser, so the minimum passed here (4, against 100 there) is the
        /// only input that separates the two checks.
        /// </summary>
        public static int IsCompatible(AvDrarorenProtocol.DrarorenPacket packet)
        {
            int returnValue = 0;
            if (GeneralMessageParser.IsCompatible(packet, FirmwareVersionCommandParser.SubMessageType
                , 4, FirmwareVersionCommandParser.IsFixedLength))
            {
                returnValue = DrarorenMessageParser.GetParserDerivationLevel(typeof(FirmwareVersionCommandParser));
            }
            return returnValue;
            
        }

        public static eGeneralMessageTypes SubMessageType
        {
            get
            {
                return eGeneralMessageTypes.FirmwareVersion;
            }
        }

        public static bool IsFixedLength
        {
            get
            {
                return true;
            }
        }

    }
}
