namespace TaldeTro.RenvaVex
{
	/// <summary>
	/// Summary description for NIBaseParser.
	/// </summary>
	public class NIBaseParser : DrarorenMessageParser
	{
		public NIBaseParser(TaldeTro.AvDrarorenProtocol.DrarorenPacket Packet) : base (Packet)
		{
			// This will assure that the packet is intialize with default data
			if (m_Packet.DataLength == 0)
			{
				SetDataSectionMinimumSize(GetMinimumDataLen ()) ;
				// New outgoing NI packets default to sub-command 0x1001 in bytes 2-3; this also
				// makes DataLength nonzero before derived constructors run.
				SubCommand = 0x1001;
			}
		}

		#region Abstract override from DrarorenMessageParser
		public override TaldeTro.AvDrarorenProtocol.DrarorenPacket.PacketType GetMessageType ()
		{
			return MessageType ;
		}
		#endregion Abstract override from DrarorenMessageParser

		#region Virtual override from DrarorenMessageParser
		protected override int GetMinimumDataLen ()
		{
			return MinNIDataLen;
		}
		#endregion Virtual override from DrarorenMessageParser

		// Number of byte for the head of the NI Message.
		const int MinNIDataLen = 5;

		/// <summary>
		/// This unsigned short describe the NI SubCommand.
		/// </summary>
		public ushort SubCommand
		{
			get
			{
				return GetUShort (2);
			}
			set
			{
				SetUShort (value, 2);
			}
		}

		/// <summary>
		/// This byte describe the NI State.
		/// </summary>
		public NIState State
		{
			get
			{
				return (NIState) GetByte (4);
			}
			set
			{
				SetByte ((byte)value, 4);
			}
		}

		#region Static public method assessor
		static public int IsCompatible (TaldeTro.AvDrarorenProtocol.DrarorenPacket packet)
		{
			int Retour = 0;
			if (IsCompatible(packet, MessageType, MinNIDataLen, IsFixedLength) == true)
			{
				// The derivation level is determined by the following
				Retour = GetParserDerivationLevel(typeof(NIBaseParser));
			}
			return Retour;
		}

		static public TaldeTro.AvDrarorenProtocol.DrarorenPacket.PacketType MessageType
		{
			get
			{
				return TaldeTro.AvDrarorenProtocol.DrarorenPacket.PacketType.eNI;
			}
		}

		static public bool IsFixedLength
		{
			get
			{
				return false;
			}
		}
		#endregion Static public method assessors

		/// <summary>
		/// This enum describe the different test.
		/// </summary>
		public enum NITests
		{
			Unknown = 0,
			CCN = 0x1,
			CSO = 0x02,
			/// <summary>
			/// Tests are bit flags, so the combined values are ORs of the single tests.
			/// </summary>
			CCNCSO = (CCN | CSO),
			CTB = 0x04,
			CCNCTB = (CCN | CTB),
			CSOCTB = (CSO | CTB),
			CNNCSOCTB = (CCN | CSO | CTB),
		}

		/// <summary>
		/// This enum describe the different Fields.
		/// </summary>
		public enum Fields
		{
			Unknown = 0,
			Field1 = 0x01,
			Field2 = 0x02
		}

		/// <summary>
		/// This enum describe the different NI State.
		/// </summary>
		public enum NIState
		{
			ExecuteInChannel = 0x0,
			RequestUserAction = 0x01,
			DoGatedMeasure = 0x02,
			Completed = 0x05,
		}
	}
}
