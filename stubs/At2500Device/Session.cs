// Stand-in instrument (see Program.cs): one link to the program, TCP or serial. It takes the
// frames out of what arrives and answers each request as the program's state handlers expect.
using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using TaldeTro.AvChannelManager;
using TaldeTro.AvDrarorenProtocol;
using TaldeTro.RenvaVex;
using TaldeTro.RenvaVex.GeneralCommandParsers;
using TaldeTro.RenvaVex.GeneralCommandParsers.FileTransfer;
using static TaldeTro.AvDrarorenProtocol.DrarorenPacket;
using static TaldeTro.RenvaVex.NackParser;

namespace At2500Device
{
	interface ILink
	{
		void Send(byte[] frame);
		/// <summary>Returns once the program has closed the link, or after the time given.</summary>
		void WaitClosed(int milliseconds);
	}

	class Session
	{
		/// <summary>The largest file block, that of the new message format.</summary>
		private const ushort MaxBlockSize = 4000;

		private readonly Device m_Device;
		private readonly ILink m_Link;
		private readonly MultipleBuffer m_Buffer = new MultipleBuffer();
		/// <summary>The last request; the blocks sent on their own go back to its sender.</summary>
		private DrarorenPacket m_Request = null;

		// File download (instrument to program): the file, its block size, and the block waiting
		// for the program's ack.
		private byte[] m_SendData = null;
		private int m_nSendBlockSize;
		private int m_nSendBlocks;
		private int m_nSendNext;

		// File upload (program to instrument): where it goes, the bytes so far, the next block.
		private string m_RecvPath = null;
		private byte[] m_RecvData = null;
		private int m_nRecvBlocks;
		private int m_nRecvNext;

		public Session(Device device, ILink link)
		{
			m_Device = device;
			m_Link = link;
		}

		public void Receive(byte[] data, int count)
		{
			if (m_Device.Down)
				return;
			byte[] channel;
			m_Buffer.BeginReceive(out channel);
			Buffer.BlockCopy(data, 0, channel, 0, count);
			m_Buffer.EndReceive(count);
			DrarorenPacket packet;
			while ((packet = (DrarorenPacket)DrarorenPacket.ParseNextPacket(m_Buffer)) != null)
			{
				try
				{
					Handle(packet);
				}
				catch (Exception e)
				{
					Console.WriteLine("{0} refused: {1}", packet.Type, e.Message);
					Nack(packet, NackCodes.eCommandNotValid);
				}
			}
		}

		private void Handle(DrarorenPacket packet)
		{
			m_Request = packet;
			switch (packet.Type)
			{
				case PacketType.eLogon:
					new LogonParser(packet);
					bool newSession = m_Device.Logon();
					Console.WriteLine(newSession ? "logon" : "logon refused: already logged on");
					if (newSession)
						Ack(packet, 0);
					else
						Nack(packet, NackCodes.eAlreadyLoggedOn);
					break;
				case PacketType.eLogoff:
					Console.WriteLine("logoff");
					m_Device.Logoff();
					Ack(packet, 0);
					break;
				case PacketType.eRemoteTCPIPCommand:
					if (new RemoteIPCommitCommandParser(packet).SubType == RemoteIPCommitCommandParser.SubCommands.Commit && m_Device.CommitNetworkConfig())
						Ack(packet, 0);
					else
						Nack(packet, NackCodes.eCommandNotValid);
					break;
				case PacketType.eAck:
					OnAck(new AckParser(packet).AckCode);
					break;
				case PacketType.eNack:
					OnNack(new NackParser(packet).NackCode);
					break;
				case PacketType.eGeneralCommand:
					if (m_Device.LoggedOn)
						HandleGeneral(packet);
					else
						Nack(packet, NackCodes.eNoLogon);
					break;
				default:
					Nack(packet, NackCodes.eCommandNotValid);
					break;
			}
		}

