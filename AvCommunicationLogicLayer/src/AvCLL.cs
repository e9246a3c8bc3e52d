/*
 * Wraps an IAT2500RemoteEnd in a front end that runs one operation at a time. Each public command
 * claims the single m_AsyncState slot through CreateAsyncState, starts a Begin call on the remote
 * end and returns at once whether a request was issued. Completion arrives on the static
 * OnMComEvent callback, which uses the operation code in the state to call the matching End
 * method. It then either starts the next step of a multi-step operation through StartNextTask, or
 * frees the slot and hands the result to the ICLLEvent handler through DispatchEvent. Status and
 * progress go to the optional ProgressHandler, and streamed traces are raised as
 * ReceivedAT2000TraceEvent.
 */
using System;
using System.Text;
using ObroTo.Xml;
using ATRemoteEndObjectModel;
using ObroTo.ProgressAndStatus;
using TaldeTro.RenvaVex;
using DeviceInfo;
using DeviceInfo.AT2000;
using TaldeTro.RenvaVex.GeneralCommandParsers;
using TaldeTro.RenvaVex.MonitoringCommandParsers;
using MelneVel.Av2500XMLFiles;
using TaldeTro.AvDrarorenProtocol;
using BrariLin;
namespace AvCommunicationLogicLayer
{
    /// <summary>
    /// This class is a logic layer between the GUI and the communications. Its functions are exposed in a simple
    /// synchronous fashion and for appropriate functions make use of a call back to monitor the function progress
    /// </summary>
    public class AvCLL
    {
        // =============== EVENTS ======================================
        public IProgressHandler ProgressHandler = null;
        /// <summary>
        /// Raised by OnReceivedAT2000Trace for each parser the remote analyser streams in; it does
        /// not depend on the m_AsyncState slot and can fire whether or not a command is pending.
        /// </summary>
        public event delegateOnReceivedAT2000Trace ReceivedAT2000TraceEvent;

        /// <summary>
        /// CreateAsyncState fills this slot only when it is empty, and it is emptied when an
        /// operation finishes, fails, or fails to start, so at most one request per instance is
        /// ever tracked; Busy reports it.
        /// </summary>
        protected AvCLLAsyncState m_AsyncState = null;	// NULL if idle , non null when busy
        /// <summary>
        /// Receives OnCompleted, OnError and OnConnectionLost; every call site checks for null, so
        /// results of commands are silently dropped while no handler is set.
        /// </summary>
        protected ICLLEvent m_Event = null;		// Internal handle to the calling Gui Interface
        /// <summary>
        /// Created once by InitRemoteEnd; all commands go through its sub-objects Connection,
        /// Information, RemoteAnalyser, FileManagement, Monitoring and MultiplexerController.
        /// </summary>
        protected IAT2500RemoteEnd m_AT2500RemoteEnd = null;


        #region Construction
        /// <summary>
        /// The remote end and all its callbacks exist from construction on, so commands can be
        /// issued immediately; a command issued before EventHandler is set still runs, but its
        /// result reaches nobody.
        /// </summary>
        public AvCLL()
        {
            InitRemoteEnd();
        }

        // Create the remote end object and hook up the events
        protected void InitRemoteEnd()
        {
            // The callback assignments below write to properties of this object, so they must come
            // after the factory call.
            m_AT2500RemoteEnd = AT2500RemoteEndCreator.CreateIAT2500RemoteEndInstance();

            // ATAsyncCallback receives an IAvAsyncRequest, so this binds the static OnMComEvent,
            // which finds this instance through the request's AsyncState rather than through the
            // delegate target.
            m_AT2500RemoteEnd.OperationCompletedCallback = new ATAsyncCallback(OnMComEvent);
            // Binds the static IAvAsyncRequest overload; progress values are read from the request
            // and handed on unchanged.
            m_AT2500RemoteEnd.ProgressChangedCallback = new ATAsyncCallback(OnProgressChanged);
            // The delegate type selects the static OnStatusChanged(IAvAsyncRequest) overload; the
            // instance overload taking a String is used only for messages this class raises
            // itself.
            m_AT2500RemoteEnd.StatusChangedCallback = new ATAsyncCallback(OnStatusChanged);
            // Connection loss goes straight to m_Event without touching m_AsyncState, so a pending
            // operation's slot is not freed by this path.
            m_AT2500RemoteEnd.UnexpectedConnectionLostCallback = new ATConnectionClosedCallback(OnConnectionLost);
            // Streamed messages from the remote analyser are forwarded as trace events through
            // OnStreamReception.
            m_AT2500RemoteEnd.RemoteAnalyser.StreamReceptionCallback = new ATStreamingReceptionCallback(OnStreamReception);
        }

        /// <summary>
        /// Plain get and set of m_Event with no locking; the callbacks read the field each time
        /// they fire, so a replacement handler receives the next notification.
        /// </summary>
        public ICLLEvent EventHandler
        {
            get
            {
                return m_Event;
            }
            set
            {
                m_Event = value;
            }
        }
        #endregion

        #region Handlers

        /// <summary>
        /// Instance overload used by the step messages in EndCurrentOperation and StartNextTask and
        /// by the static overload below; with a null ProgressHandler the text is discarded.
        /// </summary>
        public void OnStatusChanged(String NewStatus)
        {
            if (ProgressHandler != null)
                ProgressHandler.OnStatusChanged(NewStatus);
        }

        /// <summary>
        /// The cast holds for requests started here, because every Begin call in this class passes
        /// an AvCLLAsyncState as its state; m_cll leads back to the owning instance, whose
        /// ProgressHandler then receives the request's status text.
        /// </summary>
        public static void OnStatusChanged(IAvAsyncRequest ar)
        {
            AvCLLAsyncState State = (AvCLLAsyncState)ar.AsyncState;

            State.m_cll.OnStatusChanged(ar.StatusInformation);
        }


        /// <summary>
        /// Position, upper bound and unit pass through untouched; a transfer reporting 512 of 2048
        /// reaches the handler as exactly those values.
        /// </summary>
        public static void OnProgressChanged(IAvAsyncRequest ar)
        {
            AvCLLAsyncState State = (AvCLLAsyncState)ar.AsyncState;

            if (State.m_cll.ProgressHandler != null)
                State.m_cll.ProgressHandler.OnProgressChanged(ar.ProgressPos, ar.ProgressUpperBound, ar.ProgressUnit);
        }

        /// <summary>
        /// Goes through the virtual OnReceivedAT2000Trace so a derived class can change how traces
        /// are published.
        /// </summary>
        public void OnStreamReception(DrarorenMessageParser parser)
        {
            OnReceivedAT2000Trace(parser);
        }

        /// <summary>
        /// Only notifies the GUI; neither m_AsyncState nor the pending request is changed here.
        /// </summary>
        public void OnConnectionLost(Exception e)
        {
            if (m_Event != null)
                m_Event.OnConnectionLost(e);
        }
        /// <summary>
        /// Completion path for every request. EndCurrentOperation fetches the result and advances
        /// the step counter, then IsCompleted chooses between finishing and StartNextTask. For
        /// Connect, the first completion ends the TCP connect and, if more remains, StartNextTask
        /// begins the logon; the second completion ends that logon.
        /// </summary>
        public static void OnMComEvent(IAvAsyncRequest ar)
        {
            AvCLLAsyncState State = (AvCLLAsyncState)ar.AsyncState;
            try
            {
                // Call the completion function corresponding to the current operation
                object Result = State.m_cll.EndCurrentOperation(ar);
                if (State.IsCompleted())
                {
                    // ProgressHandler learns the operation has ended before the GUI receives the
                    // result, and outside the instance lock.
                    if (State.m_cll.ProgressHandler != null)
                        State.m_cll.ProgressHandler.OnCompleted(State.UserParam);

                    lock (State.m_cll)
                    {
                        // The slot is cleared before dispatch so an OnCompleted handler can issue
                        // the next command; the public methods lock this same object, and a
                        // monitor is re-entrant on its owning thread, so such a nested call does
                        // not block.
                        State.m_cll.m_AsyncState = null;
                        State.m_cll.DispatchEvent(State, Result);
                    }

                    
                }
                else
                {
                    // The slot stays claimed between steps, so Busy stays true and other commands
                    // are refused until the whole sequence ends.
                    State.m_cll.StartNextTask(State);
                }

            }
            catch (Exception e)
            {
                // Handle exception here
                lock (State.m_cll)
                {
                    // Any exception from EndCurrentOperation, StartNextTask or the dispatch ends
                    // the whole operation: the slot is freed, progress is closed and the GUI gets
                    // OnError with the UserParam it passed when starting.
                    State.m_cll.m_AsyncState = null;
                    if (State.m_cll.ProgressHandler != null)
                        State.m_cll.ProgressHandler.OnCompleted(State.UserParam);

                    if (State.m_cll.m_Event != null)
                        State.m_cll.m_Event.OnError(e, State.UserParam);
                }
            }
        }

