/*
 * Reads a diagnostic QAM reply. After the shared trace fields it exposes an error code at byte 45
 * and fifteen test results, each handed out as a small DiagnosticResult object bound to one value
 * offset and one flag offset. The constructor passes the packet up to the QAM base. For an empty
 * packet the base sizes the data section to 284 bytes and stamps the Diagnostic sub mode into byte
 * 2. For a received packet it throws when byte 2 holds any other sub mode.
 */
using static MelneVel.QAMSettings;
using TaldeTro.AvDrarorenProtocol;
using ObroTo.BufferParser;

namespace TaldeTro.RenvaVex.QamMessageParsers
{
    #region Diagnostic result container class

    /// <summary>
    /// wrapper around an Draroren Packet to get easy to understand messages
    /// </summary>
    public class QAMDiagnosticMessageParser : QAMTraceMessageParser
    {
        /// <summary>
        /// View onto the owning packet: each result pairs an int value with a separate enabled-flag
        /// byte.
        /// </summary>
        public class DiagnosticResult : BufferParser
        {

            /// <summary>
            /// Offset of the four-byte signed value; it is fixed in the constructor and never
            /// changes afterwards.
            /// </summary>
            int miValuePosition = 0;
            /// <summary>
            /// Offset of the one-byte enabled flag, kept apart from the value rather than packed
            /// next to it.
            /// </summary>
            int miStatePosition = 0;

            /// <summary>
            /// Offsets are stored as given, with no range check; the parser's getters pass only
            /// pairs from 48/237 up to 104/251.
            /// </summary>
            public DiagnosticResult(QAMDiagnosticMessageParser parser, int iValPos, int iStatePos)
                : base(parser)
            {
                miValuePosition = iValPos;
                miStatePosition = iStatePos;
            }

            public bool Enabled
            {
                get
                {
                    return GetBool(miStatePosition);
                }
                set
                {
                    SetBool(value, miStatePosition);
                }
            }

            /// <summary>
            /// Read through GetInt32 at the value offset, so the four bytes from miValuePosition
            /// onward form one signed int.
            /// </summary>
            public int Value
            {
                get
                {
                    return GetInt32(miValuePosition);
                }

                set
                {
                    this.SetInt32(value, miValuePosition);
                }
            }

            public override string ToString()
            {
                // Disabled results show their value; enabled ones show only the word "Enabled".
                if (!Enabled)
                {
                    return "Disabled - Value:" + Value.ToString();
                }
                else
                    return "Enabled";
            }
        }
        #endregion

        /// <summary>
        /// Defines no IsCompatible of its own, so a static IsCompatible call through this class's
        /// name reaches the one in QAMTraceMessageParser.
        /// </summary>
        public QAMDiagnosticMessageParser(AvDrarorenProtocol.DrarorenPacket Packet)
            : base(Packet)
        {
        }

        protected override int GetMinimumDataLen()
        {
            // The flag bytes run up to 251, so 284 covers every fixed field.
            return 284;
        }

        /// <summary>
        /// The base constructor writes this sub mode on an empty packet and demands it in byte 2 of
        /// a received one.
        /// </summary>
        protected override MelneVel.QAMSettings.QAMSubModes GetSubMode()
        {
            return MelneVel.QAMSettings.QAMSubModes.Diagnostic;
        }

        /// <summary>
        /// The raw byte is cast to the enum, so undefined values pass through unchanged; byte 45
        /// lies past the trace parser's 44-byte minimum and is covered only by this class's larger
        /// minimum.
        /// </summary>
        public DiagnosticError Error
        {
            get { return (DiagnosticError)this.GetByte(45); }
            set { this.SetByte((byte)value, 45); }
        }

        /// <summary>
        /// Every call builds a fresh DiagnosticResult and nothing is cached, so calling again gives
        /// a second object over the same two offsets.
        /// </summary>
        public DiagnosticResult ModulationErrorRatioResult
        {
            get
            {
                // Values are four-byte ints from 48 onward in steps of 4, flags are one byte each
                // from 237 onward; the nth result uses 48 + 4n and 237 + n.
                return new DiagnosticResult(this, 48, 237);
            }
        }

        public DiagnosticResult EstimatedNoiseMarginResult
        {
            get
            {
                return new DiagnosticResult(this, 52, 238);
            }
        }

        public DiagnosticResult ErrorVectorMagnitudeResult
        {
            get
            {
                return new DiagnosticResult(this, 56, 239);
            }
        }

        public DiagnosticResult SystemNoiseResult
        {
            get
            {
                return new DiagnosticResult(this, 60, 240);
            }
        }

        public DiagnosticResult CWInterferenceResult
        {
            get
            {
                return new DiagnosticResult(this, 64, 241);
            }
        }

        public DiagnosticResult FrequencyResponseResult
        {
            get
            {
                return new DiagnosticResult(this, 68, 242);
            }
        }

        public DiagnosticResult EchoMarginResult
        {
            get
            {
                return new DiagnosticResult(this, 72, 243);
            }
        }

        /// <summary>
        /// This is result index 7: its value is at 48 + 4 * 7 = 76 and its flag at 237 + 7 = 244.
        /// </summary>
        public DiagnosticResult EchoMarginTapIndexResult
        {
            get
            {
                return new DiagnosticResult(this, 76, 244);
            }
        }

        public DiagnosticResult CompressionResult
        {
            get
            {
                return new DiagnosticResult(this, 80, 245);
            }
        }

        public DiagnosticResult DigitalHumResult
        {
            get
            {
                return new DiagnosticResult(this, 84, 246);
            }
        }

        public DiagnosticResult PhaseNoiseResult
        {
            get
            {
                return new DiagnosticResult(this, 88, 247);
            }
        }

        public DiagnosticResult IQGainDifferenceResult
        {
            get
            {
                return new DiagnosticResult(this, 92, 248);
            }
        }

        public DiagnosticResult IQPhaseDifferenceResult
        {
            get
            {
                return new DiagnosticResult(this, 96, 249);
            }
        }

        public DiagnosticResult CarrierOffsetResult
        {
            get
            {
                return new DiagnosticResult(this, 100, 250);
            }
        }

        /// <summary>
        /// This is the last result, index 14: its value occupies 104..107 and its flag is byte 251.
        /// </summary>
        public DiagnosticResult SymbolRateResult
        {
            get
            {
                return new DiagnosticResult(this, 104, 251);
            }
        }
    }
}
