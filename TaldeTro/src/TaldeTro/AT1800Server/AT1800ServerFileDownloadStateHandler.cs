/*
 * Receives a file sent by a client and keeps it in memory until the transfer ends. On a good
 * result it writes the file to disk. The constructor stores the packet and completion handlers and
 * calls StartTransmission. DispatchPacket turns incoming init, block and close commands into state
 * changes, and GetPacketToSend turns the current state into the next reply: the init answer, a
 * block ack or nack, or a close. State is held in a volatile field, and init handling and packet
 * building both run under lock(this). OnCompleted saves the buffer only on Success and then
 * notifies the completion handler.
 */
using System;
using System.IO;
using ObroTo;
using DeviceInfo.AT1800;
using TaldeTro.AvCommunicationHandler;
using TaldeTro.AvPacketManager;
using TaldeTro.AvDrarorenProtocol;
using TaldeTro.RenvaVex;
using GeneralCommandParsers = TaldeTro.RenvaVex.GeneralCommandParsers;
using TaldeTro.RenvaVex.GeneralCommandParsers.FileTransfer;

namespace TaldeTro.AT1800Server
{
	/// <summary>
	/// Summary description for AT1800ServerFileDownloadStateHandler.
	/// </summary>
	public class AT1800ServerFileDownloadStateHandler : CommunicationHandler
	{
		#region private attributes
		/// <summary>
		/// Steps of a transfer; GetPacketToSend only builds packets for Initiating, Canceling,
		/// ClientAborting, Closing, GotCloseFileTransfer and Transfering.
		/// </summary>
		enum States
		{
			Idle,
			Initiating,
			WaitingFirstBlock,
			Transfering,
			WaitingForBlockAck,
			Canceling,
			ClientAborting,
			Closing,
			ClosingAfterCancel,
			GotCloseFileTransfer,
			Completed
		}
		/// <summary>
		/// Volatile, so a read outside the lock still sees the most recent state written.
		/// </summary>
		private volatile States meState = States.Idle;

		/// <summary>
		/// Whole file image, sized from the announced file length when the init command arrives.
		/// </summary>
		private byte[] m_Buffer;

		private uint	m_nFileSize;
		// Last block successfuly received
		private int		m_nLastAckedBlock;
		/// <summary>
		/// Index of the last block accepted in order; it is set to -1 at init, so the first
		/// expected sequence number is (−1+1)%256 = 0.
		/// </summary>
		private int		m_nCurrentBlock = 0;
		/// <summary>
		/// Capped at 4000 or 950 bytes depending on message format, and zero when the file does not
		/// fit on disk.
		/// </summary>
		private ushort	m_nBlockSize;
		private int		m_nNumberOfBlock;
		private string	m_strLocalPath = "";
		private byte	m_nProtocolVersion = 0;

		/// <summary>
		/// These stay 0 here and are passed to PrepareForSending for every outgoing packet.
		/// </summary>
		private byte	m_nSource = 0;
		private byte	m_nDestination = 0;

		private IPacketHandler					mPacketHandler = null;
		private ObroTo.ProgressAndStatus.ICompletionHandler mCompletionHandler = null;
		private object							mCompletionUserState = null;
		#endregion

		#region construction/destruction
		/// <summary>
		/// construct State Handler.
		/// </summary>
		/// <param name="PacketHandler"></param>
		/// <param name="CompletionHandler"></param>
		/// <param name="UserState"></param>
		public AT1800ServerFileDownloadStateHandler(IPacketHandler PacketHandler,
													ObroTo.ProgressAndStatus.ICompletionHandler CompletionHandler,
													object UserState)
		{
			mPacketHandler		= PacketHandler;
			mCompletionHandler	= CompletionHandler;
			mCompletionUserState= UserState;
			StartTransmission();
		}
		#endregion

		#region internal methods, properties and attributes
		#region internal methods
		#region States manager