        #region Event Dispatching
        /// <summary>
        /// Maps the state's operation code, and for multi-step codes the step number, to the End
        /// method of the sub-object that began the request; the returned object is what OnCompleted
        /// eventually receives. Derived classes can override it to cover further codes. The step
        /// counter is incremented after every call, whether the operation has one step or several,
        /// and even for an unmatched code.
        /// </summary>
        protected virtual object EndCurrentOperation(IAvAsyncRequest ar)
        {
            AvCLLAsyncState State = (AvCLLAsyncState)ar.AsyncState;
            object Result = null;

            switch (State.CurrentOperation)
            {
                case AvCLLAsyncState.Operations.SendTrigger:
                    // Each single-step case mirrors one public command below; the End call must
                    // belong to the same sub-object whose Begin call produced ar.
                    Result = State.m_cll.m_AT2500RemoteEnd.RemoteAnalyser.EndSetTriggerMode(ar);
                    break;
                case AvCLLAsyncState.Operations.SetAT2000Settings:
                    Result = State.m_cll.m_AT2500RemoteEnd.RemoteAnalyser.EndSendSettings(ar);
                    break;
                // GetAT2000Settings and GetAT2000Mode both end a settings retrieval; the first
                // converts the whole SetSettingsCommandParser through BaseSettingsConverter, the
                // second returns only its AT2000Mode value.
                case AvCLLAsyncState.Operations.GetAT2000Settings:
                    object Parser = State.m_cll.m_AT2500RemoteEnd.RemoteAnalyser.EndRetreiveSettings(ar);
                    Result = BaseSettingsConverter.GetBaseSettingsFromParser((SetSettingsCommandParser)Parser);
                    break;
                case AvCLLAsyncState.Operations.GetAT2000Mode:
                    object mode = State.m_cll.m_AT2500RemoteEnd.RemoteAnalyser.EndRetreiveSettings(ar);
                    Result = ((SetSettingsCommandParser)mode).AT2000Mode;

                    break;
                // SendPacket's result is whatever EndSendCommand returns, whether or not a
                // response was requested.
                case AvCLLAsyncState.Operations.SendPacket:
                    Result = State.m_cll.m_AT2500RemoteEnd.EndSendCommand(ar);
                    break;
                // The multiplexer node count is what GetNumberOfSwitchPorts reports to the GUI.
                case AvCLLAsyncState.Operations.GetNumberOfSwitchPorts:
                    Result = State.m_cll.m_AT2500RemoteEnd.MultiplexerController.EndGetNodeCount(ar);
                    break;
                // Setting and reading the clock are separate codes, each ended by its own
                // Information call.
                case AvCLLAsyncState.Operations.SetAT2000Time:
                    Result = State.m_cll.m_AT2500RemoteEnd.Information.EndSetDateTime(ar);
                    break;

                case AvCLLAsyncState.Operations.GetAT2000Time:
                    Result = State.m_cll.m_AT2500RemoteEnd.Information.EndGetDateTime(ar);
                    break;

                case AvCLLAsyncState.Operations.GetMode:
                    Result = State.m_cll.m_AT2500RemoteEnd.RemoteAnalyser.EndGetMode(ar);
                    break;

                case AvCLLAsyncState.Operations.ChangeMode:
                    Result = State.m_cll.m_AT2500RemoteEnd.RemoteAnalyser.EndChangeMode(ar);
                    break;

                // Ends the transaction request begun by SendTransactionCommand.
                case AvCLLAsyncState.Operations.TransactionCommand:
                    Result = State.m_cll.m_AT2500RemoteEnd.FileManagement.EndTransactionCommand(ar);
                    break;

                // The monitoring codes each return the End result of the Monitoring call their
                // command started: serials, poll, alarm clearing, stop, start and alarm retrieval.
                case AvCLLAsyncState.Operations.MonitoringGetSerials:
                    Result = State.m_cll.m_AT2500RemoteEnd.Monitoring.EndGetSerials(ar);
                    break;

                case AvCLLAsyncState.Operations.MonitoringPoll:
                    Result = State.m_cll.m_AT2500RemoteEnd.Monitoring.EndPoll(ar);
                    break;

                case AvCLLAsyncState.Operations.MonitoringClearAlarms:
                    Result = State.m_cll.m_AT2500RemoteEnd.Monitoring.EndClearAlarms(ar);
                    break;

                case AvCLLAsyncState.Operations.MonitoringStop:
                    Result = State.m_cll.m_AT2500RemoteEnd.Monitoring.EndStop(ar);
                    break;

                case AvCLLAsyncState.Operations.MonitoringStart:
                    Result = State.m_cll.m_AT2500RemoteEnd.Monitoring.EndStart(ar);
                    break;

                case AvCLLAsyncState.Operations.MonitoringGetNextAlarm:
                    Result = State.m_cll.m_AT2500RemoteEnd.Monitoring.EndRetreiveAlarm(ar);
                    break;

                // Ends the checksum request begun by GetFileCRC32 for a remote file.
                case AvCLLAsyncState.Operations.GetCRC32:
                    Result = State.m_cll.m_AT2500RemoteEnd.FileManagement.EndGetCRC32(ar);
                    break;

                // CheckCommunication and SendAT2000Ping both use this code, so their results are
                // identical.
                case AvCLLAsyncState.Operations.AT2000Ping:
                    Result = State.m_cll.m_AT2500RemoteEnd.Connection.EndPing(ar);
                    break;

                // ConfigureRemoteIP runs as steps chosen by casting the step counter to
                // ConfigureRemoteIPOperations. Each step ends its own request and posts a status
                // line through the instance OnStatusChanged, which reaches this state's
                // ProgressHandler because this method runs on State.m_cll.
                case AvCLLAsyncState.Operations.ConfigureRemoteIP:
                    switch ((AvCLLAsyncState.ConfigureRemoteIPOperations)State.m_nCurrentSubOperationNumber)
                    {
                        case AvCLLAsyncState.ConfigureRemoteIPOperations.UploadFile:
                            Result = State.m_cll.m_AT2500RemoteEnd.FileManagement.EndSend(ar);
                            OnStatusChanged("Completed sending configuration");
                            break;
                        case AvCLLAsyncState.ConfigureRemoteIPOperations.RebootAndCommit:
                            Result = State.m_cll.m_AT2500RemoteEnd.Connection.EndReboot(ar);
                            OnStatusChanged("Successfully completed reboot of the AT2500");
                            break;
                        // The drop step ends the disconnect and reports both the disconnect and
                        // the applied TCP/IP settings, being the last step named in this switch.
                        case AvCLLAsyncState.ConfigureRemoteIPOperations.DropConnection:
                            Result = State.m_cll.m_AT2500RemoteEnd.Connection.EndDisconnect(ar);
                            OnStatusChanged("Succesfully Disconnected");
                            OnStatusChanged("TCP/IP settings were applied successfully");
                            break;
                    }
                    break;

                // Step 0 ends the connect and any later step ends the logon begun by
                // StartNextTask; the counter still holds the value from before this completion,
                // since it is incremented only at the end.
                case AvCLLAsyncState.Operations.Connect:
                    if (State.m_nCurrentSubOperationNumber == 0)
                    {
                        System.Diagnostics.Trace.WriteLine("Wincom2Bll : END Connect");
                        Result = State.m_cll.m_AT2500RemoteEnd.Connection.EndConnect(ar);
                    }
                    else
                    {
                        System.Diagnostics.Trace.WriteLine("Wincom2Bll : END Logon");
                        Result = State.m_cll.m_AT2500RemoteEnd.Connection.EndLogon(ar);
                    }
                    break;

                // Same two-step layout as Connect, with the serial connect as step 0.
                case AvCLLAsyncState.Operations.SerialConnect:
                    if (State.m_nCurrentSubOperationNumber == 0)
                    {
                        System.Diagnostics.Trace.WriteLine("Wincom2Bll : END Connect");
                        Result = State.m_cll.m_AT2500RemoteEnd.Connection.EndSerialConnect(ar);
                    }
                    else
                    {
                        System.Diagnostics.Trace.WriteLine("Wincom2Bll : END Logon");
                        Result = State.m_cll.m_AT2500RemoteEnd.Connection.EndLogon(ar);
                    }
                    break;


                // Disconnect can begin directly at step 1 when no session is logged on, so a
                // single completion at step 1 ends a BeginDisconnect.
                case AvCLLAsyncState.Operations.Disconnect:
                    if (State.m_nCurrentSubOperationNumber == 0)
                    {
                        System.Diagnostics.Trace.WriteLine("Wincom2Bll : END Logoff");
                        Result = State.m_cll.m_AT2500RemoteEnd.Connection.EndLogoff(ar);
                    }
                    else
                    {
                        System.Diagnostics.Trace.WriteLine("Wincom2Bll : END Disconnect");
                        Result = State.m_cll.m_AT2500RemoteEnd.Connection.EndDisconnect(ar);
                    }
                    break;

                // Ends reboots started by Reboot; the reboot inside ConfigureRemoteIP is ended by
                // its own case above.
                case AvCLLAsyncState.Operations.RebootAT25000:
                    Result = State.m_cll.m_AT2500RemoteEnd.Connection.EndReboot(ar);
                    break;

                case AvCLLAsyncState.Operations.DeleteFiles:
                    Result = State.m_cll.m_AT2500RemoteEnd.FileManagement.EndDelete(ar);
                    break;

                case AvCLLAsyncState.Operations.RenameFile:
                    Result = State.m_cll.m_AT2500RemoteEnd.FileManagement.EndRename(ar);
                    break;

                // RetrieveFile and RetrieveFileToBuffer both end a BeginGet; RetrieveFile's bytes
                // are written to disk later by DispatchEvent, while the buffer variant hands the
                // bytes to OnCompleted.
                case AvCLLAsyncState.Operations.RetrieveFile:
                    Result = State.m_cll.m_AT2500RemoteEnd.FileManagement.EndGet(ar);
                    break;

                case AvCLLAsyncState.Operations.RetrieveFileToBuffer:
                    Result = State.m_cll.m_AT2500RemoteEnd.FileManagement.EndGet(ar);
                    break;
                // Both SendFile overloads share this code, whether the data came from a local file
                // or a byte array.
                case AvCLLAsyncState.Operations.SendFile:
                    Result = State.m_cll.m_AT2500RemoteEnd.FileManagement.EndSend(ar);
                    break;

                case AvCLLAsyncState.Operations.GetFirmwareVersion:
                    Result = State.m_cll.m_AT2500RemoteEnd.Information.EndGetFirmwareVersion(ar);
                    break;

                // Ends the hardware configuration request begun by GetHardwareInfo.
                case AvCLLAsyncState.Operations.GetHardwareConfig:
                    System.Diagnostics.Trace.WriteLine("Wincom2Bll : END GetHardwareInfo");
                    Result = State.m_cll.m_AT2500RemoteEnd.Information.EndGetHardwareConfiguration(ar);
                    break;

                // An unmatched code fails a Trace.Assert and yields a null result; the counter
                // still advances below.
                default:
                    System.Diagnostics.Trace.Assert(false, "End Current operation called on an unhandled operation");
                    break;

            }
            // Advancing after the End call lets StartNextTask see the number of the step to start
            // next; for Connect the counter goes from 0 to 1 after the connect and from 1 to 2
            // after the logon.
            State.m_nCurrentSubOperationNumber++;

            return Result;
        }



