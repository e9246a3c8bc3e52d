/*
 * Holds the settings and per-channel results of a channel scan. Scalar settings live at fixed byte
 * offsets in the inherited DataBuffer, and carrier records live in a 250-entry array. LoadFromXML
 * fills both from a Settings node and from the Record/Measure node beside it, and WriteToXml
 * writes the same structure back. ExporttoXBinFile writes a binary layout with 250 records.
 * WriteToTSD emits rows per channel through a cursor field that ChannelName and Frequency also
 * read. CorrectDataBuffer draws each channel's two peaks into a trace buffer. RawMeasurement lets
 * callers either replace the record array or merge per-channel measurement sets into it.
 */
using System;
using System.Collections.Generic;
using BrariLin;
using System.Xml;
using ObroTo.Xml;

using MelneVel.AvTSDExport;
using MelneVel.SettingsInterfaces;
using ObroTo;


namespace MelneVel
{
  public class SMnSettings : BaseSettings, ITSDWriter, IScanChannelSettings, IRawMeasurement
  {
    
#region Attributes

    /// <summary>
    /// Read from the Measure node's Active attribute, with true as the fallback. When it is false,
    /// WriteToXml writes an empty Measure element with Active 0 instead of any carriers.
    /// </summary>
    public bool Active;
    private BinExportHelper m_Helper = new BinExportHelper();

    /// <summary>
    /// Stored as one byte at offset 16 of DataBuffer, right after the 64-bit enabled-measures field
    /// that starts at offset 8. If the read throws, the getter returns None instead of propagating
    /// the exception.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore()]
    public eChannelTypes ChannelTypes
    {
      get
      {
        try
        {
          return (eChannelTypes)DataBuffer.GetByte(16);
        }
        catch (Exception)
        {
          return eChannelTypes.None;
        }
      }
      set
      {
        DataBuffer.SetByte((byte)value, 16);
      }
    }
    /// <summary>
    /// Unsigned 16-bit value at offsets 17 and 18. The start and stop indexes follow at 19 and 21,
    /// so these four fields sit back to back.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore()]
    public ushort QamMeasureDwellSeconds
    {
      get
      {
        return DataBuffer.GetUInt16(17);
      }
      set
      {
        DataBuffer.SetUInt16(value, 17);
      }
    }
    /// <summary>
    /// Loaded from StartChannel with 0 as the fallback and saved by WriteToXml.
    /// IScanChannelSettings.StartChannelNumber reads and writes through this same property.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore()]
    public ushort StartChannelIndex
    {
      get
      {
        return DataBuffer.GetUInt16(19);
      }
      set
      {
        DataBuffer.SetUInt16(value, 19);
      }
    }
    /// <summary>
    /// Loaded from StopChannel with 255 as the fallback. It is also exposed as
    /// IScanChannelSettings.StopChannelNumber.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore()]
    public ushort StopChannelIndex
    {
      get
      {
        return DataBuffer.GetUInt16(21);
      }
      set
      {
        DataBuffer.SetUInt16(value, 21);
      }
    }
    /// <summary>
    /// Checks the position against NumberOfChannels, not against the array length. A position equal
    /// to the count passes, which lets LoadFromXML address the slot it is filling before it
    /// increments the count. Entries that were never filled are null.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore()]
    public SMnXRecordsElement this[byte Position]
    {
      get
      {
        if (Position > NumberOfChannels)
        {
          throw new Exception("Illegal attempt to read a channel higher than the number of channels");
        }
        return m_Channels[Position];
      }
      set
      {
        if (Position > NumberOfChannels)
        {
          throw new Exception("Illegal attempt to write a channel higher than the number of channels");
        }
        m_Channels[Position] = value;

      }
    }
    /// <summary>
    /// Sub-mode from the SubModeNbr attribute, with 2 as the fallback. WriteToTSD writes VSL rows
    /// only when it is 1 or more, and ACF rows only when it is exactly 2.
    /// </summary>
    private short m_nSubMode = 0;
    /// <summary>
    /// Read from SubModeName and written back unchanged by WriteToXml.
    /// </summary>
    private string m_nSubModeName = "";
    public short mVerticalScale = 10;
    

    #region MeasureBitfield

    /// <summary>
    /// Treats a 64-bit word as one flag per eMeasureNumbers value. BitField is virtual, so a
    /// subclass can redirect the storage while the indexers stay the same.
    /// </summary>
    public class MeasureBitField
    {
      #region Properties
      public virtual UInt64 BitField
      {
        get
        {
          return mBitField;
        }
        set
        {

          mBitField = value;
        }
      }
      public bool this[eMeasureNumbers Measure]
      {
        get
        {
          return this[(byte)Measure];
        }
        set
        {
          this[(byte)Measure] = value;
        }
      }
      /// <summary>
      /// Bit n uses the mask 1 &lt;&lt; n; for example, QAM_MER has the value 55, so its mask is
      /// 2^55. C# uses only the low six bits of a ulong shift count, so a bit number of 64 or more
      /// wraps to that number modulo 64.
      /// </summary>
      public bool this[byte BitNumber]
      {
        get
        {
          UInt64 MeasureMask = (UInt64)1 << BitNumber; // create a bitfield with one bit set
          UInt64 MaskedValue = BitField & MeasureMask;         //extract the bit
          return MaskedValue != 0;
        }
        // Reads BitField, changes one bit and writes the whole word back. With the buffer-backed
        // subclass, each assignment is therefore a 64-bit read-modify-write of the buffer.
        set
        {
          UInt64 MeasureMask = (UInt64)1 << BitNumber; // create a bitfield with one bit set
          if (value)
          {
            //set the bit
            BitField |= MeasureMask;
          }
          else
          {
            //clear the bit
            BitField &= ~MeasureMask;
          }
        }
      }
      #endregion
      private UInt64 mBitField = 0;
    }

