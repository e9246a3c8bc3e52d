/*
 * Converts between screen points and polar coordinates, and maps polar coordinates from a source
 * circle onto another radius. The angle is shifted by RotationOffset, and the amplitude is scaled
 * by the ratio of destination to source radius times Amplification. Screen conversions measure
 * from the PolarSystem origin, or from (0,0) when PolarSystem is null, with Y flipped between the
 * two spaces. Each setting change that passes its setter's test raises SomethingChanged; rotation
 * and amplification changes raise their own event first, so one handler can follow every change.
 */
#region using directives
using System;
using System.ComponentModel;
using System.Drawing;

using ObroTo.Math;
#endregion
namespace QuareLix
{
	/// <summary>
	/// Classe de conversion de coordonées polaires.
	/// </summary>
	public partial class PolarCoordinatesConverter : Component, ILocationConverter
	{
		private float mSourceRadius;
		private Angle mRotationOffset;
		private float mAmplification;
		private IPolarSystem mPolarSystem;
		private Angle mMaxRotationOffset;
		private float mMinAmplificationRatio, mMaxAmplificationRatio;
		/// <summary>
		/// Writes the fields directly, so these values skip the setters' clamping and raise no
		/// events.
		/// </summary>
		public PolarCoordinatesConverter(Angle rotationOffset, float amplification)
			: this()
		{
			mAmplification = amplification;
			mRotationOffset = rotationOffset;
		}
		/// <summary>
		/// Événement levé lorsqu'un des éléments nécessaires à la conversion
		/// des coordonnées est modifié
		/// </summary>
		public event EventHandler RotationOffsetChanged;
		public event EventHandler AmplificationChanged;
		public event EventHandler SomethingChanged;
		/// <summary>
		/// A change raises only SomethingChanged, since the radius has no event of its own.
		/// </summary>
		public float SourceRadius
		{
			get
			{
				return mSourceRadius;
			}
			set
			{
				if (mSourceRadius != value)
				{
					mSourceRadius = value;
					OnSomethingChanged(EventArgs.Empty);
				}
			}
		}
		public Angle RotationOffset
		{
			get
			{
				return mRotationOffset;
			}
			set
			{
				// Clamped to plus or minus MaximumRotationOffset; the event is raised only when the
				// clamped value differs.
				float max = MaximumRotationOffset.Degrees;
				// Example: with a maximum of 30 degrees, 45 becomes 30 and -50 becomes -30.
				Angle finalValue = new Angle(Math.Max(-max, Math.Min(max, value.Degrees)));
				if (finalValue.Degrees != mRotationOffset.Degrees)
				{
					mRotationOffset = finalValue;
					OnRotationOffsetChanged(EventArgs.Empty);
				}
			}
		}
		public float Amplification
		{
			get
			{
				return mAmplification;
			}
			set
			{
				// Clamps to the configured ratio range, maximum first and then minimum, so when
				// the minimum is above the maximum the minimum wins. The ratios default to no
				// limit (see the constructor).
				float finalValue = Math.Min(value, MaximumAmplificationRatio);
				// Example: with ratios 0.5 and 4, a value of 10 is stored as 4 and 0.1 as 0.5.
				finalValue = Math.Max(finalValue, MinimumAmplificationRatio);
				if (finalValue != mAmplification)
				{
					mAmplification = finalValue;
					OnAmplificationChanged(EventArgs.Empty);
				}
			}
		}
		public IPolarSystem PolarSystem
		{
			get
			{
				return mPolarSystem;
			}
			set
			{
				if (mPolarSystem != value)
				{
					mPolarSystem = value;
					OnSomethingChanged(EventArgs.Empty);
				}
			}
		}
		/// <summary>
		/// A new limit does not re-clamp the current RotationOffset and raises no event; it applies
		/// from the next assignment on.
		/// </summary>
		public Angle MaximumRotationOffset
		{
			get
			{
				return mMaxRotationOffset;
			}
			set
			{
				mMaxRotationOffset = value;
			}
		}
		/// <summary>
		/// As with the rotation limit, changing either ratio leaves the current Amplification as it
		/// is until it is assigned again.
		/// </summary>
		public float MaximumAmplificationRatio
		{
			get
			{
				return mMaxAmplificationRatio;
			}
			set
			{
				mMaxAmplificationRatio = value;
			}
		}
		public float MinimumAmplificationRatio
		{
			get
			{
				return mMinAmplificationRatio;
			}
			set
			{
				mMinAmplificationRatio = value;
			}
		}
		
