/*
 * Reads single fields of a monitoring test plan from the first EnvironmentPayload block of a block
 * stream. Each reader opens its own BlockReader in a using block and decodes one value at a fixed
 * offset. The identifier is at 4, the version at 8, the system serial at 12, the name at 16 and
 * the attenuator at 62; the type sits three bytes before the payload's end.
 * IsMonitoringTestPlanFile tells which file types hold such plans.
 */
using System;
using DeviceInfo.AT2000;
using ObroTo.Storage;

namespace DeviceInfo.AT2000.Monitoring
{
	public class MonitoringTestPlan
	{
		public MonitoringTestPlan()
		{}

        /// <summary>
        /// This function gets the System Serial from the test file.
        /// </summary>
        /// <param name="stream">BlockStream pointing to the file to read</param>
        /// <returns>Returns the System Serial of this test file.</returns>
        public static UInt32 GetSystemSerialFromFile(BlockStream stream)
        {
            UInt32          tpResult = UInt32.MaxValue;
    
            using(BlockReader reader = new BlockReader(stream))
        	{
        		// The block is used without a null check, so the stream must contain an
        		// EnvironmentPayload block.
        		Block tpBlock = reader.GetFirstMatchingBlock((UInt16)AT2000EnvironmentBlockTypes.EnvironmentPayload);            

                tpResult  = tpBlock.GetUInt32(12);
            }
            return tpResult;
        
        }

        /// <summary>
        /// This function gets the test plan identifier from the test file.
        /// </summary>
        /// <param name="stream">BlockStream pointing to the file to read</param>
        /// <returns>Returns the identifier of this test file.</returns>
        public static UInt32 GetTestPlanIdentifierFromFile(BlockStream stream)
        {
            UInt32          tpIdentifier = UInt32.MaxValue;
    
            using(BlockReader reader = new BlockReader(stream))
            {
                Block tpBlock = reader.GetFirstMatchingBlock((UInt16)AT2000EnvironmentBlockTypes.EnvironmentPayload);            

                tpIdentifier  = tpBlock.GetUInt32(4);
            }
            return tpIdentifier;
        }

        /// <summary>
        /// Only the two Yabata monitoring file types count; every other type gives false.
        /// </summary>
        public static bool IsMonitoringTestPlanFile(FileTypes type)
        {
            bool monitoringTestPlanFile = false;
            switch(type)
            {
                case FileTypes.YabataMonitoringFile:
                case FileTypes.YabataMonitoringIngressFile:
                {
                    monitoringTestPlanFile = true;
                    break;
                }
            }
            return monitoringTestPlanFile;
        }

        public static UInt32 GetTestPlanVersionFromFile(BlockStream stream)
        {
            UInt32          tpVersion = UInt32.MaxValue;
            
            using(BlockReader reader = new BlockReader(stream))
            {
                Block tpBlock = reader.GetFirstMatchingBlock((UInt16)AT2000EnvironmentBlockTypes.EnvironmentPayload);            

                tpVersion = tpBlock.GetUInt32(8);
            }
            return tpVersion;
        }

        public static MonitoringTypes  GetTestPlanTypeFromFile(BlockStream stream)
        {
            MonitoringTypes type = MonitoringTypes.Unknown;
            using(BlockReader reader = new BlockReader(stream))
            {
                Block  tpBlock = reader.GetFirstMatchingBlock((UInt16)AT2000EnvironmentBlockTypes.EnvironmentPayload);            

                // The offset comes from the environment payload size, not a fixed number: Payload
                // minus 3.
                byte tmp       = tpBlock.GetByte((ushort)(AT2000EnvDataBlockSize.Payload - 3));
                try
                {
                    // A byte with no MonitoringTypes member is kept as an unnamed value, not
                    // turned into Unknown.
                    type =  (MonitoringTypes)tmp;
                }
                catch(Exception)
                {}
            }
            return type;
        }

        public static string   GetTestPlanNameFromFile(BlockStream stream)
        {
            string  name = string.Empty;
            using(BlockReader reader = new BlockReader(stream))
            {
                Block tpBlock = reader.GetFirstMatchingBlock((UInt16)AT2000EnvironmentBlockTypes.EnvironmentPayload);            
            
                // Reads with 41 as the length from offset 16, ending at 57, before the attenuator
                // at 62.
                name = tpBlock.GetString(16, 41);
            }
            return name;
        }

        public static UInt16 GetAttenuatorFromFile(BlockStream stream)
        {
            UInt16 attenuator = 0;
            using(BlockReader reader = new BlockReader(stream))
            {
                Block tpBlock = reader.GetFirstMatchingBlock((UInt16)AT2000EnvironmentBlockTypes.EnvironmentPayload);            
            
                // The field is read as 32 bits and only the low 16 are kept, e.g. 0x00010014 gives
                // 20.
                attenuator = (UInt16)tpBlock.GetUInt32(62);
            }
            return attenuator;
        }
	}
}
