using System;
using System.Collections.Generic;

namespace DeviceInfo.AT2000.Monitoring
{
    /// <summary>
    /// The file name helper associated with the ingress monitoring mode.
    /// </summary>
    public class IngressTestPlanFileNames : AT2x00TestPlanFileNames
    {
        /// <summary>
        /// List of file keys associated with the ingress monitoring mode
        /// </summary>
        enum FileKeys
        {
            /// <summary>
            /// The declaration order is the file index: index 2 gives key "REF" and file
            /// "monitor.ref".
            /// </summary>
            ITP, // Ingress test plan
            SCH, // Schedule file
            REF, // Reference file
            SIG, // Signal file

            /// <summary>
            /// Must stay last, since its value is the file count.
            /// </summary>
            NUMBER_OF_FILES
        }
        /// <inherit />
        public override string GetFileName(uint FileIndex)
        {
            return GetFileName(GetFileKeyFromIndex(FileIndex));
        }
        /// <inherit />
        public override string GetFileName(string FileKey)
        {
            return "monitor." + FileKey.ToLower();
        }
        /// <inherit />
        public override string GetFileKeyFromIndex(uint FileIndex)
        {
            // An index outside the enum yields its digits as the key, for example 7 gives
            // "monitor.7".
            return ((FileKeys)FileIndex).ToString();
        }
        /// <inherit />
        public override uint GetNumberOfFiles()
        {
            return (uint)FileKeys.NUMBER_OF_FILES;
        }
    }

}
