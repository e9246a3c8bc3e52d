/*
 * Channel settings contracts: a channel indexed by position, a single channel, a start-to-stop
 * channel number range, and a scan view adding Aural1 and Aural2 flags and offsets to
 * IViewSettings.
 */
using SystemFile.ChannelPlan;

namespace MelneVel.SettingsInterfaces
{
    public interface IMultipleChannelSettings
    {
        AvChannel this[short ChannelPosition] { get; set; }
    }

    public interface ISingleChannelSettings
    {
        AvChannel Channel { get; set; }
    }

    public interface IScanChannelSettings
    {
        ushort StartChannelNumber { get; set; }
        ushort StopChannelNumber { get; set; }
    }

    public interface IScanViewSettings : IViewSettings
    {
        bool Aural1Active { get; set; }
        bool Aural2Active { get; set; }
        ushort Aural1Offset { get; set; }
        ushort Aural2Offset { get; set; }
    }
}
