/*
 * Extends the generic alarm with AT2000 monitoring data: monitoring type, calibration flag, step
 * number and external temperature. It converts between eAT2000Modes and MonitoringTypes, and
 * between the base Severity and AlarmLevels. Serialization adds an AT2000 payload block after the
 * base solid alarm block. Reading succeeds only when the alarm block links to that payload through
 * ComplementaryBlock. Alarm.FromBlock finds this class through its own static IsBlockCompatible.
 */
using System;
using ObroTo.Storage;
using DeviceInfo.Monitoring;
using System.IO;
using ObroTo.Exceptions;

namespace DeviceInfo.AT2000.Monitoring
{
    public class AT2X00MonitoringAlarm : Alarm
    {
        private     MonitoringTypes mMonitoringType;
        private     bool            mCalibrationStatus;
        private     UInt16          mStepNumber;
        private     Int16           mExternalTemperature;

        public AT2X00MonitoringAlarm() : base()
        {
            // Marks each new instance as coming from device monitoring; ReadFromBlock later
            // overwrites this with the stored source type.
            this.SourceType     = (UInt32)AlarmSources.DeviceMonitoring;
        }

        /// <summary>
        /// Stored as a MonitoringType, so round trips lose detail. Setting
        /// IngressMonitoring_RESERVED reads back as Monitoring, and any non-monitoring mode reads
        /// back as eAT2000Modes.Unknown.
        /// </summary>
        public eAT2000Modes DeviceMonitoringMode 
        {
            get 
            {    return DeviceModeFromMonitoringType(MonitoringType);  }   
            set
            {    MonitoringType = MonitoringTypeFromDeviceMode(value); }
        }
        
        public MonitoringTypes MonitoringType
        {
            get
            {   return this.mMonitoringType;}
            set
            {
                if(!this.MonitoringType.Equals(value))
                {
                    this.mMonitoringType  = value;
                }
            }
        }
        public Int16 ExternalTemperature
        {
            get
            {   return this.mExternalTemperature;}
            set
            {
                this.mExternalTemperature = value;
            }
        }
        public UInt16 StepNumber
        {
            get
            {   return this.mStepNumber;}
            set
            {
                this.mStepNumber = value;
            }
        }

        public bool CalibrationStatus
        {
            get
            {   return this.mCalibrationStatus;}
            set
            {
                this.mCalibrationStatus = value;
            }
        }

