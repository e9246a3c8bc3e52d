using TaldeTro.AvDrarorenProtocol;

namespace TaldeTro.RenvaVex.GeneralCommandParsers.FileTransfer
{
	/// <summary>
	/// Ends a file transfer, or cancels it with a block size of 0. It keeps the block fields of
	/// FileTransferBlock and carries no block data: bytes 12..13 the number of blocks transferred,
	/// bytes 14..17 the length of the file.
	/// </summary>
	public class CloseFileReceptionParser : FileTransferBlock
	{
		private const int CloseFileLen = 18;

		public CloseFileReceptionParser(DrarorenPacket Packet) : base(Packet)
		{
		}

		protected override int GetMinimumDataLen()
		{
			return CloseFileLen;
		}

		protected override eGeneralMessageTypes GetSubType()
		{
			return eGeneralMessageTypes.CloseFileTransfer;
		}

		public ushort NumberOfTransferredBlocks
		{
			get { return GetUShort(12); }
			set { SetUShort(value, 12); }
		}

		public uint LenghtOfFile
		{
			get { return GetUInt32(14); }
			set { SetUInt32(value, 14); }
		}
	}
}
