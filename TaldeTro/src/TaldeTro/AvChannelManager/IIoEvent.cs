using System;

namespace TaldeTro.AvChannelManager
{
    /// <summary>
    /// The IIoEvent interface is used for every IO event handler. 
    /// This handler manages the connection protocol data from the point of view of the 
    /// lower level protocol, such as TCP. This interface only deals with the knowledge 
    /// of the transportation of protocol data over the channel, and does not deal with 
    /// the internal structure of the protocol data in any way.
    /// </summary>
    public interface IIoEvent
    {
        /// <summary>
        /// This is the linking of the IO event handler with the IO handler that it represents.
        /// </summary>
        /// <param name="Handler">IO event handler interface to link to</param>
        void LinkWithHandler(IIoHandler Handler);

        /// <summary>
        /// This event is called out of context when new data is received. The
        /// IO event is linked with exactly one IO handler which deals with one
        /// communication channel or connection
        /// </summary>
        /// <param name="Buffer">New data buffer</param>
        void OnReceivedData(IMultipleBuffer Buffer);

        /// <summary>
        /// This event is called when the pending `BeginSendData` operation has completed
        /// </summary>
        void OnSendCompleted();

        /// <summary>
        /// This event is called when an exception has occoured
        /// </summary>
        /// <param name="e">The exception object</param>
        void OnError(Exception e);
    }
}
