using System;

using ObroTo;

namespace ObroTo.Units
{
    /// <summary>
    /// Handles the formatting of unit definitions, providing
    /// an easy way to create units that can be parsed for entire
    /// symbols.  Also contains definitions for standard defined
    /// units.
    /// </summary>
    /// 
    public struct UnitDefinition
    {
        
        #region Default Unit Definitions
        /// <summary>
        /// No defined unit, this is used for null transformations
        /// </summary>
        public static readonly UnitDefinition None = new UnitDefinition("None", "", UnitsTypes.Unknown, DefaultUnits.None);
        
        /// <summary>
        /// Logarithmic Unit dB, the base reference is system dependant
        /// </summary>
        public static readonly UnitDefinition dB = new UnitDefinition("Decibels", "dB", UnitsTypes.Unknown, DefaultUnits.dB);
        
        /// <summary>
        /// Logaritmic Power dBm, converted to a 1mW base equation
        /// </summary>
        public static readonly UnitDefinition dBm = new UnitDefinition("dBm", "dBm", UnitsTypes.Unknown, DefaultUnits.dBm);
        
        /// <summary>
        /// Logarithmic Voltage dBmV, converted to a 1mV base equation
        /// </summary>
        public static readonly UnitDefinition dBmV = new UnitDefinition("dBmV", "dBmV", UnitsTypes.Tension, DefaultUnits.dBmV);
        
        /// <summary>
        /// Logarithmic Voltage dBuV, converted to a 1uV base equation
        /// </summary>
        public static readonly UnitDefinition dBuV = new UnitDefinition("dBuV", "dBuV", UnitsTypes.Tension, DefaultUnits.dBuV);
        
        /// <summary>
        /// Voltage defined to be mV, where box dependant conversions are required to convert to dBm or dBmV
        /// </summary>
        public static readonly UnitDefinition mV = new UnitDefinition("Millivolts", "mV", UnitsTypes.Tension, DefaultUnits.mV);
        
        /// <summary>
        /// Power defined to be mW, where DUT dependant conversions are required to convert to dBm or dBmV
        /// </summary>
        public static readonly UnitDefinition mW = new UnitDefinition("Milliwatts", "mW", UnitsTypes.Unknown, DefaultUnits.mW);
        
        /// <summary>
        /// Frequency defined to be base of 1 GHz
        /// </summary>
        public static readonly UnitDefinition GHz = new UnitDefinition("Gigahertz", "GHz", UnitsTypes.Unknown, DefaultUnits.GHz);
        
        /// <summary>
        /// Frequency defined to be base of 1 MHz
        /// </summary>
        public static readonly UnitDefinition MHz = new UnitDefinition("Megahertz", "MHz", UnitsTypes.Unknown, DefaultUnits.MHz);
        
        /// <summary>
        /// Frequency defined to be base of 1 KHz
        /// </summary>
        public static readonly UnitDefinition KHz = new UnitDefinition("Kilohertz", "kHz", UnitsTypes.Unknown, DefaultUnits.KHz);
        
        /// <summary>
        /// Frequency defined to be base of 1 Hz
        /// </summary>
        public static readonly UnitDefinition Hz = new UnitDefinition("Hertz", "Hz", UnitsTypes.Unknown, DefaultUnits.Hz);
        
        /// <summary>
        /// Electrical Current
        /// </summary>
        public static readonly UnitDefinition Amperes = new UnitDefinition("Amperes", "A", UnitsTypes.Unknown, DefaultUnits.Amperes);
        
        /// <summary>
        /// Duration measurements in Days
        /// </summary>
        public static readonly UnitDefinition Days = new UnitDefinition("Days", "d", UnitsTypes.Unknown, DefaultUnits.Days);
        
        /// <summary>
        /// Duration measurements in Hours
        /// </summary>
        public static readonly UnitDefinition Hours = new UnitDefinition("Hours", "h", UnitsTypes.Unknown, DefaultUnits.Hours);
        
