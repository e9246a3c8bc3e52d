/*
 * Builds the monitoring command that sets flood parameters. After the sub-type byte come three
 * uints at offsets 1, 5 and 9: the cycle-counter limit, the alarm threshold and the restore cycle
 * count. IsCompatible matches SetFloodParameters with a fixed 13-byte length and returns this
 * type's derivation level, else 0.
 */
using MelneVel;

namespace TaldeTro.RenvaVex.MonitoringCommandParsers
{
    public class SetFloodParametersCommandParser : MonitoringMessageParser
    {
        /// <summary>
        /// 13 = 1 sub-type byte + 3 × 4-byte fields, ending exactly at FloodRestoreCycleCount's
        /// last byte, offset 12.
        /// </summary>
        public const int FloodParamDataLen = 13;

        public SetFloodParametersCommandParser(AvDrarorenProtocol.DrarorenPacket Packet)
            : base(Packet)
        {
        }

        protected override eMonitoringSubTypes GetSubType()
        {
            
            return eMonitoringSubTypes.SetFloodParameters;
        }

        protected override int GetMinimumDataLen()
        {
            return SetFloodParametersCommandParser.FloodParamDataLen;
        }



        public uint CycleCounterLimit
        {
            get
            {
                return GetUint32(1);
            }
            set
            {
                SetUint32(value, 1);
            }
        }

        public uint FloodAlarmThreshold
        {
            get
            {
                // Follows CycleCounterLimit (1 to 4) directly. Resizing any field here shifts
                // FloodRestoreCycleCount and FloodParamDataLen.
                return GetUint32(5);
            }
            set
            {
                SetUint32(value, 5);
            }
        }

        public uint FloodRestoreCycleCount
        {
            get
            {
                return GetUint32(9);
            }
            set
            {
                SetUint32(value, 9);
            }
        }

        public static int IsCompatible(AvDrarorenProtocol.DrarorenPacket packet)
        {
            int returnValue = 0;
            if (MonitoringMessageParser.IsCompatible(packet, eMonitoringSubTypes.SetFloodParameters,
                  SetFloodParametersCommandParser.FloodParamDataLen, IsFixedLength))
            {
                returnValue = DrarorenMessageParser.GetParserDerivationLevel(typeof(SetFloodParametersCommandParser));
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
