/*
 * Describes one digital channel's settings as fields packed back to back in the data block from
 * offset 4 to offset 21. The fields are center frequency, bandwidth, modulation, symbol rate,
 * polarity, J83 annex, and FEC and equalizer flags. Every property reads or writes its bytes
 * directly, so nothing is cached between calls. Frequency and bandwidth carry megahertz unit
 * attributes for display. Polarity is the only field whose stored byte differs from its enum
 * number, and its accessors translate between the two in both directions.
 */
using System;
using System.Text;
using ObroTo;
using ObroTo.Storage;
using ObroTo.Attributes;

namespace SystemFile.ChannelPlan
{
  public class AvChannelDigital : JalsaFenData 
  {
    public AvChannelDigital()
    {
    }

    public AvChannelDigital(Encoding enc) : base(enc)
    {
    }

    /// <summary>
    /// The stored byte is one less than these numbers: Normal is stored as 0, Reverse as 1 and Auto
    /// as 2. None is never written by the setter and is offered in no caption list.
    /// </summary>
    public enum PolarityType
    {
      None = 0,
      Normal = 1,
      Reverse = 2,
      Auto = 3
    }

    #region Properties
    /// <summary>
    /// Occupies the four bytes from offset 4 to 7.
    /// </summary>
    [Format(FormatAttribute.DefaultFormats.UInt32),
      Caption("Center Frequency")]
    [Unit("Megahertz", "MHz"), HzToMHz]
    public UInt32 CenterFrequency
    {
      get
      {
        return DataBlock.GetUInt32(4);
      }
      set
      {
        DataBlock.SetUInt32(4, value);
      }
    }

    /// <summary>
    /// Occupies the four bytes from offset 8 to 11.
    /// </summary>
    [Format(FormatAttribute.DefaultFormats.UInt32),
      Caption("Bandwidth")]
    [Unit("Megahertz", "MHz"), HzToMHz]
    public UInt32 Bandwidth
    {
      get
      {
        return DataBlock.GetUInt32(8);
      }
      set
      {
        DataBlock.SetUInt32(8, value);
      }
    }

    [CaptionValueList(
      arrValue: new object[] 
      {
        AvType.ModulationType.Unknown, 
        AvType.ModulationType.Qam16,
        AvType.ModulationType.Qam32, 
        AvType.ModulationType.Qam64,
        AvType.ModulationType.Qam128, 
        AvType.ModulationType.Qam256,
        AvType.ModulationType.Qam8Vsb, 
        AvType.ModulationType.Qpsk,
        AvType.ModulationType.Qpr, 
        AvType.ModulationType.Fsk,
        AvType.ModulationType.Bpsk, 
        AvType.ModulationType.Cw,
        AvType.ModulationType.Fm, 
        AvType.ModulationType.Cdma,
        AvType.ModulationType.Qpsk, 
        AvType.ModulationType.Cdma
      }, 
      arrCaption: new string[] 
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
        "Digital First", 
        "Digital Last"
      }
    )]
    public AvType.ModulationType Modulation
    {
      get
      {
        // Modulation takes two bytes at offset 12. The value is cast without a check, so an
        // unknown stored code returns an unnamed enum value.
        return (AvType.ModulationType) DataBlock.GetUInt16(12);
      }
      set
      {
        DataBlock.SetUInt16(12, (UInt16) value);
      }
    }

    /// <summary>
    /// Symbol rate takes the four bytes from offset 14 to 17.
    /// </summary>
    [Unit(
      "Symbol/Second",
      "S/s")]
    [Caption("Symbole Rate")]
    public UInt32 SymboleRate
    {
      get
      {
        return DataBlock.GetUInt32(14);
      }
      set
      {
        DataBlock.SetUInt32(14, value);
      }
    }

    [CaptionValueList(
      arrValue: new object[] { PolarityType.Normal, PolarityType.Reverse, PolarityType.Auto },
      arrCaption: new string[] { "Normal", "Reverse", "Auto" })]
    public PolarityType Polarity
    {

      get
      {
        // Polarity is a single byte at offset 18. Any byte other than 0 to 2, for example 0x07,
        // reads back as None.
        switch (DataBlock.GetByte(18))
        {
          case 0x00:
            return PolarityType.Normal;
          case 0x01:
            return PolarityType.Reverse;
          case 0x02:
            return PolarityType.Auto;
          default:
            return PolarityType.None;
        }
      }

      set
      {
        switch (value)
        {
          case PolarityType.Normal:
            DataBlock.SetByte(18, 0x00);
            break;
          case PolarityType.Reverse:
            DataBlock.SetByte(18, 0x01);
            break;
          case PolarityType.Auto:
            DataBlock.SetByte(18, 0x02);
            break;
          // Setting None, or any other unlisted value, stores 0x02. Reading it back then yields
          // Auto rather than the value that was assigned.
          default:
            DataBlock.SetByte(18, 0x02);
            break;
        }
      }
    }

    [CaptionValueList(
      arrValue: new object[] 
    { 
      AvType.J83AnnexType.None, 
      AvType.J83AnnexType.A, 
      AvType.J83AnnexType.B, 
      AvType.J83AnnexType.C, 
      AvType.J83AnnexType.D, 
      AvType.J83AnnexType.USG 
    }, 
      arrCaption: new string[] 
    { 
      "None", 
      "A", 
      "B", 
      "C", 
      "D", 
      "USG" 
    }
    ),
    Caption("J83 Annex")]
    public AvType.J83AnnexType J83Annex
    {
      get
      {
        // Annex is a single byte at offset 19, and the enum's numbers are written directly as the
        // stored codes.
        return (AvType.J83AnnexType) DataBlock.GetByte(19);
      }
      set
      {
        DataBlock.SetByte(19, (byte) value);
      }
    }

    [CaptionValueList(
arrValue: new object[] { false, true },
arrCaption: new string[] { "No", "Yes" }),
Caption("Use FEC")]
    public bool UseFEC
    {
      get
      {
        // FEC flag at offset 20.
        return DataBlock.GetBool(20);

      }
      set
      {
        DataBlock.SetBool(20, value);
      }
    }

    [CaptionValueList(
arrValue: new object[] { false, true },
arrCaption: new string[] { "No", "Yes" })]
    public bool Equalizer
    {
      get
      {
        return DataBlock.GetBool(21);
      }
      set
      {
        // Equalizer flag at offset 21, the last field in the layout.
        DataBlock.SetBool(21, value);
      }
    }
    #endregion

    #region Visibility
    [Visible(false)]
    public override AvType.BlockType BlockType
    {
      get
      {
        return AvType.BlockType.ChannelDigital;
      }
    }
    #endregion

    public override JalsaFenData CreateNewInstance()
    {
      // Passes TextEncoding so the new instance uses the same encoding as this one.
      return new AvChannelDigital(TextEncoding);
    }
  }
}