		/// <summary>
		/// The specific event fires before SomethingChanged, so its handlers run first.
		/// </summary>
		protected virtual void OnRotationOffsetChanged(EventArgs e)
		{
			if (RotationOffsetChanged != null)
				RotationOffsetChanged(this, e);
			OnSomethingChanged(e);
		}
		protected virtual void OnAmplificationChanged(EventArgs e)
		{
			if (AmplificationChanged != null)
				AmplificationChanged(this, e);
			OnSomethingChanged(e);
		}
		
		protected virtual void OnSomethingChanged(EventArgs e)
		{
			if (SomethingChanged != null)
				SomethingChanged(this, e);
		}

		#region IPolarCoordsConverter Membres

		public PolarCoordinates GetConvertedCoordinates(
			PolarCoordinates source,
			float destinationRadius)
		{
			PolarCoordinates result =
				new PolarCoordinates();
			result.Angle = GetConvertedAngle(source.Angle);
			result.Amplitude = GetConvertedAmplitude(source.Amplitude, destinationRadius);
			return result;
		}

		public Angle GetConvertedAngle(Angle source)
		{
			return source + RotationOffset;
		}

		/// <summary>
		/// Multiplies before dividing by SourceRadius. Example: amplitude 50, SourceRadius 100,
		/// destination radius 200 and Amplification 1.5 give 50*200/100*1.5 = 150. A SourceRadius
		/// of 0 gives a float infinity or NaN, not an exception.
		/// </summary>
		public float GetConvertedAmplitude(float source, float destinationRadius)
		{
			return source * destinationRadius / SourceRadius * Amplification;
		}

		#endregion

		#region IPolarCoordsConverter Membres

		/// <summary>
		/// The float result is truncated toward zero, so 3.7 becomes 3 and -2.5 becomes -2.
		/// </summary>
		public Point GetCartesianCoordinates(PolarCoordinates source)
		{
			PointF temp = GetCartesianCoordinatesF(source);
			return new Point((int)temp.X, (int)temp.Y);
		}

		public PointF GetCartesianCoordinates(PolarCoordinates source, PointF polarOrigin)
		{
			PointF temp = GetCartesianCoordinatesF(source, polarOrigin);
			return new Point((int)temp.X, (int)temp.Y);
		}

		public PointF GetCartesianCoordinatesF(PolarCoordinates source)
		{
			// source.XF is added to the origin X and source.YF is subtracted from the origin Y;
			// with origin (100,100), XF 20 and YF 30 the point is (120,70).
			PointF origin = (PolarSystem != null) ? new PointF(PolarSystem.OriginX, PolarSystem.OriginY) : new PointF(0f, 0f);
			return new PointF(source.XF + origin.X, origin.Y - source.YF);
		}

		public PointF GetCartesianCoordinatesF(PolarCoordinates source, PointF polarOrigin)
		{
			return new PointF(source.XF + polarOrigin.X, polarOrigin.Y - source.YF);
		}

		#endregion

		#region IPolarCoordsConverter Membres

		public PolarCoordinates GetPolarCoordinates(Point source)
		{
			return GetPolarCoordinates(new PointF(source.X, source.Y));
		}

		public PolarCoordinates GetPolarCoordinates(Point source, PointF origin)
		{
			return GetPolarCoordinates(new PointF(source.X, source.Y), origin);
		}

		public PolarCoordinates GetPolarCoordinates(PointF source)
		{
			PointF origin = (PolarSystem != null) ? new PointF(PolarSystem.OriginX, PolarSystem.OriginY) : new PointF(0f, 0f);
			return GetPolarCoordinates(source, origin);
		}

		public PolarCoordinates GetPolarCoordinates(PointF source, PointF origin)
		{
			// The origin is removed from the source point and Y is flipped here, the inverse of
			// the conversion used when going to screen coordinates.
			PointF temp = new PointF(source.X - origin.X, origin.Y - source.Y);
			// Example: source (120,70) with origin (100,100) gives (20,30), which undoes the case
			// traced in GetCartesianCoordinatesF.
			return PolarCoordinates.FromCartesianCoordinates(temp.X, temp.Y);
		}

		#endregion

		#region ILocationConverter Membres

		public Point ConvertLocation(Point source)
		{
			PointF tmpPoint = ConvertLocation(new PointF(source.X, source.Y));
			return new Point((int)tmpPoint.X,(int)tmpPoint.Y);
		}

		/// <summary>
		/// On the way in, the source is taken as already relative to the polar origin with Y up, so
		/// no origin is removed and no flip is made; the way out adds the origin and flips Y.
		/// PolarSystem must be set, because its Radius is read without a null check.
		/// </summary>
		public PointF ConvertLocation(PointF source)
		{
			PolarCoordinates fromSource = PolarCoordinates.FromCartesianCoordinates(source.X, source.Y);
			fromSource = GetConvertedCoordinates(fromSource, PolarSystem.Radius);
			return GetCartesianCoordinates(fromSource);
		}
		#endregion
	}
}
