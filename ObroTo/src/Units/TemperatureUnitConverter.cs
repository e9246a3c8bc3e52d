/*
 * Converts temperatures between Celsius and Fahrenheit for one fixed source/destination pair. The
 * double overloads do the arithmetic. The object overloads first turn the value into a double
 * through its TypeDescriptor converter, and return it untouched if that is not possible. Values
 * also pass through unchanged when both units are the same, or when both are not temperature
 * units.
 */
namespace ObroTo.Units
{
    public class TemperatureUnitConverter : IValueConverter
    {
        /// <summary>
        /// Both units are fixed in the constructor; each call rebuilds the UnitDefinition objects
        /// from them.
        /// </summary>
        private DefaultUnits mSource;
        private DefaultUnits mDestination;

        public TemperatureUnitConverter(DefaultUnits source, DefaultUnits destination)
        {
            mSource = source;
            mDestination = destination;
        }

        /// <summary>
        /// Uses the Celsius-to-Fahrenheit formula when the source is Celsius (100 gives 212) and
        /// the inverse when the source is Fahrenheit (212 gives 100). Any other temperature unit
        /// falls through unchanged.
        /// </summary>
        public double Convert(double source)
        {
            double result = source;

            var source_type = new UnitDefinition(mSource);
            var destination_type = new UnitDefinition(mDestination);

            if (mSource != mDestination)
            {
                //Vérifier si les deux unités font parties du même groupe
                if (source_type.Type == destination_type.Type && destination_type.Type == UnitsTypes.Temperature)
                {
                    // The formula depends only on the source unit; the destination is only checked
                    // for belonging to the temperature group.
                    switch (mSource)
                    {
                        case DefaultUnits.Celsius:
                            // farenheit = 32 + wattUnit*1.8
                            result = 32.0 + source*1.8;
                            break;
                        case DefaultUnits.Farenheits:
                            // Celsius = (Farenheit - 32.0)/ 1.8
                            result = (result - 32.0)/1.8;
                            break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Picks the formula from the destination unit: with destination Fahrenheit, 212 goes back
        /// to 100; with destination Celsius, 100 goes to 212. So it undoes Convert for a
        /// Celsius/Fahrenheit pair.
        /// </summary>
        public double ReverseConvert(double source)
        {
            double result = source;

            var source_type = new UnitDefinition(mSource);
            var destination_type = new UnitDefinition(mDestination);

            if (mSource != mDestination)
            {
                //Vérifier si les deux unités font parties du même groupe
                if (source_type.Type == destination_type.Type && destination_type.Type == UnitsTypes.Temperature)
                {
                    switch (mDestination)
                    {
                        case DefaultUnits.Celsius:
                            // farenheit = 32 + wattUnit*1.8
                            result = 32.0 + source*1.8;
                            break;
                        case DefaultUnits.Farenheits:
                            // Celsius = (Farenheit - 32.0)/ 1.8
                            result = (result - 32.0)/1.8;
                            break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Boxed result is a double only when the runtime type's converter can produce one;
        /// otherwise the original object comes back. A null source throws NullReferenceException at
        /// GetType.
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
        /// Accepts only a boxed double; any other boxed type, such as int, throws
        /// InvalidCastException, which is caught, so the input is returned as is.
        /// </summary>
        private object ConvertCF(object source)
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
        /// Same coercion as the object Convert, but routed to the double ReverseConvert.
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
        /// Unboxes only an exact double; other types are returned unchanged through the caught cast
        /// exception.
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
