using System;
using TaldeTro.AvPacketManager;
using TaldeTro.AvCommunicationHandler;
using TaldeTro.AvDrarorenProtocol;
using TaldeTro.AvChannelManager;
using TaldeTro.RenvaVex;
using TaldeTro.AT2000Communications;
using ObroTo; 

namespace TaldeTro.AT2000Communications
{
	/// <summary>
	/// Runs a reboot, waits for the link to drop, reconnects within MaxRebootWaitSeconds, then logs
	/// on or commits the network settings.
	/// </summary>
	class AT2000RebootManager : AT2000CommunicationStateHandler, IConnectionEvent, IPacketStateHandlerEvent
	{
		/// <summary>
		/// Maximum wait from the moment we send the reboot
		/// </summary>
		public const int MaxRebootWaitSeconds = 4*60;

		// at which time did we try for the first time
		DateTime m_timeInitialTime = new DateTime();

		//---------- Member variable -----------
		// current State
		States m_eCurrentState = States.SendingReboot;
		IConnectionEvent m_iPreviousConnectionHandler = null;
		IChannelManager m_ChannelManager = null;
		RebootTypes m_eRebootType = RebootTypes.System;
		CommunicationHandler m_CommunicationHandler = null;
		IChannelCreatorCreator m_ChannelCreatorCreator = null;
		bool m_bDisconnected = false;
		public bool Reconnect = true;

		public enum States { SendingReboot, Reconnecting, CommittingNetConfig, LoggingOn };

		/// <summary>
		/// public constructor setting remote and local id
		/// </summary>
		/// <param name="ucLocalID">local id</param>
		/// <param name="ucRemoteID">remote id</param>
		/// <param name="uiTimeOut">timeout delay</param>
		/// <param name="iRetries">number of retries</param>
		/// <param name="channelManager">channel manager to work with</param>
		/// <param name="iPreviousHandler">previous connection io event</param>
		public AT2000RebootManager(byte ucLocalID, byte ucRemoteID, uint uiTimeOut, int iRetries, IChannelManager channelManager, IConnectionEvent iPreviousHandler, IChannelCreatorCreator iCreator)
			: base(ucLocalID, ucRemoteID, uiTimeOut, iRetries)
		{
			if (iPreviousHandler == null || channelManager == null || iCreator == null)
				throw new Exception("Invalid (null) argument provided");
			// need to KEEP track of the previous handler so she can trigger events for us
			m_iPreviousConnectionHandler = iPreviousHandler;
			// need the channel manager to be able to bounce off the communications
			m_ChannelManager = channelManager;
			m_ChannelCreatorCreator = iCreator;
		}

		/// <summary>
		/// Schedules the given step after a short delay
		/// </summary>
		/// <param name="eStep">step to run</param>
		public void StartAsyncStep(States eStep)
		{
			int iDelay = 0;
			switch (eStep)
			{
				case States.LoggingOn:
					// The delay before each step, in milliseconds. Reconnecting waits 2 s so the
					// device has time to go down.
					iDelay = 1000;
					break;
				case States.CommittingNetConfig:
					iDelay = 1000;
					break;
				case States.Reconnecting:
					iDelay = 2000;
					break;
				case States.SendingReboot:
					iDelay = 10;
					break;
			}
			if (! mbAbortProcess)
			{
				System.Threading.TimerCallback tc = new System.Threading.TimerCallback(OnStartAsyncStep);
				RebootTimerState rts = new RebootTimerState();
				rts.handler = this;
				rts.eToDo = eStep;
				// A one-shot timer, so each step runs on a timer thread and not inside the
				// callback that scheduled it.
				rts.timer = new System.Threading.Timer(tc, rts, iDelay, System.Threading.Timeout.Infinite);
			}
			else
			{
				Complete(false);
			}
		}

		public class RebootTimerState
		{
			public System.Threading.Timer timer = null;
			public States eToDo = States.SendingReboot;
			public AT2000RebootManager handler = null;
		}

