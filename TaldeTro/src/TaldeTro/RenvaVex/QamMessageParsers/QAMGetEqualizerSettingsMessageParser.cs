/*
 * Reply form of the get-equalizer-settings exchange. It keeps the command's sub mode and extends
 * the data section to seven fixed bytes. Byte 4 holds the in-band equalizer setup, byte 5 a
 * boolean FFE length flag and byte 6 the DFE length value, each read from one byte. Because
 * GetMinimumDataLen is overridden again, the base constructor sizes an empty packet to 7 bytes.
 * IsCompatible checks only the eQAM type and the fixed 7-byte length.
 */
using static MelneVel.QAMSettings;
using TaldeTro.AvDrarorenProtocol;


namespace TaldeTro.RenvaVex.QamMessageParsers
{
    /// <summary>
    /// wrapper around an Draroren Packet to get easy to understand messages
    /// </summary>
    public class QAMGetEqualizerSettingsMessageParser : QAMGetEqualizerSettingsCommandParser
    {
        private const int MinDataLen = 7;
        public QAMGetEqualizerSettingsMessageParser(AvDrarorenProtocol.DrarorenPacket Packet)
            : base(Packet)
        {
        }

        protected override int GetMinimumDataLen()
        {
            return MinDataLen;
        }

		public InBandEqualizerValue InBandEqualizerSetup
		{
			get
			{
				return (InBandEqualizerValue)this.GetByte(4);
			}

			set
			{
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
                iResult = DrarorenMessageParser.GetParserDerivationLevel(typeof(QAMGetEqualizerSettingsMessageParser));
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