		/// <summary>
		/// CurrentState property: manages the current state : syncronised property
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
			}
		}
		#endregion

		#region incoming packet processing


		/// <summary>
		/// Called by the station when an Ack is received.
		/// </summary>
		/// <param name="parser">Packet received</param>
		/// <returns>true if the Ack is managed else false.</returns>
		protected bool OnReceivedAck(AckParser parser)
		{
			// Acks from the client are not handled, so DispatchPacket reports them as not
			// accepted.
			return false;
		}

		protected string ConvertFileName(string FileName)
		{
			return FileName;
		}

		/// <summary>
		/// Called when Server Receives a file transfer block from client
		/// </summary>
		/// <param name="parser"></param>
		protected void OnReceivedFileTransferBlock(FileTransferBlock parser)
		{
			// Sequence numbers wrap at 256: with m_nCurrentBlock at 255, the next expected number
			// is 0. Repeated or out-of-order blocks fall through without changing any state.
			if (parser.SequenceNumber == (m_nCurrentBlock + 1) % 256)
			{
				m_nCurrentBlock++;
				// The data is placed at the offset the packet announces, not at m_nCurrentBlock *
				// m_nBlockSize.
				System.Buffer.BlockCopy(parser.Data, 0, m_Buffer, (int)parser.BlockPositionInFile, (int)parser.BlockSize);
				// Moving to Transfering lets GetPacketToSend start acking; Canceling is kept so a
				// pending cancel still wins.
				if (CurrentState != States.Transfering && CurrentState != States.Canceling)
				{
					CurrentState = States.Transfering;
				}
			}
			else if(CurrentState == States.Canceling && parser.BlockSize == 0)
			{
				CurrentState = States.ClosingAfterCancel;
			}
		}

		/// <summary>
		/// Called by the station when a general message is received.
		/// </summary>
		/// <param name="parser">Packet received</param>
		/// <returns>true if the General Message is managed else false.</returns>
		protected bool OnReceivedGeneralCommand(GeneralMessageParser parser)
		{
			// Stays false for any other subtype, so the packet is reported as unhandled.
			bool Done = false;
			switch(parser.SubType)
			{
				case GeneralCommandParsers.eGeneralMessageTypes.CloseFileTransfer:
				{
					// GetPacketToSend answers this state with ack code 0 and finishes with
					// Success.
					CurrentState = States.GotCloseFileTransfer;
					Done =  true;
					break;
				}
				case GeneralCommandParsers.eGeneralMessageTypes.FileTransfer:
				{
					OnReceivedFileTransferBlock(new FileTransferBlock(parser.GetPacket()));
					Done = true;
					break;
				}
				case GeneralCommandParsers.eGeneralMessageTypes.InitFileTransfer:
				{
					OnReceivedInitFileTransfer(new InitFileTransferCommandParser(parser.GetPacket()));
					Done = true;
					break;
				}

			}

			return Done;
		}
		#endregion

		#region Messages preparation

		protected void SendAck(byte Code)
		{
			// Sent at once through the packet handler instead of waiting for GetPacketToSend.
			TaldeTro.AvDrarorenProtocol.DrarorenPacket Packet = new TaldeTro.AvDrarorenProtocol.DrarorenPacket();
			Packet.PrepareForSending(m_nSource, m_nDestination);

			AckParser ack = new AckParser(Packet);
			ack.AckCode = Code;
			GetPacketHandlerInterface().SendPacket(Packet);
		}
		protected bool OnReceivedInitFileTransfer(InitFileTransferCommandParser parser)
		{
			// The ack goes out before the lock is taken and before the free-space check.
			SendAck(0); //The message means that it's ok to receive the file

			lock(this)
			{
				// The client's requested block size is kept when it is below the cap for its
				// message format.
				if(parser.GetPacket().IsNewMessageFormat)
				{
					m_nBlockSize = Math.Min(parser.BlockSize, (ushort)4000);
				}
				else
				{
					m_nBlockSize = Math.Min(parser.BlockSize, (ushort)950);
				}
				m_nFileSize	= parser.LengthOfFile;
				m_strLocalPath = parser.FileName;
				ulong DiskFreeSpace = 0;
				try
				{
					string DirectoryName = Path.GetDirectoryName(parser.FileName);
					ulong FreeBytesAvailable = 0;
					ulong TotalNumberOfBytes = 0;
					// The third out value is the one compared against the file size.
					ObroTo.NativeAdapters.MemoryManagement.GetDiskFreeSpaceEx(DirectoryName, out FreeBytesAvailable, out TotalNumberOfBytes, out DiskFreeSpace);
				}
				catch (Exception e)
				{
					// If free space cannot be read, MaxValue lets any file size pass the check.
					DiskFreeSpace = UInt64.MaxValue;
					LanneTro.WriteLine(e.Message);
				}
				if(m_nFileSize < DiskFreeSpace)
				{
					// Example: 10000 bytes with 950-byte blocks gives 10 full blocks and a
					// 500-byte remainder, so 11 blocks. A zero-length file gives 0 blocks.
					m_nNumberOfBlock = (int) (m_nFileSize / m_nBlockSize);
					if (m_nFileSize % m_nBlockSize > 0)
					{
						m_nNumberOfBlock ++;
					}
				}
				else
				{
					// When space is short, the init reply carries block size 0 and the free-space
					// figure as the file length.
					m_nBlockSize = 0;
					m_nFileSize = (uint)DiskFreeSpace;
				}
				m_Buffer	= new byte[m_nFileSize];
				m_nCurrentBlock = -1;
				CurrentState = States.Initiating;
			}
			return true;
		}
		#endregion
		#endregion
		#endregion

        #region public methods, properties and attributes

		#region Client Interface Implementation
		/// <summary>
		/// DispatchPacket : dispatches a packet to the handler.
		/// </summary>
		/// <param name="Packet">The packet to process</param>
		/// <returns>true if the packet is recognized and accepted by the handler</returns>
		public override bool DispatchPacket(IPacket Packet)
		{
			// Packets that are not DrarorenPacket are rejected.
			DrarorenPacket frame = Packet as DrarorenPacket;
			bool Done = false;
			if (frame != null)
			{
				switch(frame.Type)
				{
					case DrarorenPacket.PacketType.eAck:
						Done = OnReceivedAck(new AckParser(frame));
						break;
					case DrarorenPacket.PacketType.eGeneralCommand:
						Done = OnReceivedGeneralCommand(new GeneralMessageParser(frame));
						break;

				}
			}
			return Done;
		}

		/// <summary>
		/// GetPacketToSend : Get the packet that must be sent next depending of the message state
		/// </summary>
		/// <returns>null or the packet to send to the station</returns>
		public override IPacket GetPacketToSend()
		{
			DrarorenPacket Packet;
			IPacket NewPacket = null;

			lock (this)
			{
				// A fresh packet is built on every call but returned only when the state produces
				// a message; WaitingFirstBlock, for example, yields null.
				Packet = new DrarorenPacket();
				Packet.PrepareForSending(m_nSource, m_nDestination);

				NewPacket = null;

				switch(CurrentState)
				{
					case States.Initiating:
					{
						InitFileTransferMessageParser init = new InitFileTransferMessageParser(Packet);
						init.BlockSize = m_nBlockSize;
						init.LengthOfFile = m_nFileSize;
						init.IsUpload = true;
						init.ProtocolVersion = m_nProtocolVersion;
						NewPacket = Packet;
						// Leaving Initiating right away ensures the init reply is produced only
						// once.
						CurrentState = States.WaitingFirstBlock;
						break;
					}
					case States.Canceling:
					case States.ClientAborting:
					{
						CloseFileReceptionParser close = new CloseFileReceptionParser(Packet);
						close.BlockSize = 0;
						// Example: with the last accepted index at 4 and 950-byte blocks, the
						// position is 3800.
						close.BlockPositionInFile = (uint)(m_nCurrentBlock * m_nBlockSize);
						close.SequenceNumber = (byte)(m_nCurrentBlock % 256);
						close.NumberOfTransferredBlocks = (ushort)(m_nCurrentBlock);
						close.LenghtOfFile = m_nFileSize;

						// Canceling ends as LocalAbort and ClientAborting as HostAbort, and both
						// reach Completed after this single packet.
						SetResult(CurrentState == States.Canceling? eResult.LocalAbort: eResult.HostAbort);
						CurrentState = States.Completed;
						NewPacket = Packet;
						break;
					}
					case States.Closing:
					{
						CloseFileReceptionParser close = new CloseFileReceptionParser(Packet);
						close.BlockSize = m_nBlockSize;
						close.BlockPositionInFile = m_nFileSize;
						close.NumberOfTransferredBlocks = (ushort)m_nNumberOfBlock;
						close.LenghtOfFile = m_nFileSize;
						// The closing sequence number is the block count modulo 256, for example
						// 11 blocks gives 11.
						close.SequenceNumber = (byte)(m_nNumberOfBlock % 256);

						SetResult(eResult.Success);
						CurrentState = States.Completed;
						NewPacket = Packet;
						break;
					}
					case States.GotCloseFileTransfer:
					{
						AckParser Ack = new AckParser(Packet);
						Ack.AckCode = 0;

						NewPacket = Packet;
						SetResult(eResult.Success);
						CurrentState = States.Completed;
						break;
					}
					case States.Transfering:
					{
						// No ack is built before the first block has been accepted.
						if(m_nCurrentBlock >= 0)
						{
							// The client is acked only while it is at most one block ahead of the
							// last ack; otherwise it gets a nack. Example: last acked 5 and
							// current 6 gives ack code 6.
							if(m_nCurrentBlock <= m_nLastAckedBlock + 1)
							{
								AckParser Ack = new AckParser(Packet);
								Ack.AckCode = (byte)(m_nCurrentBlock % 256);
								m_nLastAckedBlock = Math.Max(m_nCurrentBlock, m_nLastAckedBlock);
								// With 11 blocks the last index is 10; acking it switches to
								// Closing, and the next call sends the close.
								if(m_nLastAckedBlock == m_nNumberOfBlock - 1)
								{
									CurrentState = States.Closing;
								}
								NewPacket = Packet;
							}
							else
							{
								NackParser nAck = new NackParser(Packet);
								nAck.NackCode = NackParser.NackCodes.eTransferPacketError;

								NewPacket = Packet;
							}
						}
						break;
					}
				}
			}
			return NewPacket;
		}

		/// <summary>
		/// get time out
		/// </summary>
		/// <returns></returns>
		public override uint GetTimeOutDelay()
		{
			uint retVal = 0;

			lock (this)
			{
				// 15000 is the wait applied while a client reply is expected. It is 0 when
				// completed, or when the next packet is sent without waiting, as in Initiating and
				// Closing.
				retVal = 15000;
				if(IsCompleted() || CurrentState == States.Initiating || CurrentState == States.Closing)
				{
					retVal = 0;
				}
			}
			return retVal;
		}

		/// <summary>
		/// Check if the command if completed.
		/// </summary>
		/// <returns>true if the transction is completed else false.</returns>
		public override bool IsCompleted()
		{
			return (CurrentState == States.Completed);
		}

		public override IPacketHandler GetPacketHandlerInterface()
		{
			return mPacketHandler;
		}

		/// <summary>
		/// Final state manager, Inform all handlers the command completed.
		/// </summary>
		public override void OnCompleted()
		{
			// A save failure changes the result, yet the completion handler is still called.
			if(Result == eResult.Success)
			{
				SaveFileToDisk();
			}
			if(mCompletionHandler != null)
			{
				mCompletionHandler.OnCompleted(mCompletionUserState);
			}
		}

		#endregion

		public void SaveFileToDisk()
		{
			try
			{
				// CreateNew throws if the file already exists; the catch turns that into
				// ReceivedLowLevelException. The path is the file name from the init command,
				// unchanged.
				FileStream fs = new FileStream(m_strLocalPath, FileMode.CreateNew);
				BinaryWriter w = new BinaryWriter(fs);
				w.Write(m_Buffer);
				w.Close();
				fs.Close();
			}
			catch(Exception e)
			{
				LanneTro.WriteLine(e);
				m_eResult = eResult.ReceivedLowLevelException;
			}
		}

		#endregion
	}
}
