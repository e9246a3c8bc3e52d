/*
 * Drives one remote device over a serial or socket channel through Begin/End pairs, and only one
 * request can be pending at a time, held in m_CurrentRequest. A Begin method creates the request,
 * builds a command packet and a state handler, sends under a lock on the shared ATConnectionState,
 * and records the phase it is waiting in. Channel and handler callbacks (OnNewConnection,
 * OnCloseConnection, OnReceivedResponsePacket, OnFailure, OnCompleted) use that phase to complete
 * the request. The matching End method then returns the result or rethrows the error and frees the
 * slot. Packets that arrive outside a request are parsed by type and passed to user callbacks.
 */
using System;
using TaldeTro.AvDrarorenProtocol;
using TaldeTro.AvChannelManager;
using TaldeTro.RenvaVex.GeneralCommandParsers;
using ObroTo;
using ObroTo.ProgressAndStatus;
using TaldeTro.AvSocketListener;
using TaldeTro.MelleRix;
using TaldeTro.AvPacketManager;
using TaldeTro.AvCommunicationHandler;
using TaldeTro.AT2000Communications;
using ATRemoteEndObjectModel.ATException;
using TaldeTro.RenvaVex.MonitoringCommandParsers;
using TaldeTro.RenvaVex;
using TaldeTro.RenvaVex.SwitchCommandParsers;
using TaldeTro.RenvaVex.GeneralCommandParsers.SettingParsers;
using DeviceInfo;
using DeviceInfo.AT2000;
using MelneVel;
using System.Resources;

