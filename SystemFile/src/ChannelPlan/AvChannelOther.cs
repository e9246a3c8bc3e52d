/*
 * Maps a channel record that is neither digital nor analog onto a byte block, with each property
 * reading or writing one fixed offset through DataBlock and each getter using the same offset and
 * width as its setter. The layout runs frequency at 4, bandwidth at 8, two-byte modulation at 12,
 * symbol rate at 14, a burst byte at 18, then two four-byte TDMA times at 19 and 23, so the last
 * field ends at byte 26. The attributes tell the editor the captions, units, value lists and
 * hertz-to-megahertz display for each field. BlockType tags the record kind, and CreateNewInstance
 * makes a blank record with the same text encoding.
 */
using System;
using System.Text;
using ObroTo;
using ObroTo.Storage;
using ObroTo.Attributes;

namespace SystemFile.ChannelPlan
{
  /// <summary>
  /// Channel record for types other than digital and analog; its first fields share offsets with
  /// the digital record.
  /// </summary>
  public class AvChannelOther : JalsaFenData 
  {
    public AvChannelOther()
    {
    }

    public AvChannelOther(Encoding enc): base (enc)
    {
    }

    /// <summary>
    /// Members are numbered from 1 and written as a single byte at offset 18, so any new member
    /// needs a number below 256.
    /// </summary>
    public enum BurstType
    {
      Continuous = 0x01,
      Burst = 0x02
    }

    #region Properties
    /// <summary>
    /// Stored in hertz and shown in megahertz, so a stored 115000000 shows as 115 MHz.
    /// </summary>
    [Format(FormatAttribute.DefaultFormats.UInt32),
      Caption("Center Frequency"),
      Unit("Megahertz", "MHz"), HzToMHz]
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
    /// Four bytes at offset 8, in hertz like the centre frequency: 6000000 shows as 6 MHz.
    /// </summary>
    [Format(FormatAttribute.DefaultFormats.UInt32),
      Caption("Bandwidth"),
      Unit("Megahertz", "MHz"), HzToMHz]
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

    /// <summary>
    /// The last four captions reuse Qpsk, Cdma, Ntsc and Secam_kl, so those values are listed twice
    /// under different captions.
    /// </summary>
    [CaptionValueList(
      arrValue: new object[] { 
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
        
        AvType.ModulationType.Ntsc,
        AvType.ModulationType.Pal_b,
        AvType.ModulationType.Pal_gh,
        AvType.ModulationType.Pal_i,
        AvType.ModulationType.Pal_m,
        AvType.ModulationType.Pal_n,
        AvType.ModulationType.Secam_b,
        AvType.ModulationType.Secam_gh,
        AvType.ModulationType.Secam_kl,
        AvType.ModulationType.Ofdm,
        
        AvType.ModulationType.Qpsk, 
        AvType.ModulationType.Cdma,
        AvType.ModulationType.Ntsc, 
        AvType.ModulationType.Secam_kl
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
      }
    )]
    public AvType.ModulationType Modulation
    {
      get
      {
        // Two bytes at offset 12, cast without a range check, so numbers outside the listed values
        // still come back as enum values.
        return (AvType.ModulationType) DataBlock.GetUInt16(12);
      }
      set
      {
        // Only the low 16 bits of the enum value fit in the two-byte field.
        DataBlock.SetUInt16(12, (UInt16) value);
      }
    }

    /// <summary>
    /// Four bytes at offset 14 through 17, ending just before the burst byte at 18.
    /// </summary>
    [Caption("Symbole Rate"),
      Unit("Symbol/Second", "S/s")]
    public UInt32 SymbolRate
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
      arrValue: new object[] 
      { 
        BurstType.Continuous, 
        BurstType.Burst 
      }, 
      arrCaption: new string[] 
      { 
        "Continuous", 
        "Burst" 
      }
    )]
    public BurstType Burst
    {
      get
      {
        // The stored byte is cast directly, so 1 is Continuous and 2 is Burst. A 0 maps to no
        // named value.
        return (BurstType) DataBlock.GetByte(18);
      }
      set
      {
        DataBlock.SetByte(18, (byte) value);
      }
    }

    [Caption("TDMA Length"),
      Unit("milisecond", "ms")]
    public UInt32 TDMALength
    {
      get
      {
        // Offset 19, directly after the one-byte burst field; this four-byte field is not aligned.
        return DataBlock.GetUInt32(19);
      }
      set
      {
        // Writes bytes 19 to 22; a wider value here would overrun the repeat rate at 23.
        DataBlock.SetUInt32(19, value);
      }
    }

    [Caption("TDMA Repeat Rate"),
      Unit("milisecond", "ms")]
    public UInt32 TDMARepeatRate
    {
      get
      {
        // Offset 23, right after the TDMA length, which occupies bytes 19 to 22.
        return DataBlock.GetUInt32(23);
      }
      set
      {
        DataBlock.SetUInt32(23, value);
      }
    }
    #endregion

    #region Visibility
    /// <summary>
    /// Hidden from the editor; the fixed ChannelOther value tells the storage layer what kind of
    /// record this is.
    /// </summary>
    [Visible(false)]
    public override AvType.BlockType BlockType
    {
      get
      {
        return AvType.BlockType.ChannelOther;
      }
    }
    #endregion

    /// <summary>
    /// Passes on the current encoding so the new record reads and writes text the same way.
    /// </summary>
    public override JalsaFenData CreateNewInstance()
    {
      return new AvChannelOther(TextEncoding);
    }
  }
}
