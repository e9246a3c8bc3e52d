/*
 * Exposes a raw measurement object together with its type tag and its trace limits rectangle.
 */
using ObroTo;
using BrariLin;

namespace MelneVel.SettingsInterfaces
{
    public interface IRawMeasurement
    {
        object RawMeasurement { get; set; }
        AT2500RawMeasurementsType GetRawMeasurementsType();
        AvRectangleF GetTraceLimitsRectangle();
    }
}