namespace ATRemoteEndObjectModel {
    /// <summary>
    /// Manages connection to one RemoteEnd device and encapsulates communication with it.
    /// </summary>
    /// <remarks>AT2RemoteEnd is one of AirTest modules that are part of SDK.</remarks>
    internal class AT2RemoteEnd : 
        IAT2000RemoteEnd,
        TaldeTro.AvChannelManager.IConnectionEvent,
        TaldeTro.AvPacketManager.IPacketEvent,
        IPacketStateHandlerEvent,
        IATConnectionManager,
        IATInformationManager,
        IATFileManager,
        IATMultiplexerManager,
        IATRemoteAnalyserManager,
        IATMonitoringManager,
        IProgressHandler,
        ICompletionHandler,
        IChannelCreatorCreator
    {
        /// <summary>
        /// ResourceManager for the language texts
        /// </summary>
        internal ResourceManager mResMgr = null;

        /// <summary>
        /// Maintains state information about the connection and logon to the remote end device.
        /// </summary>
        protected AvAsyncRequest m_CurrentRequest = null;

        /// <summary>
        /// Notifications delegates
        /// </summary>
        private ATAsyncCallback m_OperationCompletedCallback = null;

        /// <summary>
        /// Notifications delegates
        /// </summary>
        private ATAsyncCallback m_StatusChangedCallback = null;

        /// <summary>
        /// Notifications delegates
        /// </summary>
        private ATAsyncCallback m_ProgressChangedCallback = null;

        /// <summary>
        /// Notifications delegates
        /// </summary>
        private ATConnectionClosedCallback m_ConnectionClosedCallback = null;

        /// <summary>
        /// Notifications delegates
        /// </summary>
        private ATAsyncDeviceNotification m_AsyncNotificationCallback = null;

        /// <summary>
        /// Notifications delegates
        /// </summary>
        private ATStreamingReceptionCallback m_StreamCallback = null;

        /// <summary>
        /// Notifications delegates
        /// </summary>
        private ATUnexpectedMessageCallback m_UnexpectedCallback = null;

        /// <summary>
        /// Interface used for Packet handling after Connect
        /// </summary>
        protected IPacketHandler m_PacketHandler = null;



        /// <summary>
        /// Holds the Preocol Handler Packet factory object
        /// </summary>
        protected DrarorenProtocolHandler m_AvProtocolHandler = new DrarorenProtocolHandler();

        /// <summary>
        /// The handler used with all channels created for communication through this object
        /// </summary>
        protected CommunicationHandler m_CommunicationHandler = null;

        /// <summary>
        /// Interface used for creating a channel
        /// </summary>
        private IChannelCreator m_ChannelCreator = null;

        /// <summary>
        /// Interface use to manage the SerialChannel
        /// </summary>
        private IChannelManager m_ChannelManager = new ChannelManager();

        /// <summary>
        /// Maintains state information about the remote end device.
        /// </summary>
        protected ATConnectionState m_ConnectionState = new ATConnectionState();

        /// <summary>
        /// Channel to use for Packet Formation
        /// </summary>
        protected TaldeTro.AvPacketManager.ProtocolHandler m_ProtocolHandler = new TaldeTro.AvPacketManager.ProtocolHandler();

        /// <summary>
        /// Default constructor
        /// </summary>
        public AT2RemoteEnd() {
        }

        /// <summary>
        /// Retrieves a text string for ResultText value
        /// </summary>
        /// <returns>Resource string if available, ResultText value otherwise</returns>
        internal string GetResultDescriptionString() {
            // The raw ResultText of the most recently created state handler is both the lookup key
            // and the fallback value. Every Begin method replaces m_CommunicationHandler, so this
            // always describes whichever operation was started last, not necessarily the one the
            // caller is asking about.
            string strResultText = m_CommunicationHandler.ResultText;

            try {
                // ResourceManager.GetString returns null for a key it cannot find, so a text with
                // no matching resource yields null here rather than the raw text. A null mResMgr
                // or a null key throws instead, lands in the catch, and leaves the raw text in
                // place.
                strResultText = mResMgr.GetString(strResultText);
            }
            catch (Exception e) {
                // Lookup failures are only logged, and the log write is skipped on Windows CE, so
                // the method itself never throws from the lookup step and always returns something
                // the caller can embed in a message.
                if (Environment.OSVersion.Platform != PlatformID.WinCE) {
                    LanneTro.WriteLine(e.Message);
                }
            }

            return strResultText;
        }

        #region IATRemEndState

        /// <summary>
        /// Retrieves connection state information.
        /// </summary>
        public ATConnectionState State {
            // Returns the live ATConnectionState object rather than a copy. It is also the object
            // every lock (State) in this class synchronizes on, so outside code that locks it
            // joins the same mutual exclusion as the send paths and the response callback.
            get { return this.m_ConnectionState; }
        }

        #endregion

        #region AsyncRequest Helpers
        /// <summary>
        /// Creates a EventArg object.
        /// This object will be used in conjunction with IAsyncResult to implement
        /// public Begin... method.
        /// </summary>
        /// <param name="AsyncState">Caller's AsyncState.</param>
        /// <returns>EventArg object.</returns>
        protected AvAsyncRequest CreateAsyncRequest(object AsyncState) {
            // Each Begin method calls this once and stores the result in m_CurrentRequest.
            // AsyncState travels on the request, so completion, status and progress callbacks can
            // hand the caller's own state object back to it.
            return new AvAsyncRequest(AsyncState);
        }

        /// <summary>
        /// Notifies the waiting caller that operation has been completed.
        /// </summary>
        /// <param name="oResult">Object that represents operation result.</param>
        /// <param name="e">Exception object that represents an exception that may have been encountered in AirTest code during the operation.</param>
        protected void CompleteCurrentRequest(object oResult, Exception e) {
            // nothing to complete when testing
            if (m_CurrentRequest != null) {
                // Completing does not clear m_CurrentRequest. The slot stays occupied until the
                // caller passes this same request to an End method, and until then every Begin
                // method on every manager returns null without doing anything.
                m_CurrentRequest.MarkAsCompleted(oResult, e);

                if (m_OperationCompletedCallback != null) {
                    // The completion callback runs synchronously on whichever thread completed the
                    // request. When a Begin method fails early, for example because the device is
                    // not connected, this fires before the Begin method has even returned the
                    // request to its caller.
                    m_OperationCompletedCallback(m_CurrentRequest);
                }
            }
        }

        /// <summary>
        /// End the current operation. This method generally retrieves the result
        /// of operation and/or throws an exception of if the operation ended
        /// with exception.
        /// </summary>
        /// <param name="iRequest">AirTest specific IAsyncResult which was return when operation began</param>
        /// <returns>Object that represents the end result</returns>
        protected object ConcludeRequest(IAvAsyncRequest iRequest) {
            object oResult = null;

            // These two checks guard the single pending slot. Ending with nothing pending, or with
            // a request other than the pending one, throws ATCommunicationException and leaves the
            // slot untouched, so a stale request object can never release a newer request.
            if (m_CurrentRequest == null) {
                throw new ATCommunicationException("There is nothing to end");
            }

            if (iRequest != m_CurrentRequest) {
                throw new ATCommunicationException("Given request is not the current");
            }

            // get result and then throw exception if one was thrown
            oResult = m_CurrentRequest.Result;
            // The pending exception is read before the slot is cleared and rethrown only
            // afterwards. That order lets a failed request free the slot exactly like a successful
            // one, so the next Begin call works even after an End call threw.
            Exception e = m_CurrentRequest.m_ePendingException;

            // request completed
            m_CurrentRequest = null;
            if (e != null) {
                // Rethrowing here turns an asynchronous failure into an exception at the caller's
                // End call, for example an ATConnectionException recorded by OnCloseConnection
                // while a connect was in progress.
                throw e;
            }

            return oResult;
        }
        #endregion

        #region CommunicationMedia
        public IChannelCreator CreateChannel() {
            // The channel kind comes from State.m_ConnectionType, which BeginSerialConnect and
            // BeginConnect set just before calling this, together with the port and baud rate or
            // the host and port read here. Calling it with no prior connect uses whatever values
            // State holds.
            if (IsSerial) {
                SerialHandler creator = new SerialHandler(State.m_strComPort, State.m_nBaudrate);
                // The creator is told to report progress to this object, which forwards it to the
                // pending request and the user's progress and status callbacks.
                creator.SetProgressNotificationHandler(this);

                this.m_ChannelCreator = creator;
            }
            else {
                SocketConnector creator = new SocketConnector(State.m_strHost, State.m_uiPort);
                creator.SetProgressNotificationHandler(this);

                // The creator is kept in m_ChannelCreator so OnNewConnection can read the address
                // the socket connector resolved once an Ethernet connection succeeds.
                this.m_ChannelCreator = creator;
            }

            return this.m_ChannelCreator;
        }
        #endregion

        #region Commands

        /// <summary>
        /// Begin Asynchronous version of SendCommand.
        /// </summary>
        /// <param name="AsyncState"></param>
        /// <param name="packet"></param>
        /// <param name="parser"></param>
        /// <returns></returns>
        public IAvAsyncRequest BeginSendCommand(object AsyncState, DrarorenMessageParser parser, byte ucLocalID, byte ucRemoteID, bool bResponseExpected) {
            IAvAsyncRequest iRequest = null;

            // A request is created only when none is pending and a parser is supplied. Otherwise
            // null is returned and nothing is sent, so callers must check for null before calling
            // EndSendCommand.
            if (m_CurrentRequest == null && parser != null) {
                iRequest = m_CurrentRequest = CreateAsyncRequest(AsyncState);

                if (Connected) {
                    // The IDs given here overwrite those stored in State, so they also become the
                    // IDs that later state handlers use and that the LocalID and RemoteID
                    // properties report.
                    State.m_ucLocalID = ucLocalID;
                    State.m_ucRemoteID = ucRemoteID;

                    // Create state handler
                    AT2000CommunicationStateHandler stateHandler = new AT2000CommunicationStateHandler(State.m_ucLocalID,
                        State.m_ucRemoteID, TimeOutDelay, (int)RetryCount);
                    stateHandler.CommandName = "SendCommand";

                    // inform the user of the ability of  stopping the communication
                    m_CurrentRequest.CancelHandler = stateHandler;

                    // Registering this object lets the state handler call back into it with
                    // progress, status, failure text, response packets and the final completion
                    // that finishes the request.
                    stateHandler.SetProgressNotificationHandler(this);
                    stateHandler.SetPacketStateHandlerEventInterface(this);

                    // remember the handler so that we can close it later
                    this.m_CommunicationHandler = stateHandler;

                    // Sending and recording the phase happen under the same lock that
                    // OnReceivedResponsePacket and OnCompleted take when reading the phase. A
                    // reply delivered on another thread while SendPacket runs therefore waits
                    // until the new phase is set instead of seeing the old phase and being
                    // discarded.
                    lock (State) {
                        // If CanSend or SendPacket returns false, the request is completed at once
                        // with ATRequestException and the phase is left as it was, so the caller
                        // still has to call EndSendCommand to collect the error and free the slot.
                        if (stateHandler.CanSend() && stateHandler.SendPacket(parser.GetPacket(), bResponseExpected)) {
                            if (bResponseExpected) {
                                // The chosen phase decides how OnCompleted finishes the request:
                                // in SendingRequest the stored response packet becomes the result,
                                // while SendingCommand completes with a null result.
                                State.State = ATConnectionState.States.SendingRequest;
                            }
                            else {
                                State.State = ATConnectionState.States.SendingCommand;
                            }
                        }
                        else {
                            CompleteCurrentRequest(null, new ATRequestException("Can't Send Command"));
                        }
                    }
                }
                else {
                    // Not being connected still consumes the slot. The request is created and
                    // completed with an error, then returned, so EndSendCommand can rethrow the
                    // exception and release it.
                    CompleteCurrentRequest(null, new ATConnectionException("No Connected"));
                }
            }

            return iRequest;
        }

        public object EndSendCommand(IAvAsyncRequest iRequest) {
            object oResult = null;
            // ConcludeRequest rethrows any pending failure before the result is examined, so the
            // code below only runs for a request that completed without an error.
            object result = ConcludeRequest(iRequest);

            if (result != null) {
                try {
                    // A result that is not an DrarorenPacket gives null here, and the cast error
                    // text is stored on the request as its failure description.
                    oResult = (DrarorenPacket)result;
                }
                catch (Exception e) {
                    AvAsyncRequest oRequest = (AvAsyncRequest)iRequest;
                    oRequest.FailureDescription = e.Message;
                }
            }

            return oResult;
        }
        #endregion

        /// <summary>
        /// The watcher is stored on the single protocol handler instance that OnSetupNewConnection
        /// wires into every channel opened by this object; that field is created with the object
        /// and is not replaced anywhere in this class.
        /// </summary>
        public void SetTrafficWatcher(TaldeTro.ITrafficWatcher watcher) {
            if (m_ProtocolHandler != null) {
                m_ProtocolHandler.m_IWatcher = watcher;
            }
        }

        #region IDrarorenChannels

        #region Channel controller access

        public IATConnectionManager Connection {
            // Each manager property returns this same object cast to an interface, so all managers
            // share one m_CurrentRequest. A pending file transfer, for example, makes every Begin
            // method on the monitoring, multiplexer and information managers return null until it
            // is ended.
            get { return (IATConnectionManager)this; }
        }

        public IATInformationManager Information {
            get { return (IATInformationManager)this; }
        }

        public IATFileManager FileManagement {
            get { return (IATFileManager)this; }
        }

        public IATMonitoringManager Monitoring {
            get { return (IATMonitoringManager)this; }
        }

        public IATMultiplexerManager MultiplexerController {
            get { return (IATMultiplexerManager)this; }
        }

        public IATRemoteAnalyserManager RemoteAnalyser {
            get { return (IATRemoteAnalyserManager)this; }
        }

        #endregion

        #region Callbacks

        public ATAsyncCallback OperationCompletedCallback {
            // Each callback property is set-only and holds a single delegate. Assigning replaces
            // the previous delegate, and assigning null turns that notification off, because every
            // call site checks for null before invoking.
            set { this.m_OperationCompletedCallback = value; }
        }

        public ATAsyncCallback StatusChangedCallback {
            set { this.m_StatusChangedCallback = value; }
        }

        public ATAsyncCallback ProgressChangedCallback {
            set { this.m_ProgressChangedCallback = value; }
        }

        public ATConnectionClosedCallback UnexpectedConnectionLostCallback {
            // Invoked from OnCloseConnection only when the link closes while the recorded phase is
            // none of disconnecting, rebooting, connecting, serial connecting or logging out.
            set { this.m_ConnectionClosedCallback = value; }
        }

        public ATAsyncDeviceNotification DeviceNotificationCallback {
            // Receives parsed unsolicited messages from OnReceivedpacket and
            // OnReceivedGeneralPacket, such as DCP, DM, NI, error, low-battery, shut-off, sync and
            // unlisted general messages.
            set { this.m_AsyncNotificationCallback = value; }
        }

        public ATUnexpectedMessageCallback UnexpectedReceptionCallback {
            // Receives the raw packet when its type has no case in OnReceivedpacket, or when
            // parsing it or running a user callback throws there.
            set { this.m_UnexpectedCallback = value; }
        }

        #endregion

        /// <summary>
        /// IPacketEvent methods
        /// Handles packets received by the protocol handler object in its OnReceivedResponsePacket method.
        /// </summary>
        /// <param name="Packet">Packet received.</param>
        /// <returns>Response packet if its to be sent.</returns>
        public IPacket OnReceivedpacket(IPacket Packet) {
            // Every packet the protocol handler receives outside a pending request comes through
            // here. The cast assumes the protocol handler only produces DrarorenPacket instances.
            DrarorenPacket oCommand = (DrarorenPacket)Packet;
            // Stays null on every path. The general-command branch returns
            // OnReceivedGeneralPacket's value, which is also always null, so this method never
            // hands the protocol handler a reply to send.
            IPacket oResponsePacket = null;

            try {
                // Streaming data (spectrum and QAM) goes to the stream callback, device
                // notifications to the async notification callback, and general commands to
                // OnReceivedGeneralPacket. Any type with no case reaches the unexpected-message
                // callback as the raw packet.
                switch (oCommand.Type) {
                    case DrarorenPacket.PacketType.eImageSpectrum:
                        if (this.m_StreamCallback != null) {
                            // The spectrum parser is built only when a stream callback is set,
                            // whereas the QAM and notification cases below build their parser
                            // first. A malformed packet of those types therefore reaches the catch
                            // even when no callback is installed.
                            this.m_StreamCallback(new SpectrumTraceMessageParser(oCommand));
                        }
                        break;

                    case DrarorenPacket.PacketType.eQAM:
                        QAMMessageParser qammessage = new QAMMessageParser(oCommand);
                        if (this.m_StreamCallback != null) {
                            this.m_StreamCallback(qammessage);
                        }
                        break;

                    case DrarorenPacket.PacketType.eDCP:
                        DCPCommandParser DCPmessage = new DCPCommandParser(oCommand);
                        if (this.m_AsyncNotificationCallback != null) {
                            this.m_AsyncNotificationCallback(DCPmessage);
                        }
                        break;

                    case DrarorenPacket.PacketType.eDM:
                        DMMessageParser DMmessage = new DMMessageParser(oCommand);
                        if (this.m_AsyncNotificationCallback != null) {
                            this.m_AsyncNotificationCallback(DMmessage);
                        }
                        break;

                    case DrarorenPacket.PacketType.eNI:
                        NIMessageParser NImessage = new NIMessageParser(oCommand);
                        if (this.m_AsyncNotificationCallback != null) {
                            this.m_AsyncNotificationCallback(NImessage);
                        }
                        break;

                    case DrarorenPacket.PacketType.eGeneralCommand:
                        // Returning from inside the try would let an exception from
                        // OnReceivedGeneralPacket reach the catch below, but that method already
                        // swallows its own exceptions.
                        return OnReceivedGeneralPacket(oCommand);

                    case DrarorenPacket.PacketType.eSystemError:
                        SystemErrorMessageParser systemError = new SystemErrorMessageParser(oCommand);
                        if (this.m_AsyncNotificationCallback != null) {
                            this.m_AsyncNotificationCallback(systemError);
                        }
                        break;

                    case DrarorenPacket.PacketType.eDiskError:
                        DiskErrorMessageParser diskError = new DiskErrorMessageParser(oCommand);
                        if (this.m_AsyncNotificationCallback != null) {
                            this.m_AsyncNotificationCallback(diskError);
                        }
                        break;

                    case DrarorenPacket.PacketType.eSwitchError:
                        SwitchErrorMessageParser switchRebootMsg = new SwitchErrorMessageParser(oCommand);
                        if (this.m_AsyncNotificationCallback != null) {
                            this.m_AsyncNotificationCallback(switchRebootMsg);
                        }
                        break;

                    case DrarorenPacket.PacketType.eBattlow:
                        LowBattParser battMsg = new LowBattParser(oCommand);
                        if (this.m_AsyncNotificationCallback != null) {
                            this.m_AsyncNotificationCallback(battMsg);
                        }
                        break;

                    case DrarorenPacket.PacketType.eShutoffServer:
                        ShutOffMessageParser shutoffMsg = new ShutOffMessageParser(oCommand);
                        if (this.m_AsyncNotificationCallback != null) {
                            this.m_AsyncNotificationCallback(shutoffMsg);
                        }
                        break;

                    default:
                        if (this.m_UnexpectedCallback != null) {
                            this.m_UnexpectedCallback(oCommand);
                        }
                        break;
                }
            }
            catch {
                // The catch also traps exceptions thrown by user callbacks, so a failing callback
                // causes the same packet to be passed to the unexpected-message callback as well.
                // An exception thrown by that callback inside this catch is not caught here.
                if (this.m_UnexpectedCallback != null) {
                    this.m_UnexpectedCallback(oCommand); // will ignore it
                }
            }

            // we never respond to unsolicited packets
            return oResponsePacket;
        }

        /// <summary>
        /// Handles general command packets received from the remote end.
        /// </summary>
        /// <param name="packet"></param>
        /// <returns></returns>
        public IPacket OnReceivedGeneralPacket(DrarorenPacket packet) {
            // Never assigned, so the method always returns null even for a sync request; no
            // acknowledgement packet is built here.
            IPacket Response = null;
            try {
                // The packet is parsed once as a general message only to read its sub-type; each
                // case then builds its own parser over the same packet.
                GeneralMessageParser generalCommand = new GeneralMessageParser(packet);
                switch (generalCommand.SubType) {
                    // respond to sync requests with a sync acknowledgement
                    case eGeneralMessageTypes.SyncRequest:

                        // prepare response
                        SyncMessageParser syncRequest = new SyncMessageParser(packet);

                        // notify our user of the request
                        if (this.m_AsyncNotificationCallback != null) {
                            this.m_AsyncNotificationCallback(syncRequest);
                        }
                        break; // end of sync commands

                    // ignore Ping packets
                    case eGeneralMessageTypes.Ping:
                        // ignore Ping packets
                        break;

                    // ignore text messages
                    case eGeneralMessageTypes.TextMessage:
                        // ignore top message packets
                        break;

                    default:
                        if (this.m_AsyncNotificationCallback != null) {
                            // Unlisted sub-types are forwarded as a fresh GeneralMessageParser
                            // over the same packet rather than the instance used for the switch.
                            this.m_AsyncNotificationCallback(new GeneralMessageParser(packet));
                        }
                        break;
                }
            }
            catch (Exception) {
                // Just in case the returned general command is invalid
            }

            return Response;
        }

        #region Callbacks
        /// <summary>
        /// Case of unclear Logoff from hardware.
        /// </summary>
        public void OnSendCompleted() {
            // nothing to do here
        }

        /// <summary>
        /// Handles IProtocol event.
        /// </summary>
        /// <param name="EventHandler"></param>
        public void OnSetupNewConnection(out IIoEvent EventHandler) {
            // Called when a channel is being set up. It wires the single protocol handler to the
            // packet factory and to this object as its packet event sink, then returns that same
            // handler as the IO event handler and keeps it in m_PacketHandler.
            EventHandler = null;

            // create instances of AirTest protocol handler
            m_ProtocolHandler.SetProtocolInterface(m_AvProtocolHandler);
            // Setting this object as the packet event sink is what routes packets received outside
            // a pending request to OnReceivedpacket.
            m_ProtocolHandler.SetPacketEvent(this);

            // return packet handler
            m_PacketHandler = m_ProtocolHandler;

            // return IO event handler
            EventHandler = m_ProtocolHandler;
        }

        public void OnError(Exception e) {
            // A channel error completes the pending request with the given exception, which the
            // next End call rethrows. The recorded phase is not changed here, and with no pending
            // request the error is dropped.
            CompleteCurrentRequest(null, e);
        }

        /// <summary>
        /// Gets IPacketHandler associated with the protocol handler used in this connection model.
        /// </summary>
        /// <returns>Instance of IPacketHandler</returns>
        public IPacketHandler GetPacketHandlerInterface() {
            // Returns the same protocol handler instance that OnSetupNewConnection installs,
            // whether or not a connection has been set up yet.
            return m_ProtocolHandler;
        }

        /// <summary>
        /// Callback received when a reqeust to the state handler fails.
        /// </summary>
        /// <param name="strDescription"></param>
        public void OnFailure(string strDescription) {
            // The description is kept on the pending request and later embedded in the
            // ATRequestException that OnCompleted builds for a failed SendingRequest. With no
            // pending request it is dropped.
            if (m_CurrentRequest != null) {
                m_CurrentRequest.FailureDescription = strDescription;
            }
        }

        /// <summary>
        /// Callback received when a request to the state handler succeeds.
        /// </summary>
        /// <param name="Succeeded"></param>
        public virtual void OnCompleted(bool Succeeded) {
            // Being virtual, a subclass can override this, which replaces all of the phase
            // handling below unless the override calls the base method.
            ATConnectionState.States previousState;
            // Only the read of the current phase is locked; every transition below writes
            // State.State outside the lock.
            lock (State) {
                previousState = State.State;
            }
            // The phase recorded by the Begin method that started the operation decides both the
            // next state and what result or exception the pending request receives.
            switch (previousState) {
                case ATConnectionState.States.Disconnecting:
                    // Disconnecting always moves to NotConnected, even when the handler reports
                    // failure; only the request's outcome reflects the failure.
                    State.State = ATConnectionState.States.NotConnected;

                    // take further action to conclude the request
                    CompleteCurrentRequest(null, Succeeded ? null : new ATCommunicationException("Unable to Disconnect"));
                    break;

                case ATConnectionState.States.LoggingOn:
                    if (Succeeded) {
                        State.State = ATConnectionState.States.Idle;
                        CompleteCurrentRequest(null, null);
                    }
                    else {
                        // A failed logon drops back to Connected, so the channel stays open,
                        // LoggedOn can read false, and a new logon can be tried after EndLogon.
                        State.State = ATConnectionState.States.Connected;
                        CompleteCurrentRequest(null, new ATConnectionException("Unable to logon"));
                    }
                    break;

                case ATConnectionState.States.LoggingOut:
                    // Logoff returns to Connected whatever the outcome; the channel itself is not
                    // closed here.
                    State.State = ATConnectionState.States.Connected;
                    CompleteCurrentRequest(null, Succeeded ? null : new ATCommunicationException("Unable to Logoff"));
                    break;

                case ATConnectionState.States.SendingCommand:
                // A finished reboot is treated like a plain command: the phase returns to Idle and
                // the request completes with a null result.
                case ATConnectionState.States.Rebooting:
                    State.State = ATConnectionState.States.Idle;

                    // take further action to conclude the request
                    CompleteCurrentRequest(null, Succeeded ? null : new ATConnectionException("Unable to complete command"));
                    break;

                case ATConnectionState.States.SendingRequest:
                    string strFailureNotice = "";
                       // State.State is still SendingRequest when this runs, so the notice reads
                       // Problem occured while SendingRequest followed by the text OnFailure
                       // stored; a null description leaves the tail empty.
                       strFailureNotice = String.Format("Problem occured while {0} : {1}", State.State.ToString(),
                            m_CurrentRequest.FailureDescription);

                    State.State = ATConnectionState.States.Idle;

                    // take further action to conclude the request
                    CompleteCurrentRequest(m_CurrentRequest.Result, Succeeded ? null : new ATRequestException(strFailureNotice));
                    break;


                case ATConnectionState.States.SendingFile:
                    try {
                        AT2000FileUploadStateHandler fileHandler = (AT2000FileUploadStateHandler)m_CommunicationHandler;
                    }
                    catch (Exception) {
                    }

                    // The failure message appends the handler's ResultText, looked up as a
                    // resource key. The phase is not changed in this case, so it stays
                    // SendingFile.
                    string strResultText = GetResultDescriptionString();

                    CompleteCurrentRequest(null, Succeeded ? null : new ATFileTransferException("Problem sending file:\n" + strResultText));
                    break;

                case ATConnectionState.States.ReceivingFile:
                    if (Succeeded) {
                        // suceeded
                        bool ok = true;
                        AT2000FileDownloadStateHandler receiver = null;
                        try {
                            // The downloaded data is read from the handler BeginGet stored. If
                            // m_CommunicationHandler is another type the cast throws, ok becomes
                            // false, and the request completes with a null result and no
                            // exception.
                            receiver = (AT2000FileDownloadStateHandler)this.m_CommunicationHandler;
                        }
                        catch (Exception) {
                            ok = false;
                        }
                        CompleteCurrentRequest(ok ? receiver.Buffer : null, null);
                    }
                    else { // failed
                        // A failed download gets a fixed message without the handler's ResultText,
                        // unlike the upload case above.
                        CompleteCurrentRequest(null, new ATFileTransferException("Problem receiving file"));
                    }
                    break;

                default:
                    // Reached when a completion arrives in a phase that expects none, such as
                    // Idle. The phase is left as it is, and with no pending request nothing
                    // happens at all.
                    CompleteCurrentRequest(null, new ATRequestException("Received notification but no Request to complete"));
                    break;
            }

            return;
        }

        /// <summary>
        /// Callback received when a response packet is made available by the state handler that was asked to send a request.
        /// </summary>
        /// <param name="Packet">IPacket object containing response information.</param>
        public void OnReceivedResponsePacket(IPacket Packet) {
            // check if we have a request and the state machine is in the correct state
            lock (State) {
                // The packet is stored only while a request is pending in the SendingRequest
                // phase, so a reply after completion or during a SendingCommand phase is
                // discarded. A later packet within the same request overwrites an earlier one.
                if (m_CurrentRequest != null && State.State == ATConnectionState.States.SendingRequest) {
                    m_CurrentRequest.Result = Packet;
                }
            }
        }

        /// <summary>
        /// Status changed callback.
        /// </summary>
        /// <param name="strStatus"></param>
        public void OnStatusChanged(string strStatus) {
            // Status text is stored on the pending request so a caller reading it sees the latest
            // value; without a pending request the update is discarded and no callback fires.
            if (m_CurrentRequest != null) {
                m_CurrentRequest.StatusInformation = strStatus;

                if (this.m_StatusChangedCallback != null) {
                    this.m_StatusChangedCallback(m_CurrentRequest);
                }
            }
        }

        /// <summary>
        /// Progress status callback.
        /// </summary>
        /// <param name="uiProgress"></param>
        /// <param name="uiUpperBound"></param>
        /// <param name="strUnit"></param>
        public void OnProgressChanged(uint uiProgress, uint uiUpperBound, string strUnit) {
            if (m_CurrentRequest != null) {
                // update progress
                uint PreviousProgress = m_CurrentRequest.ProgressPos;

                // The old position was captured first so the step since the last report can be
                // measured before the new values overwrite it.
                m_CurrentRequest.ProgressPos = uiProgress;
                m_CurrentRequest.ProgressUpperBound = uiUpperBound;
                m_CurrentRequest.ProgressUnit = strUnit;

                // notify if advanced enough
                if (m_ProgressChangedCallback != null
                    && uiProgress - PreviousProgress > m_CurrentRequest.ProgressResolution) {
                    // Both values are uint, so the step is unsigned. With a resolution of 40,
                    // progress 150 after 100 gives 50 and notifies, 130 after 100 gives 30 and
                    // does not. Because the position is stored even when no callback fires, steps
                    // of 10 never notify. A backward move such as 5 after 10 wraps, in an
                    // unchecked context, to 4294967291 and notifies.
                    m_ProgressChangedCallback(m_CurrentRequest);
                }
            }
        }

        /// <summary>
        /// Operation Completed callback
        /// </summary>
        /// <param name="asyncState">Async state for the request object</param>
        public void OnCompleted(object asyncState) {
            // Unlike CompleteCurrentRequest, this marks nothing as completed and ignores
            // asyncState; it only forwards the current request, which is null when nothing is
            // pending.
            if (this.m_OperationCompletedCallback != null) {
                this.m_OperationCompletedCallback(this.m_CurrentRequest);
            }
        }
        #endregion

        /// <summary>
        /// Implementation of IProgressReceiver
        /// Install an abort notification handler
        /// </summary>
        /// <param name="iHandler">Object receiving the notification</param>
        /// <param name="userState">Object to provide the receiver when notified</param>
        public void SetAbortHandler(IProgressAborter iHandler, object userState) {
            // we don't provide that at this level
            // it is managed at the state handler level.
        }
        #endregion

        #region IConnectionEvent
        /// <summary>
        /// Implementation of IConnectionEvent interface.
        /// Handles notification of new connection.
        /// </summary>
        /// <param name="EventHandler"></param>
        public void OnNewConnection(IIoEvent EventHandler) {

            // A new-connection notification is accepted only while some request is pending;
            // otherwise the exception is thrown to whoever raised the notification.
            if (m_CurrentRequest == null) {
                throw new ATConnectionException("Unexpected OnNewConnection notification");
            }

            // Connected is the phase that BeginLogon starts from and that a failed logon or a
            // finished logoff returns to.
            State.State = ATConnectionState.States.Connected;

            if (IsEthernet) {
                // The cast relies on CreateChannel having built a SocketConnector for Ethernet,
                // which holds because both read the same m_ConnectionType. The address it resolved
                // is kept for RealIpAddress.
                SocketConnector Connector = (SocketConnector)this.m_ChannelCreator;
                State.m_strRealIpAddress = Connector.m_strResolvedIpAddress;
            }

            // Completing with no result and no exception makes EndConnect or EndSerialConnect
            // return null.
            CompleteCurrentRequest(null, null);

            return;
        }

        public void OnCloseConnection(IIoEvent EventHandler) {

            ATConnectionState.States previousState;
            lock (State) {
                previousState = State.State;
            }
            // NotConnected is set before the switch, so every branch that does not override it,
            // including the unexpected-close default, leaves the object NotConnected.
            State.State = ATConnectionState.States.NotConnected;

            switch (previousState) {
                case ATConnectionState.States.Disconnecting:
                    State.State = ATConnectionState.States.NotConnected;

                    // take further action to conclude the request
                    CompleteCurrentRequest(null, null);
                    break;

                case ATConnectionState.States.Rebooting:
                    // for TCP/IP, graceful shutdown causes a callback
                    State.State = ATConnectionState.States.Rebooting;
                    break;

                case ATConnectionState.States.Connecting:
                    // A close while Connecting means the channel could not be opened; EndConnect
                    // rethrows this failure. The serial case below names the port in its message.
                    CompleteCurrentRequest(null, new ATConnectionException("Unable to Connect"));
                    break;

                case ATConnectionState.States.SerialConnecting:
                    CompleteCurrentRequest(null, new ATConnectionException("Unable to open " + State.m_strComPort));
                    break;

                case ATConnectionState.States.LoggingOut:
                    // Closing while logging out counts as success: the request completes without
                    // error and the phase becomes Disconnecting rather than NotConnected.
                    State.State = ATConnectionState.States.Disconnecting;
                    CompleteCurrentRequest(null, null);
                    break;

                default:
                    // A drop with no matching phase goes to the connection-lost callback instead
                    // of the pending request, so a request waiting on a reply is not completed
                    // here.
                    if (this.m_ConnectionClosedCallback != null) {
                        m_ConnectionClosedCallback(new ATConnectionException("Connection closed by host"));
                    }
                    break;
            }

            return;
        }
        #endregion

        #region Connection
        /// <summary>
        /// Retrieves information about connection state.
        /// </summary>
        public bool Connected {
            get {
                // The comparison depends on the declared order of ATConnectionState.States: every
                // phase that sorts before Rebooting counts as connected. Rebooting itself is not
                // below Rebooting, so during a reboot this is false and every command Begin method
                // fails with a not-connected error.
                bool bConnected = (State.State < ATConnectionState.States.Rebooting);
                return bConnected;
            }
        }

        /// <summary>
        /// Retrieves information about connection state.
        /// </summary>
        public string Host {
            get {
                string strHost = "";
                // Host and Port are reported only while connected; otherwise an empty string or 0
                // is returned although the stored values remain. The setter stores at any time,
                // and BeginConnect overwrites the host.
                if (Connected) {
                    strHost = State.m_strHost;
                }
                return strHost;
            }
            set {
                State.m_strHost = value;
            }
        }

        public bool IsEthernet {
            get {
                bool isEth = (State.m_ConnectionType == ATConnectionState.eConnectionTypes.Ethernet);
                return isEth;
            }
        }

        public bool IsSerial {
            // IsSerial and IsEthernet read the type recorded by the last connect call. Nothing in
            // this class resets it on disconnect, so both keep describing the previous link
            // afterwards.
            get {
                bool isSerial = (State.m_ConnectionType == ATConnectionState.eConnectionTypes.Serial);
                return isSerial;
            }
        }

        /// <summary>
        /// Retrieves information about connection state.
        /// </summary>
        public string ComPort {
            // ComPort and BaudRate, unlike Host and Port, return the stored values whether or not
            // a connection is open.
            get { return State.m_strComPort; }
        }

        /// <summary>
        /// Retrieves information about connection state.
        /// </summary>
        public int BaudRate {
            get { return State.m_nBaudrate; }
        }

        public string RealIpAddress {
            get {
                string strRealIpAddress = "";

                if (Connected) {
                    // The resolved address is set only by OnNewConnection for Ethernet links, so
                    // after a serial connect this returns whatever value State already held.
                    strRealIpAddress = State.m_strRealIpAddress;
                }

                return strRealIpAddress;
            }
        }

        /// <summary>
        /// Retrieves information about connection state.
        /// </summary>
        public UInt16 Port {
            get {
                UInt16 uiPort = 0;
                if (Connected) {
                    uiPort = State.m_uiPort;
                }
                return uiPort;
            }
        }

        /// <summary>
        /// Retrieves required information about connection state.
        /// </summary>
        public bool LoggedOn {
            get {
                bool bLoggedOn = false;
                if (Connected) {
                    // The result depends on where each phase is declared in
                    // ATConnectionState.States, since only phases strictly between Connected and
                    // Rebooting count as logged on.
                    bLoggedOn = (State.State > ATConnectionState.States.Connected &&
                        State.State < ATConnectionState.States.Rebooting);
                }
                return bLoggedOn;
            }
        }

        /// <summary>
        /// Retrieves required information about connection state.
        /// </summary>
        public Byte LocalID {
            get {
                Byte ucLocalID = 0;
                // LocalID and RemoteID read 0 whenever LoggedOn is false, even though BeginLogon
                // and BeginSendCommand store the IDs in State before any logon completes.
                if (LoggedOn) {
                    ucLocalID = State.m_ucLocalID;
                }
                return ucLocalID;
            }
        }

        /// <summary>
        /// Retrieves required information about connection state.
        /// </summary>
        public Byte RemoteID {
            get {
                Byte ucRemoteID = 0;
                if (LoggedOn) {
                    ucRemoteID = State.m_ucRemoteID;
                }
                return ucRemoteID;
            }
        }

        /// <summary>
        /// Retrieves required information about connection state.
        /// </summary>
        public bool IsIdle {
            get {
                bool bIdle = false;
                // Connected is already implied by LoggedOn; the final check narrows the answer to
                // the single Idle phase that successful logons and completed commands return to.
                if (Connected && LoggedOn && State.State == ATConnectionState.States.Idle) {
                    bIdle = true;
                }
                return bIdle;
            }
        }

        public UInt16 TimeOutDelay {
            // Read whenever a Begin method builds a state handler, so a change affects only
            // requests started afterwards, never the one in progress.
            get { return State.m_usTimeOutDelay; }
            set { State.m_usTimeOutDelay = value; }
        }

        public UInt16 RetryCount {
            // Stored as UInt16 and cast to int for the state handler constructors, except in
            // BeginReboot, which passes the stored fields directly.
            get { return State.m_usRetryCount; }
            set { State.m_usRetryCount = value; }
        }

        /// <summary>
        /// Asynchronous version of Connect for the serial port
        /// Starts an asynchronous connection to a remote AT2000 via the serial port
        /// It must be followed by calling EndConnect to complete the connection just in case BeginConnect
        /// </summary>
        /// <param name="strComPort">Name of the destination Com Port</param>
        /// <param name="AsyncState">State object to be returned with async calls</param>
        public IAvAsyncRequest BeginSerialConnect(string strComPort, int BaudRate, object AsyncState) {
            IAvAsyncRequest iRequest = null;

            // When another request is pending, nothing happens and null is returned; the caller
            // must End the pending request first.
            if (m_CurrentRequest == null) {
                iRequest = m_CurrentRequest = CreateAsyncRequest(AsyncState);

                if (!Connected) {
                    // Phase, type, port and baud rate are all recorded before CreateChannel runs,
                    // because it reads them to pick and configure the serial handler.
                    // SerialConnecting is what OnCloseConnection uses to report a port that could
                    // not be opened.
                    State.State = ATConnectionState.States.SerialConnecting;
                    State.m_ConnectionType = ATConnectionState.eConnectionTypes.Serial;
                    State.m_strComPort = strComPort;
                    State.m_nBaudrate = BaudRate;

                    IChannelCreator ChannelCreator = CreateChannel();

                    // open channel
                    m_ChannelManager.OpenChannel(ChannelCreator, this);
                }
                else {
                    if (IsSerial) {
                        // The error names whichever endpoint the existing link uses, chosen from
                        // the stored connection type.
                        CompleteCurrentRequest(null, new ATConnectionException("Already connected to " + State.m_strComPort));
                    }
                    else {
                        CompleteCurrentRequest(null, new ATConnectionException("Already connected to " + State.m_strHost));
                    }

                }
            }

            return iRequest;
        }

        public object EndSerialConnect(IAvAsyncRequest iRequest) {
            // Returns null on success, since OnNewConnection completes with no result; a port that
            // could not be opened is rethrown here.
            return ConcludeRequest(iRequest);
        }

        /// <summary>
        /// Asynchronous version of Connect.
        /// Starts an asynchronous connection to a remote AT2000.
        /// It must be followed by calling EndConnect to complete the connection.
        /// </summary>
        /// <param name="strHost">Network name of the target ireless campus service or
        /// its IP address as a string representing 4 numbers separated with separators</param>
        /// <param name="AsyncState">State object to be returned with async calls</param>
        public IAvAsyncRequest BeginConnect(string strHost, UInt16 usPort, object AsyncState) {
            IAvAsyncRequest iRequest = null;

            if (m_CurrentRequest == null) {
                iRequest = m_CurrentRequest = CreateAsyncRequest(AsyncState);

                if (!Connected) {
                    // Recording Connecting before the channel opens lets OnCloseConnection turn an
                    // immediate close into an Unable to Connect failure instead of an
                    // unexpected-close notification.
                    State.State = ATConnectionState.States.Connecting;
                    State.m_ConnectionType = ATConnectionState.eConnectionTypes.Ethernet;
                    State.m_strHost = strHost;
                    State.m_uiPort = usPort;

                    IChannelCreator ChannelCreator = CreateChannel();

                    // open channel
                    m_ChannelManager.OpenChannel(ChannelCreator, this);
                }
                else {
                    if (IsSerial) {
                        CompleteCurrentRequest(null, new ATConnectionException("Already connected to " + State.m_strComPort));
                    }
                    else {
                        CompleteCurrentRequest(null, new ATConnectionException("Already connected to " + State.m_strHost));
                    }

                }
            }

            return iRequest;
        }

        public object EndConnect(IAvAsyncRequest iRequest) {
            return ConcludeRequest(iRequest);
        }

        /// <summary>
        /// Asynchronous version of Disconnect
        /// Disconnect from remote head-end.
        /// </summary>
        public IAvAsyncRequest BeginDisconnect(object AsyncState) {
            IAvAsyncRequest iRequest = null;

            if (m_CurrentRequest == null) {
                iRequest = m_CurrentRequest = CreateAsyncRequest(AsyncState);

                if (Connected) {
                    // Disconnecting is set before closing so OnCloseConnection recognises the
                    // close as requested and completes the request instead of invoking the
                    // connection-lost callback.
                    State.State = ATConnectionState.States.Disconnecting;
                    m_ChannelManager.CloseAllConnections();
                }
                else {
                    // Disconnecting while not connected succeeds at once; EndDisconnect returns
                    // null without an error.
                    CompleteCurrentRequest(null, null);
                }
            }

            return iRequest;
        }

        public object EndDisconnect(IAvAsyncRequest iRequest) {
            return ConcludeRequest(iRequest);
        }

        /// <summary>
        /// Asynchronous version of Logon.
        /// Logs onto remote headend.
        /// </summary>
        /// <param name="ucLocalID">Local Id.</param>
        /// <param name="ucRemoteID">Remote Id.</param>
        /// <param name="AsyncState">State object to be returned in async call.</param>
        public IAvAsyncRequest BeginLogon(Byte ucLocalID, Byte ucRemoteID, object AsyncState) {
            IAvAsyncRequest iRequest = null;

            if (m_CurrentRequest == null) {
                iRequest = m_CurrentRequest = CreateAsyncRequest(AsyncState);

                if (Connected) {
                    // The IDs are stored before logon starts and reused by every state handler
                    // this object creates afterwards.
                    State.m_ucLocalID = ucLocalID;
                    State.m_ucRemoteID = ucRemoteID;

                    // create state handler
                    AT2000LogonStateHandler stateHandler = new AT2000LogonStateHandler(State.m_ucLocalID,
                        State.m_ucRemoteID, TimeOutDelay, (int)RetryCount);

                    // inform the user of the ability of  stopping the communication
                    m_CurrentRequest.CancelHandler = stateHandler;

                    stateHandler.SetProgressNotificationHandler(this);
                    stateHandler.SetPacketStateHandlerEventInterface(this);

                    // remember the handler so that we can close it later
                    this.m_CommunicationHandler = stateHandler;

                    lock (State) {
                        // StartLogon begins the exchange; its outcome arrives through
                        // OnCompleted's LoggingOn case, which moves to Idle on success or back to
                        // Connected on failure.
                        if (stateHandler.CanSend() && stateHandler.StartLogon()) {
                            State.State = ATConnectionState.States.LoggingOn;
                        }
                        else {
                            CompleteCurrentRequest(null, new ATRequestException("Can't StartLogon"));
                        }
                    }
                }
                else {
                    CompleteCurrentRequest(null, new ATConnectionException("No Connected"));
                }
            }

            return iRequest;
        }

        /// <summary>
        /// Returns null on success; a refused or failed logon is rethrown as ATConnectionException
        /// or ATRequestException.
        /// </summary>
        public object EndLogon(IAvAsyncRequest iRequest) {
            return ConcludeRequest(iRequest);
        }

        /// <summary>
        /// Asynchronous version of Logoff.
        /// Logs off from the remote AT2000.
        /// </summary>
        public IAvAsyncRequest BeginLogoff(object AsyncState) {
            IAvAsyncRequest iRequest = null;

            if (m_CurrentRequest == null) {
                iRequest = m_CurrentRequest = CreateAsyncRequest(AsyncState);

                if (Connected) {
                    // create logoff packet
                    DrarorenPacket logoffPacket = new DrarorenPacket();

                    // The parser is built only for its effect on logoffPacket; the packet, not the
                    // parser, is what gets sent.
                    LogoffParser parser = new LogoffParser(logoffPacket);

                    // create state handler
                    AT2000CommunicationStateHandler stateHandler = new AT2000CommunicationStateHandler(State.m_ucLocalID,
                        State.m_ucRemoteID, TimeOutDelay, (int)RetryCount);

                    m_CurrentRequest.CancelHandler = stateHandler;
                    stateHandler.SetProgressNotificationHandler(this);
                    stateHandler.SetPacketStateHandlerEventInterface(this);
                    stateHandler.AlwaysSucceed = true;

                    // remember the handler so that we can close it later
                    this.m_CommunicationHandler = stateHandler;

                    lock (State) {
                        // Logoff expects no reply. The request can be completed by OnCompleted's
                        // LoggingOut case, which returns to Connected, or by OnCloseConnection's
                        // LoggingOut case, which sets Disconnecting.
                        if (stateHandler.CanSend() && stateHandler.SendPacket(logoffPacket, false)) {
                            State.State = ATConnectionState.States.LoggingOut;
                        }
                        else {
                            CompleteCurrentRequest(null, new ATRequestException("Can't Send Logoff"));
                        }
                    }
                }
                else {
                    CompleteCurrentRequest(null, new ATConnectionException("No Connected"));
                }
            }

            return iRequest;
        }

        public object EndLogoff(IAvAsyncRequest iRequest) {
            return ConcludeRequest(iRequest);
        }

        /// <summary>
        /// Asynchronous version of Ping. The request is completed when a ping Response
        /// packet is received from remote end.
        /// </summary>
        public IAvAsyncRequest BeginPing(object AsyncState) {
            IAvAsyncRequest iRequest = null;

            if (m_CurrentRequest == null) {
                iRequest = m_CurrentRequest = CreateAsyncRequest(AsyncState);

                if (Connected) {
                    // create ping packet
                    DrarorenPacket packet = new DrarorenPacket();
                    GeneralMessageParser parser = new GeneralMessageParser(packet);
                    // The ping is an ordinary general-message packet with the Ping sub-type;
                    // incoming packets with that sub-type are ignored by OnReceivedGeneralPacket.
                    parser.SubType = eGeneralMessageTypes.Ping;

                    // create state handler
                    AT2000CommunicationStateHandler stateHandler = new AT2000CommunicationStateHandler(State.m_ucLocalID,
                        State.m_ucRemoteID, TimeOutDelay, (int)RetryCount);

                    m_CurrentRequest.CancelHandler = stateHandler;
                    stateHandler.SetPacketStateHandlerEventInterface(this);

                    // remember the handler so that we can close it later
                    this.m_CommunicationHandler = stateHandler;

                    lock (State) {
                        // The packet is sent without expecting a reply while the phase is
                        // SendingRequest, so OnCompleted returns whatever packet
                        // OnReceivedResponsePacket stored during the request, or null.
                        if (stateHandler.CanSend() && stateHandler.SendPacket(packet, false)) {
                            State.State = ATConnectionState.States.SendingRequest;
                        }
                        else {
                            CompleteCurrentRequest(null, new ATRequestException("Unable to ping the unit. Connection may be lost"));
                        }
                    }
                }
                else {
                    CompleteCurrentRequest(null, new ATConnectionException("Not Connected to device"));
                }
            }

            return iRequest;
        }

        public object EndPing(IAvAsyncRequest iRequest) {
            // Returns the packet stored during the ping, or null when none was stored; failures
            // are rethrown.
            return ConcludeRequest(iRequest);
        }

        /// <summary>
        /// Asynchronous version of Reboot.
        /// Reboots the remote headend.
        /// </summary>
        /// <param name="eRebootType">Reboot type</param>
        /// <param name="AsyncState">State object to be returned in async call.</param>
        public IAvAsyncRequest BeginReboot(RebootTypes eRebootType, bool bReconnect, object AsyncState) {
            IAvAsyncRequest iRequest = null;

            if (m_CurrentRequest == null) {
                iRequest = m_CurrentRequest = CreateAsyncRequest(AsyncState);

                if (Connected) {
                    // create state handler
                    AT2000RebootManager stateHandler = new AT2000RebootManager(State.m_ucLocalID, State.m_ucRemoteID
                        , State.m_usTimeOutDelay, State.m_usRetryCount, m_ChannelManager, this, this);

                    // The reboot manager is given the channel manager and this object in addition
                    // to the usual IDs and limits, and the Reconnect flag below is passed on to
                    // it.
                    m_CurrentRequest.CancelHandler = stateHandler;

                    stateHandler.SetPacketStateHandlerEventInterface(this);

                    stateHandler.SetProgressNotificationHandler(this);
                    stateHandler.Reconnect = bReconnect;

                    // remember the handler so that we can close it later
                    this.m_CommunicationHandler = stateHandler;

                    lock (State) {
                        if (stateHandler.CanSend() && stateHandler.StartReboot(eRebootType)) {
                            // Once Rebooting is set, Connected turns false, so other command Begin
                            // methods refuse to run until the phase changes. OnCloseConnection
                            // keeps this phase when the link drops during the reboot.
                            State.State = ATConnectionState.States.Rebooting;
                        }
                        else {
                            CompleteCurrentRequest(null, new ATRequestException("Can't Send Reboot"));
                        }
                    }
                }
                else {
                    CompleteCurrentRequest(null, new ATConnectionException("No Connected"));
                }
            }

            return iRequest;
        }

        public object EndReboot(IAvAsyncRequest iRequest) {
            return ConcludeRequest(iRequest);
        }

        public IAvAsyncRequest BeginGetFirmwareVersion(object AsyncState) {
            IAvAsyncRequest iRequest = null;

            if (m_CurrentRequest == null) {
                iRequest = m_CurrentRequest = CreateAsyncRequest(AsyncState);

                if (Connected) {
                    // create command
                    DrarorenPacket commandPacket = new DrarorenPacket();
                    // The parser is constructed only for its effect on commandPacket; the object
                    // itself is discarded and the packet is what gets sent.
                    new FirmwareVersionCommandParser(commandPacket);

                    // create state handler
                    AT2000CommunicationStateHandler stateHandler = new AT2000CommunicationStateHandler(State.m_ucLocalID,
                        State.m_ucRemoteID, TimeOutDelay, (int)RetryCount);
                    stateHandler.CommandName = "get firmware versions";

                    // inform the user of the ability of  stopping the communication
                    m_CurrentRequest.CancelHandler = stateHandler;

                    stateHandler.SetProgressNotificationHandler(this);
                    stateHandler.SetPacketStateHandlerEventInterface(this);

                    // remember the handler so that we can close it later
                    this.m_CommunicationHandler = stateHandler;

                    lock (State) {
                        // A reply is expected, so the phase is SendingRequest and the response
                        // packet becomes the request's result.
                        if (stateHandler.CanSend() && stateHandler.SendPacket(commandPacket, true)) {
                            State.State = ATConnectionState.States.SendingRequest;
                        }
                        else {
                            CompleteCurrentRequest(null, new ATRequestException("Can't Send GetFirmwareVersion"));
                        }
                    }
                }
                else {
                    CompleteCurrentRequest(null, new ATConnectionException("No Connected"));
                }
            }

            return iRequest;
        }

        public object EndGetFirmwareVersion(IAvAsyncRequest iRequest) {
            object oResult = ConcludeRequest(iRequest);
            if (oResult != null) {
                // The raw response is wrapped in a firmware-version parser. A cast or parse
                // failure here reaches the caller, unlike EndGetTemperature, which swallows it and
                // returns null.
                oResult = new FirmwareVersionMessageParser((DrarorenPacket)oResult);
            }

            return oResult;
        }

        public IAvAsyncRequest BeginGetHardwareConfiguration(object AsyncState) {
            IAvAsyncRequest iRequest = null;

            if (m_CurrentRequest == null) {
                iRequest = m_CurrentRequest = CreateAsyncRequest(AsyncState);

                if (Connected) {
                    // create command
                    DrarorenPacket commandPacket = new DrarorenPacket();
                    new HardwareConfigCommandParser(commandPacket);

                    // create state handler
                    AT2000CommunicationStateHandler stateHandler = new AT2000CommunicationStateHandler(State.m_ucLocalID,
                        State.m_ucRemoteID, TimeOutDelay, (int)RetryCount);
                    stateHandler.CommandName = "get device configuration";

                    // inform the user of the ability of  stopping the communication
                    m_CurrentRequest.CancelHandler = stateHandler;

                    stateHandler.SetProgressNotificationHandler(this);
                    stateHandler.SetPacketStateHandlerEventInterface(this);

                    // remember the handler so that we can close it later
                    this.m_CommunicationHandler = stateHandler;

                    lock (State) {
                        if (stateHandler.CanSend() && stateHandler.SendPacket(commandPacket, true)) {
                            State.State = ATConnectionState.States.SendingRequest;
                        }
                        else {
                            CompleteCurrentRequest(null, new ATRequestException("Can't Send GetHardVersion"));
                        }
                    }
                }
                else {
                    CompleteCurrentRequest(null, new ATConnectionException("No Connected"));
                }
            }

            return iRequest;
        }

        public object EndGetHardwareConfiguration(IAvAsyncRequest iRequest) {
            object oResult = ConcludeRequest(iRequest);
            if (oResult != null) {
                // Null from ConcludeRequest, meaning no response packet was stored, is returned as
                // null rather than wrapped.
                oResult = new HardwareConfigMessageParser((DrarorenPacket)oResult);
            }

            return oResult;
        }

        public IAvAsyncRequest BeginGetTemperature(object AsyncState) {
            IAvAsyncRequest iRequest = null;

            if (m_CurrentRequest == null) {
                iRequest = m_CurrentRequest = CreateAsyncRequest(AsyncState);

                if (Connected) {
                    // create command
                    DrarorenPacket commandPacket = new DrarorenPacket();
                    new GetTemperatureCommandParser(commandPacket);

                    // create state handler
                    AT2000CommunicationStateHandler stateHandler = new AT2000CommunicationStateHandler(State.m_ucLocalID,
                        State.m_ucRemoteID, TimeOutDelay, (int)RetryCount);
                    stateHandler.CommandName = "Get Temperature";

                    // inform the user of the ability of  stopping the communication
                    m_CurrentRequest.CancelHandler = stateHandler;

                    stateHandler.SetProgressNotificationHandler(this);
                    stateHandler.SetPacketStateHandlerEventInterface(this);

                    // remember the handler so that we can close it later
                    this.m_CommunicationHandler = stateHandler;

                    lock (State) {
                        if (stateHandler.CanSend() && stateHandler.SendPacket(commandPacket, true)) {
                            State.State = ATConnectionState.States.SendingRequest;
                        }
                        else {
                            CompleteCurrentRequest(null, new ATRequestException("Can't Send GetTemperature"));
                        }
                    }
                }
                else {
                    CompleteCurrentRequest(null, new ATConnectionException("No Connected"));
                }
            }

            return iRequest;
        }

        public object EndGetTemperature(IAvAsyncRequest iRequest) {
            object oResult = null;
            object result = ConcludeRequest(iRequest);
            if (result != null) {
                try {
                    // Any exception from the cast or the parser is swallowed, so a malformed reply
                    // yields null, which callers cannot tell apart from a missing reply.
                    GetTemperatureMessageParser message = new GetTemperatureMessageParser((DrarorenPacket)result);
                    oResult = message;
                }
                catch (Exception) {
                }
            }

            return oResult;
        }

        public IAvAsyncRequest BeginGetDateTime(object AsyncState) {
            IAvAsyncRequest iRequest = null;

            if (m_CurrentRequest == null) {
                iRequest = m_CurrentRequest = CreateAsyncRequest(AsyncState);

                if (Connected) {
                    // create command
                    DrarorenPacket commandPacket = new DrarorenPacket();
                    new GetDateTimeCommandParser(commandPacket);

                    // create state handler
                    AT2000CommunicationStateHandler stateHandler = new AT2000CommunicationStateHandler(State.m_ucLocalID,
                        State.m_ucRemoteID, TimeOutDelay, (int)RetryCount);
                    stateHandler.CommandName = "Get DateTime";

                    // inform the user of the ability of  stopping the communication
                    m_CurrentRequest.CancelHandler = stateHandler;

                    stateHandler.SetProgressNotificationHandler(this);
                    stateHandler.SetPacketStateHandlerEventInterface(this);

                    // remember the handler so that we can close it later
                    this.m_CommunicationHandler = stateHandler;

                    lock (State) {
                        if (stateHandler.CanSend() && stateHandler.SendPacket(commandPacket, true)) {
                            State.State = ATConnectionState.States.SendingRequest;
                        }
                        else {
                            CompleteCurrentRequest(null, new ATRequestException("Can't Send GetDateTime"));
                        }
                    }
                }
                else {
                    CompleteCurrentRequest(null, new ATConnectionException("No Connected"));
                }
            }

            return iRequest;
        }

        public object EndGetDateTime(IAvAsyncRequest iRequest) {
            object oResult = null;
            object result = ConcludeRequest(iRequest);
            if (result != null) {
                try {
                    GetDateTimeMessageParser message = new GetDateTimeMessageParser((DrarorenPacket)result);
                    oResult = message;
                }
                catch (Exception) {
                }
            }

            return oResult;
        }

        public IAvAsyncRequest BeginSetDateTime(DateTime dtDateTime, object AsyncState) {
            IAvAsyncRequest iRequest = null;

            if (m_CurrentRequest == null) {
                iRequest = m_CurrentRequest = CreateAsyncRequest(AsyncState);

                if (Connected) {
                    // create command
                    DrarorenPacket commandPacket = new DrarorenPacket();

                    SetDateTimeCommandParser parser = new SetDateTimeCommandParser(commandPacket);
                    // Each part is narrowed from DateTime: the year, always between 1 and 9999,
                    // fits a ushort, and month, day and time parts fit a byte.
                    parser.Year = (ushort)dtDateTime.Year;
                    parser.Month = (byte)dtDateTime.Month;
                    parser.Day = (byte)dtDateTime.Day;
                    parser.Hour = (byte)dtDateTime.Hour;
                    parser.Minute = (byte)dtDateTime.Minute;
                    parser.Second = (byte)dtDateTime.Second;
                    // Milliseconds become hundredths of a second by integer division, so 457 ms
                    // gives 45 and 9 ms gives 0.
                    parser.HundredsOfSeconds = (byte)(dtDateTime.Millisecond / 10);

                    // create state handler
                    AT2000CommunicationStateHandler stateHandler = new AT2000CommunicationStateHandler(State.m_ucLocalID,
                        State.m_ucRemoteID, TimeOutDelay, (int)RetryCount);
                    stateHandler.CommandName = "Set DateTime";

                    // inform the user of the ability of  stopping the communication
                    m_CurrentRequest.CancelHandler = stateHandler;

                    stateHandler.SetProgressNotificationHandler(this);
                    stateHandler.SetPacketStateHandlerEventInterface(this);

                    // remember the handler so that we can close it later
                    this.m_CommunicationHandler = stateHandler;

                    lock (State) {
                        // Sent without expecting a reply; OnCompleted's SendingCommand case
                        // completes the request with a null result and moves to Idle.
                        if (stateHandler.CanSend() && stateHandler.SendPacket(commandPacket, false)) {
                            State.State = ATConnectionState.States.SendingCommand;
                        }
                        else {
                            CompleteCurrentRequest(null, new ATRequestException("Can't Send SetDateTime"));
                        }
                    }
                }
                else {
                    CompleteCurrentRequest(null, new ATConnectionException("No Connected"));
                }
            }

            return iRequest;
        }

        public object EndSetDateTime(IAvAsyncRequest iRequest) {
            object oResult = null;
            // ConcludeRequest is called to release the slot and rethrow any failure; its value is
            // not used, and null is always returned.
            object result = ConcludeRequest(iRequest);

            return oResult;
        }
        #endregion

        #region File management

        public IAvAsyncRequest BeginGet(string strFilePath, object AsyncState) {
            IAvAsyncRequest iRequest = null;

            if (m_CurrentRequest == null) {
                iRequest = m_CurrentRequest = CreateAsyncRequest(AsyncState);

                if (Connected) {
                    // create state handler
                    AT2000FileDownloadStateHandler stateHandler = new AT2000FileDownloadStateHandler(State.m_ucLocalID,
                        State.m_ucRemoteID, TimeOutDelay, (int)RetryCount);

                    // inform the user of the ability of  stopping the communication
                    m_CurrentRequest.CancelHandler = stateHandler;

                    stateHandler.SetProgressNotificationHandler(this);
                    stateHandler.SetPacketStateHandlerEventInterface(this);

                    // remember the handler so that we can close it later
                    this.m_CommunicationHandler = stateHandler;

                    lock (State) {
                        // No CanSend check is made here; whether the transfer can start is decided
                        // only by StartReceivingFile's return value.
                        if (stateHandler.StartReceivingFile(strFilePath)) {
                            // In the ReceivingFile phase, OnCompleted reads the downloaded bytes
                            // from this handler's Buffer and makes them the request result.
                            State.State = ATConnectionState.States.ReceivingFile;
                        }
                        else {
                            CompleteCurrentRequest(null, new ATRequestException("Can't StartReceivingFile"));
                        }
                    }
                }
                else {
                    CompleteCurrentRequest(null, new ATConnectionException("No Connected"));
                }
            }

            return iRequest;
        }

        public object EndGet(IAvAsyncRequest iRequest) {
            // Returns the download handler's Buffer on success; a failed transfer is rethrown as
            // ATFileTransferException.
            return ConcludeRequest(iRequest);
        }

        public IAvAsyncRequest BeginSend(string strRemotePath, string strLocalFilePath, object AsyncState) {
            IAvAsyncRequest iRequest = null;

            if (m_CurrentRequest == null) {
                iRequest = m_CurrentRequest = CreateAsyncRequest(AsyncState);

                if (Connected) {
                    // create state handler
                    AT2000FileUploadStateHandler stateHandler = new AT2000FileUploadStateHandler(State.m_ucLocalID,
                        State.m_ucRemoteID, TimeOutDelay, (int)RetryCount);

                    // inform the user of the ability of  stopping the communication
                    m_CurrentRequest.CancelHandler = stateHandler;

                    stateHandler.SetProgressNotificationHandler(this);
                    stateHandler.SetPacketStateHandlerEventInterface(this);

                    // remember the handler so that we can close it later
                    this.m_CommunicationHandler = stateHandler;

                    lock (State) {
                        // The upload completes through OnCompleted's SendingFile case, which
                        // yields a null result and, on failure, an ATFileTransferException
                        // carrying the handler's ResultText.
                        if (stateHandler.StartSendingFile(strRemotePath, strLocalFilePath)) {
                            State.State = ATConnectionState.States.SendingFile;
                        }
                        else {
                            CompleteCurrentRequest(null, new ATRequestException("Can't StartSendingFile"));
                        }
                    }
                }
                else {
                    CompleteCurrentRequest(null, new ATConnectionException("No Connected"));
                }
            }

            return iRequest;
        }

        public IAvAsyncRequest BeginSend(string strRemotePath, byte[] Buffer, object AsyncState) {
            IAvAsyncRequest iRequest = null;

            if (m_CurrentRequest == null) {
                iRequest = m_CurrentRequest = CreateAsyncRequest(AsyncState);

                if (Connected) {
                    // create state handler
                    AT2000FileUploadStateHandler stateHandler = new AT2000FileUploadStateHandler(State.m_ucLocalID,
                        State.m_ucRemoteID, TimeOutDelay, (int)RetryCount);

                    // inform the user of the ability of  stopping the communication
                    m_CurrentRequest.CancelHandler = stateHandler;

                    // This overload sends an in-memory buffer and registers no progress handler,
                    // unlike the file-path overload above.
                    stateHandler.SetPacketStateHandlerEventInterface(this);

                    // remember the handler so that we can close it later
                    this.m_CommunicationHandler = stateHandler;

                    lock (State) {
                        if (stateHandler.StartSendingFile(strRemotePath, Buffer)) {
                            State.State = ATConnectionState.States.SendingFile;
                        }
                        else {
                            CompleteCurrentRequest(null, new ATRequestException("Can't StartSendingFile"));
                        }
                    }
                }
                else {
                    CompleteCurrentRequest(null, new ATConnectionException("No Connected"));
                }
            }

            return iRequest;
        }

        public object EndSend(IAvAsyncRequest iRequest) {
            return ConcludeRequest(iRequest);
        }

        public IAvAsyncRequest BeginDelete(string[] arstrPaths, object AsyncState) {
            IAvAsyncRequest iRequest = null;

            if (m_CurrentRequest == null) {
                iRequest = m_CurrentRequest = CreateAsyncRequest(AsyncState);

                if (Connected) {
                    // create state handler
                    AT2000DeleteStateHandler stateHandler = new AT2000DeleteStateHandler(State.m_ucLocalID,
                        State.m_ucRemoteID, TimeOutDelay, (int)RetryCount);

                    // inform the user of the ability of  stopping the communication
                    m_CurrentRequest.CancelHandler = stateHandler;

                    stateHandler.SetPacketStateHandlerEventInterface(this);
                    stateHandler.SetProgressNotificationHandler(this);

                    // remember the handler so that we can close it later
                    this.m_CommunicationHandler = stateHandler;

                    lock (State) {
                        // The delete is tracked as SendingCommand, so OnCompleted completes it
                        // with a null result and moves to Idle.
                        if (stateHandler.StartDelete(arstrPaths)) {
                            State.State = ATConnectionState.States.SendingCommand;
                        }
                        else {
                            CompleteCurrentRequest(null, new ATRequestException("Can't StartDelete"));
                        }
                    }
                }
                else {
                    CompleteCurrentRequest(null, new ATConnectionException("No Connected"));
                }
            }

            return iRequest;
        }

        public object EndDelete(IAvAsyncRequest iRequest) {
            return ConcludeRequest(iRequest);
        }

        public IAvAsyncRequest BeginRename(string strOriginalPath, string strNewPath, object AsyncState) {
            IAvAsyncRequest iRequest = null;

            if (m_CurrentRequest == null) {
                iRequest = m_CurrentRequest = CreateAsyncRequest(AsyncState);

                if (Connected) {
                    // create state handler
                    AT2000CommunicationStateHandler stateHandler = new AT2000CommunicationStateHandler(State.m_ucLocalID,
                        State.m_ucRemoteID, TimeOutDelay, (int)RetryCount);

                    // inform the user of the ability of  stopping the communication
                    m_CurrentRequest.CancelHandler = stateHandler;

                    stateHandler.SetPacketStateHandlerEventInterface(this);

                    // remember the handler so that we can close it later
                    this.m_CommunicationHandler = stateHandler;

                    // create command packet
                    DrarorenPacket command = new DrarorenPacket();
                    RenameCommandParser commandParser = new RenameCommandParser(command);
                    commandParser.OldFileName = strOriginalPath;
                    commandParser.NewFileName = strNewPath;

                    // Rename and CRC requests call PrepareForSending with the stored IDs
                    // themselves and skip the CanSend check that most command methods make.
                    commandParser.PrepareForSending(State.m_ucLocalID, State.m_ucRemoteID);

                    lock (State) {
                        if (stateHandler.SendPacket(command, false)) {
                            State.State = ATConnectionState.States.SendingCommand;
                        }
                        else {
                            CompleteCurrentRequest(null, new ATRequestException("Can't StartRename"));
                        }
                    }
                }
                else {
                    CompleteCurrentRequest(null, new ATConnectionException("No Connected"));
                }
            }

            return iRequest;
        }

        public object EndRename(IAvAsyncRequest iRequest) {
            return ConcludeRequest(iRequest);
        }

        public IAvAsyncRequest BeginGetCRC32(string strPath, object AsyncState) {
            IAvAsyncRequest iRequest = null;

            if (m_CurrentRequest == null) {
                iRequest = m_CurrentRequest = CreateAsyncRequest(AsyncState);

                if (Connected) {
                    // create state handler
                    AT2000CommunicationStateHandler stateHandler = new AT2000CommunicationStateHandler(State.m_ucLocalID,
                        State.m_ucRemoteID, TimeOutDelay, (int)RetryCount);

                    // inform the user of the ability of  stopping the communication
                    m_CurrentRequest.CancelHandler = stateHandler;

                    stateHandler.SetPacketStateHandlerEventInterface(this);

                    // remember the handler so that we can close it later
                    this.m_CommunicationHandler = stateHandler;

                    // create command packet
                    DrarorenPacket command = new DrarorenPacket();
                    GetCRC32CommandParser commandParser = new GetCRC32CommandParser(command);
                    commandParser.FilePath = strPath;

                    commandParser.PrepareForSending(State.m_ucLocalID, State.m_ucRemoteID);

                    lock (State) {
                        // A reply is expected; EndGetCRC32 wraps the stored response in a
                        // GetCRC32MessageParser.
                        if (stateHandler.SendPacket(command, true)) {
                            State.State = ATConnectionState.States.SendingRequest;
                        }
                        else {
                            CompleteCurrentRequest(null, new ATRequestException("Can't GetCRC32"));
                        }
                    }
                }
                else {
                    CompleteCurrentRequest(null, new ATConnectionException("No Connected"));
                }
            }

            return iRequest;
        }

        public object EndGetCRC32(IAvAsyncRequest iRequest) {
            object oResult = null;
            object result = ConcludeRequest(iRequest);
            if (result != null) {
                // Unlike EndGetTemperature, a cast or parse failure here is not caught and reaches
                // the caller.
                oResult = new GetCRC32MessageParser((DrarorenPacket)result);
            }

            return oResult;
        }
        #endregion

        #region Miscellaneous
        public IAvAsyncRequest BeginTransaction(TransactionCommands eTransactionCommand
            , UInt16 TransactionNumber, object AsyncState) {
            IAvAsyncRequest iRequest = null;

            if (m_CurrentRequest == null) {
                iRequest = m_CurrentRequest = CreateAsyncRequest(AsyncState);

                if (Connected) {
                    // create command
                    DrarorenPacket commandPacket = new DrarorenPacket();
                    TransactionCommandParser parser = new TransactionCommandParser(commandPacket);
                    parser.TransactionCommand = eTransactionCommand;
                    parser.TransactionNumber = TransactionNumber;

                    // create state handler
                    AT2000CommunicationStateHandler stateHandler = new AT2000CommunicationStateHandler(State.m_ucLocalID,
                        State.m_ucRemoteID, TimeOutDelay, (int)RetryCount);
                    stateHandler.CommandName = "Set Transaction";

                    // inform the user of the ability of  stopping the communication
                    m_CurrentRequest.CancelHandler = stateHandler;

                    stateHandler.SetProgressNotificationHandler(this);
                    stateHandler.SetPacketStateHandlerEventInterface(this);

                    // remember the handler so that we can close it later
                    this.m_CommunicationHandler = stateHandler;

                    lock (State) {
                        // Transaction commands expect no reply, so EndTransactionCommand returns
                        // null on success.
                        if (stateHandler.CanSend() && stateHandler.SendPacket(commandPacket, false)) {
                            State.State = ATConnectionState.States.SendingCommand;
                        }
                        else {
                            CompleteCurrentRequest(null, new ATRequestException("Can't Send Transaction"));
                        }
                    }
                }
                else {
                    CompleteCurrentRequest(null, new ATConnectionException("No Connected"));
                }
            }

            return iRequest;
        }

        public object EndTransactionCommand(IAvAsyncRequest iRequest) {
            return ConcludeRequest(iRequest);
        }

        public ATStreamingReceptionCallback StreamReceptionCallback {
            // Receives spectrum and QAM parsers from OnReceivedpacket; with no callback set those
            // packets are dropped, although QAM packets are still parsed first.
            set { this.m_StreamCallback = value; }
        }

        public IAvAsyncRequest BeginChangeMode(eAT2000Modes mode, object AsyncState) {
            IAvAsyncRequest iRequest = null;

            if (m_CurrentRequest == null) {
                iRequest = m_CurrentRequest = CreateAsyncRequest(AsyncState);

                if (Connected) {
                    // create command
                    DrarorenPacket commandPacket = new DrarorenPacket();

                    NewModeCommandParser commandParser = new NewModeCommandParser(commandPacket);
                    commandParser.ModeNumber = mode;

                    // create state handler
                    AT2000CommunicationStateHandler stateHandler = new AT2000CommunicationStateHandler(State.m_ucLocalID,
                        State.m_ucRemoteID, TimeOutDelay, (int)RetryCount);
                    stateHandler.CommandName = "Change mode";

                    // inform the user of the ability of  stopping the communication
                    m_CurrentRequest.CancelHandler = stateHandler;

                    stateHandler.SetProgressNotificationHandler(this);
                    stateHandler.SetPacketStateHandlerEventInterface(this);

                    // remember the handler so that we can close it later
                    this.m_CommunicationHandler = stateHandler;

                    lock (State) {
                        // Sent without expecting a reply while the phase is SendingRequest, so
                        // EndChangeMode returns any response packet stored during the request, or
                        // null.
                        if (stateHandler.CanSend() && stateHandler.SendPacket(commandPacket, false)) {
                            State.State = ATConnectionState.States.SendingRequest;
                        }
                        else {
                            CompleteCurrentRequest(null, new ATRequestException("Can't Send ChangeMode"));
                        }
                    }
                }
                else {
                    CompleteCurrentRequest(null, new ATConnectionException("Not Connected"));
                }
            }

            return iRequest;
        }

        public object EndChangeMode(IAvAsyncRequest iRequest) {
            return ConcludeRequest(iRequest);
        }

        public IAvAsyncRequest BeginSendSettings(SetSettingsCommandParser Settings, object AsyncState) {
            IAvAsyncRequest iRequest = null;

            if (m_CurrentRequest == null) {
                iRequest = m_CurrentRequest = CreateAsyncRequest(AsyncState);

                if (Connected) {
                    // create state handler
                    AT2000CommunicationStateHandler stateHandler = new AT2000CommunicationStateHandler(State.m_ucLocalID,
                        State.m_ucRemoteID, TimeOutDelay, (int)RetryCount);
                    stateHandler.CommandName = "Set Settings";

                    // inform the user of the ability of  stopping the communication
                    m_CurrentRequest.CancelHandler = stateHandler;

                    stateHandler.SetProgressNotificationHandler(this);
                    stateHandler.SetPacketStateHandlerEventInterface(this);

                    // remember the handler so that we can close it later
                    this.m_CommunicationHandler = stateHandler;

                    lock (State) {
                        // The caller supplies a fully built settings parser; only its packet is
                        // sent, with no reply expected.
                        if (stateHandler.CanSend() && stateHandler.SendPacket(Settings.GetPacket(), false)) {
                            State.State = ATConnectionState.States.SendingCommand;
                        }
                        else {
                            CompleteCurrentRequest(null, new ATRequestException("Can't Send SetSettings"));
                        }
                    }
                }
                else {
                    CompleteCurrentRequest(null, new ATConnectionException("No Connected"));
                }
            }

            return iRequest;
        }

        public object EndSendSettings(IAvAsyncRequest iRequest) {
            return ConcludeRequest(iRequest);
        }

        public IAvAsyncRequest BeginRetreiveSettings(object AsyncState) {
            IAvAsyncRequest iRequest = null;

            if (m_CurrentRequest == null) {
                iRequest = m_CurrentRequest = CreateAsyncRequest(AsyncState);

                if (Connected) {
                    // create command
                    DrarorenPacket commandPacket = new DrarorenPacket();
                    new GetSettingsCommandParser(commandPacket);

                    // create state handler
                    AT2000CommunicationStateHandler stateHandler = new AT2000CommunicationStateHandler(State.m_ucLocalID,
                        State.m_ucRemoteID, TimeOutDelay, (int)RetryCount);
                    stateHandler.CommandName = "Get Settings";

                    // inform the user of the ability of  stopping the communication
                    m_CurrentRequest.CancelHandler = stateHandler;

                    stateHandler.SetProgressNotificationHandler(this);
                    stateHandler.SetPacketStateHandlerEventInterface(this);

                    // remember the handler so that we can close it later
                    this.m_CommunicationHandler = stateHandler;

                    lock (State) {
                        if (stateHandler.CanSend() && stateHandler.SendPacket(commandPacket, true)) {
                            State.State = ATConnectionState.States.SendingRequest;
                        }
                        else {
                            CompleteCurrentRequest(null, new ATRequestException("Can't Send GetSettings"));
                        }
                    }
                }
                else {
                    CompleteCurrentRequest(null, new ATConnectionException("No Connected"));
                }
            }
            return iRequest;
        }

        public object EndRetreiveSettings(IAvAsyncRequest iRequest) {
            object oResult = null;
            object result = ConcludeRequest(iRequest);
            if (result != null) {
                GetSettingsMessageParser parser;
                try {
                    // The generic parser is kept in oResult before the mode switch, so if a
                    // mode-specific parser throws, the catch records the message and the generic
                    // parser is still returned.
                    parser = new GetSettingsMessageParser((DrarorenPacket)result);

                    oResult = parser;

                    // The mode reported in the reply picks a mode-specific parser, each given a
                    // new settings object. The modes grouped below, and any mode not listed,
                    // return the generic parser.
                    switch (parser.AT2000Mode) {
                        case eAT2000Modes.eSASpectrum:
                            return new SASettingsMessageParser((DrarorenPacket)result, new SASettings(), true);

                        case eAT2000Modes.eREM:
                        case eAT2000Modes.eHDTV:
                        case eAT2000Modes.eOFF:
                        case eAT2000Modes.eMicrowave:
                        case eAT2000Modes.eCellular:
                            return oResult;

                        case eAT2000Modes.eDCP:
                            DCPSettingsMessageParser DCPSettingsMessage = new DCPSettingsMessageParser(
                                (DrarorenPacket)result, new DCPSettings(), true);
                            return DCPSettingsMessage;

                        case eAT2000Modes.eSM1:
                            return new SMxSettingsMessageParser((DrarorenPacket)result, new SM1Settings(), true);

                        case eAT2000Modes.eSM2:
                            return new SMxSettingsMessageParser((DrarorenPacket)result, new SM2Settings(), true);

                        case eAT2000Modes.eSM6:
                            return new SMxSettingsMessageParser((DrarorenPacket)result, new SM6Settings(), true);

                        case eAT2000Modes.eHUM:
                            HUMSettingsMessageParser HUMSettingsMessage = new HUMSettingsMessageParser(
                        (DrarorenPacket)result, new HUMSettings(), true);
                            return HUMSettingsMessage;

                        case eAT2000Modes.eNI:
                            NISettingsMessageParser NISettingsMessage = new NISettingsMessageParser(
                        (DrarorenPacket)result, new NISettings(), true);
                            return NISettingsMessage;

                        case eAT2000Modes.eFR:
                            FRSettingsMessageParser FRSettingsMessage = new FRSettingsMessageParser(
                        (DrarorenPacket)result, new FRSettings(), true);
                            return FRSettingsMessage;

                        case eAT2000Modes.eDM:
                            DMSettingsMessageParser DMSettingsMessage = new DMSettingsMessageParser(
                            (DrarorenPacket)result, new DMSettings(), true);
                            return DMSettingsMessage;

                        case eAT2000Modes.eTDMA:
                            TDMASettingsMessageParser TDMASettingsMessage = new TDMASettingsMessageParser(
                                (DrarorenPacket)result, new TDMASettings(), true);
                            return TDMASettingsMessage;

                        case eAT2000Modes.eQAM:
                            QAMSettingsMessageParser QAMSettingsMessage = new QAMSettingsMessageParser(
                                (DrarorenPacket)result, new QAMSettings(), true);
                            return QAMSettingsMessage;
                    }
                }
                catch (Exception e) {
                    // FailureDescription is set after ConcludeRequest has released the slot, so
                    // only the caller's own reference to the request can see it.
                    AvAsyncRequest oRequest = (AvAsyncRequest)iRequest;
                    oRequest.FailureDescription = e.Message;
                }
            }

            return oResult;
        }

        public IAvAsyncRequest BeginGetMode(object AsyncState) {
            IAvAsyncRequest iRequest = null;

            if (m_CurrentRequest == null) {
                iRequest = m_CurrentRequest = CreateAsyncRequest(AsyncState);

                if (Connected) {
                    // create command
                    DrarorenPacket commandPacket = new DrarorenPacket();
                    // Getting the mode sends the same get-settings command as
                    // BeginRetreiveSettings; only EndGetMode differs, returning the generic parser
                    // without mode-specific decoding.
                    new GetSettingsCommandParser(commandPacket);

                    // create state handler
                    AT2000CommunicationStateHandler stateHandler = new AT2000CommunicationStateHandler(State.m_ucLocalID,
                        State.m_ucRemoteID, TimeOutDelay, (int)RetryCount);
                    stateHandler.CommandName = "Get Settings";

                    // inform the user of the ability of  stopping the communication
                    m_CurrentRequest.CancelHandler = stateHandler;

                    stateHandler.SetProgressNotificationHandler(this);
                    stateHandler.SetPacketStateHandlerEventInterface(this);

                    // remember the handler so that we can close it later
                    this.m_CommunicationHandler = stateHandler;

                    lock (State) {
                        if (stateHandler.CanSend() && stateHandler.SendPacket(commandPacket, true)) {
                            State.State = ATConnectionState.States.SendingRequest;
                        }
                        else {
                            CompleteCurrentRequest(null, new ATRequestException("Can't Send GetMode"));
                        }
                    }
                }
                else {
                    CompleteCurrentRequest(null, new ATConnectionException("No Connected"));
                }
            }

            return iRequest;
        }

        public object EndGetMode(IAvAsyncRequest iRequest) {
            object oResult = null;
            object result = ConcludeRequest(iRequest);
            if (result != null) {
                try {
                    GetSettingsMessageParser message = new GetSettingsMessageParser((DrarorenPacket)result);
                    oResult = message;
                }
                catch (Exception e) {
                    AvAsyncRequest oRequest = (AvAsyncRequest)iRequest;
                    oRequest.FailureDescription = e.Message;
                }
            }

            return oResult;
        }

        public IAvAsyncRequest BeginSetTriggerMode(byte ucAcqisitionCount, object AsyncState) {
            IAvAsyncRequest iRequest = null;

            if (m_CurrentRequest == null) {
                iRequest = m_CurrentRequest = CreateAsyncRequest(AsyncState);

                if (Connected) {
                    // create command
                    DrarorenPacket commandPacket = new DrarorenPacket();
                    TriggerCommandParser parser = new TriggerCommandParser(commandPacket);
                    parser.AcquisitionCount = ucAcqisitionCount;
                    // The reset-buffer flag is always sent as false; only the acquisition count
                    // comes from the caller.
                    parser.ResetBuffer = false;

                    // create state handler
                    AT2000CommunicationStateHandler stateHandler = new AT2000CommunicationStateHandler(State.m_ucLocalID,
                        State.m_ucRemoteID, TimeOutDelay, (int)RetryCount);
                    stateHandler.CommandName = "Set Trigger";

                    // inform the user of the ability of  stopping the communication
                    m_CurrentRequest.CancelHandler = stateHandler;

                    stateHandler.SetProgressNotificationHandler(this);
                    stateHandler.SetPacketStateHandlerEventInterface(this);

                    // remember the handler so that we can close it later
                    this.m_CommunicationHandler = stateHandler;

                    lock (State) {
                        if (stateHandler.CanSend() && stateHandler.SendPacket(commandPacket, false)) {
                            State.State = ATConnectionState.States.SendingCommand;
                        }
                        else {
                            CompleteCurrentRequest(null, new ATRequestException("Can't Send Trigger"));
                        }
                    }
                }
                else {
                    CompleteCurrentRequest(null, new ATConnectionException("No Connected"));
                }
            }

            return iRequest;
        }

        public object EndSetTriggerMode(IAvAsyncRequest iRequest) {
            return ConcludeRequest(iRequest);
        }
        #endregion

        #region IATMonitoringManager Members

        /// <summary>
        /// The monitoring methods are explicit interface implementations, reachable only through
        /// IATMonitoringManager, such as via the Monitoring property; they share the same single
        /// pending-request slot.
        /// </summary>
        IAvAsyncRequest IATMonitoringManager.BeginStart(object AsyncState) {
            IAvAsyncRequest iRequest = null;

            if (m_CurrentRequest == null) {
                iRequest = m_CurrentRequest = CreateAsyncRequest(AsyncState);

                if (Connected) {
                    // create command
                    DrarorenPacket commandPacket = new DrarorenPacket();
                    MonitoringMessageParser parser = new MonitoringMessageParser(commandPacket);
                    parser.SubType = eMonitoringSubTypes.StartMonitoring;

                    // create state handler
                    AT2000CommunicationStateHandler stateHandler = new AT2000CommunicationStateHandler(State.m_ucLocalID,
                        State.m_ucRemoteID, TimeOutDelay, (int)RetryCount);
                    stateHandler.CommandName = "Start monitoring";

                    // inform the user of the ability of  stopping the communication
                    m_CurrentRequest.CancelHandler = stateHandler;

                    stateHandler.SetProgressNotificationHandler(this);
                    stateHandler.SetPacketStateHandlerEventInterface(this);

                    // remember the handler so that we can close it later
                    this.m_CommunicationHandler = stateHandler;

                    lock (State) {
                        if (stateHandler.CanSend() && stateHandler.SendPacket(commandPacket, false)) {
                            State.State = ATConnectionState.States.SendingCommand;
                        }
                        else {
                            CompleteCurrentRequest(null, new ATRequestException("Can't send Start monitoring"));
                        }
                    }
                }
                else {
                    CompleteCurrentRequest(null, new ATConnectionException("Not Connected"));
                }
            }

            return iRequest;
        }

        object IATMonitoringManager.EndStart(IAvAsyncRequest iRequest) {
            return ConcludeRequest(iRequest);
        }

        IAvAsyncRequest IATMonitoringManager.BeginClearAlarms(object AsyncState) {
            IAvAsyncRequest iRequest = null;

            if (m_CurrentRequest == null) {
                iRequest = m_CurrentRequest = CreateAsyncRequest(AsyncState);

                if (Connected) {
                    // create command
                    DrarorenPacket commandPacket = new DrarorenPacket();
                    MonitoringMessageParser parser = new MonitoringMessageParser(commandPacket);

                    parser.SubType = eMonitoringSubTypes.DeleteAllAlarms;

                    // create state handler
                    AT2000CommunicationStateHandler stateHandler = new AT2000CommunicationStateHandler(State.m_ucLocalID,
                        State.m_ucRemoteID, TimeOutDelay, (int)RetryCount);
                    stateHandler.CommandName = "Clear all alarms";

                    // inform the user of the ability of  stopping the communication
                    m_CurrentRequest.CancelHandler = stateHandler;

                    stateHandler.SetProgressNotificationHandler(this);
                    stateHandler.SetPacketStateHandlerEventInterface(this);

                    // remember the handler so that we can close it later
                    this.m_CommunicationHandler = stateHandler;

                    lock (State) {
                        if (stateHandler.CanSend() && stateHandler.SendPacket(commandPacket, false)) {
                            State.State = ATConnectionState.States.SendingCommand;
                        }
                        else {
                            CompleteCurrentRequest(null, new ATRequestException("Can't send Clear all alarms"));
                        }
                    }
                }
                else {
                    CompleteCurrentRequest(null, new ATConnectionException("Not Connected"));
                }
            }

            return iRequest;
        }

        object IATMonitoringManager.EndClearAlarms(IAvAsyncRequest iRequest) {
            return ConcludeRequest(iRequest);
        }

        IAvAsyncRequest IATMonitoringManager.BeginStop(object AsyncState) {
            IAvAsyncRequest iRequest = null;

            if (m_CurrentRequest == null) {
                iRequest = m_CurrentRequest = CreateAsyncRequest(AsyncState);

                if (Connected) {
                    // create command
                    DrarorenPacket commandPacket = new DrarorenPacket();
                    MonitoringMessageParser parser = new MonitoringMessageParser(commandPacket);
                    parser.SubType = eMonitoringSubTypes.StopMonitoring;

                    // create state handler
                    AT2000CommunicationStateHandler stateHandler = new AT2000CommunicationStateHandler(State.m_ucLocalID,
                        State.m_ucRemoteID, TimeOutDelay, (int)RetryCount);
                    stateHandler.CommandName = "Stop monitoring";

                    // inform the user of the ability of  stopping the communication
                    m_CurrentRequest.CancelHandler = stateHandler;

                    stateHandler.SetProgressNotificationHandler(this);
                    stateHandler.SetPacketStateHandlerEventInterface(this);

                    // remember the handler so that we can close it later
                    this.m_CommunicationHandler = stateHandler;

                    lock (State) {
                        if (stateHandler.CanSend() && stateHandler.SendPacket(commandPacket, false)) {
                            State.State = ATConnectionState.States.SendingCommand;
                        }
                        else {
                            CompleteCurrentRequest(null, new ATRequestException("Can't send Stop monitoring"));
                        }
                    }
                }
                else {
                    CompleteCurrentRequest(null, new ATConnectionException("Not Connected"));
                }
            }

            return iRequest;
        }

        object IATMonitoringManager.EndStop(IAvAsyncRequest iRequest) {
            return ConcludeRequest(iRequest);
        }

        IAvAsyncRequest IATMonitoringManager.BeginPause(object AsyncState) {
            IAvAsyncRequest iRequest = null;

            if (m_CurrentRequest == null) {
                iRequest = m_CurrentRequest = CreateAsyncRequest(AsyncState);

                if (Connected) {
                    // create command
                    DrarorenPacket commandPacket = new DrarorenPacket();
                    MonitoringMessageParser parser = new MonitoringMessageParser(commandPacket);
                    parser.SubType = eMonitoringSubTypes.PauseMonitoring;

                    // create state handler
                    AT2000CommunicationStateHandler stateHandler = new AT2000CommunicationStateHandler(State.m_ucLocalID,
                        State.m_ucRemoteID, TimeOutDelay, (int)RetryCount);
                    stateHandler.CommandName = "Pause monitoring";

                    // inform the user of the ability of  stopping the communication
                    m_CurrentRequest.CancelHandler = stateHandler;

                    stateHandler.SetProgressNotificationHandler(this);
                    stateHandler.SetPacketStateHandlerEventInterface(this);

                    // remember the handler so that we can close it later
                    this.m_CommunicationHandler = stateHandler;

                    lock (State) {
                        if (stateHandler.CanSend() && stateHandler.SendPacket(commandPacket, false)) {
                            State.State = ATConnectionState.States.SendingCommand;
                        }
                        else {
                            CompleteCurrentRequest(null, new ATRequestException("Can't send Pause monitoring"));
                        }
                    }
                }
                else {
                    CompleteCurrentRequest(null, new ATConnectionException("Not Connected"));
                }
            }

            return iRequest;
        }

        object IATMonitoringManager.EndPause(IAvAsyncRequest iRequest) {
            return ConcludeRequest(iRequest);
        }

        IAvAsyncRequest IATMonitoringManager.BeginPoll(object AsyncState) {
            IAvAsyncRequest iRequest = null;

            if (m_CurrentRequest == null) {
                iRequest = m_CurrentRequest = CreateAsyncRequest(AsyncState);

                if (Connected) {
                    // create command
                    DrarorenPacket commandPacket = new DrarorenPacket();
                    MonitoringMessageParser parser = new MonitoringMessageParser(commandPacket);
                    parser.SubType = eMonitoringSubTypes.PollStatus;

                    // create state handler
                    AT2000CommunicationStateHandler stateHandler = new AT2000CommunicationStateHandler(State.m_ucLocalID,
                        State.m_ucRemoteID, TimeOutDelay, (int)RetryCount);
                    stateHandler.CommandName = "Poll monitoring status";

                    // inform the user of the ability of  stopping the communication
                    m_CurrentRequest.CancelHandler = stateHandler;

                    stateHandler.SetProgressNotificationHandler(this);
                    stateHandler.SetPacketStateHandlerEventInterface(this);

                    // remember the handler so that we can close it later
                    this.m_CommunicationHandler = stateHandler;

                    lock (State) {
                        // Polling expects a reply; EndPoll wraps it in a PollInfoMessageParser and
                        // returns null if that fails.
                        if (stateHandler.CanSend() && stateHandler.SendPacket(commandPacket, true)) {
                            State.State = ATConnectionState.States.SendingRequest;
                        }
                        else {
                            CompleteCurrentRequest(null, new ATRequestException("Can't send Poll monitoring"));
                        }
                    }
                }
                else {
                    CompleteCurrentRequest(null, new ATConnectionException("No Connected"));
                }
            }

            return iRequest;
        }

        object IATMonitoringManager.EndPoll(IAvAsyncRequest iRequest) {
            object oResult = null;
            object result = ConcludeRequest(iRequest);
            if (result != null) {
                try {
                    PollInfoMessageParser message = new PollInfoMessageParser((DrarorenPacket)result);
                    oResult = message;
                }
                catch (Exception) {
                }
            }

            return oResult;
        }

        IAvAsyncRequest IATMonitoringManager.BeginRetreiveAlarm(bool bNext, bool bUse32BitsAlarms, object AsyncState) {
            IAvAsyncRequest iRequest = null;

            if (m_CurrentRequest == null) {
                iRequest = m_CurrentRequest = CreateAsyncRequest(AsyncState);

                if (Connected) {
                    // create command
                    DrarorenPacket commandPacket = new DrarorenPacket();

                    // parser used to set connection parameters
                    if (bUse32BitsAlarms) {
                        // Both branches write into the same commandPacket; the flag only picks
                        // which alarm command format is written, and NewAlarm carries bNext.
                        GetNextAlarm32CommandParser parser = new GetNextAlarm32CommandParser(commandPacket);
                        parser.NewAlarm = bNext;
                    }
                    else {
                        GetNextAlarmCommandParser parser = new GetNextAlarmCommandParser(commandPacket);
                        parser.NewAlarm = bNext;
                    }

                    // create state handler
                    AT2000CommunicationStateHandler stateHandler = new AT2000CommunicationStateHandler(State.m_ucLocalID,
                        State.m_ucRemoteID, TimeOutDelay, (int)RetryCount);
                    stateHandler.CommandName = "Get Next Alarm";

                    // inform the user of the ability of  stopping the communication
                    m_CurrentRequest.CancelHandler = stateHandler;

                    stateHandler.SetProgressNotificationHandler(this);
                    stateHandler.SetPacketStateHandlerEventInterface(this);

                    // remember the handler so that we can close it later
                    this.m_CommunicationHandler = stateHandler;

                    lock (State) {
                        if (stateHandler.CanSend() && stateHandler.SendPacket(commandPacket, true)) {
                            State.State = ATConnectionState.States.SendingRequest;
                        }
                        else {
                            CompleteCurrentRequest(null, new ATRequestException("Can't send Poll monitoring"));
                        }
                    }
                }
                else {
                    CompleteCurrentRequest(null, new ATConnectionException("No Connected"));
                }
            }

            return iRequest;
        }

        object IATMonitoringManager.EndRetreiveAlarm(IAvAsyncRequest iRequest) {
            object oResult = null;
            object result = ConcludeRequest(iRequest);
            if (result != null) {
                // What kind of alarm was retreived?
                MonitoringMessageParser commandReceived = new MonitoringMessageParser((DrarorenPacket)result);
                // The reply's monitoring sub-type picks the alarm parser. ConcludeRequest has
                // already released the slot, so an exception here still leaves the object ready
                // for new requests.
                switch (commandReceived.SubType) {
                    case eMonitoringSubTypes.AlarmImage:
                        // 32bits only
                        GetNextAlarmMessageParser message = new GetNextAlarmMessageParser((DrarorenPacket)result);
                        oResult = message;
                        break;

                    case eMonitoringSubTypes.Alarm32Image:
                        // 64bits alarm ID
                        GetNextAlarm32MessageParser message32 = new GetNextAlarm32MessageParser((DrarorenPacket)result);
                        oResult = message32;
                        break;

                    case eMonitoringSubTypes.AlarmNoImage:
                        // used when no alarm pending
                        GetNextAlarmMessageNoImageParser messageNoImage = new GetNextAlarmMessageNoImageParser((DrarorenPacket)result);
                        oResult = messageNoImage;
                        break;

                    default:
                        // An unrecognised sub-type is thrown as ApplicationException straight from
                        // this End method rather than recorded on the request.
                        throw new ApplicationException("Invalid packet received during alarm retrieval");
                }
            }

            return oResult;
        }

        IAvAsyncRequest IATMonitoringManager.BeginGetSerials(object AsyncState) {
            IAvAsyncRequest iRequest = null;

            if (m_CurrentRequest == null) {
                iRequest = m_CurrentRequest = CreateAsyncRequest(AsyncState);

                if (Connected) {
                    // create command
                    DrarorenPacket commandPacket = new DrarorenPacket();
                    MonitoringMessageParser parser = new MonitoringMessageParser(commandPacket);
                    // Sent with the GetSerials sub-type and a reply expected; EndGetSerials wraps
                    // the reply in a GetSerialMessageParser.
                    parser.SubType = eMonitoringSubTypes.GetSerials;

                    // create state handler
                    AT2000CommunicationStateHandler stateHandler = new AT2000CommunicationStateHandler(State.m_ucLocalID,
                        State.m_ucRemoteID, TimeOutDelay, (int)RetryCount);
                    stateHandler.CommandName = "Poll monitoring status";

                    // inform the user of the ability of  stopping the communication
                    m_CurrentRequest.CancelHandler = stateHandler;

                    stateHandler.SetProgressNotificationHandler(this);
                    stateHandler.SetPacketStateHandlerEventInterface(this);

                    // remember the handler so that we can close it later
                    this.m_CommunicationHandler = stateHandler;

                    lock (State) {
                        if (stateHandler.CanSend() && stateHandler.SendPacket(commandPacket, true)) {
                            State.State = ATConnectionState.States.SendingRequest;
                        }
                        else {
                            CompleteCurrentRequest(null, new ATRequestException("Can't send Poll monitoring"));
                        }
                    }
                }
                else {
                    CompleteCurrentRequest(null, new ATConnectionException("No Connected"));
                }
            }

            return iRequest;
        }

        object IATMonitoringManager.EndGetSerials(IAvAsyncRequest iRequest) {
            object oResult = null;
            object result = ConcludeRequest(iRequest);
            if (result != null) {
                try {
                    GetSerialMessageParser message = new GetSerialMessageParser((DrarorenPacket)result);
                    oResult = message;
                }
                catch (Exception) {
                }
            }

            return oResult;
        }
        #endregion

        #region IATMultiplexerManager methods
        public IAvAsyncRequest BeginGetNodeCount(object AsyncState) {
            IAvAsyncRequest iRequest = null;

            if (m_CurrentRequest == null) {
                iRequest = m_CurrentRequest = CreateAsyncRequest(AsyncState);

                if (Connected) {
                    // create command
                    DrarorenPacket commandPacket = new DrarorenPacket();
                    // The switch command type is passed to the parser's constructor, which writes
                    // it into commandPacket; the parser object is then discarded.
                    new SwitchGetCommandParser(commandPacket, eSwitchCommandTypes.GetMaxNumberOfRPTP);

                    // create state handler
                    AT2000CommunicationStateHandler stateHandler = new AT2000CommunicationStateHandler(State.m_ucLocalID,
                        State.m_ucRemoteID, TimeOutDelay, (int)RetryCount);
                    stateHandler.CommandName = "Get Number of Nodes";

                    // inform the user of the ability of  stopping the communication
                    m_CurrentRequest.CancelHandler = stateHandler;

                    stateHandler.SetProgressNotificationHandler(this);
                    stateHandler.SetPacketStateHandlerEventInterface(this);

                    // remember the handler so that we can close it later
                    this.m_CommunicationHandler = stateHandler;

                    lock (State) {
                        if (stateHandler.CanSend() && stateHandler.SendPacket(commandPacket, true)) {
                            State.State = ATConnectionState.States.SendingRequest;
                        }
                        else {
                            CompleteCurrentRequest(null, new ATRequestException("Can't Send GetNodeCount"));
                        }
                    }
                }
                else {
                    CompleteCurrentRequest(null, new ATConnectionException("No Connected"));
                }
            }

            return iRequest;
        }

        public object EndGetNodeCount(IAvAsyncRequest iRequest) {
            object oResult = null;
            object result = ConcludeRequest(iRequest);
            if (result != null) {
                try {
                    // The reply is read as a single-word switch message; any failure is swallowed
                    // and null is returned.
                    SwitchSingleWordMessageParser message = new SwitchSingleWordMessageParser((DrarorenPacket)result);
                    oResult = message;
                }
                catch (Exception) {
                }
            }

            return oResult;
        }


        #endregion

        #region IATRemoteAnalyserManager Members

        #endregion
    }
}
