/*
 * Parses QAM statistics trace messages. It extends the trace parser with three fields at the end
 * of a fixed-length section of at least 56 bytes. IsCompatible uses the trace parser's check with
 * the Statistics sub-mode, where the other QAM parsers use the plain message-type check.
 */
using System;
using TaldeTro.AvDrarorenProtocol;

namespace TaldeTro.RenvaVex.QamMessageParsers
{
    public class QAMStatisticMessageParser : QAMTraceMessageParser
    {
        /// <summary>
        /// Public, and sized so that the last field ends exactly at the end of the minimum section.
        /// </summary>
        public const int MinDataLen = 56;

        public QAMStatisticMessageParser(DrarorenPacket Packet)
            : base(Packet)
        {
        }

        protected override int GetMinimumDataLen()
        {
            return MinDataLen;
        }

        protected override MelneVel.QAMSettings.QAMSubModes GetSubMode()
        {
            return MelneVel.QAMSettings.QAMSubModes.Statistics;
        }

        /// <summary>
        /// The fields are four bytes each, at 44, 48 and 52. The last float therefore ends at 52 +
        /// 4 = 56, which equals MinDataLen.
        /// </summary>
        public UInt32 ElapsedTime
        {
            get
            {
                return GetUint32(44);
            }
            set
            {
                SetUint32(value, 44);
            }
        }

        public float AveragePreBitErrorRate
        {
            get
            {
                return GetFloat(48);
            }
            set
            {
                SetFloat(value, 48);
            }
        }

        public float AveragePostBitErrorRate
        {
            get
            {
                return GetFloat(52);
            }
            set
            {
                SetFloat(value, 52);
            }
        }

        /// <summary>
        /// Returns the derivation level only when the trace check passes for the Statistics
        /// sub-mode. Otherwise it returns 0.
        /// </summary>
        public static int IsCompatible(DrarorenPacket packet)
        {
            if (QAMTraceMessageParser.IsCompatible(packet, SubMessageType, MinDataLen, IsFixedLength))
                return DrarorenMessageParser.GetParserDerivationLevel(typeof(QAMStatisticMessageParser));
            else
                return 0;
        }

        public static MelneVel.QAMSettings.QAMSubModes SubMessageType
        {
            get
            {
                return MelneVel.QAMSettings.QAMSubModes.Statistics;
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
