/*
 * Downloads one file from the remote unit into memory through a state machine. StartReceivingFile
 * resets and stores the name; GetPacketToSend then sends an init request, ACKs each data block,
 * NACKs gaps and sends close, cancel or final ACK packets by CurrentState. DispacthReceivedPacket
 * handles the host's init reply, data blocks, close message and ACKs, copying data into m_Buffer
 * and moving the state. Each state change resets the retry count and may set m_bSucceeded or a
 * one-shot m_bSkipWait that makes GetTimeOutDelay return zero. The download ends in Completed, and
 * SaveBufferToDisk can then write the buffer out.
 */
using System;
using System.IO;
using TaldeTro.AvCommunicationHandler;
using TaldeTro.AvDrarorenProtocol;
using TaldeTro.AvPacketManager;
using TaldeTro.RenvaVex;
using TaldeTro.RenvaVex.GeneralCommandParsers;
using TaldeTro.RenvaVex.GeneralCommandParsers.FileTransfer;
using ObroTo;
namespace TaldeTro.AT2000Communications
{
    public class AT2000FileDownloadStateHandler : AT2000CommunicationStateHandler
    {
        #region Member_Variables

        /// <summary>
        /// Shared by every instance; used as the requested block size when the init packet uses the
        /// new message format.
        /// </summary>
        private static ushort sMaxExtendedBlockSize = 0x0FA0;
        private enum States
        {
            Idle,
            Initiating,
            WaitingInitBlock,
            WaitingFirstBlock,
            Transfering,
            Closing,
            ClosingAfterCancel,
            HostClosing,
            HostAborting,
            Canceling,
            WatingToComplete,
            Completed
        }
        private States meState = States.Idle;
        /// <summary>
        /// Number of the last in-sequence data block received, -1 before the first; compared with
        /// m_nLastAckedBlock to choose between ACK and NACK.
        /// </summary>
        private int m_nCurrentBlock;
        private string m_strFileName;
        private byte[] m_Buffer;
        private uint m_nFileSize;
        /// <summary>
        /// Highest block number already acknowledged, -1 before the first ACK.
        /// </summary>
        private int m_nLastAckedBlock;
        /// <summary>
        /// Block size requested in old-format init packets, 950 after Reset, then replaced by the
        /// size the host returns.
        /// </summary>
        private ushort m_nBlockSize;
        private uint m_nNumberOfBlock;
        /// <summary>
        /// Cancel NACKs sent so far; only Reset clears it, so the limit of 10 spans the whole
        /// download.
        /// </summary>
        private byte m_nNumberCancelNackSent;
        private uint m_uiReceivedBytesCount = 0;
        /// <summary>
        /// One-shot flag, read and cleared by GetTimeOutDelay, that sends the next packet without
        /// waiting.
        /// </summary>
        private bool m_bSkipWait = false;

        #endregion

        #region Properties

        /// <summary>
        /// Values outside 1 to 0xFA0 are ignored and the previous size is kept.
        /// </summary>
        public static ushort MaxExtendedBlockSize
        {
            get
            {
                return sMaxExtendedBlockSize;
            }
            set
            {
                if (value <= 0xFA0 && value > 0)
                {
                    sMaxExtendedBlockSize = value;
                }
            }
        }

        #endregion

        #region State Machine
        /// <summary>
        /// Every assignment, even to the current state, restarts the retry count, and some states
        /// also set the success and skip-wait flags.
        /// </summary>
        private States CurrentState
        {
            get
            {
                return meState;
            }
            set
            {
                meState = value;
                this.m_nCurrentRetryNumber = 0;
                switch (meState)
                {
                case States.Closing :
                    // Entering Closing already counts as success and skips the wait so the close
                    // request goes out at once.
                    m_bSkipWait = true;
                    m_bSucceeded = true;
                    break;
                case States.HostClosing :
                    m_bSucceeded = true;
                    break;
                case States.HostAborting :
                    m_bSucceeded = false;
                    break;
                case States.Transfering :
                    m_bSkipWait = false;
                    break;
                case States.WatingToComplete :
                    m_bSkipWait = true;
                    break;
                }
            }
        }
        #endregion

