using System;
using ObroTo;
using TaldeTro.AvPacketManager;
using TaldeTro.RenvaVex;
using GeneralCommandParsers = TaldeTro.RenvaVex.GeneralCommandParsers;
using TaldeTro.RenvaVex.GeneralCommandParsers.FileTransfer;
using TaldeTro.AvDrarorenProtocol;
using TaldeTro.AT2000Communications;
using TaldeTro.AvCommunicationHandler;
using System.IO;


namespace TaldeTro.AT2000Communications
{
	/// <summary>
	/// Uploads one file in numbered blocks, each resent until acknowledged or the retry limit runs
	/// out; the host picks the block size in its init reply.
	/// </summary>
	public class AT2000FileUploadStateHandler : AT2000CommunicationStateHandler
	{
		private static ushort sMaxExtendedBlockSize = 4000;

		/// <summary>
		/// Gets and Sets the MaxExtendedBlockSize
		/// </summary>
		public static ushort MaxExtendedBlockSize
		{
			get { return sMaxExtendedBlockSize; }
			// Values of 0 or above 4000 are silently ignored, so the size always stays in 1..4000.
			set { if (value > 0 && value <= 4000) sMaxExtendedBlockSize = value; }
		}

		private enum States { Idle, Initiating, WaitingInitBlock, Transfering, Canceling, HostAborting, Closing, Completed };
		/// <summary>
		/// Volatile because the state is read by the send loop and also changed from the cancel
		/// callback.
		/// </summary>
		private volatile States meState = States.Idle;
		string m_strLocalPath = "";
		uint m_uiSentBytesCount = 0;

		ushort mLastBlockSize = 0;

		/// <summary>
		/// public default constructor
		/// </summary>
		public AT2000FileUploadStateHandler()
		{
		}

		/// <summary>
		/// public contructor setting the local and remote id
		/// </summary>
		/// <param name="ucLocalID">local it</param>
		/// <param name="ucRemoteID">remote id</param>
		/// <param name="uiTimeOut">timeout</param>
		/// <param name="iRetries">retries</param>
		public AT2000FileUploadStateHandler(byte ucLocalID, byte ucRemoteID, uint uiTimeOut, int iRetries)
			: base(ucLocalID, ucRemoteID, uiTimeOut, iRetries)
		{
			m_nResponseTimeout = 5000;
		}

		#region member variables
		int m_nCurrentBlock;
		string m_strFileName;
		byte[] m_Buffer;
		uint m_nFileSize;
		int m_nLastAckedBlock;
		ushort m_nBlockSize;
		int m_nNumberOfBlock;
		#endregion

		#region Protected Methods

		/// <summary>
		/// Gets/Sets the current state
		/// <seealso cref="States"/>
		/// </summary>
		private States CurrentState
		{
			get { return meState; }
			// Every state change restarts the retry count, so each state gets its own full set of
			// retries.
			set
			{
				meState = value;
				m_nCurrentRetryNumber = 0;
			}
		}
		#endregion

		#region Class AT2000CommunicationStateHandler implementation
		/// <summary>
		/// Reset the upload state handler data
		/// </summary>
		public override void Reset()
		{
			base.Reset();
			m_nCurrentBlock = 0;
			m_strFileName = null;
			m_Buffer = null;
			m_nFileSize = 0;
			// -1 means no block is acknowledged yet, so the first block sent is block 0.
			m_nLastAckedBlock = -1;
			// 950 is only the size offered to hosts on the old message format; the host's init
			// reply replaces it before any block is sent.
			m_nBlockSize = 950;
			m_nNumberOfBlock = 0;
			m_uiSentBytesCount = 0;
			mLastBlockSize = 0;
			m_strLocalPath = null;
			meState = States.Idle;
			m_eResult = CommunicationHandler.eResult.StillRunning;

		}