    /// <summary>
    /// Keeps no flags of its own. Every get and set of BitField goes to the 64-bit value at
    /// mPosition in the given parser, so the flags are stored in the settings buffer.
    /// </summary>
    public class MeasureBitFieldBuffer : MeasureBitField
    {
      public MeasureBitFieldBuffer(ObroTo.BufferParser.BufferParser buffer, int Position)
      {
        mPosition = Position;
        mBuffer = buffer;
      }
      private ObroTo.BufferParser.BufferParser mBuffer = null;
      private int mPosition = 0;
      #region Properties
      public override ulong BitField
      {
        get
        {
          return mBuffer.GetUInt64(mPosition);
        }
        set
        {
          mBuffer.SetUInt64(value, mPosition);
        }
      }

      #endregion
    }
    /// <summary>
    /// Created in the constructor over offset 8. EnabledMeasuresBitField exposes the same bytes as
    /// a raw number.
    /// </summary>
    private MeasureBitFieldBuffer mBitFieldEnabledMeasures = null;
    #endregion
    #region Measurement
    /// <summary>
    /// One measured value, tagged with its measure number and a declared data type. Data is a boxed
    /// object, and nothing here checks it against DataType.
    /// </summary>
    public class Measurement
    {
      #region Types
      public enum eDataType
      {
        Invalid,
        Char,
        Byte,
        SWord16,
        UWord16,
        SWord32,
        UWord32,
        SWord64,
        UWord64,
        Float,
        Double
      };
      #endregion
      #region Attributes
      private eDataType mDataType;
      private eMeasureNumbers mMeasure = eMeasureNumbers.Unknown;
      private object mData = null;
      #endregion
      #region Properties
      public virtual eMeasureNumbers measure
      {
        get
        {
          try
          {
            return mMeasure;
          }
          catch (Exception)
          {
            return eMeasureNumbers.Unknown;
          }
        }
        set
        {
          mMeasure = value;
        }
      }
      public virtual eDataType DataType
      {
        get
        {
          try
          {
            return mDataType;
          }
          catch (Exception)
          {
            return eDataType.Invalid;
          }
        }
        set
        {
          mDataType = value;
        }
      }
      public virtual object Data
      {
        get
        {
          try
          {
            return mData;
          }
          catch (Exception e)
          {
            return e;
          }
        }
        set
        {
          mData = value;
        }
      }
      #endregion
    }
    #endregion
    #region MeasurementChannel
    /// <summary>
    /// List of Measurement objects for one channel, keyed by measure number. Lookups and
    /// replacements lock the list, but the enumerator from GetEnumerator walks it without a lock.
    /// </summary>
    public class MeasurementChannel : System.Collections.IEnumerable
    {
      #region Attributes
      protected System.Collections.ArrayList mMeasures = new System.Collections.ArrayList();
      private ushort mChannelIndex = 0;
      #endregion
      #region Properties
      public virtual ushort ChannelIndex
      {
        get
        {
          return mChannelIndex;
        }
        set
        {
          mChannelIndex = value;
        }
      }
      /// <summary>
      /// The count is cast to byte, so 256 entries would report 0. The setter does nothing.
      /// </summary>
      public virtual byte NumberOfMeasures
      {
        get
        {
          return (byte)mMeasures.Count;
        }
        set
        {
          // setting is not allowed as it will automatically convey to the number of measuresin the list
        }
      }
      /// <summary>
      /// An out-of-range position makes ArrayList throw; the exception is caught and the getter
      /// returns null.
      /// </summary>
      public virtual Measurement this[byte Position]
      {
        get
        {
          Measurement Result;
          try
          {
            lock (mMeasures)
            {
              Result = mMeasures[Position] as Measurement;
            }
          }
          catch (Exception)
          {
            Result = null;
          }
          return Result;
        }
      }
      /// <summary>
      /// Linear search that returns the first entry with the given measure number, or null when
      /// none matches.
      /// </summary>
      public virtual Measurement this[eMeasureNumbers MeasureNumber]
      {
        get
        {
          Measurement Result;
          try
          {
            Result = null;
            lock (mMeasures)
            {
              foreach (Measurement m in mMeasures)
              {
                if (m.measure == MeasureNumber)
                {
                  Result = m;
                  break;
                }
              }
            }
          }
          catch (Exception)
          {
            Result = null;
          }

          return Result;
        }
        // Upserts by measure number: an existing entry is reused, otherwise a new one is appended,
        // and the three fields are then copied from value. The list never holds the caller's
        // object, so later changes to it are not seen. Any exception, for example from a null
        // value, is swallowed.
        set
        {
          try
          {
            // Results should be made unique I believe. We need to detect the existent measure and overwrite it
            Measurement ResultToSet = null;
            lock (mMeasures)
            {
              foreach (Measurement m in mMeasures)
              {
                if (m.measure == MeasureNumber)
                {
                  ResultToSet = m;
                  break;
                }
              }
              if (ResultToSet == null)
              {
                // container not found, so create a new
                ResultToSet = new Measurement();
                mMeasures.Add(ResultToSet);
              }
              // now fill the container
              ResultToSet.DataType = value.DataType;
              ResultToSet.measure = value.measure;
              ResultToSet.Data = value.Data;
            }
          }
          catch (Exception)
          {
          }
        }
      }
      #endregion
      #region Methods
      /// <summary>
      /// Copies each measure of ChannelToMerge through the upsert indexer, so matching numbers are
      /// overwritten and new ones appended. Example: this channel holds HUM and CSORatio, and the
      /// other holds HUM and QAM_MER. Afterwards this channel keeps CSORatio, takes HUM from the
      /// other, and gains QAM_MER. A null argument does nothing.
      /// </summary>
      public void MergeMeasures(MeasurementChannel ChannelToMerge)
      {
        if (ChannelToMerge != null)
        {
          foreach (Measurement m in ChannelToMerge)
          {
            this[m.measure] = m;
          }
        }
      }

