/*
 * Reads and writes the fixed nine-byte data section of a PollInfo monitoring packet by offset, and
 * tells parser selection whether a packet fits. Bytes 1–2, 3–4 and 5–6 hold three ushort counters,
 * byte 7 the monitoring state and byte 8 the error code; byte 0 is not touched here. IsCompatible
 * returns this type's derivation level when the packet passes the base PollInfo check, and 0
 * otherwise.
 */
using System;
using DeviceInfo.Monitoring;
using DeviceInfo.AT2000.Monitoring;


namespace TaldeTro.RenvaVex.MonitoringCommandParsers
{
    /// <summary>
    /// parser for the PollInfo packet
    /// </summary>
    public class PollInfoMessageParser : MonitoringMessageParser
    {
        public const int PollMinDataLen = 9;

        public PollInfoMessageParser(AvDrarorenProtocol.DrarorenPacket Packet)
            : base(Packet)
        {
        }

        protected override eMonitoringSubTypes GetSubType()
        {
            return eMonitoringSubTypes.PollInfo;
        }

        protected override int GetMinimumDataLen()
        {
            return PollMinDataLen;
        }

        public ushort AlarmCount
        {
            get { return this.GetUShort(1); }
            set { this.SetUShort(value, 1); }
        }

        public ushort StatisticCount
        {
            get { return this.GetUShort(3); }
            set { this.SetUShort(value, 3); }
        }

        public ushort IntegralCount
        {
            get { return this.GetUShort(5) ; }
            set { this.SetUShort(value, 5) ; }
        }

        /// <summary>
        /// Builds a new status object from the current Status and Error values on each call, so
        /// later changes to the packet do not reach an object already returned.
        /// </summary>
        public MonitoringStatus GetMonitoringStatusObject()
        {
            return new AT2000MonitoringStatus(Status, Error);
        }

       public MonitoringStates Status
        {
            get { return (MonitoringStates)this.GetByte(7); }
            set { this.SetByte((Byte)value, 7); }
        }

        public MonitoringErrors Error
        {
            get { return (MonitoringErrors)this.GetByte(8); }
            set {this.SetByte((Byte)value, 8);}
        }

        public static int IsCompatible(AvDrarorenProtocol.DrarorenPacket packet)
        {
            int iResult = 0;

            // IsFixedLength is true, so the base check gets the PollInfo sub type together with an
            // exact length of 9.
            if (MonitoringMessageParser.IsCompatible(packet, eMonitoringSubTypes.PollInfo, PollMinDataLen, IsFixedLength))
            {
                iResult = GetParserDerivationLevel(typeof(PollInfoMessageParser));
            }

            return iResult;
        }


        public static bool IsFixedLength
        {
            get { return true; }
        }
    }
}