        /// <summary>
        /// The getter maps each known severity to a level, with Critical as LinkLoss and Unknown as
        /// NoAlarm; any other severity throws UnsupportedTypeException.
        /// </summary>
        public AlarmLevels AlarmLevel
        {
            get
            {
                switch(this.Severity)
                {
                    case AlarmSeverity.Critical:
                    {
                        return AlarmLevels.LinkLoss;
                    }
                    case AlarmSeverity.Major:
                    {
                        return AlarmLevels.Major;
                    }
                    case AlarmSeverity.Minor:
                    {
                        return AlarmLevels.Minor;
                    }
                    case AlarmSeverity.Unknown:
                    {
                        return AlarmLevels.NoAlarm;
                    }
                    case AlarmSeverity.Restore:
                    {
                        return AlarmLevels.Restore;
                    }
                    default:
                    {
                        throw new UnsupportedTypeException();
                    }
                }
            }
            set
            {
                // A level not listed below leaves Severity unchanged instead of throwing.
                switch(value)
                {
                    case AlarmLevels.LinkLoss:
                    {
                        this.Severity = AlarmSeverity.Critical;
                        break;
                    }
                    case AlarmLevels.Major:
                    {
                        this.Severity = AlarmSeverity.Major;
                        break;
                    }
                    case AlarmLevels.Minor:
                    {
                        this.Severity = AlarmSeverity.Minor;
                        break;
                    }
                    case AlarmLevels.NoAlarm:
                    {
                        this.Severity = AlarmSeverity.Unknown;
                        break;
                    }
                    case AlarmLevels.Restore:
                    {
                        this.Severity = AlarmSeverity.Restore;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Monitoring modes map to Analog, Digital or Ingress; every other mode yields Unknown.
        /// </summary>
        public static MonitoringTypes MonitoringTypeFromDeviceMode(eAT2000Modes mode)
        {
            MonitoringTypes type = MonitoringTypes.Unknown;
                            
            switch(mode)
            {
                case eAT2000Modes.CATV_Monitoring:
                {
                    type = MonitoringTypes.Analog;
                    break;
                }
                case eAT2000Modes.QAM_Monitoring:
                {
                    type = MonitoringTypes.Digital;
                    break;
                }
                case eAT2000Modes.IngressMonitoring_RESERVED:
                case eAT2000Modes.Monitoring:
                {
                    type = MonitoringTypes.Ingress;
                    break;
                }
            }
            return type;
        }

        /// <summary>
        /// Inverse of MonitoringTypeFromDeviceMode. Ingress maps back to Monitoring, not to the
        /// reserved mode, and unmatched types give eAT2000Modes.Unknown.
        /// </summary>
        public static eAT2000Modes DeviceModeFromMonitoringType(MonitoringTypes type)
        {
            eAT2000Modes mode = eAT2000Modes.Unknown;
            
            switch(type)
            {
                case MonitoringTypes.Analog:
                {
                    mode = eAT2000Modes.CATV_Monitoring;
                    break;
                }
                case MonitoringTypes.Digital:
                {
                    mode = eAT2000Modes.QAM_Monitoring;
                    break;
                }
                case MonitoringTypes.Ingress:
                {
                    mode = eAT2000Modes.Monitoring;
                    break;
                }
            }
            return mode;
        }
        public override string ToString()
        {
            // E.g. "Major Ingress alarm at " followed by the alarm time in the current culture's
            // default format.
            return this.AlarmLevel + " " + this.MonitoringType + 
                   " alarm at " + this.AlarmTime;
        }

        #region Serialization
		#region Custom Serialization
        /// <summary>
        /// Declared with new so that FromBlock finds this class's own static method. It requires a
        /// solid alarm block whose ComplementaryBlock has type AT2000AlarmPayload.
        /// </summary>
        internal static new bool IsBlockCompatible(Block sourceBlock)
        {
            bool compatible = false;

            if( Alarm.IsBlockCompatible(sourceBlock) &&
                sourceBlock.ComplementaryBlock != null &&
                sourceBlock.ComplementaryBlock.Type == (UInt16)AT2000AlarmBlockTypes.AT2000AlarmPayload)
            {
                compatible = true;
            }
            return compatible;
        }
        
        protected override void ReadFromBlock(Block sourceBlock)
        {
            // An incompatible block leaves the object unchanged.
            if(IsBlockCompatible(sourceBlock))
            {
                base.ReadFromBlock(sourceBlock);

                Block compBlock = sourceBlock.ComplementaryBlock;

                // The payload holds the type as a byte at 4, calibration as a bool at 5, the step
                // as UInt16 at 6 and the temperature as Int16 at 8, the same order WriteToStream
                // uses.
                MonitoringType      = (MonitoringTypes)(compBlock.GetByte(4));
                this.mCalibrationStatus = compBlock.GetBool(5);
                this.mStepNumber        = compBlock.GetUInt16(6);
                this.mExternalTemperature = compBlock.GetInt16(8);   
            }
        }
 
        public override void WriteToStream(Stream stream)
        {
            // The base fields go out first, then this block's header and payload.
            base.WriteToStream(stream);

            
            DrarorenFileWriter writer = new DrarorenFileWriter(stream);
            writer.WriteBlockHeader((UInt16)AT2000AlarmDataBlockTypes.AT2000AlarmBlock,
                                    (UInt16)AT2000AlarmDataBlockPayloadSize.AT2000AlarmPayload);

            // Field order matches the read offsets: one byte, one bool, then the 16-bit step and
            // temperature.
            writer.WriteByte((byte)MonitoringType);
            writer.WriteBool(CalibrationStatus);
            writer.WriteUShort(StepNumber);
            writer.WriteShort(ExternalTemperature);
        }
		#endregion
		#endregion
	}
}
