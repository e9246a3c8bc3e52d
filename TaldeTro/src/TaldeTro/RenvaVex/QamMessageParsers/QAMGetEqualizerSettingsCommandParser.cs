/*
 * Command form of the QAM get-equalizer-settings request: a fixed four-byte data section whose sub
 * mode is GetEqualizerSettings, with no fields of its own. The QAMMessageParser constructor sizes
 * an empty packet to 4 bytes and stamps the sub mode, and it throws for a filled packet whose sub
 * mode byte differs. IsCompatible checks only the eQAM type and a fixed 4-byte length, not the sub
 * mode.
 */
using static MelneVel.QAMSettings;
using TaldeTro.AvDrarorenProtocol;


namespace TaldeTro.RenvaVex.QamMessageParsers
{
    /// <summary>
    /// wrapper around an Draroren Packet to get easy to understand messages
    /// </summary>
    public class QAMGetEqualizerSettingsCommandParser : QAMMessageParser
    {
        private const int MinDataLen = 4;
        public QAMGetEqualizerSettingsCommandParser(AvDrarorenProtocol.DrarorenPacket Packet)
            : base(Packet)
        {
        }

        protected override int GetMinimumDataLen()
        {
            return MinDataLen;
        }

        protected override QAMSubModes GetSubMode()
        {
            return QAMSubModes.GetEqualizerSettings;
        }

        public static int IsCompatible(AvDrarorenProtocol.DrarorenPacket packet)
        {
            int iResult = 0;
            if (DrarorenMessageParser.IsCompatible(packet, QAMMessageParser.MessageType, MinDataLen, IsFixedLength))
            {
                iResult = DrarorenMessageParser.GetParserDerivationLevel(typeof(QAMSetEqualizerSettingsCommandParser));
            }

            return iResult;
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
