/*
 * Represents an angle as a float number of degrees. Arithmetic works on the raw degree values,
 * while comparisons first reduce both sides with the % 360 remainder. Because % keeps the sign of
 * its left operand, 450 reduces to 90 but -90 stays -90, so Angle(-90) == Angle(270) is false.
 * AngleUnitConverter uses Angle's static helpers to turn values between degree and radian units
 * and leaves every other pair of units unchanged.
 */
using System;

namespace ObroTo.Math
{
	#region Angle structure

	/// <summary>
	/// This structure represents an angle and provides some helper methods to work with it.
	/// </summary>
	public struct Angle
	{
		
		#region Public static methodes and constants
		public static readonly Angle Zero = new Angle(0);
		public static readonly Angle Ninety = new Angle(90);
		public static readonly Angle OneEighty = new Angle(180);
		public static readonly Angle TwoSeventy = new Angle(270);
		/// <summary>
		/// ThreeSixty == Zero is true because 360 % 360 is 0, yet ThreeSixty.Equals(Zero) is false.
		/// </summary>
		public static readonly Angle ThreeSixty = new Angle(360);
		#endregion

		#region Constructors
		public enum AngleSystems{Radian,Degree};
		/// <summary>
		/// The value is taken as degrees and stored unreduced, so 720 stays 720.
		/// </summary>
		public Angle(float degrees):
			this()
		{
			this.mfValue = degrees;
		}
		/// <summary>
		/// Radian input goes through the float ToDegrees overload, so π as a float gives about 180.
		/// An AngleSystems value other than the two named ones gives 0.
		/// </summary>
		public Angle(float value,AngleSystems system):this()
		{
			switch(system)
			{
				case AngleSystems.Degree:
						mfValue = value;
					break;
				case AngleSystems.Radian:
						mfValue = ToDegrees(value);
					break;
				default:
						mfValue = 0.0F;
					break;
			}
		}
		
		public Angle(Angle other):this()
		{
			this.mfValue = other.Degrees;
		}
		#endregion

		#region Public properties
		/// <summary>
		/// Uses the float overload of ToRadians, so the result has float precision even though it
		/// is typed double.
		/// </summary>
		public double Radians
		{
			get
			{
				return Angle.ToRadians(mfValue);
			}
		}

		public Single Degrees
		{
			get
			{
				return mfValue;
			}
		}
		#endregion
		
		#region Overloaded operators
		public static Angle operator+(Angle first,Angle second)
		{
			return new Angle(first.Degrees+second.Degrees);
		}

		public static Angle operator-(Angle first,Angle second)
		{
			return new Angle(first.Degrees-second.Degrees);
		}

		/// <summary>
		/// Multiplies the raw degree values, so two Angles of 90 and 2 give 180; likewise, dividing
		/// by a zero Angle gives float infinity or NaN instead of throwing.
		/// </summary>
		public static Angle operator*(Angle first,Angle second)
		{
			return new Angle(first.Degrees*second.Degrees);
		}

		public static Angle operator*(Angle first,Single multiplier)
		{
			return new Angle(first.Degrees*multiplier);
		}

		public static Angle operator*(Angle first,double multiplier)
		{
			// The product is computed in double, then narrowed to float.
			return new Angle((Single)(first.Degrees*multiplier));
		}

		public static Angle operator/(Angle first,Angle second)
		{
			return new Angle(first.Degrees/second.Degrees);
		}

		public static Angle operator/(Angle first,Single divider)
		{
			return new Angle(first.Degrees/divider);
		}

		public static Angle operator/(Angle first,double divider)
		{
			return new Angle((Single)(first.Degrees/divider));
		}

		public static bool operator == (Angle first,Angle second)
		{
			// Equality uses the reduced values: 450 equals 90, but -10 does not equal 350.
			return first.ToModulated().Degrees == second.ToModulated().Degrees;
		}

		public static bool operator != (Angle first,Angle second)
		{
			return first.ToModulated().Degrees != second.ToModulated().Degrees;
		}

		public static bool operator < (Angle first,Angle second)
		{
			// Ordering also uses the reduced values, so 370 < 20 is true because 370 reduces to
			// 10.
			return first.ToModulated().Degrees<second.ToModulated().Degrees;
		}

		public static bool operator > (Angle first,Angle second)
		{
			return first.ToModulated().Degrees > second.ToModulated().Degrees;
		}

		public static bool operator <= (Angle first,Angle second)
		{
			return first.ToModulated().Degrees <= second.ToModulated().Degrees;
		}

		public static bool operator >= (Angle first,Angle second)
		{
			return first.ToModulated().Degrees >= second.ToModulated().Degrees;
		}

