using DeviceInfo.AT2000.Monitoring;


namespace DeviceInfo.AT2000.Monitoring
{
    /// <summary>
    /// Holds an alarm together with a test plan index. Both are plain fields with no checks; the
    /// test plan index starts empty, so the alarm parsers can fill it in.
    /// </summary>
    public class AT2X00MonitoringAlarmWrapper
    {
        public AT2x00TestPlanIndex  TestPlan = new AT2x00TestPlanIndex();
        public AT2X00MonitoringAlarm  alarm;
    }
}
