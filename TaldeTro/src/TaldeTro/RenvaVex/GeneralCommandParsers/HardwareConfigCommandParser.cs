/*
 * Request parser for the GetHardwareConfig subtype with no fields of its own; it always expects a
 * response. It matches fixed-length packets checked against a 4-byte length.
 * HardwareConfigMessageParser handles the 736-byte reply of the same subtype.
 */
using TaldeTro.AvDrarorenProtocol;
using TaldeTro.RenvaVex;
using DeviceInfo;

namespace TaldeTro.RenvaVex.GeneralCommandParsers
{
	/// <summary>
	/// Summary description for HardwareConfigCommandParser.
	/// </summary>
	public class HardwareConfigCommandParser : GeneralMessageParser
	{
		public HardwareConfigCommandParser(DrarorenPacket Packet) : base (Packet)
			{
			}

		#region Abstract Class implementations

		protected override eGeneralMessageTypes GetSubType()
			{
			return HardwareConfigCommandParser.SubMessageType;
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
			// Returns 0 for any packet that fails the subtype, length or fixed-length test, and
			// this class's derivation level otherwise.
			if (IsCompatible(packet, HardwareConfigCommandParser.SubMessageType, 4, HardwareConfigCommandParser.IsFixedLength))
			{
				//Derivation level is the the distance away from the base class (DrarorenMessageParser)
				iDerivationLevel = DrarorenMessageParser.GetParserDerivationLevel(typeof(HardwareConfigCommandParser));
			}

			return iDerivationLevel;
		}
		#endregion

		#region Helper Functions

		public static eGeneralMessageTypes SubMessageType
		{
			get
			{
				return eGeneralMessageTypes.GetHardwareConfig;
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
