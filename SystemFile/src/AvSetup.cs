/*
 * AvSetup reads and writes one setup entry straight in its DataBlock: a 16-bit setup id at offset
 * 4, a one-byte data type at 6 and a text value of up to 60 bytes at 7, encoded with the record's
 * TextEncoding. SetupType names the known ids and carries display attributes such as captions,
 * units, Hz-to-MHz scaling and IP or MAC format validators. No field is cached, so every property
 * get or set goes straight to the block. JalsaFen.LoadChild builds one AvSetup for each setup
 * counted at its own offset 46, passes its encoding, and loads each one from the block reader in
 * turn.
 */
using System;
using ObroTo.Attributes;
using ObroTo.Storage;
using static SystemFile.AvType;

namespace SystemFile
{
	/// <summary>
	/// One setup entry record: a numeric setup id, a data type byte and a text value, stored at
	/// fixed offsets in the block.
	/// </summary>
	public class AvSetup : JalsaFenData
	{
		#region SetupType Enumeration

		/// <summary>
		/// Numeric ids are persisted in the file, so existing values must not be renumbered; add
		/// new entries after 5121.
		/// </summary>
		public enum SetupType
		{
			/// <summary>
			/// Ids run without gaps from 5000 here to 5121 at SweepScanType, 122 entries in all, so
			/// a stored id of 5000 reads back as SystemName.
			/// </summary>
			[Caption("System Name")]
			SystemName 					= 5000,
			[Caption("Channel Plan")]
			ChannelPlan 				= 5001,
			/// <summary>
			/// Date, Time and Speaker carry no Caption attribute, unlike the entries around them.
			/// </summary>
			Date 						= 5002,
			Time 						= 5003,
			Speaker 					= 5004,
			/// <summary>
			/// Unlike PowerdownTimer just below, this entry carries no Unit attribute.
			/// </summary>
			[Caption("Backlight Timer")]
			BacklighTimer 				= 5005,
			/// <summary>
			/// This entry is shown in minutes ("Min").
			/// </summary>
			[Caption("Power Down Timer")] 
			[Unit("Minute", "Min")]
			PowerdownTimer 				= 5006,
			/// <summary>
			/// Displayed as a choice between dBmV (stored false) and dBuV (stored true).
			/// </summary>
			[Caption("Units Of Mesure")]
			[CaptionValueList(new string [] {"dBmV", "dBuV"}, new object[] {false, true})]
			Units 						= 5007,
			/// <summary>
			/// Held in the same 60-byte text field as every other entry; nothing in this class
			/// treats it differently.
			/// </summary>
			[Caption("Setup Password")]
			SetupPassword 				= 5008,
			/// <summary>
			/// The Allow entries run from 5009 to 5021, with one more, AllowUserEdit, at 5091.
			/// </summary>
			[Caption("Allow Channel Table Setup")]
			AllowChanTableSetup 		= 5009,
			[Caption("Allow Limits Setup")]
			AllowLimitSetup 			= 5010,
			[Caption("Allow Modem Setup")]
			AllowModemSetup 			= 5011,
			[Caption("Allow Upstream Setup")]
			AllowUpstreamSetup 			= 5012,
			[Caption("Allow Leakage Setup")]
			AllowLeakageSetup 			= 5013,
			[Caption("Allow Return Pilot Setup")]
			AllowRetPilotSetup 			= 5014,
			[Caption("Allow Realview Setup")]
			AllowRealviewSetup 			= 5015,
			[Caption("Allow Browser Setup")]
			AllowBrowserSetup 			= 5016,
			[Caption("Allow Sweep Setup")]
			AllowSweepSetup 			= 5017,
			[Caption("Allow Analyzer Setup")]
			AllowAnalyzerSetup 			= 5018,
			[Caption("Allow FCC Setup")]
			AllowFCCSetup 				= 5019,
			[Caption("Allow Download Setup")]
			AllowDownloadSetup 			= 5020,
			[Caption("Allow AutoSave Setup")]
			AllowAutoSaveSetup 			= 5021,
			[Caption("Constellation Samples")]
			ConstellationSamples 		= 5022,
			[Caption("AutoDiag Samples")]
			AutoDiagSamples 			= 5023,
			[Caption("Error Display Type")]
			ErrDispType 				= 5024,
			[Caption("Sev. Error Sec Thres.")]
			SevErrSecThreshold 			= 5025,
			[Caption("Docsis Mode")]
			DocsisMode 					= 5026,
			[Caption("PC Emulator")]
			PCEmulator 					= 5027,
			[Caption("Ping FTP Server")]
			PingFTPServer 				= 5028,
			[Caption("Ringing Method")]
			RanginMethod 				= 5029,
			[Caption("User Enter MAC")]
			UserEnterMAC					= 5030,
			[Caption("User Select Docsis")]
			UserSelectDocsis				= 5031,
			[Caption("User Select UCD")]
			UserSelectUCD					= 5032,
			/// <summary>
			/// Only this entry carries the MAC_ADDRESS validator; VoIPFavoriteMAC has no validator
			/// attribute.
			/// </summary>
			[Caption("Favorite MAC")]
			[FormatValidator(FormatValidatorAttribute.FormatValidatorType.MAC_ADDRESS)]
			FavoriteMAC 				= 5033,
			[Caption("Upstream Ping Delay")]
			UpstrmPingDelay 			= 5034,
			[Caption("Ping Packet Size")]
			PingPacketSize 				= 5035,
			[Caption("Ping Address")]
			PingAddress 				= 5036,
			/// <summary>
			/// The entries marked IP_ADDRESS are ThroughputIP, DownloadServerIP, UploadServerIP,
			/// FirmwareUpgradeIP, RealviewIP, VoIPPingAddress, MOSServerIP, CPEStaticIP and
			/// VoIPStaticIP.
			/// </summary>
			[Caption("Throughput IP")]
			[FormatValidator(FormatValidatorAttribute.FormatValidatorType.IP_ADDRESS)]
			ThroughputIP 				= 5037,
			[Caption("Throughput Tx File Length")]
			ThroughputTxFileLength 		= 5038,
			[Caption("Throughput Rx File")]
			ThroughputRxFile 			= 5039,
			[Caption("Throughput User")]
			ThroughputUser 				= 5040,
			[Caption("Throughput Password")]
			ThroughputPassword 			= 5041,
			[Caption("Throughput Port")]
			ThroughputPort 				= 5042,
			[Caption("Throughput Server IP")]
			[FormatValidator(FormatValidatorAttribute.FormatValidatorType.IP_ADDRESS)]
			DownloadServerIP 			= 5043,
			[Caption("Throughput Server User")]
			DownloadServerUser 			= 5044,
			[Caption("Throughput Server Password")]
			DownloadServerPassword 		= 5045,
			[Caption("Download Port")]
			DownloadPort 				= 5046,
			[Caption("Download Via")]
			DownloadVia 				= 5047,
			[Caption("Upload Server IP")]
			[FormatValidator(FormatValidatorAttribute.FormatValidatorType.IP_ADDRESS)]
			UploadServerIP 				= 5048,
			[Caption("Upload Server User")]
			UploadServerUser 			= 5049,
			[Caption("Upload Server Password")]
			UploadServerPassword 		= 5050,
			[Caption("Upload Port")]
			UploadPort 					= 5051,
			[Caption("Upload Via")]
			UploadVia 					= 5052,
			[Caption("Firmware Upgrade IP")]
			[FormatValidator(FormatValidatorAttribute.FormatValidatorType.IP_ADDRESS)]
			FirmwareUpgradeIP 			= 5053,
			[Caption("Firmware Upgrade User")]
			FirmwareUpgradeUser 		= 5054,
			[Caption("Firmware Upgrade Password")]
			FirmwareUpgradePassword 	= 5055,
			[Caption("Firmware Upgrade Port")]
			FirmwareUpgradePort 		= 5056,
			[Caption("Firmware Upgrade Via")]
			FirmwareUpgradeVia 			= 5057,
			[Caption("Realview Location")]
			RealviewLocation 			= 5058,
			[Caption("Realview IP")]
			[FormatValidator(FormatValidatorAttribute.FormatValidatorType.IP_ADDRESS)]
			RealviewIP 					= 5059,
			[Caption("Realview Port")]
			RealviewPort 				= 5060,
			[Caption("Realview M1 Frequency")]
			RealviewM1Frequency 		= 5061,
			[Caption("Realview M1 Bandwidth")]
			RealviewM1Bandwidth 		= 5062,
			[Caption("Realview M1 Detector")]
			RealviewM1Detector 			= 5063,
			[Caption("Realview M2 Frequency")]
			RealviewM2Frequency 		= 5064,
			[Caption("Realview M2 Bandwidth")]
			RealviewM2Bandwidth 		= 5065,
			[Caption("Realview M2 Detector")]
			RealviewM2Detector 			= 5066,
			[Caption("Realview M3 Frequency")]
			RealviewM3Frequency 		= 5067,
			[Caption("Realview M3 Bandwidth")]
			RealviewM3Bandwidth 		= 5068,
			[Caption("Realview M3 Detector")]
			RealviewM3Detector 			= 5069,
			[Caption("Upstream M1 Frequency")]
			UpstreamM1Frequency 		= 5070,
			[Caption("Upstream M1 Bandwidth")]
			UpstreamM1Bandwidth 		= 5071,
			[Caption("Upstream M1 Detector")]
			UpstreamM1Detector 			= 5072,
			/// <summary>
			/// This entry's value is held in Hz and shown in MHz with two decimals; the M1
			/// frequencies carry no such conversion.
			/// </summary>
			[Caption("Upstream M2 Frequency")]
			[Unit("Megahertz", "MHz")]
			[Format(ObroTo.Attributes.FormatAttribute.DefaultFormats.F2)]
			[HzToMHz()]
			UpstreamM2Frequency 		= 5073,
			[Caption("Upstream M2 Bandwidth")]
			UpstreamM2Bandwidth 		= 5074,
			[Caption("Upstream M2 Detector")]
			UpstreamM2Detector 			= 5075,
			/// <summary>
			/// Same Hz-to-MHz display as M2: for example 42000000 is shown as 42.00 MHz.
			/// </summary>
			[Caption("Upstream M3 Frequency")]
			[Unit("Megahertz", "MHz")]
			[Format(ObroTo.Attributes.FormatAttribute.DefaultFormats.F2)]
			[HzToMHz()]
			UpstreamM3Frequency 		= 5076,
			[Caption("Upstream M3 Bandwidth")]
			UpstreamM3Bandwidth 		= 5077,
			[Caption("Upstream M3 Detector")]
			UpstreamM3Detector 			= 5078,
			/// <summary>
			/// None of the downstream M1 to M3 frequencies carry HzToMHz, Unit or Format
			/// attributes; only the upstream M2 and M3 frequencies do.
			/// </summary>
			[Caption("Downstream M1 Frequency")]
			DownstreamM1Frequency 		= 5079,
			[Caption("Downstream M1 Bandwidth")]
			DownstreamM1Bandwidth 		= 5080,
			[Caption("Downstream M1 Detector")]
			DownstreamM1Detector 		= 5081,
			[Caption("Downstream M2 Frequency")]
			DownstreamM2Frequency 		= 5082,
			[Caption("Downstream M2 Bandwidth")]
			DownstreamM2Bandwidth 		= 5083,
			[Caption("Downstream M2 Detetor")]
			DownstreamM2Detector 		= 5084,
			[Caption("Downstream M3 Frequency")]
			DownstreamM3Frequency 		= 5085,
			[Caption("Downstream M3 Bandwidth")]
			DownstreamM3Bandwidth 		= 5086,
			[Caption("Downstream M3 Detector")]
			DownstreamM3Detector 		= 5087,
			[Caption("Return Pilot Frequency")]
			ReturnPilotFrequency 		= 5088,
			[Caption("Home URL")]
			HomeURL 					= 5089,
			[Caption("Favorite URL")]
			FavoriteURL 				= 5090,
			[Caption("Allow User Edit")]
			AllowUserEdit 				= 5091,
			[Caption("VoIP Ping Address")]
			[FormatValidator(FormatValidatorAttribute.FormatValidatorType.IP_ADDRESS)]
			VoIPPingAddress 			= 5092,
			/// <summary>
			/// Carries no FormatValidator attribute, unlike FavoriteMAC.
			/// </summary>
			[Caption("VoIP Favorite MAC")]
			VoIPFavoriteMAC 			= 5093,
			[Caption("MOS Server IP")]
			[FormatValidator(FormatValidatorAttribute.FormatValidatorType.IP_ADDRESS)]
			MOSServerIP 				= 5094,
			[Caption("MOS Server Port")]
			MOSServerPort 				= 5095,
			[Caption("MOS Test Duration")]
			MOSTestDuration 			= 5096,
			[Caption("Call Test Number")]
			CallTestNumber 				= 5097,
			[Caption("Wave File")]
			WaveFile 					= 5098,
			[Caption("CPE DHCP Flag")]
			CPEDHCPFlag					= 5099,
			[Caption("CPE Static IP")]
			[FormatValidator(FormatValidatorAttribute.FormatValidatorType.IP_ADDRESS)]
			CPEStaticIP 				= 5100,
			/// <summary>
			/// Only CPEStaticIP in this group has the IP_ADDRESS validator; the subnet and gateway
			/// entries have none.
			/// </summary>
			[Caption("CPE Static Subnet")]
			CPEStaticSubnet				= 5101,
			[Caption("CPE Static Gateway")]
			CPEStaticGateway			= 5102,
			[Caption("CPE DNS Flag")]
			CPEDNSFlag					= 5103,
			[Caption("VoIP DHCP Flag")]
			VoIPDHCPFlag				= 5104,
			[Caption("VoIP Static IP")]
			[FormatValidator(FormatValidatorAttribute.FormatValidatorType.IP_ADDRESS)]
			VoIPStaticIP 				= 5105,
			[Caption("VoIP Static Subnet")]
			VoIPStaticSubnet			= 5106,
			[Caption("VoIP Static Gateway")]
			VoIPStaticGateway			= 5107,
			[Caption("VoIP DNS Flag")]
			VoIPDNSFlag					= 5108,
			[Caption("USG Frequency")]
			USGFrequency				= 5109,
			[Caption("Start Time")]
			StartTime					= 5110,
			[Caption("DelayBetweenTest")]
			DelayBetweenTest			= 5111,
			[Caption("Number Tests")]
			NumberTests					= 5112,
			[Caption("Results File Name")]
			ResultsFileName				= 5113,
			[Caption("DS Comm. Pilot Frequency")]
			DSCommPilotFreq				= 5114,
			[Caption("Sweep Channel Plan")]
			SwChannelPlan				= 5115,
			[Caption("DS Ref. Sweep Table")]
			DSRefSWPTable				= 5116,
			[Caption("DS Start Frequency")]
			DSStartFreq					= 5117,
			[Caption("DS Stop Frequency")]
			DSStopFreq					= 5118,
			[Caption("US Start Frequency")]
			USStartFreq					= 5119,
			[Caption("US Stop Frequency")]
			USStopFreq					= 5120,
			/// <summary>
			/// Highest id in use; a new entry would take 5122.
			/// </summary>
			[Caption("Sweep Scan Type")]
			SweepScanType				= 5121,
		}

