/*
 * Holds one channel test entry as fixed-offset fields in the inherited data block: a channel text,
 * a test code and an enable flag. Each property reads or writes its bytes directly through
 * DataBlock, using TextEncoding for text, so the object keeps no separate copy of these values.
 * The Column and CaptionValueList attributes pair each stored value with the caption shown for it.
 * BlockType tags the block as ChannelTest, which is how AvLocation.LoadChild recognises these
 * entries among its children. CreateNewInstance builds an empty entry with the same encoding.
 */
using System;
using System.Text;

using ObroTo;
using ObroTo.Storage;
using ObroTo.Attributes;

namespace SystemFile
{
  /// <summary>
  /// Derives from JalsaFenData, which supplies DataBlock, TextEncoding and the Load and Save
  /// methods that AvLocation calls on these entries.
  /// </summary>
  public class AvChannelTest : JalsaFenData
  {
    /// <summary>
    /// Test Type Enumeration
    /// </summary>
    public enum TestType
    {
      /// <summary>
      /// These numbers are stored as-is in a UInt16 at offset 14, so renumbering a member changes
      /// how previously stored blocks read back. Codes are grouped by family in hundreds: 1000s
      /// analog, 1100s digital, 1200s Ast, 1300s video and 1400 leakage.
      /// </summary>
      SmartTest = 100,
      AnalogCarrierFrequency = 1000,
      AnalogInChFreqResponse = 1001,
      AnalogHUM400Hz = 1002,
      AnalogHUM120Hz = 1003,
      AnalogHUM240Hz = 1004,
      AnalogCTB = 1005,
      AnalogCSO = 1006,
      AnalogCCN = 1007,
      AnalogInDepthModulation = 1008,
      AnalogHUM = 1009,
      DigitalNoiseRatio = 1100,
      DigitalCI = 1101,
      DigitalEchoMargin = 1102,
      DigitalCompression = 1103,
      DigitalHUM = 1104,
      DigitalCarrierFreq = 1105,
      DigitalSymbolRate = 1106,
      DigitalIngress = 1107,
      AstUpstrmCCN = 1200,
      AstDwstrmCCN = 1201,
      AstUpstrmCI = 1202,
      AstDwstrmCI = 1203,
      AstUpstrmIngress = 1204,
      AstDwstrmIngress = 1205,
      AstUpstrmPower = 1206,
      AstDwstrmPower = 1207,
      VideoDiffGain = 1300,
      VideoYCGain = 1301,
      VideoYCDelay = 1302,
      Linearity = 1303,
      VideoDepthOfMod = 1304,
      VideoSNWeighted = 1305,
      VideoSNUnweighted = 1306,
      MaxLeakageLevel = 1400,
    }

    #region Constructors
    public AvChannelTest()
    {
    }

    /// <summary>
    /// Passes the encoding to the base so the Channel text is decoded and encoded with it.
    /// AvLocation and CreateNewInstance use this overload so child entries share their parent's
    /// encoding.
    /// </summary>
    public AvChannelTest(Encoding enc) : base(enc)
    {
    }

    #endregion

    #region Properties
    /// <summary>
    /// Channel takes the 10 bytes from offset 4 to 13, ending exactly where Test begins at offset
    /// 14.
    /// </summary>
    [Column("Channel", 120, 1),
    Modifier(typeof(string), "", 1, 4)]
    public string Channel
    {
      get
      {
        return DataBlock.GetString(4, 10, TextEncoding);
      }
      set
      {
        DataBlock.SetString(4, value, 10, TextEncoding);
      }
    }


