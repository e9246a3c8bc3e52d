/*
 * Parser for GetSettings messages that holds no settings, although it is built on
 * SetSettingsCommandParser. BaseSettings reads as null and ignores writes, the mode is
 * AT2000_Undefined, and the body is variable length with a 5-byte minimum. GetSettings packets
 * that also pass HUMSettingsMessageParser's 36-byte fixed-length check get a derivation level one
 * higher from that class than it gives its own subtype.
 */
using DeviceInfo.AT2000;
using TaldeTro.AvDrarorenProtocol;
using TaldeTro.RenvaVex;
using BrariLin;

namespace TaldeTro.RenvaVex.GeneralCommandParsers
{
	/// <summary>
	/// Summary description for GetSettingsMessageParser.
	/// </summary>
	public class GetSettingsMessageParser : SetSettingsCommandParser
    {
		private const int MinGetSettingsDataLen = 5;
        public GetSettingsMessageParser(DrarorenPacket Packet) : base (Packet)
        {
        }

		#region Abstract Class implementations

		/// <summary>
		/// Returns the undefined mode. A mode-specific subclass such as HUMSettingsMessageParser
		/// returns its own mode instead.
		/// </summary>
		protected override eAT2000Modes GetMode()
        {
			return eAT2000Modes.AT2000_Undefined;
        }

		protected override int GetMinimumDataLen()
        {
			return MinGetSettingsDataLen;
        }

		protected override eGeneralMessageTypes GetSubType()
        {
			return GetSettingsMessageParser.SubMessageType;
        }
		#endregion 

        #region static methods
        public static int IsCompatible (DrarorenPacket packet)
        {
            int iDerivationLevel = 0;
			if (IsCompatible(packet, GetSettingsMessageParser.SubMessageType, MinGetSettingsDataLen, GetSettingsMessageParser.IsFixedLength))
            {
                //Derivation level is the the distance away from the base class (DrarorenMessageParser)
				iDerivationLevel = DrarorenMessageParser.GetParserDerivationLevel(typeof(GetSettingsMessageParser));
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
                return false;
            }
        }
        #endregion

        #region virtual members of SetSettingsCommandParser

        /// <summary>
        /// The getter returns null and the setter does nothing. Code using the base settings slot
        /// therefore gets nothing from this parser and cannot store anything in it.
        /// </summary>
        public override IBaseSettings BaseSettings
        {
            get
            {
                //GetSettings does not have any settings
                return null;
            }
            set
            {
                //Cannot set anything on a GetSettingsCommand
            }
        }
        #endregion
    }
}
