using TaldeTro.AvDrarorenProtocol;

namespace TaldeTro.RenvaVex.GeneralCommandParsers.FileTransfer
{
	/// <summary>
	/// One block of a file transfer. After the general header: byte 4 the sequence number (block
	/// number modulo 256, which the ack echoes), byte 5 reserved, bytes 6..9 the position of the
	/// block in the file, bytes 10..11 the block size, and the block's bytes from offset 12. The
	/// position and size sit where InitFileTransfer keeps the file length and block size.
	/// </summary>
	public class FileTransferBlock : GeneralMessageParser
	{
		private const int DataOffset = 12;

		public FileTransferBlock(DrarorenPacket Packet) : base(Packet)
		{
		}

		protected override int GetMinimumDataLen()
		{
			return DataOffset;
		}

		protected override eGeneralMessageTypes GetSubType()
		{
			return eGeneralMessageTypes.FileTransfer;
		}

		public byte SequenceNumber
		{
			get { return GetByte(4); }
			set { SetByte(value, 4); }
		}

		public uint BlockPositionInFile
		{
			get { return GetUInt32(6); }
			set { SetUInt32(value, 6); }
		}

		public ushort BlockSize
		{
			get { return GetUShort(10); }
			set { SetUShort(value, 10); }
		}

		/// <summary>
		/// The bytes after the block header; setting it sizes the packet to hold exactly them.
		/// </summary>
		public new byte[] Data
		{
			get { return GetBytes(DataOffset, DataBuffer.Length - DataOffset); }
			set
			{
				SetDataSectionFixedSize(DataOffset + value.Length);
				System.Buffer.BlockCopy(value, 0, DataBuffer, DataOffset, value.Length);
			}
		}
	}
}
