/*
 * Frequency settings as a center frequency and a span, both doubles.
 */
namespace MelneVel.SettingsInterfaces
{
    public interface IFrequencySettings
    {
        double CenterFrequency { get; set; }
        double Span { get; set; }
    }
}
