/*
 * Builds the monitoring command that resets flood state for one signal source. Byte 0 holds the
 * ResetFlood sub type and a uint source identifier follows at offset 1. IsCompatible matches
 * ResetFlood with a fixed 5-byte length.
 */
namespace TaldeTro.RenvaVex.MonitoringCommandParsers
{
    public class FloodResetCommandParser : MonitoringMessageParser
    {
        /// <summary>
        /// 5 is the 1-byte sub type at offset 0 plus the 4-byte identifier at offsets 1 to 4.
        /// </summary>
        public const int FloodResetDataLen = 5;

        public FloodResetCommandParser(AvDrarorenProtocol.DrarorenPacket Packet)
            : base(Packet)
        {
        }

        protected override eMonitoringSubTypes GetSubType()
        {
            return eMonitoringSubTypes.ResetFlood;
        }

        protected override int GetMinimumDataLen()
        {
            return FloodResetDataLen;
        }

        public uint SignalSourceIdentifier
        {
            get
            {
                // Starts at offset 1, not 4 as in the general messages, because
                // MonitoringMessageParser keeps the sub type in byte 0 of the data section.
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
            if (MonitoringMessageParser.IsCompatible(packet, eMonitoringSubTypes.ResetFlood,
                  FloodResetCommandParser.FloodResetDataLen, IsFixedLength))
            {
                returnValue = DrarorenMessageParser.GetParserDerivationLevel(typeof(FloodResetCommandParser));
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
