/*
 * Reply parser for the GetHardwareConfig subtype with a fixed 736-byte body. It exposes three
 * 20-byte strings starting at offset 4, a QAM option code at 376, a maximum-frequency code at 496
 * and a 32-bit QAM compatibility bit field at 497. Two methods turn the codes into display text,
 * and nested types describe the bit flags and code values.
 */
using TaldeTro.AvDrarorenProtocol;
using TaldeTro.RenvaVex;
using DeviceInfo;

namespace TaldeTro.RenvaVex.GeneralCommandParsers
{
	/// <summary>
	/// Summary description for HardwareConfigMessageParser.
	/// </summary>
	public class HardwareConfigMessageParser : GeneralMessageParser
	{
		/// <summary>
		/// The fields read here end at offset 500, inside the 736-byte body; the bytes between and
		/// after them are not interpreted by this class.
		/// </summary>
		private const int MinDataLen = 736;

		public HardwareConfigMessageParser(DrarorenPacket Packet) : base(Packet)
		{
		}
		#region Abstract Class implementations

		protected override int GetMinimumDataLen()
		{
			return HardwareConfigMessageParser.MinDataLen;
		}

		protected override eGeneralMessageTypes GetSubType()
		{
			return HardwareConfigMessageParser.SubMessageType;
		}
		#endregion

		#region Properties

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

		public string SystemSerialNumber
		{
			get
			{
				return GetString(24, 20);
			}
			set
			{
				SetString(value, 24, 20);
			}
		}

		public string SystemCalibrationDate
		{
			get
			{
				return GetString(44, 20);
			}
			set
			{
				SetString(value, 44, 20);
			}
		}

		public short QamOptionType
			{
			get
				{
				return GetShort(376);
				}

			set
				{
				SetShort(value, 376);
				}
			}

		public short QamOptionSerialNumber
			{
			get
				{
				return GetShort(376);
				}

			set
				{
				SetShort(value, 376);
				}
			}

		/// <summary>
		/// Four bytes at 497 to 500, straight after the frequency byte at 496. The getter widens
		/// the signed 32-bit value to long, and the setter casts back to int, so values outside the
		/// int range do not survive.
		/// </summary>
		public long QamStandardCompatibility 
			{
			get
				{
				return GetInt32(497);
				}

			set
				{
				SetInt32((int)value, 497);
				}
			}

		public byte MaximumFrequency		// byte
			{
			get
				{
				return GetByte(496);
				}
				
			set
				{
				SetByte(value, 496);
				}
			}

		#endregion

		public string GetMaximumFrequency()
			{
			// Codes are tenths of a GHz. 0 is treated like 10, so an unset byte reads as "1.0
			// Ghz"; any code other than 0, 10 or 15 gives "Unknown".
			switch (MaximumFrequency)
				{
				case 0:
				case (byte)enumFrequency.MHZ_10:
					{
					return "1.0 Ghz";
					}

				case (byte)enumFrequency.MHZ_15:
					{
					return "1.5 Ghz";
					}

				default:
					{
					return "Unknown";
					}
				}
			}

		public string GetQamModuleName()
			{
			// The signed field is reinterpreted as unsigned, so a negative value becomes a large
			// code that falls to "Unknown". Codes 0 to 3 map to the four names.
			switch ((ushort)QamOptionType)
				{
				case (ushort)enumQamModuleName.NONE:
					{
					return "None";
					}

				case (ushort)enumQamModuleName.TELSEY:
					{
					return "Telsey";
					}

				case (ushort)enumQamModuleName.DRAROREN:
					{
					return "Draroren";
					}

				case (ushort)enumQamModuleName.DRAROREN_MPEG:
					{
					return "Draroren MPEG";
					}

				default:
					{
					return "Unknown";
					}
				}
			}


		#region static methods
		public static int IsCompatible(DrarorenPacket packet)
		{
			int iDerivationLevel = 0;
			if (IsCompatible(packet, HardwareConfigMessageParser.SubMessageType, HardwareConfigMessageParser.MinDataLen, HardwareConfigMessageParser.IsFixedLength))
			{
				//Derivation level is the the distance away from the base class (DrarorenMessageParser)
				iDerivationLevel = DrarorenMessageParser.GetParserDerivationLevel(typeof(HardwareConfigMessageParser));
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

		/// <summary>
		/// Holds one compatibility bit field; IsValid tests the 0x01 bit through IsCompatible.
		/// </summary>
		public class QamCompatibility
			{
				private int mFlags = 0;

			private QamCompatibility (int bitField)
				{
				mFlags = bitField;
				}

			public bool IsValid
				{
				get
					{
					return IsCompatible((int)QamCompatibilityFlag.IsValid);
					}
				}


			/// <summary>
			/// True only when every bit of flagSet is also set in the field. A field of 0x05 passes
			/// 0x04 but fails 0x06, and a flagSet of 0 passes any field.
			/// </summary>
			public bool IsCompatible (int flagSet)
				{
				return ((flagSet & mFlags) == flagSet);
				}
			}

		/// <summary>
		/// One bit per flag, so several can be combined into one flagSet. Bit 0x01 marks the field
		/// as valid and the other bits name QAM variants.
		/// </summary>
		public enum QamCompatibilityFlag : int
			{
			IsValid = 0x01,
			Q64A = 0x02,
			Q256A = 0x04,
			Q64B = 0x08,
			Q256B = 0x10,
			Q64C = 0x20,
			Q256C = 0x40,
			Q16UP = 0x80
			}

		/// <summary>
		/// MaximumFrequency codes: tenths of a GHz.
		/// </summary>
		public enum enumFrequency : byte
			{
			MHZ_10 = 10,
			MHZ_15 = 15
			}

		/// <summary>
		/// QamOptionType codes: the QAM module fitted, none being 0.
		/// </summary>
		public enum enumQamModuleName : ushort
			{
			NONE = 0,
			TELSEY,
			DRAROREN,
			DRAROREN_MPEG
			}
		#endregion
	}
}
