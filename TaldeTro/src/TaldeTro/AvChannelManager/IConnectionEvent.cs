namespace TaldeTro.AvChannelManager
{
    /// <summary>
    /// The Connection Event Handler interface is used to provide notification
    /// to the protocol software of the creation of new connection as well as
    /// the closing of existing ones
    /// </summary>
    public interface IConnectionEvent
    {
        /// <summary>
        /// This even is called when an input channel is created, for example, when new
        /// a TCP server accepts a new connection.
        /// The purpose of the function to call an IO handler to request an IO Event.
        /// An interface to an IO Event is returned.
        /// Usually, the protocol software will answer with an interface to a
        /// new IO event that is associated with the new IO event handler and channel.
        /// </summary>
        void OnSetupNewConnection(out IIoEvent EventHandler);

        /// <summary>
        /// This event is called when a new outgoing connection is established, or
        /// when an incoming connection was linked with an IO Event Handler. This 
        /// function will notify the IO Event Handler that the connection to the 
        /// the protocol software was established
        /// </summary>
        /// <param name="EventHandler">IIoEvent interface</param>
        void OnNewConnection(IIoEvent EventHandler);

        /// <summary>
        /// The notification indicates that an existing connection has closed.
        /// </summary>
        void OnCloseConnection(IIoEvent EventHandler);
    }
}
