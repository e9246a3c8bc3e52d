using System;
using System.IO;

using ObroTo.Storage;
using DeviceInfo.Monitoring;

namespace DeviceInfo.AT2000.Monitoring
{
    /// <summary>
    /// Describes a test plan for an ingress monitoring device.
    /// <seealso cref="IngressTestPlanFileNames"/>
    /// <seealso cref="PerformanceMonitoringTestPlan"/>
    /// </summary>
    public class IngressMonitoringTestPlan : MonitoringTestPlan
    {
        /// <summary>
        /// From an MTP file, return the reference level of a specific source.
        /// </summary>
        /// <param name="filePath">Path to .mtp or engine state file</param>
        /// <param name="SignalSourceNumber">1 &lt; SignalSourceNumber &lt; 8</param>
        /// <returns> 
        /// The reference level stored in dBm. 
        /// If the source is a virtual signal, the extra level is also added. 
        /// </returns>
        public static ushort GetReferenceLevelOfSignalSource(string filePath, ushort SignalSourceNumber)
        {
            // 30 dBmV / 255 = 0.1137254901 dB
            // 20*log (0.1137254901 / 1000) = 109.5389615
            UInt32 level_step = 30; // dBmV
            // Stays 0 when the requested source has no signal block, so only the stored level is
            // returned.
            short extraLevel = 0; // dB

            using (BlockStream stream = new BlockStream(filePath, false))
            {
                using (BlockReader reader = new BlockReader(stream))
                {
                    int SignalSourceCounter = 0;
                    Block signalBlock = null;
                    // The Nth type 9 block is source N. The counter also advances on the read that
                    // returns null, so the null check below is still needed.
                    do
                    {
                        signalBlock = reader.GetNextMatchingBlock(9);
                        SignalSourceCounter++;
                    } while (signalBlock != null && SignalSourceCounter < SignalSourceNumber);

                    // A source number of 0 never matches, because the counter is already 1 after
                    // the first read.
                    if (signalBlock != null && SignalSourceCounter == SignalSourceNumber)
                    {
                        // The sbyte cast makes the byte a signed offset, so 0xFE adds -2 dB.
                        extraLevel = (sbyte)signalBlock.GetByte(507 /* ExtraLevel */);
                    }

                    Block section_8bit_95_160_step0_6_3 = reader.GetFirstMatchingBlock(5);
                    level_step = section_8bit_95_160_step0_6_3.GetUInt32(62 /* UpperLevel2 */);

                }
            }

            // The sum is computed as long and cut to 16 bits, for example 100 + (-2) gives 98.
            return (ushort)(level_step + extraLevel);
        }
    }
}