		private void HandleGeneral(DrarorenPacket packet)
		{
			eGeneralMessageTypes subType = GeneralMessageParser.GetSubType(packet);
			switch (subType)
			{
				case eGeneralMessageTypes.Ping:
					Ack(packet, 0);
					break;
				case eGeneralMessageTypes.FirmwareVersion:
					new FirmwareVersionCommandParser(packet);
					Answer(packet, new FirmwareVersionMessageParser(new DrarorenPacket()), "FirmwareVersion");
					break;
				case eGeneralMessageTypes.GetHardwareConfig:
					new HardwareConfigCommandParser(packet);
					Answer(packet, new HardwareConfigMessageParser(new DrarorenPacket()), m_Device.Model);
					break;
				case eGeneralMessageTypes.InitFileTransfer:
					StartTransfer(packet);
					break;
				case eGeneralMessageTypes.FileTransfer:
					ReceiveBlock(packet);
					break;
				case eGeneralMessageTypes.CloseFileTransfer:
					CloseFileReceptionParser close = new CloseFileReceptionParser(packet);
					Console.WriteLine(m_SendData != null || m_RecvData == null ? "transfer closed" : "upload cancelled");
					m_SendData = null;
					m_RecvData = null;
					Ack(packet, close.SequenceNumber);
					break;
				case eGeneralMessageTypes.DeleteFile:
					Delete(packet);
					break;
				case eGeneralMessageTypes.RebootRequest:
					Console.WriteLine("reboot ({0})", new RebootCommandParser(packet).RebootType);
					Ack(packet, 0);
					m_Device.Reboot(m_Link);
					break;
				default:
					Console.WriteLine("not served: {0}", subType);
					Nack(packet, NackCodes.eCommandNotValid);
					break;
			}
		}

		/// <summary>An ack, then the answer with its fields from device.ini.</summary>
		private void Answer(DrarorenPacket request, GeneralMessageParser answer, string section)
		{
			Console.WriteLine("{0} ({1})", GeneralMessageParser.GetSubType(request), section);
			if (!m_Device.ReadInfo(section, answer))
			{
				Console.WriteLine("no [{0}] in {1}", section, Device.DeviceFile);
				Nack(request, NackCodes.eCommandNotValid);
				return;
			}
			Ack(request, 0);
			Send(answer.GetPacket(), request);
		}

		#region Files
		/// <summary>
		/// An ack, then the instrument's InitFileTransfer with the file length and the block size
		/// (0: no such file, or no place for it), then the first block of a download.
		/// </summary>
		private void StartTransfer(DrarorenPacket packet)
		{
			InitFileTransferCommandParser init = new InitFileTransferCommandParser(packet);
			DrarorenPacket reply = new DrarorenPacket();
			InitFileTransferMessageParser answer = new InitFileTransferMessageParser(reply);
			ushort blockSize = Math.Min(init.BlockSize, MaxBlockSize);
			m_SendData = null;
			m_RecvData = null;
			answer.IsUpload = init.IsUpload;
			if (init.IsUpload)
			{
				m_RecvPath = m_Device.LocalPath(init.FileName);
				answer.LengthOfFile = init.LengthOfFile;
				if (m_RecvPath != null && !Directory.Exists(m_RecvPath) && blockSize > 0)
				{
					m_RecvData = new byte[init.LengthOfFile];
					m_nRecvBlocks = (int)((init.LengthOfFile + blockSize - 1) / blockSize);
					m_nRecvNext = 0;
					answer.BlockSize = blockSize;
				}
				Console.WriteLine("receive {0}, {1} bytes{2}", init.FileName, init.LengthOfFile, m_RecvData == null ? ": refused" : "");
			}
			else
			{
				byte[] data = m_Device.ReadFile(init.FileName);
				if (data != null && blockSize > 0)
				{
					m_SendData = data;
					m_nSendBlockSize = blockSize;
					m_nSendBlocks = (data.Length + blockSize - 1) / blockSize;
					answer.LengthOfFile = (uint)data.Length;
					answer.BlockSize = blockSize;
				}
				Console.WriteLine("send {0}{1}", init.FileName, data == null ? ": no such file" : ", " + data.Length + " bytes");
			}
			Ack(packet, 0);
			Send(reply, packet);

			// An empty file has no blocks: it is closed at once.
			if (m_SendData != null && m_nSendBlocks == 0)
				EndDownload();
			else if (m_SendData != null)
				SendBlock(0);
			if (m_RecvData != null && m_nRecvBlocks == 0)
				EndUpload();
		}

