using System.Text;
using TaldeTro.AvDrarorenProtocol;

namespace TaldeTro.RenvaVex.GeneralCommandParsers
{
	/// <summary>
	/// Deletes files on the unit. After the general header: byte 4 is set when the packet holds the
	/// last path of the list, then the paths from offset 5, each ended by a zero byte. A list that
	/// does not fit goes out in several packets.
	/// </summary>
	public class DeleteCommandParser : GeneralMessageParser
	{
		private const int LastPathFlagOffset = 4;
		private const int PathsOffset = 5;
		/// <summary>
		/// The data of one packet stays within an old-format file block (950 bytes), which any
		/// unit takes.
		/// </summary>
		private const int MaxDataLen = 950;

		public DeleteCommandParser(DrarorenPacket Packet) : base(Packet)
		{
		}

		protected override int GetMinimumDataLen()
		{
			return PathsOffset;
		}

		protected override eGeneralMessageTypes GetSubType()
		{
			return eGeneralMessageTypes.DeleteFile;
		}

		/// <summary>
		/// Appends a path; false, and nothing added, when it does not fit in the packet.
		/// </summary>
		public bool AddFile(string FilePath, bool IsLast)
		{
			int Position = DataBuffer.Length;
			if (Position + FilePath.Length + 1 > MaxDataLen)
			{
				return false;
			}
			SetString(FilePath, Position, FilePath.Length + 1);
			if (IsLast)
			{
				SetBool(true, LastPathFlagOffset);
			}
			return true;
		}

		public string[] Files
		{
			get
			{
				if (DataBuffer.Length <= PathsOffset)
				{
					return new string[0];
				}
				string Paths = Encoding.ASCII.GetString(DataBuffer, PathsOffset, DataBuffer.Length - PathsOffset);
				return Paths.TrimEnd('\0').Split('\0');
			}
		}
	}
}
