/*
 * Maps one simple-channel record onto fixed offsets of its data block, so each property reads or
 * writes its bytes directly with no cached copy. Fields are packed back to back from offset 4: a
 * type byte, a 10-byte number, a 42-byte name, a 32-bit center frequency at 57, a 16-bit
 * modulation at 61, an annex byte at 63 and a 32-bit bandwidth at 64, ending at offset 68. The
 * attributes pair stored enum values with display captions and set captions, units and number
 * formats. The text encoding given to the constructor is used for both strings and is passed on to
 * instances made by CreateNewInstance.
 */
using System;
using ObroTo.Attributes;
using ObroTo.Storage;
using static SystemFile.AvType;

namespace SystemFile
{
	public class AvSimpleChannel : JalsaFenData
	{
		#region ChannelType Enumeration

		/// <summary>
		/// The numeric values are what gets stored in the byte at offset 4, so renumbering them
		/// would change how existing records read back.
		/// </summary>
		public enum ChannelType
		{
			Docsis 				= 0,            // Docsis
			LowAnalogPilot 		= 1,            // Low Analog Channel with pilot
			LowDigitalPilot 	= 2,			// Low Digital Channel with pilot
			HighAnalogPilot 	= 3,            // High Analog Channel with pilot
			HighDigitalPilot 	= 4,			// High Digital Channel with pilot
		}

		#endregion
		#region Public Constructors

		public AvSimpleChannel()
		{
		}

		public AvSimpleChannel(System.Text.Encoding enc) : base(enc)
		{
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Each caption matches the enum value at the same index in the second array, so the two
		/// arrays must be edited together.
		/// </summary>
		[ColumnAttribute("Type", 220, 2)]
		[CaptionValueList(new string[] {"Docsis",
								 "Low Analog Pilot",
									"Low Digital Pilot",
									"High Analog Pilot",
									"High Digital Pilot"} ,
									new object[] {ChannelType.Docsis,  
									ChannelType.LowAnalogPilot,
									ChannelType.LowDigitalPilot,
									ChannelType.HighAnalogPilot,
									ChannelType.HighDigitalPilot} )]
		public ChannelType Type
		{
			// The stored byte is cast without checking, so a stored 7 yields an enum value with no
			// name rather than an error.
			get {return (ChannelType)DataBlock.GetByte(4);}
			set {DataBlock.SetByte(4, (byte)value);}
		}

		[Modifier(typeof(string), "", 1, 4)]
		[ColumnAttribute("Number", 110, 1)]
		public string Number
		{
			// The number takes bytes 5 to 14 and the name starts right after at 15, so widening
			// one field shifts every offset after it.
			get {return DataBlock.GetString(5, 10, TextEncoding);}
			set {DataBlock.SetString(5, value, 10, TextEncoding);}
		}

		[Modifier(typeof(string), "", 1, 20)]
		public string Name
		{
			// Covers bytes 15 to 56, and the center frequency begins at 57, directly after this
			// span.
			get {return DataBlock.GetString(15, 42, TextEncoding);}
			set {DataBlock.SetString(15, value, 42, TextEncoding);}
		}

		[HzToMHz()]
		[Caption("Center Frequency")]
		[Unit("Megahertz", "MHz")]
		[Format(ObroTo.Attributes.FormatAttribute.DefaultFormats.F2)]
		public uint CenterFrequency
		{
			get {return DataBlock.GetUInt32(57);}
			set {DataBlock.SetUInt32(57, value);}
		}

		[CaptionValueList(
			new string [] 
			{
				"Unknown",
				"Qam 16",
				"Qam 32",
				"Qam 64",
				"Qam 128",
				"Qam 256",
				"Qam 8Vsb",
				"Qpsk",
				"Qpr",
				"Fsk",
				"Bpsk",
				"CW",
				"FM",
				"CDMA",
				"NTSC",
				"PAL-B",
				"PAL-G/H",
				"PAL-I",
				"PAL-M",
				"PAL-N",
				"SECAM-B",
				"SECAM-G/H",
				"SECAM-K/L",
				"OFDM",
				"Digital First",
				"Digital Last",
				"Analog First",
				"Analog Last"
			} ,
			new object[]
			{
				ModulationType.Unknown,
				ModulationType.Qam16,
				ModulationType.Qam32,
				ModulationType.Qam64,
				ModulationType.Qam128,
				ModulationType.Qam256,
				ModulationType.Qam8Vsb,
				ModulationType.Qpsk,
				ModulationType.Qpr,
				ModulationType.Fsk,
				ModulationType.Bpsk,
				ModulationType.Cw,
				ModulationType.Fm,
				ModulationType.Cdma,
				ModulationType.Ntsc,
				ModulationType.Pal_b,
				ModulationType.Pal_gh, 
				ModulationType.Pal_i,  
				ModulationType.Pal_m,
				ModulationType.Pal_n,
				ModulationType.Secam_b, 
				ModulationType.Secam_gh, 
				ModulationType.Secam_kl, 
				ModulationType.Ofdm, 
				ModulationType.Qpsk, 
				ModulationType.Cdma, 
				ModulationType.Ntsc, 
				ModulationType.Secam_kl, 
			} )]
		
		public ModulationType Modulation 
		{
			// Read as two bytes at 61 and 62, unlike the one-byte type and annex fields; the
			// setter keeps only the low 16 bits of the value.
			get {return (ModulationType)DataBlock.GetUInt16(61);}
			set {DataBlock.SetUInt16(61, (UInt16)value);}
		}

		[CaptionValueList(new string[]
		{
			"None",
			"A",
			"B",
			"C",
			"D",
			"USG",
		},
		new object[]
		{
			J83AnnexType.None,
			J83AnnexType.A,
			J83AnnexType.B,
			J83AnnexType.C,
			J83AnnexType.D,
			J83AnnexType.USG,
		})]
		[Caption("J83 Annex")]
		public J83AnnexType J83Annex
		{
			get {return (J83AnnexType)DataBlock.GetByte(63);}
			set {DataBlock.SetByte(63, (byte)value);}
		}

		[HzToMHz()]
		[Caption("Bandwidth")]
		[Unit("Megahertz", "MHz")]
		[Format(ObroTo.Attributes.FormatAttribute.DefaultFormats.F2)]
		public uint Bandwidth
		{
			get {return DataBlock.GetUInt32(64);}
			set {DataBlock.SetUInt32(64, value);}
		}

		[Visible(false)]
		public override BlockType BlockType {get {return BlockType.SimpleChannel;}}
		#endregion Public Properties
		
		public override JalsaFenData CreateNewInstance()
		{
			// The new instance keeps this record's text encoding, so its strings are encoded and
			// decoded the same way.
			return new AvSimpleChannel(TextEncoding);
		}
	}
}
