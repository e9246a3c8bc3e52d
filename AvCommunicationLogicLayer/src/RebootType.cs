namespace AvCommunicationLogicLayer
{
    /// <summary>
    /// The numeric values are fixed at 0 and 1, so changing them changes the value each kind
    /// carries.
    /// </summary>
    public enum RebootType
    {
        /// <summary>
        ///  Reboot type used for rebooting the operating system
        ///  Value is 0.
        /// </summary>
        System = 0,

        /// <summary>
        ///  Reboot type for rebooting the firmware
        ///  Value is 1.
        /// </summary>
        Firmware = 1,
    };
}