		public static void OnStartAsyncStep(object oState)
		{
			// retrive the state:
			RebootTimerState rts = (RebootTimerState)oState;
			// retrive attributes of state
			rts.timer.Dispose();
			rts.timer = null;
			// takes action based upon state
			switch (rts.eToDo)
			{
				case States.LoggingOn:
					{
						AT2000LogonStateHandler lsh = new AT2000LogonStateHandler(rts.handler.m_ucLocalID, rts.handler.m_ucRemoteID,
							rts.handler.m_nAckTimeout, rts.handler.m_nMaxRetryCount);
						lsh.SetPacketStateHandlerEventInterface(rts.handler);
						// A reference to the child handler is kept here so it stays alive while it
						// runs.
						rts.handler.m_CommunicationHandler = lsh;
						lsh.SetProgressNotificationHandler(rts.handler.m_iProgressHandler);
						lsh.StartLogon();
					}
					break;
				case States.CommittingNetConfig:
					{
						AT2000CommunicationStateHandler csh = new AT2000CommunicationStateHandler(rts.handler.m_ucLocalID, rts.handler.m_ucRemoteID,
							rts.handler.m_nAckTimeout, rts.handler.m_nMaxRetryCount);
						DrarorenPacket ap = new DrarorenPacket();
						RemoteIPCommitCommandParser cp = new RemoteIPCommitCommandParser(ap);
						cp.PrepareForSending(rts.handler.m_ucLocalID, rts.handler.m_ucRemoteID);
						csh.SetPacketStateHandlerEventInterface(rts.handler);
						rts.handler.m_CommunicationHandler = csh;
						csh.SetProgressNotificationHandler(rts.handler.m_iProgressHandler);
						rts.handler.UpdateStatus("Committing...");
						csh.SendPacket(ap, false);
					}
					break;
				case States.Reconnecting:
					// do the reconnection here
					rts.handler.AttemptToConnect();
					break;
				case States.SendingReboot:
					{
						AT2000RebootStateHandler rsh = new AT2000RebootStateHandler(rts.handler.m_ucLocalID, rts.handler.m_ucRemoteID,
							rts.handler.m_nAckTimeout, rts.handler.m_nMaxRetryCount);
						rsh.SetPacketStateHandlerEventInterface(rts.handler);
						rsh.SetProgressNotificationHandler(rts.handler.m_iProgressHandler);
						rts.handler.m_CommunicationHandler = rsh;
						rts.handler.UpdateStatus("Requesting restart...");
						rsh.StartReboot(rts.handler.m_eRebootType);
					}
					break;
			}
		}

		/// <summary>
		/// start the reboot  process
		/// </summary>
		/// <param name="eType">type of reboot required</param>
		/// <returns>result of the start</returns>
		public bool StartReboot(RebootTypes eType)
		{
			m_eRebootType = eType;
			if (Environment.OSVersion.Platform != PlatformID.WinCE)
				LanneTro.WriteLine(string.Format("++++++++++++++++++++++++++++++++++++\nStart of reboot handler\n+++++++++++++++++++++++"));
			// set the handler ourselves as the connection handler
			m_ChannelManager.ConnectionEventHandler = this;
			StartAsyncStep(m_eCurrentState);
			return true;
		}

		protected void AttemptToConnect()
		{
			IChannelCreator channelCreator = m_ChannelCreatorCreator.CreateChannel();
			m_ChannelManager.OpenChannel(channelCreator, this);
		}

		/// <summary>
		/// finish the reboot process
		/// </summary>
		/// <param name="Success">did we succeed ?</param>
		protected void Complete(bool Success)
		{
			if (Environment.OSVersion.Platform != PlatformID.WinCE)
				LanneTro.WriteLine(string.Format("++++++++++++++++++++++++++++++++++++\nStop of reboot handler\n+++++++++++++++++++++++"));
			// need to tell previous channel to be back to life
			m_ChannelManager.ConnectionEventHandler = m_iPreviousConnectionHandler;
			// tell our upper layer that we're done
			m_Event.OnCompleted(Success);
			// If the link is down, this class finishes closing for the previous handler, which did
			// not own the drop.
			if (m_bDisconnected)
			{
				// we're responsible for finishing the cleaning
				m_iPreviousConnectionHandler.OnCloseConnection(null);
			}
			else
			{
				if (!Success)
					m_ChannelManager.CloseAllConnections();
			}
		}

