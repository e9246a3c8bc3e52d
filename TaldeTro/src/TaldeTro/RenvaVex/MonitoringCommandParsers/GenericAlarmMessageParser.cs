/*
 * Defines the common shape of a monitoring alarm reply. Virtual properties cover level, time,
 * mode, calibration, temperature, step and schedule serial; here they return fixed defaults and
 * ignore writes. GetAT2000AlarmWrapper builds a wrapper and an alarm and copies those properties
 * into them through FillAlarm. A derived class that overrides the properties therefore gets filled
 * wrappers without changing these methods. No GetSubType override exists, so the base constructor
 * skips its sub-type mismatch check for this class.
 */
using System;
using MelneVel;
using DeviceInfo.AT2000.Monitoring;
using DeviceInfo.AT2000;
using TaldeTro.AvDrarorenProtocol;
using DeviceInfo.Monitoring;

namespace TaldeTro.RenvaVex.MonitoringCommandParsers
{
    public class GenericAlarmMessageParser : MonitoringMessageParser
    {
        public GenericAlarmMessageParser(AvDrarorenProtocol.DrarorenPacket Packet)
            : base(Packet)
        {
 
        }

        /// <summary>
        /// Reads each property once through virtual dispatch. Only alarm is created in
        /// GetAT2000AlarmWrapper; TestPlan is written to as the wrapper already holds it.
        /// </summary>
        protected virtual void FillAlarm(AT2X00MonitoringAlarmWrapper alarmWrapper)
        {
            alarmWrapper.alarm.AlarmLevel = AlarmLevel;
            alarmWrapper.alarm.AlarmTime = TimeOfAlarm;
            alarmWrapper.alarm.CalibrationStatus = CalibrationStatus;
            alarmWrapper.alarm.ExternalTemperature = ExternalTemperature;
            alarmWrapper.alarm.DeviceMonitoringMode = MonitoringMode;
            alarmWrapper.TestPlan.SystemSerialNumber = ScheduleSerialNumber;
            alarmWrapper.alarm.StepNumber = StepNumber;
        }

        /// <summary>
        /// Overridable so a derived class can start from a different wrapper. The alarm must be
        /// assigned before FillAlarm runs, since FillAlarm writes through alarmWrapper.alarm.
        /// </summary>
        public virtual AT2X00MonitoringAlarmWrapper GetAT2000AlarmWrapper()
        {
            AT2X00MonitoringAlarmWrapper alarmWrapper = new AT2X00MonitoringAlarmWrapper();
            alarmWrapper.alarm = new AT2X00MonitoringAlarm();
            FillAlarm(alarmWrapper);
            return alarmWrapper;
        }

        public override string ToString()
        {
            // Uses the overridable properties, so with the defaults it prints NoDevice and
            // DateTime.MinValue.
            return MonitoringMode.ToString()
                    + " Alarm Level " + AlarmLevel + " " + TimeOfAlarm.ToString();
        }
        
        public virtual UInt16 RemainingAlarmCount
        {
            get
            {
                return 0;
            }
            set
            {
               
            }
        }

        public virtual byte AlarmLevelNumber
        {
            get
            {
                return 0;
            }
            set
            {
 
            }
        }

        /// <summary>
        /// Derived from AlarmLevelNumber, so overriding that byte alone changes the level. With the
        /// defaults here it is the AlarmLevels value 0.
        /// </summary>
        public virtual AlarmLevels AlarmLevel
        {
            get
            {
                return (AlarmLevels)AlarmLevelNumber;
            }
            set
            {
                AlarmLevelNumber = (byte)value;
            }
        }

        public virtual eAT2000Modes MonitoringMode
        {
            get
            {
                return eAT2000Modes.NoDevice;
            }
            set
            {
            }
        }

        public virtual DateTime TimeOfAlarm
        {
            get
            {
                return DateTime.MinValue;
            }
            set 
            { 
            }
        }

        public virtual bool CalibrationStatus
        {
            get
            {
                return true;
            }
            set
            {
            }
        }

        public virtual UInt16 StepNumber
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        public virtual UInt32 ScheduleSerialNumber
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        public virtual Int16 ExternalTemperature
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        /// <summary>
        /// True only when AlarmLevel equals NoAlarm, which follows AlarmLevelNumber unless
        /// AlarmLevel itself is overridden. Assignments are discarded.
        /// </summary>
        public bool IsNoAlarmWarning
        {
            get
            {
                return (AlarmLevel == AlarmLevels.NoAlarm);
            }
            set
            {
            }
        }


    }
}
