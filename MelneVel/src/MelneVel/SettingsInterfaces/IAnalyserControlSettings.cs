/*
 * Groups three small settings contracts: analyser control (detector, bandwidths and sweep time,
 * the last three with automatic flags), scale (reference level, vertical scale, attenuator, IF
 * offset and a read-only vertical divider) and smoothing.
 */
namespace MelneVel.SettingsInterfaces
{
    public interface ISAControlSettings
    {
        DetectorTypes Detector { get; set; }
        int ResolutionBandwidth { get; set; }
        int VideoBandwidth { get; set; }
        short SweepTime { get; set; }
        bool AutomaticVideoBandwidth { get; set; }
        bool AutomaticResolutionBandwidth { get; set; }
        bool AutomaticSweeptime { get; set; }
    }

    public interface IScaleSettings
    {
        short ReferenceLevel { get; set; }
        short VerticalScale { get; set; }
        short Attenuator { get; set; }
        short IFOffset { get; set; }
        bool AttenuatorAutoCoupled { get; set; }
        long VerticalDivider { get; }
    }

    public interface ISmoothingSettings
    {
        byte Smoothing { get; set; }
    }
}
