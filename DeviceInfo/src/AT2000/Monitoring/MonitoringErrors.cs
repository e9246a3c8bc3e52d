using System.Collections.Generic;

namespace DeviceInfo.AT2000.Monitoring
{
    /// <summary>
    /// List of possible monitoring errors.
    /// </summary>
    public enum MonitoringErrors
    {
        /// <summary>
        /// No errors
        /// </summary>
        NoError = 0,
        /// <summary>
        /// Unknown error
        /// </summary>
        UnknownError = 1,
        /// <summary>
        /// Original and recived trace have different length or content.
        /// </summary>
        TraceComparisonError = 200,
        /// <summary>
        /// Transfer error from datalogger to A900 server.
        /// </summary>
        TransferError = 201,
        /// <summary>
        /// Failed to open the statistics file.
        /// </summary>
        StatFileOpenError = 205,
        /// <summary>
        /// Failed to open the integral file.
        /// </summary>
        IntegralFileOpenError = 206,
        /// <summary>
        /// Failed to open the alarm file.
        /// </summary>
        AlarmFileOpenError = 207,
        /// <summary>
        /// Failed to allocate memory.
        /// </summary>
        MemAllocationError = 220,
        /// <summary>
        /// Failed to create the signal source or reference file.
        /// </summary>
        SigSourceOrRefCreateError = 228,
        /// <summary>
        /// Failed to create the user defined FIFO
        /// </summary>
        UserFifoCreationError = 229,
        /// <summary>
        /// Poniter error
        /// </summary>
        PointerAllocationError = 230,
        /// <summary>
        /// Failed to open or read the schedule file.
        /// </summary>
        ScheduleReadError = 231,
        /// <summary>
        /// Failed to create the hardware monitor.
        /// </summary>
        HMCreationError = 232,
        /// <summary>
        /// General file open error.
        /// </summary>
        OpenFileError = 233,
        /// <summary>
        /// Failed to rename a file.
        /// </summary>
        RenameFileError = 234,
        /// <summary>
        /// Failed to create a file.
        /// </summary>
        CreateFileError = 235,
        /// <summary>
        /// Failed to read a file.
        /// </summary>
        ReadFileError = 236,
        /// <summary>
        /// Switch instrument control error.
        /// </summary>
        SwitchError = 240,
        /// <summary>
        /// Failed to select a node.
        /// </summary>
        NodeSelectError = 241,
        /// <summary>
        /// Disk full error.
        /// </summary>
        DiskFullError = 254
    }
}
