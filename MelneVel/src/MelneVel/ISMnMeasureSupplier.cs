using System.Collections;

namespace MelneVel
{
    /// <summary>
    /// A source of SMn measurements: enumerates MeasurementChannel items, which SMnSettings merges
    /// into its channel records.
    /// </summary>
    public interface ISMnMeasureSupplier : IEnumerable
    {
    }
}
