/*
 * Sends one DrarorenPacket to a remote unit and tracks its ACK, its NACK and an optional reply,
 * resending until it is acknowledged or the retry limit passes. SendPacket resets the per-request
 * state, writes the local and remote IDs into the packet, stores it and calls StartTransmission.
 * The overridden CommunicationHandler members then serve the request: GetPacketToSend hands out
 * the stored packet for each send and counts retries, DispacthReceivedPacket sets the ACK, reply
 * and completion flags, and GetTimeOutDelay picks the wait. IsCompleted and OnCompleted turn those
 * flags into the outcome reported through m_Event, while OnProgressCancel sets a flag that ends
 * the exchange at the next packet or send request.
 */
using System;
using TaldeTro.AvCommunicationHandler;
using TaldeTro.AvDrarorenProtocol;
using TaldeTro.AvPacketManager;
using ObroTo;
using ObroTo.ProgressAndStatus;

namespace TaldeTro.AT2000Communications
{    
    public class AT2000CommunicationStateHandler : 
        CommunicationHandler , IProgressAborter
    {

        #region Members
        protected string  m_strProgressUnit;
        /// <summary>
        /// Text put into the status messages, e.g. "Sending command..."; set through CommandName.
        /// </summary>
        protected string m_sOperationName = "command";
        /// <summary>
        /// Set only on a NACK or an abort; IsCompleted also ends the exchange when the retry count
        /// passes the limit or the expected replies arrive, so this flag covers the early exits.
        /// </summary>
        protected bool m_bCompleted = false;
        protected bool m_bSucceeded = false;

        /// <summary>
        /// Default source and destination IDs that SendPacket writes into each outgoing packet.
        /// </summary>
        protected byte m_ucLocalID = (byte)0x0A;
        protected byte m_ucRemoteID = (byte)0x05;
        /// <summary>
        /// Wait before resending while no ACK has come; after an ACK with a reply expected,
        /// GetTimeOutDelay switches to m_nResponseTimeout.
        /// </summary>
        protected uint m_nAckTimeout = 5000;
        protected uint m_nResponseTimeout = 10000;
        /// <summary>
        /// With the default 5, IsCompleted gives up once the retry count reaches 6, that is after
        /// the first send and five resends.
        /// </summary>
        protected int m_nMaxRetryCount = 5;
        protected int m_nCurrentRetryNumber = 0;
        protected bool m_bExpectReply = false;
        /// <summary>
        /// Request stored by SendPacket and returned unchanged by every resend.
        /// </summary>
        protected IPacket m_PacketToSend = null;
        protected bool m_bGotAck = false;
        protected bool m_bGotNack = false;
        protected bool m_bGotResponse = false;
        /// <summary>
        /// Packet type that counts as the reply; only consulted while m_bExpectReply is set.
        /// </summary>
        protected DrarorenPacket.PacketType m_nResponseMessageType = DrarorenPacket.PacketType.eWinCom;
        /// <summary>
        /// Set by an ACK while a reply is still awaited, so the next send request returns null once
        /// instead of resending the acknowledged packet.
        /// </summary>
        protected bool m_bBypassNextTransmisson = false;
        protected IProgressHandler m_iProgressHandler = null;
        protected uint m_uiProgress = 0;
        protected uint m_uiProgressUpperBound = 100;
        protected string m_strOldStatus = "";
        /// <summary>
        /// Set by OnProgressCancel and cleared only by Reset.
        /// </summary>
        protected bool mbAbortProcess = false;
        /// <summary>
        /// When true, OnCompleted reports success whatever the flags say.
        /// </summary>
        public bool AlwaysSucceed = false;

        #endregion
        #region Construction
        public AT2000CommunicationStateHandler()
        {

        }
        /// <summary>
        /// The response timeout is derived as twice the ACK timeout, e.g. 3000 gives 6000.
        /// </summary>
        public AT2000CommunicationStateHandler(byte ucLocalID, byte ucRemoteID, uint uiTimeOut, int iRetries)
        {
            this.LocalID = ucLocalID;
            this.RemoteID = ucRemoteID;
            this.m_nAckTimeout = uiTimeOut;
            this.m_nResponseTimeout = 2 * this.m_nAckTimeout;
            this.MaxNumberOfRetries = iRetries;
        }
        /// <summary>
        /// Takes the response timeout separately instead of doubling the ACK timeout.
        /// </summary>
        public AT2000CommunicationStateHandler(byte ucLocalID, byte ucRemoteID, uint uiTimeOut, int iRetries, 
            int iResponseTimeOut)
        {
            this.LocalID = ucLocalID;
            this.RemoteID = ucRemoteID;
            this.m_nAckTimeout = uiTimeOut;
            this.m_nResponseTimeout = (uint) iResponseTimeOut;
            this.MaxNumberOfRetries = iRetries;
        }
        #endregion

        #region Properties
        public string CommandName
        {
            get
            {
                return m_sOperationName   ;
            }
            set
            {
                m_sOperationName = value  ;
            }

        }
        public uint AckTimeout
        {
            get
            {
                return this.m_nAckTimeout;
            }
            set
            {
                this.m_nAckTimeout = value;
            }
        }
        public uint ResponseTimeout
        {
            get
            {
                return this.m_nResponseTimeout;
            }
            set
            {
                this.m_nResponseTimeout = value;
            }
        }
        public int MaxNumberOfRetries
        {
            get
            {
                return this.m_nMaxRetryCount;
            }
            set
            {
                this.m_nMaxRetryCount = value;
            }
        }
        public bool ExpectResponse
        {
            get
            {
                return this.m_bExpectReply;
            }
            set
            {
                this.m_bExpectReply = value;
            }
        }
        public byte LocalID
        {
            get
            {
                return this.m_ucLocalID;
            }
            set
            {
                this.m_ucLocalID = value;
            }
        }
        public byte RemoteID
        {
            get
            {
                return this.m_ucRemoteID;
            }
            set
            {
                this.m_ucRemoteID = value;
            }
        }
        #endregion
        #region CommunicationHandler Members

        /// <summary>
        /// Classifies one received packet by type and updates the flags read by IsCompleted,
        /// GetTimeOutDelay and OnCompleted; returns true only for an ACK, the expected reply or a
        /// NACK, and false for anything else.
        /// </summary>
        public virtual bool DispacthReceivedPacket(IPacket Packet)
        {
            bool bPacketConsumed = false;
            DrarorenPacket ACPacket = (DrarorenPacket)Packet;
            // An abort requested by OnProgressCancel finishes the exchange on the next incoming
            // packet, whatever its type.
            if (mbAbortProcess)
            {
                m_bCompleted = true;
            }
            // Each branch assigns bPacketConsumed inside its condition, so the flag ends up true
            // exactly when one branch is taken.
            if (bPacketConsumed = (ACPacket.Type == DrarorenPacket.PacketType.eAck))
            {
                m_bGotAck = true;
                // Here the ACK only confirms delivery; the following send request must not resend
                // while the reply is awaited.
                if (this.m_bExpectReply)
                {
                    m_bBypassNextTransmisson = true;
                }
            }
            else if (bPacketConsumed = (this.m_bExpectReply && (ACPacket.Type == m_nResponseMessageType)))
            {
                // The response is handed on before it counts as received, since the transmission
                // worker completes the request, with the response as result, once it counts.
                m_Event.OnReceivedResponsePacket(Packet);
                m_bGotResponse = true;
            }
            else if (bPacketConsumed = (ACPacket.Type == DrarorenPacket.PacketType.eNack))
            {
                // A NACK ends the request at once without further retries: its code is reported as
                // failure text and the result is set to HostAbort.
                RenvaVex.NackParser NackPacket = new RenvaVex.NackParser(ACPacket);
                m_Event.OnFailure(NackPacket.NackCode.ToString());
                this.SetResult(CommunicationHandler.eResult.HostAbort);
                m_bCompleted = true;
            }
            return bPacketConsumed;
        }

        public  override bool DispatchPacket( IPacket Packet )
        {
            return DispacthReceivedPacket (Packet);
        }

        /// <summary>
        /// Returns the stored packet for the first send and each retry, or null when a send is
        /// skipped or the exchange was aborted; every non-null return increments the retry count
        /// that IsCompleted compares with MaxNumberOfRetries.
        /// </summary>
        public override IPacket GetPacketToSend()
        {
            IPacket packetToSend = null;
            if (!this.mbAbortProcess)
            {
                
                if (!m_bBypassNextTransmisson)
                {
                    // Progress is the number of sends so far, with MaxNumberOfRetries as the upper
                    // bound.
                    UpdateProgress((uint)m_nCurrentRetryNumber);
                    UpdateStatus(m_nCurrentRetryNumber == 0 ? string.Format("Sending {0}...", m_sOperationName)
                        : string.Format("Retrying sending {0}... {1}", m_sOperationName, m_nCurrentRetryNumber.ToString()));
                    packetToSend = m_PacketToSend;
                    m_nCurrentRetryNumber++;
                }
                else
                {
                    // The skip applies once; a later call, after the response timeout, resends the
                    // packet.
                    m_bBypassNextTransmisson = false;
                }
            }
            else
            {

                // The abort check comes first, so no packet leaves after OnProgressCancel.
                m_bCompleted = true;
            }
            return packetToSend;

        }

        /// <summary>
        /// Zero once finished; the response timeout while a reply is awaited after the ACK;
        /// otherwise the ACK timeout, e.g. 5000 before the ACK and 10000 after it with the
        /// defaults.
        /// </summary>
        public override uint GetTimeOutDelay()
        {
            uint uiTimeout = m_nAckTimeout;
            if (this.IsCompleted() )
            {
                uiTimeout = 0;
            }
            else if (m_bGotAck && m_bExpectReply)
            {
                uiTimeout = this.m_nResponseTimeout;
            }
            return uiTimeout;
        }
        /// <summary>
        /// Success needs the ACK, plus the reply when one was expected; a NACK or exhausted retries
        /// leave that unmet, so they report false unless AlwaysSucceed is set.
        /// </summary>
        public override void OnCompleted()
        {
            bool bSuccessful = false;
            if (m_bExpectReply)
            {
                bSuccessful = m_bGotAck && m_bGotResponse;
            }
            else
            {
                bSuccessful = m_bGotAck;
            }

            if (AlwaysSucceed == true)
                bSuccessful = true;

            m_Event.OnCompleted(bSuccessful);
        }

        /// <summary>
        /// Finished on an early exit, once the retry count exceeds the limit, or once the ACK, and
        /// the reply when expected, has arrived.
        /// </summary>
        public override bool IsCompleted()
        {
            bool bResult = false;
            if (m_bCompleted || (m_nCurrentRetryNumber > this.MaxNumberOfRetries))
            {
                bResult = true;
            }
            else if (m_bExpectReply)
            {

                bResult = m_bGotAck && m_bGotResponse;
            }
            else
            {
                bResult = m_bGotAck;
            }
            return bResult;
        }

        public override IPacketHandler GetPacketHandlerInterface()
        {
            return m_Event.GetPacketHandlerInterface();
        }

        #endregion

		public void SetProgressNotificationHandler(IProgressHandler iHandler)
		{
			m_iProgressHandler = iHandler;
		}

        /// <summary>
        /// Clears per-request state, including the abort flag and ExpectResponse; m_PacketToSend,
        /// m_nResponseMessageType and the last status text are left as they are.
        /// </summary>
        public virtual void Reset()
        {
            this.m_bGotAck = false;
            this.m_bExpectReply = false;
            this.m_bGotResponse = false;
            this.m_bBypassNextTransmisson = false;
            this.m_nCurrentRetryNumber = 0;
            this.m_bCompleted = false;
            this.m_bSucceeded = false;
            this.m_bGotNack = false;
            m_uiProgress = 0;
            m_uiProgressUpperBound = 100;
            m_strProgressUnit = "%";
            this.mbAbortProcess = false;
        }

        /// <summary>
        /// Expects the reply, if any, to carry the same packet type as the request.
        /// </summary>
        public bool SendPacket(IPacket PacketToSend, bool bExpectReply)
        {
            DrarorenPacket ACPacket = (DrarorenPacket)PacketToSend;
            return this.SendPacket(PacketToSend, bExpectReply, ACPacket.Type);
        }

        public bool SendPacket(IPacket PacketToSend, bool bExpectReply, DrarorenPacket.PacketType ResponseType)
        {
            // Reset runs first so flags, the retry count or a cancel from an earlier request do
            // not carry over.
            Reset();
            DrarorenPacket ACPacket = (DrarorenPacket)PacketToSend;
            ACPacket.DestinationId = RemoteID;
            ACPacket.SourceId = LocalID;
            this.ExpectResponse = bExpectReply;
            // When no reply is expected the previous response type is left unchanged.
            if (ExpectResponse == true)
            {
                m_nResponseMessageType = ResponseType;
            }
            // Stored before StartTransmission is called, as GetPacketToSend returns this field.
            m_PacketToSend = PacketToSend;
            UpdateProgress((uint)m_nCurrentRetryNumber);
            StartTransmission();
            UpdateStatus("Transmitting");
            // Returns true in every case; the outcome is reported later through OnCompleted.
            return true;
        }

		/// <summary>
		/// Virtual so derived handlers can report other units; this version reports retries against
		/// MaxNumberOfRetries.
		/// </summary>
		virtual protected void UpdateProgress(uint uiProgress)
		{
			if (m_iProgressHandler != null)
			{
                m_iProgressHandler.OnProgressChanged(uiProgress, (uint)MaxNumberOfRetries, "Retries");
			}
		}

		protected void UpdateStatus(string strStatus)
		{
			// Repeated identical status texts are suppressed, e.g. a second "Transmitting" in a
			// row does not reach the handler.
			if (m_iProgressHandler != null && m_strOldStatus != strStatus)
			{
				m_iProgressHandler.OnStatusChanged(strStatus);
				m_strOldStatus = strStatus;
			}
		}
        #region IProgressAborter Members

        /// <summary>
        /// Only sets the flag; the exchange ends when the next packet arrives or the next send is
        /// requested.
        /// </summary>
        public virtual  void OnProgressCancel(object userState)
        {
            mbAbortProcess = true;
        }

        public bool AllowAbortion
        {
            get
            {
                return true;
            }
            set
            {
                // Ignored (always true)
            }
        }

        #endregion
    }
}
