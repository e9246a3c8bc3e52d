/*
 * Reply that carries the normalization file name of a QAM get-normalization-file exchange, in a
 * fixed 36-byte data section with sub mode GetNormalizationFile. The name takes 32 bytes from data
 * offset 4 and is read and written as text by the base helpers; byte 3 is not used here.
 * IsCompatible matches any eQAM packet of fixed length 36 without reading the sub mode, so the
 * constructor's sub mode check is what rejects other QAM kinds.
 */
using System.Text;
using static MelneVel.QAMSettings;
using TaldeTro.AvDrarorenProtocol;


namespace TaldeTro.RenvaVex.QamMessageParsers
{
    /// <summary>
    /// wrapper around an Draroren Packet to get easy to understand messages
    /// </summary>
    public class QAMGetNormFileMessageParser : QAMMessageParser
    {
        private const int MinDataLen = 36;
        public QAMGetNormFileMessageParser(AvDrarorenProtocol.DrarorenPacket Packet)
            : base(Packet)
        {
        }

        protected override int GetMinimumDataLen()
        {
            return MinDataLen;
        }

        protected override QAMSubModes GetSubMode()
        {
            return QAMSubModes.GetNormalizationFile;
        }

        public string NormalizationFileName
        {
            get { return this.GetString(4, 32); }
            set { this.SetString(value, 4, 32); }
        }

        public static int IsCompatible(AvDrarorenProtocol.DrarorenPacket packet)
        {
            int iResult = 0;
            if (DrarorenMessageParser.IsCompatible(packet, QAMMessageParser.MessageType, MinDataLen, IsFixedLength))
            {
                iResult = DrarorenMessageParser.GetParserDerivationLevel(typeof(QAMGetNormFileMessageParser));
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