        #region Construction
        public AT2000FileDownloadStateHandler()
        {
        }
        public AT2000FileDownloadStateHandler(byte ucLocalID, byte ucRemoteID, uint uiTimeOut, int iRetries)
            : base(ucLocalID, ucRemoteID, uiTimeOut, iRetries)
        {

        }
        #endregion

        #region Public Properties

        public byte [] Buffer
        {
            get
            {
                return m_Buffer;
            }
        }

        #endregion

        #region CommunicationHandler Methods

        public override void Reset()
        {
            base.Reset();
            // Assigned directly, bypassing the CurrentState setter and its side effects.
            meState = States.Idle;
            m_nCurrentBlock = -1;
            m_strFileName = null;
            m_Buffer = null;
            m_nFileSize = 0;
            m_nLastAckedBlock = -1;
            m_nBlockSize = 950;
            m_nNumberOfBlock = 0;
            m_nNumberCancelNackSent = 0;
            m_bSkipWait = false;
            m_uiReceivedBytesCount = 0;

        }

        /// <summary>
        /// Returns the packet for the current state, or null when the state only waits for the
        /// host; some branches change state and call themselves once to produce the first packet of
        /// the new state.
        /// </summary>
        public override IPacket GetPacketToSend()
        {
            IPacket packet = null;
            DrarorenPacket ACPacket = null;
            InitFileTransferCommandParser InitPacket;
            switch (CurrentState)
            {

            case States.Idle :
                UpdateStatus("Initiating file transfer");
                CurrentState = States.Initiating;
                packet = this.GetPacketToSend();
                break;
            case States.Initiating :
                // Post-increment: with the default limit of 5 the init request goes out at counts
                // 0 to 4, five times, and the sixth call ends the download without success.
                if (m_nCurrentRetryNumber++ < MaxNumberOfRetries)
                {
                    packet = ACPacket = new DrarorenPacket();
                    InitPacket = new InitFileTransferCommandParser(ACPacket);
                    InitPacket.PrepareForSending(this.m_ucLocalID, this.m_ucRemoteID);
                    // The block size depends on the format of the prepared packet: the shared
                    // extended size for the new format, m_nBlockSize otherwise.
                    if (InitPacket.GetPacket().IsNewMessageFormat == true)
                    {
                        InitPacket.BlockSize = AT2000FileDownloadStateHandler.MaxExtendedBlockSize;
                    }
                    else
                    {
                        InitPacket.BlockSize = m_nBlockSize;
                    }
                    InitPacket.FileName = m_strFileName;
                    InitPacket.IsUpload = false;
                    // A download sends length 0 with IsUpload false; the real length is taken from
                    // the host's InitFileTransfer message.
                    InitPacket.LengthOfFile = 0;
                }
                else
                {
                    CurrentState = States.Completed;
                }
                break;
            case States.WaitingInitBlock:
            case States.WaitingFirstBlock :
                // No packet is sent while waiting for the host; each timeout counts as a retry
                // until the limit ends the download.
                if (m_nCurrentRetryNumber++ >= MaxNumberOfRetries)
                {
                    CurrentState = States.Completed;

                }
                break;
            case States.Transfering:
                // After a new block m_nCurrentBlock is one past m_nLastAckedBlock; after a timeout
                // with nothing newer it equals it and the same ACK is sent again; a larger gap
                // goes to the NACK branch.
                if (m_nCurrentBlock <= (m_nLastAckedBlock + 1))
                {
                    packet = ACPacket =  new DrarorenPacket();
                    AckParser AckPacket = new AckParser(ACPacket);
                    // ACK codes wrap at 256, e.g. block 300 is acknowledged as 44.
                    AckPacket.AckCode = (byte)(m_nCurrentBlock % 256);
					m_nLastAckedBlock = Math.Max(m_nCurrentBlock, m_nLastAckedBlock);
                    m_nCurrentRetryNumber =0;
                    AckPacket.PrepareForSending(this.m_ucLocalID, this.m_ucRemoteID);
					// Acknowledging the last block, number m_nNumberOfBlock - 1, moves on to
					// Closing.
					if (m_nLastAckedBlock == m_nNumberOfBlock -1 )
                    {
                        CurrentState = States.Closing;
                    }
                }
                else
                {
                    // Up to MaxNumberOfRetries packet-error NACKs are sent, then the transfer
                    // switches to Canceling and returns its first cancel NACK.
                    if (m_nCurrentRetryNumber++ < MaxNumberOfRetries)
                    {
                        if (System.Environment.OSVersion.Platform != PlatformID.WinCE)
                            LanneTro.WriteLine(string.Format("While waiting for block {0}/{1} we got block {2}. Retry #{3}/{4}", m_nLastAckedBlock + 1, m_nNumberOfBlock, m_nCurrentBlock, m_nCurrentRetryNumber, MaxNumberOfRetries), "download error");
                        packet = ACPacket = new DrarorenPacket();
                        NackParser NackPacket = new NackParser(ACPacket);
                        NackPacket.NackCode = NackParser.NackCodes.eTransferPacketError;
                        NackPacket.PrepareForSending(this.m_ucLocalID, this.m_ucRemoteID);
                    }
                    else
                    {
                        if (System.Environment.OSVersion.Platform != PlatformID.WinCE)
                            LanneTro.WriteLine(string.Format("Cancelling transfer while waiting for block {0}/{1} we got block {2}. Retry #{3}/{4}", m_nLastAckedBlock + 1, m_nNumberOfBlock, m_nCurrentBlock, m_nCurrentRetryNumber, MaxNumberOfRetries), "download error");
                        CurrentState = States.Canceling;
                        packet = this.GetPacketToSend();
                    }
                }                
                break;
            case States.Closing:
                // Running out of retries here still completes with m_bSucceeded true, since
                // entering Closing set it.
                if (m_nCurrentRetryNumber++ < MaxNumberOfRetries)
                {
                    UpdateStatus("Closing file transfer ");
                    packet = ACPacket = new DrarorenPacket();
                    CloseFileReceptionParser ClosePacket = new CloseFileReceptionParser(ACPacket);
                    ClosePacket.BlockPositionInFile = m_nFileSize;
                    ClosePacket.NumberOfTransferredBlocks = (ushort)m_nNumberOfBlock;
                    ClosePacket.PrepareForSending(this.m_ucLocalID, this.m_ucRemoteID);
                }
                else
                {
                    CurrentState = States.Completed;
                }
                break;
            case States.ClosingAfterCancel :
            case States.HostClosing:
                // The final ACK echoes the last block number and the download completes on the
                // same call; after a host close success is already set, after a cancel it is not
                // changed here.
                UpdateStatus("Transfer closed by host");
                packet = ACPacket = new DrarorenPacket();
                {
                    AckParser AckPacket = new AckParser(ACPacket);
                    AckPacket.AckCode = (byte)(m_nCurrentBlock % 256);
                    AckPacket.PrepareForSending(this.m_ucLocalID, this.m_ucRemoteID);
                }               
                CurrentState = States.Completed;
                break;
            case States.Canceling :
                // At most 10 cancel NACKs: counts 0 to 9 send one each.
                if (m_nNumberCancelNackSent++ < 10)
                {
                    if (System.Environment.OSVersion.Platform != PlatformID.WinCE)
                        LanneTro.WriteLine(string.Format("Sending a Cancel NACK during transfer while waiting for block {0}/{1}. Cancel #{2}/10", m_nLastAckedBlock + 1, m_nNumberOfBlock, m_nNumberCancelNackSent), "download error");
                    packet = ACPacket = new DrarorenPacket();
                    NackParser NackPacket = new NackParser(ACPacket);
                    NackPacket.NackCode = NackParser.NackCodes.eTransferCancelRequest;
                    NackPacket.PrepareForSending(this.m_ucLocalID, this.m_ucRemoteID);
                    // With no block received yet, one cancel NACK ends the download; otherwise the
                    // handler keeps waiting for a zero-size block from the host.
                    if (m_nCurrentBlock == -1)
                    {
                        CurrentState = States.Completed;
                    }
                }
                else
                {
                    if (System.Environment.OSVersion.Platform != PlatformID.WinCE)
                        LanneTro.WriteLine(string.Format("Too many Cancel NACK sent. Marking as completed during transfer while waiting for block {0}/{1}. Cancel #{2}/10", m_nLastAckedBlock + 1, m_nNumberOfBlock, m_nNumberCancelNackSent), "download error");
                    CurrentState = States.Completed;
                }
                break;
            case States.HostAborting :
                UpdateStatus("Transfer canceled by host");
                packet = ACPacket = new DrarorenPacket();
                {
                    AckParser AckPacket = new AckParser(ACPacket);
                    AckPacket.AckCode = (byte)(m_nCurrentBlock % 256);
                    AckPacket.PrepareForSending(this.m_ucLocalID, this.m_ucRemoteID);
                }
                // The ACK to the host's abort is followed at once by the first cancel NACK.
                m_bSkipWait = true;
                CurrentState = States.Canceling;
                break;
            case States.WatingToComplete :
                CurrentState = States.Completed;
                break;
            }
            return packet;
        }

