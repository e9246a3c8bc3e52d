/*
 * Relays buffers between a client accepted on a local listening port and a connection to a fixed
 * server address, using one ChannelManager per side. Each side has its own ConnectionEventHandler,
 * which passes the manager's callbacks to the proxy along with itself, so the proxy can tell the
 * sides apart. Setup creates one IoEvent per connection. The IoEvent hands received data to
 * OnReceivedData, which offers it to that side's IAvTCPIPProxyEvents and otherwise sends it
 * through the other side's IoEvent. A client arriving while the server is down triggers a server
 * connect, and losing the server drops the client.
 */
using System;
using System.Net;
using TaldeTro.AvSocketListener;
using TaldeTro.AvChannelManager;
using ObroTo;

namespace TaldeTro.Proxy
{
	public class AvTCPIPProxy : IProxy
	{
		private string mServerIP;
		private ushort mServerPort;
		private ushort mClientListeningPort;

		private ChannelManager mClientChannel;
		private ChannelManager mServerChannel;
		private SocketListener mSourceListener;
		private SocketConnector mServerConnector;

		/// <summary>
		/// These flags are set in OnNewConnection and cleared in OnCloseConnection. The Connected
		/// properties also require the matching IoEvent, so a connection that was set up but never
		/// announced does not count.
		/// </summary>
		private bool mClientConnected=false;
		private bool mServerConnected=false;

		// this is a poor mans event handler
		private IAvTCPIPProxyEvents mClientProxyEvents=null;
		private IAvTCPIPProxyEvents mServerProxyEvents=null;

		/// <summary>
		/// Per-connection sink that sends outgoing bytes through its linked handler and routes
		/// received data and errors to the parent. The parent identifies the side by comparing this
		/// instance with mClientIoEvent and mServerIoEvent.
		/// </summary>
		private class IoEvent : IIoEvent
		{
			private AvTCPIPProxy mParent = null;
			private IIoHandler mHandler = null;
			public IIoHandler IoHandler
			{
				get
				{
					return mHandler;
				}
			}

			public IoEvent(AvTCPIPProxy Parent)
			{
				mParent = Parent;
			}

			public void SendBuffer(IMultipleBuffer Buffer)
			{
				// Before LinkWithHandler has run there is no handler to send through, so the
				// buffer is dropped without error.
				if (mHandler!=null)
				{
					// Copies the multi-part buffer into one contiguous array sized to its total
					// byte count, which BeginSendData takes.
					byte[] TempStorage = new byte[Buffer.GetNumberOfBytesInBuffers()];
					Buffer.GetBlockOfBytes((ushort)Buffer.GetNumberOfBytesInBuffers(),ref TempStorage, 0);

					if (!mHandler.BeginSendData(TempStorage))
						throw new Exception("Unable to send a buffer");
				}
			}

			public void LinkWithHandler(IIoHandler Handler)
			{
				mHandler = Handler;
			}

			public void OnReceivedData(IMultipleBuffer Buffer)
			{
                if (mParent != null)
                {
                    mParent.OnReceivedData(Buffer, this);
                }
			}

			public void OnSendCompleted()
			{
			}

			public void OnError(Exception e)
			{
				if (mParent!=null)
					mParent.OnError(e, this);
			}
		}

		public IIoHandler ServerIoHandler
		{
			get
			{
				if (mServerIoEvent!=null)
					return mServerIoEvent.IoHandler;
				return null;				
			}
		}

		public IIoHandler ClientIoHandler
		{
			get
			{
				if (mClientIoEvent!=null)
					return mClientIoEvent.IoHandler;
				return null;
			}
		}

		public IAvTCPIPProxyEvents ClientProxyEvents
		{
			get
			{
				return mClientProxyEvents;
			}
			set
			{
				mClientProxyEvents = value;
			}
		}

		public IAvTCPIPProxyEvents ServerProxyEvents
		{
			get
			{
				return mServerProxyEvents;
			}
			set
			{
				mServerProxyEvents = value;
			}
		}

