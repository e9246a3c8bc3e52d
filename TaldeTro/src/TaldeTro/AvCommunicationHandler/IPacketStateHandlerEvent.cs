using System;
using TaldeTro.AvPacketManager;

namespace TaldeTro.AvCommunicationHandler
{
    /// <summary>
    /// Interface to receive the events from the communication handler
    /// </summary>
    public interface IPacketStateHandlerEvent
    {
        /// <summary>
        /// The function returns the specific formated Packet Event
        /// </summary>
        /// <returns>IPacketHandler.</returns>
        IPacketHandler GetPacketHandlerInterface();

        /// <summary>
        /// The function is called when an transaction with a response has ended,
        /// with or without error
        /// </summary>
        /// <param name="Succeeded">True if succeeded</param>
        void OnCompleted(bool Succeeded);

        /// <summary>
        /// In the case of a response packet expected, this function hands off the response packet, if one was received
        /// </summary>
        /// <param name="Packet">The packet that was received as a response</param>
        void OnReceivedResponsePacket(IPacket Packet);

        /// <summary>
        /// Called when an exception has occoured
        /// </summary>
        /// <param name="e">Exception that was thrown</param>
        void OnError(Exception e);

        /// <summary>
        /// Called when a failure has occoured
        /// </summary>
        /// <param name="strDescription">Description of the failure</param>
        void OnFailure(string strDescription);
    }
}
