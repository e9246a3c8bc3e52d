/*
 * Two parsers over one file-transfer start message, reading and writing fields at fixed offsets in
 * the packet's data section. The base form has a fixed 20-byte body: an upload flag at offset 4, a
 * protocol version at 5, a 32-bit file length at 6 and a 16-bit block size at 10. The command form
 * adds a name-length byte at offset 20 followed by the file name, and sizes the data section from
 * that length. Each static IsCompatible returns 0 when a packet does not match, and the parser's
 * derivation level when it does.
 */
using System.Text;
using TaldeTro.AvDrarorenProtocol;
using TaldeTro.RenvaVex;


namespace TaldeTro.RenvaVex.GeneralCommandParsers.FileTransfer
{
	/// <summary>
	/// Summary description for InitFileTransferMessageParser.
	/// </summary>
	public class InitFileTransferMessageParser : GeneralMessageParser
	{
		/// <summary>
		/// Body length for the base form. The fields this class reads end at offset 11, so it
		/// neither reads nor writes bytes 12 to 19.
		/// </summary>
		private const int InitFileMessageLen = 20;
		public InitFileTransferMessageParser(DrarorenPacket Packet) :base(Packet)
		{
		}

		#region Abstract Class implementations

		protected override int GetMinimumDataLen()
		{
			return InitFileMessageLen;
		}

		protected override eGeneralMessageTypes GetSubType()
		{
			return SubMessageType;
		}
		#endregion

		#region Properties
		public bool IsUpload
        {
            get
            {
                return this.GetBool(4);
            }
            set
            {
                this.SetBool(value,4);
            }  
        }

        public byte ProtocolVersion
        {
            get
            {
                return this.GetByte(5);
            }
            set
            {
                this.SetByte(value,5);
            }  
        }

		public uint LengthOfFile	// Uint32
        {
            get
            {
                return this.GetUint32(6);
            }
            set
            {
                this.SetUint32(value, 6);
            }  
        }

		public ushort BlockSize	// Uint16
        {
            get
            {
                return this.GetUShort(10);
            }
            set
            {
                this.SetUShort(value,10);
            }

        }
		#endregion

		#region static methods
		/// <summary>
		/// Matches on the subtype, a 20-byte length and fixed length. On no match the result stays
		/// 0, so a nonzero result both signals a match and ranks this parser by its distance from
		/// DrarorenMessageParser.
		/// </summary>
		public static int IsCompatible(DrarorenPacket packet)
		{
			int iDerivationLevel = 0;
			if (IsCompatible(packet, SubMessageType, InitFileMessageLen, IsFixedLength))
			{
				//Derivation level is the the distance away from the base class (DrarorenMessageParser)
				iDerivationLevel = DrarorenMessageParser.GetParserDerivationLevel(typeof(InitFileTransferMessageParser));
			}

			return iDerivationLevel;
		}
		#endregion
		#region Helper Functions

		public static eGeneralMessageTypes SubMessageType
		{
			get
			{
				return eGeneralMessageTypes.InitFileTransfer;
			}
		}

		public static bool IsFixedLength
		{
			get
			{
				return true;
			}
		}
		#endregion
	}

	/// <summary>
	/// Summary description for InitFileTransferCommandParser.
	/// </summary>
	public class InitFileTransferCommandParser : InitFileTransferMessageParser
	{
		/// <summary>
		/// Offset 20 holds the name length and the name starts at 21, so 21 is the smallest body
		/// this command can have.
		/// </summary>
		private const int MinDataLen = 21;
		public InitFileTransferCommandParser(DrarorenPacket Packet) :base(Packet)
		{
		}

		#region Abstract Class implementations

		protected override int GetMinimumDataLen()
		{
			return MinDataLen;
		}

		protected override eGeneralMessageTypes GetSubType()
		{
			return SubMessageType;
		}
		#endregion

		#region Properties
		public byte FileNameLength
        {
            get
            {
                return this.GetByte(20);
            }
            set
            {
                this.SetByte(value,20);
                // The section is resized to fit the header, the name and one terminator. A length
                // of 10 gives 32 bytes.
                this.SetDataSectionFixedSize(InitFileTransferCommandParser.MinDataLen + value + 1);
            }  
        }
        public string FileName
        {
            get
            {
                // Reads exactly FileNameLength bytes starting at offset 21; the terminator byte
                // after them is not included.
                return this.GetString(InitFileTransferCommandParser.MinDataLen, this.FileNameLength);
            }
            set
            {
                // The length must be set first, because its setter resizes the data section.
                // SetString then writes the name plus one byte: "abc" gives a length of 3, a
                // 25-byte section, and bytes 21 to 24 written.
                this.FileNameLength = (byte)value.Length;
                this.SetString(value, InitFileTransferCommandParser.MinDataLen, this.FileNameLength + 1);
            }
        }
		
		/// <summary>
		/// Normal Commands require a response approx 1/3 of all commands do not
		/// </summary>
		public override bool ExpectResponse 
		{
			get
			{
				return true;
			}
		}
		#endregion

		#region static methods
			public static int IsCompatible(DrarorenPacket packet)
			{
				int iDerivationLevel = 0;
				// IsFixedLength is false here, so the exact size is checked separately. The length
				// byte at offset 20 fixes the body at 21 + length + 1 bytes, so a length of 10
				// needs a 32-byte body.
				if (IsCompatible(packet, SubMessageType, InitFileTransferCommandParser.MinDataLen, IsFixedLength) && packet.DataLength == (InitFileTransferCommandParser.MinDataLen + packet.DataSection[20] + 1))
				{
					//Derivation level is the the distance away from the base class (DrarorenMessageParser)
					iDerivationLevel = DrarorenMessageParser.GetParserDerivationLevel(typeof(InitFileTransferCommandParser));
				}

				return iDerivationLevel;
			}
		#endregion
		#region Helper Functions


		public static eGeneralMessageTypes SubMessageType
		{
			get
			{
				return eGeneralMessageTypes.InitFileTransfer;
			}
		}

		public static bool IsFixedLength
		{
			get
			{
				return false;
			}
		}
		#endregion
	}
}
