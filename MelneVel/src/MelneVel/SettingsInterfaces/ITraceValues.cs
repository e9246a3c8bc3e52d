#region Using directives

using System.Drawing;
using System;

#endregion

namespace MelneVel.SettingsInterfaces
{
	/// <summary>
	/// Read-only view of one trace's points; long getters return raw values and the divider
	/// properties give the scale for turning them into unit values, while the F getters return
	/// doubles.
	/// </summary>
	public interface ITraceValues
	{
		/// <summary>
		/// Gets the name of the vertical units (example : dBuV).
		/// </summary>
		/// <value>The name of the vertical units.</value>
		string VerticalUnits { get; }
		/// <summary>
		/// Gets the name of the horizontal units (example : KHz).
		/// </summary>
		/// <value>The name of the horizontal units.</value>
		string HorizontalUnits { get; }
		/// <summary>
		/// Gets the vertical value at the specified index.
		/// </summary>
		/// <param name="valueIndex">Index of the value.</param>
		long GetVerticalValue(int valueIndex);
		/// <summary>
		/// Gets the horizontal value at the specified index.
		/// </summary>
		/// <param name="valueIndex">Index of the value.</param>
		long GetHorizontalValue(int valueIndex);
		/// <summary>
		/// Gets the vertical divider value.
		/// </summary>
		/// <value>The vertical divider value.</value>
        long VerticalDivider { get; }
		/// <summary>
		/// Gets the horizontal divider value.
		/// </summary>
		/// <value>The horizontal divider value.</value>
		long HorizontalDivider { get; }
		/// <summary>
		/// Gets the horizontal index of the value.
		/// </summary>
		/// <param name="value">The value to search.</param>
		int GetHorizontalIndex(long value);

		/// <summary>
		/// Gets the vertical value at the specified index.
		/// </summary>
		/// <param name="valueIndex">Index of the value.</param>
        double GetVerticalValueF(int valueIndex);
		/// <summary>
		/// Gets the horizontal value at the specified index.
		/// </summary>
		/// <param name="valueIndex">Index of the value.</param>
        double GetHorizontalValueF(int valueIndex);
		/// <summary>
		/// Gets the horizontal index of the value.
		/// </summary>
		/// <param name="value">The value to search.</param>
        int GetHorizontalIndex(double value);


		/// <summary>
		/// Gets the trace units rectangle.
		/// </summary>
		Rectangle GetTraceUnitsRectangle();
	}
}