        // In the context of operations that are composed of several asynchronous calls, 
        // starts the next operation
        protected virtual void StartNextTask(AvCLLAsyncState state)
        {
            // Each branch stores the new request in state.ar so that CancelCurrentOperation
            // targets the step now running, and passes the same state object so the next
            // completion returns to OnMComEvent with its counter intact. Codes without a branch
            // here start nothing.
            switch (state.CurrentOperation)
            {
                case AvCLLAsyncState.Operations.ConfigureRemoteIP:
                    switch ((AvCLLAsyncState.ConfigureRemoteIPOperations)state.m_nCurrentSubOperationNumber)
                    {
                        case AvCLLAsyncState.ConfigureRemoteIPOperations.RebootAndCommit:
                            // OperationInformation must hold the AT2500RemoteIPConfigXMLParser
                            // with the new network settings; any other object makes the cast
                            // throw, and OnMComEvent then reports OnError.
                            AT2500RemoteIPConfigXMLParser parser = (AT2500RemoteIPConfigXMLParser)state.OperationInformation;

                            // The comparison is exact and case-sensitive, so only the string
                            // "enabled" takes the DHCP branch; any other value, including
                            // "Enabled" or null, takes the static-address branch.
                            if (parser.DHCP == "enabled")
                            {
                                this.OnStatusChanged("About to reboot the unit. You will be disconnected");
                                // With DHCP the reboot is begun with the second argument false,
                                // and the message tells the user the connection will be lost.
                                state.ar = m_AT2500RemoteEnd.Connection.BeginReboot(RebootTypes.NetConfigCommit, false, state);

                            }
                            else
                            {   // Reboot with commit.
                                // Host is switched to the configured static address before the
                                // reboot, which is begun with the argument true to match the
                                // message about reconnecting.
                                m_AT2500RemoteEnd.Connection.Host = parser.IpAddress;
                                this.OnStatusChanged("About to commit the changes and reconnect");
                                state.ar = m_AT2500RemoteEnd.Connection.BeginReboot(RebootTypes.NetConfigCommit, true, state);
                            }
                            break;
                        case AvCLLAsyncState.ConfigureRemoteIPOperations.DropConnection:
                            // The drop step closes the link through BeginDisconnect; its
                            // completion is the DropConnection case in EndCurrentOperation.
                            this.OnStatusChanged("About to disconnect from the unit");
                            state.ar = m_AT2500RemoteEnd.Connection.BeginDisconnect(state);
                            break;
                    }
                    break;

                case AvCLLAsyncState.Operations.Connect:
                case AvCLLAsyncState.Operations.SerialConnect:
                    // Step 1 is the logon after a completed connect. OperationInformation is the
                    // two-element array built by the connect method, holding LocalId then
                    // RemoteId, so {1, 2} becomes BeginLogon(1, 2). Both values came from bytes,
                    // so the casts back lose nothing.
                    if (state.m_nCurrentSubOperationNumber == 1)
                    {
                        int[] Operationparams = (int[])state.OperationInformation;
                        state.ar = state.m_cll.m_AT2500RemoteEnd.Connection.BeginLogon((byte)Operationparams[0], (byte)Operationparams[1], state);
                    }
                    break;

                // Reached after the logoff ends and the counter becomes 1; a disconnect is begun
                // only while the link is still up, and if it is already down no request is started
                // here.
                case AvCLLAsyncState.Operations.Disconnect:

                    // No matter whether the logoff or the disconnect fails, we disconnect.
                    if (state.m_nCurrentSubOperationNumber == 1)
                        if (state.m_cll.m_AT2500RemoteEnd.Connection.Connected)
                            state.ar = state.m_cll.m_AT2500RemoteEnd.Connection.BeginDisconnect(state);
                    break;

                // Ping is a single step, so there is nothing to start.
                case AvCLLAsyncState.Operations.AT2000Ping:
                    // Do nothing
                    break;
            }
        }


        // Deal with the completion of the current operation , depending on the running completer
        // This is a callback set while waiting for the completion of an operation.
        protected virtual void DispatchEvent(AvCLLAsyncState state, object Result)
        {
            // RetrieveFile is the only code with special handling here. OperationInformation holds
            // the local path given to RetrieveFile and Result holds the downloaded bytes. A failed
            // save becomes OnError carrying the exception from SaveFileToDisk, and a successful
            // save sends OnCompleted with a null result instead of the bytes. This runs under the
            // instance lock after the slot has been cleared.
            switch (state.CurrentOperation)
            {
                case AvCLLAsyncState.Operations.RetrieveFile:
                    string filepath = (string)state.OperationInformation;
                    System.Exception e;

                    if (this.SaveFileToDisk((byte[])Result, filepath, out e))
                    {
                        if (m_Event != null)
                            m_Event.OnCompleted(null, state.UserParam);
                    }
                    else
                    {
                        if (m_Event != null)
                            m_Event.OnError(e, state.UserParam);
                    }
                    break;

                default:

                    // All other codes pass the End result straight through, such as the converted
                    // settings for GetAT2000Settings or the byte buffer for RetrieveFileToBuffer.
                    if (m_Event != null)
                        m_Event.OnCompleted(Result, state.UserParam);
                    break;

            }

        }
        #endregion

