/*
 * Adds the reverse conversion from pixel values to X or Y units, plus a settable Bounds rectangle
 * and a Changed event that implementers expose.
 */
#region Using directives

using System;
using System.Drawing;

#endregion

namespace UnitsConversion {
  public interface IExtendedDisplayCoordinatesConverter : IDisplayCoordinatesConverter {

    int  ToXUnits(int pixels, Rectangle displayBounds);
    int  ToYUnits(int pixels, Rectangle displayBounds);
    float  ToXUnits(float pixels, Rectangle displayBounds);
    float  ToYUnits(float pixels, Rectangle displayBounds);

    Rectangle  Bounds {get; set;}

    event EventHandler  Changed;

  }

}