      #region IEnumerable Members
      public System.Collections.IEnumerator GetEnumerator()
      {
        return mMeasures.GetEnumerator();
      }
      #endregion
      #endregion
    }
    #endregion
    #region MeasureNumbers
    /// <summary>
    /// Analog measures run from 0 (ChannelFrequency) to 18 (Unknown). Digital measures run from 51
    /// to 63 (QAM_Unav), so every value fits a bit of the 64-bit MeasureBitField.
    /// </summary>
    public enum eMeasureNumbers : byte
    {
      // Analog channels
      ChannelFrequency,
      ChannelLevel,
      Audio1Frequency,
      Audio1Level,
      Audio2Frequency,
      Audio2Level,
      HUM,
      CCNNoise,
      CCNRatio,
      CCNFrequencyNormalization,
      CSONoise,
      CSORatio,
      CSOFrequencyNormalization,
      CTBNoise,
      CTBRatio,
      CTBFrequencyNormalization,
      DepthOfModulation,
      InChannelFrequencyResponse,
      Unknown,

      // Digital Channels
      DigitalChannelPower = 50 + 1,
      QAM_StreamLock,
      QAM_FECLock,
      QAM_SymbolLock,
      QAM_MER,
      QAM_BERPre,
      QAM_BERPost,
      QAM_ENM,
      QAM_EVM,
      QAM_ES,
      QAM_SES,
      QAM_FLS,
      QAM_Unav
    };
    #endregion
    #region Analog Channel Class
    /// <summary>
    /// One carrier record. frequency holds the reference subcarrier's nominal frequency and offset
    /// holds the test subcarrier's distance from it. The record also stores both subcarriers'
    /// measured frequencies and amplitudes, plus hum, modulation-depth and noise results that
    /// WriteToFile does not write.
    /// </summary>
    public class SMnXRecordsElement
    {
      ////*[83] Packed Records, summary record, channel 1;
      ////*BYTE01[01], SLOT NUM , always 1
      ////*BOOL16[3], ACTIVE_B (pass, fail, ????????)
      ////*WORD02[05], CHANNEL TYPE
      ////*CHAR11[7], LABEL
      ////*UINT32[18], MEASURED_FREQ_A
      ////*UINT32[22], OFFSET_FREQ
      ////*UINT32[26], MEASURED_OFFSET_A
      ////*WORD02[30], MEASURED_DIFF_AMPL_A / 4.1mV per LSB
      ////*UINT32[34], MEASURED_OFFSET_B
      ////*WORD02[38], MEASURED_DIFF_AMPL_B / 4.1mV per LSB
      public string ChannelName;
      public byte slot;
      public bool active;
      public short type;
      public string label;
      public UInt32 frequency;
      public UInt32 offset;
      public UInt32 first_frequency_measured;
      public Int16 first_amplitude_measured;
      public UInt32 second_frequency_measured;
      public Int16 second_amplitude_measured;

      /// <summary>
      /// Filled by merges through RawMeasurement. None of the writers in this class serialize it.
      /// </summary>
      public MeasurementChannel Measurement = new MeasurementChannel();      

      // additions 4.1
      public bool HumValid = false;
      public double HumPercent = 0;
      public double HumMeasure = 0;
      public bool DepthOfModulationValid = false;
      public double ModulationPercent = 0;
      public double ModulationRatio = 0;
      public bool NoiseAndInterferanceValid = false;
      public double NoiseCorrection = 0;
      public double NoiseRatio = 0;
      public double NoiseFrequencyOffset = 0;

      /// <summary>
      /// Writes the ten packed fields in the order of the table above, with the label written into
      /// an 11-character field. The auxiliary doubles and the Measurement list are not part of this
      /// record.
      /// </summary>
      internal void WriteToFile(BinExportHelper b)
      {
        b.WriteByte(slot);
        b.WriteBool16(active);
        b.WriteShort(type);
        b.WriteString(label, 11);
        b.WriteUInt32(frequency);
        b.WriteUInt32(offset);
        b.WriteUInt32(first_frequency_measured);
        b.WriteShort(first_amplitude_measured);
        b.WriteUInt32(second_frequency_measured);
        b.WriteShort(second_amplitude_measured);
      }
      /// <summary>
      /// Writes the same field sequence with zeros and the label Inactive. Slots past
      /// NumberOfChannels therefore keep the same record shape as filled ones.
      /// </summary>
      internal static void WriteEmptyRecord(BinExportHelper b)
      {
        b.WriteByte(0);
        b.WriteBool16(false);
        b.WriteShort(0);
        b.WriteString("Inactive", 11);
        b.WriteUInt32(0);
        b.WriteUInt32(0);
        b.WriteUInt32(0);
        b.WriteShort(0);
        b.WriteUInt32(0);
        b.WriteShort(0);
      }
    }
    #endregion



