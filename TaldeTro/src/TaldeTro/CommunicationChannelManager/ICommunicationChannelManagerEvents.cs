namespace TaldeTro.CommunicationChannelManager
{
    /// <summary>
    /// Interface for Communication Channel Manager Events
    /// </summary>
    public interface ICommunicationChannelManagerEvents
    {
        /// <summary>
        /// Called when new connection is established
        /// </summary>
        void OnNewConnection();

        /// <summary>
        /// Called when the connection whas closed
        /// </summary>
        void OnCloseConnection();
    }
}
