/*
 * Builds the next-alarm request in its 32 variant. Byte 0 is the sub type, byte 1 a new-alarm flag
 * and byte 2 a constant, all within the 3-byte minimum.
 */
using System;

namespace TaldeTro.RenvaVex.MonitoringCommandParsers
{
    public class GetNextAlarm32CommandParser : MonitoringMessageParser
    {
        public GetNextAlarm32CommandParser(AvDrarorenProtocol.DrarorenPacket Packet)
            : base(Packet)
        {
            NewAlarm = true;
            // Runs on every construction, so a parser built over an existing packet also
            // overwrites bytes 1 and 2.
            SetByte((Byte)11, 2);
        }

        protected override eMonitoringSubTypes GetSubType()
        {
            return eMonitoringSubTypes.GetNextAlarm32;
        }

        protected override int GetMinimumDataLen()
        {
            return 3;
        }

        public bool NewAlarm
        {
            get
            {
                return (GetByte(1) == 0) ? false : true;
            }
            set
            {
                SetBool(value, 1);
            }
        }
    }
}
