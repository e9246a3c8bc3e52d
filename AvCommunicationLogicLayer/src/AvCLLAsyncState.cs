/*
 * Holds the state of one asynchronous device operation: which operation it is, the caller's
 * parameter, the owning AvCLL, the request handle and data for that operation. IsCompleted
 * compares a sub-operation counter with the step count that GetNumberOfSubOperations gives for the
 * operation kind. The class only reads the counter and never advances it, so whoever drives the
 * operation must increment it.
 */
using ATRemoteEndObjectModel;
using System;
namespace AvCommunicationLogicLayer
{
    /// <summary>
    /// Stores the information related to the operation for which this object was passed in.
    /// </summary>
    public class AvCLLAsyncState
    {
        /// <summary>
        /// Enum representing the type of operations.
        /// </summary>
        public enum Operations
        {
            Connect,
            Disconnect,
            RebootAT25000,
            Bind,
            DeleteFiles,
            RenameFile,
            RetrieveFile,
            RetrieveFileToBuffer,
            SendFile,
            DirectoryListing,
            GetTargetTypes,
            GetFirmwareVersion,
            GetHardwareConfig,
            ConfigureRemoteIP,
            AT2000Ping,
            SerialConnect,
            MonitoringGetSerials,
            MonitoringPoll,
            GetCRC32,
            GetMode,
            TransactionCommand,
            GetNumberOfSwitchPorts,
            ChangeMode,
            MonitoringStop,
            MonitoringClearAlarms,
            MonitoringStart,
            MonitoringGetNextAlarm,
            GetAT2000Time,
            SetAT2000Time,
            SendTrigger,
            SetAT2000Settings,
            GetAT2000Settings,
            GetAT2000Mode,
            SendPacket
        }

        /// <summary>
        /// Steps of a ConfigureRemoteIP operation. NUMBER_OF_OPERATIONS equals 3, the count of the
        /// steps before it, which matches the 3 that GetNumberOfSubOperations returns for
        /// ConfigureRemoteIP.
        /// </summary>
        public enum ConfigureRemoteIPOperations
        {
            UploadFile,
            RebootAndCommit,
            DropConnection,
            NUMBER_OF_OPERATIONS
        }

        /// <summary>
        /// Stores the user-specified parameter that was passed in
        /// </summary>
        public object UserParam;

        public AvCLL m_cll;

        public IAvAsyncRequest ar;

        public AvCLLAsyncState.Operations CurrentOperation;

        public object OperationInformation;

        /// <summary>
        /// The constructor is internal, so only code in this assembly can create instances.
        /// </summary>
        internal AvCLLAsyncState()
        {
        }

        /// <summary>
        /// Connect, Disconnect and SerialConnect take two steps, ConfigureRemoteIP takes three, and
        /// every other operation takes one.
        /// </summary>
        public int GetNumberOfSubOperations()
        {
            switch (CurrentOperation)
            {
                case AvCLLAsyncState.Operations.ConfigureRemoteIP:
                    return 3;

                case AvCLLAsyncState.Operations.Connect:
                case AvCLLAsyncState.Operations.Disconnect:
                case AvCLLAsyncState.Operations.SerialConnect:
                    return 2;

                default:
                    return 1;
            }
        }

        /// <summary>
        /// Counts finished sub-operations and starts at zero.
        /// </summary>
        public int m_nCurrentSubOperationNumber = 0;

        public bool IsCompleted()
        {
            // For example, a Connect state is complete once the counter reaches 2.
            if (this.m_nCurrentSubOperationNumber >= GetNumberOfSubOperations())
            {
                return true;
            }

            // A Disconnect also counts as complete once m_cll reports it is not connected, even
            // after only step 1 of 2. For that check, m_cll must be set before a Disconnect state
            // is polled.
            if (this.CurrentOperation == AvCLLAsyncState.Operations.Disconnect && m_cll.Connected == false)
            {
                return true;
            }
            
            return false;
        }
    }
}
