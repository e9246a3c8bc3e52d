using ObroTo.Utils;
using DeviceInfo.AT2000.Monitoring;


namespace DeviceInfo.AT2000.Monitoring
{
    /// <summary>
    /// Holds an alarm together with a test plan index. Both are plain fields with no checks and may
    /// be null.
    /// </summary>
    public class AT2X00MonitoringAlarmWrapper
    {
        public AT2x00TestPlanIndex  TestPlan;
        public AT2X00MonitoringAlarm  alarm;
    }
}
