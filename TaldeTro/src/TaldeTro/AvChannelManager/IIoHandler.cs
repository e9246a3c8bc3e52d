namespace TaldeTro.AvChannelManager
{
    /// <summary>
    /// The IIoHandler interface is for the IO handler that handles the communication channel.
    /// </summary>
    public interface IIoHandler
    {
        /// <summary>
        /// This function is called from the communication channel to acquire, by request,
        /// an IO Event from the protocol software. The IO Event handler inherits, in a
        /// later stage, from the IIoEvent interface.
        /// </summary>
        /// <returns>IIoEvent interface</returns>
        IIoEvent GetIoEventHandler();

        /// <summary>
        /// On a new connection opening, this function if called to notify
        /// the IO handler on a new connection and create a link between
        /// the IO Event and the IO Handlers for service bidirectionally.
        /// </summary>
        /// <param name="Event">Event Interface</param>
        void OnOpenConnection(IIoEvent Event, IConnectionManagerListener Listener);

        /// <summary>
        /// The close of the connection IO handler by the communication channel
        /// is indicated to the user program.
        /// </summary>
        void OnCloseConnection();

        /// <summary>
        /// The function sends data out to the communication channel.
        /// Reporting and termination of the operation is done through the
        /// indicated IIoEvent interface.
        /// </summary>
        /// <param name="DataToSend"> Buffer length to send in bytes</param>
        /// <returns>True if data accepted</returns>
        bool BeginSendData(byte[] DataToSend);
    }
}