		private void SendBlock(int block)
		{
			DrarorenPacket packet = new DrarorenPacket();
			FileTransferBlock transfer = new FileTransferBlock(packet);
			int position = block * m_nSendBlockSize;
			byte[] data = new byte[Math.Min(m_nSendBlockSize, m_SendData.Length - position)];
			Buffer.BlockCopy(m_SendData, position, data, 0, data.Length);
			transfer.SequenceNumber = (byte)block;
			transfer.BlockPositionInFile = (uint)position;
			transfer.BlockSize = (ushort)data.Length;
			transfer.Data = data;
			m_nSendNext = block;
			Send(packet, m_Request);
		}

		/// <summary>
		/// The program acks each download block with its number; the ack of the block waiting sends
		/// the next. Repeated acks of a block already answered are let go.
		/// </summary>
		private void OnAck(byte code)
		{
			if (m_SendData == null || m_nSendNext >= m_nSendBlocks || code != (byte)m_nSendNext)
				return;
			if (m_nSendNext + 1 < m_nSendBlocks)
				SendBlock(m_nSendNext + 1);
			else
				m_nSendNext = m_nSendBlocks;
		}

		/// <summary>
		/// A transfer error has the block sent again; a cancel is answered with an empty block,
		/// numbered as the last one acked, and ends the download.
		/// </summary>
		private void OnNack(NackCodes code)
		{
			if (m_SendData == null)
				return;
			if (code == NackCodes.eTransferCancelRequest)
			{
				Console.WriteLine("download cancelled");
				DrarorenPacket packet = new DrarorenPacket();
				FileTransferBlock transfer = new FileTransferBlock(packet);
				transfer.SequenceNumber = (byte)(m_nSendNext - 1);
				transfer.Data = new byte[0];
				m_SendData = null;
				Send(packet, m_Request);
			}
			else if (m_nSendNext < m_nSendBlocks)
				SendBlock(m_nSendNext);
		}

		/// <summary>Only an empty download is closed by the instrument.</summary>
		private void EndDownload()
		{
			SendClose(0, 0);
			m_SendData = null;
		}

		private void ReceiveBlock(DrarorenPacket packet)
		{
			FileTransferBlock transfer = new FileTransferBlock(packet);
			// A repeat of a block already acked is let go.
			if (m_RecvData == null || transfer.SequenceNumber != (byte)m_nRecvNext)
				return;
			byte[] data = transfer.Data;
			if (transfer.BlockSize != data.Length || transfer.BlockPositionInFile + data.Length > m_RecvData.Length)
			{
				Nack(packet, NackCodes.eTransferPacketError);
				return;
			}
			Buffer.BlockCopy(data, 0, m_RecvData, (int)transfer.BlockPositionInFile, data.Length);
			Ack(packet, transfer.SequenceNumber);
			if (++m_nRecvNext == m_nRecvBlocks)
				EndUpload();
		}

		/// <summary>
		/// Writes the file and closes the transfer with the number of blocks taken, which the
		/// program checks; 0 blocks when the file could not be written.
		/// </summary>
		private void EndUpload()
		{
			int blocks = m_nRecvBlocks;
			try
			{
				Directory.CreateDirectory(Path.GetDirectoryName(m_RecvPath));
				File.WriteAllBytes(m_RecvPath, m_RecvData);
			}
			catch (Exception e)
			{
				Console.WriteLine("cannot write {0}: {1}", m_RecvPath, e.Message);
				blocks = 0;
			}
			SendClose(blocks, m_RecvData.Length);
			m_RecvData = null;
		}

