namespace SystemFile
{
	/// <summary>
	/// Types that can be used for testing.
	/// </summary>
	public class AvType
	{
		/// <summary>
		/// These are the available units that data can use.
		/// </summary>
		public enum UnitType
		{
			None = 0,
			dB = 1,
			dBmV = 2,
			dBuV = 3,
			Hz = 4,
			MHz = 5,
			bps = 6,
			uSec = 7,
			mSec = 8,
			Sec = 9,
			hours = 10,
			minutes = 11,
			IRE = 12,
			Deg = 13,
			V = 14,
			mV = 15,
		}

		/// <summary>
		/// These are the available data types
		/// </summary>
		public enum DataType
		{
			None = 0,
			TypeBool = 1,
			TypeByte = 2,
			TypeUInt = 3,
			TypeUInt16 = 4,
			TypeUInt32 = 5,
			TypeUInt64 = 6,
			TypeFloat = 7,
			TypeString = 8,
			TypeInt = 9,
		}
		
		/// <summary>
		/// System can be at the CM or AT.
		/// </summary>
		public enum ModelType
		{
			CM,
			AT
		}

		/// <summary>
		/// Modulation of a channel.
		/// </summary>
		public enum ModulationType
		{
			Qpsk = 0,
			/// <summary>
			/// Digital_First and Digital_Last mark the digital range 0 to 12, so a new digital type
			/// must go inside it or move Digital_Last.
			/// </summary>
			Digital_First = Qpsk,
			Qam64 = 1,
			Qam128 = 2,
			Qam256 = 3,
			Qam16 = 4,
			Qam32 = 5,
			Qpr = 6,
			Fsk = 7,
			Bpsk = 8,
			Cw = 9,
			Qam8Vsb = 10,
			Fm = 11,
			Cdma = 12,
			Digital_Last = Cdma,
			
			Ntsc = 100,
			/// <summary>
			/// Analog_First and Analog_Last mark the analog range 100 to 108.
			/// </summary>
			Analog_First = Ntsc,
			Pal_b = 101,
			Pal_gh = 102,
			Pal_i = 103,
			Pal_m = 104,
			Pal_n = 105,
			Secam_b = 106,
			Secam_gh = 107,
			Secam_kl = 108,
			Analog_Last = Secam_kl,

			Ofdm = 200,
			Other_First = Ofdm,
			/// <summary>
			/// The Other range holds only Ofdm (200).
			/// </summary>
			Other_Last = Ofdm,

			Unknown = 300,

			/// <summary>
			/// Qam16Vsb (999) lies outside every First/Last range.
			/// </summary>
			Qam16Vsb = 999,
		}

		public enum J83AnnexType
		{
			Annex_First = 0,
			/// <summary>
			/// A shares the value 0 with Annex_First.
			/// </summary>
			A = 0,
			B = 1,
			C = 2,
			/// <summary>
			/// D and USG (98 and 99) lie above NoMore, which marks 4 as the end of the range.
			/// </summary>
			D = 98,
			USG = 99,
			None = 3,
			NoMore = 4
		}

		public AvType()
		{
		}

		public enum BlockType
		{
			None = -1,
			System = 0,
			ChannelPlan = 1,
			Channel = 2,
			/// <summary>
			/// ChannelOther is 10 even though it is listed among 2 to 4; the numbers, not the order
			/// of the list, set the values.
			/// </summary>
			ChannelOther = 10,
			ChannelDigital = 3,
			ChannelAnalog = 4,
			Location = 5,
			ChannelTest = 6,
			SystemTest = 7,
			SimpleChannel = 8,
			Setup = 9,
		}
	}
}