    /// <summary>
    /// Stored as a single byte through the ChannelTypes property.
    /// </summary>
    public enum eChannelTypes : byte
    {
      None,
      Analog,
      Digital,
      All
    };

    /// <summary>
    /// Cursor shared by WriteToTSD and the ChannelName and Frequency properties. WriteToTSD resets
    /// it to 0 and leaves it equal to the channel count when it finishes.
    /// </summary>
    private int m_nCurrentChannelForTSDExport = 0;
    /// <summary>
    /// Number of populated leading entries in m_Channels. The setter keeps it at 250 or less.
    /// </summary>
    private byte m_nNumberChannels = 0;
    /// <summary>
    /// Fixed capacity matching the 250 records that ExporttoXBinFile writes.
    /// </summary>
    private SMnXRecordsElement[] m_Channels = new SMnXRecordsElement[250];
    
    #endregion
        
    #region Constructor

    /// <summary>
    /// The enabled-measures view is bound to the DataBuffer object present after base() runs. The
    /// view keeps that reference, so the flags live at offsets 8 to 15 of that object.
    /// </summary>
    public SMnSettings()
      : base()
    {
      mBitFieldEnabledMeasures = new MeasureBitFieldBuffer(DataBuffer,8);
      FrontEndOutput = eFrontEndOutput.OUTPUT_LOGAMP;

    }
    #endregion

    #region Properties

    public byte NumberOfChannels
    {
      get
      {
        return m_nNumberChannels;
      }
      set
      {
        // The new value is checked so that the count never exceeds the 250-entry array.
        if (value > 250)
        {
          throw new Exception("Unable to set the number of channels to more than 250");
        }
        m_nNumberChannels = value;
      }
    }
    /// <summary>
    /// Redirects the base attenuator to the short stored at offset 6 of DataBuffer.
    /// </summary>
    public override short Attenuator
    {
      get
      {
        return Attenution; 
      }
      set
      {
        Attenution = value;
      }
    }
    short SubMode
    {
      get
      {
        return m_nSubMode;
      }
      set
      {
        m_nSubMode = value;
      }
    }

    #endregion

    #region Overrides

    protected override int MinimalDataBufferLength
    {
      get
      {
        return 500;
      }
    }

    public override short Mode
    {
      get
      {
        return 7;
      }
    }
    #endregion

    #region Accessors

    public short Attenution
    {
      get
      {
        return DataBuffer.GetShort(6);
      }
      set
      {
        DataBuffer.SetShort(value, 6);
      }
    }
    public MeasureBitFieldBuffer EnabledMeasures
    {
      get
      {
        return mBitFieldEnabledMeasures;
      }
    }
    /// <summary>
    /// Raw 64-bit form of the bytes that the EnabledMeasures view uses, so a change made through
    /// either one is visible through the other.
    /// </summary>
    public UInt64 EnabledMeasuresBitField
    {
      get
      {
        return DataBuffer.GetUInt64(8);
      }
      set
      {
        DataBuffer.SetUInt64(value, 8);
      }
    }
    
    #endregion