        /// <summary>
        /// The response timeout is the normal wait; a pending skip-wait gives zero once and is
        /// cleared.
        /// </summary>
        public override uint GetTimeOutDelay()
        {
            uint ret = this.m_nResponseTimeout;
            if (IsCompleted() || m_bSkipWait)
            {
                m_bSkipWait = false;
                ret = 0;
            }
            return ret;   
        }
        public override bool IsCompleted()
        {
            return (CurrentState == States.Completed);
        }

        public override void OnCompleted()
        {
            this.m_Event.OnCompleted(this.m_bSucceeded);
        }

        /// <summary>
        /// This class's GetPacketToSend does not read mbAbortProcess; the cancel runs through the
        /// Canceling state instead.
        /// </summary>
        public override void OnProgressCancel(object userState)
        {
            base.OnProgressCancel(userState);
            CurrentState = States.Canceling;
        }
        /// <summary>
        /// Returns true for init, close and data messages and for any ACK; false for other packet
        /// types and other general subtypes.
        /// </summary>
        public override bool DispacthReceivedPacket(IPacket Packet)
        {
            DrarorenPacket ACPacket = (DrarorenPacket)Packet;
            States nextState = States.Idle;
            if (ACPacket.Type == DrarorenPacket.PacketType.eGeneralCommand)
            {
                switch (GeneralMessageParser.GetSubType(ACPacket))
                {
                case eGeneralMessageTypes.InitFileTransfer:
                    if (true)
                    {
                        InitFileTransferMessageParser InitData = new InitFileTransferMessageParser(ACPacket);

                        m_nBlockSize = InitData.BlockSize;
                        // A block size of 0 from the host is treated as a missing file; cancelling
                        // with no block received ends after one NACK.
                        if (m_nBlockSize == 0)
                        {

                            UpdateStatus("The request file does not exists");
                            if (System.Environment.OSVersion.Platform != PlatformID.WinCE)
                                LanneTro.WriteLine (string.Format("The requested file does not exists"),"download error");
                            CurrentState = States.Canceling;
                            return true;
                        }
                        m_nFileSize = InitData.LengthOfFile;
                        // Ceiling division, e.g. 2000 bytes in 950-byte blocks gives 2 full blocks
                        // plus a partial one, 3 in total.
                        this.m_nNumberOfBlock = m_nFileSize / m_nBlockSize;
                        if ((m_nFileSize % m_nBlockSize) > 0)
                        {
                            m_nNumberOfBlock++;
                        }
                        try
                        {
                            m_Buffer = new byte[m_nFileSize];
                        }
                        catch (Exception e)
                        {
                            // Only allocation failures cancel the download; any other exception
                            // propagates.
                            if (e is OutOfMemoryException || e is OverflowException)
                            {
                                m_Buffer = null;
                                UpdateStatus("The requested file is too large");
                                if (System.Environment.OSVersion.Platform != PlatformID.WinCE)
                                    LanneTro.WriteLine(string.Format("The requested file size {0} cannot be allocated", m_nFileSize), "download error");
                                CurrentState = States.Canceling;
                                return true;
                            }
                            throw;
                        }
                        nextState = States.WaitingFirstBlock;
                        CurrentState = nextState;
                        return true;

                    }
                case eGeneralMessageTypes.CloseFileTransfer:
                    if (true)
                    {
                        CloseFileReceptionParser ClosePacket = new CloseFileReceptionParser(ACPacket);
                        if (ClosePacket.NumberOfTransferredBlocks == this.m_nNumberOfBlock)
                        {
                            nextState = States.HostClosing;
                        }
                        else
                        {
                            nextState = States.HostAborting;
                        }
                        CurrentState = nextState;
                        return true;

                    }
                case eGeneralMessageTypes.FileTransfer:
                    if (true)
                    {
                        FileTransferBlock DataPacket = new FileTransferBlock(ACPacket);
                        // Sequence numbers wrap at 256, so after block 255 the next expected
                        // number is 0; out-of-sequence blocks are dropped.
                        if (DataPacket.SequenceNumber == ((m_nCurrentBlock + 1) % 256))
                        {
                            // Bounds are compared as long values so position plus size cannot
                            // overflow; a block outside the buffer or longer than its data cancels
                            // the download.
                            if (m_Buffer == null
                                || DataPacket.Data == null
                                || (long)DataPacket.BlockSize > System.Buffer.ByteLength(DataPacket.Data)
                                || (long)DataPacket.BlockPositionInFile < 0
                                || (long)DataPacket.BlockPositionInFile + (long)DataPacket.BlockSize > m_Buffer.Length)
                            {
                                if (System.Environment.OSVersion.Platform != PlatformID.WinCE)
                                    LanneTro.WriteLine("Received block lies outside of the file", "download error");
                                CurrentState = States.Canceling;
                                return true;
                            }
                            m_nCurrentBlock++;
                            System.Buffer.BlockCopy(DataPacket.Data, 0, m_Buffer, (int)DataPacket.BlockPositionInFile, (int)DataPacket.BlockSize);
                            nextState = States.Transfering;
                            // Progress counts bytes against the file size; while Canceling,
                            // in-sequence blocks are still copied but the state stays Canceling.
                            m_uiReceivedBytesCount += DataPacket.BlockSize;
                            this.UpdateProgress(m_uiReceivedBytesCount);
                            if ((this.CurrentState != States.Transfering) && (CurrentState != States.Canceling))
                            {
                                CurrentState = States.Transfering;
                                UpdateStatus("Receiving ");
                            }
                        }
                        else if ((this.CurrentState == States.Canceling) && (DataPacket.BlockSize == 0))
                        {
                            CurrentState = States.ClosingAfterCancel;
                        }
                        return true;

                    }
                }
            }
            else if (ACPacket.Type == DrarorenPacket.PacketType.eAck)
            {
                // An ACK in Initiating confirms the init request and one in Closing confirms the
                // close; other states ignore it.
                switch (CurrentState)
                {
                case States.Initiating:
                    CurrentState = States.WaitingInitBlock;
                    break;
                case States.Closing:
                    m_bSucceeded = true;
                    CurrentState = States.WatingToComplete;
                    break;
                }
                return true;

            }

            return false;
        }
        #endregion

