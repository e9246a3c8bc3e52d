/*
 * Reads and writes the fields of one test-setup record at fixed byte offsets in the DataBlock it
 * inherits from JalsaFenData: a test type, an enable flag, a data type, minimum, maximum and
 * tolerance floats, and a unit. Each property converts between its .NET type and the raw bytes on
 * every access, so the instance keeps no copy of the values apart from the block. The Column,
 * Caption and CaptionValueList attributes pair display captions with stored values for the
 * properties that carry them. The two overrides report the record as a SystemTest block and create
 * an empty record that uses the same text encoding. Bytes below offset 4 are not read or written
 * by this class.
 */
using System;
using System.Text;

using ObroTo;
using ObroTo.Attributes;
using ObroTo.Storage;

namespace SystemFile
{
	/// <summary>
	/// This class is an interface to a system setup element.
	/// </summary>
	public class JalsaFenTest : JalsaFenData
	{
		/// <summary>
		/// Adds nothing to the base constructor, so every property reads whatever the inherited
		/// DataBlock holds.
		/// </summary>
		public JalsaFenTest()
		{
		}
		/// <summary>
		/// Passes the encoding to the base class; CreateNewInstance uses this overload to carry
		/// TextEncoding over to the new record.
		/// </summary>
		public JalsaFenTest(Encoding enc) : base(enc)
		{
		}
		#region Auto-Generated Data Member Access Methods

		/// <summary>
		/// The caption list and the value list are paired by position, so an entry added to one
		/// must go in the same place in the other.
		/// </summary>
		[Column("Test", 400, 1)]
		[CaptionValueList(new string[]{   
											  "Analog Video", "Analog VA1 Ratio", "Analog VA2 Ratio",
											  "Analog Adj Channel", "Analog Tilt", "Analog Peak To Vallley", 
											  "Digital Level", "Digital Tilt", "Digital Peak To Valley",
											  "Digital Pre Fec BER 16", "Digital Pos Fec BER 16", "Digital MER 16",
											  "Digital Pre Fec BER 32", "Digital Pos Fec BER 32", "Digital MER 32",
											  "Digital Pre Fec BER 64", "Digital Pos Fec BER 64", "Digital MER 64",
											  "Digital Pre Fec BER 128", "Digital Pos Fec BER 128", "Digital MER 128",
											  "Digital Pre Fec BER 256", "Digital Pos Fec BER 256", "Digital MER 256",
											  "Digital Per EVM",
											  "Modem Tx Level", "Modem Rx Level", "Modem Tx Rate",
											  "Modem Rx Rate", "Modem MER", "Modem Pre Fec BER",
											  "Modem Pos Fec BER", "Modem BKER", "Modem Ping Time",
											  "Upstream MOS", 
											  "Upstream R Factor", "Upstream Latency", "Upstream Jitter", 
											  "Upstream Per Lost Pkts", "Downstream MOS", "Downstream R Factor",
											  "Downstream Latency", "Downstream Jitter", "Downstream Per Lost Pkts",
											  "Call Setup Time", "Call Tear Down Time",
											  "Sweep Tilt", "Sweep PeakToValley", "Sweep DeltaDBToMHz",
											  "Sweep AnalogLevel", "Sweep DigitalLevel",
											  "Dw Carrier To Noise", "Dw Carrier To Ingress", "Dw Ingress",
											  "Up Carrier To Noise", "Up Carrier To Ingress", "Up Ingress",
											  "Rv Carrier To Noise", "Rv Carrier To Ingress", "Rv Ingress",
											  "Max Leakage Level", "Ping Time Max", "Test Point Loss",
		                                  }, new object[]{   
															 TestType.AnalogVideo, TestType.AnalogVA1Ratio, TestType.AnalogVA2Ratio,
															 TestType.AnalogAdjChannel, TestType.AnalogTilt, TestType.AnalogPeakToVallley, 
															 TestType.DigitalLevel, TestType.DigitalTilt, TestType.DigitalPeakToValley,
															 TestType.DigitalPreFecBER16, TestType.DigitalPosFecBER16, TestType.DigitalMER16,
															 TestType.DigitalPreFecBER32, TestType.DigitalPosFecBER32, TestType.DigitalMER32,
															 TestType.DigitalPreFecBER64, TestType.DigitalPosFecBER64, TestType.DigitalMER64,
															 TestType.DigitalPreFecBER128, TestType.DigitalPosFecBER128, TestType.DigitalMER128,
															 TestType.DigitalPreFecBER256, TestType.DigitalPosFecBER256, TestType.DigitalMER256,
															 TestType.DigitalPerEVM,
															 TestType.ModemTxLevel, TestType.ModemRxLevel, TestType.ModemTxRate,
															 TestType.ModemRxRate, TestType.ModemMER, TestType.ModemPreFecBER,
															 TestType.ModemPosFecBER, TestType.ModemBKER, TestType.ModemPingTime,
															 TestType.UpstreamMOS, 
															 TestType.UpstreamRFactor, TestType.UpstrmLatency, TestType.UpstreamJitter, 
															 TestType.UpstreamPerLostPkts, TestType.DownstreamMOS, TestType.DownstreamRFactor,
															 TestType.DownstrmLatency, TestType.DownstreamJitter, TestType.DownstreamPerLostPkts,
															 TestType.CallSetupTime, TestType.CallTearDownTime,
															 TestType.SweepTilt, TestType.SweepPeakToValley, TestType.SweepDeltaDBToMHz,
															 TestType.SweepAnalogLevel, TestType.SweepDigitalLevel,
															 TestType.DwCarrierToNoise, TestType.DwCarrierToIngress, TestType.DwIngress,
															 TestType.UpCarrierToNoise, TestType.UpCarrierToIngress, TestType.UpIngress,
															 TestType.RvCarrierToNoise, TestType.RvCarrierToIngress, TestType.RvIngress,
															 TestType.MaxLeakageLevel, TestType.PingTimeMax, TestType.TestPointLoss
													     })]
		public TestType Test
		{
			// Stored as a UInt16 at offset 4. All TestType values, 1010 to 1902, fit in that
			// range.
			get { return (JalsaFenTest.TestType)DataBlock.GetUInt16(4); }
			// The cast to ushort keeps only the low 16 bits of the enum's int value, so a number
			// above 65535 would wrap, for example 70000 becoming 4464; on reading, a stored number
			// that matches no member still converts to TestType without an exception.
			set { DataBlock.SetUInt16(4, (ushort)value); }
		}