		public AvTCPIPProxy(string ServerIP, ushort ServerPort,
			ushort ClientListeningPort)
		{
			// Two separate instances are needed because every callback is routed by comparing the
			// handler reference with these fields. If both sides shared one object, every event
			// would be treated as a client event.
			mClientConnectionEventHandler = new ConnectionEventHandler(this);
			mServerConnectionEventHandler = new ConnectionEventHandler(this);

			mServerIP = ServerIP;
			mServerPort = ServerPort;
			mClientListeningPort=ClientListeningPort;
		}

		public void Start()
		{
			// The client listener starts first, then the server connection opens at once instead
			// of waiting for a client.
			StartListeningForClients();
			Connect(ProxyEndPoint.Server);

		}
		/// <summary>
		/// This will stop listening for clients and terminate all client connections
		/// as well as server connections
		/// </summary>
		public void Stop()
		{
			CloseClientPort();
			if (ServerConnected)
				mServerChannel.CloseAllConnections();
		}

		public void StartListeningForClients()
		{
			Connect(ProxyEndPoint.Client);
		}

		public void CloseClientPort()
		{
			if (ListeningForClients)
			{
				mClientChannel.StopListening();
				mClientChannel.CloseAllConnections();

				// Clearing the field makes ListeningForClients false, so a later
				// Connect(ProxyEndPoint.Client) builds a fresh manager and listener.
				mClientChannel = null;
			}
		}

		public bool ClientConnected
		{
			get
			{
				return (mClientIoEvent!=null && mClientConnected);
			}
		}

		public bool ListeningForClients
		{
			get
			{
				return (mClientChannel!=null);
			}
		}

		public bool ServerConnected
		{
			get
			{
				return (mServerChannel!=null && mServerIoEvent!=null && mServerConnected);
			}
		}

		public void Connect(ProxyEndPoint EndPoint)
		{
			switch (EndPoint)
			{
				case ProxyEndPoint.Client:
					if (!ListeningForClients)
					{
						mClientChannel = new ChannelManager();
						mSourceListener = new SocketListener(mClientListeningPort);
						mClientChannel.StartListening(mSourceListener, mClientConnectionEventHandler);
					}
					break;

				// Every value other than Client is treated as the server. Nothing happens if the
				// server side is already fully connected.
				default:
					LanneTro.WriteLine("AvTCPIPProxy : Connect Server");
					if (!ServerConnected)
					{
						LanneTro.WriteLine("AvTCPIPProxy : Connect Server, was not connected");
						mServerChannel = new ChannelManager();
						mServerConnector = new SocketConnector(mServerIP, mServerPort);
						mServerChannel.OpenChannel(mServerConnector, mServerConnectionEventHandler);
					}
					else
						LanneTro.WriteLine("AvTCPIPProxy : Connect Server, was connected");
					break;
			}
		}

		private ConnectionEventHandler mClientConnectionEventHandler;
		private ConnectionEventHandler mServerConnectionEventHandler;

		///////////////////////////////// Generic Events /////////////////////////////////
		private void OnNewConnection(IIoEvent EventHandler, ConnectionEventHandler handler)
		{
			if (handler==mClientConnectionEventHandler)
			{
				if (ClientProxyEvents!=null)
					ClientProxyEvents.OnConnectionEstablished(ProxyEndPoint.Client);

				mClientConnected=true;
			}
			else if (handler==mServerConnectionEventHandler)
			{
				LanneTro.WriteLine("AvTCPIPProxy:OnNewConnection:Server!");
				if (ServerProxyEvents!=null)
				{
					LanneTro.WriteLine("Proxy Event type: "+ServerProxyEvents.GetType().Name);
					ServerProxyEvents.OnConnectionEstablished(ProxyEndPoint.Server);
				}
				else
				{
					LanneTro.WriteLine("No Server Proxy Events!");
				}

				mServerConnected=true;
			}
			else
				throw new Exception("Invalid connection event handler in OnNewClientConnection");
		}

