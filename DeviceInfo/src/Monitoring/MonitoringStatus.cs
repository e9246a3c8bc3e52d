/*
 * Holds one ResourceManager for this assembly's DeviceInfo.MonitoringStatusStrings resources,
 * created once and shared with subclasses for their status text.
 */
using System.Resources;
using System.Reflection;


namespace DeviceInfo.Monitoring
{
	public class MonitoringStatus
	{
		protected static ResourceManager mResMgr;
		static MonitoringStatus()
		{
			mResMgr = new ResourceManager("DeviceInfo.MonitoringStatusStrings", Assembly.GetExecutingAssembly());
		}
	}
}
