/*
 * Alarm reply parser for the Alarm32Image subtype with a 58-byte minimum body. Each alarm field
 * maps to a fixed offset: schedule serial at 1, step at 9, mode at 11, calibration flag at 12,
 * timestamp at 13 to 20, level at 21, external temperature at 22 and remaining count at 24.
 */
using System;
using DeviceInfo.AT2000;
using DeviceInfo.AT2000.Monitoring;
using TaldeTro.AvDrarorenProtocol;
using TaldeTro.RenvaVex;

namespace TaldeTro.RenvaVex.MonitoringCommandParsers
{
	public class GetNextAlarm32MessageParser : GenericAlarmMessageParser
	{
		public GetNextAlarm32MessageParser(DrarorenPacket Packet): base(Packet)
		{
		}

		protected override eMonitoringSubTypes GetSubType()
		{
			return eMonitoringSubTypes.Alarm32Image;
		}

		protected override int GetMinimumDataLen()
		{
			return 58;
		}

		public override ushort RemainingAlarmCount
		{
			get
			{
				return GetUShort(24);
			}
			set
			{
				SetUShort(value, 24);
			}
		}

		public override byte AlarmLevelNumber
		{
			get
			{
				return GetByte(21);
			}
			set
			{
				SetByte(value, 21);
			}
		}

		public override DeviceInfo.AT2000.eAT2000Modes MonitoringMode
		{
			get
			{
				return (DeviceInfo.AT2000.eAT2000Modes)GetByte(11);
			}
			set
			{
				SetByte((byte)value, 11);
			}
		}

		public override System.DateTime TimeOfAlarm
		{
			get
			{
				// The year is stored as an offset from 1900, and the last byte counts hundredths
				// of a second, so a byte of 45 gives 450 ms. Out-of-range bytes, such as a zero
				// month, make the DateTime constructor throw.
				return  new DateTime (GetUShort(13) + 1900, GetByte(15), GetByte(16), GetByte(17), GetByte(18), GetByte(19), GetByte(20) * 10);
			}
			set
			{
				SetUShort((ushort)(value.Year - 1900), 13);
				SetByte((byte)value.Month, 15);
				SetByte((byte)value.Day, 16);
				SetByte((byte)value.Hour, 17);
				SetByte((byte)value.Minute, 18);
				SetByte((byte)value.Second, 19);
				// Milliseconds are truncated to hundredths, so 456 ms is stored as 45 and reads
				// back as 450.
				SetByte((byte)(value.Millisecond / 10), 20);
			}
		}

		public override bool CalibrationStatus
		{
			get
			{
				return GetBool(12);
			}
			set
			{
				SetBool(value,12);
			}
		}

		public override ushort StepNumber
		{
			get
			{
				return GetUShort(9);
			}
			set
			{
				SetUShort(value, 9);
			}
		}

		public override uint ScheduleSerialNumber
		{
			get
			{
				return GetUint32(1);
			}
			set
			{
				SetUint32(value, 1);
			}
		}

		public override short ExternalTemperature
		{
			get
			{
				return GetShort(22);
			}
			set
			{
				SetShort(value, 22);
			}
		}

	}
}
