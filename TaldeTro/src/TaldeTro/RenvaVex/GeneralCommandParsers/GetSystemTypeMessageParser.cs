/*
 * Parser for the GetServerInfo reply, a fixed 104-byte body. It holds a 20-byte system type string
 * at offset 4 and an 80-byte version string at offset 24. IsHec derives a flag from the type
 * string.
 */
using System;
using TaldeTro.RenvaVex;
using TaldeTro.AvDrarorenProtocol;

namespace TaldeTro.RenvaVex.GeneralCommandParsers
{
	/// <summary>
	/// Summary description for GetSystemTypeMessageParser.
	/// </summary>
	public class GetSystemTypeMessageParser : GeneralMessageParser
	{
		/// <summary>
		/// 4 leading bytes + 20 for the type + 80 for the version = 104.
		/// </summary>
		private const int MinDataLen = 104;
		public GetSystemTypeMessageParser(DrarorenPacket Packet) : base(Packet)
		{
		}
		#region Abstract Class implementations

		protected override int GetMinimumDataLen()
		{
			return GetSystemTypeMessageParser.MinDataLen;
		}

		protected override eGeneralMessageTypes GetSubType()
		{
			return GetSystemTypeMessageParser.SubMessageType;
		}
		#endregion

		#region Properties
        public bool IsHec
        {
            get 
            {
                // Upper-casing first makes the prefix test ignore case, so "hec..." and "HEC..."
                // both match. StartsWith(string) compares using the current culture.
                if (this.SystemType.ToUpper().StartsWith("HEC"))
                {
                    return true;
                }
                return false;
            }
        }

		public string SystemType
		{
			get
			{
				return GetString(4, 20);
			}
			set
			{
				SetString(value, 4, 20);
			}
		}

		public string SystemVersion
		{
			get
			{
				return GetString(24, 80);
			}
			set
			{
				SetString(value, 24, 80);
			}
		}
		#endregion

		#region static methods
		/// <summary>
		/// Returns this parser's derivation level only for fixed-length GetServerInfo packets that
		/// pass the 104-byte check; otherwise it returns 0.
		/// </summary>
		public static int IsCompatible(DrarorenPacket packet)
		{
			int iDerivationLevel = 0;
			if (IsCompatible(packet, GetSystemTypeMessageParser.SubMessageType, GetSystemTypeMessageParser.MinDataLen, GetSystemTypeMessageParser.IsFixedLength))
			{
				//Derivation level is the the distance away from the base class (DrarorenMessageParser)
				iDerivationLevel = DrarorenMessageParser.GetParserDerivationLevel(typeof(GetSystemTypeMessageParser));
			}

			return iDerivationLevel;
		}
		#endregion

		#region Helper Functions

		public static eGeneralMessageTypes SubMessageType
		{
			get
			{
				return eGeneralMessageTypes.GetServerInfo;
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