        #endregion

        #region Utilities
        /// <summary>
        /// Creates or overwrites Destination, using the buffer length as the stream buffer size,
        /// and writes the whole array in one call. Any exception, such as one from a null buffer or
        /// an invalid path, is caught, returned through ex, and turned into a false result.
        /// </summary>
        protected bool SaveFileToDisk(byte[] Buffer, string Destination, out System.Exception ex)
        {
            ex = null;
            try
            {   // Create and open the file
                System.IO.FileStream fd = System.IO.File.Create(Destination, Buffer.GetLength(0), System.IO.FileOptions.None);
                // If the new stream is not writable, the method returns false with ex still null.
                if (fd.CanWrite)
                {   // Write the data to it
                    fd.Write(Buffer, 0, Buffer.GetLength(0));
                    fd.Close();
                    return true;
                }
                return false;
            }
            catch (System.Exception e)
            {
                ex = e;
                return false;
            }
        }

        /// <summary>
        /// Decodes every byte as ASCII, so bytes above 127 become '?' under the encoder's default
        /// replacement; a null buffer throws because GetLength is called on it.
        /// </summary>
        protected string ByteArrayToString(byte[] Buffer)
        {
            System.Text.ASCIIEncoding enc = new System.Text.ASCIIEncoding();
            System.Text.StringBuilder ptext = new System.Text.StringBuilder();
            ptext.Append(enc.GetChars(Buffer, 0, Buffer.GetLength(0)));
            return ptext.ToString();
        }
        #endregion

        #region Async state management

        /// <summary>
        /// Claims the slot for a new operation and records its code, owning instance, caller token
        /// and operation data, starting at step 0. It returns false without changing anything when
        /// the slot is already held, which makes every public command return false while another
        /// one is in flight. Callers that need a different first step, such as Disconnect,
        /// overwrite the step number afterwards.
        /// </summary>
        protected bool CreateAsyncState(AvCLLAsyncState.Operations operation, object Information, object UserParam)
        {
            if (m_AsyncState == null)
            {

                m_AsyncState = new AvCLLAsyncState();
                m_AsyncState.CurrentOperation = operation;
                m_AsyncState.m_cll = this;
                m_AsyncState.UserParam = UserParam;
                m_AsyncState.OperationInformation = Information;
                m_AsyncState.m_nCurrentSubOperationNumber = 0;

                return true;
            }
            return false;
        }


        #endregion

        #region Class User interface

        /// <summary>
        /// Chooses the TCP/IP or the serial path from Device.Channel.IsEthernet and forwards the
        /// shared ids, retry count and retry delay; any exception while reading the channel data
        /// gives false.
        /// </summary>
        public bool ConnectToAT2500(AvDevice Device, object UserParam)
        {
            try
            {
                if (Device.Channel.IsEthernet)
                    return ConnectToAT2500(Device.Channel.TCPIP.Address, Device.Channel.TCPIP.Port, Device.Channel.LocalID, Device.Channel.RemoteID, Device.Channel.RetryCount, Device.Channel.RetryDelay, UserParam);
                else
                    return SerialConnectToAT2500(Device.Channel.Serial.ComPort, (int)Device.Channel.Serial.BaudRate,
                        Device.Channel.LocalID, Device.Channel.RemoteID, Device.Channel.RetryCount, Device.Channel.RetryDelay, UserParam);

            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine("Exception in CLL : " + e.Message, "exception");
                return false;
            }

        }

        /// <summary>
        /// Unpacks the settings object into the address-based overload, so both share the same
        /// claim of the slot and the same logon step.
        /// </summary>
        public bool ConnectToAT2500(AT2000ConnectionSettings settings, object UserParam)
        {
            return ConnectToAT2500(settings.IPAddress, settings.Port, settings.LocalId, settings.RemoteId, settings.RetryCount, settings.RetryDelay, UserParam);
        }
        /// <summary>
        /// Builds the {LocalId, RemoteId} array that StartNextTask later uses for the logon, claims
        /// the slot as a Connect operation and begins the TCP connect; the logon happens only after
        /// the connect completes.
        /// </summary>
        public bool ConnectToAT2500(String IpAddress, ushort Port, byte LocalId, byte RemoteId, byte RetryCount, byte RetryDelay, object UserParam)
        {
            try
            {
                int[] addresslist = new int[2];
                addresslist[0] = LocalId;
                addresslist[1] = RemoteId;

                if (CreateAsyncState(AvCLLAsyncState.Operations.Connect, addresslist, UserParam))
                {
                    m_AT2500RemoteEnd.Connection.RetryCount = RetryCount;
                    // RetryDelay is in seconds and is stored as milliseconds, so 5 becomes 5000;
                    // the product is cast to ushort, which holds delays of up to 65 seconds.
                    m_AT2500RemoteEnd.Connection.TimeOutDelay = (ushort)(RetryDelay * 1000);

                    // m_AsyncState is passed as the request state so OnMComEvent can find this
                    // instance and the Connect code when the request completes.
                    IAvAsyncRequest ar = m_AT2500RemoteEnd.Connection.BeginConnect(IpAddress, Port, m_AsyncState);

                    // The completion callback clears m_AsyncState under this same lock, so the
                    // null check keeps a request that has already finished from being written
                    // back. A null request means nothing was started, so the slot is released for
                    // the next command.
                    lock (this)
                    {
                        // Save the incoming request object 
                        if (m_AsyncState != null)
                            m_AsyncState.ar = ar;
                        if (ar == null)
                            m_AsyncState = null;
                    }

                    // True means only that the request was issued; the outcome arrives later
                    // through OnCompleted or OnError on EventHandler.
                    return (ar != null);
                }
                return false;
            }
            catch (Exception e)
            {
                // An exception from the remote end frees the slot so the instance does not stay
                // Busy; the exception is only traced, and the caller just sees false.
                lock (this)
                {
                    m_AsyncState = null;
                }
                System.Diagnostics.Trace.WriteLine("Exception in CLL : " + e.Message, "exception");
                return false;
            }
        }

        /// <summary>
        /// Serial counterpart of the TCP/IP connect: same id array, retry settings and logon step,
        /// with BeginSerialConnect taking the port name and baud rate.
        /// </summary>
        public bool SerialConnectToAT2500(String ComPort, int BaudRate, byte LocalId, byte RemoteId, byte RetryCount, byte RetryDelay, object UserParam)
        {
            try
            {
                int[] addresslist = new int[2];
                addresslist[0] = LocalId;
                addresslist[1] = RemoteId;

                if (CreateAsyncState(AvCLLAsyncState.Operations.SerialConnect, addresslist, UserParam))
                {
                    m_AT2500RemoteEnd.Connection.RetryCount = RetryCount;
                    // Same seconds-to-milliseconds conversion and ushort limit as the TCP/IP
                    // connect.
                    m_AT2500RemoteEnd.Connection.TimeOutDelay = (ushort)(RetryDelay * 1000);

                    IAvAsyncRequest ar = m_AT2500RemoteEnd.Connection.BeginSerialConnect(ComPort, BaudRate, m_AsyncState);

                    lock (this)
                    {
                        // Save the incoming request object 
                        if (m_AsyncState != null)
                            m_AsyncState.ar = ar;
                        if (ar == null)
                            m_AsyncState = null;
                    }

                    return (ar != null);
                }
                return false;
            }
            catch (Exception e)
            {
                lock (this)
                {
                    m_AsyncState = null;
                }
                System.Diagnostics.Trace.WriteLine("Exception in CLL : " + e.Message, "exception");
                return false;
            }
        }

