/*
 * Opens outgoing TCP connections, wraps connected sockets for asynchronous reading and writing,
 * and accepts incoming clients, handing every ready socket to an IConnectionManagerListener.
 * SocketConnector.OpenConnection parses or DNS-resolves the address, connects asynchronously and
 * reports status and a percentage through an IProgressHandler driven by a 250 ms timer. It then
 * passes its SocketHandler to the manager's OnNewConnection or OnCloseConnection. SocketHandler
 * keeps one receive pending at a time, re-arming it from its callback into a shared
 * MultipleBuffer, and routes failures through NotifyOfError, which informs both the manager and
 * the IIoEvent. SocketListener binds to all local addresses, re-arms accept for each client and
 * keeps the handlers it created in a list; all completions run on thread-pool callbacks, and a
 * handler's own lock keeps reception and closing apart.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Collections;
using System.Collections.Generic;

using ObroTo;
using ObroTo.ProgressAndStatus;

using TaldeTro.AvChannelManager;

namespace TaldeTro.AvSocketListener
{
    public class SocketConnector : IChannelCreator
    {
        #region Progress definition
        /// <summary>
        /// Optional; every status and progress report is skipped while it is null.
        /// </summary>
        private IProgressHandler mProgressHandler = null;
        /// <summary>
        /// Ticks every 250 ms from BeginConnect until ConnectCallBack disables and disposes it.
        /// </summary>
        private Timer mProgressTimer = null;
        /// <summary>
        /// Percentage shared by the timer, StartResolve and StartConnect: the timer creeps it up to
        /// 99, resolving shows at most 49 and connecting sets it to 50.
        /// </summary>
        private uint mProgress = 0;
        #endregion

        #region Members
        /// <summary>
        /// Receives the outcome of the attempt; set by OpenConnection and used by every callback,
        /// so OpenConnection must run before any of them.
        /// </summary>
        IConnectionManagerListener m_IManager = null;
        /// <summary>
        /// Either a literal address or a host name; BeginConnect tells them apart by trying to
        /// parse it.
        /// </summary>
        string m_strIpAddress = null;

        /// <summary>
        /// Filled only after a DNS lookup, with the first returned address; stays null when a
        /// literal address was given.
        /// </summary>
        public string m_strResolvedIpAddress = null;
        ushort m_nPort = 0;

        /// <summary>
        /// Non-null once StartConnect has run, which blocks a new attempt in OpenConnection until
        /// CloseConnection clears it.
        /// </summary>
        SocketHandler m_SocketHandler = null;
        #endregion

        #region Construction
        public SocketConnector(string IpAddress, ushort Port)
        {
            m_strIpAddress = IpAddress;
            m_nPort = Port;
        }
        #endregion

        #region IChannelCreator Members
        /// <summary>
        /// Define a handler for the status and the progress_bar
        /// </summary>
        /// <param name="handler"></param>
        public void SetProgressNotificationHandler(IProgressHandler handler) { this.mProgressHandler = handler; }

        private void UpdateStatus(string strStatus)
        {
            if (mProgressHandler != null)
            {
                mProgressHandler.OnStatusChanged(strStatus);
            }
        }

        private void UpdateProgress(uint uiPercent)
        {
            if (mProgressHandler != null)
            {
                // The percent is capped at 100 and always reported out of 100 with the unit "%",
                // so a value of 150 shows as 100.
                mProgressHandler.OnProgressChanged(Math.Min(uiPercent, 100), 100, "%");
            }
        }

        public void OpenConnection(IConnectionManagerListener Manager)
        {
            // The manager is replaced even when a handler already exists, so later notifications
            // for that handler go to the new manager.
            m_IManager = Manager;
            // Only one attempt per handler: a second call while connecting or connected only swaps
            // the manager.
            if (m_SocketHandler == null)
            {
                BeginConnect();
            }
        }
        #endregion

        #region TimerCallBack
        /// <summary>
        /// Runs on a thread-pool thread every 250 ms and stops raising the value at 99, so the bar
        /// never shows 100 before the outcome is known. Example: 40 ticks after StartConnect set
        /// 50, the bar shows 90, and it later stays at 99.
        /// </summary>
        public void TimerCallbackFunction(object state)
        {
            // update the progress
            if (this.mProgress < 99)
            {
                this.mProgress++;
            }
            this.UpdateProgress(this.mProgress);
        }
        #endregion

        #region Connection and callbacks
        /// <summary>
        /// Starts the timer first so the bar moves during a slow lookup, then picks the direct or
        /// the resolving path.
        /// </summary>
        protected void BeginConnect()
        {
            // create a timer
            this.mProgressTimer = new Timer(new TimerCallback(TimerCallbackFunction), this, 250, 250);

            // create Ipaddress and endpoint
            IPAddress ipa = null;
            try
            {
                // Parse throws for a host name, and the catch turns that into the DNS path.
                ipa = IPAddress.Parse(m_strIpAddress);
            }
            catch (Exception)
            {
                // not an IP !!
                ipa = null;
            }

            if (ipa == null)
            {
                // maybe we have a hostname try to resolve it
                // may take some time, so callback !!
                StartResolve(this);
            }
            else
            {
                // connect now
                StartConnect(this, new IPEndPoint(ipa, m_nPort));
            }
        }

        /// <summary>
        /// Completion of the DNS lookup on a thread-pool thread; the connector travels as
        /// AsyncState because the method is static.
        /// </summary>
        protected static void ResolveCallback(IAsyncResult ar)
        {
            SocketConnector conn = (SocketConnector)ar.AsyncState;
            try
            {
                // get the ipendpoint
                IPHostEntry hostInfo = Dns.EndResolve(ar);
                // Only the first address of the host entry is used; an empty list throws and takes
                // the failure path below.
                IPEndPoint ipe = new IPEndPoint(hostInfo.AddressList[0], conn.m_nPort);
                // update ip addres for informaton
                conn.m_strResolvedIpAddress = hostInfo.AddressList[0].ToString();

                // now we can connect
                StartConnect(conn, ipe);
            }
            catch (Exception e)
            {
                // On failure the exception text becomes the status, the bar jumps to 100 and the
                // manager gets null because no handler exists yet.
                conn.UpdateStatus(e.Message);
                conn.UpdateProgress(100);
                // Close the connection
                conn.m_IManager.OnCloseConnection(null);
            }
        }

        /// <summary>
        /// Resolves the device address from hostname
        /// </summary>
        /// <param name="conn">Socket Connection</param>
        static private void StartResolve(SocketConnector conn)
        {
            // update the connection StatusBar && ProgressBar
            conn.UpdateStatus("Resolving...");
            // Pre-increments the shared counter and caps the shown value at 49 so resolving stays
            // in the lower half. Example: a counter at 3 becomes 4 and 4 is shown.
            conn.UpdateProgress(Math.Min(++conn.mProgress, 49));
            // Use DNS BeginResolve for async
            Dns.BeginResolve(conn.m_strIpAddress, new AsyncCallback(ResolveCallback), conn);
        }

        /// <summary>
        /// Starts the device connection
        /// </summary>
        /// <param name="conn">Socket Connection</param>
        static private void StartConnect(SocketConnector conn, IPEndPoint remoteEndPoint)
        {
            // A new handler replaces any previous one, and its socket is created for IPv4 stream
            // TCP.
            try
            {
                // Create a TCP/IP socket.
                conn.m_SocketHandler = new SocketHandler();
                conn.m_SocketHandler.workSocket = new Socket(AddressFamily.InterNetwork,
                    SocketType.Stream, ProtocolType.Tcp);

                // update status bar
                conn.UpdateStatus("Connecting...");
                // update progress bar
                conn.UpdateProgress(conn.mProgress = 50);

                // Connect to the remote endpoint.
                conn.m_SocketHandler.workSocket.BeginConnect(remoteEndPoint,
                    new AsyncCallback(ConnectCallBack), conn);
            }
            catch (Exception e)
            {
                // Same failure reporting as in ResolveCallback; null is passed to the manager even
                // though a handler was just created.
                conn.UpdateStatus(e.Message);
                conn.UpdateProgress(100);
                // Close the connection
                conn.m_IManager.OnCloseConnection(null);
            }
        }

        /// <summary>
        /// Completion of the connect attempt, run once per StartConnect call on a thread-pool
        /// thread.
        /// </summary>
        protected static void ConnectCallBack(IAsyncResult ar)
        {
            try
            {
                // stop the connection and clean resoureces
                SocketConnector SocketConn = (SocketConnector)ar.AsyncState;
                // I assume that we will connect so, stop the setter (see ThiscallBackFunction)
                // and remove the resources, just to be sure there are no more calls to the CallbackFunction
                SocketConn.mProgressTimer.Change(-1, -1);
                // Change(-1, -1) first disables further ticks and Dispose then releases the timer,
                // so no progress update follows the outcome reported below.
                SocketConn.mProgressTimer.Dispose();

                // Complete the connection.
                SocketConn.m_SocketHandler.workSocket.EndConnect(ar);

                // EndConnect throws when the connect failed, so this check covers only a return
                // without an established connection.
                if (SocketConn.m_SocketHandler.workSocket.Connected)
                {
                    // manage the new connection
                    SocketConn.m_IManager.OnNewConnection(SocketConn.m_SocketHandler);
                }
                else
                {
                    // Close the connection and say to manager
                    SocketConn.m_IManager.OnCloseConnection(SocketConn.m_SocketHandler);
                }
            }
            catch (Exception)
            {
                // Any failure, including one thrown by EndConnect, hands the handler to the
                // manager as closed; the handler stays stored, so OpenConnection starts nothing
                // new until CloseConnection runs.
                SocketConnector SocketConn = (SocketConnector)ar.AsyncState;
                // Close the connection and say to manager
                SocketConn.m_IManager.OnCloseConnection(SocketConn.m_SocketHandler);
            }
        }
        #endregion

        /// <summary>
        /// Closes the socket, tells the manager, then forgets the handler so OpenConnection can
        /// start a fresh attempt; does nothing when no attempt was made.
        /// </summary>
        public void CloseConnection()
        {
            if (m_SocketHandler != null)
            {
                // close the connection
                m_SocketHandler.OnCloseConnection();
                // notify the manager
                m_IManager.OnCloseConnection(m_SocketHandler);
                // clean resources !!
                m_SocketHandler = null;
            }
        }
    }

    /// <summary>
    /// Implement IIoHandler for sockets
    /// </summary>
    public class SocketHandler : IIoHandler
    {
        /// <summary>
        /// Set by StartConnect or by SocketListener before OnOpenConnection is called.
        /// </summary>
        public Socket workSocket = null;
        /// <summary>
        /// True only between OnOpenConnection and OnCloseConnection; while false, NotifyOfError
        /// only logs, so errors caused by a deliberate close reach neither the manager nor the
        /// application.
        /// </summary>
        protected bool SocketConnected = false;

        /// <summary>
        /// Receives data, send completions and errors; null until OnOpenConnection, so each
        /// callback checks it first.
        /// </summary>
        public IIoEvent m_IoEvent = null;
        public IConnectionManagerListener m_ConnectionManagerListener = null;

        /// <summary>
        /// Supplies the array for each receive and collects the received bytes; one buffer per
        /// handler, reused by every receive.
        /// </summary>
        public MultipleBuffer m_Buffer = new MultipleBuffer();

        #region Callbacks
        /// <summary>
        /// Triggered when the data has been sent
        /// </summary>
        /// <param name="ar"></param>
        protected static void writeCallback(IAsyncResult ar)
        {
            // The handler is the AsyncState passed by BeginSendData.
            SocketHandler h = (SocketHandler)ar.AsyncState;

            // trigger event if eIOEvent registered
            if (h.m_IoEvent != null)
            {
                // The completion event is raised before the connection check, so it fires even
                // when the send ended with the connection lost.
                h.m_IoEvent.OnSendCompleted();
            }

            // Report error
            if (!h.workSocket.Connected)
            {
                // A lost connection is reported through NotifyOfError, which acts only while
                // SocketConnected is true.
                h.NotifyOfError(new Exception("Connection lost while sending"));
            }
        }
        
        /// <summary>
        /// called when data has been received
        /// </summary>
        /// <param name="ar">state object</param>
        protected static void readCallback(IAsyncResult ar)
        {
            // The handler is the AsyncState passed by BeginReceive.
            SocketHandler h = (SocketHandler)ar.AsyncState;
            // Locks the handler so reception and OnCloseConnection, which takes the same lock,
            // never run at the same time.
            lock (h)
            {
                bool connected;
                try
                {
                    // Read data from the remote device.
                    connected = h.workSocket.Connected;
                    // A receive that finished synchronously is treated as connected so its bytes
                    // are always collected.
                    if (ar.CompletedSynchronously)
                    {
                        connected = true;
                    }
                    // When not connected the callback neither reports nor re-arms, so reception
                    // simply ends.
                    if (connected)
                    {
                        // Read data from the remote device.
                        int nCount = h.workSocket.EndReceive(ar);
                        // Zero bytes from EndReceive means the remote side closed the connection.
                        if (nCount == 0)
                        {
                            connected = false;
                        }

                        // The byte count goes to the buffer and the event is raised even for zero
                        // bytes, before the disconnect is reported.
                        h.m_Buffer.EndReceive(nCount);

                        // Trigger event if eIOEvent registered
                        if (h.m_IoEvent != null)
                        {
                            h.m_IoEvent.OnReceivedData(h.m_Buffer);
                        }
                        // Get some more data if connection still UP
                        if (connected == true)
                        {
                            // Only one receive is ever pending: the next one starts here, after
                            // the previous data was handed to the event.
                            h.BeginReceive();
                        }
                        else
                        {
                            // Unexpected disconnection, NOT a user action
                            h.NotifyOfError(new AvConnectionLostException("TCP/IP Connection lost during reception"));
                        }
                    }
                }
                catch (Exception e)
                {
                    // Errors from EndReceive or from the event handler end the receive loop,
                    // because no new receive is started.
                    h.NotifyOfError(e);
                }
            }
        }
        #endregion

        #region IIoHandler Members
        /// <summary>
        ///  start receiving data
        /// </summary>
        public bool BeginReceive()
        {
            // Asks the shared buffer for the target array, then reads at most GetChannelBufferSize
            // bytes into it from offset zero.
            try
            {
                // Create the state object.
                byte[] Buffer;
                m_Buffer.BeginReceive(out Buffer);

                // Begin receiving the data from the remote device.
                workSocket.BeginReceive(Buffer, 0, m_Buffer.GetChannelBufferSize(),
                    0, new AsyncCallback(readCallback), this);
                return true;
            }
            catch (Exception e)
            {
                // Returns false after reporting; before OnOpenConnection has set SocketConnected,
                // the report is only logged.
                NotifyOfError(e);
            }
            return false;
        }

        public IIoEvent GetIoEventHandler()
        {
            return m_IoEvent;
        }

        /// <summary>
        /// Expects a connected socket; it links the event, starts the receive loop and only then
        /// marks the handler connected, so an error while starting reception is only logged.
        /// </summary>
        public void OnOpenConnection(IIoEvent Event, IConnectionManagerListener Listener)
        {
            LanneTro.WriteLine("=========================================");
            LanneTro.WriteLine("SOCKET : ON OPEN CONNECTION");
            LanneTro.WriteLine("=========================================");
            m_IoEvent = Event;
            // Kept so NotifyOfError can tell the manager when the connection is lost.
            m_ConnectionManagerListener = Listener;
            // initialisze the IOEvent on this handler
            m_IoEvent.LinkWithHandler(this);

            // start reception of data
            BeginReceive();
            // says that the connection has been made
            SocketConnected = workSocket.Connected;
        }

        /// <summary>
        /// closes the connection ( or forces connection close )
        /// </summary>
        public void OnCloseConnection()
        {
            // says to the report callback, that no error has to be reported
            SocketConnected = false;

            // Clearing SocketConnected before the lock means a read callback failing during the
            // close is only logged; the lock waits for a running read callback to finish.
            lock ( this ) 
            {
                // close the socket
                try
                {
                // Shutdown is tried only on a connected socket; exceptions from it and from Close
                // are swallowed so closing always completes.
                if (workSocket.Connected)
                {
                    workSocket.Shutdown(SocketShutdown.Both);
                }
                }
                catch (Exception )
                {  }

                try
                {
                if (workSocket != null)
                {
                    workSocket.Close();
                }
                }
                catch (Exception )
                { }

            }
        }

        /// <summary>
        /// Determines is the connection is still alive..
        /// </summary>
        public bool IsConnected(Socket s)
        {
            // Poll with a 1 microsecond wait returns true when data can be read or when the
            // connection has been closed or reset.
            bool bPart1 = s.Poll(1, SelectMode.SelectRead);

            // Readable with no bytes available means the peer closed; any other result, including
            // nothing to read, counts as alive.
            if (bPart1 && (s.Available == 0))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// starts sending byte array DataToSend
        /// </summary>
        /// <param name="DataToSend"></param>
        public bool BeginSendData(byte[] DataToSend)
        {
            // Checks liveness before each send and sends the whole array in one asynchronous call;
            // false means nothing was queued.
            try
            {
                // if socket connetion is closed, do nothing
                if (!IsConnected(workSocket))
                {
                    // Reported as a lost connection, so NotifyOfError tells the manager while the
                    // handler is still marked connected.
                    NotifyOfError(new AvConnectionLostException("Connection Lost in BeginSendData"));
                    return false;
                }
                else
                {
                    // sendData
                    workSocket.BeginSend(DataToSend, 0, DataToSend.GetLength(0),
                        0, new AsyncCallback(writeCallback), this);
                }
            }
            catch (Exception e)
            {
                // Covers exceptions from Poll, from BeginSend and from a null array.
                NotifyOfError(e);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Logs every error but acts only while SocketConnected is true. Example: a SocketException
        /// on a socket that still polls alive reaches the IIoEvent unchanged; a dead socket or an
        /// AvConnectionLostException first closes the connection at the manager and is replaced by
        /// a new lost-connection exception.
        /// </summary>
        public void NotifyOfError(Exception e)
        {
            LanneTro.WriteLine("=========================================");
            if (e != null)
            {
                LanneTro.WriteLine("SOCKET ERROR : " + e.Message);
            }
            else
            {
                LanneTro.WriteLine("SOCKET ERROR : NULL Exception");
            }
            LanneTro.WriteLine("=========================================");

            // if socket already closed, do nothing
            if (SocketConnected)
            {
                // Check if the error was not generated by the connection itself
                if ((!IsConnected(workSocket)) || (e is AvConnectionLostException))
                {
                    // Close the connection
                    LanneTro.WriteLine("=========================================");
                    LanneTro.WriteLine("SOCKET DISCONNECTED");
                    LanneTro.WriteLine("=========================================");
                    // notify the connection manager
                    m_ConnectionManagerListener.OnCloseConnection(this);
                    // forward the error to the main application
                    e = new AvConnectionLostException("Connection was lost ( closed by host )");
                }

                // notify the appli that an error occurred
                if (m_IoEvent != null)
                {
                    // The application receives the possibly replaced exception; with no event
                    // linked only the manager is told.
                    m_IoEvent.OnError(e);
                }
            }
        }
        #endregion

    }

    /// <summary>
    /// Introduced in order to listen for clients
    /// </summary>
    public class SocketListener : IConnectionListener
    {
        protected ushort m_nPortNumber;
        /// <summary>
        /// Null after StopListening, which acceptCallback checks before ending an accept.
        /// </summary>
        protected Socket m_slistener;

        public bool IsInitialized()
        {
            return m_bInitialized;
        }

        /// <summary>
        /// Binds to every local address on the given port with a backlog of 10 pending connections;
        /// Bind throws when the port is taken, and m_bInitialized is set only after Listen
        /// succeeded.
        /// </summary>
        public void Initialize()
        {
            //create the TCP listener
            IPEndPoint ept = new IPEndPoint(IPAddress.Any, m_nPortNumber);
            m_slistener = new Socket(ept.AddressFamily,
                                        SocketType.Stream,
                                        ProtocolType.Tcp);

            //associate the listener with the end point
            m_slistener.Bind(ept);

            //listen
            m_slistener.Listen(10);
			
            m_bInitialized = true;
        }
        #region Members
        private IConnectionManagerListener m_cmManager = null;
        protected bool m_bInitialized = false;
        /// <summary>
        /// Cleared by StopListening so an accept completing afterwards does not start another one.
        /// </summary>
        protected bool m_bListenining = false;

        /// <summary>
        /// Every accepted handler is added; only CloseConnection removes one, and
        /// CloseAllConnections leaves the entries in place.
        /// </summary>
        public ArrayList m_SocketHandlers = new ArrayList();
        #endregion

        #region Construction
        public SocketListener(ushort PortNumber) 
        {
            m_nPortNumber = PortNumber;
        }
        #endregion

        #region IConnectionListener Members
        /// <summary>
        /// The manager is stored before accepting starts because acceptCallback passes every client
        /// to it; the socket is created only on first use.
        /// </summary>
        public void StartListening(IConnectionManagerListener Manager)
        {
            m_cmManager = Manager;

            if (!IsInitialized())
            {
                Initialize();
            }

            m_bListenining = true;
            // start accepting connections
            BeginAccept();
        }

        /// <summary>
        /// Exceptions from BeginAccept are written to the console and end the accept loop.
        /// </summary>
        public void BeginAccept()
        {
            try
            {
                IAsyncResult asyncResult = m_slistener.BeginAccept(new AsyncCallback(acceptCallback), this);
                if (asyncResult.CompletedSynchronously == true)
                {
                    LanneTro.WriteLine("Closed");
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread for each accepted client, and also when the listening
        /// socket is closed.
        /// </summary>
        protected static void acceptCallback(IAsyncResult ar)
        {
            SocketListener ConnListen = (SocketListener)ar.AsyncState;

            // Copied once so the null check and EndAccept use the same socket even if
            // StopListening runs meanwhile.
            Socket listener = ConnListen.m_slistener;
            if (listener != null)
            {
                Socket s;
                try
                {
                    s = listener.EndAccept(ar);
                }
                catch (ObjectDisposedException)
                {
                    // Closing the listener completes the pending accept with one of these
                    // exceptions, which ends the loop silently.
                    return;
                }
                catch (SocketException)
                {
                    return;
                }

                if (ConnListen.m_bListenining)
                {
                    // The next accept starts before this client is handed over, so further clients
                    // can be accepted while the manager handles this one.
                    ConnListen.BeginAccept();
                }
                // The handler's event and listener stay null until OnOpenConnection is called on
                // it.
                SocketHandler sh = new SocketHandler();
                ConnListen.m_SocketHandlers.Add(sh);
                sh.workSocket = s;
                ConnListen.m_cmManager.OnNewConnection(sh);
            }
        }

        /// <summary>
        /// Will stop listening
        /// </summary>
        public void StopListening()
        {
            // Cleared before closing so an accept that still completes with a socket does not
            // re-arm.
            m_bListenining = false;

            lock (this)
            {
                // close the socket
                try
                {
                    // Shutdown on a listening socket can throw; the exception is ignored and Close
                    // still runs.
                    m_slistener.Shutdown(SocketShutdown.Both);
                }
                catch (Exception)
                { }

                try
                {
                    m_slistener.Close();
                }
                catch (Exception)
                { }

                m_slistener = null;
            }
        }

        /// <summary>
        /// Closes every handler socket but keeps the handlers listed and does not notify the
        /// manager.
        /// </summary>
        public void CloseAllConnections()
        {
            lock (this)
            {
                foreach (SocketHandler sh in m_SocketHandlers)
                {
                    if (sh != null)
                    {
                        if (sh.workSocket != null)
                        {
                            sh.OnCloseConnection();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The manager is told first, then the handler leaves the list; removing a handler that is
        /// not listed does nothing.
        /// </summary>
        public void CloseConnection(AvChannelManager.IIoHandler Connection)
        {
            m_cmManager.OnCloseConnection(Connection);
            m_SocketHandlers.Remove(Connection);
        }
        #endregion
    }
}
