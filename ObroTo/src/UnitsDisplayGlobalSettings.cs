/*
 * Keeps the user's amplitude and temperature display units in ApplicationSettings, and keeps a
 * matching global conversion registered in UnitsAttribute: dBmV to dBuV, and Celsius to
 * Fahrenheit. Objects hold no state, since every property read goes back to the settings store.
 * LoadUnitsDisplayPreferences registers conversions from the stored choices. The setters store a
 * new choice, add or remove the matching conversion, and raise the static DisplayUnitsChanged
 * event.
 */
#region

using System;
using System.ComponentModel;
using ObroTo.Units;

#endregion

namespace ObroTo
{
    /// <summary>
    /// Summary description for UnitsDisplayGlobalSettings.
    /// </summary>
    public class UnitsDisplayGlobalSettings
    {
        /// <summary>
        /// Private, so objects come only from Instance and LoadUnitsDisplayPreferences.
        /// </summary>
        private UnitsDisplayGlobalSettings()
        {
        }

        /// <summary>
        /// Static event raised with a null sender whenever a display unit actually changes.
        /// </summary>
        public static event EventHandler DisplayUnitsChanged;

        public static UnitsDisplayGlobalSettings Instance
        {
            // A fresh object on each call; all are equivalent because state lives in
            // ApplicationSettings.
            get { return new UnitsDisplayGlobalSettings(); }
        }

        public static void LoadUnitsDisplayPreferences()
        {
            var instance = new UnitsDisplayGlobalSettings();

            // Only the non-default choices register a conversion; the defaults dBmV and Celsius
            // add nothing here.
            if (instance.TensionUnits == TensionUnits.dBuV)
            {
                Attributes.UnitsAttribute.AddGlobalUnitConversion(UnitDefinition.dBmV,
                                                                  UnitDefinition.dBuV,
                                                                  new TensionUnitConverter(DefaultUnits.dBmV,
                                                                                           DefaultUnits.dBuV));
            }

            if (instance.TemperatureUnits == TemperatureUnits.Farenheits)
            {
                Attributes.UnitsAttribute.AddGlobalUnitConversion(UnitDefinition.Celsius,
                                                                  UnitDefinition.Farenheits,
                                                                  new TemperatureUnitConverter(DefaultUnits.Celsius,
                                                                                               DefaultUnits.Farenheits
                                                                      ));
            }
        }

        #region Properties

        [Category("Display units")]
        [Attributes.Caption("Amplitude units")]
        public TensionUnits TensionUnits
        {
            get
            {
                // dBmV is the fallback both when the key is missing and when the stored text fails
                // to parse, since the exception is swallowed.
                TensionUnits result = Units.TensionUnits.dBmV;

                string strPropVal = ApplicationSettings
                    .GetPropertyString("TensionDisplayUnits",
                                       result.ToString());

                try
                {
                    result = (Units.TensionUnits) EnumUtil.Parse(typeof (TensionUnits),
                                                                 strPropVal,
                                                                 true);
                }
                catch (Exception)
                {
                }

                return result;
            }
            set
            {
                // Compares against the stored value, so assigning the current unit writes nothing
                // and raises no event.
                if (TensionUnits != value)
                {
                    ApplicationSettings
                        .SetPropertyString("TensionDisplayUnits",
                                           value.ToString());

                    // Reads the unit back after saving, so the conversion follows what was
                    // actually stored and parsed.
                    if (TensionUnits == Units.TensionUnits.dBuV)
                    {
                        Attributes.UnitsAttribute.AddGlobalUnitConversion(UnitDefinition.dBmV,
                                                                          UnitDefinition.dBuV,
                                                                          new TensionUnitConverter(DefaultUnits.dBmV,
                                                                                                   DefaultUnits.dBuV));
                    }
                    else
                    {
                        // Any choice other than dBuV removes the conversion registered under dBmV.
                        Attributes.UnitsAttribute.RemoveGlobalUnitConversion(UnitDefinition.dBmV);
                    }

                    // Raised after the conversion table is updated, so handlers see the new
                    // conversion already in place.
                    OnDisplayUnitsChanged(EventArgs.Empty);
                }
            }
        }

        [Category("Display units")]
        [Attributes.Caption("Temperature units")]
        public TemperatureUnits TemperatureUnits
        {
            get
            {
                // Celsius is the fallback for a missing or unparsable stored value.
                TemperatureUnits result = Units.TemperatureUnits.Celsius;

                string strPropVal = ApplicationSettings
                    .GetPropertyString("TemperatureDisplayUnits",
                                       result.
                                           ToString());

                try
                {
                    result = (Units.TemperatureUnits) EnumUtil.Parse(
                        typeof (TemperatureUnits),
                        strPropVal,
                        true);
                }
                catch (Exception)
                {
                }

                return result;
            }
            set
            {
                // Unchanged values are ignored, as for TensionUnits.
                if (TemperatureUnits != value)
                {
                    ApplicationSettings
                        .SetPropertyString("TemperatureDisplayUnits",
                                           value.ToString());

                    // The stored value is re-read, so the conversion follows what the settings now
                    // hold.
                    if (TemperatureUnits ==
                        Units.TemperatureUnits.Farenheits)
                    {
                        Attributes.UnitsAttribute.AddGlobalUnitConversion(UnitDefinition.Celsius,
                                                                          UnitDefinition.Farenheits,
                                                                          new TemperatureUnitConverter(DefaultUnits.
                                                                                                           Celsius,
                                                                                                       DefaultUnits.
                                                                                                           Farenheits));
                    }
                    else
                    {
                        // Leaving Fahrenheit removes the conversion keyed by Celsius.
                        Attributes.UnitsAttribute
                            .RemoveGlobalUnitConversion(UnitDefinition.
                                                            Celsius);
                    }

                    OnDisplayUnitsChanged(EventArgs.Empty);
                }
            }
        }

        #endregion

        /// <summary>
        /// Instance method that raises the static event, so all subscribers are notified whichever
        /// object made the change.
        /// </summary>
        protected virtual void OnDisplayUnitsChanged(EventArgs e)
        {
            if (DisplayUnitsChanged != null)
                DisplayUnitsChanged(null, e);
        }
    }
}