    #region Methods
    /// <summary>
    /// Reads base settings first, then the attenuator from GlobalStatus and the sub-mode and scan
    /// range from Status. Carriers come from Record/Measure under the Settings node's parent. At
    /// most 250 carriers are kept, and later ones are skipped.
    /// </summary>
    public override void LoadFromXML(XmlNode SettingsNode)
    {
      base.LoadFromXML(SettingsNode);
      XmlNode OwnSettingsNode;

      // merge additional SMn Settings
      OwnSettingsNode = DalraNixUtil.GetNodeRef(SettingsNode, "GlobalStatus");
      // 30 is the fallback when GlobalStatus has no Attenuator.
      Attenuator = (short)DalraNixUtil.GetNodePropertyLong(OwnSettingsNode, "Attenuator", 30);
      
      // merge the TrendSMn status node
      OwnSettingsNode = DalraNixUtil.GetNodeRef(SettingsNode, "Status");
      m_nSubMode = (short)DalraNixUtil.GetNodeAttributeLong(OwnSettingsNode, "SubModeNbr",2);
      m_nSubModeName = DalraNixUtil.GetNodeAttributeString(OwnSettingsNode, "SubModeName", "none");
      mVerticalScale = DalraNixUtil.GetNodePropertyInt16(OwnSettingsNode, "VerticalScale",10);
      StartChannelIndex = DalraNixUtil.GetNodePropertyUInt16(OwnSettingsNode, "StartChannel", (ushort)0);
      StopChannelIndex = DalraNixUtil.GetNodePropertyUInt16(OwnSettingsNode, "StopChannel", (ushort)255);

      // get a reference to the record status
      OwnSettingsNode = DalraNixUtil.GetNodeRef(SettingsNode.ParentNode, "Record");
      OwnSettingsNode = DalraNixUtil.GetNodeRef(OwnSettingsNode, "Measure");

      // use the settings node to retreive channel settings (increase channel list in case there are more channels than anticipated)
      Active = DalraNixUtil.GetNodeAttributeBool(OwnSettingsNode, "Active", true);
      System.Collections.IEnumerable Nodes = DalraNixUtil.SelectNodes(OwnSettingsNode, "Carrier");
      // Reset before the loop because the count doubles as the index of the slot being filled.
      // Array entries beyond the new count are left as they were.
      NumberOfChannels = 0;
      foreach (XmlNode n in Nodes)
      {
        if (this.NumberOfChannels >= 250)
          break; // stop reading if we have already 250 carriers
        else
        {
          // make sure the array is instantiated
          m_Channels[this.NumberOfChannels] = new SMnXRecordsElement();

          // fill the Array.
          this[NumberOfChannels].label = DalraNixUtil.GetNodeAttributeString(n, "ID", (this.NumberOfChannels + 2).ToString()); // generate a number if none supplied
          // Slots are 1-based here, so the first carrier gets slot 1. When ID is missing, the
          // label falls back to the count plus two, so a first carrier without an ID is labelled
          // 2.
          this[NumberOfChannels].slot = (byte)(this.NumberOfChannels + 1);
          this[NumberOfChannels].type = 1;
          this[NumberOfChannels].active = true;
          XmlNode Reference = null;
          XmlNode Test = null;

          // SubCarrier ID 0 is the reference and ID 1 is the test; other IDs are ignored. If an ID
          // repeats, the last node wins, and a missing one leaves its variable null.
          System.Collections.IEnumerable SubChannels = DalraNixUtil.SelectNodes(n, "SubCarrier");
          foreach (XmlNode SubChannel in SubChannels)
          {
            switch (DalraNixUtil.GetNodeAttributeLong(SubChannel, "ID", -1))
            {
              case 0:
              {
                Reference = SubChannel;	
              } break;
              case 1:
              {
                Test = SubChannel;
              } break;
            }
          }

          this[this.NumberOfChannels].frequency = (UInt32)DalraNixUtil.GetNodePropertyLong(Reference, "ReferenceFrequency", 0L);
          // Test reference frequency minus the reference one: 59750000 minus 55250000 gives
          // 4500000. The subtraction is unsigned, so a lower test frequency wraps around UInt32.
          // WriteToXml adds the offset back, which wraps to the original value.
          this[this.NumberOfChannels].offset = (UInt32)DalraNixUtil.GetNodePropertyLong(Test, "ReferenceFrequency", 0L) - this[this.NumberOfChannels].frequency;
          // Falls back to the carrier label when the reference has no ChannelNumber.
          this[this.NumberOfChannels].ChannelName = DalraNixUtil.GetNodePropertyString(Reference,"ChannelNumber", this[this.NumberOfChannels].label);

          this[this.NumberOfChannels].first_amplitude_measured = (Int16)DalraNixUtil.GetNodePropertyLong(Reference, "Amplitude", 0L);
          this[this.NumberOfChannels].second_amplitude_measured =(Int16)DalraNixUtil.GetNodePropertyLong(Test, "Amplitude", 0L);
          this[this.NumberOfChannels].first_frequency_measured = (UInt32)DalraNixUtil.GetNodePropertyLong(Reference, "Frequency", 0L);
          this[this.NumberOfChannels].second_frequency_measured = (UInt32)DalraNixUtil.GetNodePropertyLong(Test, "Frequency", 0L);

          // read auxiliary measures
          XmlNode HumNode = DalraNixUtil.GetNodeRef(n, "Hum");
          // Each auxiliary block is read with Valid falling back to false and its values to 0.
          this[this.NumberOfChannels].HumValid = DalraNixUtil.GetNodeAttributeBool(HumNode, "Valid", false);
          this[this.NumberOfChannels].HumPercent = DalraNixUtil.GetNodePropertyDouble(HumNode, "Percentage", 0);
          this[this.NumberOfChannels].HumMeasure = DalraNixUtil.GetNodePropertyDouble(HumNode, "Measure", 0);

          XmlNode DepthNode = DalraNixUtil.GetNodeRef(n, "DepthOfModulation");
          this[this.NumberOfChannels].DepthOfModulationValid = DalraNixUtil.GetNodeAttributeBool(DepthNode, "Valid", false);
          this[this.NumberOfChannels].ModulationPercent = DalraNixUtil.GetNodePropertyDouble(DepthNode, "ModulationPercentage", 0);
          this[this.NumberOfChannels].ModulationRatio = DalraNixUtil.GetNodePropertyDouble(DepthNode, "Ratio", 0);

          XmlNode NoiseNode = DalraNixUtil.GetNodeRef(n, "NoiseAndInterference");
          this[this.NumberOfChannels].NoiseAndInterferanceValid = DalraNixUtil.GetNodeAttributeBool(NoiseNode, "Valid", false);
          this[this.NumberOfChannels].NoiseCorrection = DalraNixUtil.GetNodePropertyDouble(NoiseNode, "NoiseCorrection", 0);
          this[this.NumberOfChannels].NoiseRatio = DalraNixUtil.GetNodePropertyDouble(NoiseNode, "Ratio", 0);
          this[this.NumberOfChannels].NoiseFrequencyOffset = DalraNixUtil.GetNodePropertyDouble(NoiseNode, "FrequencyOffset", 0);
          
          // Incremented last, so the slot being filled equals the count until the carrier is
          // complete.
          NumberOfChannels++;
        }
      }
    }
    
