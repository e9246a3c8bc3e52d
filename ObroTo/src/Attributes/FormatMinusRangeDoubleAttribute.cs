/*
 * Formats a number after subtracting a fixed offset, then hands the result to the base formatter.
 */
namespace ObroTo.Attributes
{
	/// <summary>
	/// Provides methods for processing with a display to device
	/// </summary>
	public class FormatMinusRangeDoubleAttribute : FormatAttribute
	{
		public double MinusRange;

		public FormatMinusRangeDoubleAttribute(double minusRangeValue, string format)
			:base(format)
		{
			this.MinusRange = minusRangeValue;
		}

		/// <summary>
		/// Example: 12.5 with MinusRange 10 formats 2.5; a null value, or text that double.Parse
		/// rejects, returns an empty string.
		/// </summary>
		public override string GetFormattedValue(object value)
		{
			try
			{
				double realValue = double.Parse(value.ToString()) - this.MinusRange;
				return base.GetFormattedValue(realValue);
			}
			catch
			{
				return string.Empty;
			}
		}

		public string GetFormattedValueNotMinus(object value)
		{
			return base.GetFormattedValue(value);
		}
	}
}