		/// <summary>
		/// The two lists are paired by position, so the caption "No" stands for false and "Yes" for
		/// true.
		/// </summary>
		[Column("Enable", 100, 2)]
		[CaptionValueList(new string[]{   
											  "No", "Yes"
										  }, new object[]{   
															 false, true
													     })]
		public bool Enable
		{
			// The flag uses the single byte at offset 6.
			get { return DataBlock.GetBool(6); }
			// Offset 6 is the first byte after the two-byte test type, which fills offsets 4 and
			// 5.
			set { DataBlock.SetBool(6, value); }
		}

		
		#region DataType
		/// <summary>
		/// Each list has ten entries, matched by position, so the caption "Unsigned Integer" stands
		/// for TypeUInt and "Unsigned Integer 16" for TypeUInt16.
		/// </summary>
		[Caption("Data Type")]
		[CaptionValueList(new string[]{   
											  "None", "Boolean", "Byte", "Float", "Integer", 
											  "String", "Unsigned Integer", "Unsigned Integer 16",
											  "Unsigned Integer 32", "Unsigned Integer 64"
										  }, new object[]{   
															AvType.DataType.None, AvType.DataType.TypeBool, AvType.DataType.TypeByte, 
															AvType.DataType.TypeFloat, AvType.DataType.TypeInt,
															AvType.DataType.TypeString, AvType.DataType.TypeUInt, AvType.DataType.TypeUInt16,
															AvType.DataType.TypeUInt32, AvType.DataType.TypeUInt64
													   })]
		public AvType.DataType DataType
		{
			// One byte at offset 7; DataType values run from 0 to 9.
			get { return (AvType.DataType)DataBlock.GetByte(7); }
			// Only the low byte of the enum's value is stored, and any byte read back that matches
			// no member still converts to DataType.
			set { DataBlock.SetByte(7, (byte)value); }
		}
		#endregion

		#region MinValue
		/// <summary>
		/// The data type byte fills offset 7, so the floats start at the next byte, 8, and MinValue
		/// fills offsets 8 to 11.
		/// </summary>
		[Caption("Min Value")]
		public float MinValue
		{
			// Min, Max and Tolerance are 4-byte floats at offsets 8, 12 and 16, placed back to
			// back.
			get { return DataBlock.GetFloat(8); }
			set { DataBlock.SetFloat(8, value); }
		}
		#endregion

		#region MaxValue
		[Caption("Max Value")]
		public float MaxValue
		{
			// MaxValue fills offsets 12 to 15, and nothing here compares it with MinValue, so a
			// minimum larger than the maximum is stored as written.
			get { return DataBlock.GetFloat(12); }
			set { DataBlock.SetFloat(12, value); }
		}
		#endregion

		#region Tolerance
		public float Tolerance
		{
			// Tolerance has no caption attribute, unlike Min Value and Max Value.
			get { return DataBlock.GetFloat(16); }
			// Tolerance fills offsets 16 to 19, ending right before the unit byte at 20.
			set { DataBlock.SetFloat(16, value); }
		}
		#endregion


		#region Unit
		/// <summary>
		/// Captions are listed alphabetically rather than in enum order, and uSec and V have no
		/// entry.
		/// </summary>
		[CaptionValueList(new string[]{    
											  "None", "bps", "dB", "dBmV", "dBuV", "Degree",  
											  "Hours", "Hz", "IRE", "MHz", "Minutes", 
											  "mSec", "mV", "Sec"
											}, new object[]{   
															AvType.UnitType.None, AvType.UnitType.bps, AvType.UnitType.dB, 
															AvType.UnitType.dBmV, AvType.UnitType.dBuV, AvType.UnitType.Deg, 
															AvType.UnitType.hours, AvType.UnitType.Hz, AvType.UnitType.IRE, 
															AvType.UnitType.MHz, AvType.UnitType.minutes, AvType.UnitType.mSec, 
															AvType.UnitType.mV, AvType.UnitType.Sec
													   })]
		public AvType.UnitType Unit
		{
			// One byte at offset 20, the last field this class reads or writes.
			get { return (AvType.UnitType)DataBlock.GetByte(20); }
			// Only the low byte of the enum's value is stored; on reading, a byte that matches no
			// member still converts to UnitType.
			set { DataBlock.SetByte(20, (byte)value); }
		}
		#endregion