    /// <summary>
    /// Maps 0 to 1.5 GHz linearly onto columns 0 to 500, using integer division. 55250000 Hz gives
    /// column 18, and the 0.75e9 CenterFrequency lands at 250. The product is computed as a long,
    /// so a UInt32 frequency times 500 cannot overflow.
    /// </summary>
    short GetXFromFreq(UInt32 Frequency)
    {
    
      return (short)((Frequency * 500L)/1500000000L); 
    }
    /// <summary>
    /// For each channel, writes the reference amplitude at the reference frequency's column and the
    /// test amplitude at the column of frequency plus offset. Amplitudes are cast to UInt16, so -1
    /// becomes 65535.
    /// </summary>
    public override void CorrectDataBuffer(UInt16[] Buffer)
    {
      for (int i = 0; i < m_nNumberChannels; i++)
      {
        // Create peaks of the channels
        int nPeakIndex = GetXFromFreq(m_Channels[i].frequency);
        Buffer[nPeakIndex] = (UInt16)m_Channels[i].first_amplitude_measured;
        
        int nDiffPeakIndex = GetXFromFreq(m_Channels[i].frequency + m_Channels[i].offset);
        // Pushes the test peak one column right when both peaks share a column. For example, 55.25
        // and 55.75 MHz both map to 18, so the test peak goes to 19 and does not overwrite the
        // reference peak.
        if (nDiffPeakIndex == nPeakIndex)
        {
          nDiffPeakIndex++;
        }
        Buffer[nDiffPeakIndex] = (UInt16)m_Channels[i].second_amplitude_measured;
      }

    }

    /// <summary>
    /// Writes the attenuation, then the sub-mode as shorts, then the constant byte, and calls
    /// FillBalance last on the same helper.
    /// </summary>
    public override void WriteAT2000StatusUnion(System.IO.FileStream fs)
    {
      BinExportHelper be = new BinExportHelper();
      be.File = fs;
      be.WriteShort(this.Attenuation);
      be.WriteShort(SubMode);
      be.WriteByte(0x0F);
      be.FillBalance();
    }

    public override double CenterFrequency
    {
      get
      {
        return 0.75e9;
      }
    }

    /// <summary>
    /// From file position 0, writes Mode with the top bit set (7 | 0x8000 = 0x8007) and the record
    /// count 250, then exactly 250 records. Filled slots come from m_Channels and the rest are
    /// Inactive placeholders, so the record count is fixed whatever NumberOfChannels is.
    /// </summary>
    public override void ExporttoXBinFile(System.IO.FileStream fs)
    {
      BinExportHelper be = new BinExportHelper();
      be.File = fs;
      // return data at position (absolutely zero)
      be.TargetPosition = 0;
      be.WriteShort((short)((ushort)Mode | 0x8000));
      be.WriteShort((short)250);

      // write the 250 records at their given position
      for (int n = 0; n < 250; n++)
      {
        if (n < m_nNumberChannels)
        {
          m_Channels[n].WriteToFile(be);
        }
        else
        {
          SMnXRecordsElement.WriteEmptyRecord(be);
        }
      }
      be.FillBalance();

      // write additional status data at fixed position
      for (int n = 0; n < 250; n++)
      {
        // For each of the 250 slots, a fresh helper on the same stream gets TargetPosition 149.
        // Populated channels write three groups of one flag plus doubles (hum, modulation depth,
        // noise). Empty slots write nothing before FillBalance.
        BinExportHelper be1 = new BinExportHelper();
        be1.File = fs;
        be1.TargetPosition = 149;
        if (n < m_nNumberChannels)
        {
          be1.WriteBool(m_Channels[n].HumValid);
          be1.WriteDouble(m_Channels[n].HumPercent);
          be1.WriteDouble(m_Channels[n].HumMeasure);
          be1.WriteBool(m_Channels[n].DepthOfModulationValid);
          be1.WriteDouble(m_Channels[n].ModulationPercent);
          be1.WriteDouble(m_Channels[n].ModulationRatio);
          be1.WriteBool(m_Channels[n].NoiseAndInterferanceValid);
          be1.WriteDouble(m_Channels[n].NoiseCorrection);
          be1.WriteDouble(m_Channels[n].NoiseRatio);
          be1.WriteDouble(m_Channels[n].NoiseFrequencyOffset);
        }
        be1.FillBalance();
      }
    }
    #region ITSDExport

