using System;

namespace DeviceInfo.AT2000.Monitoring
{
    /// <summary>
    /// The file name helper associated with the performance monitoring mode.
    /// </summary>
    public class PerformanceTestPlanFileNames : AT2x00TestPlanFileNames
    {
        /// <inherit />
        public override string GetFileName(uint FileIndex)
        {
            // Only index 0 exists, matching the count of 1; any other index throws.
            if (FileIndex == 0)
                return "monitor.mtp"; // MTP only
            else
                throw new ArgumentException();
        }
        /// <inherit />
        public override string GetFileName(string FileKey)
        {
            // This mode has no file keys, so callers must use the index overload.
            throw new NotSupportedException();
        }
        /// <inherit />
        public override string GetFileKeyFromIndex(uint FileIndex)
        {
            throw new NotSupportedException();
        }
        /// <inherit />
        public override uint GetNumberOfFiles()
        {
            return 1; // MTP only
        }
    }
}
