/*
 * Alarm reply parser for the AlarmNoImage subtype with a 32-byte minimum body. Each alarm field
 * maps to a fixed offset: schedule serial at 1, step at 5, mode at 7, calibration flag at 8,
 * timestamp at 9 to 16, level at 17, external temperature at 20 and remaining count at 22.
 * GetNextAlarmMessageParser extends this layout with trace data from offset 32.
 */
using System;
using TaldeTro.AvDrarorenProtocol;
using TaldeTro.RenvaVex;
using DeviceInfo.AT2000;
using DeviceInfo.AT2000.Monitoring;

namespace TaldeTro.RenvaVex.MonitoringCommandParsers
{
	/// <summary>
	/// Summary description for GetNextAlarmMessageNoImageParser.
	/// </summary>
	public class GetNextAlarmMessageNoImageParser : GenericAlarmMessageParser
	{
		public GetNextAlarmMessageNoImageParser(DrarorenPacket Packet) : base (Packet)
		{
		}

		#region Abstract Class implementations
		protected override eMonitoringSubTypes GetSubType()
		{
			return eMonitoringSubTypes.AlarmNoImage;
		}

		protected override int GetMinimumDataLen()
		{
			return 32;
		}

		public override ushort RemainingAlarmCount
		{
			get
			{
				return GetUShort(22);
			}
			set
			{
				SetUShort(value, 22);
			}
		}

		public override byte AlarmLevelNumber
		{
			get
			{
				return GetByte(17);
			}
			set
			{
				SetByte(value, 17);
			}
		}

		public override DeviceInfo.AT2000.eAT2000Modes MonitoringMode
		{
			get
			{
				DeviceInfo.AT2000.eAT2000Modes eMode = (DeviceInfo.AT2000.eAT2000Modes)GetByte(7);
                // A stored mode of AT2000_None is reported as AT2000_Combo. The setter writes the
                // value unchanged, so None does not survive a round trip.
                if (eMode == DeviceInfo.AT2000.eAT2000Modes.AT2000_None)
                {
                    eMode = DeviceInfo.AT2000.eAT2000Modes.AT2000_Combo;
                }
                return eMode;
			}
			set
			{
				SetByte((byte)value, 7);
			}
		}

		public override DateTime TimeOfAlarm
		{
			get
			{
				// Unlike the Alarm32 layout, the year here is stored in full. The last byte counts
				// hundredths of a second, so 12 gives 120 ms.
				return new DateTime(GetUShort(9), GetByte(11), GetByte(12), GetByte(13), GetByte(14), GetByte(15), GetByte(16) * 10);
			}
			set
			{
				SetUShort((ushort)value.Year,9);
				SetByte((byte)value.Month, 11);
				SetByte((byte)value.Day, 12);
				SetByte((byte)value.Hour, 13);
				SetByte((byte)value.Minute, 14);
				SetByte((byte)value.Second, 15);
				SetByte((byte)(value.Millisecond / 10), 16);
			}
		}

		public override bool CalibrationStatus
		{
			get
			{
				return GetBool(8);
			}
			set
			{
				SetBool(value, 8);
			}
		}

		public override ushort StepNumber
		{
			get
			{
				return GetUShort(5);
			}
			set
			{
				SetUShort(value, 5);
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
				return GetShort(20);
			}
			set
			{
				SetShort(value, 20);
			}
		}

		#endregion
	}
}
