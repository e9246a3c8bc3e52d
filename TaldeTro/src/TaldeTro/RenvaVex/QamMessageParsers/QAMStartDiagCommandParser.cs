/*
 * Builds and parses the QAM start-diagnostics command, a fixed-length data section of at least 30
 * bytes. Byte 3 is exposed raw. Sixteen properties, one for each diagnostic test, read and write a
 * flag through GetBool and SetBool at the consecutive indices 4 to 19. IsCompatible checks the QAM
 * message type with the 30-byte minimum and returns the derivation level or 0.
 */
using TaldeTro.AvDrarorenProtocol;

namespace TaldeTro.RenvaVex.QAMMessageParsers
{
    public class QAMStartDiagCommandParser : QAMMessageParser
    {
        private const int MinDataLen = 30;

        public QAMStartDiagCommandParser(DrarorenPacket Packet)
            : base(Packet)
        {
        }

        protected override int GetMinimumDataLen()
        {
            return MinDataLen;
        }

        protected override MelneVel.QAMSettings.QAMSubModes GetSubMode()
        {
            return MelneVel.QAMSettings.QAMSubModes.StartDiagProcess;
        }

        /// <summary>
        /// Raw byte 3, passed through with no interpretation.
        /// </summary>
        public byte Reserved3
        {
            get
            {
                return GetByte(3);
            }
            set
            {
                SetByte(value, 3);
            }
        }

        /// <summary>
        /// First of the sixteen test flags. Power level uses index 4, and each later test takes the
        /// next index, up to symbol rate at 19.
        /// </summary>
        public bool TestPowerLevel
        {
            get
            {
                return this.GetBool(4);
            }
            set
            {
                this.SetBool(value, 4);
            }
        }

        /// <summary>
        /// Index 5. Each flag is read and written on its own, so setting one leaves the others
        /// unchanged.
        /// </summary>
        public bool TestMER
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

        public bool TestENM
        {
            get
            {
                return this.GetBool(6);
            }
            set
            {
                this.SetBool(value, 6);
            }
        }

        public bool TestEVM
        {
            get
            {
                return this.GetBool(7);
            }
            set
            {
                this.SetBool(value, 7);
            }
        }

        public bool TestSystemNoise
        {
            get
            {
                return this.GetBool(8);
            }
            set
            {
                this.SetBool(value, 8);
            }
        }

        public bool TestCWInterference
        {
            get
            {
                return this.GetBool(9);
            }
            set
            {
                this.SetBool(value, 9);
            }
        }

        public bool TestFrequencyResponse
        {
            get
            {
                return this.GetBool(10);
            }
            set
            {
                this.SetBool(value, 10);
            }
        }

        /// <summary>
        /// Index 11. The tap-index flag that follows at 12 is a separate switch from this one.
        /// </summary>
        public bool TestEchoMargin
        {
            get
            {
                return this.GetBool(11);
            }
            set
            {
                this.SetBool(value, 11);
            }
        }

        public bool TestEchoMarginTapIndex
        {
            get
            {
                return this.GetBool(12);
            }
            set
            {
                this.SetBool(value, 12);
            }
        }

        /// <summary>
        /// Index 13. It starts the second group of eight indices, 12 to 19.
        /// </summary>
        public bool TestCompression
        {
            get
            {
                return this.GetBool(13);
            }
            set
            {
                this.SetBool(value, 13);
            }
        }

        public bool TestDigitalHum
        {
            get
            {
                return this.GetBool(14);
            }
            set
            {
                this.SetBool(value, 14);
            }
        }

        public bool TestPhaseNoise
        {
            get
            {
                return this.GetBool(15);
            }
            set
            {
                this.SetBool(value, 15);
            }
        }

        public bool TestIQGainDiff
        {
            get
            {
                return this.GetBool(16);
            }
            set
            {
                this.SetBool(value, 16);
            }
        }

        public bool TestIQPhaseDiff
        {
            get
            {
                return this.GetBool(17);
            }
            set
            {
                this.SetBool(value, 17);
            }
        }

        public bool TestCarrierOffset
        {
            get
            {
                return this.GetBool(18);
            }
            set
            {
                this.SetBool(value, 18);
            }
        }

        /// <summary>
        /// Last flag, at index 19.
        /// </summary>
        public bool TestSymbolRatePPM
        {
            get
            {
                return this.GetBool(19);
            }
            set
            {
                this.SetBool(value, 19);
            }
        }

        /// <summary>
        /// Matches on the QAM message type with the 30-byte minimum and fixed length. Any other
        /// packet returns 0.
        /// </summary>
        public static int IsCompatible(DrarorenPacket packet)
        {
            if (DrarorenMessageParser.IsCompatible(packet, MessageType, MinDataLen, IsFixedLength))
                return DrarorenMessageParser.GetParserDerivationLevel(typeof(QAMStartDiagCommandParser));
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
