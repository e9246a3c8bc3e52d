/*
 * Reply parser for the GetTemperature subtype: a fixed 8-byte body with two signed 16-bit
 * readings, internal at offset 4 and external at offset 6. The values pass through as stored, with
 * no scaling here.
 */
using TaldeTro.AvDrarorenProtocol;
using TaldeTro.RenvaVex;

namespace TaldeTro.RenvaVex.GeneralCommandParsers
{
	/// <summary>
	/// Summary description for GetTemperatureMessageParser.
	/// </summary>
	public class GetTemperatureMessageParser : GeneralMessageParser
	{
		/// <summary>
		/// The external reading ends at offset 7, so 8 bytes is the whole body.
		/// </summary>
		private const int MinDataLen = 8;
		public GetTemperatureMessageParser(DrarorenPacket Packet) : base(Packet)
		{
		}
		#region Abstract Class implementations

		protected override int GetMinimumDataLen()
		{
			return GetTemperatureMessageParser.MinDataLen;
		}

		protected override eGeneralMessageTypes GetSubType()
		{
			return GetTemperatureMessageParser.SubMessageType;
		}
		#endregion

		#region Properties
		/// <summary>
		/// The reading is signed, so values below zero come through as negative numbers.
		/// </summary>
		public short InternalTemperature
		{
			get
			{
				return GetShort(4);
			}
			set
			{
				SetShort(value, 4);
			}
		}

		public short ExternalTemperature
		{
			get
			{
				return GetShort(6);
			}
			set
			{
				SetShort(value, 6);
			}
		}
		#endregion

		#region static methods
		/// <summary>
		/// Nonzero only when the packet has the GetTemperature subtype and passes the fixed 8-byte
		/// check.
		/// </summary>
		public static int IsCompatible(DrarorenPacket packet)
		{
			int iDerivationLevel = 0;
			if (IsCompatible(packet, GetTemperatureMessageParser.SubMessageType, GetTemperatureMessageParser.MinDataLen, GetTemperatureMessageParser.IsFixedLength))
			{
				//Derivation level is the the distance away from the base class (DrarorenMessageParser)
				iDerivationLevel = DrarorenMessageParser.GetParserDerivationLevel(typeof(GetTemperatureMessageParser));
			}

			return iDerivationLevel;
		}
		#endregion

		#region Helper Functions

		public static eGeneralMessageTypes SubMessageType
		{
			get
			{
				return eGeneralMessageTypes.GetTemperature;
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
