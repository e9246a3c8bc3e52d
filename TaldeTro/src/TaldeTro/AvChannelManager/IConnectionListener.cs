namespace TaldeTro.AvChannelManager
{
    /// <summary>
    /// This interface is for a listener to start listening for new connections from other ends
    /// and also to close all the existing connections.
    /// </summary>
    public interface IConnectionListener
    {
        /// <summary>
        /// The function builds a list that manages the startup and termination of channels,
        /// as well as providing parameters for the management of the communication channels.
        /// This list is called the ChannelManager. 
        /// An interface to the new channel manager instance is returned.
        /// This channel manager will listen to incomeing connections.
        /// </summary>
        /// <param name="Manager">Interface that provides callbacks back to the user</param>
        void StartListening(IConnectionManagerListener Manager);

        /// <summary>
        /// Closes and frees all the existing connection channels
        /// </summary>
        void StopListening();

        /// <summary>
        /// Close all connections.
        /// </summary>        
        void CloseAllConnections();

        /// <summary>
        /// Closes the connection.
        /// </summary>
        void CloseConnection(IIoHandler Connection);
    }
}
