/*
 * Builds and parses the QAM set-normalization-file command: a fixed-length data section of at
 * least 36 bytes, with the file name in a 32-byte field that starts at byte 4. IsCompatible checks
 * the QAM message type, the length and the fixed-length flag, and returns the derivation level or
 * 0.
 */
using TaldeTro.AvDrarorenProtocol;

namespace TaldeTro.RenvaVex.QamMessageParsers
{
    public class QAMSetNormFileCommandParser : QAMMessageParser
    {
        private const int MinDataLen = 36;

        public QAMSetNormFileCommandParser(DrarorenPacket Packet)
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
        /// Reads and writes exactly 32 bytes at offset 4, so 4 + 32 = 36 equals MinDataLen.
        /// </summary>
        public string NormalizationFileName
        {
            get
            {
                return GetString(4, 32);
            }
            set
            {
                SetString(value, 4, 32);
            }
        }

        public static int IsCompatible(DrarorenPacket packet)
        {
            if (DrarorenMessageParser.IsCompatible(packet, MessageType, MinDataLen, IsFixedLength))
                return DrarorenMessageParser.GetParserDerivationLevel(typeof(QAMSetNormFileCommandParser));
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