        /// <summary>
        /// Starts with a logoff when a session is logged on; otherwise it jumps straight to step 1,
        /// so the single completion is read as the disconnect.
        /// </summary>
        public bool Disconnect(object UserParam)
        {
            bool retval = false;
            try
            {
                if (CreateAsyncState(AvCLLAsyncState.Operations.Disconnect, null, UserParam))
                {
                    IAvAsyncRequest ar = null;

                    if (m_AT2500RemoteEnd.Connection.LoggedOn)
                    {
                        // Step 0 makes EndCurrentOperation end a logoff, after which StartNextTask
                        // begins the disconnect.
                        m_AsyncState.m_nCurrentSubOperationNumber = 0;
                        ar = m_AT2500RemoteEnd.Connection.BeginLogoff(m_AsyncState);
                    }
                    else
                    {
                        m_AsyncState.m_nCurrentSubOperationNumber = 1;
                        ar = m_AT2500RemoteEnd.Connection.BeginDisconnect(m_AsyncState);
                    }

                    lock (this)
                    {
                        // Save the incoming request object 
                        if (m_AsyncState != null)
                            m_AsyncState.ar = ar;
                        // Here a null request releases the slot and returns false from inside the
                        // lock.
                        if (ar == null)
                        {
                            m_AsyncState = null;
                            return false;
                        }
                    }

                    // The slot may already be empty here if the operation ended during the Begin
                    // call; that case counts as started and returns true, otherwise the answer is
                    // whether the saved request exists.
                    if (m_AsyncState != null)         // Cll might abort the call (within the synchronous or asynchrnous calls to the comm dll) 
                        retval = (m_AsyncState.ar != null);
                    else
                        retval = true;

                }

            }
            catch (Exception e)
            {
                // Unlike the other commands, this one reports failure through retval, which stays
                // false after an exception.
                lock (this)
                {
                    m_AsyncState = null;
                }
                System.Diagnostics.Trace.WriteLine("Exception in CLL : " + e.Message, "exception");
            }
            return retval;

        }

        #region Startup Sections

        /// <summary>
        /// Issues one ping over the current connection; StartNextTask has no follow-up step for it,
        /// and OnCompleted receives the result of EndPing.
        /// </summary>
        public bool CheckCommunication(object UserParam)
        {

            try
            {
                if (CreateAsyncState(AvCLLAsyncState.Operations.AT2000Ping, null, UserParam))
                {
                    IAvAsyncRequest ar = m_AT2500RemoteEnd.Connection.BeginPing(m_AsyncState);

                    lock (this)
                    {
                        // Save the incoming request object 
                        if (m_AsyncState != null)
                            m_AsyncState.ar = ar;
                        if (ar == null)
                            m_AsyncState = null;
                    }

                    return (ar != null);
                }
                return false;
            }
            catch (Exception e)
            {
                lock (this)
                {
                    m_AsyncState = null;
                }
                System.Diagnostics.Trace.WriteLine("Exception in CLL : " + e.Message, "exception");
                return false;
            }
        }

        /// <summary>
        /// Reads the unit's clock; OnCompleted receives whatever EndGetDateTime returns.
        /// </summary>
        public bool SendGetAT2000Time(object UserParam)
        {

            try
            {
                if (CreateAsyncState(AvCLLAsyncState.Operations.GetAT2000Time, null, UserParam))
                {
                    IAvAsyncRequest ar = m_AT2500RemoteEnd.Information.BeginGetDateTime(m_AsyncState);

                    lock (this)
                    {
                        // Save the incoming request object 
                        if (m_AsyncState != null)
                            m_AsyncState.ar = ar;
                        if (ar == null)
                            m_AsyncState = null;
                    }

                    return (ar != null);
                }
                return false;
            }
            catch (Exception e)
            {
                lock (this)
                {
                    m_AsyncState = null;
                }
                System.Diagnostics.Trace.WriteLine("Exception in CLL : " + e.Message, "exception");
                return false;
            }
        }
        /// <summary>
        /// Sets the time in the chossen defice.
        /// </summary>
        /// <param name="time">time to be changed to unit</param>
        /// <param name="UserParam"></param>
        /// <returns>a <c>bool</c> if we managed to set the date and time on the unit.</returns>
        public bool SetAT2000Time(DateTime time, object UserParam)
        {
            try
            {
                // The time is given only to BeginSetDateTime, and OperationInformation stays null;
                // OnCompleted receives the result of EndSetDateTime.
                if (CreateAsyncState(AvCLLAsyncState.Operations.SetAT2000Time, null, UserParam))
                {
                    IAvAsyncRequest ar = m_AT2500RemoteEnd.Information.BeginSetDateTime(time, m_AsyncState);
                    lock (this)
                    {
                        // Save the incoming request object 
                        if (m_AsyncState != null)
                            m_AsyncState.ar = ar;
                        if (ar == null)
                            m_AsyncState = null;
                    }

                    return (ar != null);
                }
                return false;
            }
            catch (Exception e)
            {
                lock (this)
                {
                    m_AsyncState = null;
                }
                System.Diagnostics.Trace.WriteLine("Exception in CLL : " + e.Message, "exception");
                return false;
            }
        }

        /// <summary>
        /// Ended by RemoteAnalyser.EndGetMode; this is a separate request from SendGetAT2000Mode,
        /// which takes the mode from a full settings retrieval.
        /// </summary>
        public bool GetMode(object UserParam)
        {
            try
            {
                if (CreateAsyncState(AvCLLAsyncState.Operations.GetMode, null, UserParam))
                {
                    IAvAsyncRequest ar = m_AT2500RemoteEnd.RemoteAnalyser.BeginGetMode(m_AsyncState);
                    lock (this)
                    {
                        // Save the incoming request object 
                        if (m_AsyncState != null)
                            m_AsyncState.ar = ar;
                        if (ar == null)
                            m_AsyncState = null;
                    }

                    return (ar != null);
                }
                return false;
            }
            catch (Exception e)
            {
                lock (this)
                {
                    m_AsyncState = null;
                }
                System.Diagnostics.Trace.WriteLine("Exception in CLL : " + e.Message, "exception");
                return false;
            }
        }

        public bool ChangeMode(uint NewMode, object UserParam)
        {
            try
            {
                if (CreateAsyncState(AvCLLAsyncState.Operations.ChangeMode, null, UserParam))
                {
                    // The mode number is narrowed to a byte before converting to eAT2000Modes, so
                    // only values that fit in 8 bits name distinct modes.
                    IAvAsyncRequest ar = m_AT2500RemoteEnd.RemoteAnalyser.BeginChangeMode((eAT2000Modes)(byte)NewMode, m_AsyncState);
                    lock (this)
                    {
                        // Save the incoming request object 
                        if (m_AsyncState != null)
                            m_AsyncState.ar = ar;
                        if (ar == null)
                            m_AsyncState = null;
                    }

                    return (ar != null);
                }
                return false;
            }
            catch (Exception e)
            {
                lock (this)
                {
                    m_AsyncState = null;
                }
                System.Diagnostics.Trace.WriteLine("Exception in CLL : " + e.Message, "exception");
                return false;
            }
        }
        public bool ChangeMode(eAT2000Modes NewMode, object UserParam)
        {
            // Widens the enum to uint so both overloads share the byte conversion of the numeric
            // version.
            return ChangeMode((uint)NewMode, UserParam);
        }
        public bool SendTrigger(byte TriggerType, object UserParam)
        {
            try
            {
                if (CreateAsyncState(AvCLLAsyncState.Operations.SendTrigger, null, UserParam))
                {
                    // The trigger type goes to BeginSetTriggerMode as a raw byte; the SendTrigger
                    // code ends it with EndSetTriggerMode.
                    IAvAsyncRequest ar = m_AT2500RemoteEnd.RemoteAnalyser.BeginSetTriggerMode(TriggerType, m_AsyncState);
                    lock (this)
                    {
                        // Save the incoming request object 
                        if (m_AsyncState != null)
                            m_AsyncState.ar = ar;
                        if (ar == null)
                            m_AsyncState = null;
                    }

                    return (ar != null);
                }
                return false;
            }
            catch (Exception e)
            {
                lock (this)
                {
                    m_AsyncState = null;
                }
                System.Diagnostics.Trace.WriteLine("Exception in CLL : " + e.Message, "exception");
                return false;
            }
        }
        public bool SendGetAT2000Mode(object UserParam)
        {

            try
            {
                if (CreateAsyncState(AvCLLAsyncState.Operations.GetAT2000Mode, null, UserParam))
                {
                    // Retrieves the full settings, but because the slot is tagged GetAT2000Mode,
                    // EndCurrentOperation hands back only the AT2000Mode field.
                    IAvAsyncRequest ar = m_AT2500RemoteEnd.RemoteAnalyser.BeginRetreiveSettings(m_AsyncState);
                    lock (this)
                    {
                        // Save the incoming request object 
                        if (m_AsyncState != null)
                            m_AsyncState.ar = ar;
                        if (ar == null)
                            m_AsyncState = null;
                    }

                    return (ar != null);
                }
                return false;
            }
            catch (Exception e)
            {
                lock (this)
                {
                    m_AsyncState = null;
                }
                System.Diagnostics.Trace.WriteLine("Exception in CLL : " + e.Message, "exception");
                return false;
            }
        }
        public bool SendGetAT2000Settings(object UserParam)
        {

            try
            {
                if (CreateAsyncState(AvCLLAsyncState.Operations.GetAT2000Settings, null, UserParam))
                {
                    // Same request as SendGetAT2000Mode; the GetAT2000Settings tag makes the
                    // completion convert the parser through BaseSettingsConverter instead.
                    IAvAsyncRequest ar = m_AT2500RemoteEnd.RemoteAnalyser.BeginRetreiveSettings(m_AsyncState);
                    lock (this)
                    {
                        // Save the incoming request object 
                        if (m_AsyncState != null)
                            m_AsyncState.ar = ar;
                        if (ar == null)
                            m_AsyncState = null;
                    }

                    return (ar != null);
                }
                return false;
            }
            catch (Exception e)
            {
                lock (this)
                {
                    m_AsyncState = null;
                }
                System.Diagnostics.Trace.WriteLine("Exception in CLL : " + e.Message, "exception");
                return false;
            }
        }

