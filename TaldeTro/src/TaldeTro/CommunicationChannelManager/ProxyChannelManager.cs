/*
 * Connects an IProxy to the communication-channel interfaces, so that data from the proxy's server
 * end is framed as Draroren packets and handed to the caller's packet handler. The constructor
 * wires a ProtocolHandler to the proxy's server I/O. OpenConnection then makes this object the
 * proxy's event target, closes the client port and stores the caller's two event handlers. It
 * reports a new connection only if the server side is already connected. While open,
 * TranslateBuffer feeds server-side buffers to the ProtocolHandler and turns down client-side
 * ones. CloseConnection notifies the caller, detaches from the proxy's events and has the proxy
 * listen for clients again.
 */
using System;
using TaldeTro.AvChannelManager;
using TaldeTro.AvPacketManager;
using TaldeTro.AvDrarorenProtocol;
using TaldeTro.AT2000Communications ;
using TaldeTro.Proxy ;

namespace TaldeTro.CommunicationChannelManager
{
	public class ProxyChannelManager : TaldeTro.CommunicationChannelManager.ICommunicationChannelManager, TaldeTro.AvChannelManager.IConnectionEvent, IChannelCreatorCreator ,
        Proxy.IAvTCPIPProxyEvents
	{
        /// <summary>
        /// Set once by the constructor; OpenConnection and CloseConnection switch its
        /// ServerProxyEvents between this object and null.
        /// </summary>
        IProxy m_proxy = null;

        /// <summary>
        /// Public and also handed out by GetPacketHandler; SetTrafficWatcher writes its m_IWatcher
        /// field directly, so callers share this one instance.
        /// </summary>
        public ProtocolHandler m_ProtocolHandler = new ProtocolHandler();
        DrarorenProtocolHandler m_AvProtocolHandler = new TaldeTro.AvDrarorenProtocol.DrarorenProtocolHandler ();
        /// <summary>
        /// Both handlers stay null until OpenConnection; every notification below checks
        /// m_ConnectionEventHandler for null first, so a manager that was never opened raises no
        /// connection events.
        /// </summary>
        IPacketEvent m_PacketEventHandler = null;
        ICommunicationChannelManagerEvents m_ConnectionEventHandler = null;

        public ProxyChannelManager (IProxy proxy)
        {
            // The protocol interface is set before linking to the proxy's server I/O, so data
            // arriving over that link is framed with the Draroren protocol.
            m_ProtocolHandler.SetProtocolInterface (m_AvProtocolHandler) ;
            m_ProtocolHandler.LinkWithHandler (proxy.ServerIoHandler) ;
            m_proxy = proxy;
        }

        public IPacketHandler GetPacketHandler()
        {
            return m_ProtocolHandler;
        }


        public void SetTrafficWatcher(ITrafficWatcher watcher)
        {
            m_ProtocolHandler.m_IWatcher = watcher;
        }


        public IChannelManager GetRebootChannelManager()
        {
            return null;
        }


        public void OpenConnection(ICommunicationChannelManagerEvents ConnectionEventHandler,
                                         IPacketEvent PacketEventHandler)
        {
            ObroTo.LanneTro.WriteLine("ProxyChanelManager::OpenConnection");

            // From here on the proxy sends its buffers and connection events to this object.
            m_proxy.ServerProxyEvents = this;

            m_proxy.CloseClientPort ();

            ObroTo.LanneTro.WriteLine("ProxyChanelManager::Client Port Closed");
            m_PacketEventHandler = PacketEventHandler;
            m_ConnectionEventHandler = ConnectionEventHandler;

            // Gives the protocol handler the caller's packet sink; TranslateBuffer passes server
            // buffers to m_ProtocolHandler.
            m_ProtocolHandler.SetPacketEvent(m_PacketEventHandler);
            
            // OnNewConnection is raised only here, and only if the server side is already
            // connected; OnConnectionEstablished just logs, so a later connection raises no
            // OnNewConnection.
            if (m_ConnectionEventHandler != null && m_proxy.ServerConnected)
            {
                ObroTo.LanneTro.WriteLine("ProxyChanelManager::Calling OnNewConnection");
                m_ConnectionEventHandler.OnNewConnection();
            }
            else
                ObroTo.LanneTro.WriteLine("ProxyChanelManager::NOT Calling OnNewConnection");
        }


        public void CloseConnection()
        {
            if (m_ConnectionEventHandler != null)
            {
                m_ConnectionEventHandler.OnCloseConnection();
            }

            // Clears the event link so this manager is no longer the proxy's event target, then
            // returns the proxy to accepting clients.
            m_proxy.ServerProxyEvents = null;
            m_proxy.StartListeningForClients ();
        }

        #region IConnectionEvent Members

        public void OnSetupNewConnection(out IIoEvent EventHandler)
        {
            EventHandler = null;
        }


        public void OnNewConnection(IIoEvent EventHandler)
        {
        }

        public void OnCloseConnection(IIoEvent EventHandler)
        {
            ObroTo.LanneTro.WriteLine("ProxyChanelManager::OnCloseconnection");

            if (m_ConnectionEventHandler != null)
            {
                m_ConnectionEventHandler.OnCloseConnection();
            }
        }

        #endregion

        #region IChannelCreatorCreator Members

        public IChannelCreator CreateChannel()
        {
            return null;
        }

        #endregion

        #region IAvTCPIPProxyEvents Members

        /// <summary>
        /// Only buffers from the server end point go to the protocol handler and return true;
        /// client-side buffers return false untouched.
        /// </summary>
        public bool TranslateBuffer(IMultipleBuffer buffer, ProxyEndPoint EndPoint)
        {
            if (EndPoint == ProxyEndPoint.Server)
            {
                m_ProtocolHandler.OnReceivedData(buffer);
                return true;
            }
            
            return false;
        }

        public void OnConnectionEstablished(ProxyEndPoint EndPoint)
        {
            ObroTo.LanneTro.WriteLine("ProxyChanelManager::OnConnectionEstablished");
        }

        /// <summary>
        /// A lost connection on either end point is reported to the caller as a close, because
        /// EndPoint is not checked.
        /// </summary>
        public void OnConnectionLost(ProxyEndPoint EndPoint)
        {
            ObroTo.LanneTro.WriteLine("ProxyChanelManager::OnCloseConnection");
            if (m_ConnectionEventHandler != null)
            {
                m_ConnectionEventHandler.OnCloseConnection();
            }
        }

        #endregion
    }
}
