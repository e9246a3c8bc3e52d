/*
 * Request parser for the GetSettings subtype with no fields of its own; it always expects a
 * response. IsCompatible accepts fixed-length packets checked against a 4-byte length. The minimum
 * data length used when building one is left to the base class.
 */
using DeviceInfo;
using TaldeTro.AvDrarorenProtocol;
using TaldeTro.RenvaVex;

namespace TaldeTro.RenvaVex.GeneralCommandParsers
	{
	/// <summary>
	/// Summary description for GetSettingsCommandParser.
	/// </summary>
	public class GetSettingsCommandParser : GeneralMessageParser
		{
		public GetSettingsCommandParser(DrarorenPacket Packet) : base (Packet)
			{
			}

		#region Abstract Class implementations

		protected override eGeneralMessageTypes GetSubType()
			{
			return GetSettingsCommandParser.SubMessageType;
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
		public static int IsCompatible (DrarorenPacket packet)
			{
			int iDerivationLevel = 0;
			// The literal 4 is the length handed to the shared compatibility check, used here
			// instead of a named constant.
			if (IsCompatible(packet, GetSettingsCommandParser.SubMessageType, 4, GetSettingsCommandParser.IsFixedLength))
				{
				//Derivation level is the the distance away from the base class (DrarorenMessageParser)
				iDerivationLevel = DrarorenMessageParser.GetParserDerivationLevel(typeof(GetSettingsCommandParser));
				}

			return iDerivationLevel;
			}
        #endregion

		#region Helper Functions

		public static eGeneralMessageTypes SubMessageType
			{
			get
				{
				return eGeneralMessageTypes.GetSettings;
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