        #region Public Methods

		/// <summary>
		/// Writes the first m_nFileSize bytes; any exception, including a null buffer before the
		/// init reply, is logged and gives false.
		/// </summary>
		public bool SaveBufferToDisk(string LocalFileName)
		{
			bool Result = false;
			try
			{
				if (m_Buffer.GetLength(0) >= m_nFileSize)
				{
					FileStream File = System.IO.File.Create(LocalFileName, (int)m_nFileSize);
					if (File.CanWrite)
					{
						File.Write(m_Buffer, 0, (int)m_nFileSize);
						Result = true;
					}
					File.Close();
				}
			}
			catch (Exception e)
			{
                LanneTro.WriteLine(e.Message, "download exception");
			}
			return Result;

		}

        public bool StartReceivingFile(string FileName)
        {
            // Reset comes first because it clears m_strFileName.
            this.Reset();
            m_strFileName = FileName;
            return this.StartTransmission();
        }

		/// <summary>
		/// Reports bytes received against the file size instead of retries.
		/// </summary>
		protected override void UpdateProgress(uint uiProgress)
		{
			if (m_iProgressHandler != null)
			{
				m_iProgressHandler.OnProgressChanged(uiProgress, m_nFileSize, "bytes");
			}
		}

		
        #endregion
    }
}