		/// <summary>
		/// Get the packet to send given the current state
		/// </summary>
		/// <returns>packet to send</returns>
		public override IPacket GetPacketToSend()
		{
			IPacket toSend = null;
			switch (CurrentState)
			{
				case States.Idle:
					// The buffer is loaded lazily only for the path overload; the byte-array
					// overload already filled it.
					if (m_Buffer == null && m_strLocalPath != null)
					{
						m_Buffer = LoadFileFromDisk(m_strLocalPath);
						if (m_Buffer != null)
						{
							m_nFileSize = (UInt32)(m_Buffer.Length);
						}
						else
						{
							// something bad happened....
							SetResult(eResult.UnableToLoadFile);
							CurrentState = States.Completed;
						}
					}
					if (CurrentState != States.Completed)
					{
						CurrentState = States.Initiating;
						// Recurses once so the init packet goes out on this same call instead of
						// waiting for the next timeout.
						toSend = GetPacketToSend();
					}
					break;

				case States.Initiating:
					if (m_nCurrentRetryNumber++ < MaxNumberOfRetries)
					{
						UpdateStatus("Initiating file transfer");
						DrarorenPacket toSendAP = new DrarorenPacket();
						toSend = toSendAP;
						InitFileTransferCommandParser init = new InitFileTransferCommandParser(toSendAP);
						init.PrepareForSending(m_ucLocalID, m_ucRemoteID);
						if (toSendAP.IsNewMessageFormat)
						{
							init.BlockSize = MaxExtendedBlockSize;
						}
						else
						{
							init.BlockSize = m_nBlockSize;
						}
						init.FileName = m_strFileName;
						init.IsUpload = true;
						init.LengthOfFile = m_nFileSize;
					}
					else
					{
						SetResult(eResult.UnableToInitiateTransfer);
						CurrentState = States.Completed;
					}
					break;

				case States.WaitingInitBlock:
					// Nothing is resent while waiting for the host's init message; each timeout
					// only uses up a retry.
					if (m_nCurrentRetryNumber++ >= MaxNumberOfRetries)
					{
						SetResult(eResult.UnableToInitiateTransfer);
						CurrentState = States.Completed;
					}
					break;

				case States.Transfering:
					// compare with number of blocks
					if (m_nCurrentBlock < m_nNumberOfBlock)
					{
						// A new block is being sent, so it gets a fresh retry count.
						if (m_nCurrentBlock != m_nLastAckedBlock + 1)
						{
							UpdateStatus("Uploading ");
							m_nCurrentRetryNumber = 0;
						}
						if (m_nLastAckedBlock < -1)
						{
							m_nLastAckedBlock = -1;
						}
						if (m_nCurrentRetryNumber < MaxNumberOfRetries)
						{
							m_nCurrentBlock = m_nLastAckedBlock + 1;
							// Bytes are counted once per block, on its first send. mLastBlockSize
							// still holds the previous block's size, so the count lags one block
							// behind; with 950-byte blocks, block 2 reports 1900.
							if (m_nCurrentRetryNumber == 0)
								m_uiSentBytesCount += mLastBlockSize;
							m_nCurrentRetryNumber++;
							toSend = MakeNextTransmissionBlock();
							UpdateProgress(m_uiSentBytesCount);
						}
						else  // max re-try reached... aborting
						{
							SetResult(eResult.TooManyRetriesDuringTransfer);
							CurrentState = States.Completed;
						}
					}
					else
					{
						SetResult(eResult.CurrentBlockExceedFileSize);
						CurrentState = States.Completed;
					}
					break;
				case States.Closing:
					DrarorenPacket ap = new DrarorenPacket();
					toSend = ap;
					AckParser ack = new AckParser(ap);
					ack.PrepareForSending(m_ucLocalID, m_ucRemoteID);

					// A success packet is sent, and the state goes to Completed on this same call,
					// so the closing ack is never retried.
					m_bSucceeded = true;
					SetResult(eResult.Success);
					CurrentState = States.Completed;
					UpdateStatus("Closing file transfer...");
					break;
				case States.HostAborting:
					SetResult(eResult.HostAbort);
					CurrentState = States.Completed;
					break;

				case States.Canceling:
					DrarorenPacket ap1 = new DrarorenPacket();
					toSend = ap1;
					CloseFileReceptionParser closeFileTransfer = new CloseFileReceptionParser(ap1);
					closeFileTransfer.BlockSize = 0;
					// A cancel at block 3 with 950-byte blocks reports position 2850 and sequence
					// 3.
					closeFileTransfer.BlockPositionInFile = (UInt32)(m_nCurrentBlock * m_nBlockSize);
					closeFileTransfer.SequenceNumber = (Byte)(m_nCurrentBlock % 256);
					closeFileTransfer.PrepareForSending(m_ucLocalID, m_ucRemoteID);
					SetResult(eResult.LocalAbort);
					CurrentState = States.Completed;
					break;
			}
			return toSend;
		}

