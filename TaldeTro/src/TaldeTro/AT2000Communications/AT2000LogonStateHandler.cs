using System;
using TaldeTro.AvPacketManager;
using TaldeTro.RenvaVex;
using TaldeTro.AvDrarorenProtocol;
using TaldeTro.AT2000Communications;
using ObroTo;
using TaldeTro.AvCommunicationHandler;

namespace TaldeTro.AT2000Communications
{
	/// <summary>
	/// Logon State Handler. Handles trying to logon
	/// and logoff prior to retrying.
	/// </summary>
	public class AT2000LogonStateHandler : AT2000CommunicationStateHandler
	{
		#region Enums
		/// <summary>
		/// enums to track the stat to logon
		/// </summary>
		public enum eState
		{
			/// <value>sending logon</value>
			SendingLogon, 
			/// <value>sending logoff</value>
			SendingLogoff, 
			/// <value>sending a new logon</value>
			SendingNewLogon
		};
		#endregion

		#region Member variables
		/// <summary>
		/// the current state of the logon process
		/// </summary>
		protected eState m_CurrentState;
		#endregion

		#region public methods

		/// <summary>
		/// dp nothing contructor
		/// </summary>
		public AT2000LogonStateHandler() 
		{
		}

		/// <summary>
		/// public constructor
		/// </summary>
		/// <param name="ucLocalID">local id</param>
		/// <param name="ucRemoteID">remote id</param>
		/// <param name="uiTimeOut">timeout</param>
		/// <param name="iRetries">retries</param>
		public AT2000LogonStateHandler(byte ucLocalID, byte ucRemoteID, uint uiTimeOut, int iRetries)
			: base(ucLocalID, ucRemoteID, uiTimeOut, iRetries)
		{
		}

		#endregion

		#region Implementation of CommunicationStateHandler class
		/// <summary>
		/// State specific response function
		/// </summary>
		/// <param name="Packet">reponse packet</param>
		/// <returns>was the packet handled ?</returns>
		public override bool DispacthReceivedPacket(IPacket Packet)
		{
			// if we aborted, nothing will be processed anymore
			if (mbAbortProcess)
				m_bCompleted = true;

			// Throws on any packet that is not an DrarorenPacket.
			DrarorenPacket ap = (DrarorenPacket)Packet;

			// are we dealing with an ack ?
			if ( ap.Type == DrarorenPacket.PacketType.eAck )
			{
				// let's see what state we were in !
				switch (m_CurrentState)
				{
					case eState.SendingLogon:
					case eState.SendingNewLogon :
						m_bCompleted = true;
						m_bSucceeded = true;
						break;
					case eState.SendingLogoff :
						// After the old session is logged off, logon is tried again with a fresh
						// retry count.
						m_CurrentState = eState.SendingNewLogon;
						m_nCurrentRetryNumber = 0;
						break;
				}
				return true;
			}
			// are we dealing with a nack ?
			else if ( ap.Type == DrarorenPacket.PacketType.eNack )
			{
				// let's find out what's the nack code
				NackParser nack = new NackParser(ap);
				// let's see what state we were in !
				switch (m_CurrentState)
				{
					case eState.SendingLogon:
						// An existing session is logged off first instead of failing; any other
						// nack ends the logon.
						if ( nack.NackCode == NackParser.NackCodes.eAlreadyLoggedOn)
						{
							m_CurrentState = eState.SendingLogoff;
							m_nCurrentRetryNumber = 0;
						}
						else
						{
							m_bCompleted = true;
							m_bSucceeded = false;
						}
						break;
					// A nack during logoff or the second logon is final, so it never loops back to
					// logoff.
					default:
						m_bCompleted = true;
						m_bSucceeded = false;
						break;
				}
				return true;
			}
			else
			{
				if (Environment.OSVersion.Platform != PlatformID.WinCE)
					LanneTro.WriteLine("LogonStateHandler : Got Packet -> Passthru !!!");
			}
			return false;
		}

		/// <summary>
		/// function to get the packet to send to the device
		/// </summary>
		/// <returns>packet to send</returns>
		public override IPacket GetPacketToSend()
		{
			DrarorenPacket ap = new DrarorenPacket();

			if (! mbAbortProcess)
			{
				// Progress here shows the attempt number, not bytes.
				UpdateProgress((uint)m_nCurrentRetryNumber);
				// do the correct action depending on state
				switch (m_CurrentState)
				{
					case eState.SendingLogon:
					case eState.SendingNewLogon:
						UpdateStatus( (m_nCurrentRetryNumber == 0) ? "Logging On..." : string.Format("Retrying logging on {0}", m_nCurrentRetryNumber.ToString()));
						LogonParser logon = new LogonParser(ap);
						logon.PrepareForSending(m_ucLocalID, m_ucRemoteID);
						// No retry limit is checked in this class, so the number of attempts
						// depends on the base class.
						m_nCurrentRetryNumber++;
						break;

					case eState.SendingLogoff:
						UpdateStatus( (m_nCurrentRetryNumber == 0) ? "Logging Off..." : string.Format("Retrying logging off {0}", m_nCurrentRetryNumber.ToString()));
						LogoffParser logoff = new LogoffParser(ap);
						logoff.PrepareForSending(m_ucLocalID, m_ucRemoteID);
						m_nCurrentRetryNumber++;
						break;
				}// end of switch
			}
			else
			{
				// After an abort a packet is still returned, but it was never prepared and the
				// handler is marked complete.
				m_bCompleted = true;
			}
			return ap;
		}

		/// <summary>
		/// get the timeout delay
		/// </summary>
		/// <returns>timeout delay</returns>
		public override uint GetTimeOutDelay()
		{
			uint uiTimeout;

			if (IsCompleted() == true) return 0;

			uiTimeout = m_nAckTimeout;
			return uiTimeout;
		}

		/// <summary>
		/// do whatever is needed to clean ?
		/// </summary>
		public override void OnCompleted()
		{
			m_Event.OnCompleted(m_bSucceeded);
		}
		
		/// <summary>
		/// Get the associated packet handler
		/// </summary>
		/// <returns></returns>
		public override TaldeTro.AvPacketManager.IPacketHandler GetPacketHandlerInterface()
		{
			return m_Event.GetPacketHandlerInterface();
		}

		/// <summary>
		/// resets the state handler
		/// </summary>
		public override void Reset()
		{
			base.Reset();
			m_CurrentState = eState.SendingLogon;
		}
		#endregion

		/// <summary>
		/// Starts the logon process.
		/// </summary>
		public bool StartLogon()
		{
			Reset();
			StartTransmission();
			return true;
		}

	} //end of AT2000LogonStateHandler class
} // end of namespace TaldeTro.AT2000Communications
