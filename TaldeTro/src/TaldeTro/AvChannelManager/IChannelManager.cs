namespace TaldeTro.AvChannelManager
{
    /// <summary>
    /// The IChannelManager interface provides the functionality to manage the creation
    /// and destruction of the messages channels.
    /// There are several different message channels that can be created, and each is
    /// responsible for a different aspect of communication message transport. These
    /// communication protocol messages include TCP, UDP, COM Port RS232, etc.
    /// </summary>
    public interface IChannelManager
    {
        /// <summary>
        /// This function creates a channel for a specific transport protocol,
        /// and links it to the ConnectionEvent. From this point onwards, the 
        /// ConnectionEvent will create a new IO Event handler for every
        /// new connection that is established.
        /// </summary>
        /// <param name="Listener">Interface to the channel listener</param>
        /// <param name="ConnectionEvent">Connection Event Handler reference</param>
        void StartListening(IConnectionListener Listener, IConnectionEvent ConnectionEvent);

        /// <summary>
        /// Stops the listeners from listening for any further incoming connections
        /// </summary>
        void StopListening();

        /// <summary>
        /// The function creates a channels to a specific IP address
        /// and port (for TCP) and links it to the IO Event Handler.
        /// A connection event interface is needed to enable the IO Event Handler
        /// to post events to the relevent interfaces
        /// </summary>
        /// <param name="Creator">Interface to the channels Creator</param>
        /// <param name="ConnectionEvent">Connection Event Handler reference</param>
        void OpenChannel(IChannelCreator Creator, IConnectionEvent ConnectionEvent);

        /// <summary>
        /// Closes and frees all the existing connection channel IO Handlers
        /// </summary>
        void CloseAllConnections();

        /// <summary>
        /// Sets the Connection Event Handler of the current channel.
        /// </summary>
        /// <value>The connection event handler.</value>
        IConnectionEvent ConnectionEventHandler
        {
            // Write-only: implementations receive the handler here, and callers cannot read it
            // back through this interface. Replacing it affects which IConnectionEvent later
            // connections report to, so set it before StartListening or OpenChannel when those
            // calls should use the new handler.
            set;
        }
    }
}