		/// <summary>
		/// Gets the tiemout delay given the current state
		/// </summary>
		/// <returns>the timeout delay</returns>
		public override uint GetTimeOutDelay()
		{
			uint uiTimeout;

			// Zero timeout once finished, so the caller does not wait again.
			if (IsCompleted() == true) return 0;

			switch (CurrentState)
			{
				case States.Transfering:
					uiTimeout = m_nResponseTimeout;
					break;
				default:
					uiTimeout = m_nResponseTimeout;
					break;
			}
			return uiTimeout;
		}

		/// <summary>
		/// Callback to state if the current state handler is completed or not
		/// </summary>
		/// <returns>completion status</returns>
		public override bool IsCompleted()
		{
			return (CurrentState == States.Completed);
		}

		/// <summary>
		/// Callback to state if the current state handler is doing its completion
		/// </summary>
		public override void OnCompleted()
		{
			m_Event.OnCompleted(m_bSucceeded);
		}

		/// <summary>
		/// Callback to state if the current state handler received a response
		/// </summary>
		public override bool DispacthReceivedPacket(IPacket Packet)
		{
			bool bHandled = false;
			DrarorenPacket ap = (DrarorenPacket)Packet;
			switch (ap.Type)
			{
				case DrarorenPacket.PacketType.eAck:
					bHandled = true;
					switch (CurrentState)
					{
						case States.Transfering:
							AckParser ack = new AckParser(ap);
							// Only the low byte of the block number is compared, so block 256
							// matches an ack code of 0; a mismatched ack is dropped and the
							// timeout resends the block.
							if (ack.AckCode == (byte)m_nCurrentBlock)
							{
								m_nLastAckedBlock = m_nCurrentBlock;
							}
							// ignore and let the host timeout
							break;

						case States.Initiating:
							CurrentState = States.WaitingInitBlock;
							break;
					}
					break;

				case DrarorenPacket.PacketType.eNack:
					bHandled = true;
					switch (CurrentState)
					{
						case States.Transfering:
							NackParser nack = new NackParser(ap);
							if (nack.NackCode == NackParser.NackCodes.eTransferCancelRequest)
							{
								UpdateStatus("Aborting");
								SetResult(eResult.HostAbort);
								CurrentState = States.Canceling;
							}
							else
							{
								// A nack restarts at the block after the last acked one, or at
								// block 0 if none is acked yet.
								if (m_nLastAckedBlock >= 0)
								{
									m_nCurrentBlock = m_nLastAckedBlock + 1;
								}
								else
								{
									m_nCurrentBlock = 0;
								}
							}
							break;
						case States.Initiating:
							SetResult(eResult.HostAbort);
							CurrentState = States.HostAborting;
							break;
					}
					break;
				case DrarorenPacket.PacketType.eGeneralCommand:
					switch (GeneralMessageParser.GetSubType(ap))
						{
							case GeneralCommandParsers.eGeneralMessageTypes.InitFileTransfer:
								{
									bHandled = true;
									InitFileTransferMessageParser IftmParser = new InitFileTransferMessageParser(ap);
									m_nBlockSize = IftmParser.BlockSize;
									// A zero block size is the host refusing the file for lack of
									// space; it must stop here before the division below.
									if (m_nBlockSize == 0)
									{
										// error HOST does not enough space !!!
										m_nFileSize = IftmParser.LengthOfFile;
										SetResult(eResult.InsufficientDiskSpaceOnHost);
										CurrentState = States.HostAborting;
										break;
									}

									// Rounds up; for example 2000 bytes in 950-byte blocks gives 2
									// full blocks plus 1 partial block, so 3.
									m_nNumberOfBlock = (int)(m_nFileSize / m_nBlockSize);
									if (m_nFileSize % m_nBlockSize > 0)
										m_nNumberOfBlock++;

									CurrentState = States.Transfering;
									break;
								}

							case GeneralCommandParsers.eGeneralMessageTypes.CloseFileTransfer:
								{
									bHandled = true;
									CloseFileReceptionParser CloseParser = new CloseFileReceptionParser(ap);
									// The upload counts as done only if the host's count of blocks
									// matches the number of blocks sent.
									if (CloseParser.NumberOfTransferredBlocks == m_nNumberOfBlock)
									{
										// success
										m_bSucceeded = true;
										SetResult(eResult.Success);
										CurrentState = States.Closing;
									}
									else
									{
										SetResult(eResult.HostAbort);
										CurrentState = States.HostAborting;
										UpdateStatus("Host is aborting");
									}
									break;
								}
						}
					break;
			}

			return bHandled;
		}
		#endregion

