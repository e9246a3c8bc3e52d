/*
 * Converts X- or Y-axis unit values into display values for given display bounds, in integer and
 * float overloads.
 */
using System.Drawing;

namespace UnitsConversion {
  public interface IDisplayCoordinatesConverter {

    int FromXUnits(int unitValue, Rectangle displayBounds);
    int FromYUnits(int unitValue, Rectangle displayBounds);
    float FromXUnits(float unitValue, Rectangle displayBounds);
    float FromYUnits(float unitValue, Rectangle displayBounds);

  }

}
