using ObroTo.Storage;
using DeviceInfo.Monitoring;

namespace DeviceInfo.AT2000.Monitoring
{
    /// <summary>
    /// Describes a test plan for a performance monitoring device.
    /// <seealso cref="IngressTestPlanFileNames"/>
    /// <seealso cref="IngressMonitoringTestPlan"/>
    /// </summary>
    public class PerformanceMonitoringTestPlan : MonitoringTestPlan
    {
    }
}
