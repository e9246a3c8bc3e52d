/*
 * Connects one IConnectionEvent sink to a connection source: a listener started by StartListening,
 * or a channel creator opened by OpenChannel. The source calls back OnNewConnection and
 * OnCloseConnection with this manager as the listener. CloseAllConnections uses the listener if
 * one was set, otherwise the creator.
 */
using System;

namespace TaldeTro.AvChannelManager
{
	public class ChannelManager : IChannelManager, IConnectionManagerListener
	{
		private IConnectionListener m_Listener = null;
		private IChannelCreator m_ChannelCreator = null;
		private IConnectionEvent m_ConnectionEvent=null;

		/// <summary>
		/// Makes repeated StartListening or StopListening calls do nothing until the state flips.
		/// </summary>
		private bool m_bListenining=false;

		public IConnectionEvent ConnectionEventHandler
		{
			set
			{
				if (value!=null)
					m_ConnectionEvent = value;
				else
					throw new Exception("Handler must not be set to null");
			}
		}

		public ChannelManager()
		{
		}

		public void StopListening()
		{
			if (m_bListenining)
			{
				m_bListenining=false;
				if (m_Listener!=null)
					m_Listener.StopListening();
			}
		}

		public void StartListening(	IConnectionListener Listener, IConnectionEvent ConnectionEvent)
		{
			if (!m_bListenining)
			{
				m_Listener = Listener;
				m_Listener.StartListening(this);
				m_ConnectionEvent=ConnectionEvent;
				m_bListenining=true;
			}
		}

		public void OnCloseConnection(IIoHandler Handler)
		{
			if (Handler!=null)
			{
				m_ConnectionEvent.OnCloseConnection(Handler.GetIoEventHandler());
				Handler.OnCloseConnection();
			}
			else
			{
				m_ConnectionEvent.OnCloseConnection(null);
			}
		}

		/// <summary>
		/// The connection event first supplies the sink. The sink is then linked to the handler,
		/// and the handler is opened with both the sink and this manager. Only after that is the
		/// connection event told about the new connection.
		/// </summary>
		public void OnNewConnection(IIoHandler Handler)
		{
			IIoEvent EventSink;
			m_ConnectionEvent.OnSetupNewConnection(out EventSink);
			// link the two...
			EventSink.LinkWithHandler(Handler);
			Handler.OnOpenConnection(EventSink, this);
			m_ConnectionEvent.OnNewConnection(EventSink);
		}

		public void CloseAllConnections()
		{
			if (m_Listener!=null)
				m_Listener.CloseAllConnections();
			else
				m_ChannelCreator.CloseConnection();
		}

		public void OpenChannel(IChannelCreator Creator, IConnectionEvent ConnectionEvent)
		{
			m_ChannelCreator = Creator;
			m_ConnectionEvent=ConnectionEvent;
			m_ChannelCreator.OpenConnection(this);
		}


	}
}
