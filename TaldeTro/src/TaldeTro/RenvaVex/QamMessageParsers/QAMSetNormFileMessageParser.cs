/*
 * Parses the QAM reply to a set-normalization-file request: a fixed-length data section of at
 * least 5 bytes, with a QAMNormFileErrorValue in byte 4. It uses the same sub-mode as the command
 * parser. IsCompatible checks only the message type, the length and the fixed-length flag.
 */
using TaldeTro.AvDrarorenProtocol;

namespace TaldeTro.RenvaVex.QamMessageParsers
{
    public class QAMSetNormFileMessageParser : QAMMessageParser
    {
        private const int MinDataLen = 5;

        public QAMSetNormFileMessageParser(DrarorenPacket Packet)
            : base(Packet)
        {
        }

        protected override int GetMinimumDataLen()
        {
            return MinDataLen;
        }

        protected override MelneVel.QAMSettings.QAMSubModes GetSubMode()
        {
            return MelneVel.QAMSettings.QAMSubModes.SetNormalizationFile;
        }

        /// <summary>
        /// Byte 4 is the last byte of the 5-byte minimum. The cast accepts any byte value, whether
        /// or not the enum defines it.
        /// </summary>
        public QAMNormFileErrorValue SetNormFileError
        {
            get
            {
                return (QAMNormFileErrorValue)GetByte(4);
            }
            set
            {
                SetByte((byte)value, 4);
            }
        }

        public static int IsCompatible(DrarorenPacket packet)
        {
            if (DrarorenMessageParser.IsCompatible(packet, MessageType, MinDataLen, IsFixedLength))
                return DrarorenMessageParser.GetParserDerivationLevel(typeof(QAMSetNormFileMessageParser));
            else
                return 0;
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
