/*
 * Abstract lookup of test plan file names by index or key, with a factory that picks the
 * implementation from a monitoring mode.
 */
using System;
using DeviceInfo.AT2000;
using ObroTo;

namespace DeviceInfo.AT2000.Monitoring
{
    public abstract class AT2x00TestPlanFileNames
	{
        public abstract string GetFileName(UInt32 FileIndex);
        public abstract string GetFileName(string FileKey);
        public abstract string GetFileKeyFromIndex(UInt32 FileIndex);
        public abstract UInt32  GetNumberOfFiles();

        public virtual string GetDirectory()
        {
            // The default directory is the root of drive E; subclasses may override it.
            return @"e:\";
        }

        public static AT2x00TestPlanFileNames CreateFileNameObject(eAT2000Modes mode)
        {
            // Ingress modes get IngressTestPlanFileNames, analog and digital modes get
            // PerformanceTestPlanFileNames, and any other mode throws ArgumentException.
            switch(mode)
            {
                case eAT2000Modes.Monitoring:
                case eAT2000Modes.IngressMonitoring_RESERVED:
                {
                    return new IngressTestPlanFileNames();
                }
                case eAT2000Modes.CATV_Monitoring:
                case eAT2000Modes.QAM_Monitoring:
                {
                    return new PerformanceTestPlanFileNames();
                }
                default:
                {
                    throw new ArgumentException("Non monitoring mode passed");
                }
            }
        }
    } 
}
