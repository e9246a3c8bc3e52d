/*
 * Parses and builds the general-message reboot request: a fixed-length data section of at least 6
 * bytes, with the reboot type in byte 4. IsCompatible returns this parser's derivation level when
 * the subtype, length and fixed-length flag match, and 0 otherwise.
 */
using TaldeTro.AvDrarorenProtocol;

namespace TaldeTro.RenvaVex.GeneralCommandParsers
{
    public class RebootCommandParser : GeneralMessageParser
    {
        private const int MinDataLen = 6;

        public RebootCommandParser(DrarorenPacket Packet)
            : base(Packet)
        {
        }

        protected override int GetMinimumDataLen()
        {
            return MinDataLen;
        }

        protected override eGeneralMessageTypes GetSubType()
        {
            return SubMessageType;
        }

        /// <summary>
        /// Byte 4 is cast to and from RebootTypes with no range check, so a byte outside the enum
        /// reads back as an undefined enum value.
        /// </summary>
        public RebootTypes RebootType
        {
            get
            {
                return (RebootTypes)GetByte(4);
            }
            set
            {
                SetByte((byte)value, 4);
            }
        }

        public static int IsCompatible(DrarorenPacket packet)
        {
            if (GeneralMessageParser.IsCompatible(packet, SubMessageType, MinDataLen, IsFixedLength))
                return DrarorenMessageParser.GetParserDerivationLevel(typeof(RebootCommandParser));
            else
                return 0;
        }

        public static eGeneralMessageTypes SubMessageType
        {
            get
            {
                return eGeneralMessageTypes.RebootRequest;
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
