/*
 * Parses a flood-statistics reply. After the sub-type byte come a more-to-come flag at 1, a ushort
 * record count at 2, and 20-byte records from offset 4, each made of five uints. Statistics reads
 * those records through the nested struct. The number read is bounded both by the stated count and
 * by the bytes actually present.
 */
using ObroTo.BufferParser;

namespace TaldeTro.RenvaVex.MonitoringCommandParsers
{
    public class FloodStatisticsMessageParser : MonitoringMessageParser
    {
        public const int FloodStatMsgLen = 21;
        private const int StatisticsOffset = 4;
        private const int StatisticsRecordLen = 20;

        public FloodStatisticsMessageParser(AvDrarorenProtocol.DrarorenPacket Packet)
            : base(Packet)
        {
        }

        protected override eMonitoringSubTypes GetSubType()
        {
            return eMonitoringSubTypes.PollFloodStatistics;
        }

        protected override int GetMinimumDataLen()
        {
            return FloodStatMsgLen;
        }



        public bool MoreToCome
        {
            get
            {
                // Any nonzero byte counts as true; the setter writes only 1 or 0 to the same
                // offset.
                return (GetByte(1) == 0) ? false : true;
            }
            set
            {
                SetByte((byte)((value) ? 1 : 0), 0x01);
            }
        }

        public ushort StatisticsCount
        {
            get
            {
                return GetUInt16(2);
            }
        }

        public struct SignalSourceFloodStatistics
        {
            public uint SourceIndex;
            public uint RestoreCount;
            public uint MinorAlarmCount;
            public uint MajorAlarmCount;
            public uint LinkLossAlarmCount;

            /// <summary>
            /// Reads five consecutive uints starting at offset and returns 20, the number of bytes
            /// consumed, which the caller adds to its running offset. This must stay equal to
            /// StatisticsRecordLen.
            /// </summary>
            public int FillFromBuffer(BufferParser buffer, int offset)
            {
                int position = 0;
                SourceIndex = buffer.GetUInt32(offset + position);
                position += 4;
                RestoreCount = buffer.GetUInt32(offset + position);
                position += 4;
                MinorAlarmCount = buffer.GetUInt32(offset + position);
                position += 4;
                MajorAlarmCount = buffer.GetUInt32(offset + position);
                position += 4;
                LinkLossAlarmCount = buffer.GetUInt32(offset + position); 
                position += 4;
              
                return position;
            }
        }

        public SignalSourceFloodStatistics[] Statistics
        {
            get
            {
                int count = StatisticsCount;
                // Counts the whole records that fit after offset 4. A DataLength of 64 gives (64 -
                // 4) / 20 = 3, and a DataLength of 21 gives 0.
                int available = ((int)m_Packet.DataLength - StatisticsOffset) / StatisticsRecordLen;
                if (available < 0)
                {
                    available = 0;
                }
                // A header claiming more records than fit is cut down, so no read runs past the
                // data. For example, a count of 5 with room for 3 yields 3 records.
                if (count > available)
                {
                    count = available;
                }
                SignalSourceFloodStatistics[] statistics = new SignalSourceFloodStatistics[count];
                int offset = StatisticsOffset;
                for (int index = 0; index < statistics.Length; index++)
                {
                    // Calling FillFromBuffer on the array element mutates the struct in place.
                    // Copying it to a local first would leave the array entries zeroed.
                    offset += statistics[index].FillFromBuffer(this, offset);
                }
                return statistics;
            }
        }

        public static int IsCompatible(AvDrarorenProtocol.DrarorenPacket packet)
        {
            int returnValue = 0;
            if (MonitoringMessageParser.IsCompatible(packet, eMonitoringSubTypes.PollFloodStatistics,
                  FloodStatisticsMessageParser.FloodStatMsgLen, IsFixedLength))
            {
                returnValue = DrarorenMessageParser.GetParserDerivationLevel(typeof(FloodStatisticsMessageParser));
            }
            return returnValue;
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
