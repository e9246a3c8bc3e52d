namespace MelneVel.Settings
{
    /// <summary>
    /// A shorter set than VIDSettings.AverageTypes. Values 0 to 3 line up between the two.
    /// </summary>
    public enum AverageTypes
    {
        NoAverage = 0,
        Average1 = 1,
        Average2 = 2,
        PeakHold = 3
    }

    /// <summary>
    /// The diagonal values are markers at 45 degrees, in either direction.
    /// </summary>
    public enum MarkerOrientation
    {
        Unknown = 0,
        Vertical = 1,
        Horizontal = 2,
        LeftRight45 = 3,
        RightLeft45 = 4
    }

    public enum TriggerTypeValues
    {
        FreeRun = 0,
        LineTrigger = 1,
        VideoTrigger = 2
    }

    public enum ZeroSpanTypes
    {
        Log = 0,
        AM = 1,
        FM = 2
    }

    /// <summary>
    /// Mode numbers of the FR (ICR) and DM (TRANS) settings: the same numbers as eAT2000Modes.
    /// </summary>
    public enum eMode : short
    {
        ICR = (short)DeviceInfo.AT2000.eAT2000Modes.FR,
        TRANS = (short)DeviceInfo.AT2000.eAT2000Modes.DM
    }

    /// <summary>
    /// Video line format byte of the FR and DM status blocks.
    /// </summary>
    public enum eLineFormat : byte
    {
        Line_525 = 0
    }
}