        /// <summary>
        /// Duration measurements in Minutes
        /// </summary>
        public static readonly UnitDefinition Minutes = new UnitDefinition("Minutes", "min", UnitsTypes.Unknown, DefaultUnits.Minutes);
        
        /// <summary>
        /// Duration measurements in Seconds
        /// </summary>
        public static readonly UnitDefinition Seconds = new UnitDefinition("Seconds", "s", UnitsTypes.Unknown, DefaultUnits.Seconds);
        
        /// <summary>
        /// Duration measurements in MiliSeconds
        /// </summary>
        public static readonly UnitDefinition MilliSeconds = new UnitDefinition("Milliseconds", "ms", UnitsTypes.Unknown, DefaultUnits.MilliSeconds);
        
        /// <summary>
        /// Duration measurements in MicroSeconds
        /// </summary>
        public static readonly UnitDefinition MicroSeconds = new UnitDefinition("Microseconds", "us", UnitsTypes.Unknown, DefaultUnits.MicroSeconds);
        
        /// <summary>
        /// Raw Wattage, base 1 volt may be required to convert to dBm / dBmV
        /// </summary>
        public static readonly UnitDefinition Watts = new UnitDefinition("Watts", "W", UnitsTypes.Unknown, DefaultUnits.Watts);
        
        /// <summary>
        /// Percentages which are translated from 0 to 100
        /// </summary>
        public static readonly UnitDefinition Percents = new UnitDefinition("Percents", "%", UnitsTypes.Unknown, DefaultUnits.Percents);
        
        /// <summary>
        /// Angle measurements for 360 degree circle
        /// </summary>
        public static readonly UnitDefinition Degrees = new UnitDefinition("Degrees", "°", UnitsTypes.Angle, DefaultUnits.Degrees);
        
        /// <summary>
        /// Angle measurements for 2PI value
        /// </summary>
        public static readonly UnitDefinition Radians = new UnitDefinition("Radians", "rad", UnitsTypes.Angle, DefaultUnits.Radians);
        
        /// <summary>
        /// Temperature measurement
        /// </summary>
        public static readonly UnitDefinition Celsius = new UnitDefinition("Celsius", "°C", UnitsTypes.Temperature, DefaultUnits.Celsius);
        
        /// <summary>
        /// Temperature measurement
        /// </summary>
        public static readonly UnitDefinition Farenheits = new UnitDefinition("Fahrenheit", "°F", UnitsTypes.Temperature, DefaultUnits.Farenheits);
        
        /// <summary>
        /// Default Unknown Measure
        /// </summary>
        public static readonly UnitDefinition Unknown = new UnitDefinition("Unknown", "", UnitsTypes.Unknown, DefaultUnits.Unknown);
        #endregion
        
        #region Properties
        private UnitsTypes mType;
        /// <summary>
        /// A default-constructed value leaves both strings null, so Name, Abbreviation and ToString
        /// then return null.
        /// </summary>
        private string mFullName;
        private string mAbbreviation;
        /// <summary>
        /// Not part of equality. It only drives IsDefaultUnit and DefaultIdentifier.
        /// </summary>
        private DefaultUnits mDefaultIdentifier;
        #endregion

        #region Unit Definition Constructors
        /// <summary>
        /// Constructs a new unit defintion based on
        /// the name of the unit name and symbol
        /// </summary>
        /// <param name="unitsName">Name of the Unit</param>
        public UnitDefinition(string unitsName)
        {
            // The abbreviation starts equal to the name. For example, new UnitDefinition("Volts")
            // gives Name and Abbreviation both "Volts", with Type Unknown and DefaultIdentifier
            // None.
            mType = UnitsTypes.Unknown;
            mFullName = unitsName;
            mAbbreviation = unitsName;
            mDefaultIdentifier = DefaultUnits.None;            
        }

