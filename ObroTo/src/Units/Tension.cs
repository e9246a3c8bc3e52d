/*
 * Holds a signal level in dBmV and converts it to dBuV, dBm, mW and mV through one static Convert
 * method. Each getter converts from the stored dBmV and each setter converts back into it, so
 * every unit view shares the same field. Convert routes every conversion through dBmV and builds
 * mW and mV on top of the dBm step. For the power-based units it takes the impedance as an extra
 * argument.
 */
using System;

namespace ObroTo.Units
{
    /// <summary>
    /// This structure defines a electric Tension that measured in dBmV ( decibel millivolt)
    /// It can be converted to dBuV, dBm at 50 and 75 Ohms or mV
    /// </summary>
    public struct Tension
    {
        /// <summary>
        /// Impedance value of 50 or 75 Ohms used for conversion between Power and Tension Units
        /// </summary>
        public enum CoaxialImpedenceTypes
        {
            /// <summary>
            /// The member values equal the impedance in ohms and are cast to int in the mV
            /// formulas.
            /// </summary>
            Ohm50 = 50,
            Ohm75 = 75
        }
        
        //Tension in dBmV
        private double mTension;

        public double dBmV
        {
            get
            {
                return mTension;
            }
            set
            {
                mTension = value;
            }
        }

        public double dBuV
        {
            get
            {
                return Convert(mTension, DefaultUnits.dBmV, DefaultUnits.dBuV);
            }
            set
            {
                mTension = Convert(value, DefaultUnits.dBuV, DefaultUnits.dBmV);
            }
        }

        public double dBm50Ohms
        {
            get
            {
                return Convert(mTension, DefaultUnits.dBmV, DefaultUnits.dBm, CoaxialImpedenceTypes.Ohm50);
            }
            set
            {
                mTension = Convert(value, DefaultUnits.dBm, DefaultUnits.dBmV, CoaxialImpedenceTypes.Ohm50);
            }
        }

        public double dBm75Ohms
        {
            get
            {
                return Convert(mTension, DefaultUnits.dBmV, DefaultUnits.dBm, CoaxialImpedenceTypes.Ohm75);
            }
            set
            {
                mTension = Convert(value, DefaultUnits.dBm, DefaultUnits.dBmV, CoaxialImpedenceTypes.Ohm75);
            }
        }

        public double mV
        {
            get
            {
                return Convert(mTension, DefaultUnits.dBmV, DefaultUnits.mV);
            }
            set
            {
                mTension = Convert(value, DefaultUnits.mV, DefaultUnits.dBmV);
            }
        }

        /// <summary>
        /// mW and mV offer no impedance choice, so they go through the overload that uses 75 ohms.
        /// </summary>
        public double mW
        {
            get
            {
                return Convert(mTension, DefaultUnits.dBmV, DefaultUnits.mW);
            }
            set
            {
                mTension = Convert(value, DefaultUnits.mW, DefaultUnits.dBmV);
            }
        }

        public static double Convert(double SourceValue, DefaultUnits SourceType, DefaultUnits ResultType)
        {
            return Convert(SourceValue, SourceType, ResultType, CoaxialImpedenceTypes.Ohm75);
        }

        public static double Convert(double SourceValue, DefaultUnits SourceType, DefaultUnits ResultType, CoaxialImpedenceTypes ImpedenceType )
        {
            double Result = SourceValue;
            if ( SourceType != ResultType )
            {
                // When neither side is dBmV, the source is first brought to dBmV. SourceType keeps
                // its old name, but SourceValue now holds dBmV, which is what the result branches
                // below expect. For example, 60 dBuV to dBm at 50 ohms becomes 0 dBmV, then -47
                // dBm.
                if ( SourceType != DefaultUnits.dBmV && ResultType != DefaultUnits.dBmV )
                    SourceValue = Convert(SourceValue, SourceType, DefaultUnits.dBmV, ImpedenceType);

                switch ( ResultType )
                {
                    case DefaultUnits.dBm:
                        {
                            // At 50 ohms, 0 dBmV gives -47 dBm; at 75 ohms it gives -48.8 dBm.
                            switch ( ImpedenceType )
                            {
                                case CoaxialImpedenceTypes.Ohm50:
                                    Result = SourceValue - 47;
                                    break;
                                case CoaxialImpedenceTypes.Ohm75:
                                    Result = SourceValue - 48.8;
                                    break;
                            }
                        }
                        break;
                    case DefaultUnits.mW:
                        // Goes through dBm and then undoes the logarithm: at 75 ohms, 48.8 dBmV is
                        // 0 dBm, which gives 1 mW.
                        Result = System.Math.Pow(10, Convert(SourceValue, DefaultUnits.dBmV, DefaultUnits.dBm, ImpedenceType) / 10);
                        break;
                    case DefaultUnits.mV:
                        // Power in mW times ohms/1000 yields volts squared, and the factor of 1000
                        // turns volts into millivolts. At 75 ohms, 0 dBmV gives about 1.32e-5 mW
                        // and about 0.994 mV.
                        Result = 1000 * System.Math.Sqrt(Convert(SourceValue, DefaultUnits.dBmV, DefaultUnits.mW, ImpedenceType) * (((int)ImpedenceType) / 1000.0));
                        break;
                    case DefaultUnits.dBuV:
                        // dBuV is 60 higher because 1 mV is 1000 µV and 20·log10(1000) is 60.
                        Result = SourceValue + 60;
                        break;
                    case DefaultUnits.dBmV:
                        // Here the source keeps its own unit, since no pre-conversion runs when
                        // the result is dBmV.
                        switch ( SourceType )
                        {
                            case DefaultUnits.dBm:
                                {
                                    switch ( ImpedenceType )
                                    {
                                        case CoaxialImpedenceTypes.Ohm50:
                                            Result = SourceValue + 47;
                                            break;
                                        case CoaxialImpedenceTypes.Ohm75:
                                            Result = SourceValue + 48.8;
                                            break;
                                    }
                                }
                                break;
                            case DefaultUnits.dBuV:
                                Result = SourceValue - 60;
                                break;
                            case DefaultUnits.mW:
                                // A mW source is turned into dBm first, and the dBm-to-dBmV step
                                // then adds the impedance offset. A mV conversion also ends up here.
                                Result = Convert(10 * System.Math.Log10( SourceValue ), DefaultUnits.dBm, DefaultUnits.dBmV, ImpedenceType); 
                                break;
                            case DefaultUnits.mV:
                                // Inverts the mV formula: (mV/1000)² is volts squared, and
                                // dividing by ohms/1000 gives mW, which the mW branch then turns
                                // into dBmV.
                                Result = Convert(System.Math.Pow ( SourceValue / 1000, 2 ) / (((int)ImpedenceType) / 1000.0), DefaultUnits.mW, DefaultUnits.dBmV, ImpedenceType);
                                break;
                        }
                        break;
                }
            }
            // When the source and result units are equal, every branch is skipped and the input is
            // returned as given.
            return Result;
        }




    }
}
