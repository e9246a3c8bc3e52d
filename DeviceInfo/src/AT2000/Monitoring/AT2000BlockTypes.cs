using System;

namespace DeviceInfo.AT2000.Monitoring
{
    /// <summary>
    /// Types of the blocks chained after a solid alarm block, as read back.
    /// </summary>
    public enum AT2000AlarmBlockTypes : ushort
    {
        AT2000AlarmPayload = 0x4,
        AT2000AlarmPayloadIngressTrace = 0x5
    }

    /// <summary>
    /// The same block types, as written.
    /// </summary>
    public enum AT2000AlarmDataBlockTypes : ushort
    {
        AT2000AlarmBlock = AT2000AlarmBlockTypes.AT2000AlarmPayload,
        AT2000AlarmBlockIngressTrace = AT2000AlarmBlockTypes.AT2000AlarmPayloadIngressTrace
    }

    /// <summary>
    /// Payload sizes of those blocks, without the 4-byte block header.
    /// </summary>
    public enum AT2000AlarmDataBlockPayloadSize : ushort
    {
        /// <summary>Monitoring type byte, calibration bool, step UInt16, temperature Int16.</summary>
        AT2000AlarmPayload = 6,
        /// <summary>Trace format byte and 500 Int16 samples.</summary>
        AT2000AlarmTracePayload = 1001
    }

    /// <summary>
    /// Block type of a monitoring test plan's environment block (MonitoringTestPlan).
    /// </summary>
    public enum AT2000EnvironmentBlockTypes : ushort
    {
        EnvironmentPayload = 0x3
    }

    /// <summary>
    /// Size of the environment block's payload: identifier, version and serial UInt32s, a 41-byte
    /// name, the attenuator UInt32 at 62, then the test plan type byte at 66 and two more bytes.
    /// </summary>
    public enum AT2000EnvDataBlockSize : ushort
    {
        Payload = 69
    }

    /// <summary>
    /// The test plan an alarm was raised under.
    /// </summary>
    public class AT2x00TestPlanIndex
    {
        public UInt32 SystemSerialNumber;
    }
}