        /// <summary>
        /// Creates a new unit difinition based on the full name
        /// and the unit's abbreviation
        /// </summary>
        /// <param name="unitsName">Full name of the unit</param>
        /// <param name="unitsAbbreviation">Abbreviation of the unit</param>
        public UnitDefinition(string unitsName, string unitsAbbreviation) :
            this(unitsName)
        {            
            // Replaces the abbreviation the chained constructor copied from the name. ("Volts",
            // "V") gives Abbreviation "V", while Type stays Unknown.
            mAbbreviation = unitsAbbreviation;
        }

        /// <summary>
        /// Creates a new unit definition based on the 
        /// unit name and identifies the type of measurement.
        /// </summary>
        /// <param name="unitsName">Name of the unit</param>
        /// <param name="type">Type of measurement</param>
        public UnitDefinition(string unitsName, UnitsTypes type) :
            this(unitsName)
        {
            // The abbreviation stays equal to the name in this form.
            mType = type;            
        }

        /// <summary>
        /// Creates a new unit defintion based on all values provided
        /// </summary>
        /// <param name="unitsName">Name of the unit</param>
        /// <param name="unitsAbbreviation">Abbreviation of the unit</param>
        /// <param name="type">Type of measurement</param>
        public UnitDefinition(string unitsName, string unitsAbbreviation,
            UnitsTypes type, DefaultUnits defId) :
            this(unitsName, unitsAbbreviation)
        {
            // The chained constructor left Type as Unknown and the identifier as None, and both
            // are replaced here. Passing DefaultUnits.None makes IsDefaultUnit false even when the
            // other values match a predefined unit.
            mType = type;
            mDefaultIdentifier = defId;
        }

        /// <summary>
        /// Constructs a new unit definition based on existing
        /// pre-defined description
        /// </summary>
        /// <param name="def">the predefined value to use</param>
        public UnitDefinition(DefaultUnits def)
        {
            // Assigning to this copies every field of the matching static definition at once, so
            // each branch fully assigns the struct without setting the fields one by one.
            switch (def)
            {
                case DefaultUnits.None:
                    this = UnitDefinition.None;
                    break;

                case DefaultUnits.dB:
                    this = UnitDefinition.dB;
                    break;

                case DefaultUnits.dBm:
                    this = UnitDefinition.dBm;
                    break;

                case DefaultUnits.dBmV:
                    this = UnitDefinition.dBmV;
                    break;

                case DefaultUnits.dBuV:
                    this = UnitDefinition.dBuV;
                    break;

                case DefaultUnits.mV:
                    this = UnitDefinition.mV;
                    break;

                case DefaultUnits.mW:
                    this = UnitDefinition.mW;
                    break;

                case DefaultUnits.GHz:
                    this = UnitDefinition.GHz;
                    break;

                case DefaultUnits.MHz:
                    this = UnitDefinition.MHz;
                    break;

                case DefaultUnits.KHz:
                    this = UnitDefinition.KHz;
                    break;

                case DefaultUnits.Hz:
                    this = UnitDefinition.Hz;
                    break;

                case DefaultUnits.Amperes:
                    this = UnitDefinition.Amperes;
                    break;

                case DefaultUnits.Days:
                    this = UnitDefinition.Days;
                    break;

                case DefaultUnits.Hours:
                    this = UnitDefinition.Hours;
                    break;

                case DefaultUnits.Minutes:
                    this = UnitDefinition.Minutes;
                    break;

                case DefaultUnits.Seconds:
                    this = UnitDefinition.Seconds;
                    break;

                case DefaultUnits.MilliSeconds:
                    this = UnitDefinition.MilliSeconds;
                    break;

                case DefaultUnits.MicroSeconds:
                    this = UnitDefinition.MicroSeconds;
                    break;

                case DefaultUnits.Watts:
                    this = UnitDefinition.Watts;
                    break;

                case DefaultUnits.Percents:
                    this = UnitDefinition.Percents;
                    break;

                case DefaultUnits.Degrees:
                    this = UnitDefinition.Degrees;
                    break;

                case DefaultUnits.Radians:
                    this = UnitDefinition.Radians;
                    break;

                case DefaultUnits.Celsius:
                    this = UnitDefinition.Celsius;
                    break;

                case DefaultUnits.Farenheits:
                    this = UnitDefinition.Farenheits;
                    break;

                // Catches DefaultUnits.Unknown and any enum value not listed above, including
                // undefined numbers cast to the enum.
                default: //Unknown
                    this = UnitDefinition.Unknown;
                    break;
            }
        }

