/*
 * Gives a name to each monitoring subtype number, with one explicit integer per member, starting
 * with None as zero.
 */
namespace TaldeTro.RenvaVex.MonitoringCommandParsers
{
    // Other Monitoring Subtypes
    public enum eMonitoringSubTypes
    {
        /// <summary>
        /// Every member has an explicit value, so reordering or deleting entries, including the
        /// _OBSOLETE ones, leaves the other members' numbers unchanged.
        /// </summary>
        None=0,
        StartMonitoring=1,
        StopMonitoring=2,
        PauseMonitoring=3,
        PingHm_OBSOLETE=4,
        DownloadDatabase_OBSOLETE=5,
        UploadDatavase_OBSOLETE=6,
        PollStatus=7,
        DeleteAllAlarms=8,
        DeleteAllStats=9,
        DeleteAllIntegrals=10,
        GetNextAlarm=11,
        GetNextStat=12,
        GetNextIntegral=13,
        ResetError=14,
        GetSerials=15,
        SelectRequested=16,
        SetWorkingMode=17,
        GetSourceSequence=18,
        GetSourceSettings=19,
        SetThrottlingValues=20,
        GetAlarmThresholds=21,
        GetNextAlarm32=22,
        SetFloodParameters=23,
        PollFloodStatistics=24,
        ResetFlood=25,
        /// <summary>
        /// Values 26 to 39 are unassigned, and numbering picks up again here at 40.
        /// </summary>
        MonitoringErrorMessage=40,
        AlarmNoImage_OBSOLETE=41,
        AlarmImage_OBSOLETE=42,
        Statistics_OBSOLETE=43,
        Integral_OBSOLETE=44,
        PollInfo=45,
        AlarmNoImage=46,
        AlarmImage=47,
        Statistics=48,
        Alarm32Image=49
    }	
}
