/*
 * Builds the monitoring poll for flood statistics. Byte 0 is the PollFloodStatistics sub type and
 * a uint at offset 1 names the first source to report. FloodStatisticsMessageParser uses the same
 * sub type and is told apart by its 21-byte, variable-length check, against the fixed 5-byte check
 * here.
 */
using MelneVel;

namespace TaldeTro.RenvaVex.MonitoringCommandParsers
{
    public class FloodStatisticsCommandParser: MonitoringMessageParser
    {
        /// <summary>
        /// The sub-type byte plus the 4-byte FirstSourceToTransmit.
        /// </summary>
        public const int FloodStatCmdLen = 5;

        public FloodStatisticsCommandParser(AvDrarorenProtocol.DrarorenPacket Packet)
            : base(Packet)
        {
        }

        protected override eMonitoringSubTypes GetSubType()
        {
            
            return eMonitoringSubTypes.PollFloodStatistics;
        }

        protected override int GetMinimumDataLen()
        {
            return FloodStatisticsCommandParser.FloodStatCmdLen;
        }



        public uint FirstSourceToTransmit
        {
            get
            {
                // Four bytes at offsets 1 to 4, directly after the sub-type byte.
                return GetUint32(1);
            }
            set
            {
                SetUint32(value, 1);
            }
        }

        public static int IsCompatible(AvDrarorenProtocol.DrarorenPacket packet)
        {
            int returnValue = 0;
            if (MonitoringMessageParser.IsCompatible(packet, eMonitoringSubTypes.PollFloodStatistics,
                  FloodStatisticsCommandParser.FloodStatCmdLen, IsFixedLength))
            {
                returnValue = DrarorenMessageParser.GetParserDerivationLevel(typeof(FloodStatisticsCommandParser));
            }
            return returnValue;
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