        public bool SetAT2000Settings(IBaseSettings settings, object UserParam)
        {
            // Converts the settings into a SetSettingsCommandParser built on a new DrarorenPacket
            // and then takes the parser overload, so both overloads go through one claim of the
            // slot.
            return SetAT2000Settings(BaseSettingsConverter.CreateParserFromSettings(settings, new DrarorenPacket()), UserParam);
        }

        public bool SetAT2000Settings(SetSettingsCommandParser Settings, object UserParam)
        {

            try
            {
                if (CreateAsyncState(AvCLLAsyncState.Operations.SetAT2000Settings, null, UserParam))
                {
                    // The parser is sent as it stands; completion returns the result of
                    // EndSendSettings.
                    IAvAsyncRequest ar = m_AT2500RemoteEnd.RemoteAnalyser.BeginSendSettings(Settings, m_AsyncState);
                    lock (this)
                    {
                        // Save the incoming request object 
                        if (m_AsyncState != null)
                            m_AsyncState.ar = ar;
                        if (ar == null)
                            m_AsyncState = null;
                    }

                    return (ar != null);
                }
                return false;
            }
            catch (Exception e)
            {
                lock (this)
                {
                    m_AsyncState = null;
                }
                System.Diagnostics.Trace.WriteLine("Exception in CLL : " + e.Message, "exception");
                return false;
            }
        }
        public bool GetNumberOfSwitchPorts(object UserParam)
        {

            try
            {
                System.Diagnostics.Trace.WriteLine("-----------------------------------\nWincom2Bll : GetHardwareInfo");
                if (CreateAsyncState(AvCLLAsyncState.Operations.GetNumberOfSwitchPorts, null, UserParam))
                {
                    // Asks the MultiplexerController for its node count, which OnCompleted
                    // receives as the result of this command.
                    IAvAsyncRequest ar = m_AT2500RemoteEnd.MultiplexerController.BeginGetNodeCount(m_AsyncState);
                    lock (this)
                    {
                        // Save the incoming request object 
                        if (m_AsyncState != null)
                            m_AsyncState.ar = ar;
                        if (ar == null)
                            m_AsyncState = null;
                    }

                    return (ar != null);
                }
                return false;
            }
            catch (Exception e)
            {
                lock (this)
                {
                    m_AsyncState = null;
                }
                System.Diagnostics.Trace.WriteLine("Exception in CLL : " + e.Message, "exception");
                return false;
            }
        }

        public bool SendPacket(DrarorenMessageParser PacketParser, bool ExpectResponse,
                        object UserParam)
        {

            try
            {
                if (CreateAsyncState(AvCLLAsyncState.Operations.SendPacket, null, UserParam))
                {
                    // Sends an arbitrary parsed packet, taking the source and destination ids from
                    // the packet's own header and narrowing them to bytes; ExpectResponse is
                    // passed through unchanged.
                    IAvAsyncRequest ar = m_AT2500RemoteEnd.BeginSendCommand(m_AsyncState, PacketParser,
                                                            (byte)PacketParser.GetPacket().SourceId,
                                                            (byte)PacketParser.GetPacket().DestinationId, ExpectResponse);
                    lock (this)
                    {
                        // Save the incoming request object 
                        if (m_AsyncState != null)
                            m_AsyncState.ar = ar;
                        if (ar == null)
                            m_AsyncState = null;
                    }

                    return (ar != null);
                }
                return false;
            }
            catch (Exception e)
            {
                lock (this)
                {
                    m_AsyncState = null;
                }
                System.Diagnostics.Trace.WriteLine("Exception in CLL : " + e.Message, "exception");
                return false;
            }
        }

        #endregion

        // This is a functional clone of the above ping function. It exists only for creating unique metod names for scripting of AT2000 commands.
        public bool SendAT2000Ping(object UserParam)
        {
            // Because it goes through CheckCommunication, it claims the same slot and is refused
            // in the same way while another command is running.
            return CheckCommunication(UserParam);
        }

        #region Monitoring

        public bool GetMonitoringSerials(object UserParam)
        {

            try
            {
                if (CreateAsyncState(AvCLLAsyncState.Operations.MonitoringGetSerials, null, UserParam))
                {
                    // Ended by Monitoring.EndGetSerials, whose result goes to OnCompleted
                    // unchanged.
                    IAvAsyncRequest ar = m_AT2500RemoteEnd.Monitoring.BeginGetSerials(m_AsyncState);
                    lock (this)
                    {
                        // Save the incoming request object 
                        if (m_AsyncState != null)
                            m_AsyncState.ar = ar;
                        if (ar == null)
                            m_AsyncState = null;
                    }

                    return (ar != null);
                }
                return false;
            }
            catch (Exception e)
            {
                lock (this)
                {
                    m_AsyncState = null;
                }
                System.Diagnostics.Trace.WriteLine("Exception in CLL : " + e.Message, "exception");
                return false;
            }
        }

        public bool SendMonitoringPoll(object UserParam)
        {

            try
            {
                if (CreateAsyncState(AvCLLAsyncState.Operations.MonitoringPoll, null, UserParam))
                {
                    // A poll is a single request; nothing about it is kept in
                    // OperationInformation.
                    IAvAsyncRequest ar = m_AT2500RemoteEnd.Monitoring.BeginPoll(m_AsyncState);
                    lock (this)
                    {
                        // Save the incoming request object 
                        if (m_AsyncState != null)
                            m_AsyncState.ar = ar;
                        if (ar == null)
                            m_AsyncState = null;
                    }

                    return (ar != null);
                }
                return false;
            }
            catch (Exception e)
            {
                lock (this)
                {
                    m_AsyncState = null;
                }
                System.Diagnostics.Trace.WriteLine("Exception in CLL : " + e.Message, "exception");
                return false;
            }

        }

        public bool ClearAlarms(object UserParam)
        {

            try
            {
                if (CreateAsyncState(AvCLLAsyncState.Operations.MonitoringClearAlarms, null, UserParam))
                {
                    // Ends through the MonitoringClearAlarms case with EndClearAlarms.
                    IAvAsyncRequest ar = m_AT2500RemoteEnd.Monitoring.BeginClearAlarms(m_AsyncState);
                    lock (this)
                    {
                        // Save the incoming request object 
                        if (m_AsyncState != null)
                            m_AsyncState.ar = ar;
                        if (ar == null)
                            m_AsyncState = null;
                    }

                    return (ar != null);
                }
                return false;
            }
            catch (Exception e)
            {
                lock (this)
                {
                    m_AsyncState = null;
                }
                System.Diagnostics.Trace.WriteLine("Exception in CLL : " + e.Message, "exception");
                return false;
            }

        }

        public bool SendMonitoringStart(object UserParam)
        {

            try
            {
                if (CreateAsyncState(AvCLLAsyncState.Operations.MonitoringStart, null, UserParam))
                {
                    // Starts monitoring on the unit; the matching stop is a separate command with
                    // its own code.
                    IAvAsyncRequest ar = m_AT2500RemoteEnd.Monitoring.BeginStart(m_AsyncState);
                    lock (this)
                    {
                        // Save the incoming request object 
                        if (m_AsyncState != null)
                            m_AsyncState.ar = ar;
                        if (ar == null)
                            m_AsyncState = null;
                    }

                    return (ar != null);
                }
                return false;
            }
            catch (Exception e)
            {
                lock (this)
                {
                    m_AsyncState = null;
                }
                System.Diagnostics.Trace.WriteLine("Exception in CLL : " + e.Message, "exception");
                return false;
            }
        }





