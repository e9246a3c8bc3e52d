using System;

namespace DeviceInfo.Monitoring
{
    /// <summary>
    /// Block types of the alarm store file. The solid alarm block (type 2) is the composite block
    /// of that file (see Block.IsComposite): its complementary block follows it, type 3 for a
    /// system alarm's text.
    /// </summary>
    public enum AlarmBlockTypes : ushort
    {
        SolidAlarmBlock = 0x2
    }

    /// <summary>
    /// Payload sizes of the alarm blocks, without the 4-byte block header.
    /// </summary>
    public enum AlarmDataBlockPayloadSizes : ushort
    {
        /// <summary>Source type UInt32, type UInt32, severity byte and timestamp UInt32.</summary>
        SolidAlarmPayload = 13
    }

    /// <summary>
    /// What raised an alarm, stored as Alarm.SourceType.
    /// </summary>
    public enum AlarmSources : uint
    {
        Unknown = 0,
        DeviceMonitoring = 1
    }
}
