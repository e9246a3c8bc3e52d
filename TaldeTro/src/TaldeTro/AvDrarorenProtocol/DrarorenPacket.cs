using System;
using TaldeTro.AvPacketManager;
using TaldeTro.AvChannelManager;
using ObroTo;

namespace TaldeTro.AvDrarorenProtocol
{
	/// <summary>
	/// One Draroren packet: a header and the data section that the RenvaVex parsers read and write.
	/// Both ends of the link build and parse frames with this class, so this is the one place that
	/// defines the frame on the wire:
	///
	///   offset  size  field
	///   0       1     frame start, always 0xAA
	///   1       1     flags; bit 0 set = new message format (4000-byte file blocks instead of
	///                 950), the other bits are 0
	///   2       1     Type (PacketType)
	///   3       1     SubType
	///   4       2     SourceId
	///   6       2     DestinationId
	///   8       1     NewSequence
	///   9       2     data length n
	///   11      n     data section
	///   11+n    4     check: ObroTo.Crc32 over bytes 0 to 10+n
	///
	/// Every multi-byte field is little-endian, like the data fields the parsers write. A whole
	/// frame is at most 65535 bytes, because the channel buffers hand out blocks by a 16-bit
	/// length.
	/// </summary>
	public class DrarorenPacket : IPacket
	{
		/// <summary>
		/// The packet types. The numbers are the Type byte of the frame; eUnknown (0) is the type
		/// of a new packet until a parser stamps its own.
		/// </summary>
		public enum PacketType
		{
			eUnknown = 0,
			eAck,
			eNack,
			eLogon,
			eLogoff,
			eGeneralCommand,
			eWinCom,
			eXMLMessage,
			eShutoffServer,
			eBattlow,
			eImageSpectrum,
			eQAM,
			eControlSpectrum,
			eDM,
			eNI,
			eDCP,
			eSystemError,
			eDiskError,
			eSwitchError,
			eSwitchCommand,
			eMonitoring,
			eTrigger,
			eNewMode,
			eGetParamsSystem,
			eSMxTrace,
			eSMnTrace,
			eNewTraceMessage,
			eRemoteTCPIPCommand
		}

		#region Frame layout
		private const byte FrameStart = 0xAA;
		private const byte NewFormatFlag = 0x01;
		private const int HeaderLength = 11;
		private const int CheckLength = 4;
		private const int MaxFrameLength = ushort.MaxValue;
		#endregion

		#region Attributes
		private PacketType m_Type = PacketType.eUnknown;
		private byte m_SubType = 0;
		private ushort m_SourceId = 0;
		private ushort m_DestinationId = 0;
		private byte m_NewSequence = 0;
		private bool m_bNewMessageFormat = true;
		private byte[] m_DataSection = new byte[0];
		#endregion

		public DrarorenPacket()
		{
		}

		#region Header
		public PacketType Type
		{
			get { return m_Type; }
			set { m_Type = value; }
		}

		public byte SubType
		{
			get { return m_SubType; }
			set { m_SubType = value; }
		}

		public ushort SourceId
		{
			get { return m_SourceId; }
			set { m_SourceId = value; }
		}

		public ushort DestinationId
		{
			get { return m_DestinationId; }
			set { m_DestinationId = value; }
		}

		/// <summary>
		/// Sequence number of the frame; a reply carries the one of the packet it answers.
		/// </summary>
		public byte NewSequence
		{
			get { return m_NewSequence; }
			set { m_NewSequence = value; }
		}

		/// <summary>
		/// True for packets built here; a received packet tells the format its sender used.
		/// </summary>
		public bool IsNewMessageFormat
		{
			get { return m_bNewMessageFormat; }
		}
		#endregion

		#region Data section
		/// <summary>
		/// Never null: a new packet has an empty section, which the parsers grow as they write.
		/// </summary>
		public byte[] DataSection
		{
			get { return m_DataSection; }
			set { m_DataSection = (value != null) ? value : new byte[0]; }
		}

		public ushort DataLength
		{
			get { return (ushort)m_DataSection.Length; }
		}
		#endregion

		public void PrepareForSending(ushort Source, ushort Destination)
		{
			m_SourceId = Source;
			m_DestinationId = Destination;
		}

