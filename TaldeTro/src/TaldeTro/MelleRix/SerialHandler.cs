/*
 * Adapts a serial port, driven through the CommBaseClass base, to the IIoHandler and
 * IChannelCreator roles. OpenConnection stores the connection listener and opens the port. The
 * base-class hooks OnStartReception and BeforeClose then report this handler to that listener as a
 * new or closed connection. OnOpenConnection links the IIoEvent sink, which gets send-done
 * notices, received bytes through the shared MultipleBuffer, and errors. Port name, baud rate and
 * flow control are meant to change only while offline, and they reach the base class through
 * CommSettings.
 */
using System;
using ObroTo.ProgressAndStatus;
using TaldeTro.AvChannelManager;

namespace TaldeTro.MelleRix
{
    public class SerialHandler : CommBase.CommBaseClass, IIoHandler, IChannelCreator
    {
        #region EnumDefinitions

        /// <summary>
        /// CommSettings casts these values straight to CommBaseClass.Handshake, so they map by
        /// number (None=0, XonXoff=1, CtsRts=2, DsrDtr=3), not by name.
        /// </summary>
        public enum eFlowControlTypes { None, XonXoff, CtsRts, DsrDtr };

        #endregion

        #region WritePrivateFields

        private IProgressHandler mProgressHandler = null;

        private UInt32 mProgress = 0;

        private IConnectionManagerListener m_ConnectionListener = null;

        /// <summary>
        /// Set by OnOpenConnection and null until then, which is why the error paths check it
        /// before calling OnError.
        /// </summary>
        public IIoEvent m_IoEvent = null;

        /// <summary>
        /// One buffer is reused for every OnRxChars call, and the same instance is passed to
        /// OnReceivedData each time.
        /// </summary>
        public MultipleBuffer m_Buffer = new MultipleBuffer();

        #endregion WritePrivateFields

        #region PrivateFields

        private eFlowControlTypes m_eFlowControl = eFlowControlTypes.None;
        private String m_strComPort = "COM1";
        private int m_nBaudrate = 115200;

        #endregion PrivateFields

        #region Constructors

        /// <summary>
        /// Sets port and baud rate through the properties. Flow control keeps its default of None
        /// until FlowControl is set.
        /// </summary>
        public SerialHandler(String sComPort, int nBaudRate)
        {
            ComPort = sComPort;
            BaudRate = nBaudRate;
        }

        #endregion Constructors

        #region PublicMethods

        /// <summary>
        /// Links the sink with this handler. Receive, send-done and error callbacks all go to
        /// m_IoEvent, so this has to run before they are needed.
        /// </summary>
        public void OnOpenConnection(IIoEvent Event, IConnectionManagerListener Listener)
        {
            m_IoEvent = Event;
            m_ConnectionListener = Listener;
            m_IoEvent.LinkWithHandler(this);
        }

        public void OnCloseConnection()
        {
        }

