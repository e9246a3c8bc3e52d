using TaldeTro.RenvaVex;

namespace TaldeTro.LimitedCommunicationInterfaces
{
    /// <summary>
    /// Actual prototype for the command completed delegate
    /// </summary>
    /// <param name="Result">Description of the function result</param>
    /// <param name="manager">Interface to the manager for this command</param>
    /// <param name="Status">User supplied data</param>
    public delegate void delegateOnCommandCompleted(object Result, ICommunicationCommandManager manager, object Status); 

    /// <summary>
    /// The ICommunicationCommandManager interface provides
    /// the capability to queue messages for sending to the remote host
    /// and defines a method by which these messages are asynchronously
    /// responded to once the remote host returns a response or has timed out.
    /// The interface also provides a pathway for the triggering scheme to be
    /// passed from this class.
    /// </summary>
    public interface ICommunicationCommandManager
    {
        /// <summary>
        /// This function builds a request to retieve settings and queues the request
        /// to be sent on the next complete communications cycle
        /// </summary>
        void QueueRetrieveSettings();

        /// <summary>
        /// Sends the command.
        /// </summary>
        /// <param name="parser">The parser.</param>
        /// <param name="ExpectResponse">if set to <c>true</c> [expect response].</param>
        /// <param name="Delegate">The delegate.</param>
        /// <param name="Status">The status.</param>
        bool SendCommand(DrarorenMessageParser parser, bool ExpectResponse, delegateOnCommandCompleted Delegate, object Status);

        /// <summary>
        /// Sends the command.
        /// </summary>
        /// <param name="parser">The parser.</param>
        /// <param name="ExpectResponse">if set to <c>true</c> [expect response].</param>
        /// <param name="Delegate">The delegate.</param>
        /// <param name="Status">The status.</param>
        /// <param name="ResponseTimeOutMS">Response Timeout when to abort in millesons</param>
        bool SendCommand(DrarorenMessageParser parser, bool ExpectResponse, delegateOnCommandCompleted Delegate, object Status, int ResponseTimeOutMS);

        /// <summary>
        /// Sets the trigger mode.
        /// </summary>
        /// <param name="TriggerCount">The trigger count.</param>
        /// <param name="Synchronous">if set to <c>true</c> [synchronous].</param>
        void SetTriggerMode(byte TriggerCount, bool Synchronous);

        /// <summary>
        /// Queues the single trigger.
        /// </summary>
        void QueueSingleTrigger();

        /// <summary>
        /// Gets or sets a value indicating whether [single trigger].
        /// </summary>
        /// <value><c>true</c> if [single trigger]; otherwise, <c>false</c>.</value>
        bool SingleTrigger
        {
            // Paired with QueueSingleTrigger and SetTriggerMode, this property is the trigger
            // state callers can read and change directly.
            get;
            set;
        }
    }
}