    /// <summary>
    /// Walks channels 0 to count-1 with the shared cursor, so ChannelName and Frequency describe
    /// the channel whose row is being written. Only pass 0 (VSL, when SubMode is 1 or more) and
    /// pass 1 (ACF, when SubMode is 2) produce rows. GetTestId returns null for every other pass,
    /// so other passes write nothing.
    /// </summary>
    public void WriteToTSD(TSDWriterClass wc, byte PassNumber)
    {
      m_nCurrentChannelForTSDExport = 0;
      while (m_nCurrentChannelForTSDExport < m_nNumberChannels)
      {
        // Return values based on current Pass Number
        if ((GetTestId(PassNumber) == "VSL") && (SubMode >= 1))
        {
          // TraceInfo converts raw amplitudes to dBmV, which are printed with one decimal in the
          // invariant culture, so 12.34 becomes 12.3. -999 fills the third value column.
          double first_amplitude = TraceInfo.GetdBmVFromAmplitude((ushort)m_Channels[m_nCurrentChannelForTSDExport].first_amplitude_measured);
          double second_amplitude = TraceInfo.GetdBmVFromAmplitude((ushort)m_Channels[m_nCurrentChannelForTSDExport].second_amplitude_measured);
          wc.WriteDataString(this, PassNumber, first_amplitude.ToString("#0.0", System.Globalization.NumberFormatInfo.InvariantInfo), second_amplitude.ToString("#0.0", System.Globalization.NumberFormatInfo.InvariantInfo), "-999", wc.GetDateString(Time), wc.GetTimeString(Time));
        }
        else if ((GetTestId(PassNumber) == "ACF") && (SubMode == 2))
        {
          // Converts hertz to MHz, so 55250000 becomes 55.25; the value is printed with two or
          // three decimals.
          double first_freq = (((double)m_Channels[m_nCurrentChannelForTSDExport].first_frequency_measured) / 1000000.0);		// Needs to be in MHz
          double second_freq = (((double)m_Channels[m_nCurrentChannelForTSDExport].second_frequency_measured) / 1000000.0);		// Needs to be in MHz
          wc.WriteDataString(this, PassNumber, first_freq.ToString("#0.00#", System.Globalization.NumberFormatInfo.InvariantInfo), second_freq.ToString("#0.00#", System.Globalization.NumberFormatInfo.InvariantInfo), "-999");
        }
        else if ((GetTestId(PassNumber) == "HUM") && (m_Channels[m_nCurrentChannelForTSDExport].HumValid))
        {
          // The identifier is restored right after the write, so the shortening affects only this
          // row. Substring throws if the identifier has fewer than four characters.
          string old = this.Identifier;
          this.Identifier = old.Substring(0,4); // hack to suppress the job ID
          wc.WriteDataString(this, PassNumber, m_Channels[m_nCurrentChannelForTSDExport].HumMeasure.ToString(System.Globalization.NumberFormatInfo.InvariantInfo));
          this.Identifier = old;
        }
        else if ((GetTestId(PassNumber) == "C/N") && (m_Channels[m_nCurrentChannelForTSDExport].NoiseAndInterferanceValid))
        {
          string old = this.Identifier;
          this.Identifier = old.Substring(0,4); // hack to suppress the job ID
          
          wc.WriteDataString(this, PassNumber, m_Channels[m_nCurrentChannelForTSDExport].NoiseRatio.ToString(System.Globalization.NumberFormatInfo.InvariantInfo));
          this.Identifier = old;
        }
        m_nCurrentChannelForTSDExport++;
      }
                                                      
  }

    /// <summary>
    /// Forwards to TraceInfo, so setting it here changes the trace's identifier.
    /// </summary>
    public string Identifier
    {
      get { return TraceInfo.Identifier; }
      set { TraceInfo.Identifier = value;}
    }

	  /// <summary>
	  /// Maps pass 0 to VSL and pass 1 to ACF; any other pass number yields null.
	  /// </summary>
	  public string GetTestId(byte PassNumber)
	  {
		if (PassNumber == 0)
			return "VSL";
      else if (PassNumber == 1)       
			return "ACF";
      else
        return null;
	  }

    public DateTime Time
    {
      get { return TraceInfo.Time; }
    }

    /// <summary>
    /// Reads the entry at the export cursor, so its value depends on where WriteToTSD currently is.
    /// </summary>
    public string ChannelName
    {
      get { return m_Channels[m_nCurrentChannelForTSDExport].ChannelName; }
    }

    /// <summary>
    /// Reference frequency in Hz of the channel at the export cursor, without unit conversion.
    /// </summary>
    public double Frequency
    {
      get { return (double)m_Channels[m_nCurrentChannelForTSDExport].frequency; }
    }

    #endregion
    public override BrariLin.AT2500RawMeasurementsType GetRawMeasurementsType()
    {
      return BrariLin.AT2500RawMeasurementsType.AutoTest;
    }

    public override long HorizontalDivider
    {
      get
      {
        return 1;
      }
    }

    public override long VerticalDivider
    {
      get
      {
        return 10;
      }
    }

