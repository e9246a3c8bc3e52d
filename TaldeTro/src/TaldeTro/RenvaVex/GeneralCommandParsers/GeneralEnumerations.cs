namespace TaldeTro.RenvaVex.GeneralCommandParsers
{
    
    /// <summary>
    /// General Message Types
    /// </summary>
    public enum eGeneralMessageTypes
    {
        /// <summary>
        /// Zero is reserved as None so that an unset or default field never maps to a real command.
        /// The explicit values are the codes exchanged with the remote unit, so existing members
        /// must keep their numbers and new ones should be appended.
        /// </summary>
        None=0,
        GetSettings=1,
        SetSettings=2,
        Ping=3,
        FirmwareVersion=4,
        GetDateTime=5,
        SetDateTime=6,
        GetHardwareConfig=7,
        GetTemperature=8,
        InitFileTransfer=9,
        FileTransfer=10,
        CloseFileTransfer=11,
        GetServerInfo=12,
        SyncRequest=13,
        TextMessage=14,
        RebootRequest=15,
        GetConnectionInfo=16,
        GetAlarmThreshold=17,
        GetFileCRC32=18,
        ReloadChannelPlan=19,
        GetDeviceList=20,
        GetNodeNames=21,
        RenameFile=22,
        DeleteFile=23,
        RemoteIPConfigCommit=24,
        TransactionRequest=25
    }

    /// <summary>
    /// Which type of synchronization to perform
    /// </summary>
    public enum SyncronizationTypes
    {
        /// <summary>
        /// DataLoggingFileReady is 16384, bit 14, and AllSync is 65535, all sixteen bits set. These
        /// look like flags packed in a 16-bit word, so new values should keep within that width.
        /// </summary>
        Unknown=0,
        StatusChanged=1,
        DataLoggingFileReady=16384,
        AllSync=65535
    }

    /// <summary>
    /// The TransactionCommands enum
    /// </summary>
    public enum TransactionCommands
    {
        Unknown=0,
        Open=1,
        Commit=2,
        Cancel=3
    }
    
    /// <summary>
    /// Operating System types available on the AT2000
    /// </summary>
    public enum AT2000OperatingSystemTypes
    {
        Unknown=0,
        Dos=1,
        Linux=2,
        LinuxMips=3
    }
}