		/// <summary>
		/// public method to start sending a file
		/// </summary>
		/// <param name="FileName">name of the file to send</param>
		/// <param name="FileContent">file content as byte[]</param>
		/// <returns>result of the start</returns>
		public bool StartSendingFile(string FileName, byte[] FileContent)
		{
			Reset();
			m_strFileName = FileName;
			m_Buffer = FileContent;
			// Throws on a null FileContent, after Reset has already cleared the handler.
			m_nFileSize = (uint)FileContent.GetLength(0);

			return StartTransmission();
		}

		/// <summary>
		/// public method to start sending
		/// </summary>
		/// <param name="strRemotePath">remote path of the file on the device</param>
		/// <param name="strLocalPath">local path of the file on the device</param>
		/// <returns></returns>
		public bool StartSendingFile(string strRemotePath, string strLocalPath)
		{
			Reset();
			m_strFileName = strRemotePath;
			m_strLocalPath = strLocalPath;
			return StartTransmission();
		}

		/// <summary>
		/// protected method to create the next block to upload
		/// </summary>
		/// <returns></returns>
		protected IPacket MakeNextTransmissionBlock()
		{
			DrarorenPacket toSend = null;

			if (m_nCurrentBlock < m_nNumberOfBlock)
			{
				toSend = new DrarorenPacket();
				FileTransferBlock dataBlock = new FileTransferBlock(toSend);
				dataBlock.SequenceNumber = (Byte)(m_nCurrentBlock % 256);
				mLastBlockSize = m_nBlockSize;
				// last block can be smaller
				if ((m_nCurrentBlock == m_nNumberOfBlock - 1) && (m_nFileSize % m_nBlockSize > 0))
				{
					// The tail block carries only the remainder; 2000 % 950 gives a last block of
					// 100 bytes.
					mLastBlockSize = (UInt16)(m_nFileSize % m_nBlockSize);
				}
				dataBlock.BlockSize = mLastBlockSize;
				// The position is computed in int before the cast; the 20 MB load limit keeps it
				// in range.
				dataBlock.BlockPositionInFile = (UInt32)(m_nCurrentBlock * m_nBlockSize);
				byte[] blockToSend = new byte[mLastBlockSize];
				Buffer.BlockCopy(m_Buffer, (int)dataBlock.BlockPositionInFile, blockToSend, 0, (int)(mLastBlockSize));
				dataBlock.Data = blockToSend;
				dataBlock.PrepareForSending(m_ucLocalID, m_ucRemoteID);
			}
			return toSend;
		}

		/// <summary>
		/// Protected method to update the progress
		/// </summary>
		/// <param name="uiProgress">the current progress</param>
		protected override void UpdateProgress(uint uiProgress)
		{
			if (m_iProgressHandler != null)
				m_iProgressHandler.OnProgressChanged(uiProgress, m_nFileSize, "bytes");
		}

		/// <summary>
		/// Method to load the file content from disk
		/// </summary>
		/// <param name="strFilePath">full file path</param>
		/// <returns>the file content</returns>
		protected byte[] LoadFileFromDisk(string strFilePath)
		{
			UpdateStatus("Loading file from disk...");
			byte[] toReturn = null;
			try
			{
				FileStream fs = File.OpenRead(strFilePath);
				// Files over 20,000,000 bytes are refused, and null is returned so the Idle state
				// ends the upload.
				if (fs.Length > (20 * 1000 * 1000))
				{
					SetResult(eResult.FileTooBig);
				}
				else
				{
					if (fs.CanRead)
					{
						byte[] toSend = new byte[fs.Length];
						// Only one Read call is made, and its return value is not checked.
						fs.Read(toSend, 0, (int)fs.Length);
						toReturn = toSend;
					}
				}
				fs.Close();
			}
			catch (Exception ex)
			{
				LanneTro.WriteLine(ex.Message);
			}
			return toReturn;
		}

		#region IIoEvent Members

		/// <summary>
		///  Method called upon completion of the upload started with IIOEvent
		/// </summary>
		/// <param name="userState">user supplied data</param>
		public override void OnProgressCancel(object userState)
		{
			base.OnProgressCancel(userState);
			// The cancel packet itself goes out on the next GetPacketToSend call.
			CurrentState = States.Canceling;
		}
		#endregion
	} // end of AT2000FileUploadStateHandler class definition
} // end of TaldeTro.AT2000Communications namespace
