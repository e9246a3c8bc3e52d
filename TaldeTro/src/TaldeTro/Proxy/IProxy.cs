using TaldeTro.AvChannelManager;

namespace TaldeTro.Proxy
{

    /// <summary>
    /// The Generic Proxy Interface provides IO Handlers for a proxy connection and also abstracts a mechanism
    /// to make translations. The IO Handlers event interface is also provided for the translations
    /// with some protocol context (blocking of packets, etc)
    /// </summary>
    public interface IProxy
    {
        /// <summary>
        /// Gets the IO Handler that represents the proxy endpoint necessary for the client role.
        /// i.e. it will connect to an actual server.
        /// </summary>
        IIoHandler ServerIoHandler
        {
            // Despite its name, this handler plays the client role and makes the outgoing
            // connection to the real server.
            get;
        }

        /// <summary>
        /// Gets the IO Handler that represents the proxy endpoint necessary for the server role.
        /// i.e. this is the end point for a client to connect to.
        /// </summary>
        IIoHandler ClientIoHandler
        {
            // Despite its name, this handler plays the server role and accepts the incoming
            // client.
            get;
        }

        /// <summary>
        /// The IO Handler to notify events to. Usually used for translating buffers
        /// </summary>
        IAvTCPIPProxyEvents ClientProxyEvents
        {
            // Set these before StartListeningForClients, because translation of relayed buffers
            // goes through them.
            get;
            set;
        }

        /// <summary>
        /// The IO Handler to notify events to. Usually used for translating buffers
        /// </summary>
        IAvTCPIPProxyEvents ServerProxyEvents
        {
           get;
           set;
        }

        /// <summary>
        /// Call this function to start listening for clients. All the plumbing
        /// and IO Handler (to connect to the server) should already be in place
        /// </summary>
        void StartListeningForClients();

        /// <summary>
        /// Close the client port
        /// </summary>
        void CloseClientPort();

        /// <summary>
        /// Determines if the client is connected
        /// </summary>
        bool ClientConnected
        {
            // Each of the three states is reported on its own. Listening does not mean connected,
            // and the client may be connected while the server is not, or the reverse.
            get; 
        }

        /// <summary>
        /// Determines if the proxy is listening for clients
        /// </summary>
        bool ListeningForClients
        {
            get; 
        }

        /// <summary>
        /// Determines if the server is connected
        /// </summary>
        bool ServerConnected
        {
            get;
        }
    }
}
