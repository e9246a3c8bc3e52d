/*
 * Command that sets QAM equalizer settings, in a fixed seven-byte data section with sub mode
 * SetEqualizerSettings at offset 2. It carries three fields, each stored as one byte: the in-band
 * equalizer setup at byte 4, a boolean at byte 5 and the DFE length at byte 6, the same offsets as
 * the get-settings reply. IsCompatible gives this type's derivation level for any eQAM packet of
 * fixed length 7 without comparing sub modes. A get-settings reply of that length therefore also
 * passes it, and the constructor's sub mode check then tells the two apart by throwing.
 */
using static MelneVel.QAMSettings;
using TaldeTro.AvDrarorenProtocol;


namespace TaldeTro.RenvaVex.QamMessageParsers
{
    /// <summary>
    /// wrapper around an Draroren Packet to get easy to understand messages
    /// </summary>
    public class QAMSetEqualizerSettingsCommandParser : QAMMessageParser
    {
        private const int MinDataLen = 7;
        public QAMSetEqualizerSettingsCommandParser(AvDrarorenProtocol.DrarorenPacket Packet)
            : base(Packet)
        {
        }

        protected override int GetMinimumDataLen()
        {
            return MinDataLen;
        }

        protected override QAMSubModes GetSubMode()
        {
            return QAMSubModes.SetEqualizerSettings;
        }

        public InBandEqualizerValue InBandEqualizerSetup
        {
            get
            {
                return (InBandEqualizerValue)this.GetByte(4);
            }

            set
            {
                // The byte cast keeps only the low eight bits of the enum value, so only values
                // 0–255 are stored intact.
                this.SetByte((byte)value, 4);
            }
        }

        public bool FFEEqualizerLength
        {
            get
            {
                return this.GetBool(5);
            }

            set
            {
                this.SetBool(value, 5);
            }
        }

        public DFEEqualizerLengthValue DFEEqualizerLength
        {
            get
            {
                return (DFEEqualizerLengthValue)this.GetByte(6);
            }

            set
            {
                this.SetByte((byte)value, 6);
            }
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