		private void SendClose(int blocks, int length)
		{
			DrarorenPacket packet = new DrarorenPacket();
			CloseFileReceptionParser close = new CloseFileReceptionParser(packet);
			close.NumberOfTransferredBlocks = (ushort)blocks;
			close.BlockPositionInFile = (uint)length;
			close.LenghtOfFile = (uint)length;
			Send(packet, m_Request);
		}

		/// <summary>
		/// Deletes the files named; one that is not there counts as deleted. A nack when a file
		/// stays.
		/// </summary>
		private void Delete(DrarorenPacket packet)
		{
			bool deleted = true;
			foreach (string name in new DeleteCommandParser(packet).Files)
			{
				string local = m_Device.LocalPath(name);
				Console.WriteLine("delete " + name);
				try
				{
					File.Delete(local);
				}
				catch (Exception e)
				{
					Console.WriteLine("cannot delete {0}: {1}", name, e.Message);
					deleted = false;
				}
			}
			if (deleted)
				Ack(packet, 0);
			else
				Nack(packet, NackCodes.eCommandNotValid);
		}
		#endregion

		#region Sending
		private void Ack(DrarorenPacket request, byte code)
		{
			DrarorenPacket packet = new DrarorenPacket();
			new AckParser(packet).AckCode = code;
			Send(packet, request);
		}

		private void Nack(DrarorenPacket request, NackCodes code)
		{
			DrarorenPacket packet = new DrarorenPacket();
			new NackParser(packet).NackCode = code;
			Send(packet, request);
		}

		/// <summary>Back to the sender of the request, with its sequence number.</summary>
		private void Send(DrarorenPacket packet, DrarorenPacket request)
		{
			packet.PrepareForSending(request.DestinationId, request.SourceId);
			packet.NewSequence = request.NewSequence;
			m_Link.Send(packet.GetMessageBuffer());
		}
		#endregion
	}

	class TcpLink : ILink
	{
		private readonly TcpClient m_Client;
		private readonly NetworkStream m_Stream;
		private readonly ManualResetEvent m_Closed = new ManualResetEvent(false);

		public TcpLink(TcpClient client)
		{
			m_Client = client;
			m_Stream = client.GetStream();
		}

		/// <summary>Hands what arrives to the session until the link closes.</summary>
		public void Run(Session session)
		{
			byte[] buffer = new byte[4096];
			try
			{
				int count;
				while ((count = m_Stream.Read(buffer, 0, buffer.Length)) > 0)
					session.Receive(buffer, count);
			}
			catch (Exception)
			{
			}
			Close();
			m_Closed.Set();
		}

		public void Send(byte[] frame)
		{
			lock (this)
				m_Stream.Write(frame, 0, frame.Length);
		}

		public void Close()
		{
			m_Client.Close();
		}

		public void WaitClosed(int milliseconds)
		{
			m_Closed.WaitOne(milliseconds);
		}
	}

	/// <summary>The serial line, through the project's CommBase.</summary>
	class SerialLink : CommBase.CommBaseClass, ILink
	{
		private readonly string m_Port;
		private readonly int m_nBaud;
		public Session Session;

		public SerialLink(string port, int baud)
		{
			m_Port = port;
			m_nBaud = baud;
		}

		protected override CommBaseSettings CommSettings()
		{
			CommBaseSettings settings = new CommBaseSettings();
			settings.SetStandard(m_Port, m_nBaud, Handshake.none);
			return settings;
		}

		protected override void OnRxChars(byte[] chars)
		{
			Session.Receive(chars, chars.Length);
		}

		/// <summary>A serial line does not close; the program's ack is in well within half a second.</summary>
		public void WaitClosed(int milliseconds)
		{
			Thread.Sleep(Math.Min(500, milliseconds));
		}
	}
}
