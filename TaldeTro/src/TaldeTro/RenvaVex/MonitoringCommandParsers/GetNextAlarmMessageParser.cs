/*
 * Extends the no-image alarm layout with a 625-byte trace stored right after the 32-byte body,
 * converted to and from short samples by TraceAlignment. GetAT2000AlarmWrapper builds an
 * IngressAlarm and fills it through FillAlarm. FillAlarm runs the base filling first and then
 * attaches the trace.
 */
using System;
using TaldeTro.AvDrarorenProtocol;
using TaldeTro.RenvaVex;
using DeviceInfo.AT2000;
using DeviceInfo.AT2000.Monitoring;

namespace TaldeTro.RenvaVex.MonitoringCommandParsers
{
	/// <summary>
	/// Summary description for GetNextAlarmMessageParser.
	/// </summary>
	public class GetNextAlarmMessageParser : GetNextAlarmMessageNoImageParser
	{
        public GetNextAlarmMessageParser(DrarorenPacket Packet) : base (Packet)
        {
        }

		#region Abstract Class implementations

		protected override eMonitoringSubTypes GetSubType()
		{
			return eMonitoringSubTypes.AlarmImage;
		}

		protected override int GetMinimumDataLen()
		{
			return 32 + 625;
		}

		public override AT2X00MonitoringAlarmWrapper GetAT2000AlarmWrapper()
		{
			AT2X00MonitoringAlarmWrapper alarm = new AT2X00MonitoringAlarmWrapper();
            alarm.alarm = new IngressAlarm();
            FillAlarm(alarm);
			return alarm;
		}

		protected override void FillAlarm(AT2X00MonitoringAlarmWrapper alarm)
		{
			base.FillAlarm(alarm);
			if(alarm.alarm is IngressAlarm)
			{
				((IngressAlarm)alarm.alarm).AlarmTrace = AlarmTrace;
			}
		}
		#endregion
        public short[] AlarmTrace
        {
            get
            {
                byte[] byBytes = new byte[(625)];
                // The data section must hold at least 657 bytes, or BlockCopy throws; the raw
                // bytes are then unpacked into samples.
                Buffer.BlockCopy(m_Packet.DataSection, 32, byBytes, 0, 625);

                return TraceAlignment.UnAlignTrace(byBytes);

            }
            set
            {
                SetDataSectionMinimumSize(656);
                byte[] newvalue = TraceAlignment.AlignTrace (value);
                byte[] byCurrent = m_Packet.DataSection;
                // The new buffer keeps every existing byte and is at least 657 bytes long. The
                // aligned trace must supply 625 bytes, which are written from offset 32.
                byte[] byDest = new byte[Math.Max(byCurrent.Length, 32 + 625)];
                Buffer.BlockCopy(byCurrent, 0, byDest, 0, byCurrent.Length);
                Buffer.BlockCopy(newvalue, 0, byDest, 32, 625);
                m_Packet.DataSection = byDest;
            }
        }
	}
}
