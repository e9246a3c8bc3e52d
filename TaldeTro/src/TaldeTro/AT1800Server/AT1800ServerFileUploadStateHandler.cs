/*
 * Sends a file from the local file system to the client in numbered blocks. An InitFileTransfer
 * request is acknowledged at once and loads the file, block size and block count, unless the same
 * file is already in progress, in which case progress is kept. GetPacketToSend then emits the init
 * reply and one block at a time, waiting in WaitingForBlockAck until OnReceivedAck or
 * OnReceivedNack moves the block index and sets Transfering again. After the last ack the handler
 * waits in Closing for the client's CloseFileTransfer, which it acknowledges as a success.
 */
using System;
using ObroTo;
using TaldeTro.AvDrarorenProtocol;
using TaldeTro.AvCommunicationHandler;
using TaldeTro.AvPacketManager;
using TaldeTro.RenvaVex;
using GeneralCommandParsers = TaldeTro.RenvaVex.GeneralCommandParsers;
using TaldeTro.RenvaVex.GeneralCommandParsers.FileTransfer;
using DeviceInfo.AT1800;

namespace TaldeTro.AT1800Server
{
	/// <summary>
	/// Summary description for AT1800ServerFileUploadStateHandler.
	/// </summary>
	public class AT1800ServerFileUploadStateHandler : CommunicationHandler
	{
		#region private attributes
		/// <summary>
		/// Closing has no send step; it only waits for the client's close request.
		/// </summary>
		enum States
		{
			Idle,
			Initiating,
			Transfering,
			WaitingForBlockAck,
			Canceling,
			ClientAborting,
			Closing,
			GotCloseFileTransfer,
			Completed
		}
		/// <summary>
		/// Volatile so state changes made while dispatching incoming packets are seen by later
		/// GetPacketToSend calls.
		/// </summary>
		private volatile States meState = States.Idle;

		private byte[] m_Buffer;

		private uint	m_nFileSize;
		// Last block successfuly received
		private int		m_nLastAckedBlock;
		/// <summary>
		/// Index of the next block to send; MakeNextTransmissionBlock builds from it.
		/// </summary>
		private int		m_nCurrentBlock = 0;
		private ushort	m_nBlockSize;
		private int		m_nNumberOfBlock;
		private string	m_strFileName = "";
		private string	m_strLocalPath = "";

		private byte	m_nProtocolVersion = 0;

		private byte	m_nSource = 0;
		private byte	m_nDestination = 0;

		/// <summary>
		/// Indicate if the file is being sent with wind's mecanism
		/// </summary>
		private bool mWindowSendingActivated = false;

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
		public AT1800ServerFileUploadStateHandler(IPacketHandler PacketHandler,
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
			bool Done = false;
			// Acks are used only while blocks are flowing; in any other state they are not
			// claimed.
			if(CurrentState == States.Transfering || CurrentState == States.WaitingForBlockAck)
			{
				// The ack code holds only the low 8 bits of a block index, so the full index is
				// rebuilt from the last acked one. Example: last acked 300 gives mod 44 and r 256,
				// and code 46 gives 302. A code more than 4 ahead leaves the count unchanged.
				byte mod = (byte)(m_nLastAckedBlock % 256);
				int r = m_nLastAckedBlock - mod;
				byte recv = parser.AckCode;
				if(recv != mod)
				{
					//Accept the ack of the first block even if preceeding messages were lost
					if(recv > mod && recv < mod + 5)
					{
						m_nLastAckedBlock = r + recv;
					}
					else if(recv < 5 && mod > 250)
					{
						// Wrap case: last acked 253 (mod 253, r 0) with code 1 gives 0 + 256 + 1 =
						// 257.
						m_nLastAckedBlock = r + 256 + recv;
					}
				}

				// With window sending off, the next block always follows the newest ack; with it
				// on, the index only moves forward.
				if(mWindowSendingActivated == false || m_nLastAckedBlock >= m_nCurrentBlock)
				{
					m_nCurrentBlock = m_nLastAckedBlock + 1;//We dont want to decrease the current block count, so we only do this if the last acked block is higher
				}

				// Once every block is acked the handler waits in Closing; otherwise Transfering
				// makes GetPacketToSend send the next block.
				if(m_nLastAckedBlock + 1 >= m_nNumberOfBlock)
				{
					CurrentState = States.Closing;
				}
				else
				{
					CurrentState = States.Transfering;
				}
				Done = true;
			}

			return Done;
		}

