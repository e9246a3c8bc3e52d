/*
 * Request parser for the GetTemperature subtype with no fields of its own; it always expects a
 * response. It matches fixed-length packets checked against a 4-byte length and leaves the minimum
 * data length used for building to its base class.
 */
using DeviceInfo.AT2000;
using TaldeTro.AvDrarorenProtocol;
using TaldeTro.RenvaVex;

namespace TaldeTro.RenvaVex.GeneralCommandParsers
{
	/// <summary>
	/// Summary description for GetTemperatureCommandParser.
	/// </summary>
	public class GetTemperatureCommandParser : GeneralMessageParser
	{
		#region Contructors

		public GetTemperatureCommandParser(DrarorenPacket Packet) : base(Packet)
		{
		}
		#endregion

		#region Abstract Class implementations

		protected override eGeneralMessageTypes GetSubType()
		{
			return GetTemperatureCommandParser.SubMessageType;
		}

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
			// GetTemperatureMessageParser uses the same subtype with an 8-byte length. Within
			// these checks, length is what separates the request from the reply.
			if (IsCompatible(packet, GetTemperatureCommandParser.SubMessageType, 4, GetTemperatureCommandParser.IsFixedLength))
			{
				//Derivation level is the the distance away from the base class (DrarorenMessageParser)
				iDerivationLevel = DrarorenMessageParser.GetParserDerivationLevel(typeof(GetTemperatureCommandParser));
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
