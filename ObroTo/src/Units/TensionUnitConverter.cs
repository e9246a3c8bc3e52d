/*
 * Converts tension (amplitude) values between two fixed units by calling Tension.Convert.
 * ReverseConvert passes the same units in swapped order. The object overloads coerce the input to
 * double through its TypeDescriptor converter and return it untouched when that fails. Values also
 * pass unchanged when the units are equal or are not both tension units.
 */
namespace ObroTo.Units
{
    public class TensionUnitConverter : IValueConverter
    {
        /// <summary>
        /// Set once in the constructor; every conversion reads them again.
        /// </summary>
        private DefaultUnits mSourceUnits;
        private DefaultUnits mDestinationUnits;

        public TensionUnitConverter(DefaultUnits sourceUnits, DefaultUnits destinationUnits)
        {
            mSourceUnits = sourceUnits;
            mDestinationUnits = destinationUnits;
        }

        /// <summary>
        /// Converts from mSourceUnits to mDestinationUnits, but only when both units differ and
        /// both belong to the tension group.
        /// </summary>
        public double Convert(double source)
        {
            double result = source;

            var srcUnits = new UnitDefinition(mSourceUnits);
            var dstUnits = new UnitDefinition(mDestinationUnits);

            if (mSourceUnits != mDestinationUnits)
            {
                //Vérifier si les deux unités font parties du même groupe
                if (srcUnits.Type == dstUnits.Type && dstUnits.Type == UnitsTypes.Tension)
                {
                    result = Tension.Convert(source, mSourceUnits, mDestinationUnits);
                }
            }

            return result;
        }

        public double ReverseConvert(double source)
        {
            double result = source;

            var srcUnits = new UnitDefinition(mSourceUnits);
            var dstUnits = new UnitDefinition(mDestinationUnits);

            if (mSourceUnits != mDestinationUnits)
            {
                //Vérifier si les deux unités font parties du même groupe
                if (srcUnits.Type == dstUnits.Type && dstUnits.Type == UnitsTypes.Tension)
                {
                    // Source and destination are swapped, so a value in the destination unit is
                    // mapped back to the source unit.
                    result = Tension.Convert(source, mDestinationUnits, mSourceUnits);
                }
            }

            return result;
        }

        /// <summary>
        /// A null source throws at GetType; when no double conversion is available, the same object
        /// is returned.
        /// </summary>
        public object Convert(object source)
        {
            object result = source;

            System.ComponentModel.TypeConverter typeConv =
                System.ComponentModel.TypeDescriptor.GetConverter(source.GetType());

            if (typeConv != null && typeConv.CanConvertTo(typeof (double)))
            {
                result = Convert((double) typeConv.ConvertTo(source, typeof (double)));
            }

            return result;
        }

        /// <summary>
        /// Only an exact boxed double is converted; an int or string fails the cast, the exception
        /// is swallowed, and the input is returned.
        /// </summary>
        public object ConvertCF(object source)
        {
            object result = source;

            try
            {
                var value = (double) source;
                result = Convert(value);
            }
            catch (System.InvalidCastException)
            {
            }
            return result;
        }

        /// <summary>
        /// Mirrors the object Convert, but calls the double ReverseConvert.
        /// </summary>
        public object ReverseConvert(object source)
        {
            object result = source;

            System.ComponentModel.TypeConverter typeConv =
                System.ComponentModel.TypeDescriptor.GetConverter(source.GetType());

            if (typeConv != null && typeConv.CanConvertTo(typeof (double)))
            {
                result = ReverseConvert((double) typeConv.ConvertTo(source, typeof (double)));
            }

            return result;
        }

        /// <summary>
        /// Same unboxing rule as ConvertCF, applied in the reverse direction.
        /// </summary>
        private object ReverseConvertCF(object source)
        {
            object result = source;

            try
            {
                var value = (double) source;
                result = ReverseConvert(value);
            }
            catch (System.InvalidCastException)
            {
            }
            return result;
        }
    }
}