        public bool SendMonitoringGetNextAlarm(bool bNextAlarm, bool b32BitAlarms, object UserParam)
        {

            try
            {
                if (CreateAsyncState(AvCLLAsyncState.Operations.MonitoringGetNextAlarm, null, UserParam))
                {
                    // Both flags go unchanged to BeginRetreiveAlarm, and OperationInformation
                    // stays null; the completion returns EndRetreiveAlarm's result.
                    IAvAsyncRequest ar = m_AT2500RemoteEnd.Monitoring.BeginRetreiveAlarm(bNextAlarm, b32BitAlarms, m_AsyncState);
                    lock (this)
                    {
                        // Save the incoming request object 
                        if (m_AsyncState != null)
                            m_AsyncState.ar = ar;
                        if (ar == null)
                            m_AsyncState = null;
                    }

                    return (ar != null);
                }
                return false;
            }
            catch (Exception e)
            {
                lock (this)
                {
                    m_AsyncState = null;
                }
                System.Diagnostics.Trace.WriteLine("Exception in CLL : " + e.Message, "exception");
                return false;
            }
        }

        public bool SendMonitoringStop(object UserParam)
        {

            try
            {
                if (CreateAsyncState(AvCLLAsyncState.Operations.MonitoringStop, null, UserParam))
                {
                    // Stops monitoring; completion returns the result of EndStop.
                    IAvAsyncRequest ar = m_AT2500RemoteEnd.Monitoring.BeginStop(m_AsyncState);
                    lock (this)
                    {
                        // Save the incoming request object 
                        if (m_AsyncState != null)
                            m_AsyncState.ar = ar;
                        if (ar == null)
                            m_AsyncState = null;
                    }

                    return (ar != null);
                }
                return false;
            }
            catch (Exception e)
            {
                lock (this)
                {
                    m_AsyncState = null;
                }
                System.Diagnostics.Trace.WriteLine("Exception in CLL : " + e.Message, "exception");
                return false;
            }
        }
        #endregion

        #region File Management
        public bool GetFileCRC32(string FileName, object UserParam)
        {

            try
            {
                if (CreateAsyncState(AvCLLAsyncState.Operations.GetCRC32, null, UserParam))
                {
                    // The remote file name goes only to BeginGetCRC32; the checksum comes back
                    // through OnCompleted as the result of EndGetCRC32.
                    IAvAsyncRequest ar = m_AT2500RemoteEnd.FileManagement.BeginGetCRC32(FileName, m_AsyncState);
                    lock (this)
                    {
                        // Save the incoming request object 
                        if (m_AsyncState != null)
                            m_AsyncState.ar = ar;
                        if (ar == null)
                            m_AsyncState = null;
                    }

                    return (ar != null);
                }
                return false;
            }
            catch (Exception e)
            {
                lock (this)
                {
                    m_AsyncState = null;
                }
                System.Diagnostics.Trace.WriteLine("Exception in CLL : " + e.Message, "exception");
                return false;
            }
        }
        public bool GetFirmwareVersion(object UserParam)
        {

            try
            {
                if (CreateAsyncState(AvCLLAsyncState.Operations.GetFirmwareVersion, null, UserParam))
                {
                    // Ends through the GetFirmwareVersion case with EndGetFirmwareVersion.
                    IAvAsyncRequest ar = m_AT2500RemoteEnd.Information.BeginGetFirmwareVersion(m_AsyncState);
                    lock (this)
                    {
                        // Save the incoming request object 
                        if (m_AsyncState != null)
                            m_AsyncState.ar = ar;
                        if (ar == null)
                            m_AsyncState = null;
                    }

                    return (ar != null);
                }
                return false;
            }
            catch (Exception e)
            {
                lock (this)
                {
                    m_AsyncState = null;
                }
                System.Diagnostics.Trace.WriteLine("Exception in CLL : " + e.Message, "exception");
                return false;
            }
        }

        public bool GetHardwareInfo(object UserParam)
        {
            try
            {
                System.Diagnostics.Trace.WriteLine("-----------------------------------\nWincom2Bll : GetHardwareInfo");
                if (CreateAsyncState(AvCLLAsyncState.Operations.GetHardwareConfig, null, UserParam))
                {
                    // Completion is traced as the end of GetHardwareInfo and returns the result of
                    // EndGetHardwareConfiguration.
                    IAvAsyncRequest ar = m_AT2500RemoteEnd.Information.BeginGetHardwareConfiguration(m_AsyncState);
                    lock (this)
                    {
                        // Save the incoming request object 
                        if (m_AsyncState != null)
                            m_AsyncState.ar = ar;
                        if (ar == null)
                            m_AsyncState = null;
                    }

                    return (ar != null);
                }
                return false;
            }
            catch (Exception e)
            {
                lock (this)
                {
                    m_AsyncState = null;
                }
                System.Diagnostics.Trace.WriteLine("Exception in CLL : " + e.Message, "exception");
                return false;
            }
        }


        public bool Reboot(RebootType eType, object UserParam)
        {
            try
            {
                bool rebootStarted = true;
                // rebootStarted records whether the slot was claimed, and it is cleared again when the reboot
                // type cannot be mapped.
                if (rebootStarted = CreateAsyncState(AvCLLAsyncState.Operations.RebootAT25000, null, UserParam))
                {
                    bool mappingSucceeded = true;
                    RebootTypes rebootType = RebootTypes.Application;

                    // Firmware maps to RebootTypes.Application and System to RebootTypes.System.
                    // Any other value starts no reboot and returns false.
                    switch (eType)
                    {
                        case RebootType.Firmware:
                            rebootType = RebootTypes.Application;
                            break;
                        case RebootType.System:
                            rebootType = RebootTypes.System;
                            break;
                        default:
                            // The slot claimed above is released here, so an unmapped type leaves
                            // the instance idle.
                            rebootStarted = mappingSucceeded = false;
                            m_AsyncState = null;
                            break;
                    }

                    if (mappingSucceeded)
                    {
                        // Both mapped types begin with the second argument true; completion is the
                        // RebootAT25000 case using EndReboot.
                        IAvAsyncRequest ar = m_AT2500RemoteEnd.Connection.BeginReboot(rebootType, true, m_AsyncState);
                        lock (this)
                        {
                            // Save the incoming request object 
                            if (m_AsyncState != null)
                                m_AsyncState.ar = ar;
                            if (ar == null)
                            {
                                m_AsyncState = null;
                                rebootStarted = false;
                            }
                        }
                    }
                }
                // True only when the slot was claimed, the type was mapped and a request object
                // came back.
                return rebootStarted;

            }
            catch (Exception e)
            {
                lock (this)
                {
                    m_AsyncState = null;
                }
                System.Diagnostics.Trace.WriteLine("Exception in CLL : " + e.Message, "exception");
                return false;
            }
        }



        public bool DeleteFile(string FileName, object UserParam)
        {
            try
            {
                // Wraps the single name in a one-element array, so single and batch deletes share
                // one request type and one completion case.
                string[] names = new string[1];
                names[0] = FileName;
                return DeleteFiles(names, UserParam);
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine("Exception in CLL : " + e.Message, "exception");
                return false;
            }
        }

        public bool DeleteFiles(string[] FileNames, object UserParam)
        {

            try
            {
                if (CreateAsyncState(AvCLLAsyncState.Operations.DeleteFiles, null, UserParam))
                {
                    // The whole array goes out as one BeginDelete request, and completion returns
                    // EndDelete's result for the batch.
                    IAvAsyncRequest ar = m_AT2500RemoteEnd.FileManagement.BeginDelete(FileNames, m_AsyncState);
                    lock (this)
                    {
                        // Save the incoming request object 
                        if (m_AsyncState != null)
                            m_AsyncState.ar = ar;
                        if (ar == null)
                            m_AsyncState = null;
                    }

                    return (ar != null);
                }
                return false;
            }
            catch (Exception e)
            {
                lock (this)
                {
                    m_AsyncState = null;
                }
                System.Diagnostics.Trace.WriteLine("Exception in CLL : " + e.Message, "exception");
                return false;
            }
        }

        public bool RenameFile(string FileName, string NewFileName, object UserParam)
        {

            try
            {
                if (CreateAsyncState(AvCLLAsyncState.Operations.RenameFile, null, UserParam))
                {
                    // Both names go to one BeginRename request; completion returns the result of
                    // EndRename.
                    IAvAsyncRequest ar = m_AT2500RemoteEnd.FileManagement.BeginRename(FileName, NewFileName, m_AsyncState);
                    lock (this)
                    {
                        // Save the incoming request object 
                        if (m_AsyncState != null)
                            m_AsyncState.ar = ar;
                        if (ar == null)
                            m_AsyncState = null;
                    }

                    return (ar != null);
                }
                return false;
            }
            catch (Exception e)
            {
                lock (this)
                {
                    m_AsyncState = null;
                }
                System.Diagnostics.Trace.WriteLine("Exception in CLL : " + e.Message, "exception");
                return false;
            }
        }

