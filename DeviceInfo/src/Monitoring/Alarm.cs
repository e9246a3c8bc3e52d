/*
 * Base alarm with time, severity, status, type and source fields, plus a block format and a
 * factory that works by reflection. FromBlock scans this assembly for Alarm and its subclasses and
 * asks each type's own static IsBlockCompatible about the block. It creates the most derived
 * compatible type and lets its virtual ReadFromBlock fill it. The solid alarm block holds the
 * source type at offset 4, the type at 8, a severity byte at 12 and a 32-bit timestamp at 13;
 * Status and SourceIdentifier are not stored.
 */
using System;

using System.IO;
using System.Reflection;

using ObroTo.Exceptions;
using ObroTo.Conversions;
using ObroTo.Storage;

namespace DeviceInfo.Monitoring
{
	public class Alarm
	{
        /// <summary>The time the alarm was generated on the source device.</summary>
        private DateTime   mAlarmTime;
        /// <summary>The alarm's severity.</summary>
        private AlarmSeverity mSeverity;
        /// <summary>The alarm's status.</summary>
        private UInt32      mStatus;
        /// <summary>The type of this alarm</summary>
        protected UInt32    mType = 0;
        /// <summary>The source of this alarm</summary>
        private Guid    mSourceIdentifier;
        /// <summary>The type of this alarm's source</summary>
        private UInt32  mSourceType;

        #region Constructors
        public Alarm()
        {
            // Local time of construction; ReadFromBlock replaces it with the stored timestamp.
            mAlarmTime      = DateTime.Now;
        }
		#endregion

        #region Accessors and Mutators
        public DateTime AlarmTime
        {
            get { return mAlarmTime; }
            set
            {
                if(!AlarmTime.Equals(value))
                {
                    mAlarmTime = value;
                }
            }
        }

        public AlarmSeverity Severity
        {
            get { return mSeverity; }
            set { mSeverity = value; }
        }

        public UInt32 Status
        {
            get { return mStatus; }
            set { mStatus = value; }
        }

        public virtual UInt32 Type
        {
            get { return mType; }
            set { mType = value; }
        }

        /// <summary>
        /// Returns the matching AlarmTypes member when Enum.IsDefined accepts the raw Type,
        /// otherwise Unknown.
        /// </summary>
        public AlarmTypes    KnownType
        {
            get
            {
                AlarmTypes  type = AlarmTypes.Unknown;
                ulong       val = Type;
                
                if(Enum.IsDefined(typeof(AlarmTypes), val))
                {
                    type = (AlarmTypes)val;
                }
                return type;
            }
        }

        public UInt32 SourceType
        {
            get { return mSourceType; }
            set { mSourceType = value; }
        }

        public Guid SourceIdentifier
        {
            get { return mSourceIdentifier; }
            set
            {
                if(!SourceIdentifier.Equals(value))
                {
                    mSourceIdentifier = value;
                }
            }
        }
		#endregion

        #region Serialization
		#region Custom Serialization
        /// <summary>
        /// Subclasses override this and call it first; the check here is Alarm's own, which tests
        /// only the solid alarm block type.
        /// </summary>
        protected virtual void ReadFromBlock(Block sourceBlock)
        {
            if(IsBlockCompatible(sourceBlock))
            {
                mSourceType   = sourceBlock.GetUInt32(4);
                mType         = sourceBlock.GetUInt32(8);
                mSeverity     = (AlarmSeverity)(sourceBlock.GetByte(12));
                // Set through the property; DateTimeConversions reverses the conversion used on
                // the write path.
                AlarmTime     = DateTimeConversions.TimeStampToDateTime(sourceBlock.GetUInt32(13));
            }
        }

