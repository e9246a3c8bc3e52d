namespace ObroTo.Units
{
    /// <summary>
    /// The predefined units of UnitDefinition. us, Degree, Percent and PercentSign are other
    /// names of MicroSeconds, Degrees and Percents.
    /// </summary>
    public enum DefaultUnits
    {
        None,
        dB,
        dBm,
        dBmV,
        dBuV,
        mV,
        mW,
        GHz,
        MHz,
        KHz,
        Hz,
        Amperes,
        Days,
        Hours,
        Minutes,
        Seconds,
        MilliSeconds,
        MicroSeconds,
        Watts,
        Percents,
        Degrees,
        Radians,
        Celsius,
        Farenheits,
        Milli,
        Unknown,
        us = MicroSeconds,
        Degree = Degrees,
        Percent = Percents,
        PercentSign = Percents
    }

    /// <summary>
    /// The kind of quantity a unit measures; conversions only happen within one kind.
    /// </summary>
    public enum UnitsTypes
    {
        Unknown,
        Tension,
        Temperature,
        Angle
    }

    /// <summary>
    /// Display units of amplitudes; the name is what the settings store.
    /// </summary>
    public enum TensionUnits
    {
        dBmV,
        dBuV
    }

    /// <summary>
    /// Display units of temperatures; the name is what the settings store.
    /// </summary>
    public enum TemperatureUnits
    {
        Celsius,
        Farenheits
    }

    /// <summary>
    /// Converts a value from one unit to another and back.
    /// </summary>
    public interface IValueConverter
    {
        double Convert(double source);

        double ReverseConvert(double source);

        object Convert(object source);

        object ReverseConvert(object source);
    }
}
