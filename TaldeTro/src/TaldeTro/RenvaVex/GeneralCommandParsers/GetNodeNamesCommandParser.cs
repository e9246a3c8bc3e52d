/*
 * Request parser for node names with a fixed 7-byte body: a transfer-method flag at offset 3, a
 * 16-bit first node number at 4 and an ordering flag at 6. It always expects a response.
 * IsCompatible returns its derivation level only for GetNodeNames packets that pass the fixed
 * 7-byte check.
 */
using TaldeTro.AvDrarorenProtocol;
using TaldeTro.RenvaVex;

namespace TaldeTro.RenvaVex.GeneralCommandParsers
{
	/// <summary>
	/// Summary description for GetNodeNamesCommandParser.
	/// </summary>
	public class GetNodeNamesCommandParser : GeneralMessageParser
	{
		private const int MinDataLen = 7;

		#region Contructors

		public GetNodeNamesCommandParser(DrarorenPacket Packet) : base(Packet)
		{
		}
		#endregion

		#region Abstract Class implementations

		protected override int GetMinimumDataLen()
		{
			return GetNodeNamesCommandParser.MinDataLen;
		}

		protected override eGeneralMessageTypes GetSubType()
		{
			return GetNodeNamesCommandParser.SubMessageType;
		}

		public override bool ExpectResponse
		{
			get
			{
				return true;
			}
		}
		#endregion 

		#region properties

		/// <summary>
		/// GetNodeNamesMessageParser reads this flag back to choose how names are laid out in a
		/// reply. False means fixed 14-byte records; true means variable names each followed by one
		/// terminator byte.
		/// </summary>
		public bool NewTransferMethod
		{
			get
			{
				return GetBool(3);
			}
			set
			{
				SetBool(value, 3);
			}
		}

		/// <summary>
		/// Occupies offsets 4 and 5, right after the flag at 3.
		/// </summary>
		public ushort FirstRequestedNode
		{
			get
			{
				return GetUInt16(4);
			}
			set
			{
				SetUInt16(value, 4);
			}
		}

		public bool AlplaOrder
		{
			get
			{
				return GetBool(6);
			}
			set
			{
				SetBool(value, 6);
			}
		}

		#endregion

		#region static methods
		public static int IsCompatible(DrarorenPacket packet)
		{
			int iDerivationLevel = 0;
			if (IsCompatible(packet, GetNodeNamesCommandParser.SubMessageType, GetNodeNamesCommandParser.MinDataLen, GetNodeNamesCommandParser.IsFixedLength))
			{
				//Derivation level is the the distance away from the base class (DrarorenMessageParser)
				iDerivationLevel = DrarorenMessageParser.GetParserDerivationLevel(typeof(GetNodeNamesCommandParser));
			}

			return iDerivationLevel;
		}
		#endregion

		#region Helper Functions

		public static eGeneralMessageTypes SubMessageType
		{
			get
			{
				return eGeneralMessageTypes.GetNodeNames;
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
}