        #endregion

        #region Property Accessors

        /// <summary>
        /// returns the full name of the unit type
        /// </summary>
        public string Name
        {
            get { return mFullName; }
        }

        /// <summary>
        /// Returns the Abbreviation of the Unit
        /// </summary>
        public string Abbreviation
        {
            get { return mAbbreviation; }
        }

        /// <summary>
        /// The type of measurement that the unit represents
        /// </summary>
        public UnitsTypes Type
        {
            get { return mType; }
        }

        /// <summary>
        /// Determines if the Unit is one of the Default Unit Definitions
        /// </summary>
        public bool IsDefaultUnit
        {
            // Only None is checked, so a unit whose identifier is Unknown still counts as a
            // default unit.
            get { return mDefaultIdentifier != DefaultUnits.None; }
        }

        /// <summary>
        /// Returns DefaultUnits.None if unit is not a default unit.
        /// </summary>
        public DefaultUnits DefaultIdentifier
        {
            get { return mDefaultIdentifier; }
        }

        #endregion


        #region Operations
        /// <summary>
        /// Determines if two unit definitions are equivalent
        /// </summary>
        /// <param name="first">first item (desired)</param>
        /// <param name="second">second item (UUT)</param>
        /// <returns>true - equal, false - not equal</returns>
        public static bool operator ==(UnitDefinition first, UnitDefinition second)
        {
            // DefaultIdentifier is not compared, so a custom unit with the same name, abbreviation
            // and type equals the predefined one. The string comparison is ordinal and
            // case-sensitive, and two null names compare equal.
            return (first.Abbreviation == second.Abbreviation &&
                first.Name == second.Name && first.Type == second.Type);
        }

        /// <summary>
        /// Determines if two units are NOT equal
        /// </summary>
        /// <param name="first">first item (desired)</param>
        /// <param name="second">second item (UUT)</param>
        /// <returns>true - not equal, false - equal</returns>
        public static bool operator !=(UnitDefinition first, UnitDefinition second)
        {
            // Defined through == so the two operators can never disagree.
            return !(first == second);
        }

        /// <summary>
        /// Returns a copy of a given source unit definition,
        /// copying over the settings for type, name, and description.
        /// No reference pointers to internal members or delegates are
        /// copied.
        /// </summary>
        /// <param name="source">source unit definition</param>
        /// <returns>new copy of the source.</returns>
        public static UnitDefinition CopyOf(UnitDefinition source)
        {
            // Goes through the four-argument constructor so the type and default identifier come
            // across along with both strings.
            return new UnitDefinition(source.Name,
                source.Abbreviation, source.Type,
                source.DefaultIdentifier);            
        }

        /// <summary>
        /// Checks to see if two objects are equal
        /// </summary>
        /// <param name="obj">object to compare to</param>
        /// <returns>true objects are equal, false otherwise</returns>
        public override bool Equals(object obj)
        {
            bool ret = false;
            // Values of any other type, and null, give false rather than throwing. The cast
            // unboxes a copy before comparing.
            if (obj != null && obj is UnitDefinition)
            {
                ret = (UnitDefinition)obj == this;
            }
            return ret;
        }

        /// <summary>
        /// generates a hash code based on the object properties
        /// </summary>
        /// <returns>returns the hash code value</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Displays the string value of the unit
        /// </summary>
        /// <returns>string value display of unit</returns>
        public override string ToString()
        {
            // Shows the full name, not the abbreviation.
            return this.Name;
        }
        #endregion
    }

}
