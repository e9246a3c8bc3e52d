using System;
using ObroTo.Math;

namespace QuareLix
{
	public partial class PolarCoordinatesConverter
	{
		/// <summary>
		/// Starts with no rotation, unit amplification and limits that let any positive
		/// amplification and any rotation up to half a turn either way through.
		/// </summary>
		public PolarCoordinatesConverter()
		{
			mRotationOffset = Angle.Zero;
			mAmplification = 1f;
			mMinAmplificationRatio = 0f;
			mMaxAmplificationRatio = float.MaxValue;
			mMaxRotationOffset = Angle.OneEighty;
		}
	}
}