        public static Alarm FromBlock(Block block)
        {
            Alarm alarm             = null;
            Type  bestMatchingType  = null;
            Assembly assembly       = typeof(Alarm).Assembly;
            Type[] types            = assembly.GetTypes();
            int maxDerivationDepth  = -1;

            foreach(Type t in types)
            {
                if(t.Equals(typeof(Alarm)) || t.IsSubclassOf(typeof(Alarm)))
                {
                    // Without FlattenHierarchy, static methods inherited from a base are not
                    // returned. Only a type that declares its own IsBlockCompatible(Block) is
                    // tested.
                    System.Reflection.MethodInfo method = t.GetMethod("IsBlockCompatible",
                                                    BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic,
                                                    null,
                                                    new Type[] { typeof(Block) },
                                                    null);
                    if(method != null)
                    {
                        bool isCompatible = (bool)method.Invoke(t, new object[] { block });
                        if(isCompatible)
                        {
                            int alarmDepth = GetAlarmDerivationLevel(t);
                            // Strictly greater, so among compatible types of equal depth the first
                            // in GetTypes order wins. E.g. for a block with an ingress trace,
                            // Alarm (0), AT2X00MonitoringAlarm (1) and IngressAlarm (2) all match,
                            // and IngressAlarm is chosen.
                            if(alarmDepth > maxDerivationDepth)
                            {
                                bestMatchingType = t;
                                maxDerivationDepth = alarmDepth;
                            }
                        }
                    }
                }
            }

            Alarm   newAlarm = null;
            if(bestMatchingType != null)
            {
                newAlarm = null;
                {
                    // Only a public parameterless constructor is found; without one, or if it
                    // throws, the result is null.
                    System.Reflection.ConstructorInfo c = bestMatchingType.GetConstructor(System.Type.EmptyTypes);
                    if(c != null)
                    {
                        try
                        {
                            newAlarm = (Alarm)c.Invoke(null);
                        }
                        catch(Exception){}
                    }
                    if(newAlarm != null)
                    {
                        // Virtual call, so the chosen subclass reads its own payload after its
                        // base fields.
                        newAlarm.ReadFromBlock(block);
                        alarm = newAlarm;
                    }
                }
            }
            // Null when no type accepts the block.
            return alarm;
        }

        public virtual void WriteToStream(Stream stream)
        {
            DrarorenFileWriter writer = new DrarorenFileWriter(stream);
            writer.WriteBlockHeader((UInt16)AlarmBlockTypes.SolidAlarmBlock,
                                    (UInt16)AlarmDataBlockPayloadSizes.SolidAlarmPayload);
            // Written in the order of the read offsets: two UInt32 values, the severity byte, then
            // the timestamp.
            writer.WriteUInt32(mSourceType);
            writer.WriteUInt32(mType);
            writer.WriteByte((byte)mSeverity);
            writer.WriteUInt32(DateTimeConversions.DateTimeToTimeStamp(AlarmTime));
        }

        /// <summary>
        /// Fills an existing block at the same offsets ReadFromBlock uses. A null block is ignored,
        /// and the reference is never replaced.
        /// </summary>
        public virtual void WriteToBlock(ref Block block)
        {
            if(block != null)
            {
                block.Type  = (UInt16)AlarmBlockTypes.SolidAlarmBlock;
                block.SetUInt32(4, mSourceType);
                block.SetUInt32(8, mType);
                block.SetByte(12, (byte)mSeverity);
                block.SetUInt32(13, DateTimeConversions.DateTimeToTimeStamp(AlarmTime));
            }
        }

        protected static bool IsBlockCompatible(Block sourceBlock)
        {
            bool compatible = false;
            
            if(sourceBlock.Type == (UInt16)AlarmBlockTypes.SolidAlarmBlock)
            {
                compatible = true;
            }
            return compatible;
        }

        /// <summary>
        /// Counts BaseType steps up to Alarm, e.g. IngressAlarm gives 2 via AT2X00MonitoringAlarm.
        /// A type not derived from Alarm reaches null and gives -1.
        /// </summary>
        static private int GetAlarmDerivationLevel(Type AlarmType)
        {
            int depth = 0;

            Type  BaseAlarmType = typeof(Alarm);
            Type  tmpType = AlarmType;
            
            while(tmpType != BaseAlarmType)
            {
                tmpType = tmpType.BaseType;
                if(tmpType != null)
                {
                    depth++;
                }
                else
                {
                    depth = -1;
                    break;
                }
            }
            return depth;
        }
		#endregion
		#endregion
    }
}