		private void OnSetupNewConnection(out IIoEvent EventHandler, ConnectionEventHandler handler)
		{
			if (handler==mClientConnectionEventHandler)
			{
				// Only one client is served at a time. A second client arriving while the first
				// still has a sink causes an exception.
				if (mClientIoEvent!=null)
					throw new Exception("There is already a connection");

				mClientIoEvent = new IoEvent(this);
				EventHandler=mClientIoEvent;

				// Activate the server end if its not already activated
				// this will result in a channel opening!
				if (!ServerConnected)
					Connect(ProxyEndPoint.Server);
			}
			else if (handler==mServerConnectionEventHandler)
			{
				mServerIoEvent = new IoEvent(this);
				EventHandler=mServerIoEvent;
				// nothing to do here unless we want a persistent server connection!!!!!
			}
			else
				throw new Exception("Invalid connection event handler in SetupNewClientConnection");
		}

		private void OnCloseConnection(IIoEvent EventHandler, ConnectionEventHandler handler)
		{
			if (handler==mClientConnectionEventHandler)
			{
				mClientConnected=false;
				mClientIoEvent=null;

				if (ClientProxyEvents!=null)
					ClientProxyEvents.OnConnectionLost(ProxyEndPoint.Client);
			}
			else if (handler==mServerConnectionEventHandler)
			{
				mServerConnected=false;

				// Losing the server also drops any connected client through the client channel
				// manager.
				if (ClientConnected)
					mClientChannel.CloseAllConnections();

				// With the sink cleared, ServerConnected stays false, so the next client setup
				// opens a new server channel.
				mServerConnector=null;
				mServerIoEvent=null;

				// generate an event that the connection lost!
				if (ServerProxyEvents!=null)
					ServerProxyEvents.OnConnectionLost(ProxyEndPoint.Server);
			}
			else
				throw new Exception("Invalid connection event handler in OnCloseClientConnection");
		}

		private void OnReceivedData(IMultipleBuffer Buffer, IoEvent Event)
		{
            // A true return from TranslateBuffer means the events object consumed the buffer, so
            // it is not relayed. Otherwise it goes to the opposite side if that side has a sink.
            // For example, a client buffer with no ClientProxyEvents set is sent unchanged to the
            // server, or dropped if no server sink exists yet.
            if (Event == mClientIoEvent)
            {
                if (ClientProxyEvents != null && ClientProxyEvents.TranslateBuffer(Buffer, ProxyEndPoint.Client))
                {
                    // won't be doing nothing here!
                }
                else if (mServerIoEvent != null)
                {
                    mServerIoEvent.SendBuffer(Buffer);
                }
            }
            else if (Event == mServerIoEvent)
            {
                if (ServerProxyEvents != null && ServerProxyEvents.TranslateBuffer(Buffer, ProxyEndPoint.Server))
                {
                    // won't be doing nothing here!
                }
                else if (mClientIoEvent != null)
                {
                    mClientIoEvent.SendBuffer(Buffer);
                }
            }
            else
                throw new Exception("Invalid IoEvent in OnReceivedData");
		}

		private void OnError(Exception e, IoEvent Event)
		{
			// A lost-connection error raises OnConnectionLost for the matching side. That error,
			// like any other, is then rethrown to the IoEvent's caller.
			if (e is AvConnectionLostException)
			{
				if (Event == mServerIoEvent)
				{
					if (ServerProxyEvents != null) ServerProxyEvents.OnConnectionLost(ProxyEndPoint.Server);
				}
				else if (Event == mClientIoEvent)
				{
                    if (ClientProxyEvents != null) ClientProxyEvents.OnConnectionLost(ProxyEndPoint.Client);
				}
			}

			throw e;
		}

		private IoEvent mClientIoEvent=null;
		private IoEvent mServerIoEvent=null;

		/// <summary>
		/// Passes each channel manager callback to the proxy together with this instance, which
		/// tells the proxy's private handlers which side raised it.
		/// </summary>
		private class ConnectionEventHandler : IConnectionEvent
		{
			private AvTCPIPProxy mParent=null;

			public ConnectionEventHandler(AvTCPIPProxy Parent)
			{
				mParent = Parent;
			}
			public void OnSetupNewConnection(out IIoEvent EventHandler)
			{
				mParent.OnSetupNewConnection(out EventHandler, this);
			}

			public void OnNewConnection(IIoEvent EventHandler)
			{
				mParent.OnNewConnection(EventHandler, this);
			}

			public void OnCloseConnection(IIoEvent EventHandler)
			{
				mParent.OnCloseConnection(EventHandler, this);
			}
		}
	}
}