		#region IConnectionEvent Members

		#region Client side stuff
		public void OnNewConnection(IIoEvent EventHandler)
		{
			m_bDisconnected = false;
			UpdateStatus("Connected");
			switch (m_eRebootType)
			{
				case RebootTypes.NetConfigCommit:
					m_eCurrentState = States.CommittingNetConfig;
					break;
				default:
					m_eCurrentState = States.LoggingOn;
					break;
			}
			// set the previous connection event handler back
			m_ChannelManager.ConnectionEventHandler = m_iPreviousConnectionHandler;
			StartAsyncStep(m_eCurrentState);
		}

		public void OnSetupNewConnection(out IIoEvent EventHandler)
		{
			m_iPreviousConnectionHandler.OnSetupNewConnection(out EventHandler);
		}
		#endregion

		public void OnCloseConnection(TaldeTro.AvChannelManager.IIoEvent EventHandler)
		{
			// we have got disconnected...
			m_bDisconnected = true;
			if (m_iPreviousConnectionHandler != null)
				m_iPreviousConnectionHandler.OnCloseConnection(EventHandler);
			// check where we are/were
			switch (m_eCurrentState)
			{
				case States.SendingReboot:
					if (Reconnect)
					{
						// we need to re-connect
						m_eCurrentState = States.Reconnecting;
						UpdateStatus("Trying to reconnect, this may take up to 5 minutes.");
						// The time window starts only when the reboot request succeeds. With the
						// default initial time, an unsuccessful reboot request fails the window
						// check here.
						if (DateTime.Now - new TimeSpan(0, 0, 0, MaxRebootWaitSeconds) < m_timeInitialTime)
						{
							StartAsyncStep(m_eCurrentState);
						}
						else
						{
							Complete(false);
						}
					}
					else
					{
						// we are actually done...
						Complete(true);
					}
					break;
				case States.Reconnecting:
					// keep trying
					if (DateTime.Now - new TimeSpan(0, 0, 0, MaxRebootWaitSeconds) < m_timeInitialTime)
					{
						StartAsyncStep(m_eCurrentState);
					}
					else
					{
						Complete(false);
					}
					break;
				default:
					break;
			}
		}
		#endregion

		#region Communication State Handler Implementation
		/// <summary>
		/// do whatever when we're done
		/// </summary>
		public virtual void OnCompleted(bool Succeeded)
		{
			if (! mbAbortProcess)
			{
				switch (m_eCurrentState)
				{
					case States.Reconnecting:
						// nop... already closed
						break;
					case States.SendingReboot:
						if (Succeeded)
						{
							m_timeInitialTime = DateTime.Now;
							UpdateStatus("Succesfully restarted. Closing connection");
							// Closing the connection on purpose triggers OnCloseConnection, which
							// starts the reconnect.
							m_ChannelManager.CloseAllConnections();
						}
						else
						{
							UpdateStatus("Unable to restart.");
							if (m_eCurrentState == States.SendingReboot)
								// nothing more to do
								Complete(Succeeded);
							// else... closing handled by us in OnCloseConnection
						}
						break;
					case States.CommittingNetConfig:
						if (Succeeded)
						{
							UpdateStatus("Committed succesfully");
						}
						else
						{
							UpdateStatus("Unable to commit.");
						}
						Complete(Succeeded);
						break;
					case States.LoggingOn:
						// A failed logon is retried while still inside the 240-second window after
						// the reboot.
						if (Succeeded == false
							&& DateTime.Now - new TimeSpan(0, 0, 0, MaxRebootWaitSeconds) < m_timeInitialTime) 
						{
							StartAsyncStep(m_eCurrentState);
						}
						else
						{
							Complete(Succeeded);
						}
						break;
					default:
						break;
				}
			}
			else
			{
				Complete(false);
			}

		}
		#endregion

		#region IPacketStateHandlerEvent Members

		public void OnReceivedResponsePacket(IPacket Packet)
		{
		}

		#endregion
	}
}