		#endregion

		#region Public Constructors

		/// <summary>
		/// Does not set an encoding itself, so TextEncoding stays at whatever the base
		/// parameterless constructor gives; CreateNewInstance and JalsaFen.LoadChild use the
		/// encoding overload instead.
		/// </summary>
		public AvSetup()
		{
		}

		/// <summary>
		/// The encoding passed here is the TextEncoding that DataValue uses to read and write its
		/// 60-byte field.
		/// </summary>
		public AvSetup(System.Text.Encoding enc) : base(enc)
		{
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Fixed for every instance, whatever its SetupType, so all setup entries share one block
		/// type.
		/// </summary>
		[Visible(false)]
		public override BlockType BlockType {get {return BlockType.Setup;}}

		/// <summary>
		/// A stored id that matches no member, such as 6000, still casts to SetupType and reads
		/// back as an unnamed enum value instead of raising an error.
		/// </summary>
		[ColumnField()]
		public SetupType Type
		{
			// The id is a 16-bit value at offset 4, so only ids up to 65535 can be stored.
			get {return (SetupType)DataBlock.GetUInt16(4);}
			// In an unchecked context the cast drops the high bits, so an id of 70000 would be
			// stored as 4464.
			set {DataBlock.SetUInt16(4, (ushort)value);}
		}

		/// <summary>
		/// The byte is cast without a range check, so a stored value that matches no DataType
		/// member reads back as an unnamed value.
		/// </summary>
		[ColumnDataType()]		
		public DataType DataType
		{
			// Single byte at offset 6, directly after the two-byte id.
			get {return (DataType)DataBlock.GetByte(6);}
			set {DataBlock.SetByte(6, (byte)value);}
		}

		/// <summary>
		/// The field spans offsets 7 to 66, and every value is kept as text whatever the DataType
		/// byte says.
		/// </summary>
		[ColumnDataValue()]
		public string DataValue
		{
			// The value occupies up to 60 bytes starting at offset 7, so longer text is limited to
			// that field width in the chosen encoding.
			get {return DataBlock.GetString(7, 60, TextEncoding);}
			// The 60-byte width counts bytes, not characters: with a two-byte encoding such as
			// UTF-16 only 30 characters fit.
			set {DataBlock.SetString(7, value, 60, TextEncoding);}
		}
		#endregion Public Properties

		/// <summary>
		/// The copy keeps this record's text encoding so string fields read back the same way.
		/// </summary>
		public override JalsaFenData CreateNewInstance()
		{
			// Only the encoding is carried over; the new instance gets none of this record's id,
			// type or value.
			return new AvSetup(TextEncoding);
		}
	}
}
