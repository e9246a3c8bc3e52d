/*
 * Base view of an eQAM Draroren packet, whose sub mode byte at data offset 2 says which kind of
 * QAM message it is. Derived parsers override GetSubMode and GetMinimumDataLen. The constructor
 * uses them to size and stamp an empty packet, or to reject a filled one whose sub mode byte does
 * not match. The four-argument IsCompatible is a shared test that derived parsers can call: it
 * checks type and length first, then reads the sub mode through a probe parser.
 */
using System;
using static MelneVel.QAMSettings;
using TaldeTro.AvDrarorenProtocol;

namespace TaldeTro.RenvaVex
{
    /// <summary>
    /// wrapper around an Draroren Packet to get easy to understand messages
    /// </summary>
	public class QAMMessageParser: DrarorenMessageParser 
	{
        private const int MinQAMDataLen = 3;

		public QAMMessageParser(AvDrarorenProtocol.DrarorenPacket Packet):base(Packet)
		{
			// The virtual calls here reach the derived overrides before the derived constructor
			// runs, and those overrides return constants; for example, a constellation parser
			// sizes an empty packet to 46 bytes and writes the Constellations sub mode.
			if(m_Packet.DataLength == 0) 
			{
				SetDataSectionMinimumSize(GetMinimumDataLen()) ;
				this.SubMode = GetSubMode() ;
			} 
			else 
			{
				// The base default eAll accepts any sub mode; otherwise a mismatch throws, so
				// building the wrong derived parser on a filled packet fails at once.
				if(GetSubMode() != QAMSubModes.eAll && this.SubMode != this.GetSubMode()) 
				{
					string buf = string.Format("Packet can't be decoded: {0} packet in {1} parser", this.SubMode.ToString(), this.GetSubMode().ToString()) ;
					throw new Exception(buf) ;
				}
			}
		}

		public override AvDrarorenProtocol.DrarorenPacket.PacketType GetMessageType()
		{
			return QAMMessageParser.MessageType ;
		}

        protected override int GetMinimumDataLen()
        {
            return MinQAMDataLen;
        }

        protected virtual QAMSubModes GetSubMode()
        {
            return QAMSubModes.eAll;
        }

        public QAMSubModes SubMode
		{
			get
			{
				return (QAMSubModes)this.GetByte(2) ;
			}

			set
			{
				this.SetByte((byte)value, 2) ;
			}
		}

        public static int IsCompatible(AvDrarorenProtocol.DrarorenPacket packet)
        {
            int iResult = 0;
            if (DrarorenMessageParser.IsCompatible(packet, QAMMessageParser.MessageType, MinQAMDataLen, IsFixedLength))
            {
                iResult = GetParserDerivationLevel(typeof(QAMMessageParser));
            }

            return iResult;
        }

        public static bool IsCompatible(AvDrarorenProtocol.DrarorenPacket packet, QAMSubModes subMode, int minimumLength, bool isFixedLength)
        {
            bool bResult = false;
            if (DrarorenMessageParser.IsCompatible(packet, QAMMessageParser.MessageType, minimumLength, isFixedLength))
            {
                // The plain base parser's eAll default skips the sub mode check in the
                // constructor, so the byte can be read here and compared.
                QAMMessageParser commonParser = new QAMMessageParser(packet);

                if (commonParser.SubMode == subMode)
                {
                    // QAM packet => validate the subtype
                    bResult = true;
                }
            }
            return bResult;
        }

        public static AvDrarorenProtocol.DrarorenPacket.PacketType MessageType
        {
            get
            {
                return AvDrarorenProtocol.DrarorenPacket.PacketType.eQAM;
            }
        }

        public static bool IsFixedLength
        {
            get
            {
                return false;
            }
        }
    }
}
