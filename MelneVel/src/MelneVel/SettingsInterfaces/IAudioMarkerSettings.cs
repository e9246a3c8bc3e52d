/*
 * Settings for an audio marker: whether it is active, plus a volume byte.
 */
namespace MelneVel.SettingsInterfaces
{
    public interface IAudioMarkerSettings
    {
        bool AudioMarkerActive { get; set; }
        byte Volume { get; set; }
    }
}
