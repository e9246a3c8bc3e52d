/*
 * Marker contracts: one marker with enabled flag, value and type; a collection indexed by number
 * or by type; and a peak search giving positions by rank or beside a position.
 */
namespace MelneVel.SettingsInterfaces
{
    public interface IMarker
    {
        bool Enabled { get; set; }
        double Value { get; set; }
        bool ReadOnly { get; }
        eMarkerType MarkerType { get; }
    }

    public interface IMarkersCollection
    {
        IMarker this[int MarkerNumber] { get; }
        IMarker this[eMarkerType Marker] { get; }
    }

    public interface IPeakMarkerSearch
    {
        bool PeakDetectPositive { get; set; }
        short GetPeakPosition(byte Rank);
        short GetLeftPeakPosition(short CurrentPosition);
        short GetRightPeakPosition(short CurrentPosition);
    }
}
