using System;
using TaldeTro.AvChannelManager ;

namespace TaldeTro.AvPacketManager
{
	/// <summary>
	/// Summary description for ProtocolHandler.
	/// </summary>
	public class ProtocolHandler : IIoEvent, IPacketHandler
	{
		#region AttributeHandler
		/// <summary>
		/// This attribute determine if the acknowledge has to be send or not.
		/// </summary>
		public bool NeverAck = false;

		/// <summary>
		/// This object is used to parse the incomming packet.
		/// </summary>
		public IProtocol m_IProtocol =null;

		/// <summary>
		/// This object will take a decision about an incoming packet.
		/// </summary>
		public IPacketEvent m_IPacketEvent =null;

		/// <summary>
		/// This object has the responsability to send data.
		/// </summary>
		public IIoHandler m_IoHandler = null;

		/// <summary>
		/// This interface to the traffic watcher.
		/// </summary>
		public ITrafficWatcher m_IWatcher = null;

		#endregion AttributeHandler

		public ProtocolHandler()
		{
		}

		/// <summary>
		/// The watcher sees the packet before it is handed to the I/O handler; LinkWithHandler must
		/// be called first.
		/// </summary>
		public bool SendPacket(IPacket PacketToSend)
		{
			if (m_IWatcher != null)
			{
				m_IWatcher.OnPacketOut (PacketToSend);
			}
			return m_IoHandler.BeginSendData (PacketToSend.GetMessageBuffer());
		}

		#region IIoEvent
		/// <summary>
		/// Parses and dispatches every complete packet in the buffer until the protocol returns
		/// null.
		/// </summary>
		public void OnReceivedData(IMultipleBuffer Buffer)
		{
			bool Continue = true;

			do
			{
				IPacket PacketReceived = m_IProtocol.ParseNextPacket(Buffer);
				if (PacketReceived == null)
				{
					Continue = false;
				}
				else
				{
					if (m_IWatcher != null)
					{
						m_IWatcher.OnPacketIn (PacketReceived);
					}

					if (NeverAck == false)
					{
						// The acknowledgement goes out before the packet event runs, so the peer
						// is acknowledged before any reply packet.
						IPacket AckPacket = PacketReceived.GetAckPacket();
						if (AckPacket != null)
						{
							SendPacket(AckPacket);
						}
					}
					// Do something with the packet.
					IPacket ReturnPacket = null;

					if (m_IPacketEvent != null)
					{
						ReturnPacket = m_IPacketEvent.OnReceivedpacket(PacketReceived);
					}

					if (ReturnPacket != null)
					{
						SendPacket (ReturnPacket);
					}
				}
			}
			while (Continue);
		}

		public void OnSendCompleted()
		{
			if (m_IPacketEvent != null)
			{
				m_IPacketEvent.OnSendCompleted();
			}
		}

		public void OnError(Exception e)
		{
			if (m_IPacketEvent != null)
			{
				m_IPacketEvent.OnError(e);
			}
		}
		#endregion

		public void SetProtocolInterface(IProtocol Protocol)
		{
			m_IProtocol = Protocol;
		}

		public void LinkWithHandler (IIoHandler Handler)
		{
			m_IoHandler = Handler;
		}

		/// <summary>
		/// Returns the previous handler so the caller can restore it.
		/// </summary>
		public IPacketEvent SetPacketEvent(IPacketEvent Event)
		{
			IPacketEvent previousEvent = m_IPacketEvent;
			this.m_IPacketEvent =Event;
			return previousEvent ;

		}

	}
}