        /// <summary>
        /// Returns false when the port is offline or when Send throws. In the throw case the
        /// exception also goes to the sink if one is linked. True only means Send returned without
        /// throwing.
        /// </summary>
        public Boolean BeginSendData(byte[] DataToSend)
        {
            try
            {
                if (Online == true)
                {
                    Send(DataToSend);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                if (m_IoEvent != null)
                {
                    m_IoEvent.OnError(e);
                }
                return false;
            }
        }

        public IIoEvent GetIoEventHandler()
        {
            return m_IoEvent;
        }

        /// <summary>
        /// A failure while closing is reported to the sink if one is linked and is otherwise
        /// dropped.
        /// </summary>
        public void CloseConnection()
        {
            try
            {
                Close();
            }
            catch (Exception e)
            {
                if (m_IoEvent != null)
                {
                    m_IoEvent.OnError(e);
                }
            }
        }

        /// <summary>
        /// The listener is stored before Open so that the base-class hooks OnStartReception and
        /// BeforeClose can find it.
        /// </summary>
        public void OpenConnection(IConnectionManagerListener Manager)
        {
            try
            {
                m_ConnectionListener = Manager;
                Open();
            }
            catch (Exception e)
            {
                if (m_IoEvent != null)
                {
                    m_IoEvent.OnError(e);
                }
                else
                {
                    // No connection yet: the manager learns that the connect failed.
                    Manager.OnCloseConnection(null);
                }
            }
        }

        #endregion PublicMethods

        #region ProtectedMethods

        /// <summary>
        /// Forwards the base class's transmit-done callback to the sink.
        /// </summary>
        protected override void OnTxDone()
        {
            m_IoEvent.OnSendCompleted();
        }

        /// <summary>
        /// Copies the incoming bytes into the array that BeginReceive supplies, commits them with
        /// EndReceive, then hands the whole MultipleBuffer to the sink. If the chunk is longer than
        /// that array, only its first part is copied: a 300-byte chunk into a 256-byte array gives
        /// DataLen 256.
        /// </summary>
        protected override void OnRxChars(Byte[] Buffers)
        {
            try
            {
                Byte[] Buf;
                m_Buffer.BeginReceive(out Buf);
                int DataLen = Math.Min(Buffers.GetLength(0), Buf.GetLength(0));
                System.Buffer.BlockCopy(Buffers, 0, Buf, 0, DataLen);
                // EndReceive gets the count actually copied, not the length of the incoming chunk.
                m_Buffer.EndReceive(DataLen);
                m_IoEvent.OnReceivedData(m_Buffer);
            }
            catch (Exception e)
            {
                if (m_IoEvent != null)
                {
                    m_IoEvent.OnError(e);
                }
            }
        }

        /// <summary>
        /// Receive errors from the base class go to the sink only if one is linked.
        /// </summary>
        protected override void OnRxException(Exception e)
        {
            if (m_IoEvent != null)
            {
                m_IoEvent.OnError(e);
            }
        }

        #endregion

        #region PublicProperties

        /// <summary>
        /// Read by CommSettings. When Online, ThrowException is called before the assignment.
        /// </summary>
        public eFlowControlTypes FlowControl
        {
            get
            {
                return m_eFlowControl;
            }
            set
            {
                if (Online == true)
                {
                    ThrowException("It is illegal to change the flow control while online");
                }
                m_eFlowControl = value;
            }
        }

        /// <summary>
        /// Same Online guard as FlowControl. The value is used as the port name in CommSettings.
        /// </summary>
        public String ComPort
        {
            get
            {
                return m_strComPort;
            }
            set
            {
                if (Online == true)
                {
                    ThrowException("It is illegal to change the COM port while online");
                }
                m_strComPort = value;
            }
        }

        /// <summary>
        /// Same Online guard. The value is passed as the baud rate in CommSettings.
        /// </summary>
        public int BaudRate
        {
            get
            {
                return m_nBaudrate;
            }
            set
            {
                if (Online == true)
                {
                    ThrowException("It is illegal to change the baudrate while online");
                }
                m_nBaudrate = value;
            }
        }

        #endregion PublicProperties

        #region CommBase.CommBaseClass Implementation
        /// <summary>
        /// Starts from the base defaults and overrides only the port, the baud rate and the
        /// handshake. The handshake is a numeric enum cast.
        /// </summary>
        protected override CommBaseSettings CommSettings()
        {
            CommBaseSettings CommBaseSettings = base.CommSettings();
            CommBaseSettings.SetStandard(ComPort, BaudRate, (CommBase.CommBaseClass.Handshake)FlowControl);
            return CommBaseSettings;
        }
        #endregion CommBase.CommBaseClass Implementation

        /// <summary>
        /// Stores the handler used by UpdateStatus and UpdateProgress. Passing null turns those
        /// reports off.
        /// </summary>
        public void SetProgressNotificationHandler(IProgressHandler handler)
        {
            mProgressHandler = handler;
        }

        private void UpdateStatus(String strStatus)
        {
            if (mProgressHandler != null)
                mProgressHandler.OnStatusChanged(strStatus);
        }

        /// <summary>
        /// Reports the value as a share of 100 with the unit "%": 40 is sent as 40 of 100.
        /// </summary>
        private void UpdateProgress(UInt32 uiPercent)
        {
            if (mProgressHandler != null)
                mProgressHandler.OnProgressChanged(uiPercent, 100, "%");
        }


        /// <summary>
        /// Returns true and does no further setup after the port opens.
        /// </summary>
        protected override bool AfterOpen()
        {
            return true;
        }

        /// <summary>
        /// Tells the listener that this handler is closing, whatever the error flag says. Listener
        /// exceptions are caught and sent to the sink instead of leaving the close.
        /// </summary>
        protected override void BeforeClose(bool error)
        {
            try
            {
                m_ConnectionListener.OnCloseConnection(this);
            }
            catch (Exception e)
            {
                if (m_IoEvent != null)
                {
                    m_IoEvent.OnError(e);
                }
            }
        }

        /// <summary>
        /// Announces this handler to the listener as a new connection when reception starts.
        /// Listener exceptions go to the sink if one is linked.
        /// </summary>
        protected override void OnStartReception()
        {
            try
            {
                m_ConnectionListener.OnNewConnection(this);
            }
            catch (Exception e)
            {
                if (m_IoEvent != null)
                {
                    m_IoEvent.OnError(e);
                }
            }
        }
    }
}