		public override bool Equals(object obj)
		{
			bool bEquals= false;
			if(obj != null && obj.GetType().IsAssignableFrom(this.GetType()))
			{
				// Compares raw degrees, unlike ==, so Angle(450).Equals(Angle(90)) is false;
				// GetHashCode also uses the raw value, so the two agree.
				bEquals=this.Degrees == ((Angle)obj).Degrees;
			}
			return bEquals;
		}

		public override int GetHashCode()
		{
			return mfValue.GetHashCode();
		}
		#endregion

		#region Public static utilities
		public static double ToRadians(double dDegree)
		{
			// Multiplies by π/180, so 180 gives π and 90 gives π/2.
			return dDegree*(System.Math.PI/180);
		}


		public static double ToDegrees(double dRadian)
		{
			return dRadian/(System.Math.PI/180);
		}

		public static Single ToRadians(Single fDegree)
		{
			// The float overloads narrow π first, so their results differ slightly from the double
			// versions.
			return fDegree*((Single)System.Math.PI/180);
		}


		public static Single ToDegrees(Single fRadian)
		{
			return fRadian/((Single)System.Math.PI/180);
		}

		public Angle ToModulated()
		{
			// The C# remainder keeps the sign of the left operand, so 370 gives 10 and -370 gives
			// -10.
			return new Angle(mfValue%360);
		}
		#endregion

		#region Members
		private Single mfValue;
		#endregion

	}
	#endregion

    #region AngleUnitConverter

    public class AngleUnitConverter : ObroTo.Units.IValueConverter
    {

        private ObroTo.Units.DefaultUnits mSource;
        private ObroTo.Units.DefaultUnits mDestination;

        public AngleUnitConverter(ObroTo.Units.DefaultUnits source, ObroTo.Units.DefaultUnits destination)
        {
            mSource = source;
            mDestination = destination;
        }

        #region IValueConverter Members

        public double Convert(double source)
        {
            double dRet = source;
            ObroTo.Units.UnitDefinition src = new ObroTo.Units.UnitDefinition(mSource);
            ObroTo.Units.UnitDefinition dest = new ObroTo.Units.UnitDefinition(mDestination);
            // Converts only when the units differ and both are angle units; otherwise, for example
            // degrees to a length unit, the value comes back unchanged.
            if (mSource != mDestination
                && src.Type == dest.Type
                && dest.Type == ObroTo.Units.UnitsTypes.Angle)
            {
                switch (mSource)
                {
                    case ObroTo.Units.DefaultUnits.Degrees:
                        // The input is narrowed to float first, so 180.0 comes back as about
                        // 3.14159274 instead of the double value of π.
                        dRet = Angle.ToRadians((Single)source);
                        break;
                    case ObroTo.Units.DefaultUnits.Radians:
                        dRet = Angle.ToDegrees((Single)source);
                        break;
                }
            }

            return dRet;
        }

        public double ReverseConvert(double source)
        {
            double dRet = source;
            ObroTo.Units.UnitDefinition src = new ObroTo.Units.UnitDefinition(mSource);
            ObroTo.Units.UnitDefinition dest = new ObroTo.Units.UnitDefinition(mDestination);
            if (mSource != mDestination
                && src.Type == dest.Type
                && dest.Type == ObroTo.Units.UnitsTypes.Angle)
            {
                // Switches on the destination, so values go from destination units back to source
                // units; with Radians as destination, input radians become degrees.
                switch (mDestination)
                {
                    case ObroTo.Units.DefaultUnits.Degrees:
                        dRet = Angle.ToRadians((Single)source);
                        break;
                    case ObroTo.Units.DefaultUnits.Radians:
                        dRet = Angle.ToDegrees((Single)source);
                        break;
                }
            }
            return dRet;
        }

        public object Convert(object source)
        {
            object ret = source;
            // A null source throws at GetType. A value whose converter can produce a double is
            // converted and returned boxed as double, and anything else is returned as it is.
            System.ComponentModel.TypeConverter cpv = System.ComponentModel.TypeDescriptor.GetConverter(source.GetType());
            if (cpv != null && cpv.CanConvertTo(typeof(double)))
            {
                ret = Convert((double)cpv.ConvertTo(source, typeof(double)));
            }
            return ret;
        }

        public object ReverseConvert(object source)
        {
            object ret = source;
            System.ComponentModel.TypeConverter cpv = System.ComponentModel.TypeDescriptor.GetConverter(source.GetType());
            if (cpv != null && cpv.CanConvertTo(typeof(double)))
            {
                ret = ReverseConvert((double)cpv.ConvertTo(source, typeof(double)));
            }
            return ret;
        }

        #endregion

    }

    #endregion
}