        public bool RetrieveFile(string AT2500filename, string Localfilename, object UserParam)
        {

            try
            {
                // The local path is stored as OperationInformation so DispatchEvent can write the
                // downloaded bytes there; the GUI receives OnCompleted only after the file is
                // saved, and an existing file at that path is overwritten.
                if (CreateAsyncState(AvCLLAsyncState.Operations.RetrieveFile, Localfilename, UserParam))
                {
                    IAvAsyncRequest ar = m_AT2500RemoteEnd.FileManagement.BeginGet(AT2500filename, m_AsyncState);
                    lock (this)
                    {
                        // Save the incoming request object 
                        if (m_AsyncState != null)
                            m_AsyncState.ar = ar;
                        if (ar == null)
                            m_AsyncState = null;
                    }

                    return (ar != null);
                }
                return false;
            }
            catch (Exception e)
            {
                lock (this)
                {
                    m_AsyncState = null;
                }
                System.Diagnostics.Trace.WriteLine("Exception in CLL : " + e.Message, "exception");
                return false;
            }
        }
        public bool RetrieveFileToBuffer(string AT2500filename, object UserParam)
        {

            try
            {
                // No local path is recorded, so DispatchEvent takes its default path and
                // OnCompleted receives the downloaded bytes.
                if (CreateAsyncState(AvCLLAsyncState.Operations.RetrieveFileToBuffer, null, UserParam))
                {
                    IAvAsyncRequest ar = m_AT2500RemoteEnd.FileManagement.BeginGet(AT2500filename, m_AsyncState);
                    lock (this)
                    {
                        // Save the incoming request object 
                        if (m_AsyncState != null)
                            m_AsyncState.ar = ar;
                        if (ar == null)
                            m_AsyncState = null;
                    }

                    return (ar != null);
                }
                return false;
            }
            catch (Exception e)
            {
                lock (this)
                {
                    m_AsyncState = null;
                }
                System.Diagnostics.Trace.WriteLine("Exception in CLL : " + e.Message, "exception");
                return false;
            }
        }
        public bool SendFile(string AT2500filename, string Localfilename, object UserParam)
        {

            try
            {
                if (CreateAsyncState(AvCLLAsyncState.Operations.SendFile, null, UserParam))
                {
                    // Both names go to BeginSend, which is given the local file name rather than
                    // its contents; completion is the shared SendFile case.
                    IAvAsyncRequest ar = m_AT2500RemoteEnd.FileManagement.BeginSend(AT2500filename, Localfilename, m_AsyncState);
                    lock (this)
                    {
                        // Save the incoming request object 
                        if (m_AsyncState != null)
                            m_AsyncState.ar = ar;
                        if (ar == null)
                            m_AsyncState = null;
                    }

                    return (ar != null);
                }
                return false;
            }
            catch (Exception e)
            {
                lock (this)
                {
                    m_AsyncState = null;
                }
                System.Diagnostics.Trace.WriteLine("Exception in CLL : " + e.Message, "exception");
                return false;
            }
        }

        public bool SendFile(string AT2500filename, byte[] buffer, object UserParam)
        {

            try
            {
                if (CreateAsyncState(AvCLLAsyncState.Operations.SendFile, null, UserParam))
                {
                    // Sends bytes already in memory under the remote name; it uses the same
                    // SendFile code and completion as the file-path overload.
                    IAvAsyncRequest ar = m_AT2500RemoteEnd.FileManagement.BeginSend(AT2500filename, buffer, m_AsyncState);
                    lock (this)
                    {
                        // Save the incoming request object 
                        if (m_AsyncState != null)
                            m_AsyncState.ar = ar;
                        if (ar == null)
                            m_AsyncState = null;
                    }

                    return (ar != null);
                }
                return false;
            }
            catch (Exception e)
            {
                lock (this)
                {
                    m_AsyncState = null;
                }
                System.Diagnostics.Trace.WriteLine("Exception in CLL : " + e.Message, "exception");
                return false;
            }
        }

        public bool SendTransactionCommand(TransactionCommands TransactionCommand, ushort TransactionNumber, object UserParam)
        {

            try
            {
                if (CreateAsyncState(AvCLLAsyncState.Operations.TransactionCommand, null, UserParam))
                {
                    // The command and transaction number go unchanged to BeginTransaction;
                    // completion returns the result of EndTransactionCommand.
                    IAvAsyncRequest ar = m_AT2500RemoteEnd.FileManagement.BeginTransaction(TransactionCommand, TransactionNumber, m_AsyncState);
                    lock (this)
                    {
                        // Save the incoming request object 
                        if (m_AsyncState != null)
                            m_AsyncState.ar = ar;
                        if (ar == null)
                            m_AsyncState = null;
                    }

                    return (ar != null);
                }
                return false;
            }
            catch (Exception e)
            {
                lock (this)
                {
                    m_AsyncState = null;
                }
                System.Diagnostics.Trace.WriteLine("Exception in CLL : " + e.Message, "exception");
                return false;
            }
        }

        #endregion

        /// <summary>
        /// Cancel the current operation initiated in another thread.
        /// </summary>
        /// <returns>Returns true if we managed to perform the cancelling succesfully, eles returns false</returns>
        public bool CancelCurrentOperation()
        {
            // Asks the request recorded in the slot to cancel and returns its answer; with no
            // operation in flight it returns false, and any exception, including one when no
            // request has been stored yet, is traced and gives false. For multi-step operations
            // the target is the step StartNextTask began last.
            try
            {
                if (m_AsyncState != null)
                    return m_AsyncState.ar.Cancel();

                return false;
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine("Exception in CLL : " + e.Message, "exception");
                return false;
            }
        }


        #endregion

        #region Class Properties
        public bool Connected
        {
            get
            {
                // Read directly from the connection, independent of whether a command is running.
                return m_AT2500RemoteEnd.Connection.Connected;
            }
        }
        public bool Busy
        {
            get
            {
                // True from the moment a command claims the slot until its final completion or
                // failure, including the gaps between the steps of Connect or Disconnect.
                return (m_AsyncState != null);
            }
        }

        public String HostName
        {
            get
            {
                // Reports the connection's current Host, which the static-address branch of
                // ConfigureRemoteIP replaces with the new address before rebooting.
                return m_AT2500RemoteEnd.Connection.Host;
            }
        }
        public ushort HostPortNumber
        {
            get
            {
                return m_AT2500RemoteEnd.Connection.Port;
            }
        }
        public String HostIpAddress
        {
            get
            {
                // Read straight from the connection's RealIpAddress.
                return m_AT2500RemoteEnd.Connection.RealIpAddress;
            }
        }
        public byte TimeOutDelay
        {
            get
            {
                // Seconds view of the connection's millisecond timeout: integer division makes
                // 5500 read as 5, and the setter multiplies by 1000 with the same ushort limit as
                // the connect methods.
                return (byte)(m_AT2500RemoteEnd.Connection.TimeOutDelay / 1000);
            }
            set
            {
                m_AT2500RemoteEnd.Connection.TimeOutDelay = (ushort)(value * 1000);
            }
        }
        public byte RetryCount
        {
            get
            {
                // The connection's retry count is narrowed to a byte on read.
                return (byte)m_AT2500RemoteEnd.Connection.RetryCount;
            }
            set
            {
                m_AT2500RemoteEnd.Connection.RetryCount = value;
            }
        }

        public ATAsyncDeviceNotification DeviceNotificationCallback
        {
            set
            {
                // Write-only pass-through; the callback is stored on the remote end and not used
                // by this class.
                m_AT2500RemoteEnd.DeviceNotificationCallback = value;
            }
        }

        public ATUnexpectedMessageCallback UnexpectedReceptionCallback
        {
            set
            {
                // Write-only pass-through to the remote end's handler for unexpected messages.
                m_AT2500RemoteEnd.UnexpectedReceptionCallback = value;
            }
        }

        // Default implementation for event consumming.
        protected virtual void OnReceivedAT2000Trace(object Trace)
        {
            // Wraps the trace object in an AT2000TraceEventArg; with no subscribers the trace is
            // dropped.
            if (ReceivedAT2000TraceEvent != null)
                ReceivedAT2000TraceEvent(new AT2000TraceEventArg(Trace));
        } 


        #endregion
    }

}
