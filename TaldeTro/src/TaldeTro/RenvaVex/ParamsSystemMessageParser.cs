/*
 * Views an eGetParamsSystem Draroren packet as three fixed-width text fields: UserId at offsets
 * 0–30, CompanyId at 31–61 and SoftwareVersion at 62–73. A packet that arrives with no data is
 * grown to the 278-byte minimum so the setters have room; bytes past offset 73 are neither read
 * nor written here. IsCompatible reports this type's derivation level for packets of that type
 * that pass the fixed-length 278-byte check, and 0 otherwise.
 */
namespace TaldeTro.RenvaVex
{
    /// <summary>
    /// wrapper around an Draroren Packet to get easy to understand messages
    /// </summary>
	public class ParamsSystemMessageParser : DrarorenMessageParser 
	{
        private const int MinDataLen = 278;

		public ParamsSystemMessageParser(AvDrarorenProtocol.DrarorenPacket Packet):base(Packet)
		{
			// Only an empty packet is resized; a packet that already holds data keeps its length.
			if(Packet.DataLength == 0)
			{
				SetDataSectionMinimumSize(GetMinimumDataLen()) ;
			}
		}

		public override AvDrarorenProtocol.DrarorenPacket.PacketType GetMessageType()
		{
			return MessageType ;
		}

        protected override int GetMinimumDataLen()
        {
            return MinDataLen;
        }

        public string UserId
        {
            get
            {
                return GetString(0, 31);
            }
            set
            {
                this.SetString(value, 0, 31);
            }
        }

        public string CompanyId
        {
            get
            {
                return GetString(31, 31);
            }
            set
            {
                this.SetString(value, 31, 31);
            }
        }

        public string SoftwareVersion
        {
            get
            {
                return GetString(62, 12);
            }
            set
            {
                this.SetString(value, 62, 12);
            }
        }

		public static int IsCompatible(AvDrarorenProtocol.DrarorenPacket packet)
		{
            int iResult = 0;
			if(DrarorenMessageParser.IsCompatible(packet, MessageType, MinDataLen, IsFixedLength)) 
			{
				iResult = GetParserDerivationLevel(typeof(ParamsSystemMessageParser)) ;
			}

			return iResult ;
		}

		public static AvDrarorenProtocol.DrarorenPacket.PacketType MessageType
		{
			get
			{
				return AvDrarorenProtocol.DrarorenPacket.PacketType.eGetParamsSystem ;
			}
		}

		public static bool IsFixedLength
		{
			get
			{
				return true ;
			}
		}
    }
}