		#region IPacket
		/// <summary>
		/// Builds the frame from the packet as it stands now, so fields set after PrepareForSending
		/// go out, and a packet sent again gives the same frame.
		/// </summary>
		public byte[] GetMessageBuffer()
		{
			int DataLen = m_DataSection.Length;
			byte[] Frame = new byte[HeaderLength + DataLen + CheckLength];

			Frame[0] = FrameStart;
			Frame[1] = m_bNewMessageFormat ? NewFormatFlag : (byte)0;
			Frame[2] = (byte)m_Type;
			Frame[3] = m_SubType;
			Frame[4] = (byte)m_SourceId;
			Frame[5] = (byte)(m_SourceId >> 8);
			Frame[6] = (byte)m_DestinationId;
			Frame[7] = (byte)(m_DestinationId >> 8);
			Frame[8] = m_NewSequence;
			Frame[9] = (byte)DataLen;
			Frame[10] = (byte)(DataLen >> 8);
			Buffer.BlockCopy(m_DataSection, 0, Frame, HeaderLength, DataLen);

			uint Check = Crc32.Compute(Frame, 0, HeaderLength + DataLen);
			Buffer.BlockCopy(BitConverter.GetBytes(Check), 0, Frame, HeaderLength + DataLen, CheckLength);
			return Frame;
		}

		/// <summary>
		/// Always null: the frame layer acknowledges nothing by itself. The state handlers send
		/// their acks, since a file block is acknowledged with its block number.
		/// </summary>
		public IPacket GetAckPacket()
		{
			return null;
		}
		#endregion

		#region Parsing
		/// <summary>
		/// Takes the next whole frame out of the buffer. Bytes that cannot start a frame (no frame
		/// start, unknown flags or type, a bad check) are dropped one at a time until a frame
		/// starts; null comes back while the frame in front is not yet wholly buffered.
		/// </summary>
		public static IPacket ParseNextPacket(IMultipleBuffer Buffer)
		{
			while (Buffer.IsThereEnoughBytes(1))
			{
				if (Buffer.PeekByte(0) != FrameStart)
				{
					Buffer.MarkBytesAsRead(1);
					continue;
				}
				if (!Buffer.IsThereEnoughBytes(HeaderLength))
				{
					return null;
				}
				int Flags = Buffer.PeekByte(1);
				int TypeByte = Buffer.PeekByte(2);
				int FrameLength = HeaderLength + (Buffer.PeekByte(9) | (Buffer.PeekByte(10) << 8)) + CheckLength;
				if ((Flags & ~NewFormatFlag) != 0 || !Enum.IsDefined(typeof(PacketType), TypeByte) || FrameLength > MaxFrameLength)
				{
					Buffer.MarkBytesAsRead(1);
					continue;
				}
				if (!Buffer.IsThereEnoughBytes(FrameLength))
				{
					return null;
				}

				byte[] Frame = new byte[FrameLength];
				for (int i = 0; i < FrameLength; i++)
				{
					Frame[i] = (byte)Buffer.PeekByte(i);
				}
				int DataLen = FrameLength - HeaderLength - CheckLength;
				if (BitConverter.ToUInt32(Frame, HeaderLength + DataLen) != Crc32.Compute(Frame, 0, HeaderLength + DataLen))
				{
					Buffer.MarkBytesAsRead(1);
					continue;
				}
				Buffer.MarkBytesAsRead(FrameLength);

				DrarorenPacket Packet = new DrarorenPacket();
				Packet.m_bNewMessageFormat = (Flags & NewFormatFlag) != 0;
				Packet.m_Type = (PacketType)TypeByte;
				Packet.m_SubType = Frame[3];
				Packet.m_SourceId = BitConverter.ToUInt16(Frame, 4);
				Packet.m_DestinationId = BitConverter.ToUInt16(Frame, 6);
				Packet.m_NewSequence = Frame[8];
				Packet.m_DataSection = new byte[DataLen];
				System.Buffer.BlockCopy(Frame, HeaderLength, Packet.m_DataSection, 0, DataLen);
				return Packet;
			}
			return null;
		}
		#endregion
	}
}
