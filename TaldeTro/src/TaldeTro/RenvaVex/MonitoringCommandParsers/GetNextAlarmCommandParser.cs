/*
 * Request for the next alarm with a 2-byte body. Its flag at offset 1 is set to true at
 * construction, and any nonzero byte there reads back as true.
 */
using DeviceInfo;
using DeviceInfo.AT2000;
using TaldeTro.AvDrarorenProtocol;
using TaldeTro.RenvaVex;

namespace TaldeTro.RenvaVex.MonitoringCommandParsers
{
	public class GetNextAlarmCommandParser : MonitoringMessageParser 
	{
		public GetNextAlarmCommandParser(DrarorenPacket Packet): base (Packet)
		{
			NewAlarm = true;
		}

		protected override eMonitoringSubTypes GetSubType()
		{
            return eMonitoringSubTypes.GetNextAlarm;
		}

		protected override int GetMinimumDataLen()
		{
			return 2;
		}

		public bool NewAlarm
		{
			get
			{
				return (0 != GetByte(1));
			}
			set
			{
				SetBool(value, 1);
			}
		}
	}
}