    /// <summary>
    /// The value and caption arrays are matched by position and each holds 35 entries, one per enum
    /// member. A new TestType member needs its caption inserted at the same index.
    /// </summary>
    [Column("Test", 380, 2),
    CaptionValueList(arrValue: new object[]
                     {
                       TestType.SmartTest,
                       TestType.AnalogCarrierFrequency,
                       TestType.AnalogInChFreqResponse,
                       TestType.AnalogHUM400Hz,
                       TestType.AnalogHUM120Hz,
                       TestType.AnalogHUM240Hz,
                       TestType.AnalogCTB,
                       TestType.AnalogCSO,
                       TestType.AnalogCCN,
                       TestType.AnalogInDepthModulation,
                       TestType.AnalogHUM,
                       TestType.DigitalNoiseRatio,
                       TestType.DigitalCI,
                       TestType.DigitalEchoMargin,
                       TestType.DigitalCompression,
                       TestType.DigitalHUM,
                       TestType.DigitalCarrierFreq,
                       TestType.DigitalSymbolRate,
                       TestType.DigitalIngress,
                       TestType.AstUpstrmCCN,
                       TestType.AstDwstrmCCN,
                       TestType.AstUpstrmCI,
                       TestType.AstDwstrmCI,
                       TestType.AstUpstrmIngress,
                       TestType.AstDwstrmIngress,
                       TestType.AstUpstrmPower,
                       TestType.AstDwstrmPower,
                       TestType.VideoDiffGain,
                       TestType.VideoYCGain,
                       TestType.VideoYCDelay,
                       TestType.Linearity,
                       TestType.VideoDepthOfMod,
                       TestType.VideoSNWeighted,
                       TestType.VideoSNUnweighted,
                       TestType.MaxLeakageLevel
   },
                     arrCaption: new string[]
                     {
                       "Smart Test", 
                       "Analog Carrier Frequency", 
                       "Analog In Channel Freq. Resp.",
                       "Analog Hum 400Hz", 
                       "Analog Hum 120Hz",
                       "Analog Hum 240Hz",
                       "Analog CTB", 
                       "Analog CSO", 
                       "Analog CCN", 
                       "Analog In Dept Modulation",
                       "Analog Hum",
                       "Digital Noise Ratio",
                       "Digital CI",
                       "Digital Echo Margin",
                       "Digital Compression",
                       "Digital Hum",
                       "Digital Carrier Freq.",
                       "Digital Symbol Rate",
                       "Digital Ingress",
                       "Ast Upstream CCN",
                       "Ast Downstream CCN",
                       "Ast Upstream CI",
                       "Ast Downstream CI",
                       "Ast Upstream Ingress",
                       "Ast Downstream Ingress",
                       "Ast Upstream Power",
                       "Ast Downstream Power",
                       "Video Diff Gain",
                       "Video YC Gain",
                       "Video YC Delay",
                       "Linearity",
                       "Video Depth Of Modulation",
                       "Video SN Weighted",
                       "Video SN Unweighted",
                       "Max Leakage Level"
                     }
                  )
    ]
    public TestType Test
    {
      get
      {
        // The raw number is cast without a check, so a stored code outside the enum comes back as
        // an unnamed TestType value. For example, 1500 is returned as (TestType)1500 and no
        // exception is raised.
        return (TestType)DataBlock.GetUInt16(14);
      }
      set
      {
        // Every defined code lies between 100 and 1400, so each one fits in the two bytes at
        // offset 14.
        DataBlock.SetUInt16(14, (UInt16)value);
      }
    }

    /// <summary>
    /// Enable is stored at offset 16, directly after the two bytes of Test.
    /// </summary>
    [Column("Enable", 100, 3),
    CaptionValueList(arrValue: new object[] { false, true },
                     arrCaption: new string[] { "No", "Yes" })]
    public bool Enable
    {
      get
      {
        return DataBlock.GetBool(16);
      }
      set
      {
        DataBlock.SetBool(16, value);
      }
    }
    #endregion

    #region Visible Properties
    /// <summary>
    /// Hidden from display because the tag is fixed by the class rather than stored in the block.
    /// </summary>
    [Visible(false)]
    public override AvType.BlockType BlockType
    {
      get
      {
        // AvLocation.LoadChild compares the peeked block type against this value to decide whether
        // the next block is a channel test.
        return AvType.BlockType.ChannelTest;
      }
    }
    #endregion

    /// <summary>
    /// Passes TextEncoding so the new instance decodes Channel text the same way as this one.
    /// </summary>
    public override JalsaFenData CreateNewInstance()
    {
      return new AvChannelTest(TextEncoding);
    }
  }
}