		protected bool OnReceivedNack(NackParser parser)
		{
			bool Done = false;

			switch(parser.NackCode)
			{
				// A client cancel makes GetPacketToSend send a close packet and finish with
				// HostAbort.
				case NackParser.NackCodes.eTransferCancelRequest:
				{
					CurrentState = States.ClientAborting;
					Done = true;
					break;
				}
				case NackParser.NackCodes.eTransferPacketError:
				{
					// A packet error rewinds to the first unacked block, so the next
					// GetPacketToSend resends it.
					if(CurrentState == States.Transfering || CurrentState == States.WaitingForBlockAck)
					{
						m_nCurrentBlock = m_nLastAckedBlock + 1;
						CurrentState = States.Transfering;
						Done = true;
					}
					break;
				}
			}

			return Done;
		}

		/// <summary>
		/// Called by the station when a general message is received.
		/// </summary>
		/// <param name="parser">Packet received</param>
		/// <returns>true if the General Message is managed else false.</returns>
		protected bool OnReceivedGeneralCommand(GeneralMessageParser parser)
		{
			bool Done = false;
			switch(parser.SubType)
			{
				case GeneralCommandParsers.eGeneralMessageTypes.CloseFileTransfer:
				{
					CurrentState = States.GotCloseFileTransfer;
					Done =  true;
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
		
		/// <summary>
		/// Builds a new packet with the same NewSequence, SourceId, DestinationId, Type and SubType
		/// as Source; the ids are copied as they are, not swapped.
		/// </summary>
		protected DrarorenPacket GetResponsePacket(DrarorenPacket Source)
		{
			DrarorenPacket retVal = new DrarorenPacket();
			retVal.NewSequence = Source.NewSequence;
			retVal.SourceId = Source.SourceId;
			retVal.DestinationId = Source.DestinationId;
			retVal.Type = Source.Type;
			retVal.SubType = Source.SubType;
			return retVal;
		}
		#endregion

		#region Messages preparation

		protected void SendAck(byte Code)
		{
			TaldeTro.AvDrarorenProtocol.DrarorenPacket Packet = new TaldeTro.AvDrarorenProtocol.DrarorenPacket();
			Packet.PrepareForSending(m_nSource, m_nDestination);

			AckParser ack = new AckParser(Packet);
			ack.AckCode = Code;
			GetPacketHandlerInterface().SendPacket(Packet);
		}
		protected bool OnReceivedInitFileTransfer(InitFileTransferCommandParser parser)
		{
			// The ack goes out first, even when the file is missing and an empty transfer is then
			// announced.
			SendAck(0); //The message means that it's ok to send a file
			// A repeated request for the same file while a transfer is under way keeps the loaded
			// buffer and block progress and only resends the init reply.
			if(CurrentState == States.Idle || m_strFileName != parser.FileName)
			{
				m_nCurrentBlock = 0;
				m_strFileName	= parser.FileName;
				m_strLocalPath	= AT1800FileSystem.ConvertFileName(m_strFileName);
				
				// A block size of 0 or a missing file takes the else branch, which announces an
				// empty file with zero blocks.
				if(parser.BlockSize > 0 && AT1800FileSystem.FileExists(m_strLocalPath))
				{
					m_nFileSize = 0;
					m_Buffer = AT1800FileSystem.GetFileContent(m_strLocalPath);
					if(m_Buffer != null)
					{
						m_nFileSize = (uint)m_Buffer.Length;
					}
					// Same caps as for receiving: 4000 bytes in the new message format, 950
					// otherwise. Example: 2000 bytes at 950 gives 2 full blocks plus 1 for the
					// remainder, 3 in all.
					if(parser.GetPacket().IsNewMessageFormat)
					{
						m_nBlockSize = Math.Min(parser.BlockSize, (ushort)4000);
					}
					else
					{
						m_nBlockSize = Math.Min(parser.BlockSize, (ushort)950);
					}
					m_nNumberOfBlock = (int) (m_nFileSize / m_nBlockSize);
					if (m_nFileSize % m_nBlockSize != 0)
					{
						m_nNumberOfBlock ++;
					}
				}
				else
				{
					m_Buffer		= null;
					m_nBlockSize	= 0;
					m_nFileSize		= 0;
					m_nNumberOfBlock = 0;
					m_strLocalPath	 = "";
					m_strFileName	= "";
				}
				// With -1, mod is 255 and r is -256 in OnReceivedAck, so ack code 0 goes through
				// the wrap branch and marks block 0 as acked.
				m_nLastAckedBlock = -1;
				mWindowSendingActivated = false;
			}
			CurrentState = States.Initiating;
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
			DrarorenPacket frame = Packet as DrarorenPacket;
			bool Done = false;
			if (frame != null)
			{
				switch(frame.Type)
				{
					// Packets of other classes or types return false.
					case DrarorenPacket.PacketType.eNack:
						Done = OnReceivedNack(new NackParser(frame));
						break;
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
		/// Create the next file transfer block
		/// </summary>
		/// <returns></returns>
		protected IPacket MakeNextTransmissionBlock()
		{
			TaldeTro.AvDrarorenProtocol.DrarorenPacket Packet = null;
			// Returns null once every block has been built or when the file is empty, so
			// GetPacketToSend sends nothing yet still moves to WaitingForBlockAck.
			if(m_nCurrentBlock < m_nNumberOfBlock)
			{
				Packet = new DrarorenPacket();
				Packet.PrepareForSending(m_nSource, m_nDestination);

				FileTransferBlock block = new FileTransferBlock(Packet);
				block.SequenceNumber =(byte)(m_nCurrentBlock % 256);
				ushort BlockSize = m_nBlockSize;
				// The last block carries only the remainder: 2000 bytes at 950 per block makes
				// block 2 100 bytes long, at position 1900.
				if(m_nCurrentBlock == m_nNumberOfBlock - 1 && (m_nFileSize % m_nBlockSize) > 0)
				{
					BlockSize = (ushort)(m_nFileSize % m_nBlockSize);
				}
				block.BlockSize = BlockSize;
				block.BlockPositionInFile = (uint)(m_nCurrentBlock * m_nBlockSize);
				byte[] Data = new byte[BlockSize];
				System.Buffer.BlockCopy(m_Buffer, (int)(block.BlockPositionInFile), Data, 0, BlockSize);
				block.Data = Data;
			}
			return Packet;
		}

		/// <summary>
		/// GetPacketToSend : Get the packet that must be sent next depending of the message state
		/// </summary>
		/// <returns>null or the packet to send to the station</returns>
		public override IPacket GetPacketToSend()
		{
			DrarorenPacket Packet = new DrarorenPacket();
			Packet.PrepareForSending(m_nSource, m_nDestination);

			IPacket NewPacket = null;
			switch(CurrentState)
			{
				case States.Initiating:
				{
					InitFileTransferMessageParser init = new InitFileTransferMessageParser(Packet);
					init.BlockSize = m_nBlockSize;
					init.LengthOfFile = m_nFileSize;
					init.IsUpload = false;//We do it here because when requesting a file, it means we want to download it
					init.ProtocolVersion = m_nProtocolVersion;
					NewPacket = Packet;
					// The next call sends block m_nCurrentBlock (0 for a new file) without waiting
					// for an ack of the init reply.
					CurrentState = States.Transfering;
					break;
				}
				case States.Canceling:
				case States.ClientAborting:
				{
					CloseFileReceptionParser close = new CloseFileReceptionParser(Packet);
					close.BlockSize = 0;
					// Reports the block reached when aborting, for example block 3 at 950 bytes
					// gives position 2850 and sequence 3.
					close.BlockPositionInFile = (uint)(m_nCurrentBlock * m_nBlockSize);
					close.SequenceNumber = (byte)(m_nCurrentBlock % 256);

					SetResult(CurrentState == States.Canceling? eResult.LocalAbort: eResult.HostAbort);
					CurrentState = States.Completed;
					NewPacket = Packet;
					break;
				}
				// The client ended the transfer; it is answered with ack code 0 and counted as a
				// success.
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
					NewPacket = MakeNextTransmissionBlock();
					// Nothing more is sent until an ack or nack returns the handler to
					// Transfering, since GetPacketToSend has no case for WaitingForBlockAck.
					CurrentState = States.WaitingForBlockAck;
					break;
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
			switch(CurrentState)
			{
				//Those cases are automatically or user started, a timeout is undesirable.
				case States.Initiating:
				case States.Transfering:
				case States.Canceling:
				case States.ClientAborting:
				case States.GotCloseFileTransfer:
					return 0;

				// Waiting states such as WaitingForBlockAck and Closing time out after 60000.
				default:
					return 60000;
			}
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
			// Nothing is written on this side; completion only notifies the handler, whatever the
			// result.
			if(mCompletionHandler != null)
			{
				mCompletionHandler.OnCompleted(mCompletionUserState);
			}
		}

		#endregion
		#endregion
	}
}