    /// <summary>
    /// Mirrors LoadFromXML: a Settings element holding the base settings and Status, then a sibling
    /// Record element with an empty Trace and the Measure carriers. Carriers come from every
    /// non-null array entry, not just the first NumberOfChannels, so set entries beyond the count
    /// are written as well.
    /// </summary>
    public override void WriteToXml(DalraNixWriter writer)
    {
      
      writer.OpenTag("Settings");
        
        base.WriteToXml(writer);

        writer.OpenTag("Status", true, new DalraNixAttribute("SubModeName", m_nSubModeName),
      new DalraNixAttribute("SubModeNbr", (int)SubMode),new DalraNixAttribute("Version","300"));
        writer.WriteNode("VerticalScale", mVerticalScale);
        writer.WriteNode("StartChannel", (int)StartChannelIndex);
        writer.WriteNode("StopChannel", (int)StopChannelIndex);
        writer.CloseTag("Status");
      writer.CloseTag("Settings");

      writer.OpenTag("Record");
      writer.WriteEmptyNode("Trace");
      if (this.Active)
      {
        writer.OpenTag("Measure", true, new DalraNixAttribute("Active", 1));
        foreach (SMnXRecordsElement e in this.m_Channels)
        {
          if (e != null)
          {
        
            writer.OpenTag("Carrier", true, new DalraNixAttribute("ID",e.label));

            writer.OpenTag("SubCarrier", true, new DalraNixAttribute("ID", 0));
            writer.WriteNode("Amplitude",e.first_amplitude_measured);
            writer.WriteNode("ReferenceFrequency",e.frequency);
            writer.WriteNode("Frequency",e.first_frequency_measured);
            writer.CloseTag("SubCarrier");
          
            writer.OpenTag("SubCarrier", true, new DalraNixAttribute("ID", 1));
          
            writer.WriteNode("Amplitude",e.second_amplitude_measured);
            // Rebuilds the test reference frequency as frequency plus offset, reversing the
            // subtraction done in LoadFromXML.
            writer.WriteNode("ReferenceFrequency",e.frequency + e.offset);
            writer.WriteNode("Frequency",e.second_frequency_measured);
            writer.CloseTag("SubCarrier");

            // additional measures
            writer.OpenTag("Hum", true, new DalraNixAttribute("Valid", e.HumValid));
              writer.WriteNode("Percentage", e.HumPercent);
              writer.WriteNode("Measure", e.HumMeasure);
            writer.CloseTag("Hum");

            writer.OpenTag("DepthOfModulation", true, new DalraNixAttribute("Valid",e.DepthOfModulationValid));
              writer.WriteNode("ModulationPercentage",e.ModulationPercent);
              writer.WriteNode("Ratio",e.ModulationRatio);
            writer.CloseTag("DepthOfModulation");

            writer.OpenTag("NoiseAndInterference", true, new DalraNixAttribute("Valid",e.NoiseAndInterferanceValid));
              writer.WriteNode("NoiseCorrection",e.NoiseCorrection);
              writer.WriteNode("Ratio",e.NoiseRatio);
              writer.WriteNode("FrequencyOffset",e.NoiseFrequencyOffset);
            writer.CloseTag("NoiseAndInterference");
          
            writer.CloseTag("Carrier");
          }
        }

        writer.CloseTag("Measure");
      }
      else
      {
        writer.WriteEmptyNode("Measure", new DalraNixAttribute("Active", 0));
      }
      writer.CloseTag("Record");
      
    }



    #region IScanChannelSettings Members

    ushort IScanChannelSettings.StartChannelNumber
    {
      get
      {
        return StartChannelIndex;
      }
      set
      {
        StartChannelIndex = value;
      }
    }

    ushort IScanChannelSettings.StopChannelNumber
    {
      get
      {
        return StopChannelIndex;
      }
      set
      {
        StopChannelIndex = value;
      }
    }
    #endregion

    #region IRawMeasurement Members

    /// <summary>
    /// The getter returns the live array. The setter replaces m_Channels outright when given an
    /// array, leaving NumberOfChannels unchanged. A supplier is enumerated as MeasurementChannel
    /// objects and merged slot by slot, and any other type is ignored.
    /// </summary>
    public object RawMeasurement
    {
      get
      {
        return m_Channels;
      }
      set
      {
        // This assignment can be done from different types
        if (value is SMnXRecordsElement[])
        {
          // just take it
          m_Channels = value as SMnXRecordsElement[];
        }
        else if (value is ISMnMeasureSupplier)
        {
          try
          {

            // The count grows to cover ChannelIndex + 1, so with 3 channels an incoming index 5
            // makes it 6. Indexes 250 to 254 are rejected by the NumberOfChannels setter, and 255
            // or more by the checked byte cast. Either exception ends the loop, keeps earlier
            // merges, and is logged, which also keeps the array index in range.
            ISMnMeasureSupplier MeasureContainer = value as ISMnMeasureSupplier;
            foreach (MeasurementChannel mc in MeasureContainer)
            {
              // see, if the array size has to be increased
              NumberOfChannels = checked((byte)System.Math.Max((UInt16)NumberOfChannels, mc.ChannelIndex + 1));

              // make sure the array contains an element at the positionm, and the measurement can be merged (not Trendsmn style)
              if (m_Channels[mc.ChannelIndex] == null)
              {
                m_Channels[mc.ChannelIndex] = new SMnXRecordsElement();
                // Slots created here use the 0-based channel index, unlike the 1-based slots that
                // LoadFromXML assigns.
                m_Channels[mc.ChannelIndex].slot = (byte)mc.ChannelIndex;
                m_Channels[mc.ChannelIndex].active = true;
              }
              if (m_Channels[mc.ChannelIndex].Measurement == null)
              {
                // there was no measured trace, so create one
                m_Channels[mc.ChannelIndex].Measurement = new MeasurementChannel();
              }

              m_Channels[mc.ChannelIndex].Measurement.MergeMeasures(mc);
            }
          }
          catch (Exception ex)
          {
            LanneTro.WriteLine("Set RawMeasurement Exception:" + ex.Message);
          }
        }
      }
    }

    #endregion
    #endregion
  }
}
