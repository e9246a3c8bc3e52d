/*
 * Extends the base analyser settings with the spectrum analyser parameters: attenuator, IF offset,
 * center frequency and span, zero-span type, video and audio channels, sweep and horizontal time,
 * resolution and video bandwidths, averaging, trigger and audio volume. It also covers two
 * vertical and two horizontal markers, the vertical positions as doubles and the horizontal ones
 * as unsigned 16-bit values. A second CopyFrom overload takes this interface.
 */
namespace MelneVel.Settings
{
    public interface ISpectrumAnalyserSettings : IAnalyserSettings
    {
        void CopyFrom(ISpectrumAnalyserSettings iSettings);

        short ExternalTemperature { get; set; }
        short Attenuator { get; set; }
        short IFOffset { get; set; }
        double CenterFrequency { get; set; }
        double Span { get; set; }
        ZeroSpanTypes ZeroSpanValue { get; set; }
        short VideoChannel { get; set; }
        short AudioChannel { get; set; }
        short SweepTime { get; set; }
        double HorizontalTime { get; set; }
        double ResolutionBandwidth { get; set; }
        double VideoBandwidth { get; set; }
        AverageTypes Average { get; set; }
        bool IsNoiseMarker { get; set; }
        byte FMHorizontalMarkerPosition { get; set; }
        short VerticalScale { get; set; }
        byte AudioVolume { get; set; }
        TriggerTypeValues TriggerType { get; set; }
        bool V1MarkerShown { get; set; }
        bool V2MarkerShown { get; set; }
        bool H1MarkerShown { get; set; }
        bool H2MarkerShown { get; set; }
        double V1Position { get; set; }
        double V2Position { get; set; }
        ushort H1Position { get; set; }
        ushort H2Position { get; set; }
    }
}
