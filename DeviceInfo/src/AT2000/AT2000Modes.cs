/*
 * Classifies eAT2000Modes values and turns them into labels. IsModeMonitoring picks out the four
 * monitoring modes. The naming methods all end in GetModeNameAsATMenu, which gives the label shown
 * in the device's AT menu; ModeNameFromModeNumber first converts a raw number to a mode.
 */
using System;

namespace DeviceInfo.AT2000
{
    public class AT2000Modes
    {
        #region Public Methods
        /// <summary>
        /// True for Monitoring, IngressMonitoring_RESERVED, QAM_Monitoring and CATV_Monitoring;
        /// every other value, including undefined ones, gives false.
        /// </summary>
        static public bool IsModeMonitoring(eAT2000Modes mode)
        {
            bool   isMode   = false;
            
            switch(mode)
            {
                case eAT2000Modes.Monitoring:
                case eAT2000Modes.IngressMonitoring_RESERVED:
                case eAT2000Modes.QAM_Monitoring:
                case eAT2000Modes.CATV_Monitoring:
                {
                    isMode  = true;
                    break;
                }
            }
            return isMode;
        }

        /// <summary>
        /// Convert the mode to a label
        /// </summary>
        /// <param name="mode">Mode.</param>
        /// <returns>A string</returns> 
        static public string ModeNameToString(eAT2000Modes mode)
        {
            // Gives exactly the same label as GetModeNameAsATMenu.
            return GetModeNameAsATMenu(mode);
        }
 
        static public string ModeNameFromModeNumber(int ModeNumber)
        {
            eAT2000Modes eMode = eAT2000Modes.ISA;
            
            try
            {
                // The int is narrowed to byte first, so in an unchecked context only its low eight
                // bits count, e.g. 300 becomes 44. The enum cast keeps values that name no member,
                // and these reach the default branch of GetModeNameAsATMenu.
                eMode = (eAT2000Modes)((byte)ModeNumber);
            }
            catch(Exception)
            {
            }
	        return GetModeNameAsATMenu(eMode);
        }

        /// <summary>
        /// Get a string corresponding to the device mode as it is displayed in AT Menu
        /// </summary>
        static public string GetModeNameAsATMenu(eAT2000Modes mode)
        {
            string tmpstr;

            // Maps each known mode to a fixed English label; Monitoring and
            // IngressMonitoring_RESERVED both read "Ingress Monitoring".
            switch(mode)
            {
                case eAT2000Modes.ISA:
                    tmpstr = "Spectrum Analyser";
                    break;
                case eAT2000Modes.SS:
                    tmpstr = "System Sweep";
                    break;
                case eAT2000Modes.DCP:
                    tmpstr = "Digital Channel Power";
                    break;
                case eAT2000Modes.SM1:
                    tmpstr = "Frequency Counter";
                    break;
                case eAT2000Modes.SM2:
                    tmpstr = "TV Channel";
                    break;
                case eAT2000Modes.SM6:
                    tmpstr = "Multi-Carrier";
                    break;
                case eAT2000Modes.SMn:
                    tmpstr = "Auto Test";
                    break;
                case eAT2000Modes.NI:
                    tmpstr = "Noise and Interference";
                    break;
                case eAT2000Modes.FR:
                    tmpstr = "In-Channel Frequency";
                    break;
                case eAT2000Modes.DM:
                    tmpstr = "Depth of Modulation";
                    break;
                case eAT2000Modes.Monitoring:
                case eAT2000Modes.IngressMonitoring_RESERVED:
                    tmpstr = "Ingress Monitoring";
                    break;
                case eAT2000Modes.TDMA:
                    tmpstr = "Time Domain";
                    break;
                case eAT2000Modes.QAM_Monitoring:
                    tmpstr = "Digital Monitoring";
                    break;
                case eAT2000Modes.CATV_Monitoring:
                    tmpstr = "Analog Monitoring";
                    break;
                case eAT2000Modes.QAM:
                    tmpstr = "QAM";
                    break;
                case eAT2000Modes.RSA:
                    tmpstr = "Return Spectrum Analyzer";
                    break;
                case eAT2000Modes.FCSW:
                    tmpstr = "Forward Calan Sweep";
                    break;
                case eAT2000Modes.RCSW:
                    tmpstr = "Return Calan Sweep";
                    break;
                case eAT2000Modes.TKG:
                    tmpstr = "Tracking Generator";
                    break;
                case eAT2000Modes.CM:
                    tmpstr = "Cable Modem";
                    break;
                case eAT2000Modes.VOIP:
                    tmpstr = "Voice over IP";
                    break;
                case eAT2000Modes.RSAR:
                    tmpstr = "Return SA from RealView";
                    break;
                case eAT2000Modes.OPM:
                    tmpstr = "Optical Power Meter";
                    break;
                default:
                    // A mode without a label falls back to its enum name, or to its number as text
                    // when it names no member, e.g. an undefined 44 gives "44".
                    tmpstr = mode.ToString();
                    break;
            }
            return tmpstr;
        }
		#endregion
    }
}
