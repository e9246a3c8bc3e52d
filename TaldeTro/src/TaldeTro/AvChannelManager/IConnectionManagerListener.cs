namespace TaldeTro.AvChannelManager
{
    /// <summary>
    /// This interface is used to notify a listener of events
    /// from management of the connection
    /// </summary>
    public interface IConnectionManagerListener
    {
        /// <summary>
        /// This function is called as a result of a new connection.
        /// The user data link context is linked to the associated
        /// IO event handler.
        /// </summary>
        /// <param name="Handler">The IO handler of the new connection</param>
        void OnNewConnection(IIoHandler Handler);

        /// <summary>
        /// The function is called when a connection has closed.
        /// </summary>
        /// <param name="Handler">The IO handler of the closing connection</param>
        void OnCloseConnection(IIoHandler Handler);
    }
}
