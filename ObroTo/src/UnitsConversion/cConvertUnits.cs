/*
 * Maps coordinates linearly from one rectangle to another, keeping each point's relative position
 * along each axis, and uses this to turn trace sample indices and amplitudes into positions in a
 * units rectangle. The float overloads compute a fraction in double, while the int and long
 * overloads multiply before dividing so integer division truncates only once. AT2000TraceConverter
 * fixes the source rectangle for traces and converts against its settable UnitsRectangle.
 */
using System;
using System.Drawing;
using ObroTo;

namespace UnitsConversion
{
	public class UnitsConverter
	{
		public static float ConvertY(float y, RectangleF srcBounds, RectangleF dstBounds)
		{
			// Example: a source Top of 0 and Height of 100 with a destination Top of 200 and
			// Height of 50 maps y = 40 to 0.4 * 50 + 200 = 220. A negative height flips the axis.
			double RelVal = (double)(y - srcBounds.Top) / srcBounds.Height;
			return (float)(RelVal * dstBounds.Height + dstBounds.Top);
		}

		public static int ConvertY(int y, Rectangle srcBounds, Rectangle dstBounds)
		{
            // The int product can overflow for large coordinates or heights, which the long
            // overload avoids. A zero source height throws here but gives infinity or NaN in the
            // float versions.
            return dstBounds.Top + ((y - srcBounds.Top) * dstBounds.Height)/srcBounds.Height;

		}

		public static long ConvertY(long y, Rectangle srcBounds, Rectangle dstBounds)
		{
			long dstTop = dstBounds.Top;
			long srcTop = srcBounds.Top;
			long dstHeight = dstBounds.Height;
			long srcHeight = srcBounds.Height;

			return dstTop + ((y - srcTop) * dstHeight)/srcHeight;		
		}

		public static int ConvertX(int x, Rectangle srcBounds, Rectangle dstBounds)
		{
            return dstBounds.Left + ((x - srcBounds.Left) * dstBounds.Width) / srcBounds.Width;
        
		}

		public static float ConvertX(float x, RectangleF srcBounds, RectangleF dstBounds)
		{
			double RelVal = (x - srcBounds.Left) / srcBounds.Width;
			return (float)(RelVal * dstBounds.Width + dstBounds.Left);
		}

		/// <summary>
		/// Unlike the other overloads this one is an instance method, so it must be called through
		/// an object.
		/// </summary>
		public long ConvertX(long x, Rectangle srcBounds, Rectangle dstBounds)
		{
			long dstLeft = dstBounds.Left;
			long srcLeft = srcBounds.Left;
			long dstWidth = dstBounds.Width;
			long srcWidth = srcBounds.Width;

			return dstLeft + ((x - srcLeft) * dstWidth)/srcWidth;		

		}
		public static PointF ConvertPointF(PointF src, RectangleF srcBounds, RectangleF dstBounds)
		{
			return new PointF(ConvertX(src.X, srcBounds, dstBounds), ConvertY(src.Y, srcBounds, dstBounds));
		}

		/// <summary>
		/// Builds a new array and leaves src unchanged.
		/// </summary>
		public static PointF[] ConvertPointFArray(PointF[] src, RectangleF srcBounds, RectangleF dstBounds)
		{
			PointF[] Retval = new PointF[src.Length];
			for (int i = 0; i < src.Length; i++)
				Retval[i] = ConvertPointF(src[i], srcBounds, dstBounds);
			return Retval;
		}

	}
	public class AT2000TraceConverter : UnitsConverter	
	{
		AvRectangleF SourceRectangle;
		AvRectangleF mUnitsRectangle;

		/// <summary>
		/// Maps trace samples (index 0 to 500, amplitude 0 to 1024) onto the given units rectangle.
		/// </summary>
		public AT2000TraceConverter(AvRectangleF unitsRectangle)
		{
			SourceRectangle = new AvRectangleF(0, 1024, 500, -1024);
			mUnitsRectangle = unitsRectangle;
		}

		public float GetXFromIndex(ushort Index)
		{
    		return ConvertX((float)Index, (RectangleF)SourceRectangle, (RectangleF)UnitsRectangle);
		}

		public float GetYFromAmplitude(ushort Amplitude)
		{
			return ConvertY((float)Amplitude, (RectangleF)SourceRectangle, (RectangleF)UnitsRectangle);
		}

		/// <summary>
		/// Uses a multiplier of 100.
		/// </summary>
		public short GetdBmVFromAmplitude(ushort Amplitude)
		{
			return this.GetdBmVFromAmplitude(Amplitude, 100);
		}

		public short GetdBmVFromAmplitude(ushort Amplitude, int verticalDivider)
		{
			// The converted value is scaled before truncation: 12.345 with a divider of 100
			// becomes 1234.5, which the short cast truncates to 1234.
			return (short)(ConvertY((float)Amplitude, (RectangleF)SourceRectangle, (RectangleF)UnitsRectangle) * verticalDivider);
		}

		public AvRectangleF UnitsRectangle
		{
			get{return mUnitsRectangle;}
			set {mUnitsRectangle = value;}
		}

		/// <summary>
		/// Uses the same source rectangle that the constructor sets.
		/// </summary>
		public static short[] GetdBmVFromAmplitude(short[] arrPoints, AvRectangleF dstRectangle)
		{
            return GetdBmVFromAmplitude(arrPoints, new AvRectangleF(0, 1024, 500, -1024), dstRectangle);
		}
		/// <summary>
		/// Convert to dB
		/// </summary>
		public static short[] GetdBmVFromAmplitude(short[] arrPoints, AvRectangleF srcRectangle, AvRectangleF dstRectangle)
		{
			// Overwrites arrPoints in place and returns that same array, so callers holding the
			// input see the converted, truncated values.
			for (int i = 0; i < arrPoints.Length; i++)
			{
				arrPoints[i] = (short) ConvertY((float)arrPoints[i], (RectangleF)srcRectangle, (RectangleF)dstRectangle);
			}
			return arrPoints;
		}
	}

}
