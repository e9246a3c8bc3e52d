using System;
using TaldeTro.RenvaVex;
using TaldeTro.RenvaVex.GeneralCommandParsers;

namespace WinCom2BLL
{
    /// <summary>
    /// This is an utility class to simplify the information retrieved
    /// using a HardwareConfigMessageParser.
    /// </summary>
    public abstract class WcHardwareConfigResultManager
    {
        /// <summary>
        /// This method determines the type of remote device the remote user
        /// is using based on the return value for a HardwareConfig command.
        /// </summary>
        /// <param name="HardwareConfigResult">This parameter must be HardwareConfigMessageParser released by the WinCom2 BLL
        /// after the successful completion of the hardware config call. Do NOT attempt to use any other object.</param>
        /// <returns>This method will return the device type used by the calling client</returns>
        public static DeviceType GetDeviceType(Object HardwareConfigResult)
        {
            // Unknown is the answer for a null argument, an object of another type, or a frequency
            // not listed below.
            DeviceType deviceType = DeviceType.Unknown;
            try
            {
                if (HardwareConfigResult != null)
                {
                    HardwareConfigMessageParser parser = (HardwareConfigMessageParser)HardwareConfigResult;

                    // The maximum frequency is the only field used to tell models apart; a reply
                    // of 0 is treated as the older model.
                    switch (parser.MaximumFrequency)
                    {
                        case 0:
                        case 10:
                            deviceType = DeviceType.AT2000;
                            break;
                        case 15:
                            deviceType = DeviceType.AT2500;
                            break;
                        default:
                            deviceType = DeviceType.Unknown;
                            break;
                    }
                }
            }
            catch (System.Exception) { }

            return deviceType;
        }

        
        /// <summary>
        /// This enumeration defines the type of Remote Device
        /// </summary>
        public enum DeviceType
        {
            /// <summary>
            /// Unknown must stay 0 so a default value of this enum means "not recognised".
            /// </summary>
            Unknown = 0,
            AT2000,
            AT2500,
        }




    }
}
