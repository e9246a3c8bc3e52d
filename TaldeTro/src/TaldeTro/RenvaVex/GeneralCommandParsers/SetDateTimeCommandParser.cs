/*
 * Holds a date and time as seven fields in the data section: a ushort year at 4, then one byte
 * each at 6 through 11 for month, day, hour, minute, second and a count of 10 ms units. tDateTime
 * converts between those bytes and a DateTime. GetDateTimeMessageParser derives from this class to
 * reuse the same layout.
 */
using System;
using TaldeTro.AvDrarorenProtocol;

namespace TaldeTro.RenvaVex.GeneralCommandParsers
{
	public class SetDateTimeCommandParser : GeneralMessageParser 
	{
		/// <summary>
		/// Covers offsets 0 to 11, ending at the byte read by HundredsOfSeconds.
		/// </summary>
		const int MinDataLen = 12;

		public SetDateTimeCommandParser(AvDrarorenProtocol.DrarorenPacket Packet)
			: base(Packet)
		{
		}

		protected override int GetMinimumDataLen()
		{
			return SetDateTimeCommandParser.MinDataLen;
		}

		protected override eGeneralMessageTypes GetSubType()
		{
			return SetDateTimeCommandParser.SubMessageType;
		}

		public ushort Year
		{
			get
			{
				return GetUShort(4);
			}
			set
			{
				SetUShort(value,4);
			}
		}

		public byte Month
		{
			get
			{
				return GetByte(6);
			}
			set
			{
				SetByte(value,6);
			}
		}

		public byte Day
		{
			get
			{
				return GetByte(7);
			}
			set
			{
				SetByte(value,7);
			}
		}

		public byte Hour
		{
			get
			{
				return GetByte(8);
			}
			set
			{
				SetByte(value,8);
			}
		}

		public byte Minute
		{
			get
			{
				return GetByte(9);
			}
			set
			{
				SetByte(value,9);
			}
		}

		public byte Second
		{
			get
			{
				return GetByte(10);
			}
			set
			{
				SetByte(value,10);
			}
		}

		public byte HundredsOfSeconds
		{
			get
			{
				return GetByte(11);
			}
			set
			{
				SetByte(value,11);
			}
		}
        
        public DateTime tDateTime
        {
            get
            {
                // Rebuilds milliseconds as the byte times 10, so 42 gives 420 ms. The DateTime
                // constructor throws ArgumentOutOfRangeException for out-of-range bytes, such as
                // month 0 or a count of 100 or more (1000 ms). The result has
                // DateTimeKind.Unspecified.
                DateTime returnValue = new DateTime(Year,Month,Day,Hour,Minute,Second,(HundredsOfSeconds*10));
                return returnValue;
            }
            set
            {
                // Integer division drops precision below 10 ms: 999 ms stores 99 and reads back as
                // 990 ms. Every DateTime component fits its target type, since years run from 1 to
                // 9999.
                HundredsOfSeconds = (byte)(value.Millisecond / 10);
                Second = (byte)value.Second;
                Minute = (byte)value.Minute;
                Hour = (byte)value.Hour;
                Day = (byte)value.Day;
                Month = (byte)value.Month;
                Year = (ushort)value.Year;
            }
        }

		public static new int IsCompatible(AvDrarorenProtocol.DrarorenPacket packet)
		{
			int returnValue = 0;
			if(GeneralMessageParser.IsCompatible(packet,SetDateTimeCommandParser.SubMessageType,MinDataLen,IsFixedLength))
			{
				returnValue = DrarorenMessageParser.GetParserDerivationLevel(typeof(SetDateTimeCommandParser));
			}
			return returnValue;
		}

		public new static eGeneralMessageTypes SubMessageType
		{
			get
			{
				return eGeneralMessageTypes.SetDateTime;
			}
		}

		public new static bool IsFixedLength
		{
			get
			{
				return true;
			}
		}
	}
}