		#endregion
		/// <summary>
		/// Values are grouped by hundreds: analog 1010, digital 1108, modem 1500, voice 1600, sweep
		/// 1700, ingress 1800 and other tests 1900.
		/// </summary>
		public enum TestType
		{
			/// <summary>
			/// These numbers are stored in the file, so changing one alters what existing files
			/// decode to.
			/// </summary>
			AnalogVideo = 1010,
			AnalogVA1Ratio = 1011,
			AnalogVA2Ratio = 1012,
			AnalogAdjChannel = 1013,
			AnalogTilt = 1014,
			AnalogPeakToVallley = 1015,
			/// <summary>
			/// The digital group starts at 1108, not 1100, so 1100 to 1107 are not used by any
			/// member.
			/// </summary>
			DigitalLevel = 1108,
			DigitalTilt = 1109,
			DigitalPeakToValley = 1110,
			/// <summary>
			/// The QAM-order groups repeat PreFec, PosFec and MER on consecutive numbers, so order
			/// 16 takes 1111 to 1113, order 64 takes 1117 to 1119 and order 256 takes 1123 to 1125.
			/// </summary>
			DigitalPreFecBER16 = 1111,
			DigitalPosFecBER16 = 1112,
			DigitalMER16 = 1113,
			DigitalPreFecBER32 = 1114,
			DigitalPosFecBER32 = 1115,
			DigitalMER32 = 1116,
			DigitalPreFecBER64 = 1117,
			DigitalPosFecBER64 = 1118,
			DigitalMER64 = 1119,
			DigitalPreFecBER128 = 1120,
			DigitalPosFecBER128 = 1121,
			DigitalMER128 = 1122,
			DigitalPreFecBER256 = 1123,
			DigitalPosFecBER256 = 1124,
			DigitalMER256 = 1125,
			DigitalPerEVM = 1126,
			/// <summary>
			/// The modem group jumps to 1500, leaving 1127 to 1499 unused.
			/// </summary>
			ModemTxLevel = 1500,
			ModemRxLevel = 1501,
			ModemTxRate = 1502,
			ModemRxRate = 1503,
			ModemMER = 1504,
			ModemPreFecBER = 1505,
			ModemPosFecBER = 1506,
			ModemBKER = 1507,
			ModemPingTime = 1508,
			/// <summary>
			/// Upstream measures take 1600 to 1604 and the matching downstream measures follow at
			/// 1605 to 1609, five apart, before the two call timings.
			/// </summary>
			UpstreamMOS = 1600,
			UpstreamRFactor = 1601,
			UpstrmLatency = 1602,
			UpstreamJitter = 1603,
			UpstreamPerLostPkts = 1604,
			DownstreamMOS = 1605,
			DownstreamRFactor = 1606,
			DownstrmLatency = 1607,
			DownstreamJitter = 1608,
			DownstreamPerLostPkts = 1609,
			CallSetupTime = 1610,
			CallTearDownTime = 1611,
			SweepTilt = 1700,
			SweepPeakToValley = 1701,
			SweepDeltaDBToMHz = 1702,
			SweepAnalogLevel = 1703,
			SweepDigitalLevel = 1704,
			/// <summary>
			/// The ingress group repeats carrier to noise, carrier to ingress and ingress for the
			/// Dw, Up and Rv directions, three numbers each from 1800.
			/// </summary>
			DwCarrierToNoise = 1800,
			DwCarrierToIngress = 1801,
			DwIngress = 1802,
			UpCarrierToNoise = 1803,
			UpCarrierToIngress = 1804,
			UpIngress = 1805,
			RvCarrierToNoise = 1806,
			RvCarrierToIngress = 1807,
			RvIngress = 1808,
			/// <summary>
			/// The highest value, 1902, is well below the 65535 limit of the two-byte field at
			/// offset 4.
			/// </summary>
			MaxLeakageLevel = 1900,
			PingTimeMax = 1901,
			TestPointLoss = 1902,
		}

		#region Abstract Methods
		/// <summary>
		/// Returns a Type indicating the block type.
		/// </summary>
		[Visible(false)]
		public override AvType.BlockType BlockType
		{
			get
			{
				// The same SystemTest type is returned whatever the contents of the block.
				return AvType.BlockType.SystemTest;
			}
		}

		/// <summary>
		/// Only the encoding is passed on, so the new record gets none of this record's test, flag,
		/// range or unit values.
		/// </summary>
		public override JalsaFenData CreateNewInstance()
		{
			// The copy keeps this instance's text encoding.
			return new JalsaFenTest(this.TextEncoding);
		}
		#endregion

	}
}
