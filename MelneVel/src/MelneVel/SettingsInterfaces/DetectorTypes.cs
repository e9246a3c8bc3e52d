/*
 * Detector choices for the analyser trace: positive, negative or sample, numbered 0 to 2.
 */
namespace MelneVel.SettingsInterfaces
{
    public enum DetectorTypes
    {
        Positive = 0,
        Negative = 1,
        Sample = 2
    }
}
