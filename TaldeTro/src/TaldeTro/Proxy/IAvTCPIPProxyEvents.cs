namespace TaldeTro.Proxy
{

    /// <summary>
    /// Whether the data is going to client or to server
    /// </summary>
    public enum ProxyEndPoint
    {
        /// <summary>
        /// Client is the side a client connects to and Server is the side that connects out to the
        /// real server. Which one is passed tells TranslateBuffer and the connection events which
        /// direction or link is involved.
        /// </summary>
        Client,
        Server
    };

    /// <summary>
    /// Events raised by a proxy connection, used to translate the relayed buffers
    /// and to report the state of either end point
    /// </summary>
    public interface IAvTCPIPProxyEvents
    {
        /// <summary>
        /// Translates the buffer relayed for the given end point.
        /// </summary>
        bool TranslateBuffer(AvChannelManager.IMultipleBuffer buffer, ProxyEndPoint EndPoint);

        /// <summary>
        /// Raised once the end point named by EndPoint is connected. Client and server links come
        /// up independently, so either one may be up without the other.
        /// </summary>
        void OnConnectionEstablished(ProxyEndPoint EndPoint);

        /// <summary>
        /// Raised when one end point drops. The other end point may still be connected, so check it
        /// separately.
        /// </summary>
        void OnConnectionLost(ProxyEndPoint EndPoint);
    }
}
